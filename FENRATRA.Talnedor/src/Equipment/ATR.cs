/*
 * Models a barcode-scanner item whose settings live in one of two places. While MComponent3D is
 * null, every property reads and writes a private backing field. Once a 3D component exists, the
 * getters read named component properties and the setters write both the component and the field.
 * Distances are held in metres and converted to and from the current unit at each property
 * boundary. ToXmlString and CompareFromXmlString form a pair: element values are written only when
 * there is no component, in metres, and read back through the public setters, so loading applies
 * the same checks as user edits.
 */
using System;
using System.Drawing;
using FENRATRA.Attributes;
using FENRATRA.Talnedor.Attributes;
using FENRATRA.Talnedor.Properties;
using System.ComponentModel;
using System.Xml.Linq;

namespace FENRATRA.Talnedor.Equipment
{
    using FENRATRA.Talnedor.Properties; // before the namespace FENRATRA.Resources
    /// <summary>
    /// Registers the scanner under the same module, type and display names that MODULE_NAME,
    /// TYPE_NAME and DISPLAY_NAME hold. The attribute repeats the strings literally, so renaming
    /// one means changing both places.
    /// </summary>
    [Sym3Equipment("UnitIdentityReader", "ATR", "Barcode Scanner", "Icon_Equipment_BarcodeScanner")]
    [Sym3Toolbox]
    [SupportsUserProperties("Barcode Scanner", "ATR")]
    [Sym3Templatable]
    public class ATR : EquipmentBase, IATR
    {
        #region --- constructors ---
        /// <summary>
        /// Creates a scanner for the project, using the field defaults declared near the end of the
        /// class.
        /// </summary>
        public ATR(IBaseProject project)
            : base(project)
        {
        }

        /// <summary>
        /// Creates a scanner and passes the XML text to the EquipmentBase constructor to be read.
        /// </summary>
        public ATR(IBaseProject project, string xml)
            : base(project, xml)
        {
        }

        /// <summary>
        /// Creates a named scanner with a given identifier; the fourth base argument is fixed at 0.
        /// </summary>
        public ATR(IBaseProject project, string name, long identifier)
            : base(project, name, identifier, 0)
        {
        }
        #endregion

        #region --- static fields ---
        /// <summary>
        /// Returned by ModuleName.
        /// </summary>
        public const string MODULE_NAME = "UnitIdentityReader";
        /// <summary>
        /// Used by TypeName when no TypeEquipment is assigned, and always returned by SubTypeName.
        /// </summary>
        public const string TYPE_NAME = "ATR";
        /// <summary>
        /// Used by DisplayTypeName when no TypeEquipment is assigned.
        /// </summary>
        public const string DISPLAY_NAME = "Barcode Scanner";

        protected const string PART_ATR = "ATRFrame";
        #endregion

        #region  --- public properties ---
        #region General

        [Browsable(true)]
        [Category("General")]
        [DisplayName("Connections/Source")]
        [Sym3Editor("Component3DEditor", "Transport Interface")]
        [Unmanaged("sourceConnection")]
        [Sym3ExportImport(ExportImportFlag.None)]
        public IBaseEquipment ConnectionSource
        {
            // With a component, the source is not stored directly. The getter parses the
            // Connection XML held in the component's sourceConnection property and looks up its Id
            // in the project's equipment. Without a component, it returns the last object
            // assigned.
            get
            {
                if (MComponent3D == null)
                {
                    return m_ConnectionSource;
                }
                else
                {
                    Connection connection = new Connection();
                    string xml = MComponent3D.GetPropertyObject("sourceConnection");
                    connection.FromXmlString(xml);
                    return Sym3Project.Equipment.GetByIdentifier(connection.Id);
                }
            }

            // sourceConnection holds both the source Id and the distance, so writing the source
            // must rewrite the distance as well. The setter takes the current
            // ConnectionSourceDistance, converts it back to metres and stores it with the new Id,
            // using Id 0 for a null source. The field is also updated so the value is kept when
            // there is no component.
            set
            {
                if (MComponent3D != null)
                {
                    Connection connetion = new Connection();
                    if (value == null)
                    {
                        connetion.Id = 0;
                    }
                    else
                    {
                        connetion.Id = value.Identifier;
                    }
                    connetion.Distance = Sym3DistanceUnit.ConvertCurrentUnitToMetres(ConnectionSourceDistance);
                    MComponent3D.SetPropertyObject("sourceConnection", connetion);
                }
                m_ConnectionSource = value;
                NotifyPropertyChanged("ConnectionSource");
            }
        }

