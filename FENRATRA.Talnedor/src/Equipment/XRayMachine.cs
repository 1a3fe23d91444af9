/*
 * Models an X-ray screening unit as project equipment whose settings live in one of two places:
 * the attached 3D component (MComponent3D) when it exists, otherwise protected fields that act as
 * a detached store. Every property getter and setter branches on MComponent3D, so one property
 * reads the component in the live case and the field otherwise, and several getters also copy the
 * component value back into the field. Lengths are kept in metres and converted to and from the
 * current display unit by Sym3DistanceUnit at each property boundary. ToXmlString and the
 * FromXmlString/CompareFromXmlString pair write and read the field-backed values only when no
 * component is attached.
 */
using System;
using System.Xml.Linq;
using FENRATRA;
using FENRATRA.Attributes;
using FENRATRA.Talnedor.Attributes;
using FENRATRA.Talnedor.Properties;

namespace FENRATRA.Talnedor.Equipment
{
    using FENRATRA.Talnedor.Properties; // before the namespace FENRATRA.Resources
    /// <summary>
    /// Most properties below pair a component property, whose key appears both in the Unmanaged
    /// attribute and in the getter and setter calls, with a protected field used when MComponent3D
    /// is null.
    /// </summary>
    [Sym3Equipment(TYPE_NAME, "XRayMachine", DISPLAY_NAME, @"Icon_Equipment_XRayMachine")]
    [Sym3Toolbox()]
    [SupportsUserProperties(DISPLAY_NAME, TYPE_NAME)]
    [Sym3Templatable()]
    public class XRayMachine : EquipmentBase, IXRayMachine
    {
        public const string MODULE_NAME = "XRayMachine";
        public const string TYPE_NAME = "XRayMachine";
        public const string DISPLAY_NAME = "X-Ray Machine";

        protected const string PART_XRAY = "X-Ray Machine";

        /// <summary>
        /// Identifier of the upstream equipment for the detached case; 0 stands for no source,
        /// matching the Id the ConnectionSource setter writes for a null value.
        /// </summary>
        protected long m_connectionSourceIdentifier;
        /// <summary>
        /// Source distance in metres for the detached case; the property converts it to the current
        /// unit on read.
        /// </summary>
        protected double m_connectionSourceDistance;
        /// <summary>
        /// Identifier of the trigger sensor when detached; SourcePESensor has no setter, so only
        /// CompareFromXmlString assigns it.
        /// </summary>
        protected long m_PESensorIdentifier;

        /// <summary>
        /// Default geometry in metres, since the setters store ConvertCurrentUnitToMetres results
        /// here and the getters convert back for display.
        /// </summary>
        protected double m_height = 1.5;
        protected double m_length = 3.0;
        protected double m_width = 1.85;
        /// <summary>
        /// A plain percentage, kept between 0 and 100 inclusive by the RejectRate setter, with no
        /// unit conversion.
        /// </summary>
        protected double m_rejectRate = 10.0;

        /// <summary>
        /// The setters keep these ordered as min &lt;= mean &lt;= max; the defaults 2.5, 5.0 and
        /// 7.5 satisfy that order.
        /// </summary>
        protected double m_minScreeningTime = 2.5;
        protected double m_maxScreeningTime = 7.5;
        protected double m_meanScreeningTime = 5.0;
        protected double m_operatorTimeout = 15.0;
        /// <summary>
        /// Empty until OperationMode is assigned, or read while a component is attached, which
        /// replaces it with "Simulation" or "ExternalController".
        /// </summary>
        protected string m_XRayOperationMode = "";

        /// <summary>
        /// The three constructors pass the project, the XML or the name and identifier to
        /// EquipmentBase and add no state, so the fields above keep their initializer values until
        /// a setter or CompareFromXmlString changes them.
        /// </summary>
        public XRayMachine(IBaseProject project)
            : base(project)
        {
        }

        public XRayMachine(IBaseProject project, string xml)
            : base(project, xml)
        {
        }

        public XRayMachine(IBaseProject project, string name, long identifier)
            : base(project, name, identifier)
        {
        }

