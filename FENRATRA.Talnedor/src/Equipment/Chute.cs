/*
 * Models a chute that products travel along, either straight or spiral, as a set of property-grid
 * properties. Each property reads and writes the attached 3D component (MComponent3D) when there
 * is one, and local backing fields otherwise. Lengths are kept in metres and shown in the current
 * distance unit through Sym3DistanceUnit, so setters check the value, convert it, write it
 * through, store the field and raise a change notification. Paired settings, such as a connection
 * and its distance or the full sensor and its delay, share one serialized object per component
 * key, so each setter rewrites the whole object and carries its partner's value along. ToXmlString
 * and the FromXmlString/CompareFromXmlString pair save and restore this state; kinematic,
 * geometric and sensor-list data is written only for a chute with no component attached.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;

using FENRATRA;
using FENRATRA.Attributes;
using FENRATRA.Talnedor;
using FENRATRA.Talnedor.Attributes;

using FENRATRA.Talnedor.Equipment;
using FENRATRA.Talnedor.Properties;

using FENRATRA.Talnedor.Interfaces;


namespace FENRATRA.Talnedor.Equipment
{
    using FENRATRA.Talnedor.Properties; // before the namespace FENRATRA.Resources
    /// <summary>
    /// When a component is attached it is the source of truth: every getter reads from it and
    /// ignores the backing field. The fields then hold only the last value set, and they matter
    /// only for a chute with no component, where they are what ToXmlString writes.
    /// </summary>
    [Sym3Equipment(
        "Chute",
        "Chute",
        "Chute",
        "Icon_Equipment_Chute")]
    [Sym3Toolbox]
    [SupportsUserProperties("Chute", "Chute")]
    [Sym3Templatable]
    public class Chute : EquipmentBase, IChute
    {
        #region Constant
        /// <summary>
        /// Identity strings. ModuleName and SubTypeName return the same literal, and TYPE_NAME and
        /// DISPLAY_NAME are the fallbacks used when no TypeEquipment is assigned.
        /// </summary>
        public const string MODULE_NAME = "Chute";
        public const string TYPE_NAME = "Chute";
        public const string DISPLAY_NAME = "Chute";
        protected const string PART_CHUTE = "Chute";
        protected const string PART_LEFTPANEL = "LeftPanel";
        protected const string PART_RIGHTPANEL = "RightPanel";
        #endregion

        #region "Member"
        /// <summary>
        /// The exclusion list most recently built, either by the attached getter or by
        /// CompareFromXmlString. ExclusionPropertyChanged writes this list back to the component as
        /// a whole. It stays null until one of those two paths assigns it.
        /// </summary>
        private ExclusionNodeList m_ExclusionNodeList;
        /// <summary>
        /// Maps a PE sensor id to its distance. It is created with the field and is never
        /// reassigned, only cleared and refilled from XML. Its contents are written out by
        /// ToXmlString only for a detached chute.
        /// </summary>
        private Dictionary<long, double> m_PESensors = new Dictionary<long, double>();

        /// <summary>
        /// Defaults for a detached chute. Length-type fields hold metres because each setter
        /// converts before storing, while the getters convert back to the current unit for display.
        /// </summary>
        protected bool m_autoTuning;
        protected bool m_baseVisible = true;
        protected bool m_isFull;
        protected bool m_leftSidePanelVisible = true;
        protected bool m_rightSidePanelVisible = true;
        protected bool m_simulateFull = true;

        protected double m_adjustmentValue;
        /// <summary>
        /// Arc and tilt are stored without unit conversion. The tilt default of -45 lies inside the
        /// (-90, 0] range that the Tilt setter enforces for straight chutes.
        /// </summary>
        protected double m_arc = 90.0;
        protected double m_baseHeight = 0.2;
        protected double m_chuteTilt = -45.0;
        protected double m_connectionDestinationDistance;
        protected double m_connectionSourceDistance;
        protected double m_height = 2.0;
        protected double m_length = 3.0;
        /// <summary>
        /// The default radius 0.775 is larger than half the default width (1.14 / 2 = 0.57), so the
        /// Width/2 &lt; Radius rule holds from the start.
        /// </summary>
        protected double m_radius = 0.775;
        protected double m_sidePanelHeight = 0.3;
        protected double m_sidePanelWidth = 0.04;
        protected double m_speed = 1.0;
        protected double m_trackingWindow = 0.6;
        protected double m_width = 1.14;

        /// <summary>
        /// The full sensor delay and the tuning sample count are plain integers with no distance
        /// conversion.
        /// </summary>
        protected int m_fullPESensorDelay;
        protected int m_tuningSampleCount;

        /// <summary>
        /// These identifiers are separate from the equipment references below. ToXmlString writes
        /// them and CompareFromXmlString restores them, but nothing here resolves them to
        /// equipment.
        /// </summary>
        protected long m_connectionDestinationIdentifier;
        protected long m_connectionSourceIdentifier;
        protected long m_fullPESensorIdentifier;

        protected IResourceColor m_baseColor;
        protected IResourceColor m_leftSidePanelColor;
        protected IResourceColor m_rightSidePanelColor;

        /// <summary>
        /// Equipment references used by the getters only when no component is attached; when one is
        /// attached, the getters resolve the equipment from the stored ids instead.
        /// </summary>
        protected IBaseEquipment m_connectionDestination;
        protected IBaseEquipment m_connectionSource;
        protected IBaseEquipment m_fullPESensor;

        /// <summary>
        /// The chute type decides which geometry setters accept a value: Length is refused for
        /// spiral chutes, and Height, Radius and Arc are refused for straight ones.
        /// </summary>
        protected ChuteType m_chuteType;

        protected TrackingMode m_trackingMode;
        #endregion


        #region "Constructor"

        public Chute(IBaseProject project) : base(project) { }

        public Chute(IBaseProject project, string xml) : base(project, xml) { }

        /// <summary>
        /// Creates a named chute with a given identifier. The trailing 0u is passed straight to the
        /// base constructor.
        /// </summary>
        public Chute(IBaseProject project, string name, long identifier) : base(project, name, identifier, 0u) { }

        public override string ModuleName { get { return "Chute"; } }
        public override string TypeName
        {
            get
            {
                // With no TypeEquipment the result is "Chute". An ITypeMyEquipment contributes its
                // Name, and any other type equipment contributes its ComponentTypeName.
                return TypeEquipment == null ? TYPE_NAME : (TypeEquipment as FENRATRA.Talnedor.ITypeMyEquipment) != null ? TypeEquipment.Name : TypeEquipment.ComponentTypeName;
            }
        }
        public override string SubTypeName { get { return "Chute"; } }

        public override string DisplayTypeName
        {
            get
            {
                // DisplayTypeName always prefers the type equipment's Name, unlike TypeName, which
                // may use ComponentTypeName.
                return TypeEquipment == null ? DISPLAY_NAME : TypeEquipment.Name;
            }
        }

        #endregion

        #region "IToolBoxStrip implementation"
        public override object Image16
        {
            get
            {
                return Resources.Equipment_Chute_16;
            }
        }
        public override object Image32
        {
            get
            {
                return Resources.Equipment_Chute_32;
            }
        }

        #endregion

        #region "Connections"

        /// <summary>
        /// The source link and its distance share one serialized Connection stored under the
        /// "previousConnection" key. The getter parses that XML and resolves the id through the
        /// project's equipment list, so an id of 0, which is what "no source" is written as, is
        /// looked up like any other id.
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [DisplayName("Connections/Source")]
        [Sym3Editor("Component3DEditor", "Transport Interface")]
        [Unmanaged("previousConnection")]
        [Sym3ExportImport(ExportImportFlag.None)]
        public IBaseEquipment ConnectionSource
        {
            get
            {
                if (MComponent3D != null)
                {
                    Connection connection = new Connection();
                    string xml = MComponent3D.GetPropertyObject("previousConnection");
                    connection.FromXmlString(xml);
                    return Sym3Project.Equipment.GetByIdentifier(connection.Id);
                }
                return m_connectionSource;
            }
            set
            {
                if (MComponent3D != null)
                {
                    // Setting the source rewrites the whole Connection, so the current distance is
                    // read back and carried over. Without this, the stored distance would be lost
                    // whenever the source changes.
                    Connection connection = new Connection();
                    if (value == null)
                    {
                        connection.Id = 0;
                    }
                    else
                    {
                        connection.Id = value.Identifier;
                    }
                    // ConnectionSourceDistance returns the current unit, so it is converted back
                    // to the metres the Connection holds. For example, 1500 shown in millimetres
                    // is stored as 1.5.
                    connection.Distance = Sym3DistanceUnit.ConvertCurrentUnitToMetres(ConnectionSourceDistance);
                    MComponent3D.SetPropertyObject("previousConnection", connection);
                }

                // The field is updated even when a component is attached, but the getter ignores
                // it in that case.
                m_connectionSource = value;
                NotifyPropertyChanged("ConnectionSource");
            }
        }

        /// <summary>
        /// A plain stored id, independent of ConnectionSource. It is the value ToXmlString writes
        /// as "ConnectionSource" and CompareFromXmlString restores.
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [DisplayName("Connections/Source")]
        public long ConnectionSourceIdentifier
        {
            get
            {
                return m_connectionSourceIdentifier;
            }
            set
            {
                m_connectionSourceIdentifier = value;
            }
        }

        [Browsable(true)]
        [Category("General")]
        [DisplayName("Connections/Source Distance")]
        [Unmanaged("previousConnection")]
        [Sym3ExportImport]
        public double ConnectionSourceDistance
        {
            // Returns the stored metres converted to the current unit, from the component's
            // Connection when one is attached and from the field otherwise.
            get
            {
                if (MComponent3D != null)
                {
                    Connection connection = new Connection();
                    string t = MComponent3D.GetPropertyObject("previousConnection");
                    connection.FromXmlString(t);
                    return Sym3DistanceUnit.ConvertToCurrentUnit(connection.Distance);
                }
                return Sym3DistanceUnit.ConvertToCurrentUnit(m_connectionSourceDistance);
            }
            set
            {
                // Negative distances are passed to ThrowExceptionForUI before any conversion takes
                // place; zero is allowed.
                if (value < 0.0)
                {
                    ThrowExceptionForUI("Connections/Source Distance must >= 0");
                }
                double metresValue = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
                if (MComponent3D != null)
                {
                    Connection connection = new Connection();

                    // The current source id is kept when the shared Connection is rewritten.
                    // Reading ConnectionSource here parses the component again, so the id comes
                    // from the component rather than from the field.
                    if (ConnectionSource == null)
                    {
                        connection.Id = 0;
                    }
                    else
                    {
                        connection.Id = ConnectionSource.Identifier;
                    }
                    connection.Distance = metresValue;
                    MComponent3D.SetPropertyObject("previousConnection", connection);
                }
                m_connectionSourceDistance = metresValue;
                NotifyPropertyChanged("ConnectionSourceDistance");
            }
        }

        /// <summary>
        /// Mirrors ConnectionSource, but under the "nextConnection" key. The destination and its
        /// distance share one Connection, and each setter preserves the other half.
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [DisplayName("Connections/Destination")]
        [Sym3Editor("Component3DEditor", "Transport Interface")]
        [Unmanaged("nextConnection")]
        [Sym3ExportImport(ExportImportFlag.None)]

        public IBaseEquipment ConnectionDestination
        {
            get
            {
                if (MComponent3D != null)
                {
                    Connection connection = new Connection();
                    string t = MComponent3D.GetPropertyObject("nextConnection");
                    connection.FromXmlString(t);
                    return Sym3Project.Equipment.GetByIdentifier(connection.Id);
                }
                return m_connectionDestination;
            }
            set
            {
                if (MComponent3D != null)
                {
                    Connection connection = new Connection();
                    if (value == null)
                    {
                        connection.Id = 0;
                    }
                    else
                    {
                        connection.Id = value.Identifier;
                    }
                    // Carries the current destination distance over, converted back to metres, so
                    // that changing the target does not reset it.
                    connection.Distance = Sym3DistanceUnit.ConvertCurrentUnitToMetres(ConnectionDestinationDistance);
                    MComponent3D.SetPropertyObject("nextConnection", connection);
                }
                m_connectionDestination = value;
                NotifyPropertyChanged("ConnectionDestination");
            }
        }

        /// <summary>
        /// A plain stored id used only for the XML round trip, as with ConnectionSourceIdentifier.
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [DisplayName("Connections/Destination")]
        public long ConnectionDestinationIdentifier
        {
            get
            {
                return m_connectionDestinationIdentifier;
            }
            set
            {
                m_connectionDestinationIdentifier = value;
            }
        }

        [Browsable(true)]
        [Category("General")]
        [DisplayName("Connections/Destination Distance")]
        [Unmanaged("nextConnection")]
        [Sym3ExportImport]
        public double ConnectionDestinationDistance
        {
            get
            {
                if (MComponent3D != null)
                {
                    Connection connection = new Connection();
                    string t = MComponent3D.GetPropertyObject("nextConnection");
                    connection.FromXmlString(t);

                    return Sym3DistanceUnit.ConvertToCurrentUnit(connection.Distance);
                }
                return Sym3DistanceUnit.ConvertToCurrentUnit(m_connectionDestinationDistance);
            }
            set
            {
                // The same non-negative rule as the source distance; the check runs on the value
                // in the current unit.
                if (value < 0.0)
                {
                    ThrowExceptionForUI("Connections/Destination Distance must >= 0");
                }
                double metresValue = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
                if (MComponent3D != null)
                {
                    Connection connection = new Connection();

                    // Keeps the current destination id when the shared Connection is rewritten
                    // with the new distance.
                    if (ConnectionDestination == null)
                    {
                        connection.Id = 0;
                    }
                    else
                    {
                        connection.Id = ConnectionDestination.Identifier;
                    }
                    connection.Distance = metresValue;
                    MComponent3D.SetPropertyObject("nextConnection", connection);
                }
                m_connectionDestinationDistance = metresValue;
                NotifyPropertyChanged("ConnectionDestinationDistance");
            }
        }

        #endregion

        #region Geometry

        /// <summary>
        /// The value is in degrees and is not unit-converted.
        /// </summary>
        [Browsable(true)]
        [Category("Geometry")]
        [DisplayName("Tilt")]
        [Unmanaged("tilt")]
        [Description("The rotation angle around the Y-axis in degrees.")]
        [Sym3ExportImport]
        [Sym3Bindable]
        public override double Tilt
        {
            get
            {
                if (MComponent3D != null)
                {
                    return MComponent3D.GetPropertyDouble("tilt");
                }
                return m_chuteTilt;
            }
            set
            {
                // Only straight chutes are range-checked, requiring -90 < value <= 0. For example,
                // -45 and 0 pass, while -90 and 5 are rejected. Spiral chutes accept any tilt.
                if (ChuteType == ChuteType.Straight)
                {
                    if (value > 0)
                    {
                        ThrowExceptionForUI("Tilt must <= 0");
                    }
                    else if (value <= -90)
                    {
                        ThrowExceptionForUI("Tilt must > -90");
                    }
                }
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("tilt", value);
                }
                m_chuteTilt = value;
                NotifyPropertyChanged("Tilt");
            }
        }

        /// <summary>
        /// Stored as the enum's integer under "subType". Changing the type runs no geometry checks,
        /// so values set under the old type stay as they are.
        /// </summary>
        [Browsable(true)]
        [Category("Geometry")]
        [DisplayName("Chute Type")]
        [Description("Chute type: straight or spiral")]
        [Unmanaged("subType")]
        [Sym3ExportImport(ExportImportFlag.None)]
        [Sym3Templatable(true)]
        public ChuteType ChuteType
        {
            get
            {
                if (MComponent3D != null)
                {
                    return (ChuteType)MComponent3D.GetPropertyInteger("subType");
                }
                return m_chuteType;
            }
            set
            {
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyInteger("subType", (int)value);
                }
                m_chuteType = value;
                NotifyPropertyChanged("ChuteType");
            }
        }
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
                if (MComponent3D != null)
                {
                    return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("width"));
                }
                return Sym3DistanceUnit.ConvertToCurrentUnit(m_width);
            }
            set
            {
                if (value <= 0)
                {
                    ThrowExceptionForUI("Width must > 0");
                }
                double metresValue = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
                // For spiral chutes, half the new width is compared with the current Radius, both
                // in the current unit. For example, a width of 1.6 against a radius of 0.775 is
                // rejected because 0.8 >= 0.775. Straight chutes skip this check.
                if (ChuteType == ChuteType.Spiral)
                {
                    if (((value * 0.5) >= Radius))
                    {
                        ThrowExceptionForUI("Width/2 must < Radius");
                    }
                }

                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("width", metresValue);
                }
                m_width = metresValue;
                NotifyPropertyChanged("Width");
            }
        }

        [Browsable(true)]
        [Category("Geometry")]
        [DisplayName("Length")]
        [Unmanaged("length")]
        [Sym3ExportImport]
        [Sym3Templatable(true)]
        public double Length
        {
            get
            {
                if (MComponent3D != null)
                {
                    return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("length"));
                }
                return Sym3DistanceUnit.ConvertToCurrentUnit(m_length);
            }
            set
            {
                // Length is editable only on chutes that are not spiral. The setter also announces
                // Arc, so bindings on both properties refresh together.
                if (ChuteType == ChuteType.Spiral)
                {
                    ThrowExceptionForUI("Cannot change the length for a spiral chute type");
                }

                if (value <= 0)
                {
                    ThrowExceptionForUI("Length must > 0");
                }

                double metresValue = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("length", metresValue);
                }
                m_length = metresValue;
                NotifyPropertyChanged("Length");
                // An Arc notification follows every accepted length change.
                NotifyPropertyChanged("Arc");
            }
        }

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
                if (MComponent3D != null)
                {
                    return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("height"));
                }
                return Sym3DistanceUnit.ConvertToCurrentUnit(m_height);
            }
            set
            {
                // Height is refused for straight chutes, so it can only be set while the chute is
                // not straight.
                if (ChuteType == ChuteType.Straight)
                {
                    ThrowExceptionForUI("Cannot change the height for a straight chute type");
                }

                if (value <= 0)
                {
                    ThrowExceptionForUI("Height must > 0");
                }
                double metresValue = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("height", metresValue);
                }
                m_height = metresValue;
                NotifyPropertyChanged("Height");
            }
        }

        [Browsable(true)]
        [Category("Geometry")]
        [DisplayName("Radius")]
        [Unmanaged("radius")]
        [Sym3ExportImport]
        [Sym3Templatable(true)]
        public double Radius
        {
            get
            {
                if (MComponent3D != null)
                {
                    return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("radius"));
                }
                return Sym3DistanceUnit.ConvertToCurrentUnit(m_radius);
            }
            set
            {

                // Radius belongs to chutes that are not straight; CompareFromXmlString sets it
                // only when the chute is spiral.
                if (ChuteType == ChuteType.Straight)
                {
                    ThrowExceptionForUI("Cannot change the radius for a straight chute type");
                }

                if (value <= 0)
                {
                    ThrowExceptionForUI("Radius must > 0");
                }

                // This is the same Width/2 < Radius rule as in the Width setter, seen from the
                // other side. With a width of 1.14, any radius up to 0.57 is rejected, and the
                // default 0.775 passes.
                if ((value) <= (Width * 0.5))
                {
                    ThrowExceptionForUI("Width/2 must < Radius");
                }

                double metresValue = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("radius", metresValue);
                }
                m_radius = metresValue;
                NotifyPropertyChanged("Radius");
                // A radius change also announces Length.
                NotifyPropertyChanged("Length");
            }
        }

        [Browsable(true)]
        [Category("Geometry")]
        [DisplayName("Arc")]
        [Unmanaged("arc")]
        [Sym3ExportImport]
        [Sym3Templatable(true)]
        public double Arc
        {
            get
            {
                if (MComponent3D != null)
                {
                    // Comparing against Radius in the current unit works because the loaded metres
                    // were just converted to that unit.
                    return MComponent3D.GetPropertyDouble("arc");
                }

                return m_arc;
            }
            set
            {
                // Arc is a plain number with no distance conversion. It must be nonzero and within
                // [-10000, 10000], and negative values are accepted.
                if (ChuteType == ChuteType.Straight)
                {
                    ThrowExceptionForUI("Cannot change the arc for a straight chute type");
                }

                if (value == 0)
                {
                    ThrowExceptionForUI("Arc value cannot be zero");
                }

                if (value > 10000)
                {
                    ThrowExceptionForUI("Arc must <= 10000");
                }
                else if (value < -10000)
                {
                    ThrowExceptionForUI("Arc must >= -10000");
                }

                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("arc", value);
                }

                m_arc = value;
                NotifyPropertyChanged("Arc");
                // An accepted arc change also announces Length.
                NotifyPropertyChanged("Length");
            }
        }

        [Browsable(true)]
        [Category("Geometry")]
        [DisplayName("Base Height")]
        [Unmanaged("baseHeight")]
        [Sym3ExportImport]
        [Sym3Templatable(true)]
        public double BaseHeight
        {
            get
            {
                if (MComponent3D != null)
                {
                    return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("baseHeight"));
                }
                return Sym3DistanceUnit.ConvertToCurrentUnit(m_baseHeight);
            }
            set
            {
                // Base height, side panel height and side panel width all require a strictly
                // positive value and apply to both chute types.
                if (value <= 0)
                {
                    ThrowExceptionForUI("Base Height must > 0");
                }

                double metresValue = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("baseHeight", metresValue);
                }
                m_baseHeight = metresValue;
                NotifyPropertyChanged("BaseHeight");
            }
        }

        [Browsable(true)]
        [Category("Geometry")]
        [DisplayName("Side Panel Height")]
        [Unmanaged("sidePanelHeight")]
        [Sym3ExportImport]
        [Sym3Templatable(true)]
        public double SidePanelHeight
        {
            get
            {
                if (MComponent3D != null)
                {
                    return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("sidePanelHeight"));
                }
                return Sym3DistanceUnit.ConvertToCurrentUnit(m_sidePanelHeight);
            }
            set
            {
                if (value <= 0)
                {
                    ThrowExceptionForUI("Side Panel Height must > 0");
                }
                double metresValue = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("sidePanelHeight", metresValue);
                }
                m_sidePanelHeight = metresValue;
                NotifyPropertyChanged("SidePanelHeight");
            }
        }

        [Browsable(true)]
        [Category("Geometry")]
        [DisplayName("Side Panel Width")]
        [Unmanaged("sidePanelWidth")]
        [Sym3ExportImport]
        [Sym3Templatable(true)]
        public double SidePanelWidth
        {
            get
            {
                if (MComponent3D != null)
                {
                    return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("sidePanelWidth"));
                }
                return Sym3DistanceUnit.ConvertToCurrentUnit(m_sidePanelWidth);
            }
            set
            {
                if (value <= 0)
                {
                    ThrowExceptionForUI("Side Panel Width must > 0");
                }
                double metresValue = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("sidePanelWidth", metresValue);
                }
                m_sidePanelWidth = metresValue;
                NotifyPropertyChanged("SidePanelWidth");
            }
        }
        #endregion

        #region Kinematics
        /// <summary>
        /// Stored as an integer under "liveTrackingMode". There is no range check, so any integer
        /// read from the component or from XML is cast to the enum as it is.
        /// </summary>
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("Tracking Mode")]
        [Sym3Watchable(true, Sym3WatchableType.Unknown)]
        [Unmanaged("liveTrackingMode")]
        [Description("0 - None, 1 - Product, 2 - Presence.")]
        [Sym3AlwaysRevert]
        [Sym3ExportImport]
        public TrackingMode TrackingMode
        {
            get
            {
                if (MComponent3D != null)
                {
                    return (TrackingMode)MComponent3D.GetPropertyInteger("liveTrackingMode");
                }
                return m_trackingMode;
            }
            set
            {
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyInteger("liveTrackingMode", (int)value);
                }
                m_trackingMode = value;
                NotifyPropertyChanged("TrackingMode");
            }
        }

        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("Tracking Window")]
        [Description("The size of the tracking window (metres)")]
        [Unmanaged("trackingWindow")]
        [Sym3AlwaysRevert]
        [Sym3ExportImport]

        public double TrackingWindow
        {
            get
            {
                if (MComponent3D != null)
                {
                    return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("trackingWindow"));
                }
                else
                {
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_trackingWindow);
                }
            }
            // No validation is done here, so zero or negative windows are accepted and stored in
            // metres.
            set
            {
                double metresValue = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("trackingWindow", metresValue);
                }
                m_trackingWindow = metresValue;
                NotifyPropertyChanged("TrackingWindow");
            }
        }

        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("Tuning Adjustment Value")]
        [Description("The amount the speed is adjusted within speed tuning measured in the currently defined system units.")]
        [Unmanaged("tuningResolution")]
        [Sym3AlwaysRevert]
        public double AdjustmentValue
        {
            get
            {
                if (MComponent3D != null)
                {
                    // The component holds millimetres. A stored 5 becomes 0.005 m, which is then
                    // converted to the current unit, giving 0.005 when metres are in use.
                    return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("tuningResolution") / 1000.0);
                }
                else
                {
                    // The detached field already holds metres, so there is no division by 1000 on
                    // this path.
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_adjustmentValue);
                }

            }
            set
            {
                double metresValue = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
                // For example, with metres as the current unit, 0.002 becomes 2.0 in the
                // component, and the getter's /1000 returns 0.002.
                double resolution = metresValue * 1000.0; // project parameter needs to be in mm. So convert up.
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("tuningResolution", resolution);
                }
                m_adjustmentValue = metresValue;
                NotifyPropertyChanged("AdjustmentValue");
            }
        }

        /// <summary>
        /// A raw integer stored under "tuningDelay" with no checks, so negative values pass
        /// through.
        /// </summary>
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("Tuning Adjustment Value")]
        [Description("The sample rate used for speed tuning")]
        [Unmanaged("tuningDelay")]
        [Sym3AlwaysRevert]
        public int TuningSampleCount
        {
            get
            {
                if (MComponent3D != null)
                {
                    return MComponent3D.GetPropertyInteger("tuningDelay");
                }
                else
                {
                    return m_tuningSampleCount;
                }
            }
            set
            {
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyInteger("tuningDelay", value);
                }
                m_tuningSampleCount = value;
                NotifyPropertyChanged("TuningSampleCount");
            }
        }
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("Auto Tuning")]
        [Description("Auto tune mode")]
        [Unmanaged("autoTuneMode")]
        [Sym3AlwaysRevert]
        public bool AutoTuning
        {
            get
            {
                if (MComponent3D != null)
                {
                    // Stored as 1 or 0. Any stored integer other than 1 reads back as false.
                    return (MComponent3D.GetPropertyInteger("autoTuneMode") == 1);
                }
                else
                {
                    return m_autoTuning;
                }
            }
            set
            {
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyInteger("autoTuneMode", value ? 1 : 0);
                }
                m_autoTuning = value;
                NotifyPropertyChanged("AutoTuning");
            }
        }

        /// <summary>
        /// This property has no setter: edits reach the component through each pair's
        /// PropertyChanged handler, not by assigning a list. For a detached chute it returns
        /// whatever list was last built, or null if none has been.
        /// </summary>
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("PE Sensors Not Tracking")]
        [Unmanaged("triggerPointTrackingExclusions")]
        [Sym3AlwaysRevert]
        [Description("Indicates which PE sensors are not used for presence tracking")]
        public ExclusionNodeList PESensorTrackingExclusions
        {
            get
            {
                if (MComponent3D != null)
                {
                    // Each read rebuilds the list and hooks change handlers; a change on a pair makes
                    // the list holding that pair the one that change events write back.
                    List<string> itemList = MComponent3D.GetPropertyCollection("triggerPointTrackingExclusions", false);
                    ExclusionNodeList list = new ExclusionNodeList();
                    m_ExclusionNodeList = list;
                    // Each stored string is parsed into its own pair bound to this project, and
                    // the pair is appended to the list that this read returns.
                    foreach (string item in itemList)
                    {
                        BooleanIdentifierPair identpair = new BooleanIdentifierPair(Sym3Project);
                        identpair.FromXmlString(item);
                        identpair.PropertyChanged += (s, e) => { m_ExclusionNodeList = list; ExclusionPropertyChanged(s, e); };
                        m_ExclusionNodeList.Add(identpair);
                    }
                    return m_ExclusionNodeList;
                }
                return m_ExclusionNodeList;
            }
        }

        /// <summary>
        /// A detached chute returns null here, not an empty list, so callers must check before
        /// iterating.
        /// </summary>
        [Sym3AlwaysRevert]
        public IList<IBaseEquipment> PESensors
        {
            get
            {
                if (MComponent3D != null)
                {
                    List<string> itemList = MComponent3D.GetPropertyCollection("triggerPoints", false);
                    IList<IBaseEquipment> collection = new List<IBaseEquipment>();
                    foreach (string xml in itemList)
                    {
                        // Each entry is reduced to the text between the opening tag and the next
                        // "<". For example, "<triggerId>42</triggerId>" becomes "42</triggerId>",
                        // then "42", and finally the id 42, which is looked up in the project's
                        // equipment list.
                        string xml2 = xml.Replace("<triggerId>", "");
                        xml2 = xml2.Substring(0, xml2.IndexOf("<"));
                        long id = Convert.ToInt64(xml2);
                        collection.Add(Sym3Project.Equipment.GetByIdentifier(id));
                    }

                    return collection;
                }
                return null;
            }
        }

        /// <summary>
        /// Returns the live dictionary itself, so changes made by callers show up in the next
        /// detached ToXmlString.
        /// </summary>
        [Browsable(true)]
        public Dictionary<long, double> PESensorIds
        {
            get
            {
                return m_PESensors;
            }
        }
        /// <summary>
        /// Writes the whole current list back, not just the pair that changed, so
        /// m_ExclusionNodeList has to be the list that holds the sender; the handler hooked in the
        /// getter sets it before calling here. For a detached chute, nothing is written or
        /// announced.
        /// </summary>
        private void ExclusionPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (MComponent3D != null)
            {
                MComponent3D.SetPropertyCollection(
                    "triggerPointTrackingExclusions",
                    m_ExclusionNodeList,
                    false);
                // The notification uses the component key, not the property name
                // PESensorTrackingExclusions.
                NotifyPropertyChanged("triggerPointTrackingExclusions");
            }
        }
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("Speed")]
        [Sym3Watchable(true, Sym3WatchableType.Unknown)]
        [Unmanaged("speed")]
        [Sym3ExportImport]
        [Description("Speed of products on the chute (as specified by the user)")]
        public double Speed
        {
            get
            {
                if (MComponent3D != null)
                {
                    return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("speed"));
                }
                return Sym3DistanceUnit.ConvertToCurrentUnit(m_speed);
            }
            set
            {
                // Speed must be strictly positive, and it is stored in metres like the other
                // distance-based values.
                if (value <= 0)
                {
                    ThrowExceptionForUI("Speed must > 0");
                }
                double metresValue = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("speed", metresValue);
                }
                m_speed = metresValue;
                NotifyPropertyChanged("Speed");
            }
        }
        #endregion

        #region Geometry

        /// <summary>
        /// Live state stored under "isFull" with no checks. ToXmlString writes it as 1 or 0 for a
        /// detached chute.
        /// </summary>
        [Browsable(true)]
        [Category("Geometry")]
        [DisplayName("Is Full")]
        [Sym3Watchable(true, Sym3WatchableType.Unknown)]
        [Unmanaged("isFull")]
        public bool IsFull
        {
            get
            {
                if (MComponent3D != null)
                {
                    return MComponent3D.GetPropertyBoolean("isFull");
                }
                return m_isFull;
            }
            set
            {
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyBoolean("isFull", value);

                }
                m_isFull = value;
                NotifyPropertyChanged("IsFull");
            }
        }
        /// <summary>
        /// Defaults to true. It is stored as a boolean under "simulateFull" and written as 1 or 0
        /// in detached XML.
        /// </summary>
        [Browsable(true)]
        [Category("Geometry")]
        [DisplayName("Simulate Full Logic")]
        [Unmanaged("simulateFull")]
        [Sym3ExportImport]
        public bool SimulateFull
        {
            get
            {
                if (MComponent3D != null)
                {
                    return MComponent3D.GetPropertyBoolean("simulateFull");
                }
                return m_simulateFull;
            }
            set
            {
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyBoolean("simulateFull", value);
                }
                m_simulateFull = value;
                NotifyPropertyChanged("SimulateFull");
            }
        }

        /// <summary>
        /// The sensor and its delay share one FullPESensor object under "fullTrigger". This setter
        /// keeps the current delay (Elapse), the delay setter keeps the current sensor id, and a
        /// null sensor is stored as id 0.
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [DisplayName("Full PESensor")]
        [Unmanaged("fullTrigger")]
        [Sym3ExportImport(ExportImportFlag.None)]
        [Sym3Editor("Component3DEditor", "FENRATRA.ITriggerPoint.1")]
        public IBaseEquipment FullPESensor
        {
            get
            {
                if (MComponent3D != null)
                {
                    FENRATRA.Talnedor.Equipment.FullPESensor connection = new FENRATRA.Talnedor.Equipment.FullPESensor();
                    string t = MComponent3D.GetPropertyObject("fullTrigger");
                    connection.FromXmlString(t);
                    return Sym3Project.Equipment.GetByIdentifier(connection.Id);
                }
                return m_fullPESensor;
            }
            set
            {
                if (MComponent3D != null)
                {
                    FENRATRA.Talnedor.Equipment.FullPESensor connection = new FENRATRA.Talnedor.Equipment.FullPESensor();
                    if (value == null)
                    {
                        connection.Id = 0;
                    }
                    else
                    {
                        connection.Id = value.Identifier;
                    }
                    // FullPESensorDelay re-reads the delay from the component, so the rewritten
                    // object keeps its existing delay.
                    connection.Elapse = FullPESensorDelay;
                    MComponent3D.SetPropertyObject("fullTrigger", connection);
                }
                m_fullPESensor = value;
                NotifyPropertyChanged("FullPESensor");
            }
        }

        /// <summary>
        /// The stored id written as "FullPESenser" in detached XML. Restoring it does not set
        /// FullPESensor.
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [DisplayName("Full PESensor")]
        public long FullPESensorIdentifier
        {
            get
            {
                return m_fullPESensorIdentifier;
            }
            set
            {
                m_fullPESensorIdentifier = value;
            }
        }

        [Browsable(true)]
        [Category("General")]
        [DisplayName("Full PESensor Delay")]
        [Unmanaged("fullTrigger")]
        [Sym3ExportImport]
        public int FullPESensorDelay
        {
            get
            {
                if (MComponent3D != null)
                {
                    FENRATRA.Talnedor.Equipment.FullPESensor connection = new FENRATRA.Talnedor.Equipment.FullPESensor();
                    string t = MComponent3D.GetPropertyObject("fullTrigger");
                    connection.FromXmlString(t);
                    return connection.Elapse;
                }
                return m_fullPESensorDelay;
            }
            set
            {
                // The delay is an integer with no unit conversion; zero is allowed and negative
                // values are passed to ThrowExceptionForUI.
                if (value < 0)
                {
                    ThrowExceptionForUI("Full PESensor Delay must >= 0");
                }
                if (MComponent3D != null)
                {
                    FENRATRA.Talnedor.Equipment.FullPESensor connection = new FENRATRA.Talnedor.Equipment.FullPESensor();
                    // The current sensor is kept when the shared object is rewritten with the new
                    // delay.
                    if (FullPESensor == null)
                    {
                        connection.Id = 0;
                    }
                    else
                    {
                        connection.Id = FullPESensor.Identifier;
                    }
                    connection.Elapse = value;
                    MComponent3D.SetPropertyObject("fullTrigger", connection);
                }
                m_fullPESensorDelay = value;
                NotifyPropertyChanged("FullPESensorDelay");
            }
        }

        #endregion

        #region Visual

        /// <summary>
        /// Overridden only to hide the property from the property browser; reads and writes go
        /// straight to the base.
        /// </summary>
        [Browsable(false)]
        public override string OperationMode
        {
            get
            {
                return base.OperationMode;
            }
            set
            {
                base.OperationMode = value;
            }
        }

        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Base Color")]
        [Sym3Bindable]
        [Sym3Templatable(true)]
        [VisualItemState("visualPartColourResourceId")]
        public IResourceColor BaseColor
        {
            get
            {
                if (MComponent3D != null)
                {
                    return GetColor("visualPartColourResourceId");
                }
                return m_baseColor;
            }
            set
            {
                // The field always takes the value, but the change is announced only when a
                // component is attached and SetColor returns true. A detached change is therefore
                // silent.
                m_baseColor = value;
                if ((MComponent3D != null) && (SetColor("visualPartColourResourceId", value)))
                {
                    NotifyPropertyChanged("BaseColor");
                }
            }
        }

        public override IResourceColor Color
        {
            get
            {
                // A single colour is reported only when all three parts hold the same colour
                // object, since == on interface-typed values compares references. Any mix returns
                // null.
                if ((BaseColor == LeftSidePanelColor) && (LeftSidePanelColor == RightSidePanelColor))
                {
                    return BaseColor;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                // The base part's colour is applied through SetColor first. Only if that returns
                // true do the three part setters run, and each of them calls SetColor again for
                // its own key.
                if (SetColor("visualPartColourResourceId", value))
                {
                    BaseColor = value;
                    LeftSidePanelColor = value;
                    RightSidePanelColor = value;
                    NotifyPropertyChanged("Color");
                }
            }
        }

        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Base Visible")]
        [Sym3ExportImport]
        [Sym3Bindable]
        [VisualItemState("visualPartVisible")]
        [Sym3Templatable(true)]
        public bool BaseVisible
        {
            get
            {
                if (MComponent3D != null)
                {
                    return MComponent3D.GetPropertyBoolean("visualPartVisible");
                }
                return m_baseVisible;
            }
            set
            {
                // As with the colours, the field is always updated, but the component is written
                // and the change announced only when a component is attached.
                m_baseVisible = value;
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyBoolean("visualPartVisible", value);
                    NotifyPropertyChanged("BaseVisible");
                }
            }
        }

        public override bool Visible
        {
            get
            {
                // A detached chute always reports itself visible, whatever the three visibility
                // fields hold.
                if (MComponent3D == null)
                {
                    return true;
                }

                // When a component is attached, the chute counts as visible only if the base and
                // both side panels are visible.
                return (this.BaseVisible && this.LeftSidePanelVisible && this.RightSidePanelVisible);
            }
            set
            {
                if (MComponent3D != null)
                {
                    // Each part setter writes its own component key and raises its own
                    // notification before Visible is announced.
                    BaseVisible = value;
                    LeftSidePanelVisible = value;
                    RightSidePanelVisible = value;
                    MComponent3D.SetPropertyBoolean("visualPartVisible", value);
                }
                NotifyPropertyChanged("Visible");
            }
        }

        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Left Side Panel Color")]
        [Sym3Bindable]
        [Sym3Templatable(true)]
        [VisualItemState("visualPartLeftPanelColourResourceId")]
        public IResourceColor LeftSidePanelColor
        {
            get
            {
                if (MComponent3D != null)
                {
                    return GetColor("visualPartLeftPanelColourResourceId");
                }
                return m_leftSidePanelColor;
            }
            set
            {
                // The left panel colour follows the same pattern as BaseColor, but under its own
                // resource key.
                m_leftSidePanelColor = value;
                if ((MComponent3D != null) && (SetColor("visualPartLeftPanelColourResourceId", value)))
                {
                    NotifyPropertyChanged("LeftSidePanelColor");
                }
            }
        }

        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Left Side Panel Visible")]
        [Sym3ExportImport]
        [Sym3Bindable]
        [Sym3Templatable(true)]
        [VisualItemState("visualPartLeftPanelVisible")]
        public bool LeftSidePanelVisible
        {
            get
            {
                if (MComponent3D != null)
                {
                    return MComponent3D.GetPropertyBoolean("visualPartLeftPanelVisible");
                }
                return m_leftSidePanelVisible;
            }
            set
            {
                // The left panel visibility follows the same pattern as BaseVisible, but under
                // "visualPartLeftPanelVisible".
                m_leftSidePanelVisible = value;
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyBoolean("visualPartLeftPanelVisible", value);
                    NotifyPropertyChanged("LeftSidePanelVisible");
                }
            }
        }

        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Right Side Panel Color")]
        [Sym3Bindable]
        [Sym3Templatable(true)]
        [VisualItemState("visualPartRightPanelColourResourceId")]
        public IResourceColor RightSidePanelColor
        {
            get
            {
                if (MComponent3D != null)
                {
                    return GetColor("visualPartRightPanelColourResourceId");
                }
                return m_rightSidePanelColor;
            }
            set
            {
                // The right panel colour follows the same pattern as BaseColor, but under its own
                // resource key.
                m_rightSidePanelColor = value;
                if ((MComponent3D != null) && (SetColor("visualPartRightPanelColourResourceId", value)))
                {
                    NotifyPropertyChanged("RightSidePanelColor");
                }
            }
        }

        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Right Side Panel Visible")]
        [Sym3ExportImport]
        [Sym3Bindable]
        [Sym3Templatable(true)]
        [VisualItemState("visualPartRightPanelVisible")]
        public bool RightSidePanelVisible
        {
            get
            {
                if (MComponent3D != null)
                {
                    return MComponent3D.GetPropertyBoolean("visualPartRightPanelVisible");
                }
                return m_rightSidePanelVisible;
            }
            set
            {
                // The right panel visibility follows the same pattern as BaseVisible, but under
                // "visualPartRightPanelVisible".
                m_rightSidePanelVisible = value;
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyBoolean("visualPartRightPanelVisible", value);
                    NotifyPropertyChanged("RightSidePanelVisible");
                }
            }
        }

        #endregion
        /// <summary>
        /// Builds one Component3D element. The output holds the base content, then, for a detached
        /// chute, the raw sensor lists, and finally the helper's elements. The element names must
        /// match those read by FromXmlString and CompareFromXmlString.
        /// </summary>
        public override string ToXmlString()
        {
            // The name is XML-escaped, while TypeName and the project version are inserted as they
            // are.
            string s = string.Format("<Component3D type=\"{0}\" name=\"{1}\" version=\"{2}\">\n", TypeName, System.Security.SecurityElement.Escape(Name), Sym3Project.CurrentProjectVersion);
            s += base.ToXmlString();
            ToolXmlFormatterHelper helper = new ToolXmlFormatterHelper();
            // Visual entries are written only when they differ from the default: colours when they
            // are set, and visibility only when it is false. A load without these entries leaves
            // the current state untouched.
            if (BaseColor != null)
            {
                helper.AddElement("Color", BaseColor.Id);
            }

            if (!BaseVisible)
            {
                helper.AddElement("Visible", BaseVisible);
            }

            if (LeftSidePanelColor != null)
            {
                helper.AddElement("LeftSidePanelColor", LeftSidePanelColor.Id);
            }

            if (!LeftSidePanelVisible)
            {
                helper.AddElement("LeftSidePanelVisible", LeftSidePanelVisible);
            }

            if (RightSidePanelColor != null)
            {
                helper.AddElement("RightSidePanelColor", RightSidePanelColor.Id);
            }

            if (!RightSidePanelVisible)
            {
                helper.AddElement("RightSidePanelVisible", RightSidePanelVisible);
            }
            // When a component is attached, everything below lives in the component, so it is
            // written only for a detached chute.
            if (MComponent3D == null)
            {
                // The sensor map is written as raw text, with distances as stored and no unit
                // conversion, matching how PESensorsFromXML reads them back.
                if (m_PESensors != null)
                {
                    s += "<PESensors>\n";
                    foreach (KeyValuePair<long, double> id in m_PESensors)
                    {
                        s += "<Item>\n";
                        s += "<PESensorId>" + id.Key + "</PESensorId>\n";
                        s += "<Distance>" + id.Value + "</Distance>\n";
                        s += "</Item>\n";
                    }
                    s += "</PESensors>\n";
                }
                // Exclusions are written as an id plus a 1 or 0 flag, and ExclusionListFromXML
                // reads them in the same form.
                if (m_ExclusionNodeList != null)
                {
                    s += "<TrackingExclusionSensors>\n";
                    foreach (IBooleanIdentifierPair item in m_ExclusionNodeList)
                    {
                        s += "<Item>\n";
                        s += "<PESensorId>" + item.Identifier + "</PESensorId>\n";
                        s += "<Exclude>" + (item.IsSelected ? 1 : 0) + "</Exclude>\n";
                        s += "</Item>\n";
                    }
                    s += "</TrackingExclusionSensors>\n";
                }
                // Getters return the current unit, so each length is converted back and the file
                // always holds metres. TuningResolution is therefore in metres too, not the
                // millimetres the component uses.
                helper.AddElement("TuningResolution", Sym3DistanceUnit.ConvertCurrentUnitToMetres(AdjustmentValue));
                helper.AddElement("AutoTune", AutoTuning ? 1 : 0);
                helper.AddElement("ProductTrackingMode", (int)TrackingMode);
                helper.AddElement("TrackingWindow", Sym3DistanceUnit.ConvertCurrentUnitToMetres(TrackingWindow));
                helper.AddElement("TuningSampleCount", TuningSampleCount);
                helper.AddElement("Speed", Sym3DistanceUnit.ConvertCurrentUnitToMetres(Speed));
                helper.AddElement("IsFull", IsFull ? 1 : 0);
                helper.AddElement("SimulateFull", SimulateFull ? 1 : 0);
                // The key is spelled "FullPESenser" here and in CompareFromXmlString, so the two
                // sides must change together.
                helper.AddElement("FullPESenser", FullPESensorIdentifier);
                helper.AddElement("FullPESenserDelay", FullPESensorDelay);
                helper.AddElement("ConnectionSource", ConnectionSourceIdentifier);
                helper.AddElement("ConnectionDestination", ConnectionDestinationIdentifier);
                helper.AddElement("ConnectionDestinationDistance", Sym3DistanceUnit.ConvertCurrentUnitToMetres(ConnectionDestinationDistance));
                helper.AddElement("ConnectionSourceDistance", Sym3DistanceUnit.ConvertCurrentUnitToMetres(ConnectionSourceDistance));
                helper.AddElement("SubType", (int)ChuteType);
                helper.AddElement("BaseHeight", Sym3DistanceUnit.ConvertCurrentUnitToMetres(BaseHeight));
                helper.AddElement("Width", Sym3DistanceUnit.ConvertCurrentUnitToMetres(Width));
                helper.AddElement("Length", Sym3DistanceUnit.ConvertCurrentUnitToMetres(Length));
                // Arc, Radius and Height are written only for spiral chutes, while Length is
                // written for both types.
                if (ChuteType == ChuteType.Spiral)
                {
                    helper.AddElement("Arc", Arc);
                    helper.AddElement("Radius", Sym3DistanceUnit.ConvertCurrentUnitToMetres(Radius));
                    helper.AddElement("Height", Sym3DistanceUnit.ConvertCurrentUnitToMetres(Height));
                }
                helper.AddElement("SidePanelHeight", Sym3DistanceUnit.ConvertCurrentUnitToMetres(SidePanelHeight));
                helper.AddElement("SidePanelWidth", Sym3DistanceUnit.ConvertCurrentUnitToMetres(SidePanelWidth));
            }
            // The helper's collected elements are appended through its string form, after the base
            // content and the raw lists.
            s += helper;
            s += "</Component3D>\n";
            return s;
        }

        public override void FromXmlString(string xmlText)
        {
            // Both overloads wrap their input in a helper and then share one load path.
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
            // Visual state is applied first, then the base fields. For a detached chute, the
            // remaining fields follow through CompareFromXmlString; an attached chute takes them
            // from its component instead.
            if (helper.Exists("Visible"))
            {
                BaseVisible = helper.GetBoolean("Visible");
            }
            if (helper.Exists("LeftSidePanelVisible"))
            {
                LeftSidePanelVisible = helper.GetBoolean("LeftSidePanelVisible");
            }
            if (helper.Exists("RightSidePanelVisible"))
            {
                RightSidePanelVisible = helper.GetBoolean("RightSidePanelVisible");
            }
            if (helper.Exists("Color"))
            {
                Guid? id = helper.GetGuid("Color");
                // A missing GUID, or a project entry that is not an IResourceColor, gives null and
                // so clears the colour.
                BaseColor = id != null ? Sym3Project.Colors.GetById((Guid)id) as IResourceColor : null;
            }
            if (helper.Exists("LeftSidePanelColor"))
            {
                Guid? id = helper.GetGuid("LeftSidePanelColor");
                LeftSidePanelColor = id != null ? Sym3Project.Colors.GetById((Guid)id) as IResourceColor : null;
            }
            if (helper.Exists("RightSidePanelColor"))
            {
                Guid? id = helper.GetGuid("RightSidePanelColor");
                RightSidePanelColor = id != null ? Sym3Project.Colors.GetById((Guid)id) as IResourceColor : null;
            }
            base.FromXmlString(helper);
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
        /// Reads each key written by ToXmlString's detached block, and an absent key leaves the
        /// current value. Metre values are converted to the current unit first, because every
        /// setter converts back to metres.
        /// </summary>
        public override void CompareFromXmlString(IToolXmlToObjectHelper helper)
        {
            if (helper.Exists("TuningResolution"))
            {
                // The file's metre value goes through the setter, which keeps metres in the field
                // and sends millimetres only to a component.
                AdjustmentValue = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("TuningResolution"));
            }
            if (helper.Exists("AutoTune"))
            {
                // A stored 1 means true, and any other integer means false.
                AutoTuning = (helper.GetInteger("AutoTune") == 1) ? true : false;
            }

            if (helper.Exists("ProductTrackingMode"))
            {
                TrackingMode = (TrackingMode)helper.GetInteger("ProductTrackingMode");
            }

            if (helper.Exists("TrackingWindow"))
            {
                TrackingWindow = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("TrackingWindow"));
            }

            if (helper.Exists("TuningSampleCount"))
            {
                TuningSampleCount = helper.GetInteger("TuningSampleCount");
            }
            if (helper.Exists("Speed"))
            {
                Speed = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("Speed"));
            }
            if (helper.Exists("IsFull"))
            {
                IsFull = (helper.GetInteger("IsFull") == 1) ? true : false;
            }
            if (helper.Exists("SimulateFull"))
            {
                SimulateFull = (helper.GetInteger("SimulateFull") == 1) ? true : false;
            }
            if (helper.Exists("FullPESenser"))
            {
                // Only the identifier is restored; the FullPESensor reference itself is not set
                // from it.
                long id = helper.GetLong("FullPESenser");
                FullPESensorIdentifier = id;
            }
            if (helper.Exists("FullPESenserDelay"))
            {
                FullPESensorDelay = helper.GetInteger("FullPESenserDelay");
            }

            if (helper.Exists("ConnectionSource"))
            {
                // Connection ids are restored as plain identifiers, and the distances below go
                // through the setters' non-negative checks.
                long id = helper.GetLong("ConnectionSource");
                ConnectionSourceIdentifier = id;
            }
            if (helper.Exists("ConnectionDestination"))
            {
                long id = helper.GetLong("ConnectionDestination");
                ConnectionDestinationIdentifier = id;
            }
            if (helper.Exists("ConnectionDestinationDistance"))
            {
                ConnectionDestinationDistance = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("ConnectionDestinationDistance"));
            }
            if (helper.Exists("ConnectionSourceDistance"))
            {
                ConnectionSourceDistance = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("ConnectionSourceDistance"));
            }
            // SubType must come before any geometry, because the Length, Height, Radius and Arc
            // setters accept or refuse values according to ChuteType.
            if (helper.Exists("SubType"))
            {
                ChuteType = (ChuteType)helper.GetInteger("SubType");
            }
            if (helper.Exists("BaseHeight"))
            {
                BaseHeight = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("BaseHeight"));
            }
            // For a spiral chute a larger loaded radius is applied before Width, so the
            // Width/2 < Radius check compares the new width with the new radius.
            if (ChuteType == ChuteType.Spiral && helper.Exists("Radius"))
            {
                double radius = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("Radius"));
                if (radius > Radius)
                {
                    Radius = radius;
                }
            }
            // For a spiral chute, the new width is checked against the radius as it stands after
            // the step above.
            if (helper.Exists("Width"))
            {
                Width = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("Width"));
            }
            // Length is loaded only for non-spiral chutes, as the Length setter rejects spiral
            // chutes; ToXmlString always writes Length, so spiral documents carry it too.
            if (ChuteType != ChuteType.Spiral && helper.Exists("Length"))
            {
                Length = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("Length"));
            }
            if (ChuteType == ChuteType.Spiral)
            {
                if (helper.Exists("Arc"))
                {
                    // Arc is stored without conversion and must pass the setter's nonzero and
                    // ±10000 checks.
                    Arc = helper.GetDouble("Arc");
                }
                // The loaded radius is applied again after Width, which covers a radius smaller
                // than the current one. For example, with a current radius of 0.775, loading width
                // 0.6 and radius 0.5 skips the first step, accepts the width (0.3 < 0.775), and
                // then accepts the radius (0.5 > 0.3).
                if (helper.Exists("Radius"))
                {
                    Radius = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("Radius"));
                }
                if (helper.Exists("Height"))
                {
                    // Height is restored only for spiral chutes, since its setter refuses straight
                    // chutes.
                    Height = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("Height"));
                }
            }
            if (helper.Exists("SidePanelHeight"))
            {
                SidePanelHeight = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("SidePanelHeight"));
            }
            if (helper.Exists("SidePanelWidth"))
            {
                SidePanelWidth = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("SidePanelWidth"));
            }

            // When no PESensors element is returned, the current map is kept as it is.
            XElement loadTrigger = helper.GetXElement("PESensors");
            if (loadTrigger != null)
            {
                // The map is replaced by the loaded list. Each child of PESensors is handed to
                // PESensorsFromXML; children without a PESensorId element are skipped there rather
                // than rejected.
                m_PESensors.Clear();
                foreach (XElement node in from c in loadTrigger.Elements() select c)
                {
                    PESensorsFromXML(node);
                }
            }
            XElement unloadTrigger = helper.GetXElement("TrackingExclusionSensors");
            // Unlike the sensor map, the exclusion list is always replaced, so a document without
            // TrackingExclusionSensors leaves an empty list rather than the old one.
            m_ExclusionNodeList = new ExclusionNodeList();
            if (unloadTrigger != null)
            {
                foreach (XElement node in from c in unloadTrigger.Elements() select c)
                {
                    ExclusionListFromXML(node);
                }
            }
            // The base fields are restored last, after all the chute-specific setters.
            base.CompareFromXmlString(helper);
        }
        /// <summary>
        /// A public entry that adds one Item element to m_PESensors. The distance is stored as
        /// read, with no unit conversion, matching how ToXmlString writes it.
        /// </summary>
        public void PESensorsFromXML(XElement root)
        {
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(root);
            if (helper.Exists("PESensorId"))
            {
                long id = helper.GetLong("PESensorId");
                double dist = helper.GetDouble("Distance");
                // Dictionary.Add throws on a PESensorId repeated within one list; the caller
                // clears the map before each list.
                m_PESensors.Add(id, dist);
            }
        }
        /// <summary>
        /// Appends to m_ExclusionNodeList, which must already exist; CompareFromXmlString creates a
        /// fresh list first. Pairs loaded here get no PropertyChanged handler, while the attached
        /// getter hooks handlers on the lists it builds.
        /// </summary>
        public void ExclusionListFromXML(XElement root)
        {
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(root);
            BooleanIdentifierPair identpair = new BooleanIdentifierPair(Sym3Project);
            if (helper.Exists("PESensorId"))
            {
                identpair.Identifier = helper.GetLong("PESensorId");
                // An Exclude value of 1 marks the sensor as excluded, and any other value leaves
                // it included.
                identpair.IsSelected = helper.GetInteger("Exclude") == 1 ? true : false;
                m_ExclusionNodeList.Add(identpair);
            }
        }
    }
}
