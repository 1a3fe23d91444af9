/*
 * Manages the project's collection of DataSourceIO objects, stored in the compound file as
 * "DataSourceIOs.xml" under the main node "DataSourceIOs". Initialize attaches a handler to the
 * project's OnSimulationStateChanging event and ReleaseManagedResources detaches it, so the two
 * calls must be paired on the same project. File import and export are not available and throw.
 */
using System;
using FENRATRA.Attributes;
using FENRATRA.Talnedor.Interfaces;

namespace FENRATRA.Talnedor
{
    [Sym3Explorable(true)]
    public class DataSourceIOManager : Sym3BaseManagerCollection, IDataSourceIOManager
    {
        #region Private Members

        /// <summary>
        /// Created once in the constructor under a fixed category name and held for the lifetime of
        /// the manager.
        /// </summary>
        FENRATRA.ILogger _Logger;

        #endregion

        #region Public Members

        public DataSourceIOManager(FENRATRA.IBaseProject project)
          : base(project)
        {
            _Logger = FENRATRA.LoggerFactory.Instance.Create("Sym3Integrator.DataSourceIOManager");
        }

        #endregion

        #region Implement Sym3BaseManagerCollection

        /// <summary>
        /// Subscribes only when Sym3Project is non-null; with no project, nothing is attached and
        /// the matching removal in ReleaseManagedResources is skipped as well.
        /// </summary>
        public override void Initialize()
        {
            if (Sym3Project != null)
            {
                Sym3Project.OnSimulationStateChanging += new SimulationStateChangingEventHandler(OnProjectSimulationRunningChanging);
            }
        }

        protected override void InitConverters() { }

        /// <summary>
        /// Reads always return the fixed DisplayName, so a value assigned here reaches base.Name
        /// but is never returned by this getter.
        /// </summary>
        public override string Name
        {
            get => DisplayName;
            set => base.Name = value;
        }

        public override string CompoundFilePath
        {
            get => "DataSourceIOs.xml";
        }

        public override string CompoundFileMainNode
        {
            get => "DataSourceIOs";
        }

        public override Type ManagedObjectType
        {
            get => typeof(DataSourceIO);
        }

        public override string DisplayName
        {
            get => "DataSource IOs";
        }

        public override string ObjectBaseName
        {
            get => "DataSourceIO";
        }

        protected override void ReleaseManagedResources()
        {
            if (Sym3Project != null)
            {
                // Removing with a fresh delegate instance works because C# delegate removal
                // matches on target and method, not on the instance.
                Sym3Project.OnSimulationStateChanging -= new SimulationStateChangingEventHandler(OnProjectSimulationRunningChanging);
            }
            // The handler is detached before the base release runs, while Sym3Project can still be
            // read.
            base.ReleaseManagedResources();
        }

        /// <summary>
        /// The new object is bound to the manager's base project.
        /// </summary>
        protected override IBaseObject NewObject()
        {
            return new DataSourceIO(baseProject);
        }

        /// <summary>
        /// The same image index is used whether the node is opened or closed.
        /// </summary>
        public override int ImageOpenedIndex => 26;

        public override int ImageClosedIndex => 26;

        #endregion

        #region IDataSourceIOManager implemetation

        /// <summary>
        /// Callers must expect NotSupportedException from both Import and Export, whatever file
        /// name is passed.
        /// </summary>
        public void Import(string fileName)
        {
            throw new NotSupportedException("Import is not supported.");
        }

        public void Export(string fileName)
        {
            throw new NotSupportedException("Export is not supported.");
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Returns at once when no project is passed, so a null sender never reaches the state
        /// read.
        /// </summary>
        public void OnProjectSimulationRunningChanging(ISym3Project project, System.ComponentModel.CancelEventArgs args)
        {
            if (project == null)
            {
                return;
            }

            var current = project.SimulationState;
        }

        #endregion

    }
}