        public override string ModuleName
        {
            get
            {
                return MODULE_NAME;
            }
        }

        /// <summary>
        /// Falls back to TYPE_NAME when no type equipment is assigned; a user-defined type
        /// (ITypeMyEquipment) reports its own Name, and any other type reports its
        /// ComponentTypeName. ToXmlString writes this value into the type attribute.
        /// </summary>
        public override string TypeName
        {
            get
            {
                if (TypeEquipment == null)
                    return TYPE_NAME;
                if (TypeEquipment is ITypeMyEquipment)
                    return TypeEquipment.Name;
                return TypeEquipment.ComponentTypeName;
            }
        }

        /// <summary>
        /// Unlike TypeName, this does not vary with TypeEquipment.
        /// </summary>
        public override string SubTypeName
        {
            get
            {
                return TYPE_NAME;
            }
        }

        /// <summary>
        /// Unlike TypeName, any assigned type supplies its Name here, not only user-defined ones.
        /// </summary>
        public override string DisplayTypeName
        {
            get
            {
                if (TypeEquipment == null)
                    return DISPLAY_NAME;
                return TypeEquipment.Name;
            }
        }

        public override object Image16
        {
            get
            {
                return Resources.Equipment_XRayMachine_16;
            }
        }

        public override object Image32
        {
            get
            {
                return Resources.Equipment_XRayMachine_32;
            }
        }


        [System.ComponentModel.Browsable(true), System.ComponentModel.Category("General"), System.ComponentModel.DisplayName("Connections/Source")]
        [Sym3Editor("Component3DEditor", new string[] { "Transport Interface" })]
        [Attributes.Unmanaged("sourceConnection")]
        [Sym3ExportImport()]
        public IBaseEquipment ConnectionSource
        {
            // With a component, the source is stored as a serialized Connection (Id plus Distance)
            // under "sourceConnection", so the getter parses that XML and looks the Id up in the
            // project. Without a component it looks up the field identifier instead, and with no
            // project equipment list it returns null.
            get
            {
                if (Sym3Project.Equipment != null)
                {
                    if (MComponent3D == null)
                        return Sym3Project.Equipment.GetByIdentifier(m_connectionSourceIdentifier);

                    var connection = new Connection();
                    var sc = MComponent3D.GetPropertyObject("sourceConnection");
                    connection.FromXmlString(sc);
                    return Sym3Project.Equipment.GetByIdentifier(connection.Id);
                }
                return null;
            }

            set
            {
                // ConnectionSource and ConnectionSourceDistance share the same Connection, and
                // each setter rewrites all of it. Here the distance is read through the property
                // in the current unit and converted back to metres, so the stored distance
                // survives a change of source.
                Connection connection = new Connection();
                if (value == null)
                    connection.Id = 0;
                else
                    connection.Id = value.Identifier;
                connection.Distance = Sym3DistanceUnit.ConvertCurrentUnitToMetres(this.ConnectionSourceDistance);

                if (MComponent3D != null)
                    MComponent3D.SetPropertyObject("sourceConnection", connection);

                // The field is updated whether or not a component exists, so it matches the Id
                // just written to the component.
                m_connectionSourceIdentifier = connection.Id;

                NotifyPropertyChanged("ConnectionSource");
            }
        }

        [System.ComponentModel.Browsable(true), System.ComponentModel.Category("General"), System.ComponentModel.DisplayName("Connections/Source Distance")]
        [Attributes.Unmanaged("sourceConnection")]
        [Sym3ExportImport()]
        public double ConnectionSourceDistance
        {
            get
            {
                // Reads Distance from the same serialized Connection that ConnectionSource uses;
                // storage holds metres, and the value is converted to the current unit on the way
                // out.
                if (MComponent3D == null)
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_connectionSourceDistance);

                Connection connection = new Connection();

                string temp = MComponent3D.GetPropertyObject("sourceConnection");
                connection.FromXmlString(temp);
                return Sym3DistanceUnit.ConvertToCurrentUnit(connection.Distance);
            }
            set
            {
                // Zero is allowed here, while the geometry sizes must be strictly positive.
                if (value < 0)
                    ThrowExceptionForUI("Connections/Source Distance must >= 0");

                double distanceMetres = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

                Connection connection = new Connection();
                // Reading ConnectionSource parses the existing connection, so the current source
                // Id carries over into the new Connection with only the distance changed.
                if (this.ConnectionSource == null)
                    connection.Id = 0;
                else
                    connection.Id = this.ConnectionSource.Identifier;
                connection.Distance = distanceMetres;

                if (MComponent3D != null)
                    MComponent3D.SetPropertyObject("sourceConnection", connection);

                m_connectionSourceDistance = distanceMetres;

                NotifyPropertyChanged("ConnectionSourceDistance");
            }
        }