        /// <summary>
        /// A plain stored identifier, used by the XML round trip when there is no component.
        /// Assigning it does not change ConnectionSource, and assigning ConnectionSource does not
        /// change it.
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [DisplayName("Connections/Source")]
        public long ConnectionSourceIdentifier
        {
            get { return m_ConnectionSourceIdentifier; }
            set { m_ConnectionSourceIdentifier = value; }
        }

        [Browsable(true)]
        [Category("General")]
        [DisplayName("Connections/Source Distance ")]
        [Unmanaged("sourceConnection")]
        [Sym3ExportImport]
        public double ConnectionSourceDistance
        {
            // Returns the distance in the current unit. With a component, it is read from the same
            // sourceConnection XML as ConnectionSource; otherwise it comes from the metre field.
            get
            {
                if (MComponent3D == null)
                {
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_ConnectionSourceDistance);
                }
                else
                {
                    Connection connection = new Connection();
                    string xml = MComponent3D.GetPropertyObject("sourceConnection");
                    connection.FromXmlString(xml);
                    return Sym3DistanceUnit.ConvertToCurrentUnit(connection.Distance);
                }
            }
            // Negative values are passed to ThrowExceptionForUI; zero is accepted. The value is
            // converted to metres once. It is written into the component together with the Id of
            // the current ConnectionSource (0 if none), so the shared sourceConnection keeps its
            // source, and it is also written into the field.
            set
            {
                if (value < 0)
                {
                    ThrowExceptionForUI("Connections/Source Distance must >= 0");
                }
                double metreValue = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
                if (MComponent3D != null)
                {
                    Connection connetion = new Connection();
                    if (ConnectionSource == null)
                    {
                        connetion.Id = 0;
                    }
                    else
                    {
                        connetion.Id = ConnectionSource.Identifier;
                    }
                    connetion.Distance = metreValue;
                    MComponent3D.SetPropertyObject("sourceConnection", connetion);
                }
                m_ConnectionSourceDistance = metreValue;
                NotifyPropertyChanged("ConnectionSourceDistance");
            }
        }

        [Browsable(true)]
        [Category("General")]
        [DisplayName("Source PESensor")]
        [Sym3Editor("Component3DEditor", "FENRATRA.ITriggerPoint.1")]
        [Unmanaged("triggerPoint")]
        [Sym3AlwaysRevert]
        public IBaseEquipment SourcePESensor
        {
            // Read-only. The sensor id is taken from the component's triggerPoint Int64 and
            // resolved in the project's equipment; with no component, the getter returns null.
            // m_PESensorIdentifier, which is loaded from XML, is not consulted here.
            get
            {
                if (MComponent3D == null)
                {
                    return null;
                }
                else
                {
                    long peSensorId = MComponent3D.GetPropertyInt64("triggerPoint");
                    return Sym3Project.Equipment.GetByIdentifier(peSensorId);
                }
            }
        }
        #endregion

