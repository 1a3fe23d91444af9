/*
 * Manages the project's collection of Datalog objects. It supplies the storage file and node
 * names, creates new Datalog instances and builds the CSV header for export. Loading and the
 * remaining collection behaviour come from the base manager.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using FENRATRA;
using FENRATRA.Attributes;

namespace FENRATRA.Talnedor
{
    [Sym3ExplorableAttribute(true)]
    public class DatalogManager : BaseManagerCollection, IDatalogManager
    {
        public DatalogManager(IBaseProject project) : base(project)
        {
            // The header order matches the eight fields of Datalog.ToCSVString.
            CSVHeaderList.Add("Name");
            CSVHeaderList.Add("Expression");
            CSVHeaderList.Add("Equipment");
            CSVHeaderList.Add("Equipment Property");
            CSVHeaderList.Add("Sampling Type");
            CSVHeaderList.Add("Sampling Period");
            CSVHeaderList.Add("Trigger");
            CSVHeaderList.Add("Store Data Type");
        }

        public override string CompoundFilePath { get { return "Datalogs.xml"; } }
        public override string CompoundFileMainNode { get { return "Datalogs"; } }
        public override Type ManagedObjectType { get { return typeof(Datalog); } }
        public override string DisplayName { get { return "Datalogs"; } }
        public override string ObjectBaseName { get { return "Datalog"; } }

        public override int ImageOpenedIndex { get { return 43; } }
        public override int ImageClosedIndex { get { return 43; } }

        protected override void ReleaseManagedResources()
        {
            base.ReleaseManagedResources();
        }

        protected override IBaseObject NewObject()
        {
            // Creates a Datalog bound to this manager's project.
            return new Datalog(baseProject);
        }

        #region Load
        public override int Load(ref ICompoundFile compoundFile, ObjectReadCallback callBack, ref List<string> errorList)
        {
            return base.Load(ref compoundFile, callBack, ref errorList);
        }

        #endregion

        #region Csv support

        /// <summary>
        /// Joins the fixed header names with the splitter and then appends the name of each user
        /// property whose owner type is "Datalog". For example, with ',' and one user property
        /// named Unit, the result ends with "Trigger,Store Data Type,Unit".
        /// </summary>
        [Browsable(false)]
        protected override string GetCSVHeader(char splitter = ',')
        {
            string header = "";
            for (int i = 0; i < CSVHeaderList.Count - 1; i++)
            {
                header += CSVHeaderList[i] + splitter;
            }
            header += CSVHeaderList[CSVHeaderList.Count - 1];

            IEnumerable<IUserProperty> userPropertyOfThisType = BaseProject.UserProperties.GetByOwnerTypeName(this.ObjectBaseName);
            foreach (IUserProperty up in userPropertyOfThisType)
            {
                header += splitter + up.Name;
            }


            return header;
        }

        #endregion
    }
}
