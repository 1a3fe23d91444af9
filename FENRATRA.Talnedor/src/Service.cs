using System;
using FENRATRA.Attributes;
using System.ComponentModel;
using System.Xml.Linq;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Object that can be controlled by an IExecutionEngine
    /// </summary>
    [Sym3ExplorableAttribute(true)]
    public class Service : Sym3BaseObject, IService
    {
        private int m_ServiceID;

        /// <summary>
        /// The project is handed to the base object, which exposes it as Sym3Project for the
        /// SubSystem lookup.
        /// </summary>
        public Service(IBaseProject project) : base(project) { }
        public Service(IBaseProject project, String xml) : base(project, xml) { }

        #region operators
        /// <summary>
        /// Start this Service
        /// </summary>
        /// <returns>Returns True if the service was started, otherwise false</returns>
        /// <param name="reason">Reason the service was not started</param>
        public virtual bool Start( out string reason )
        {
            // The out parameter must be set before returning. An empty reason together with true
            // means the start did not fail. Subclasses override this to do real work.
            reason = "";
            return true;
        }
        /// <summary>
        /// Stop this service
        /// </summary>
        public virtual void Stop() { }
        #endregion

        #region properties
        /// <summary>
        /// Name that identifies this service
        /// </summary>
        [Browsable(true)]
        [DisplayName("Name")]
        [Category("General")]
        public override string Name
        {
            get
            {
                return base.Name;
            }
            set
            {
                base.Name = value;
            }
        }
        /// <summary>
        /// Unique ID number
        /// </summary>
        [Browsable(true)]
        [DisplayName("Service ID")]
        [Category("General")]
        public int ServiceID
        {
            get
            {
                return this.m_ServiceID;
            }
            set
            {
                // The change notification is raised on every set, even when the value is
                // unchanged.
                this.m_ServiceID = value;
                NotifyPropertyChanged("ServiceID");
            }
        }
        /// <summary>
        /// Unique ID used to identify sub-system
        /// </summary>
        [Browsable(true)]
        public Guid? SubSystemId { get; set; }
        /// <summary>
        /// SubSystem containing this Service
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [DisplayName("Sub-System")]
        public ISubSystem SubSystem
        {
            // The sub-system is looked up by Id on every read and never cached. It comes back null
            // if no Id is set, the project or its SubSystems manager is missing, or the found
            // object is not an ISubSystem.
            get
            {
                //Validate - SubSystemID
                if (SubSystemId == null)
                    return null;
                //Validate - Sym3Project
                if (Sym3Project == null)
                    return null;
                //Validate - SubSystems manager
                if (Sym3Project.SubSystems == null)
                    return null;
                //Return - SubSystem
                return this.Sym3Project.SubSystems.GetById(SubSystemId.Value) as ISubSystem;
            }
            set
            {
                // Only the Id is stored. The notification names "SubSystem", not "SubSystemId".
                if (value == null)
                    this.SubSystemId = null;
                else
                    SubSystemId = value.Id;
                NotifyPropertyChanged("SubSystem");
            }
        }
        #endregion

        #region IBaseObject Members
        /// <summary>
        /// Initialize managed resources
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
        }
        /// <summary>
        /// Release managed resources in preparation for destruction
        /// </summary>
        protected override void ReleaseManagedResources()
        {
            // Release project resources
            base.ReleaseManagedResources();
        }
        /// <summary>
        /// Type name
        /// </summary>
        public override string TypeName
        {
            get
            {
                return "Service";
            }
        }
        /// <summary>
        /// Open image
        /// </summary>
        public override int ImageOpenedIndex
        {
            get
            {
                // The opened and closed indexes are the same, so the icon looks alike whether the
                // node is expanded or collapsed.
                return 25;
            }
        }
        /// <summary>
        /// Closed image
        /// </summary>
        public override int ImageClosedIndex
        {
            get
            {
                return 25;
            }
        }
        /// <summary>
        /// Get the configuration represented by this object, in XML form.
        /// </summary>
        /// <returns></returns>
        public override String ToXmlString()
        {
            //The XML represention
            String xml = base.ToXmlString();
            // This override adds nothing to the base XML, so ServiceID and SubSystemId are not
            // written here.
            return xml;
        }
        /// <summary>
        /// Populate this object using the referenced XML string. 
        /// </summary>
        /// <param name="xmlText">The XML to parse to populate this obect.</param>
        public override void FromXmlString(String xmlText)
        {
            //The XML helper is used to parse the text
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);
            // Both FromXmlString overloads funnel into the helper overload, so the parsing lives
            // in one place.
            this.FromXmlString(helper);
        }
        /// <summary>
        /// Populate this object using the referenced XElement object. 
        /// </summary>
        /// <param name="rootElement">The XElement object to parse to populate this obect.</param>
        public override void FromXmlString(XElement rootElement)
        {
            //The XML helper is used to parse the text
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(rootElement);
            this.FromXmlString(helper);
        }
        /// <summary>
        /// Populate this object using the referenced XML helper. 
        /// </summary>
        /// <param name="helper">The XML helper used to populate this obect.</param>
        public override void FromXmlString(IToolXmlToObjectHelper helper)
        {
            base.FromXmlString(helper);
        }
        #endregion

        #region IResourceObject Members

        /// <summary>
        /// 16 pixel image for this object
        /// </summary>
        public override object Image16
        {
            get
            {
                return FENRATRA.Resources.SharedResources.Talnedor_PLC_16; 
            }
        }
        /// <summary>
        /// 32 pixel image for this object
        /// </summary>
        public override object Image32
        {
            get 
            { 
                return FENRATRA.Resources.SharedResources.Talnedor_PLC_32; 
            }
        }
        #endregion
    }
}