        #region Geometry
        [Browsable(true)]
        [Category("Geometry")]
        [DisplayName("Length")]
        [Unmanaged("length")]
        [Sym3ExportImport]
        [Sym3Templatable(true)]
        public double Length
        {
            // Stored in metres and shown in the current unit. For example, if the current unit
            // were millimetres, setting 200 would store 0.2 in m_Length and in the component's
            // length, and the getter would convert 0.2 back to 200.
            get
            {
                if (MComponent3D == null)
                {
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_Length);
                }
                return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("length"));
            }
            // Zero and negative lengths are passed to ThrowExceptionForUI, so only strictly
            // positive sizes are meant to reach storage.
            set
            {
                if (value <= 0)
                {
                    ThrowExceptionForUI("Length must > 0");
                }
                double metreValue = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("length", metreValue);
                }
                m_Length = metreValue;
                NotifyPropertyChanged("Length");
            }
        }

        /// <summary>
        /// Uses the same metre storage and strictly-positive rule as Length, applied to the
        /// component's width property.
        /// </summary>
        [Browsable(true)]
        [Category("Geometry")]
        [DisplayName("Width")]
        [Unmanaged("width")]
        [Sym3ExportImport]
        [Sym3Templatable(true)]
        public double Width
        {
            get
            {
                if (MComponent3D == null)
                {
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_Width);
                }
                return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("width"));
            }
            set
            {
                if (value <= 0)
                {
                    ThrowExceptionForUI("Width must > 0");
                }
                double metreValue = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("width", metreValue);
                }
                m_Width = metreValue;
                NotifyPropertyChanged("Width");
            }
        }

        /// <summary>
        /// Uses the same metre storage and strictly-positive rule as Length, applied to the
        /// component's height property.
        /// </summary>
        [Browsable(true)]
        [Category("Geometry")]
        [DisplayName("Height")]
        [Unmanaged("height")]
        [Sym3ExportImport]
        [Sym3Templatable(true)]
        public double Height
        {
            get
            {
                if (MComponent3D == null)
                {
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_Height);
                }
                return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("height"));
            }
            set
            {
                if (value <= 0)
                {
                    ThrowExceptionForUI("Height must > 0");
                }
                double metreValue = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("height", metreValue);
                }
                m_Height = metreValue;
                NotifyPropertyChanged("Height");
            }
        }
        #endregion

        #region Kinematics

        [Browsable(true)]
        [Category("Kinematics")]
        [Sym3Watchable]
        [DisplayName("Scanning Time (milliseconds)")]
        [Unmanaged("readCompleteTime")]
        [Sym3ExportImport]
        [Description("Delay between the scan position and the scan result")]
        public double ScanningTime
        {
            // Unlike the geometry properties, this value goes to and from the component's
            // readCompleteTime double without any unit conversion.
            get
            {
                if (MComponent3D == null)
                {
                    return m_ScanningTime;
                }
                return MComponent3D.GetPropertyDouble("readCompleteTime");
            }
            // Negative times are passed to ThrowExceptionForUI; zero is accepted.
            set
            {
                if (value < 0)
                {
                    ThrowExceptionForUI("Scanning Time must >= 0");
                }
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("readCompleteTime", value);
                }
                m_ScanningTime = value;
                NotifyPropertyChanged("ScanningTime");
            }
        }

        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("Read Mode")]
        [Unmanaged("readMode")]
        [Sym3ExportImport]
        public ReadMode ReadMode
        {
            // The component stores the mode as the enum's integer value, and the getter casts it
            // back. An integer that matches no named ReadMode member therefore comes back as an
            // unnamed enum value rather than failing. Without a component, the field starts at the
            // enum's zero value.
            get
            {
                if (MComponent3D == null)
                {
                    return m_ReadMode;
                }
                return (ReadMode)MComponent3D.GetPropertyInteger("readMode");
            }
            set
            {
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyInteger("readMode", (int)value);
                }
                m_ReadMode = value;
                NotifyPropertyChanged("ReadMode");
            }
        }

        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("Good Read Rate (%)")]
        [Sym3Watchable]
        [Unmanaged("goodReadRate")]
        [Description("% of successful read (as specified by the user)")]
        public double GoodReadRate
        {
            get
            {
                if (MComponent3D == null)
                {
                    return m_GoodReadRate;
                }
                return MComponent3D.GetPropertyDouble("goodReadRate");
            }
            // The percentage is checked against the closed range 0 to 100. For example, 0 and 100
            // pass, while -1 or 100.5 are passed to ThrowExceptionForUI.
            set
            {
                if (value < 0 || value > 100)
                {
                    ThrowExceptionForUI("Good Read Rate must >= 0 and <= 100");
                }
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("goodReadRate", value);
                }
                m_GoodReadRate = value;
                NotifyPropertyChanged("GoodReadRate");
            }
        }

        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("Last Read Successful")]
        [Sym3Watchable]
        [Unmanaged("lastReadSuccessful")]
        [Sym3AlwaysRevert]
        [Description("Result of the last scan. 0 - Fail, 1 - Success")]
        public bool LastReadSuccessful
        {
            // Read-only result of the last scan as the component reports it; always false when
            // there is no component.
            get
            {
                if (MComponent3D == null)
                {
                    return false;
                }
                return MComponent3D.GetPropertyBoolean("lastReadSuccessful");
            }
        }

        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("Only Scan Unidentified Product")]
        [Unmanaged("onlyReadUnidentifed")]
        public bool OnlyScanUnidentified
        {
            // The component key onlyReadUnidentifed must match the Unmanaged attribute and both
            // accessors character for character, or the value will not round-trip.
            get
            {
                if (MComponent3D == null)
                {
                    return m_OnlyScanUnidentified;
                }
                return MComponent3D.GetPropertyBoolean("onlyReadUnidentifed");
            }
            set
            {
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyBoolean("onlyReadUnidentifed", value);
                }
                m_OnlyScanUnidentified = value;
                NotifyPropertyChanged("OnlyScanUnidentified");
            }
        }

        #endregion

        #region Visual

        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Color")]
        [Sym3Bindable]
        [Sym3Templatable(true)]
        [VisualItemState("visualPartColourResourceId")]
        public override IResourceColor Color
        {
            // Overridden only to attach the attributes that place the colour in the Visual
            // category and tie it to visualPartColourResourceId; the base class keeps the value.
            get
            {
                return base.Color;
            }
            set
            {
                base.Color = value;
            }
        }

        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Visible")]
        [Sym3ExportImport]
        [Sym3Bindable]
        [VisualItemState("visualPartVisible")]
        [Sym3Templatable(true)]
        public override bool Visible
        {
            // Overridden only to attach the attributes that tie visibility to visualPartVisible
            // and mark it for export, binding and templates; the base class keeps the value.
            get
            {
                return base.Visible;
            }
            set
            {
                base.Visible = value;
            }
        }
        #endregion

        #region Operation

        [Browsable(true)]
        [Category("Operation")]
        [DisplayName("Operation Mode")]
        [Unmanaged("operationMode")]
        public override string OperationMode
        {
            // The component stores the mode as an integer: 0 is reported as Simulation, and any
            // other value is reported as ExternalController.
            get
            {
                if (MComponent3D == null)
                {
                    return m_OperationMode;
                }
                else if (MComponent3D.GetPropertyInteger("operationMode") == 0)
                {
                    return "Simulation";
                }
                else
                {
                    return "ExternalController";
                }
            }
            // With a component: null is ignored entirely (no field update and no notification);
            // Simulation writes 0; ExternalController writes 1. Any other string leaves the
            // component unchanged but is still stored in the field, so the getter keeps reporting
            // the component's previous mode. Without a component, every value, null included, goes
            // to the field.
            set
            {
                if (MComponent3D != null)
                {
                    if (value == null)
                        return;

                    if (value == "Simulation")
                    {
                        MComponent3D.SetPropertyInteger("operationMode", 0);
                    }
                    if (value == "ExternalController")
                    {
                        MComponent3D.SetPropertyInteger("operationMode", 1);
                    }
                }

                m_OperationMode = value;
                NotifyPropertyChanged("OperationMode");
            }
        }
        #endregion
        #endregion

        #region --- public methods ---
        public override string ToXmlString()
        {
            // The type and name attributes are escaped with SecurityElement.Escape, so characters
            // such as < or & in a name still give valid XML. The version attribute comes from the
            // project.
            string xml = string.Format("<Component3D type=\"{0}\" name=\"{1}\" version=\"{2}\">\n", System.Security.SecurityElement.Escape(TypeName), System.Security.SecurityElement.Escape(Name), Sym3Project.CurrentProjectVersion);

            ToolXmlFormatterHelper helper = new ToolXmlFormatterHelper();
            // Base equipment state is written first, and this class's elements follow it inside
            // the same Component3D root.
            helper.AddString(base.ToXmlString());

            // Color is written as its resource Id. Visible is written only when false, so a
            // visible item relies on the default when it is read back.
            if (Color != null)
            {
                helper.AddElement("Color", Color.Id);
            }

            if(Visible == false)
            {
                helper.AddElement("Visible", Visible);
            }

            // Element values are written only when there is no component. Distances are converted
            // from the current unit back to metres, so the file holds metres whatever unit is
            // shown.
            if (MComponent3D == null)
            {
                helper.AddElement("ScanningTime", this.ScanningTime);
                helper.AddElement("ReadMode", (int)this.ReadMode);
                helper.AddElement("GoodReadRate", this.GoodReadRate);
                helper.AddElement("OnlyScanUnidentified", OnlyScanUnidentified ? 1 : 0);
                helper.AddElement("OperationMode", this.OperationMode);
                helper.AddElement("ConnectionSource", ConnectionSourceIdentifier);
                helper.AddElement("ConnectionSourceDistance", Sym3DistanceUnit.ConvertCurrentUnitToMetres(ConnectionSourceDistance));
                helper.AddElement("Height", Sym3DistanceUnit.ConvertCurrentUnitToMetres(Height));
                helper.AddElement("Width", Sym3DistanceUnit.ConvertCurrentUnitToMetres(Width));
                helper.AddElement("Length", Sym3DistanceUnit.ConvertCurrentUnitToMetres(Length));
                // A PE sensor identifier of zero counts as none and produces no element.
                if (m_PESensorIdentifier != 0)
                {
                    helper.AddElement("PESensor", m_PESensorIdentifier);
                }
            }

            return xml + helper.ToString() + "</Component3D>\n";
        }

        /// <summary>
        /// The string and XElement entry points both wrap their input in a ToolXmlToObjectHelper
        /// and share the helper overload.
        /// </summary>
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
            // Visible and Color are applied before base.FromXmlString.
            if (helper.Exists("Visible"))
            {
                Visible = helper.GetBoolean("Visible");
            }

            if (helper.Exists("Color"))
            {
                // A Color element without a Guid sets Color to null. A Guid not found among the
                // project colours, or one that is not an IResourceColor, also gives null through
                // the as cast.
                Guid? colorGuid = helper.GetGuid("Color");
                Color = colorGuid != null ? Sym3Project.Colors.GetById(colorGuid.Value) as IResourceColor : null;
            }

            base.FromXmlString(helper);

            // Element values are applied only when there is no component, mirroring ToXmlString,
            // which writes them only in that case.
            if (MComponent3D == null)
            {
                this.CompareFromXmlString(helper);
            }
        }

        public override void CompareFromXmlString(string xmlText)
        {
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);
            CompareFromXmlString(helper);
        }

        /// <summary>
        /// Every element is optional, and a missing one leaves the current value in place. Values
        /// go through the public setters, so the same range checks and change notifications apply
        /// as for user edits.
        /// </summary>
        public override void CompareFromXmlString(IToolXmlToObjectHelper helper)
        {
            if (helper.Exists("ScanningTime"))
            {
                ScanningTime = helper.GetDouble("ScanningTime");
            }
            if (helper.Exists("ReadMode"))
            {
                ReadMode = (ReadMode)helper.GetInteger("ReadMode");
            }
            if (helper.Exists("GoodReadRate"))
            {
                GoodReadRate = helper.GetDouble("GoodReadRate");
            }
            if (helper.Exists("OnlyScanUnidentified"))
            {
                // Only exactly 1 means true; 0 or any other integer gives false.
                OnlyScanUnidentified = (helper.GetInteger("OnlyScanUnidentified") == 1);
            }
            if (helper.Exists("OperationMode"))
            {
                OperationMode = helper.GetString("OperationMode");
            }
            if (helper.Exists("ConnectionSource"))
            {
                // Only the identifier is restored; ConnectionSource itself is not set here.
                long sourceId = helper.GetLong("ConnectionSource");
                ConnectionSourceIdentifier = sourceId;
            }
            if (helper.Exists("ConnectionSourceDistance"))
            {
                // Stored values are in metres. They are converted to the current unit here because
                // the setters expect current-unit input and convert back. For example, if the
                // current unit were millimetres, a stored Height of 1 would become 1000, and the
                // setter would store 1 again.
                ConnectionSourceDistance = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("ConnectionSourceDistance"));
            }
            if (helper.Exists("Height"))
            {
                Height = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("Height"));
            }
            if (helper.Exists("Width"))
            {
                Width = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("Width"));
            }
            if (helper.Exists("Length"))
            {
                Length = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("Length"));
            }

            if (helper.Exists("PESensor"))
            {
                // Loaded into the field only; SourcePESensor reads the component, not this field.
                m_PESensorIdentifier = helper.GetLong("PESensor");
            }

            // The base class reads its own elements after this class's values have been applied.
            base.CompareFromXmlString(helper);
        }
        #endregion

        #region --- private fileds ---
        /// <summary>
        /// Backing values used while there is no component. Distances are in metres, so the
        /// defaults are a frame 0.2 long, 1 wide and 1 high, a scanning time of 50, a 90 percent
        /// good read rate, scanning only unidentified products, and Simulation mode. Field
        /// initializers run before the base constructor.
        /// </summary>
        private IBaseEquipment m_ConnectionSource;
        private double m_ConnectionSourceDistance;
        private double m_Length              = 0.2;
        private double m_Width               = 1;
        private double m_Height              = 1;
        private double m_ScanningTime        = 50;
        private ReadMode m_ReadMode;
        private double m_GoodReadRate = 90;
        private bool m_OnlyScanUnidentified = true;
        private string m_OperationMode       = "Simulation";
        private long m_ConnectionSourceIdentifier;
        private long m_PESensorIdentifier;
        #endregion

        #region --- override properties ---

        public override string ModuleName
        {
            get { return MODULE_NAME; }
        }

        public override string TypeName
        {
            // Uses TYPE_NAME when no type equipment is assigned. An ITypeMyEquipment type supplies
            // its Name, and any other type supplies its ComponentTypeName. ToXmlString escapes
            // this value into its type attribute.
            get
            {
                if (TypeEquipment == null)
                {
                    return TYPE_NAME;
                }
                else if (TypeEquipment is ITypeMyEquipment)
                {
                    return TypeEquipment.Name;
                }
                else
                {
                    return TypeEquipment.ComponentTypeName;
                }
            }
        }

        /// <summary>
        /// Always ATR, even when TypeName comes from an assigned type.
        /// </summary>
        public override string SubTypeName
        {
            get { return TYPE_NAME; }
        }

        public override string DisplayTypeName
        {
            // Uses the assigned type's Name whatever kind of type it is, and DISPLAY_NAME
            // otherwise.
            get
            {
                if (TypeEquipment == null)
                {
                    return DISPLAY_NAME;
                }
                return TypeEquipment.Name;
            }
        }

        public override object Image16
        {
            get { return Resources.Equipment_BarcodeScanner_16; }
        }

        public override object Image32
        {
            get { return Resources.Equipment_BarcodeScanner_32; }
        }
        #endregion
    }
}
