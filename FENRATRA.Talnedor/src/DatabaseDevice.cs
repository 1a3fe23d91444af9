/*
 * Describes a database connection as a project object, exposing a provider type, a numeric ID, a
 * connection string and an optional sub-system to the property grid, and saving them to and from
 * XML. Each setter raises a property-change notification. ToXmlString writes a "Database" element
 * that wraps the base object's XML and adds only fields that hold a usable value. The three
 * FromXmlString overloads all lead into the helper overload, which restores the base state first
 * and then reads only the elements that are present. The sub-system is kept as a Guid and looked
 * up in the project's sub-system collection on each read.
 */
using FENRATRA;
using FENRATRA.Attributes;
using FENRATRA.Talnedor.Interop;
using System;
using System.ComponentModel;
using System.Xml.Linq;

namespace FENRATRA.Talnedor
{
    [Sym3Explorable(true)]
    public class DatabaseDevice : Sym3BaseObject, IDatabase
    {
        /// <summary>
        /// Starts at 0, which counts as a valid ID, so ToXmlString writes DatabaseID for a new
        /// device; only a negative value keeps it out of the XML.
        /// </summary>
        private int m_DeviceID;
        private string m_TypeName = "";
        private string m_ConfigData = string.Empty;

        [Browsable(true)]
        [DisplayName("Name")]
        [Category("General")]
        public override string Name
        {
            get => base.Name;
            set => base.Name = value;
        }

        public DatabaseDevice(IBaseProject project) : base(project)
        {
        }

        public DatabaseDevice(IBaseProject project, string xml) : base(project, xml)
        {
        }

        [Browsable(true)]
        [DisplayName("Database Provider Type")]
        [Category("General")]
        public string DatabaseProviderType
        {
            get { return m_TypeName; }

            set
            {
                m_TypeName = value;
                NotifyPropertyChanged(nameof(DatabaseProviderType));
            }
        }

        [Browsable(true)]
        [DisplayName("Database ID")]
        [Category("General")]
        public int DatabaseID
        {
            get { return m_DeviceID; }

            set
            {
                m_DeviceID = value;
                NotifyPropertyChanged(nameof(DatabaseID));
            }
        }

        [Browsable(true)]
        [DisplayName("Connection String")]
        [Category("General")]
        public string ConnectionString
        {
            get { return m_ConfigData; }

            set
            {
                m_ConfigData = value;
                NotifyPropertyChanged(nameof(ConnectionString));
            }
        }

        public override void Initialize()
        {
            base.Initialize();
        }

        protected override void ReleaseManagedResources()
        {
            base.ReleaseManagedResources();
        }

        public override string TypeName { get => "Database"; }

        public override int ImageOpenedIndex => 25;

        public override int ImageClosedIndex => 25;

        public override string ToXmlString()
        {
            // The base object's XML is embedded first, so the shared fields come before the
            // database-specific ones.
            ToolXmlFormatterHelper main = new ToolXmlFormatterHelper("Database");
            main.AddString(base.ToXmlString());
            if (!string.IsNullOrEmpty(DatabaseProviderType))
                main.AddElement("DatabaseProviderType", DatabaseProviderType);
            // A value such as -1 is left out; on load the element is then missing and DatabaseID
            // keeps whatever value it already held.
            if (DatabaseID >= 0)
                main.AddElement("DatabaseID", DatabaseID);
            if (!string.IsNullOrEmpty(ConnectionString))
                main.AddElement("ConnectionString", ConnectionString);
            if (SubSystemId != null)
                main.AddElement("SubSystem", SubSystemId);

            return main.ToString();
        }

        public override void FromXmlString(string xmlText)
        {
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);
            FromXmlString(helper);
        }

        public override void FromXmlString(XElement rootElement)
        {
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(rootElement);
            FromXmlString(helper);
        }

        public override void FromXmlString(IToolXmlToObjectHelper helper)
        {
            base.FromXmlString(helper);

            // Absent elements leave the current values alone, so loading into an existing object
            // merges rather than resets. Setting through the properties also raises one change
            // notification for each field that is read.
            if (helper.Exists("DatabaseProviderType")) this.DatabaseProviderType = helper.GetString("DatabaseProviderType");
            if (helper.Exists("DatabaseID")) this.DatabaseID = helper.GetInteger("DatabaseID");
            if (helper.Exists("ConnectionString")) this.ConnectionString = helper.GetString("ConnectionString");
            if (helper.Exists("SubSystem")) SubSystemId = helper.GetGuid("SubSystem");
        }

        public override object Image16 => Resources.SharedResources.Talnedor_PLC_16;

        public override object Image32 => Resources.SharedResources.Talnedor_PLC_32;

        [Browsable(true)]
        public Guid? SubSystemId { get; set; }

        // SubSystem Property.
        [Browsable(true)]
        [Category("General")]
        [DisplayName("Sub-System")]
        public ISubSystem SubSystem
        {
            get
            {
                // Any missing link yields null instead of an exception; a lookup result that is
                // not an ISubSystem also comes back as null through the as cast.
                if (SubSystemId == null) return null;
                if (Sym3Project == null) return null;
                if (Sym3Project.SubSystems == null) return null;

                return Sym3Project.SubSystems.GetById((Guid)SubSystemId) as ISubSystem;
            }

            set
            {
                // Only the Id is stored, so the getter resolves it again on every read; the
                // notification names SubSystem only, not SubSystemId.
                if (value == null)
                    SubSystemId = null;
                else
                    SubSystemId = value.Id;

                NotifyPropertyChanged(nameof(SubSystem));
            }
        }
    }

}
