using FENRATRA.Attributes;
using FENRATRA.Talnedor.Converters;
using FENRATRA.Talnedor.Interfaces;
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Exposes this manager to the project explorer; its objects are persisted in the compound file
    /// Datasources.xml under the Datasources node.
    /// </summary>
    [Sym3Explorable(true)]
    public class DataSourceManager : Sym3BaseManagerCollection, IDataSourceManager
    {



        /// <summary>
        /// Initializes a new instance of the <see cref="DataSourceManager"/> class.
        /// </summary>
        /// <param name="project">The project.</param>
        public DataSourceManager(IBaseProject project) : base(project)
        {
            // The handler is attached only for integrator projects, so for other projects
            // OnProjectSimulationRunningChanging is never raised through this subscription.
            if (Sym3Project != null && Sym3Project.IsIntegratorProject)
            {
                Sym3Project.OnSimulationStateChanging += new SimulationStateChangingEventHandler(OnProjectSimulationRunningChanging);
            }

        }

        protected override void InitConverters()
        {
            // Versions 0 and 1 share the same converter, so files of either version are read the
            // same way.
            Converters.Add(0, new ConverterDatasourcesV0());
            Converters.Add(1, new ConverterDatasourcesV0());
        }

        // CompoundFile Properties
        /// <summary>
        /// Gets the file path of the compound file.
        /// </summary>
        /// <value>The compound file path.</value>
        public override string CompoundFilePath { get { return "Datasources.xml"; } }

        /// <summary>
        /// Gets the main node.
        /// </summary>
        /// <value>The main node.</value>
        public override string CompoundFileMainNode { get { return "Datasources"; } }

        // General Properties
        /// <summary>
        /// Gets the type of the object.
        /// </summary>
        /// <value>The type of the object.</value>
        public override Type ManagedObjectType { get { return typeof(DataSource); } }

        /// <summary>
        /// Gets the display name of the manager.
        /// </summary>
        /// <value>The display name.</value>
        public override string DisplayName { get { return "Data Sources"; } }

        /// <summary>
        /// Gets the name of the object base.
        /// </summary>
        /// <value>The name of the object base.</value>
        public override string ObjectBaseName { get { return "DataSource"; } }

        /// <summary>
        /// Gets the display name of the object base.
        /// </summary>
        /// <value>The display name of the object base.</value>
        public override string ObjectBaseDisplayName { get { return "Data Source"; } }

        /// <summary>
        /// Adds nothing beyond the base cleanup; the simulation-state handler attached in the
        /// constructor is not detached here.
        /// </summary>
        protected override void ReleaseManagedResources()
        {
            base.ReleaseManagedResources();
        }

        protected override IBaseObject NewObject()
        {
            // Each new object is bound to the owning project so it can reach project-wide data
            // sources.
            return new DataSource(baseProject);
        }

        public IDataSource GetPLCEmulationCIP()
        {
            // Returns null when the project is not an ISym3Project, as well as when no CIP
            // emulator exists; callers cannot tell the two cases apart.
            ISym3Project project = BaseProject as ISym3Project;
            if (project == null)
                return null;
            foreach(IDataSource ds in project.DataSources)
            {
                if (ds.DataSourceType == DataSourceTypeEnum.PLCEmulationCIP)
                    return ds;
            }
            return null;
        }

        public IDataSource GetPLCEmulationMC()
        {
            // Only the first Mitsubishi emulator in project order is returned, even if more exist.
            ISym3Project project = BaseProject as ISym3Project;
            if(project == null)
                return null;
            foreach(IDataSource ds in project.DataSources)
            {
                if (ds.DataSourceType == DataSourceTypeEnum.PLCEmulationMC)
                    return ds;
            }
            return null;
        }

        /// <summary>
        /// Creates a new data source CIP OMRON.
        /// </summary>
        /// <returns></returns>
        public IDataSource NewCIPOmron()
        {
            // Assumes New() yields an IDataSource; if it did not, the next line would throw
            // NullReferenceException.
            IDataSource ds = New() as IDataSource;
            ds.DataSourceType = DataSourceTypeEnum.CIP;
            ds.CIPCPUType = DataSourceCIPCPUTypeEnum.OMRON;
            return ds;
        }

        /// <summary>
        /// Creates a new data source CIP OMRON.
        /// </summary>
        /// <returns></returns>
        public IDataSource NewCIPOmron(string address, string path)
        {
            IDataSource ds = New() as IDataSource;
            ds.DataSourceType = DataSourceTypeEnum.CIP;
            ds.CIPCPUType = DataSourceCIPCPUTypeEnum.OMRON;
            // Path and HostName are stored as given, without checks; null or empty values are
            // accepted here.
            ds.Path = path;
            ds.HostName = address;
            return ds;
        }
        /// <summary>
        /// Creates a new data source CIP Allen &amp; Bradley.
        /// </summary>
        /// <returns></returns>
        public IDataSource NewCIPAllenBradley()
        {
            IDataSource ds = New() as IDataSource;
            ds.DataSourceType = DataSourceTypeEnum.CIP;
            ds.CIPCPUType = DataSourceCIPCPUTypeEnum.AllenBradley;
            return ds;
        }

        /// <summary>
        /// Creates a new data source CIP Allen &amp; Bradley.
        /// </summary>
        /// <returns></returns>
        public IDataSource NewCIPAllenBradley(string address, string path)
        {
            IDataSource ds = New() as IDataSource;
            ds.DataSourceType = DataSourceTypeEnum.CIP;
            ds.CIPCPUType = DataSourceCIPCPUTypeEnum.AllenBradley;
            ds.Path = path;
            ds.HostName = address;
            return ds;
        }

        /// <summary>
        /// Creates a new data source Mitsubishi.
        /// </summary>
        /// <returns></returns>
        public IDataSource NewMitsubishi()
        {
            IDataSource ds = New() as IDataSource;
            ds.DataSourceType = DataSourceTypeEnum.Mitsubishi;
            return ds;
        }

        /// <summary>
        /// Creates a new data source OPC DA.
        /// </summary>
        /// <returns></returns>
        public IDataSource NewOPCDA()
        {
            IDataSource ds = New() as IDataSource;
            ds.DataSourceType = DataSourceTypeEnum.OPCDA;
            return ds;
        }

        /// <summary>
        /// Creates a new data source OPC UA.
        /// </summary>
        /// <returns></returns>
        public IDataSource NewOPCUA()
        {
            IDataSource ds = New() as IDataSource;
            ds.DataSourceType = DataSourceTypeEnum.OPCUA;
            return ds;
        }

        /// <summary>
        /// Creates a new data source Echo.
        /// </summary>
        /// <returns></returns>
        public IDataSource NewEcho()
        {
            IDataSource ds = New() as IDataSource;
            ds.DataSourceType = DataSourceTypeEnum.Echo;
            return ds;
        }


        // Helper functions
        /// <summary>
        /// Creates a new data source CIP Allen &amp; Bradley emulator.
        /// </summary>
        /// <returns></returns>
        public IDataSource NewEmulationCIPAllenBradley(ushort port)
        {
            // The parameterless overload either returns a source or throws, so the null check
            // never skips the port; a second CIP emulator request throws before any port is set.
            IDataSource ds = NewEmulationCIPAllenBradley();
            if(ds != null)
                ds.CIPReversePort = port;
            return ds;
        }

        /// <summary>
        /// Creates a new data source CIP Allen &amp; Bradley emulator.
        /// </summary>
        /// <returns></returns>
        public IDataSource NewEmulationCIPAllenBradley()
        {
            // At most one CIP emulator may exist per project: this checks for any PLCEmulationCIP
            // source, whether it was made as Allen-Bradley or OMRON, and throws otherwise. The
            // check and the New() call are not done as one step, so callers must not create
            // emulators concurrently.
            if (GetPLCEmulationCIP() == null)
            {
                IDataSource ds = New() as IDataSource;
                ds.DataSourceType = DataSourceTypeEnum.PLCEmulationCIP;
                ds.CIPCPUType = DataSourceCIPCPUTypeEnum.AllenBradley;
                return ds;
            }
            else
                throw new Exception("Only one PLC Emulation for CIP is allowed.");
        }

        /// <summary>
        /// Creates a new data source CIP OMRON emulator.
        /// </summary>
        /// <returns></returns>
        public IDataSource NewEmulationCIPOmron(ushort port)
        {
            IDataSource ds = NewEmulationCIPOmron();
            if(ds != null)
                ds.CIPReversePort = port;
            return ds;
        }

        /// <summary>
        /// Creates a new data source CIP OMRON emulator.
        /// </summary>
        /// <returns></returns>
        public IDataSource NewEmulationCIPOmron()
        {
            // Shares the single CIP emulator limit with the Allen-Bradley variant; an existing
            // Allen-Bradley emulator also blocks this one.
            if (GetPLCEmulationCIP() == null)
            {
                IDataSource ds = New() as IDataSource;
                ds.DataSourceType = DataSourceTypeEnum.PLCEmulationCIP;
                ds.CIPCPUType = DataSourceCIPCPUTypeEnum.OMRON;
                return ds;
            }
            else
                throw new Exception("Only one PLC Emulation for CIP is allowed.");
        }

        /// <summary>
        /// Creates a new data source Mitsubishi emulator.
        /// </summary>
        /// <returns></returns>
        public IDataSource NewEmulationMitsubishi(ushort port)
        {
            IDataSource ds = NewEmulationMitsubishi();
            if(ds != null)
                ds.MCReversePort = port;
            return ds;
        }

        /// <summary>
        /// Creates a new data source Mitsubishi emulator.
        /// </summary>
        /// <returns></returns>
        public IDataSource NewEmulationMitsubishi()
        {
            // Unlike the CIP emulators, no uniqueness check is made here, so several Mitsubishi
            // emulators can be created; GetPLCEmulationMC returns only the first one found.
            IDataSource ds = New() as IDataSource;
            ds.DataSourceType = DataSourceTypeEnum.PLCEmulationMC;
            return ds;
        }


        /// <summary>
        /// Creates an SNMP source with only its type set; connection details must be filled in
        /// afterwards.
        /// </summary>
        public IDataSource NewSNMP()
        {
            IDataSource ds = New() as IDataSource;
            ds.DataSourceType = DataSourceTypeEnum.SNMP;
            return ds;
        }

        /// <summary>
        /// Project simulation running state changes.
        /// </summary>
        /// <param name="project"></param>
        /// <param name="args"></param>
        public void OnProjectSimulationRunningChanging(ISym3Project project, CancelEventArgs args)
        {
            // Data sources are handed to the simulation context only once the project reports
            // Started and a context exists; any other state change, or a null project or context,
            // does nothing here. The live list is passed, so sources added before start are
            // included.
            if (project != null && project.SimulationState == SimulationRunningState.Started && SimulationContext != null)
            {
                ((IServerContext)SimulationContext).CreateDataSources(this.m_objects);
            }
        }

    }
}