        [System.ComponentModel.Browsable(true), System.ComponentModel.Category("General"), System.ComponentModel.DisplayName("Source PESensor")]
        [Sym3Editor("Component3DEditor", new string[] { "FENRATRA.ITriggerPoint.1" })]
        [Attributes.Unmanaged("triggerPoint")]
        [Attributes.Sym3AlwaysRevert()]
        public IBaseEquipment SourcePESensor
        {
            get
            {
                // Read-only. With a component, the sensor id comes from the "triggerPoint" integer
                // property; without one, it comes from the field loaded by CompareFromXmlString.
                if (MComponent3D == null)
                    return Sym3Project.Equipment.GetByIdentifier(m_PESensorIdentifier);

                long identifier = MComponent3D.GetPropertyInt64("triggerPoint");
                return Sym3Project.Equipment.GetByIdentifier(identifier);
            }
        }

        [System.ComponentModel.Browsable(true), System.ComponentModel.Category("Geometry"), System.ComponentModel.DisplayName("Length")]
        [Attributes.Unmanaged("length")]
        [Sym3ExportImport()]
        [Sym3Templatable(true)]
        [Sym3Bindable]
        public double Length
        {
            get
            {
                // Both branches return the current unit and differ only in where the metre value
                // comes from. For example, the default 3.0 metres is returned as 3 when the
                // current unit is metres.
                if (MComponent3D == null)
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_length);
                else
                    return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("length"));
            }
            set
            {
                // Zero or negative sizes are rejected. The value is converted to metres before it
                // is written, so both the component and the field always hold metres.
                if (value <= 0)
                    ThrowExceptionForUI("Length must > 0");

                double distanceMetres = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

                if (MComponent3D != null)
                    MComponent3D.SetPropertyDouble("length", distanceMetres);
                m_length = distanceMetres;

                NotifyPropertyChanged("Length");
            }
        }

        [System.ComponentModel.Browsable(true), System.ComponentModel.Category("Geometry"), System.ComponentModel.DisplayName("Width")]
        [Attributes.Unmanaged("width")]
        [Sym3ExportImport()]
        [Sym3Templatable(true)]
        [Sym3Bindable]
        public double Width
        {
            get
            {
                // Follows the same metre-based scheme as Length, using the component key "width".
                if (MComponent3D == null)
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_width);
                else
                    return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("width"));
            }
            set
            {
                if (value <= 0)
                    ThrowExceptionForUI("Width must > 0");

                double distanceMetres = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

                if (MComponent3D != null)
                    MComponent3D.SetPropertyDouble("width", distanceMetres);
                m_width = distanceMetres;

                NotifyPropertyChanged("Width");
            }
        }

        [System.ComponentModel.Browsable(true), System.ComponentModel.Category("Geometry"), System.ComponentModel.DisplayName("Height")]
        [Attributes.Unmanaged("height")]
        [Sym3ExportImport()]
        [Sym3Bindable]
        [Sym3Templatable(true)]
        public double Height
        {
            get
            {
                // Follows the same scheme as Length and Width, except that the setter assigns the
                // field before the component.
                if (MComponent3D == null)
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_height);
                else
                    return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("height"));
            }
            set
            {
                if (value <= 0)
                    ThrowExceptionForUI("Height must > 0");

                double distanceMetres = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

                m_height = distanceMetres;
                if (MComponent3D != null)
                    MComponent3D.SetPropertyDouble("height", distanceMetres);

                NotifyPropertyChanged("Height");
            }
        }

        [System.ComponentModel.Browsable(true), System.ComponentModel.Category("Kinematics"), System.ComponentModel.DisplayName("Reject Rate (%)")]
        [Attributes.Unmanaged("rejectRateNormal")]
        [Sym3ExportImport()]
        public double RejectRate
        {
            get
            {
                // Each read refreshes the cached field from the component, so the field holds the
                // last value seen even if the component changed it.
                if (MComponent3D != null)
                    m_rejectRate = MComponent3D.GetPropertyDouble("rejectRateNormal");

                return m_rejectRate;
            }
            set
            {
                // The bounds are inclusive: 0 and 100 pass, while -1 or 100.5 are rejected.
                if (value < 0 || value > 100)
                    ThrowExceptionForUI("Reject Rate must >= 0 and <= 100");

                if (MComponent3D != null)
                    MComponent3D.SetPropertyDouble("rejectRateNormal", value);
                m_rejectRate = value;

                NotifyPropertyChanged("RejectRate");
            }
        }

        [System.ComponentModel.Browsable(true), System.ComponentModel.Category("Kinematics"), System.ComponentModel.DisplayName("Last Screening Result")]
        [Sym3Watchable(true, Sym3WatchableType.Variable)]
        [Attributes.Unmanaged("lastScreeningResult")]
        [Sym3AlwaysRevert()]
        [System.ComponentModel.Description("1 - cleared, 2 - rejected")]
        public ScreeningData LastScreeningResult
        {
            get
            {
                // Without a component this returns default(ScreeningData), the enum value for 0.
                // With one, the stored integer is cast directly, so an integer outside the named
                // values still yields an enum value.
                var lastScreeningResult = default(ScreeningData);
                if (MComponent3D != null)
                    lastScreeningResult = (ScreeningData)MComponent3D.GetPropertyInteger("lastScreeningResult");
                return lastScreeningResult;
            }
        }

        [System.ComponentModel.Browsable(true), System.ComponentModel.Category("Kinematics"), System.ComponentModel.DisplayName("Operator Timeout")]
        [Attributes.Unmanaged("operatorTimeout")]
        [Sym3ExportImport()]
        public double OperatorTimeout
        {
            get
            {
                // Uses the same refresh-on-read pattern as RejectRate.
                if (MComponent3D != null)
                    m_operatorTimeout = MComponent3D.GetPropertyDouble("operatorTimeout");

                return m_operatorTimeout;
            }
            set
            {
                // The accepted range is 0 to 86400 inclusive, and both checks run before the value
                // reaches the component or the field.
                if (value < 0)
                    ThrowExceptionForUI("Operator Timeout must >= 0");

                if (value > 86400)
                    ThrowExceptionForUI("Operator Timeout must <= 86400"); // 24 hour = 24 * 60 *60 

                if (MComponent3D != null)
                    MComponent3D.SetPropertyDouble("operatorTimeout", value);
                m_operatorTimeout = value;

                NotifyPropertyChanged("OperatorTimeout");
            }
        }

        [System.ComponentModel.Browsable(true), System.ComponentModel.Category("Kinematics"), System.ComponentModel.DisplayName("Min. Screening Time")]
        [Attributes.Unmanaged("minNormal")]
        [Sym3ExportImport()]
        public double MinScreeningTime
        {
            get
            {
                if (MComponent3D != null)
                    m_minScreeningTime = MComponent3D.GetPropertyDouble("minNormal");

                return m_minScreeningTime;
            }
            set
            {
                // The cross-checks read the current MaxScreeningTime and MeanScreeningTime
                // properties, which come from the component when one is present. With the defaults
                // 2.5/5.0/7.5, setting 6.0 fails because it exceeds the mean of 5.0. To move the
                // whole range up, raise Max, then Mean, then Min; to lower it, go in the reverse
                // order.
                if (value > MaxScreeningTime || value > MeanScreeningTime)
                    ThrowExceptionForUI("Min. Screening Time must <= Max/Mean Screening Time");

                if (value < 0)
                    ThrowExceptionForUI("Min. Screening Time must >= 0");

                if (value > 86400)
                    ThrowExceptionForUI("Min. Screening Time must <= 86400"); // 24 hour = 24 * 60 *60 

                if (MComponent3D != null)
                    MComponent3D.SetPropertyDouble("minNormal", value);
                m_minScreeningTime = value;

                NotifyPropertyChanged("MinScreeningTime");
            }
        }

        [System.ComponentModel.Browsable(true), System.ComponentModel.Category("Kinematics"), System.ComponentModel.DisplayName("Max. Screening Time")]
        [Attributes.Unmanaged("maxNormal")]
        [Sym3ExportImport()]
        public double MaxScreeningTime
        {
            get
            {
                if (MComponent3D != null)
                    m_maxScreeningTime = MComponent3D.GetPropertyDouble("maxNormal");

                return m_maxScreeningTime;
            }
            set
            {
                // Mirrors the Min check: with the defaults, 4.0 fails because it is below the mean
                // of 5.0.
                if (value < MinScreeningTime || value < MeanScreeningTime)
                    ThrowExceptionForUI("Max. Screening Time must >= Min/Mean Screening Time");

                if (value < 0)
                    ThrowExceptionForUI("Max. Screening Time must >= 0");

                if (value > 86400)
                    ThrowExceptionForUI("Max. Screening Time must <= 86400"); // 24 hour = 24 * 60 *60 

                if (MComponent3D != null)
                    MComponent3D.SetPropertyDouble("maxNormal", value);
                m_maxScreeningTime = value;

                NotifyPropertyChanged("MaxScreeningTime");
            }
        }

        [System.ComponentModel.Browsable(true), System.ComponentModel.Category("Kinematics"), System.ComponentModel.DisplayName("Mean Screening Time")]
        [Attributes.Unmanaged("meanNormal")]
        public double MeanScreeningTime
        {
            get
            {
                if (MComponent3D != null)
                    m_meanScreeningTime = MComponent3D.GetPropertyDouble("meanNormal");

                return m_meanScreeningTime;
            }
            set
            {
                // Mean must lie between the current Min and Max, endpoints included. With the
                // defaults, any value from 2.5 to 7.5 passes.
                if (value > MaxScreeningTime)
                    ThrowExceptionForUI("Mean Screening Time must <= Max. Screening Time");

                if (value < MinScreeningTime)
                    ThrowExceptionForUI("Mean Screening Time must >= Min. Screening Time");

                if (value < 0)
                    ThrowExceptionForUI("Mean Screening Time must >= 0");

                if (value > 86400)
                    ThrowExceptionForUI("Mean Screening Time must <= 86400"); // 24 hour = 24 * 60 *60 

                // The field is assigned before the component here, while Min and Max write the
                // component first; in every case both end up holding the same value.
                m_meanScreeningTime = value;
                if (MComponent3D != null)
                    MComponent3D.SetPropertyDouble("meanNormal", value);

                NotifyPropertyChanged("MeanScreeningTime");
            }
        }

        [System.ComponentModel.Browsable(true), System.ComponentModel.Category("Kinematics"), System.ComponentModel.DisplayName("Last Screening Time")]
        [Sym3Watchable(true, Sym3WatchableType.Variable)]
        [Attributes.Unmanaged("lastScreeningTime")]
        [Sym3AlwaysRevert()]
        [System.ComponentModel.Description("Time taken to deliver the screening result of the last product screened")]
        public double LastScreeningTime
        {
            get
            {
                // Returns 0.0 when no component is attached. The value is read-only and is never
                // cached in a field.
                var result = 0.0;
                if (MComponent3D != null)
                    result = MComponent3D.GetPropertyDouble("lastScreeningTime");
                return result;
            }
        }

        [System.ComponentModel.Browsable(true), System.ComponentModel.Category("Operation"), System.ComponentModel.DisplayName("Operation Mode")]
        [Attributes.Unmanaged("operationMode")]
        [Sym3AlwaysRevert()]
        public override string OperationMode
        {
            get
            {
                // The component stores the mode as an integer: 0 reads as "Simulation" and any
                // other value as "ExternalController". Without a component, the last assigned
                // string is returned unchanged.
                if (MComponent3D != null)
                {
                    if (MComponent3D.GetPropertyInteger("operationMode") == 0)
                        m_XRayOperationMode = "Simulation";
                    else
                        m_XRayOperationMode = "ExternalController";
                }
                return m_XRayOperationMode;
            }
            set
            {
                if (MComponent3D != null)
                {
                    // With a component attached, null is ignored entirely: the field is not
                    // updated and no change notification is raised.
                    if (value == null)
                        return;
                    else
                    {
                        // Only the two known strings change the component integer. For example,
                        // "Manual" leaves the integer as it was but is still stored in the field,
                        // and the next read replaces it with the name derived from the integer.
                        if (value == "Simulation")
                            MComponent3D.SetPropertyInteger("operationMode", 0);
                        if (value == "ExternalController")
                            MComponent3D.SetPropertyInteger("operationMode", 1);
                    }
                }

                // Without a component, any string, including null, is kept as given.
                m_XRayOperationMode = value;
                NotifyPropertyChanged("OperationMode");
            }
        }       

        [System.ComponentModel.Browsable(true), System.ComponentModel.Category("Visual"), System.ComponentModel.DisplayName("Color")]
        [Sym3Bindable()]
        [Sym3Templatable(true)]
        [VisualItemState("visualPartColourResourceId")]
        public override IResourceColor Color
        {
            // Delegates to EquipmentBase; the override adds only the attributes listed above.
            get { return base.Color; }
            set { base.Color = value; }
        }

        [System.ComponentModel.Browsable(true), System.ComponentModel.Category("Visual"), System.ComponentModel.DisplayName("Visible")]
        [Sym3ExportImport()]
        [Sym3Bindable()]
        [Sym3Templatable(true)]
        [VisualItemState("visualPartVisible")]
        public override bool Visible
        {
            get
            {
                return base.Visible;
            }
            set
            {
                base.Visible = value;
            }
        }

        [ComponentAction("Create Operator Group", (Sym3SuiteProduct.MyEquipment))]
        public void ActionCreateOperatorGroup()
        {
            // Does nothing without a component. Otherwise ActionExecutionBefore runs first, then
            // the component performs the action with the same display name.
            if (MComponent3D == null) return;
            ActionExecutionBefore("ActionCreateHOperatorGroup", "Create Operator Group");
            MComponent3D.PerformComponentAction("Create Operator Group");
        }

        public override string ToXmlString()
        {
            // Builds the Component3D wrapper by hand. The name passes through
            // SecurityElement.Escape, so "A&B" is written as "A&amp;B", while TypeName and the
            // project version are inserted as they are.
            string sDef = string.Format("<Component3D type=\"{0}\" name=\"{1}\" version=\"{2}\">\n", this.TypeName, System.Security.SecurityElement.Escape(this.Name), this.Sym3Project.CurrentProjectVersion);

            ToolXmlFormatterHelper helper = new ToolXmlFormatterHelper();
            // The base XML is embedded first, then Color and Visible. Visible is written only when
            // false, so on load a missing element leaves Visible at its current value.
            helper.AddString(base.ToXmlString());

            if (this.Color != null)
                helper.AddElement("Color", this.Color.Id);

            if (Visible != true)
                helper.AddElement("Visible", Visible);

            // Field-backed values are written only when no component is attached. Distances are
            // converted back to metres, so the XML holds metres whatever the display unit;
            // ConnectionSourceDistance goes through the getter's conversion and back.
            if (MComponent3D == null)
            {
                helper.AddElement("ConnectionSource", m_connectionSourceIdentifier);
                helper.AddElement("ConnectionSourceDistance", Sym3DistanceUnit.ConvertCurrentUnitToMetres(ConnectionSourceDistance));
                helper.AddElement("PESensor", m_PESensorIdentifier);
                helper.AddElement("OperationMode", this.OperationMode);
                helper.AddElement("OperatorTimeout", OperatorTimeout);
                helper.AddElement("MeanScreeningTime", MeanScreeningTime);
                helper.AddElement("MaxScreeningTime", MaxScreeningTime);
                helper.AddElement("MinScreeningTime", MinScreeningTime);
                helper.AddElement("RejectRate", RejectRate);
                helper.AddElement("Width", Sym3DistanceUnit.ConvertCurrentUnitToMetres(Width));
                helper.AddElement("Length", Sym3DistanceUnit.ConvertCurrentUnitToMetres(Length));
                helper.AddElement("Height", Sym3DistanceUnit.ConvertCurrentUnitToMetres(Height));
            }

            return sDef + helper.ToString() + "</Component3D>\n";
        }

        public override void FromXmlString(string xmlText)
        {
            // The string and XElement overloads both wrap their input in the same helper type and
            // share a single loading path.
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
            // Visible and Color are applied through their setters before the base loads its own
            // data. When GetGuid yields null the colour becomes null; otherwise the GUID is looked
            // up in the project's colours.
            if (helper.Exists("Visible"))
                Visible = helper.GetBoolean("Visible");
            if (helper.Exists("Color"))
            {
                Guid? uid = helper.GetGuid("Color");
                this.Color = uid != null ? (IResourceColor)Sym3Project.Colors.GetById((Guid)uid) : null;
            }

            base.FromXmlString(helper);
            // The detached fields are loaded only when no component is attached, mirroring
            // ToXmlString, which writes them only in that case.
            if (MComponent3D == null)
                CompareFromXmlString(helper);
        }

        public override void CompareFromXmlString(string xmlText)
        {
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);
            CompareFromXmlString(helper);
        }

        public override void CompareFromXmlString(IToolXmlToObjectHelper helper)
        {
            // Every element is optional, and a missing one leaves the current value. Stored
            // distances are in metres, so they are converted to the current unit before the
            // setters, which convert them back.
            if (helper.Exists("ConnectionSource"))
            {
                long i64 = helper.GetLong("ConnectionSource");

                // The identifier goes straight to the field, bypassing the ConnectionSource
                // setter, so no lookup or change notification happens for it.
                m_connectionSourceIdentifier = i64;
            }

            // Goes through the setter, so a negative stored distance meets the same check as one
            // entered by a user.
            if (helper.Exists("ConnectionSourceDistance"))
                ConnectionSourceDistance = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("ConnectionSourceDistance"));

            if (helper.Exists("PESensor"))
                m_PESensorIdentifier = helper.GetLong("PESensor");

            // Goes through the setter; when no component is attached, this only stores the string.
            if (helper.Exists("OperationMode"))
                this.OperationMode = helper.GetString("OperationMode");

            if (helper.Exists("OperatorTimeout"))
                OperatorTimeout = helper.GetDouble("OperatorTimeout");

            // Screening times bypass their setters, whose cross-checks compare against values not
            // yet loaded. With the defaults still in place, loading Min 8 before Max 10 would be
            // rejected, because 8 exceeds the default Max of 7.5. Writing the fields directly also
            // skips the range checks and change notifications.
            if (helper.Exists("MeanScreeningTime"))
                m_meanScreeningTime = helper.GetDouble("MeanScreeningTime");
            if (helper.Exists("MaxScreeningTime"))
                m_maxScreeningTime = helper.GetDouble("MaxScreeningTime");
            if (helper.Exists("MinScreeningTime"))
                m_minScreeningTime = helper.GetDouble("MinScreeningTime");

            // RejectRate and the three sizes do go through their setters, so their range checks
            // apply.
            if (helper.Exists("RejectRate"))
                RejectRate = helper.GetDouble("RejectRate");

            if (helper.Exists("Width"))
                Width = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("Width"));
            if (helper.Exists("Length"))
                Length = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("Length"));
            if (helper.Exists("Height"))
                Height = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("Height"));

            // The base class reads its own elements last, after the machine-specific ones.
            base.CompareFromXmlString(helper);
        }
    }
}
