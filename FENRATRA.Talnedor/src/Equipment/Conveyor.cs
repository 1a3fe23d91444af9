/*
 * Models a conveyor whose settings live in an attached MComponent3D when one exists, and in the
 * class's own backing fields when it does not. Nearly every property has the same shape. The
 * getter reads the component by a string key or falls back to the field, and the setter checks the
 * value, writes the component if present, stores the field and announces itself and any dependent
 * properties. Lengths and speeds are kept in metres and converted to the current unit at the
 * property boundary through Sym3DistanceUnit. ToXmlString and CompareFromXmlString carry field
 * values to and from XML, and the undo methods snapshot sections, PE sensors and exclusions as XML
 * text.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;  // For DescriptionAttribute
using System.Linq;  // For Select
using System.Text;
using System.Xml.Linq;  // XElement
using FENRATRA;
using FENRATRA.Attributes;
using FENRATRA.Talnedor;  // For BooleanIdentifierPair
using FENRATRA.Talnedor.Attributes;  // For Sym3EquipmentAttribute
using FENRATRA.Talnedor.Equipment.Helpers;

namespace FENRATRA.Talnedor.Equipment
{
    /// <summary>
    /// Provides an interface to a conveyor.  Since a conveyor requires great flexibility in its shape and size, creation can be tricky. Thre are three different methods available.
    /// </summary>
    [Sym3Equipment("BeltConveyor", "Conveyor", "Conveyor", "Icon_Equipment_StraightConveyor")]
    [Sym3Toolbox]
    [SupportsUserProperties("Conveyor", "Conveyor")]
    [Sym3Templatable]
    public class Conveyor : EquipmentBase, IConveyor
    {        
        /// <summary>
        /// The default module name.
        /// </summary>
        public const string MODULE_NAME = "BeltConveyor";

        /// <summary>
        /// The type name.
        /// </summary>
        public const string TYPE_NAME = "Conveyor";

        /// <summary>
        /// The standard toolbox name.
        /// </summary>
        public const string DISPLAY_NAME = "Conveyor";

        /// <summary>
        /// Backs ConveyorType while no component is attached. The Width, Length, Radius, Arc and
        /// SpiralHeight setters read the type through the property to decide which edits are
        /// allowed, so changing this value changes what those setters accept.
        /// </summary>
        public ConveyorType conveyorType = ConveyorType.Straight;
        #region Serialized Properties
        /// <summary>
        /// Fields in this region hold each property's value while MComponent3D is null. Setters
        /// update them even when a component exists, but attached getters ignore them and read the
        /// component instead.
        /// </summary>
        protected IBaseEquipment m_connectionSource = null;
        /// <summary>
        /// Stored in metres; the ConnectionSourceDistance getter converts it to the current unit on
        /// every detached read.
        /// </summary>
        protected double m_connectionSourceDistance = 0.0;
        protected IBaseEquipment m_connectionDestination = null;
        protected double m_connectionDestinationDistance = 0.0;
        protected bool m_reversed = false;
        /// <summary>
        /// Ramp time in seconds. Each constructor overwrites it through initializeAccelerationTime
        /// unless a target speed is in use; with the field defaults and metres as the unit that
        /// gives 1.3 / 3.33 ≈ 0.39.
        /// </summary>
        protected double m_accelerationTime = 3.33;       
        protected double m_decelerationTime = 3.33;       
        protected bool m_indexing = false;
        protected bool m_metering = false;
        protected bool m_useHeadToTail = false;
        protected double m_headToTail = 0.0;
        /// <summary>
        /// Kept as a ushort here and widened to an integer when written to the component under
        /// priority.
        /// </summary>
        protected ushort m_priority = 0;
        protected bool m_applyRules = false;
        protected bool m_accelerationEnabled = false;
        protected bool m_accumulationEnabled = false;
        /// <summary>
        /// Kept as a bool here, while the component stores it as the integer 1 or 0 under
        /// autoTuneMode.
        /// </summary>
        protected bool m_autoTuning = false;
        /// <summary>
        /// Colour fields stay null until assigned, and ToXmlString writes a colour element only
        /// while its value is not null.
        /// </summary>
        protected IResourceColor m_baseColor = null;
        protected IResourceColor m_leftSidePanelColor = null;
        protected IResourceColor m_lineColor = null;
        protected IResourceColor m_rightSidePanelColor = null;
        protected IResourceColor m_surfaceColor = null;
        /// <summary>
        /// Backs TrackingMode while detached; the component holds it as an integer under
        /// liveTrackingMode.
        /// </summary>
        protected TrackingMode m_trackingMode = TrackingMode.None;
        /// <summary>
        /// Sample count that the TuningSampleCount property writes to the component under the key
        /// tuningDelay.
        /// </summary>
        protected int m_tuningSampleCount = 30;
        #endregion Serialized Properties

        /// <summary>
        /// Arrow visibility is held only here and never read back from the component. The
        /// ShowArrows setter and UpdatePartsVisibilityAndColor push it to the part named Arrows.
        /// </summary>
        private bool m_showArrows = DefaultSettings.ConveyorShowArrows;

        /// <summary>
        /// Fields commented with m hold metres. Each getter converts them with
        /// Sym3DistanceUnit.ConvertToCurrentUnit, and each setter converts incoming values back
        /// before storing.
        /// </summary>
        protected double m_lineWidth = 0.1; // m
        protected double m_height = 0.2;  // m
        protected double m_width = 1.14;  // m
        protected double m_sidePanelHeight = 0.3;  // m
        protected double m_sidePanelWidth = 0.04;  // m
        protected double m_defaultSpeed = DEFAULT_DEFAULT_SPEED;  // m/s
        /// <summary>
        /// A negative target speed means no target. IsUsingTargetSpeed tests for zero or more, so
        /// this -1 starts the conveyor in default-speed mode.
        /// </summary>
        protected double m_targetSpeed = -1;  // m/s
        protected double m_currentSpeed = DEFAULT_DEFAULT_SPEED;  // m/s
        /// <summary>
        /// Seconds; ClearanceTime stores and returns it without unit conversion.
        /// </summary>
        protected double m_clearanceTime = 10; // seconds
        protected double m_indexingGap = 0.5;
        /// <summary>
        /// Milliseconds. The ushort type limits it to 0–65535.
        /// </summary>
        protected ushort m_startDelay = 500; // milliseconds
        protected bool m_useHeadToHead = true;
        protected double m_headToHead = 1.0;
        protected bool m_isFixedWindow = true;
        protected double m_fixedWindowLength = 1.0;
        protected double m_beltDirectionAngle = 30.0;
        /// <summary>
        /// Product size thresholds. Unlike the other lengths, their properties read and write these
        /// without Sym3DistanceUnit conversion.
        /// </summary>
        protected double m_smallMin = 0.1;  // m
        protected double m_mediumMin = 0.561;  // m
        protected double m_largeMin = 0.721;  // m
        protected double m_largeMax = 0.8; // m
        protected double m_acceleration = DEFAULT_ACCELERATION;
        protected double m_deceleration = DEFAULT_DECELERATION;
        protected bool m_accelerateStartStopRequest = true;
        /// <summary>
        /// Equals 0.025, i.e. 25 thousandths of a metre. The AdjustmentValue setter multiplies by
        /// 1000 and writes 25 to tuningResolution.
        /// </summary>
        protected double m_adjustmentValue = 25.0 / 1000;  // m
        protected bool m_baseVisible = true;
        protected bool m_keepProductOrientation = true;
        protected bool m_leftSidePanelVisible = true;
        protected bool m_lineVisible = true;
        protected bool m_rightSidePanelVisible = true;
        protected bool m_surfaceVisible = true;
        /// <summary>
        /// Shared by Running, StartStopRequest and AccelerateStartStopRequest while detached; all
        /// three read and write this one flag.
        /// </summary>
        protected bool m_running = true;
        protected double m_trackingWindow = 0.8;
        /// <summary>
        /// Starts at uint.MaxValue, the largest limit the field type can hold.
        /// </summary>
        protected uint m_maxDistanceTravelled = uint.MaxValue;

        /// <summary>
        /// Length, radius and spiral height are in metres; arc is the raw Arc value.
        /// CompareFromXmlString loads all four directly into these fields, so the setters'
        /// conveyor-type checks are not applied on load.
        /// </summary>
        private double m_length = 3.0;
        private double m_radius = DEFAULT_RADIUS;
        private double m_arc = 90;
        private double m_spiralHeight = 2.0;

        /// <summary>
        /// Maps PE sensor identifier to distance. PESensorsFromXML adds to it without clearing, so
        /// for a repeated identifier the first distance seen is kept.
        /// </summary>
        private Dictionary<long, double> m_PESensors = new Dictionary<long, double>();
        /// <summary>
        /// The same list instance is kept for the object's life unless the Sections setter replaces
        /// it. The getter refills it from the component and re-subscribes
        /// SectionList_CollectionChanged, so later edits to it are written back.
        /// </summary>
        private ObservableCollection<ISorterSection> m_SectionList = new ObservableCollection<ISorterSection>();

        /// <summary>
        /// Multiplier applied to the difference between Sym3Project.SimulationTime and the
        /// component's accelerateTime in CurrentSpeed. A difference of 10,000,000 gives 1.0.
        /// </summary>
        private const double NANO_TO_SEC = 1e-7;

        /// <summary>
        /// Initial default speed, also used as the DefaultValue attribute of DefaultSpeed and as
        /// the starting current speed.
        /// </summary>
        private const double DEFAULT_DEFAULT_SPEED = 1.3;
        /// <summary>
        /// Initial rates for acceleration and deceleration, matching the DefaultValue attributes of
        /// Acceleration and Deceleration.
        /// </summary>
        private const double DEFAULT_ACCELERATION = 3.33;
        private const double DEFAULT_DECELERATION = 3.33;

        /// <summary>
        /// Cut-off angles are passed to the component unconverted and unchecked.
        /// </summary>
        private double m_beginCutOffAngle = 0.0;
        private double m_endCutOffAngle = 0.0;
        /// <summary>
        /// Also used as the DefaultValue attribute of Radius, so the attribute and the initial
        /// field agree.
        /// </summary>
        private const double DEFAULT_RADIUS = 1.69;
        private const double DEFAULT_SPIRAL_HEIGHT = 2.0;

        /// <summary>
        /// Null until the PESensorTrackingExclusions getter, CompareFromXmlString or an undo
        /// creates it. ExclusionListFromXML appends to it and needs it to exist first.
        /// </summary>
        private ExclusionNodeList m_ExclusionNodeList;
        /// <summary>
        /// Defaults to time mode, in which ramp times rather than rates are the entered values; the
        /// component stores it under useAccelerationInTimeMode.
        /// </summary>
        private bool m_UseAccelerationTime = true;

        /// <summary>
        /// Speed-adjustment PE identifiers kept for detached use and written by ToXmlString. A
        /// cleared PE is stored as 0.
        /// </summary>
        protected long m_forwardSpeedAdjustmentPEIdentifier = 0;
        protected long m_reverseSpeedAdjustmentPEIdentifier = 0;

        /// <summary>
        /// Identifiers read from the ConnectionSource and ConnectionDestination XML elements. They
        /// are separate from the component's connection records, which the ConnectionSource and
        /// ConnectionDestination properties use.
        /// </summary>
        protected long m_connectionSourceIdentifier = 0;
        protected long m_connectionDestinationIdentifier = 0;

        /// <summary>
        /// Backs EnableEncoder while no component is attached; false by default.
        /// </summary>
        protected bool m_enableEndoder;

        /// <summary>
        /// Target-speed mode is on whenever TargetSpeed is zero or more. A target of 0 therefore
        /// still counts as a target, while any negative value, such as the initial -1, means
        /// default-speed mode.
        /// </summary>
        private bool IsUsingTargetSpeed()
        {
            return TargetSpeed >= 0;
        }

        /// <summary>
        /// Picks the speed a ramp-up heads towards: the target in target-speed mode, otherwise
        /// DefaultSpeed. Both are read in the current unit and converted back to metres, so with no
        /// target and DefaultSpeed 1.3 in metres the result is 1.3.
        /// </summary>
        private double GetAccelerationTargetSpeed()
        {
            double speed = 0;
            if (IsUsingTargetSpeed())
            {
                speed = TargetSpeed;
            }
            else
            {
                speed = DefaultSpeed;
            }

            return Sym3DistanceUnit.ConvertCurrentUnitToMetres(speed);
        }

        /// <summary>
        /// Same choice as GetAccelerationTargetSpeed, except that without a target a ramp-down
        /// heads to 0, a full stop.
        /// </summary>
        private double GetDecelerationTargetSpeed()
        {
            double speed = 0;
            if (IsUsingTargetSpeed())
            {
                speed = TargetSpeed;
            }
            else
            {
                speed = 0;
            }

            return Sym3DistanceUnit.ConvertCurrentUnitToMetres(speed);
        }

        /// <summary>
        /// The four InternalSet helpers each write one kinematic value to the component and return
        /// false when none is attached. Callers use that result to decide whether to announce the
        /// change, so detached edits update only the backing field, with no notification.
        /// </summary>
        private bool InternalSetAcceleration(double v)
        {
            if (MComponent3D != null)
            {
                MComponent3D.SetPropertyDouble("acceleration", v);
                return true;
            }

            return false;
        }

        private bool InternalSetAccelerationTime(double v)
        {
            if (MComponent3D != null)
            {
                MComponent3D.SetPropertyDouble("accelerationInSeconds", v);
                return true;
            }

            return false;
        }

        private bool InternalSetDeceleration(double v)
        {
            if (MComponent3D != null)
            {
                MComponent3D.SetPropertyDouble("deceleration", v);
                return true;
            }

            return false;
        }

        private bool InternalSetDecelerationTime(double v)
        {
            if (MComponent3D != null)
            {
                MComponent3D.SetPropertyDouble("decelerationInSeconds", v);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Derives the ramp times from speed and rate when no target speed is set. For example,
        /// DefaultSpeed 1.3 and Acceleration 3.33 give 0.39. It writes only the fields, so the
        /// times stored in an attached component are left unchanged. Always returns true.
        /// </summary>
        private bool initializeAccelerationTime()
        {
            if (!IsUsingTargetSpeed())
            {
                m_accelerationTime = DefaultSpeed / Acceleration;
                m_decelerationTime = DefaultSpeed / Deceleration;
            }

            return true;
        }

        #region IBaseConveyor Members

        /// <summary>
        /// Gets or sets the ending component of this conveyor.
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [DisplayName("Connections/Source")]
        [Sym3Editor("Component3DEditor", new string[] { "Transport Interface" })]
        [Unmanaged("previousConnection")]
        [Sym3ExportImport(ExportImportFlag.None)]
        public IBaseEquipment ConnectionSource
        {
            // Detached, this returns the object last assigned. Attached, the previousConnection
            // record is parsed from its XML string and its Id is resolved in the project's
            // equipment, so the result follows the component rather than m_connectionSource.
            get
            {
                if (MComponent3D == null)
                {
                    return m_connectionSource;
                }

                Connection SourceConnection = new Connection();
                string SourceConnectionString = MComponent3D.GetPropertyObject("previousConnection");
                SourceConnection.FromXmlString(SourceConnectionString);
                return Sym3Project.Equipment.GetByIdentifier(SourceConnection.Id);
            }

            set
            {
                // The record is written only when the new one does not Equal the stored one.
                // Reassigning the same source therefore leaves the component untouched.
                if (MComponent3D != null)
                {
                    Connection ConnectionTmp = new Connection();
                    // A null source is stored as Id 0.
                    if (value == null)
                        ConnectionTmp.Id = 0;
                    else
                        ConnectionTmp.Id = value.Identifier;

                    Connection connection = new Connection();
                    string SourceConnectionString = MComponent3D.GetPropertyObject("previousConnection");
                    connection.FromXmlString(SourceConnectionString);

                    if (!ConnectionTmp.Equals(connection)) 
                    {
                        // The distance is read through the getter before the write, so the new
                        // record keeps the distance of the existing one instead of resetting it.
                        ConnectionTmp.Distance = Sym3DistanceUnit.ConvertCurrentUnitToMetres(ConnectionSourceDistance);
                        MComponent3D.SetPropertyObject("previousConnection", ConnectionTmp);
                    }
                }

                // The field and notification are updated even when the component write was
                // skipped.
                m_connectionSource = value;
                NotifyPropertyChanged("ConnectionSource");
            }
        }

        /// <summary>
        /// for ref to subscription partner: create group of p2p and group connections. (X to this)
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [DisplayName("Connections/Source")]
        public long ConnectionSourceIdentifier
        {
            // Plain storage with no notification and no link to ConnectionSource.
            // CompareFromXmlString fills it, and ToXmlString writes it for detached conveyors.
            get
            {
                return m_connectionSourceIdentifier;
            }
            set
            {
                m_connectionSourceIdentifier = value;
            }
        }


        /// <summary>
        /// Gets or sets the distance used from the end of the connected conveyor to where this component connects to it.
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [DisplayName("Connections/Source Distance")]
        [Unmanaged("previousConnection")]
        [Sym3ExportImport]
        public double ConnectionSourceDistance
        {
            get
            {
                // Detached reads convert the stored metres; attached reads take the distance from
                // the parsed previousConnection record.
                if (MComponent3D == null)
                {
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_connectionSourceDistance);
                }

                Connection SourceConnection = new Connection();
                string SourceConnectionString = MComponent3D.GetPropertyObject("previousConnection");
                SourceConnection.FromXmlString(SourceConnectionString);
                return Sym3DistanceUnit.ConvertToCurrentUnit(SourceConnection.Distance);
            }
            set
            {
                // The check runs on the value in current units, before conversion. Because it
                // comes before every write, if ThrowExceptionForUI throws, neither component nor
                // field changes.
                if (value < 0)
                {
                    ThrowExceptionForUI("Connections/Source Distance must >= 0");
                }

                double tmpValue = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
                if (MComponent3D != null)
                {
                    Connection ConnectionTmp = new Connection();
                    // ConnectionSource is read through its getter, so the rewritten record keeps
                    // the Id the component already holds. A missing source gives Id 0.
                    if (ConnectionSource == null)
                        ConnectionTmp.Id = 0;
                    else
                        ConnectionTmp.Id = ConnectionSource.Identifier;
                    ConnectionTmp.Distance = tmpValue;
                    MComponent3D.SetPropertyObject("previousConnection", ConnectionTmp);
                }

                // The field holds the converted metres value even when attached, so a later detach
                // returns the last distance set here.
                m_connectionSourceDistance = tmpValue;
                NotifyPropertyChanged("ConnectionSourceDistance");
            }
        }

        /// <summary>
        /// Gets or sets the starting component of this conveyor.
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [DisplayName("Connections/Destination")]
        [Sym3Editor("Component3DEditor", new string[] { "Transport Interface" })]
        [Unmanaged("nextConnection")]
        [Sym3ExportImport(ExportImportFlag.None)]
        public IBaseEquipment ConnectionDestination
        {
            get
            {
                // Mirrors ConnectionSource but uses the nextConnection record.
                if (MComponent3D == null)
                {
                    return m_connectionDestination;
                }

                Connection DestinationConnection = new Connection();
                string DestinationConnectionString = MComponent3D.GetPropertyObject("nextConnection");
                DestinationConnection.FromXmlString(DestinationConnectionString);
                return Sym3Project.Equipment.GetByIdentifier(DestinationConnection.Id);
            }
            set
            {
                // As for the source, nextConnection is rewritten only when the new record differs,
                // and then it keeps the current destination distance converted back to metres.
                if (MComponent3D != null)
                {
                    Connection ConnectionTmp = new Connection();
                    if (value == null)
                        ConnectionTmp.Id = 0;
                    else
                        ConnectionTmp.Id = value.Identifier;

                    Connection connection = new Connection();
                    string DestinationConnectionString = MComponent3D.GetPropertyObject("nextConnection");
                    connection.FromXmlString(DestinationConnectionString);

                    if (!ConnectionTmp.Equals(connection))
                    {
                        // Read before the write, so the destination distance carries over from the
                        // stored record.
                        ConnectionTmp.Distance = Sym3DistanceUnit.ConvertCurrentUnitToMetres(ConnectionDestinationDistance);
                        MComponent3D.SetPropertyObject("nextConnection", ConnectionTmp);
                    }
                }

                m_connectionDestination = value;
                NotifyPropertyChanged("ConnectionDestination");
            }
        }

        /// <summary>
        /// for ref to subscription partner: create group of p2p and group connections. (this to X)
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [DisplayName("Connections/Destination")]
        public long ConnectionDestinationIdentifier
        {
            // Plain storage, filled by CompareFromXmlString and written by ToXmlString; assigning
            // ConnectionDestination does not change it.
            get
            {
                return m_connectionDestinationIdentifier;
            }
            set
            {
                m_connectionDestinationIdentifier = value;
            }
        }

        /// <summary>
        /// Gets or sets the distance used from the starting point of this conveyor to where it connects to the other conveyor.
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [DisplayName("Connections/Destination Distance")]
        [Unmanaged("nextConnection")]
        [Sym3ExportImport]
        public double ConnectionDestinationDistance
        {
            get
            {
                // Detached reads convert the stored metres; attached reads use the nextConnection
                // record's distance.
                if (MComponent3D == null)
                {
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_connectionDestinationDistance);
                }

                Connection DestinationConnection = new Connection();
                string DestinationConnectionString = MComponent3D.GetPropertyObject("nextConnection");
                DestinationConnection.FromXmlString(DestinationConnectionString);
                return Sym3DistanceUnit.ConvertToCurrentUnit(DestinationConnection.Distance);
            }
            set
            {
                // Negative distances are reported before any conversion or write; zero is
                // accepted.
                if (value < 0)
                {
                    ThrowExceptionForUI("Connections/Destination Distance must >= 0");
                }

                double tmpValue = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
                if (MComponent3D != null)
                {
                    Connection ConnectionTmp = new Connection();
                    // The Id comes from the component's current nextConnection record through the
                    // getter, 0 when no destination is set.
                    if (ConnectionDestination == null)
                        ConnectionTmp.Id = 0;
                    else
                        ConnectionTmp.Id = ConnectionDestination.Identifier;
                    ConnectionTmp.Distance = tmpValue;
                    MComponent3D.SetPropertyObject("nextConnection", ConnectionTmp);
                }

                m_connectionDestinationDistance = tmpValue;
                NotifyPropertyChanged("ConnectionDestinationDistance");
            }
        }

        /// <summary>
        /// Gets or sets the height of the conveyor base above the floor.
        /// </summary>
        [Browsable(true)]
        [Category("Geometry")]
        [DisplayName("Height")]
        [Unmanaged("height")]
        [Description("Height of the base of the conveyor measured in the currently defined system units.")]
        [Sym3ExportImport]
        [Sym3Templatable(true)]
        [Sym3Bindable]
        [Sym3Overridable(true)]
        [DefaultValue(0.2)]
        public double Height
        {
            get
            {
                // Detached reads convert m_height. Attached reads use the component's value, which
                // the field matches only as of the last assignment through this setter.
                if (MComponent3D == null)
                {
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_height);
                }

                double height = Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("height"));
                return height;
            }
            set
            {
                // Zero and negative heights are reported before conversion and before any write.
                if (value <= 0)
                {
                    ThrowExceptionForUI("Height must > 0");
                }

                // Converted once to metres, and the same metres value goes to the component and to
                // m_height.
                double tmpValue = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("height", tmpValue);
                }

                m_height = tmpValue;
                NotifyPropertyChanged("Height");
            }
        }

        /// <summary>
        /// Gets or sets the width of the conveyor.
        /// </summary>
        [Browsable(true)]
        [Category("Geometry")]
        [DisplayName("Width")]
        [Unmanaged("width")]
        [Description("Width of the conveyor measured in the currently defined system units.")]
        [Sym3ExportImport]
        [Sym3Templatable(true)]
        [Sym3Bindable]
        [Sym3Overridable(true)]
        [DefaultValue(1.14)]
        public double Width
        {

            // Same read pattern as Height, using the width key.
            get
            {
                if (MComponent3D == null)
                {
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_width);
                }

                double width = Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("width"));
                return width;
            }

            set
            {
                if (value <= 0)
                {
                    ThrowExceptionForUI("Width must > 0");
                }

                double tmpValue = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

                // For curved and spiral conveyors, half the width must stay below Radius. For
                // example, a width of 3.4 gives 1.7, which fails against the default radius of
                // 1.69. The Radius setter enforces the same rule from the radius side.
                if (ConveyorType == ConveyorType.Curved || ConveyorType == ConveyorType.Spiral)
                {
                    if (tmpValue * 0.5 >= Radius)
                    {
                        ThrowExceptionForUI("Width/2 must < Radius");
                    }
                }

                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("width", tmpValue);
                }

                // Reached only after both checks, so a stored width always passed them at the time
                // it was set.
                m_width = tmpValue;
                NotifyPropertyChanged("Width");
            }
        }

        /// <summary>
        /// Gets or sets the height of the conveyor sides.
        /// </summary>
        [Browsable(true)]
        [Category("Geometry")]
        [DisplayName("Side Panel Height")]
        [Unmanaged("sidePanelHeight")]
        [Description("Height of the side panel measured in the currently defined system units.")]
        [Sym3ExportImport]
        [Sym3Templatable(true)]
        [Sym3Bindable]
        [Sym3Overridable(true)]
        [DefaultValue(0.3)]

        public double SidePanelHeight
        {
            // Same read pattern as Height, using the sidePanelHeight key.
            get
            {
                if (MComponent3D == null)
                {
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_sidePanelHeight);
                }

                double sidePanelHeight = Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("sidePanelHeight"));
                return sidePanelHeight;
            }
            set
            {
                // Side panel heights must be positive; the check precedes the component write.
                if (value <= 0)
                {
                    ThrowExceptionForUI("Side Panel Height must > 0");
                }

                double tmpValue = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("sidePanelHeight", tmpValue);
                }

                m_sidePanelHeight = tmpValue;
                NotifyPropertyChanged("SidePanelHeight");
            }
        }

        /// <summary>
        /// Gets or sets the width of the conveyor sides.
        /// </summary>
        [Browsable(true)]
        [Category("Geometry")]
        [DisplayName("Side Panel Width")]
        [Unmanaged("sidePanelWidth")]
        [Description("Width of the side panel measured in the currently defined system units.")]
        [Sym3ExportImport]
        [Sym3Templatable(true)]
        [Sym3Bindable]
        [Sym3Overridable(true)]
        [DefaultValue(0.04)]
        public double SidePanelWidth
        {
            // Same read pattern as Height, using the sidePanelWidth key.
            get
            {
                if (MComponent3D == null)
                {
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_sidePanelWidth);
                }

                double sidePanelWidth = Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("sidePanelWidth"));
                return sidePanelWidth;
            }
            set
            {
                // Side panel widths must be positive; the check precedes the component write.
                if (value <= 0)
                {
                    ThrowExceptionForUI("Side Panel Width must > 0");
                }

                double tmpValue = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("sidePanelWidth", tmpValue);
                }

                m_sidePanelWidth = tmpValue;
                NotifyPropertyChanged("SidePanelWidth");
            }
        }

        /// <summary>
        /// Gets or sets the Conveyor Type.
        /// </summary>
        [Browsable(true)]
        [Category("Geometry")]
        [DisplayName("Conveyor Type")]
        [Unmanaged("subType")]
        [Description("Conveyor type: straight, curved, freeform, skew or spiral")]
        [Sym3ExportImport]
        [Sym3Templatable(true)]
        [Sym3Overridable(true)]
        [DefaultValue(ConveyorType.Straight)]
        public ConveyorType ConveyorType
        {
            get
            {
                if (MComponent3D == null)
                {
                    return conveyorType;
                }
                // The component stores the type as its integer value under subType. The cast back
                // does not check that the integer names a defined member.
                return (ConveyorType)MComponent3D.GetPropertyInteger("subType");
            }
            set
            {
                // Nothing is recalculated here. Later Width, Length, Radius, Arc and SpiralHeight
                // edits check the new type.
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyInteger("subType", (int)value);
                }
                conveyorType = value;
                NotifyPropertyChanged("ConveyorType");
            }
        }

        /// <summary>
        /// Gets or sets the Length of the conveyor.
        /// </summary>
        [Browsable(true)]
        [Category("Geometry")]
        [DisplayName("Length")]
        [Unmanaged("length")]
        [Description("Total length of the conveyor measured in the currently defined system units.")]
        [Sym3ExportImport]
        [Sym3Templatable(true)]
        [Sym3Bindable]
        [Sym3Overridable(true)]
        [DefaultValue(3.0)]
        public double Length
        {
            get
            {   
                if (MComponent3D == null)
                {
                    // Detached reads convert m_length. For curved and spiral types the attached
                    // value comes from the component, since this setter refuses them.
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_length);
                }

                double length = MComponent3D.GetPropertyDouble("length");
                return Sym3DistanceUnit.ConvertToCurrentUnit(length);
            }

            set
            {
                // Curved and spiral types are reported before the range check, so even a positive
                // length cannot be stored for them through this setter.
                if (ConveyorType == ConveyorType.Curved || ConveyorType == ConveyorType.Spiral)
                {
                    ThrowExceptionForUI("Cannot change the length for a 'curved' or 'spiral' conveyor type");
                }

                if (value <= 0)
                {
                    ThrowExceptionForUI("Length must > 0");
                }

                double tmpValue = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
                // Unlike Height, the field is stored here before the component write.
                m_length = tmpValue;
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("length", tmpValue);
                }

                // Arc and Radius are announced too, so bound views re-read all three geometry
                // values together.
                NotifyPropertyChanged("Length");
                NotifyPropertyChanged("Arc");
                NotifyPropertyChanged("Radius");
            }
        }

        /// <summary>
        ///  To change the Radius
        /// </summary>
        /// <param name="value"></param>
        [Browsable(true)]
        [Category("Geometry")]
        [DisplayName("Radius")]
        [Unmanaged("radius")]
        [Sym3ExportImport]
        [Sym3Templatable(true)]
        [Sym3Bindable]
        [Sym3Overridable(true)]
        [DefaultValue(DEFAULT_RADIUS)]
        public double Radius
        {
            get
            {
                if (MComponent3D == null)
                {
                    // Detached reads convert m_radius; attached reads convert the component's
                    // radius.
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_radius);
                }

                double radius = Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("radius"));
                return radius;
            }

            set
            {
                // Only curved and spiral conveyors accept a radius; the type is checked before the
                // value itself.
                if (ConveyorType != ConveyorType.Curved && ConveyorType != ConveyorType.Spiral)
                {
                    ThrowExceptionForUI("Only 'curved' or 'spiral' conveyor types can change the radius");
                }

                if (value <= 0)
                {
                    ThrowExceptionForUI("Radius value must be > 0");
                }

                // Compared in current units against the current Width. With the default width of
                // 1.14, any radius of 0.57 or less is reported.
                if (value <= Width * 0.5)
                {
                    ThrowExceptionForUI("Width/2 must < Radius");
                }

                double tmpValue = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
                m_radius = tmpValue;
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("radius", tmpValue);
                }

                // Length is announced as well, so bound views re-read the length the component
                // reports after the radius change.
                NotifyPropertyChanged("Radius");
                NotifyPropertyChanged("Length");
            }
        }

        /// <summary>
        ///  To change the Arc
        /// </summary>
        /// <param name="value"></param>
        [Browsable(true)]
        [Category("Geometry")]
        [DisplayName("Arc")]
        [Unmanaged("arc")]
        [Sym3ExportImport]
        [Sym3Templatable(true)]
        [Sym3Bindable]
        [Sym3Overridable(true)]
        [DefaultValue(90.0)]
        public double Arc
        {
            get
            {
                if (MComponent3D == null)
                {
                    // Arc values are returned as stored, with no unit conversion either way.
                    return m_arc;
                }
                return MComponent3D.GetPropertyDouble("arc");
            }
            set
            {
                if (ConveyorType != ConveyorType.Curved && ConveyorType != ConveyorType.Spiral)
                {
                    ThrowExceptionForUI("Only 'curved' conveyor type can change the arc");
                }

                // The accepted range is -360 to 360 with zero excluded: -90 and 360 pass, 0 and
                // 400 are reported.
                if (value == 0)
                {
                    ThrowExceptionForUI("Arc value cannot be zero");
                }

                if (value > 360)
                {
                    ThrowExceptionForUI("Arc value cannot be > 360");
                }

                if (value < -360)
                {
                    ThrowExceptionForUI("Arc value cannot be < -360");
                }

                // The field is set before the component write, and Length is announced afterwards
                // alongside Arc.
                m_arc = value;
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("arc", value);
                }
                NotifyPropertyChanged("Arc");
                NotifyPropertyChanged("Length");
            }
        }

        /// <summary>
        ///  To change the spiral Height
        /// </summary>
        /// <param name="value"></param>
        [Browsable(true)]
        [Category("Geometry")]
        [DisplayName("Spiral Height")]
        [Unmanaged("spiralHeight")]
        [Sym3ExportImport]
        [Sym3Templatable(true)]
        [Sym3Bindable]
        [Sym3Overridable(true)]
        [DefaultValue(DEFAULT_SPIRAL_HEIGHT)]
        public double SpiralHeight
        {
            get
            {
                if (MComponent3D == null)
                {
                    // Detached reads convert m_spiralHeight; attached reads convert the
                    // component's value.
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_spiralHeight);
                }

                double spiralHeight = Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("spiralHeight"));
                return spiralHeight;
            }

            set
            {
                // Only the spiral type may change the spiral height. The value is then converted
                // to metres and written without a range check.
                if (ConveyorType != ConveyorType.Spiral)
                {
                    ThrowExceptionForUI("Only 'spiral' conveyor type can change the spiral Height");
                }

                double tmpValue = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
                m_spiralHeight = tmpValue;
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("spiralHeight", tmpValue);
                }

                // Length is announced alongside SpiralHeight so views re-read both.
                NotifyPropertyChanged("SpiralHeight");
                NotifyPropertyChanged("Length");
            }
        }

        /// <summary>
        /// Gets or sets the sections data.
        /// </summary>
        [Browsable(true)]
        [Category("Geometry")]
        [DisplayName("Sections")]
        [Sym3ExportImport]
        [SectionCollectionCsvExportImport]
        [Unmanaged("sectionList")]
        public ObservableCollection<ISorterSection> Sections
        {
            get
            {
                // Detached reads return the stored list as it is, without touching its
                // subscriptions.
                if (MComponent3D == null)
                {
                    return m_SectionList;
                }
                // The handler is detached while the list is refilled. Otherwise Clear and each Add
                // would fire SectionList_CollectionChanged, which writes the list back to the
                // component in the middle of the read.
                m_SectionList.CollectionChanged -= SectionList_CollectionChanged;
                m_SectionList.Clear();
                // Each entry of sectionList is one section's XML string.
                List<string> sectionStrings = MComponent3D.GetPropertyCollection("sectionList", false);
                foreach (string strSection in sectionStrings)
                {
                    // Each section is created with placeholder values and then loaded from its
                    // stored XML string.
                    Section newSection = new Section(Sym3DistanceUnit.ConvertToCurrentUnit(10), 0, 0, 0, 0);
                    newSection.FromXmlString(strSection);

                    // Hooked so that a later edit to any field of the section writes the whole
                    // list back through Section_PropertyChanged.
                    newSection.PropertyChanged += Section_PropertyChanged;
                    m_SectionList.Add(newSection);
                }
                // Re-attached after the refill, so Add and Remove calls that callers make on the
                // returned list are written back.
                m_SectionList.CollectionChanged += SectionList_CollectionChanged;

                // The same instance is returned on every read and refilled each time. A reference
                // a caller holds therefore shows the component's latest list after the next read.
                return m_SectionList;
            }

            set
            {
                // The field is replaced before the early returns, so detached assignments are kept
                // but announce nothing.
                m_SectionList = value;

                if (MComponent3D == null)
                    return;

                // A null list is stored but not sent to the component.
                if (value is null)
                    return;
                
                // The whole list is written in one call, with the elements passed as plain
                // objects, then Sections and Length are announced.
                MComponent3D.SetPropertyCollection("sectionList", value.Cast<object>(), false);
                NotifyPropertyChanged("Sections");
                NotifyPropertyChanged("Length");
            }
        }

        /// <summary>
        /// Goes through the Sections getter. Attached, the list is first refilled from the
        /// component, and the Add then fires SectionList_CollectionChanged, which hooks the new
        /// section and writes the list back. Detached, the section is only added to the stored
        /// list. The last constructor argument is always 0 here.
        /// </summary>
        public void AddSection(double length, double arc, double direction, double tilt)
        {
            Section NewSection = new Section(length, arc, direction, tilt, 0);            
            Sections.Add(NewSection);
        } 

        /// <summary>
        /// The extension angle of the floor surface at the beginning of the conveyor
        /// </summary>
        [Browsable(true)]
        [Category("Geometry")]
        [DisplayName("Begin Cut-Off Angle")]
        [Unmanaged("beginCutOffAngle")]
        [Description("Cut off angle of the conveyor at the beginning, used for conveyor starting from another one.")]
        [Sym3ExportImport]
        [Sym3Overridable(true)]
        [DefaultValue(0.0)]
        public double BeginCutOffAngle
        {
            get
            {
                if (MComponent3D == null)
                {
                    // Detached reads return the raw angle; no unit conversion applies to cut-off
                    // angles.
                    return m_beginCutOffAngle;
                }
                return MComponent3D.GetPropertyDouble("beginCutOffAngle");
            }

            set
            {
                // Stored unconverted and unchecked, with the field set before the component write.
                m_beginCutOffAngle = value;
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("beginCutOffAngle", value);
                }

                NotifyPropertyChanged("BeginCutOffAngle");
            }
        }

        /// <summary>
        /// The extension angle of the floor surface at the end of the conveyor
        /// Used for merging section.
        /// </summary>
        [Browsable(true)]
        [Category("Geometry")]
        [DisplayName("End Cut-Off Angle")]
        [Unmanaged("endCutOffAngle")]
        [Description("Cut off angle of the conveyor at the end, used for merging conveyors.")]
        [Sym3ExportImport]
        [Sym3Overridable(true)]
        [DefaultValue(0.0)]
        public double EndCutOffAngle
        {
            get
            {
                if (MComponent3D == null)
                {
                    // Detached reads return the raw angle from m_endCutOffAngle.
                    return m_endCutOffAngle;
                }
                return MComponent3D.GetPropertyDouble("endCutOffAngle");
            }

            set
            {
                // Same pattern as BeginCutOffAngle: no conversion, no range check, field first.
                m_endCutOffAngle = value;
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("endCutOffAngle", value);
                }

                NotifyPropertyChanged("EndCutOffAngle");
            }
        }

        /// <summary>
        /// Gets or sets the scan window of the transporter used for collision detection.
        /// </summary>
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("Tracking Window")]
        [Unmanaged("trackingWindow")]
        [Description("The size of the tracking window measured in the currently defined system units.")]
        [Sym3AlwaysRevert]
        [Sym3ExportImport]
        [Sym3Overridable(true)]
        [DefaultValue(0.8)]
        public double TrackingWindow
        {
            get
            {
                if (MComponent3D == null)
                {
                    // Detached reads convert the stored metres to the current unit.
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_trackingWindow);
                }

                double trackingWindow = Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("trackingWindow"));
                return trackingWindow;
            }
            set
            {
                // Converted to metres but not range-checked, so any value reaches the component.
                double tmpValue = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
                m_trackingWindow = tmpValue;
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("trackingWindow", tmpValue);
                }

                NotifyPropertyChanged("TrackingWindow");
            }
        }

        /// <summary>
        /// Flag to enable calculation for distance Travel by the transporter.
        /// </summary>
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("Enable Encoder")]
        [Description("The flag to enable calculation for distance Travel by the transporter.")]
        [Unmanaged("encoderEnabled")]
        [Sym3AlwaysRevert]
        [Sym3ExportImport]
        [DefaultValue(false)]
        [Sym3Watchable(true, Sym3WatchableType.Value)]
        public bool EnableEncoder
        {
            get
            {
                if (MComponent3D == null)
                {
                    // Detached reads return m_enableEndoder; attached reads return the component's
                    // encoderEnabled flag.
                    return m_enableEndoder;
                }
                return MComponent3D.GetPropertyBoolean("encoderEnabled");
            }
            set
            {
                // The component is written before the field, and the change is announced in both
                // cases.
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyBoolean("encoderEnabled", value);
                }

                m_enableEndoder = value;
                NotifyPropertyChanged("EnableEncoder");
            }
        }

        /// <summary>
        /// Distance Travelled by the transporter.
        /// </summary>
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("Distance Travelled")]
        [Description("The distance travelled by the transporter measured in the currently defined system units.")]
        [Unmanaged("distanceTravelled")]
        [Sym3ExportImport]
        [Sym3Watchable(true, Sym3WatchableType.Value)]
        public uint DistanceTravelled
        {
            get
            {
                // Read-only. Detached it reports 0, because the travelled distance exists only in
                // the component.
                if (MComponent3D == null)
                {
                    return 0;
                }
                // The component's value is cast to uint without range checking.
                return (uint)MComponent3D.GetPropertyUInt32("distanceTravelled");
            }
        }

        /// <summary>
        /// Max Distance Travelled by the transporter.
        /// </summary>
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("Max Distance Travelled")]
        [Description("Max value for distance Travel by the transporter in the currently defined system units")]
        [Unmanaged("maxDistanceTravelled")]
        [Sym3ExportImport]
        [Sym3Watchable(true, Sym3WatchableType.Value)]

        public uint MaxDistanceTravelled
        {
            get
            {
                if (MComponent3D == null)
                {
                    // Detached reads return the field, which starts at uint.MaxValue.
                    return m_maxDistanceTravelled;
                }
                return (uint)MComponent3D.GetPropertyUInt32("maxDistanceTravelled");
            }
            set
            {
                // No range check; any uint is written as given.
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyUInt32("maxDistanceTravelled", value);
                }

                m_maxDistanceTravelled = value;
                NotifyPropertyChanged("MaxDistanceTravelled");
            }
        }

        /// <summary>
        /// Gets or sets the amount that the speed of the conveyor is adjusted during speed tuning in System Units.
        /// TO BE MEASURED IN THE CURRENTLY DEFINED SYSTEM UNITS
        /// </summary>
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("Tuning Adjustment Value")]
        [Unmanaged("tuningResolution")]
        [Description("The amount the speed is adjusted within speed tuning measured in the currently defined system units.")]
        [Sym3AlwaysRevert]
        public double AdjustmentValue
        {
            get
            {
                if (MComponent3D == null)
                {
                    // Detached reads convert the metres field directly, with no factor of 1000
                    // involved.
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_adjustmentValue);
                }

                // value interface is mm value physic is m value
                double adjustVal = MComponent3D.GetPropertyDouble("tuningResolution") / 1000;
                // For example, a stored tuningResolution of 25 becomes 0.025 after the division,
                // then is converted to the current unit.
                adjustVal = Sym3DistanceUnit.ConvertToCurrentUnit(adjustVal);
                return adjustVal;
            }
            set
            {
                // The field keeps metres while the component receives thousandths, so 0.025 metres
                // is written as 25.
                double tmpValue = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

                // value interface is mm value physic is m value
                double physicValue = tmpValue * 1000;
                m_adjustmentValue = tmpValue;
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("tuningResolution", physicValue);
                }

                NotifyPropertyChanged("AdjustmentValue");
            }
        }

        /// <summary>
        /// Gets or sets the sample rate used for speed tuning
        /// This determines the number of samples used to indicate a (brief) stop.
        /// </summary>
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("Tuning Adjustment Value")]
        [Unmanaged("tuningDelay")]
        [Description("The sample rate used for speed tuning")]
        [Sym3AlwaysRevert]
        public int TuningSampleCount
        {
            get
            {
                if (MComponent3D == null)
                {
                    // Detached reads return the field, 30 by default.
                    return m_tuningSampleCount;
                }
                return MComponent3D.GetPropertyInteger("tuningDelay");
            }
            set
            {
                // No range check; the field is set before the component write.
                m_tuningSampleCount = value;
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyInteger("tuningDelay", value);
                }
                NotifyPropertyChanged("TuningSampleCount");
            }
        }

        /// <summary>
        /// Gets the list of PE Sensors on this conveyor.  
        /// </summary>
        [Sym3AlwaysRevert]
        public IList<IBaseEquipment> PESensors
        {
            get
            {
                // Detached, this is null rather than empty, since trigger points exist only in the
                // component.
                if (MComponent3D == null)
                    return null;

                var sensorsString = MComponent3D.GetPropertyCollection("triggerPoints", false);
                IList<IBaseEquipment> pesensors = new List<IBaseEquipment>();

                // Each entry is expected to begin with a triggerId element. For an entry starting
                // '<triggerId>42</triggerId>', the opening tag is removed, the text up to the next
                // '<' is '42', and identifier 42 is looked up.
                foreach (string sensor in sensorsString)
                {
                    string idText = sensor.Replace("<triggerId>", "");
                    // If no '<' remains, IndexOf returns -1 and Substring throws. Text that is not
                    // a number makes Convert.ToInt64 throw.
                    idText = idText.Substring(0, idText.IndexOf("<"));
                    long identifier = Convert.ToInt64(idText);
                    // Each lookup result is added as returned, one entry per trigger point, in the
                    // component's order.
                    pesensors.Add(Sym3Project.Equipment.GetByIdentifier(identifier));
                }

                return pesensors;
            }
        }

        /// <summary>
        /// Gets or sets the PE Sensor identifiers and their distances on this conveyor.
        /// </summary>
        [Browsable(true)]
        public Dictionary<long, double> PESensorIds
        {
            // Gives direct access to the dictionary, so changes made through it are neither pushed
            // to the component nor announced. Setting it replaces the dictionary that ToXmlString
            // and PESensorsFromXML use.
            get { return m_PESensors; }
            set { m_PESensors = value; }
        }

        /// <summary>
        /// Gets or sets the PE sensor to be used for conveyor speed tuning
        /// </summary>
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("Forward Speed Adjustment PE")]
        [Description("The PE sensor used for Speed Adjustment in the forward direction")]
        [Sym3Editor("Component3DEditor", new string[] { "FENRATRA.ITriggerPoint.1" })]
        [Unmanaged("forwardSpeedAdjustmentPEId")]
        [Sym3AlwaysRevert]
        public IBaseEquipment ForwardSpeedAdjustmentPE
        {
            get
            {
                // Detached reads return null even though the setter keeps the identifier in the
                // field. Attached reads resolve the identifier stored under
                // forwardSpeedAdjustmentPEId.
                long identifier = m_forwardSpeedAdjustmentPEIdentifier;
                if (MComponent3D == null)
                {   
                    return null;
                }
                identifier = MComponent3D.GetPropertyInt64("forwardSpeedAdjustmentPEId");
                return Sym3Project.Equipment.GetByIdentifier(identifier);
            }
            set
            {
                // A null PE is stored as identifier 0. The field is updated in every case and is
                // what ToXmlString writes.
                long identifier = 0;
                if (value != null)
                {
                    identifier = value.Identifier;
                }
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyInt64("forwardSpeedAdjustmentPEId", identifier);
                }
                m_forwardSpeedAdjustmentPEIdentifier = identifier;
                this.NotifyPropertyChanged("ForwardSpeedAdjustmentPE");
            }
        }

        /// <summary>
        /// Gets or sets the PE sensor to be used for conveyor speed tuning
        /// </summary>
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("Reverse Speed Adjustment PE")]
        [Description("The PE sensor used for Speed Adjustment in the reverse direction")]
        [Sym3Editor("Component3DEditor", new string[] { "FENRATRA.ITriggerPoint.1" })]
        [Unmanaged("reverseSpeedAdjustmentPEId")]
        [Sym3AlwaysRevert]
        public IBaseEquipment ReverseSpeedAdjustmentPE
        {
            get
            {
                // Unlike the forward PE, a detached read here resolves the identifier kept in the
                // field.
                long identifier = m_reverseSpeedAdjustmentPEIdentifier;
                if (MComponent3D != null)
                {
                    identifier = MComponent3D.GetPropertyInt64("reverseSpeedAdjustmentPEId");
                }              
                return Sym3Project.Equipment.GetByIdentifier(identifier);
            }
            set
            {
                // A null PE is stored as identifier 0, both in the component and in the field.
                long identifier = 0;
                if (value != null)
                {
                    identifier = value.Identifier;
                }
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyInt64("reverseSpeedAdjustmentPEId", identifier);
                }
                m_reverseSpeedAdjustmentPEIdentifier = identifier;
                NotifyPropertyChanged("ReverseSpeedAdjustmentPE");
            }
        }

        /// <summary>
        /// Gets or sets whether to Enable/Disable the conveyor to be tuned
        /// </summary>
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
                if (MComponent3D == null)
                {
                    return m_autoTuning;
                }
                // Only the integer 1 reads as true; any other stored value reads as false.
                return MComponent3D.GetPropertyInteger("autoTuneMode") == 1;
            }
            set
            {
                if (MComponent3D != null)
                {
                    // Written as 1 or 0 to match the getter's comparison.
                    MComponent3D.SetPropertyInteger("autoTuneMode", value ? 1 : 0);
                }
                m_autoTuning = value;
                NotifyPropertyChanged("AutoTuning");
            }
        }

        /// <summary>
        /// Gets or sets a list of excluded sensors from the presence tracking calculation.  
        /// The list is a series of BooleanIdentifierPair objects.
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
                if (MComponent3D == null)
                {
                    // Detached reads return whatever was last built or loaded, which is null if
                    // nothing has been yet.
                    return m_ExclusionNodeList;
                }
                // Rebuilds the list from the component on every read and hooks each pair so edits
                // write straight back the list holding that pair.
                List<string> triggerPointTrackingExclusions = MComponent3D.GetPropertyCollection("triggerPointTrackingExclusions", false);
                ExclusionNodeList list = new ExclusionNodeList();
                m_ExclusionNodeList = list;
                // Set when at least one stored entry is dropped, so the component is rewritten
                // once after the loop rather than per entry.
                var needSync = false;
                foreach (var node in triggerPointTrackingExclusions)
                {
                    BooleanIdentifierPair pair = new BooleanIdentifierPair(Sym3Project);
                    pair.FromXmlString(node);
                    // Entries whose Name is still null after parsing are left out of the returned
                    // list.
                    if (pair.Name != null)
                    {
                        pair.PropertyChanged += (sender, e) => { m_ExclusionNodeList = list; ExclusionPropertyChanged(sender, e); };
                        m_ExclusionNodeList.Add(pair);
                    }
                    else
                    {
                        needSync = true;
                    }
                }

                // The trimmed list replaces the component's collection, so the dropped entries are
                // gone from there too.
                if (needSync)
                {
                    MComponent3D.SetPropertyCollection("triggerPointTrackingExclusions", m_ExclusionNodeList, false);
                }
                return m_ExclusionNodeList;
            }
        }

        /// <summary>
        /// Writes the whole current list back rather than the single changed pair, and announces
        /// the change under the component key name triggerPointTrackingExclusions. Detached, it
        /// does nothing.
        /// </summary>
        private void ExclusionPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (MComponent3D == null) { return; }
            MComponent3D.SetPropertyCollection("triggerPointTrackingExclusions", m_ExclusionNodeList, false);
            NotifyPropertyChanged("triggerPointTrackingExclusions");
        }

        /// <summary>
        /// Gets or sets whether the conveyor is reversed from the default direction
        /// </summary>
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("Reversed")]
        [Unmanaged("reversed")]
        [Description("0 - Forward, 1 - Backward")]
        [Sym3ExportImport]
        [Sym3Watchable(true, Sym3WatchableType.Value)]
        [Sym3Bindable]
        [Sym3Overridable(true)]
        [DefaultValue(false)]
        public bool Reversed
        {
            get
            {
                if (MComponent3D == null)
                {
                    // Detached reads return m_reversed; attached reads return the component's
                    // reversed flag.
                    return m_reversed;
                }
                return MComponent3D.GetPropertyBoolean("reversed");
            }
            set
            {
                // No notification of other properties follows; CurrentSpeed and the ramps do not
                // read this flag.
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyBoolean("reversed", value);
                }
                m_reversed = value;
                NotifyPropertyChanged("Reversed");
            }
        }

        /// <summary>
        /// Gets or sets the default speed for the conveyor system unit. i.e. Default speed in mm/s
        /// </summary>
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("Default Speed")]
        [Unmanaged("defaultSpeed")]
        [Description("The default speed of the conveyor measured in the currently defined system units.")]
        [Sym3ExportImport]
        [Sym3Bindable]
        [Sym3Overridable(true)]
        [DefaultValue(DEFAULT_DEFAULT_SPEED)]
        public double DefaultSpeed
        {
            get
            {
                if (MComponent3D == null)
                {
                    // Detached reads convert m_defaultSpeed to the current unit.
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_defaultSpeed);
                }

                double defaultSpeed = Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("defaultSpeed"));
                return defaultSpeed;
            }
            set
            {
                // The bounds apply to the metres value: from 0 up to, but not including, 1000.
                double tmpValue = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
                if (tmpValue < 0)
                {
                    ThrowExceptionForUI("Default Speed must >= 0");
                }

                if (tmpValue >= 1000)
                {
                    ThrowExceptionForUI("Default Speed must < 1000");
                }

                if (!IsUsingTargetSpeed())
                {
                    if (UseAccelerationTime)
                    {
                        // we don't need to recalculate anything since we are in time.
                    }
                }
                
                // The component is written before the field is stored.
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("defaultSpeed", tmpValue);
                }

                m_defaultSpeed = tmpValue;
                NotifyPropertyChanged("DefaultSpeed");

                // Outside target-speed mode, the default speed is what ramps aim for, so the
                // dependent pair is re-announced: in time mode the rates, otherwise the times.
                if (!IsUsingTargetSpeed())
                {
                    if (UseAccelerationTime)
                    {
                        NotifyPropertyChanged("Acceleration");
                        NotifyPropertyChanged("Deceleration");
                    }
                    else
                    {
                        NotifyPropertyChanged("AccelerationTime");
                        NotifyPropertyChanged("DecelerationTime");
                    }
                }
            }
        }

        
        /// <summary>
        /// Gets or sets the current speed of the conveyor.
        /// </summary>
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("Current Speed")]
        [Description("The current speed of the conveyor measured in the currently defined system units.")]
        [Sym3Watchable]
        [Unmanaged("currentSpeed")]
        [Sym3Bindable]
        public double CurrentSpeed
        {
            get
            {
                if (MComponent3D == null)
                {
                    // Detached reads return the stored value with no extrapolation.
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_currentSpeed);
                }

                double currentSpeed = Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("currentSpeed"));

                // With acceleration enabled, the component's stored speed is extended along the
                // ramp that began at accelerateTime. A zero accelerateTime means no ramp is
                // running, and the stored speed is returned.
                if (AccelerationEnabled)
                {
                    // This is to make sure we always get a more accurate current speed from the simulation.

                    long accelerateTime = MComponent3D.GetPropertyInt64("accelerateTime");
                    if (accelerateTime != 0)
                    {
                        long timeNow = Sym3Project.SimulationTime;
                        // Example: a time difference of 5,000,000 gives 0.5. Starting from 0.4
                        // with Acceleration 3.33, the result is 0.4 + 1.665 = 2.065.
                        double timeSpan = (timeNow - accelerateTime) * NANO_TO_SEC; // nano second to seconds

                        // Without a target, the direction comes from the start/stop request: a
                        // running request ramps up at Acceleration, a stop request ramps down at
                        // Deceleration.
                        if (!IsUsingTargetSpeed())
                        {

                            if (AccelerateStartStopRequest)
                            {
                                currentSpeed = currentSpeed + Acceleration * timeSpan;
                            }
                            else
                            {
                                currentSpeed = currentSpeed - Deceleration * timeSpan;
                            }
                        }
                        else
                        {
                            // With a target, the direction comes from comparing it with the stored
                            // speed. Equal values take the deceleration branch.
                            if (TargetSpeed > currentSpeed)
                            {
                                currentSpeed = currentSpeed + Acceleration * timeSpan;
                            }
                            else
                            {
                                currentSpeed = currentSpeed - Deceleration * timeSpan;
                            }
                        }
                    }
                }

                return currentSpeed;
            }
            set
            {
                // Same bounds as DefaultSpeed, checked on the converted metres value.
                double tmpValue = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

                if(tmpValue < 0)
                {
                    ThrowExceptionForUI("Current Speed must >= 0");
                }

                if (tmpValue >= 1000)
                {
                    ThrowExceptionForUI("Current Speed must < 1000");
                }

                if (MComponent3D != null)
                {   
                    MComponent3D.SetPropertyDouble("currentSpeed", tmpValue);
                }

                // The field is set even when attached, so a detached read afterwards returns this
                // value unextrapolated.
                m_currentSpeed =  tmpValue;
                NotifyPropertyChanged("CurrentSpeed");
            }
        }

        /// <summary>
        /// Gets or sets the current state of the conveyor.
        /// </summary>
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("Running")]
        [Unmanaged("running")]
        [Description("0 - Stopped, 1 - Running.")]
        [Sym3ExportImport]
        [Sym3Watchable(true, Sym3WatchableType.Value)]
        [Sym3Bindable]
        [Sym3Overridable(true)]
        [DefaultValue(true)]
        public bool Running
        {
            get
            {
                if (MComponent3D == null)
                {
                    // Detached reads return the flag shared with StartStopRequest.
                    return m_running;
                }
                return MComponent3D.GetPropertyBoolean("running");
            }
            set
            {
                // Running, StartStopRequest and AccelerateStartStopRequest all share the running
                // key and m_running, so the three related names are announced together.
                m_running = value;
                if (MComponent3D != null)
                {   
                    MComponent3D.SetPropertyBoolean("running", value);
                }
                NotifyPropertyChanged("Running");
                NotifyPropertyChanged("StartStopRequest");
                NotifyPropertyChanged("StartStopStatus");
            }
        }

        /// <summary>
        /// Gets or sets the current state of the conveyor.
        /// </summary>
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("StartStopRequest")]
        [Unmanaged("running")]
        [Description("0 - Stopped, 1 - Running.")]
        [Sym3ExportImport]
        [Sym3Watchable(true, Sym3WatchableType.Value)]
        public bool StartStopRequest
        {
            get
            {
                if (MComponent3D == null)
                {
                    // Same flag as Running; both getters read the same key and field.
                    return m_running;
                }
                return MComponent3D.GetPropertyBoolean("running");
            }
            set
            {
                // Identical to the Running setter; both write the same key and field.
                m_running = value;
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyBoolean("running", value);
                }
                NotifyPropertyChanged("Running");
                NotifyPropertyChanged("StartStopRequest");
                NotifyPropertyChanged("StartStopStatus");
            }
        }

        /// <summary>
        /// Gets the current state of the conveyor.
        /// </summary>
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("StartStopStatus")]
        [Sym3ExportImport]
        [Unmanaged("running")]
        public string StartStopStatus
        {
            get
            {
                // Text only, derived from Running on each read.
                if (Running)
                    return "Running";
                else
                    return "Stopped";
            }
        }

        /// <summary>
        /// Gets or sets the direction angle to the belt.
        /// This is the distance from the a tangent to the midpoint of the the belt.
        /// Generates a preview only and has no functional significance.
        /// </summary>
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("Belt Direction Angle")]
        [Unmanaged("beltDirectionAngle")]
        [Description("The default speed of the conveyor measured in the currently defined system units.")]
        [Sym3ExportImport]
        [Sym3Bindable]
        [Sym3Overridable(true)]
        [DefaultValue(30)]
        public double BeltDirectionAngle
        {
            get
            {
                if (MComponent3D == null)
                {
                    // Detached reads return the raw angle; no unit conversion applies.
                    return m_beltDirectionAngle;
                }

                double beltDirectionAngle = MComponent3D.GetPropertyDouble("beltDirectionAngle");
                return beltDirectionAngle;
            }
            set
            {
                // Open interval: -90 and 90 themselves are reported, while 89.9 passes.
                if (value <= -90)
                {
                    ThrowExceptionForUI("Belt Direction Angle must > -90");
                }

                if (value >= 90)
                {
                    ThrowExceptionForUI("Belt Direction Angle must < 90");
                }

                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("beltDirectionAngle", value);
                }

                m_beltDirectionAngle = value;
                NotifyPropertyChanged("BeltDirectionAngle");
            }
        }

        /// <summary>
        /// Gets or sets whether acceleration is to be used when the conveyor is started and stopped.
        /// </summary>
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("Acceleration Enabled")]
        [Description("Enable or Disable Acceleration feature.")]
        [Unmanaged("accelerationEnabled")]
        [Sym3ExportImport]
        [Sym3Overridable(true)]
        [DefaultValue(false)]
        public bool AccelerationEnabled
        {
            get
            {
                if (MComponent3D == null)
                {
                    // Also decides whether CurrentSpeed extends the stored speed along a running
                    // ramp.
                    return m_accelerationEnabled;
                }
                return MComponent3D.GetPropertyBoolean("accelerationEnabled");
            }
            set
            {
                // Component first, then field, then the single notification.
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyBoolean("accelerationEnabled", value);
                }
                m_accelerationEnabled = value;
                NotifyPropertyChanged("AccelerationEnabled");
            }
        }

        /// <summary>
        /// Gets or sets the current state start request of the conveyor.
        /// </summary>
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("Start/Stop Request")]
        [Description("0 - Stop Request, 1 - Start Request.")]
        [Unmanaged("running")]
        [Sym3ExportImport]
        [Sym3Watchable(true, Sym3WatchableType.Value)]
        public bool AccelerateStartStopRequest
        { 
            get
            {
                // Alias of StartStopRequest, which is the running flag. CurrentSpeed reads it to
                // choose between ramping up and ramping down.
                return StartStopRequest;
            }
            set
            {
                // The StartStopRequest setter already announces Running, StartStopRequest and
                // StartStopStatus; this adds its own name.
                StartStopRequest = value;
                NotifyPropertyChanged("AccelerateStartStopRequest");
            }
        }

        /// <summary>
        /// Gets or sets the starting acceleration of the conveyor.
        /// </summary>
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("Acceleration Rate")]
        [Description("The start acceleration of the conveyor measured in the currently defined system units.")]
        [Unmanaged("acceleration")]
        [Sym3ExportImport]
        [Sym3Overridable(true)]
        [DefaultValue(DEFAULT_ACCELERATION)]

        public double Acceleration
        {
            get
            {
                if (MComponent3D == null)
                {
                    // Detached reads convert the stored rate to the current unit.
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_acceleration);
                }

                double acceleration = Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("acceleration"));
                return acceleration;
            }
            set
            {
                // Checked on the converted value: above 0 and below 1000.
                double tmpValue = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
                if (tmpValue <= 0)
                {
                    ThrowExceptionForUI("Acceleration must > 0");
                }

                if (tmpValue >= 1000)
                {
                    ThrowExceptionForUI("Acceleration must < 1000");
                }

                // The field is stored even when detached, but the notifications fire only if
                // InternalSetAcceleration found a component.
                m_acceleration = tmpValue;
                if (InternalSetAcceleration(tmpValue))
                {
                    NotifyPropertyChanged("Acceleration");
                    // AccelerationTime is announced with it because both describe the same ramp.
                    NotifyPropertyChanged("AccelerationTime");
                }

            }
        }
        
        /// <summary>
        /// Gets or sets whether to use acceleration time.
        /// </summary>
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("Use Acceleration Time")]
        [Description("use acceleration/deceleration time and not m/s2")]
        [Sym3ExportImport]
        [Sym3Overridable(true)]
        public bool UseAccelerationTime
        {
            get
            {
                if (MComponent3D == null)
                {
                    // Detached reads return the field, true by default.
                    return m_UseAccelerationTime;
                }
                return MComponent3D.GetPropertyBoolean("useAccelerationInTimeMode");
            }

            set
            {
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyBoolean("useAccelerationInTimeMode", value);
                }
                m_UseAccelerationTime = value;
                NotifyPropertyChanged("UseAccelerationTime");

                // All four ramp properties are announced, because switching mode changes which of
                // them is the entered value.
                NotifyPropertyChanged("AccelerationTime");
                NotifyPropertyChanged("Acceleration");
                NotifyPropertyChanged("Deceleration");
                NotifyPropertyChanged("DecelerationTime");
            }
        }

        /// <summary>
        /// Gets or sets the acceleration time.
        /// </summary>
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("Acceleration Time")]
        [Description("The acceleration time of the conveyor measured in seconds.")]
        [Sym3ExportImport]
        [Sym3Overridable(true)]
        public double AccelerationTime
        {
            get
            {
                if (MComponent3D == null)
                {
                    // Seconds, never unit-converted. Detached reads return the field, which
                    // initializeAccelerationTime may have derived.
                    return m_accelerationTime;
                }
                return MComponent3D.GetPropertyDouble("accelerationInSeconds");
            }
            set
            {
                // Only positive times pass; the check precedes the field store.
                if (value <= 0)
                {
                    ThrowExceptionForUI("Acceleration Time must > 0");
                }
                m_accelerationTime = value;
                
                // Same pattern as Acceleration: the field is always stored, and notifications fire
                // only when the component write happened.
                if (InternalSetAccelerationTime(m_accelerationTime))
                {
                    NotifyPropertyChanged("AccelerationTime");
                    NotifyPropertyChanged("Acceleration");
                }
            }
        }

        /// <summary>
        /// Gets or sets the ending deceleration of the conveyor.
        /// </summary>
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("Deceleration Rate")]
        [Description("The stop deceleration of the conveyor measured in the currently defined system units.")]
        [Unmanaged("deceleration")]
        [Sym3ExportImport]
        [Sym3Overridable(true)]
        [DefaultValue(DEFAULT_DECELERATION)]

        public double Deceleration
        {
            get
            {
                if (MComponent3D == null)
                {
                    // Detached reads convert the stored rate to the current unit.
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_deceleration);
                }

                double deceleration = Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("deceleration"));
                return deceleration;
            }

            set
            {
                // Checked on the converted value: above 0 and below 1000.
                double tmpValue = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
                if (tmpValue <= 0)
                {
                    ThrowExceptionForUI("Deceleration must > 0");
                }

                if (tmpValue >= 1000)
                {
                    ThrowExceptionForUI("Deceleration must < 1000");
                }

                m_deceleration = tmpValue;
                // The field is stored regardless; DecelerationTime is announced with it only when
                // a component took the value.
                if (InternalSetDeceleration(tmpValue))
                {
                    NotifyPropertyChanged("Deceleration");
                    NotifyPropertyChanged("DecelerationTime");
                }
            }
        }

        /// <summary>
        /// Gets or sets the deceleration time.
        /// </summary>
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("Deceleration Time")]
        [Description("The deceleration time of the conveyor measured in seconds.")]
        [Sym3ExportImport]
        [Sym3Overridable(true)]
        public double DecelerationTime
        {
            get
            {
                if (MComponent3D == null)
                {
                    // Seconds, never unit-converted; detached reads return the field.
                    return m_decelerationTime;
                }
                return MComponent3D.GetPropertyDouble("decelerationInSeconds");
            }
            set
            {
                // Only positive times pass, and notifications depend on
                // InternalSetDecelerationTime finding a component.
                if (value <= 0)
                {
                    ThrowExceptionForUI("Deceleration Time must > 0");
                }

                m_decelerationTime = value;
                if (InternalSetDecelerationTime(value))
                {
                    NotifyPropertyChanged("DecelerationTime");
                    NotifyPropertyChanged("Deceleration");
                }
            }
        }

        /// <summary>
        /// Gets or sets the target speed of the conveyor.
        /// </summary>
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("Target Speed")]
        [Unmanaged("targetSpeed")]
        [Description("The speed desired by the acceleration or deceleration.")]
        [Sym3ExportImport]
        [Sym3Bindable]
        [Sym3Overridable(true)]
        [DefaultValue(-1.0)]
        public double TargetSpeed
        {
            get
            {
                if (MComponent3D == null)
                {
                    // Detached reads convert the field, so the initial -1 comes back in current
                    // units.
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_targetSpeed);
                }

                double targetSpeed = Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("targetSpeed"));
                return targetSpeed;
            }
            set
            {
                if (value == m_targetSpeed)
                    return;

                double tmpValue = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
               
                // Only the upper bound is checked. Any negative value is accepted and switches the
                // conveyor to default-speed mode; for example, -1 makes IsUsingTargetSpeed false.
                if (tmpValue >= 1000)
                {
                    ThrowExceptionForUI("Target Speed must < 1000");
                }

                m_targetSpeed = tmpValue;
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("targetSpeed", tmpValue);
                }

                NotifyPropertyChanged("TargetSpeed");

                // The dependent pair is re-announced: outside time mode the times, in time mode
                // the rates.
                if (!UseAccelerationTime)
                {
                    NotifyPropertyChanged("AccelerationTime");
                    NotifyPropertyChanged("DecelerationTime");
                }
                else
                {
                    NotifyPropertyChanged("Acceleration");
                    NotifyPropertyChanged("Deceleration");
                }

            }
        }

        /// <summary>
        /// Determines whether a carried product maintains orientation or rotates when passing through a turn.
        /// </summary>
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("Keep Product Orientation")]
        [Unmanaged("keepProductOrientation")]
        [Sym3ExportImport]
        [Sym3Watchable(true, Sym3WatchableType.Value)]
        [Sym3Overridable(true)]
        [DefaultValue(true)]
        public bool KeepProductOrientation
        {
            get
            {
                if (MComponent3D == null)
                {
                    // Detached reads return the field, true by default.
                    return m_keepProductOrientation;
                }

                return MComponent3D.GetPropertyBoolean("keepProductOrientation");
            }
            set
            {
                // Component first, then field, then the notification.
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyBoolean("keepProductOrientation", value);
                }
                m_keepProductOrientation = value;
                NotifyPropertyChanged("KeepProductOrientation");
            }
        }

        /// <summary>
        /// Gets or sets whether the conveyor accumulates.
        /// </summary>
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("Accumulate")]
        [Description("Enable or Disable Accumulation feature.")]
        [Unmanaged("accumulationEnabled")]
        [Sym3ExportImport]
        [Sym3Overridable(true)]
        [DefaultValue(false)]
        public bool AccumulationEnabled
        {
            get
            {
                if (MComponent3D == null)
                {
                    // Detached reads return the field, false by default.
                    return m_accumulationEnabled;
                }
                return MComponent3D.GetPropertyBoolean("accumulationEnabled");
            }
            set
            {
                // Component first, then field, then the notification.
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyBoolean("accumulationEnabled", value);
                }
                m_accumulationEnabled = value;
                NotifyPropertyChanged("AccumulationEnabled");
            }
        }

        /// <summary>
        /// Gets or sets how the product presence is determined within the component.
        ///      none - no presence tracking,
        ///      product - this determines the presence of product within the component by calculating based on product metrics/sizes,
        ///      presence - this determines using the PE sensors the presence of products within the component. Only available where  its a conveyor with at least one PE sensor.
        /// </summary>
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("Tracking Mode")]
        [Unmanaged("liveTrackingMode")]
        [Sym3AlwaysRevert]
        [Description("0 - None, 1 - Product, 2 - Presence.")]
        [Sym3ExportImport]
        [Sym3Watchable(true, Sym3WatchableType.Value)]
        public TrackingMode TrackingMode
        {
            get
            {
                if (MComponent3D == null)
                {
                    return m_trackingMode;
                }
                // Stored under liveTrackingMode as the enum's integer value; the cast back does
                // not check the value.
                return (TrackingMode)MComponent3D.GetPropertyInteger("liveTrackingMode");
            }
            set
            {
                // The field is set before the component write; Convert.ToInt32 yields the enum's
                // underlying integer.
                m_trackingMode = value;
                if (MComponent3D != null)
                {   
                    MComponent3D.SetPropertyInteger("liveTrackingMode", Convert.ToInt32(value));
                }
                NotifyPropertyChanged("TrackingMode");
            }
        }

        /// <summary>
        /// Gets a count of the products on the conveyor.
        /// </summary>
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("Product Count")]
        [Description("Number of products currently on the conveyor.")]
        [Sym3Watchable(true, Sym3WatchableType.Collection)]
        [Unmanaged("unitList_1,unitList_2,unitList_3,unitList_4")]
        [Sym3AlwaysRevert]
        public int ProductCount
        {
            get
            {
                if (MComponent3D == null)
                {
                    // Detached conveyors report no products, since products exist only in the
                    // component.
                    return 0;
                }
                // Counts only the unitList_1 collection.
                return MComponent3D.GetCollectionCount("unitList_1");
            }
        }

        /// <summary>
        /// Gets the total number of products that have left the conveyor since simulation start.
        /// </summary>
        [Browsable(false)]
        [DisplayName("Product Throughput")]
        [Description("Total number  of products that have left the conveyor since simulation start.")]
        [Sym3Watchable(true, Sym3WatchableType.Value)]
        [Unmanaged("productThroughput")]
        [Sym3AlwaysRevert]
        public int ProductThroughput
        {
            get
            {
                if (MComponent3D == null)
                {
                    // Detached conveyors report 0; the count is read from the component.
                    return 0;
                }
                return MComponent3D.GetPropertyInteger("productThroughput");
            }
        }
        #endregion

        #region IBaseEquipment Members
        /// <summary>
        /// Gets or sets the color of the conveyor surface parts.
        /// </summary>
        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Surface Color")]
        [Sym3Bindable]
        [Sym3Templatable(true)]
        [VisualItemState("visualPartSurfaceColourResourceId")]
        public IResourceColor SurfaceColor
        {
            get
            {
                if (MComponent3D == null)
                {
                    // Detached reads return the stored field; attached reads resolve the colour
                    // resource through GetColor.
                    return m_surfaceColor;
                }
                return GetColor("visualPartSurfaceColourResourceId");
            }
            set
            {
                // The field is kept even when detached. Notification happens only when attached
                // and SetColor reports success.
                m_surfaceColor = value;
                if (MComponent3D != null)
                {
                    if (SetColor("visualPartSurfaceColourResourceId", value))
                    {
                        NotifyPropertyChanged("SurfaceColor");
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets if the conveyor surface parts are visible.
        /// </summary>
        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Surface Visible")]
        [Sym3ExportImport]
        [Sym3Bindable]
        [Sym3Templatable(true)]
        [VisualItemState("visualPartSurfaceVisible")]
        [Sym3Overridable(true)]
        [DefaultValue(true)]
        public bool SurfaceVisible
        {
            get
            {
                if (MComponent3D == null)
                {
                    return m_surfaceVisible;
                }
                return MComponent3D.GetPropertyBoolean("visualPartSurfaceVisible");
            }
            set
            {
                // The field is stored first. Notification happens only when attached.
                m_surfaceVisible = value;
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyBoolean("visualPartSurfaceVisible", value);
                    NotifyPropertyChanged("SurfaceVisible");
                }
            }
        }

        /// <summary>
        /// Gets or sets the color of the conveyor base parts.
        /// </summary>
        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Base Color")]
        [Sym3Bindable]
        [Sym3Templatable(true)]
        [VisualItemState("visualPartBaseColourResourceId")]
        public IResourceColor BaseColor
        {
            get
            {
                if (MComponent3D == null)
                {
                    // Detached reads return the stored field.
                    return m_baseColor;
                }
                return GetColor("visualPartBaseColourResourceId");
            }
            set
            {
                // Same pattern as SurfaceColor: field always, notification only on a successful
                // attached SetColor.
                m_baseColor = value;
                if (MComponent3D != null)
                {
                    if (SetColor("visualPartBaseColourResourceId", value))
                    {
                        NotifyPropertyChanged("BaseColor");
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets if the conveyor base parts are visible.
        /// </summary>
        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Base Visible")]
        [Sym3ExportImport]
        [Sym3Bindable]
        [Sym3Templatable(true)]
        [VisualItemState("visualPartBaseVisible")]
        [Sym3Overridable(true)]
        [DefaultValue(true)]
        public bool BaseVisible
        {
            get
            {
                if (MComponent3D == null)
                {
                    return m_baseVisible;
                }
                return MComponent3D.GetPropertyBoolean("visualPartBaseVisible");
            }
            set
            {
                // Same pattern as SurfaceVisible: field always, notification only when attached.
                m_baseVisible = value;
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyBoolean("visualPartBaseVisible", value);
                    NotifyPropertyChanged("BaseVisible");
                }
            }
        }

        /// <summary>
        /// Gets or sets the color of the left side panel parts.
        /// </summary>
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
                if (MComponent3D == null)
                {
                    return m_leftSidePanelColor;
                }
                return GetColor("visualPartLeftPanelColourResourceId");
            }
            set
            {
                // Same pattern as SurfaceColor, using the left panel colour key.
                m_leftSidePanelColor = value;
                if (MComponent3D != null)
                {
                    if (SetColor("visualPartLeftPanelColourResourceId", value))
                    {
                        NotifyPropertyChanged("LeftSidePanelColor");
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets if the left side panel parts are visible.
        /// </summary>
        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Left Side Panel Visible")]
        [Sym3ExportImport]
        [Sym3Bindable]
        [Sym3Templatable(true)]
        [VisualItemState("visualPartLeftPanelVisible")]
        [Sym3Overridable(true)]
        [DefaultValue(true)]
        public bool LeftSidePanelVisible
        {
            get
            {
                if (MComponent3D == null)
                {
                    return m_leftSidePanelVisible;
                }
                return MComponent3D.GetPropertyBoolean("visualPartLeftPanelVisible");
            }
            set
            {
                // Same pattern as SurfaceVisible, using the left panel key.
                m_leftSidePanelVisible = value;
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyBoolean("visualPartLeftPanelVisible", value);
                    NotifyPropertyChanged("LeftSidePanelVisible");
                }
            }
        }

        /// <summary>
        /// Gets or sets the color of the right side panel parts.
        /// </summary>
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
                if (MComponent3D == null)
                {
                    return m_rightSidePanelColor;
                }
                return GetColor("visualPartRightPanelColourResourceId");
            }
            set
            {
                // Same pattern as SurfaceColor, using the right panel colour key.
                m_rightSidePanelColor = value;
                if (MComponent3D != null)
                {
                    if (SetColor("visualPartRightPanelColourResourceId", value))
                    {
                        NotifyPropertyChanged("RightSidePanelColor");
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets if the right side panel parts are visible.
        /// </summary>
        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Right Side Panel Visible")]
        [Sym3ExportImport]
        [Sym3Bindable]
        [Sym3Templatable(true)]
        [VisualItemState("visualPartRightPanelVisible")]
        [Sym3Overridable(true)]
        [DefaultValue(true)]
        public bool RightSidePanelVisible
        {
            get
            {
                if (MComponent3D == null)
                {
                    return m_rightSidePanelVisible;
                }
                return MComponent3D.GetPropertyBoolean("visualPartRightPanelVisible");
            }
            set
            {
                // Same pattern as SurfaceVisible, using the right panel key.
                m_rightSidePanelVisible = value;
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyBoolean("visualPartRightPanelVisible", value);
                    NotifyPropertyChanged("RightSidePanelVisible");
                }
            }
        }

        /// <summary>
        /// Gets or sets the color of the line parts.
        /// </summary>
        [Browsable(false)]
        [Category("Visual")]
        [DisplayName("Line Color")]
        [Sym3Bindable]
        [Sym3Templatable(true)]
        [VisualItemState("visualPartLineColourResourceId")]
        public IResourceColor LineColor
        {
            get
            {
                if (MComponent3D == null)
                {
                    return m_lineColor;
                }
                return GetColor("visualPartLineColourResourceId");
            }
            set
            {
                // Same pattern as SurfaceColor. The Color setter does not assign this one.
                m_lineColor = value;
                if (MComponent3D != null)
                {
                    if (SetColor("visualPartLineColourResourceId", value))
                    {
                        NotifyPropertyChanged("LineColor");
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets if the line parts are visible.
        /// </summary>
        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Line Visible")]
        [Sym3ExportImport]
        [Sym3Bindable]
        [Sym3Templatable(true)]
        [VisualItemState("visualPartLineVisible")]
        [Sym3Overridable(true)]
        [DefaultValue(true)]
        public bool LineVisible
        {
            get
            {
                if (MComponent3D == null)
                {
                    return m_lineVisible;
                }
                return MComponent3D.GetPropertyBoolean("visualPartLineVisible");
            }
            set
            {
                // Same pattern as SurfaceVisible. This flag is included in the Visible getter.
                m_lineVisible = value;
                if (MComponent3D != null)
                {   
                    MComponent3D.SetPropertyBoolean("visualPartLineVisible", value);
                    NotifyPropertyChanged("LineVisible");
                }
            }
        }


        /// <summary>
        /// Gets or sets the color of the all parts.  Getting returns null if any of the parts are different.
        /// </summary>
        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Color")]
        [VisualItemState("visualPartColourResourceId")]
        public override IResourceColor Color
        {
            get
            {
                // Interface references are compared, so all four parts must hold the same colour
                // object; LineColor is not included. When all four are null, the result is null as
                // well.
                if (SurfaceColor == BaseColor && BaseColor == LeftSidePanelColor && LeftSidePanelColor == RightSidePanelColor)
                {
                    return BaseColor;
                }
                return null;
            }
            set
            {
                // The aggregate colour key is written first. Only if SetColor succeeds are the
                // four parts set one by one, each writing its own key. LineColor is left as it is,
                // and Color is announced in either case.
                if (SetColor("visualPartColourResourceId", value))
                {
                    SurfaceColor = value;
                    BaseColor = value;
                    LeftSidePanelColor = value;
                    RightSidePanelColor = value;
                }

                NotifyPropertyChanged("Color");
            }
        }

        /// <summary>
        /// Gets or sets if all of the parts are visible. Getting returns false if any of the parts are different.
        /// </summary>
        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Visible")]
        [VisualItemState("visualPartVisible")]
        public override bool Visible
        {
            get
            {
                if (MComponent3D == null)
                {
                    // Detached conveyors report visible regardless of the part fields.
                    return true;
                }
                else
                {
                    // Here LineVisible is included, unlike the Color getter's comparison.
                    return SurfaceVisible && BaseVisible && LeftSidePanelVisible && RightSidePanelVisible && LineVisible;
                }
            }
            set
            {
                // Detached, the part fields are not changed and only Visible is announced.
                // Attached, the five parts are set before the aggregate key.
                if (MComponent3D != null)
                {
                    SurfaceVisible = value;
                    BaseVisible = value;
                    LeftSidePanelVisible = value;
                    RightSidePanelVisible = value;
                    LineVisible = value;
                    MComponent3D.SetPropertyBoolean("visualPartVisible", value);
                }
                NotifyPropertyChanged("Visible");
            }
        }

        /// <summary>
        /// Gets or sets the width of the line parts.
        /// </summary>
        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Line Width")]
        [Sym3ExportImport]
        [Sym3Templatable(true)]
        [Sym3Overridable(true)]
        [DefaultValue(0.1)]
        public double LineWidth
        {
            get
            {
                if (MComponent3D == null)
                {
                    // Detached reads convert the metres field to the current unit.
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_lineWidth);
                }

                double lineWidth = Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("lineWidth"));
                return lineWidth;
            }
            set
            {
                // Only positive widths pass, checked before conversion.
                if (value <= 0)
                {
                    ThrowExceptionForUI("Line Width must > 0");
                }

                double tmpValue = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("lineWidth", tmpValue);
                }

                m_lineWidth = tmpValue;
                NotifyPropertyChanged("LineWidth");
            }
        }

        /// <summary>
        /// Gets or sets whether to show the arrows
        /// </summary>
        [Browsable(false)]
        [Category("Visual")]
        [DisplayName("Show Arrows")]
        public bool ShowArrows
        {
            get
            {
                // Always the field; the component is never asked.
                return m_showArrows;
            }
            set
            {
                // Announced before the component is touched, and the part named Arrows is then
                // shown or hidden directly.
                m_showArrows = value;
                NotifyPropertyChanged("ShowArrows");
                if (MComponent3D != null)
                {
                    MComponent3D.SetVisible("Arrows", value);
                }
            }
        }

        #endregion IBaseEquipment Members

        /// <summary>
        /// Gets or sets the clearance time in system units.
        /// </summary>
        [Browsable(true)]
        [Category("Operation")]
        [DisplayName("Clearance Time")]
        [Unmanaged("clearanceTime")]
        [Sym3ExportImport]
        [Sym3Overridable(true)]
        [DefaultValue(10.0)]
        public double ClearanceTime
        {
            get
            {
                if (MComponent3D == null)
                {
                    // Seconds, returned unconverted.
                    return m_clearanceTime;
                }
                return MComponent3D.GetPropertyDouble("clearanceTime");
            }
            set
            {
                // Only positive times pass; the value is stored unconverted.
                if (value <= 0)
                {
                    ThrowExceptionForUI("Clearance Time must > 0");
                }

                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("clearanceTime", value);
                }

                m_clearanceTime = value;
                NotifyPropertyChanged("ClearanceTime");
            }
        }

        /// <summary>
        /// Gets or sets whether the conveyor is an indexing conveyor.
        /// </summary>
        [Browsable(true)]
        [Category("Operation")]
        [DisplayName("Indexing")]
        [Unmanaged("indexing")]
        [Sym3ExportImport]
        [Sym3Overridable(true)]
        [DefaultValue(false)]
        public bool Indexing
        {
            get
            {
                if (MComponent3D == null)
                {
                    return m_indexing;
                }
                // Attached reads return the component's indexing flag.
                return MComponent3D.GetPropertyBoolean("indexing");
            }
            set
            {
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyBoolean("indexing", value);
                }
                m_indexing = value;
                NotifyPropertyChanged("Indexing");
            }
        }

        /// <summary>
        /// Gets or sets the indexing gap of the conveyor.
        /// </summary>
        [Browsable(true)]
        [Category("Operation")]
        [DisplayName("Indexing Gap")]
        [Unmanaged("indexingGap")]
        [Sym3ExportImport]
        [Sym3Overridable(true)]
        [DefaultValue(0.5)]
        public double IndexingGap
        {
            get
            {
                if (MComponent3D == null)
                {
                    // Detached reads convert the metres field.
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_indexingGap);
                }

                double indexingGap = Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("indexingGap"));
                return indexingGap;
            }
            set
            {
                // Only positive gaps pass, checked before conversion.
                if (value <= 0)
                {
                    ThrowExceptionForUI("Indexing Gap must > 0");
                }

                double tmpValue = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("indexingGap", tmpValue);
                }

                m_indexingGap = tmpValue;
                NotifyPropertyChanged("IndexingGap");
            }
        }

        /// <summary>
        /// Gets or sets whether the conveyor is a metering conveyor.
        /// </summary>
        [Browsable(true)]
        [Category("Operation")]
        [DisplayName("Metering")]
        [Unmanaged("metering")]
        [Sym3ExportImport]
        [Sym3Overridable(true)]
        [DefaultValue(false)]
        public bool Metering
        {
            get
            {
                if (MComponent3D == null)
                {
                    return m_metering;
                }
                // Attached reads return the component's metering flag.
                return MComponent3D.GetPropertyBoolean("metering");
            }
            set
            {
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyBoolean("metering", value);
                }
                m_metering = value;
                NotifyPropertyChanged("Metering");
            }
        }

        /// <summary>
        /// Gets or sets the transporter start delay in milliseconds.
        /// </summary>
        [Browsable(true)]
        [Category("Operation")]
        [DisplayName("Start Delay")]
        [Unmanaged("startDelay")]
        [Sym3ExportImport]
        [Sym3Overridable(true)]
        [DefaultValue(500)]
        public ushort StartDelay
        {
            get
            {
                if (MComponent3D == null)
                {
                    return m_startDelay;
                }
                // The integer read from the component is cast to ushort, which keeps only its low
                // 16 bits.
                return (ushort)MComponent3D.GetPropertyInteger("startDelay");
            }
            set
            {
                if (MComponent3D != null)
                {
                    // The ushort widens to the component's integer.
                    MComponent3D.SetPropertyInteger("startDelay", value);
                }
                m_startDelay = value;
                NotifyPropertyChanged("StartDelay");
            }
        }

        /// <summary>
        /// Gets or sets whether the to apply rules when in smart transporter mode.
        /// </summary>
        [Browsable(true)]
        [Category("Operation")]
        [DisplayName("Apply Rules")]
        [Unmanaged("applyRules")]
        [Sym3ExportImport]
        [Sym3Overridable(true)]
        [DefaultValue(false)]
        public bool ApplyRules
        {
            get
            {
                if (MComponent3D == null)
                {
                    return m_applyRules;
                }
                // Attached reads return the component's applyRules flag.
                return MComponent3D.GetPropertyBoolean("applyRules");
            }
            set
            {
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyBoolean("applyRules", value);
                }
                m_applyRules = value;
                NotifyPropertyChanged("ApplyRules");
            }
        }

        /// <summary>
        /// Gets or sets the size of a small product in the convoyer product presence tracking calculation.
        /// </summary>
        [Browsable(true)]
        [Category("Operation")]
        [DisplayName("Small Min")]
        [Unmanaged("smallMin")]
        [Sym3ExportImport]
        [Sym3Overridable(true)]
        [DefaultValue(0.1)]
        public double SmallMin
        {
            get
            {
                if (MComponent3D == null)
                {
                    // Returned as held, without unit conversion.
                    return m_smallMin;
                }
                return MComponent3D.GetPropertyDouble("smallMin");
            }
            set
            {
                // Written unconverted and unchecked, as are MediumMin, LargeMin and LargeMax.
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("smallMin", value);
                }
                m_smallMin = value;
                NotifyPropertyChanged("SmallMin");
            }
        }

        /// <summary>
        /// Gets or sets the size of a medium product in the convoyer product presence tracking calculation.
        /// </summary>
        [Browsable(true)]
        [Category("Operation")]
        [DisplayName("Medium Min")]
        [Unmanaged("mediumMin")]
        [Sym3ExportImport]
        [Sym3Overridable(true)]
        [DefaultValue(0.561)]
        public double MediumMin
        {
            get
            {
                if (MComponent3D == null)
                {
                    // Returned as held, without unit conversion.
                    return m_mediumMin;
                }
                return MComponent3D.GetPropertyDouble("mediumMin");
            }
            set
            {
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("mediumMin", value);
                }
                m_mediumMin = value;
                NotifyPropertyChanged("MediumMin");
            }
        }

        /// <summary>
        /// Gets or sets the size of a large product in the convoyer product presence tracking calculation.
        /// </summary>
        [Browsable(true)]
        [Category("Operation")]
        [DisplayName("Large Min")]
        [Unmanaged("largeMin")]
        [Sym3ExportImport]
        [Sym3Overridable(true)]
        [DefaultValue(0.721)]
        public double LargeMin
        {
            get
            {
                if (MComponent3D == null)
                {
                    // Returned as held, without unit conversion.
                    return m_largeMin;
                }
                return MComponent3D.GetPropertyDouble("largeMin");
            }
            set
            {
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("largeMin", value);
                }
                m_largeMin = value;
                NotifyPropertyChanged("LargeMin");
            }
        }

        /// <summary>
        /// Gets or sets the maximum large size of a product in the convoyer product presence tracking calculation.
        /// </summary>
        [Browsable(true)]
        [Category("Operation")]
        [DisplayName("Large Max")]
        [Unmanaged("largeMax")]
        [Sym3ExportImport]
        [Sym3Overridable(true)]
        [DefaultValue(0.8)]
        public double LargeMax
        {
            get
            {
                if (MComponent3D == null)
                {
                    // Returned as held, without unit conversion.
                    return m_largeMax;
                }
                return MComponent3D.GetPropertyDouble("largeMax");
            }
            set
            {
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("largeMax", value);
                }
                m_largeMax = value;
                NotifyPropertyChanged("LargeMax");
            }
        }

        ///<summary>
        /// Gets or sets if head-to-head is used in the convoyer product presence tracking calculation.
        /// </summary>
        [Browsable(true)]
        [Category("Operation")]
        [DisplayName("Use Head-to-Head")]
        [Unmanaged("useHeadToHead")]
        [Sym3ExportImport]
        [Sym3Overridable(true)]
        [DefaultValue(true)]
        public bool UseHeadToHead
        {
            get
            {
                if (MComponent3D == null)
                {
                    return m_useHeadToHead;
                }
                // Attached reads return the component's useHeadToHead flag.
                return MComponent3D.GetPropertyBoolean("useHeadToHead");
            }
            set
            {
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyBoolean("useHeadToHead", value);
                }
                m_useHeadToHead = value;
                NotifyPropertyChanged("UseHeadToHead");
            }
        }

        ///<summary>
        /// Gets or sets the minimum head-to-head size of a product in the convoyer product presence tracking calculation.
        /// </summary>
        [Browsable(true)]
        [Category("Operation")]
        [DisplayName("Head-to-Head minimum")]
        [Unmanaged("headToHead")]
        [Sym3ExportImport]
        [Sym3Overridable(true)]
        [DefaultValue(1.0)]
        public double HeadToHead
        {
            get
            {
                if (MComponent3D == null)
                {
                    // Detached reads convert the metres field.
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_headToHead);
                }

                double headToHead = Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("headToHead"));
                return headToHead;
            }

            set
            {
                // Zero is allowed; only negative values are reported.
                if (value < 0)
                {
                    ThrowExceptionForUI("Head-to-Head minimum must >= 0");
                }

                double tmpValue = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("headToHead", tmpValue);
                }

                m_headToHead = tmpValue;
                NotifyPropertyChanged("HeadToHead");
            }
        }

        /// <summary>
        /// Gets or sets if head-to-tail is used in the convoyer product presence tracking calculation.
        /// </summary>
        [Browsable(true)]
        [Category("Operation")]
        [DisplayName("Use Head-to-Tail")]
        [Unmanaged("useHeadToTail")]
        [Sym3ExportImport]
        [Sym3Overridable(true)]
        [DefaultValue(false)]
        public bool UseHeadToTail
        {
            get
            {
                if (MComponent3D == null)
                {
                    return m_useHeadToTail;
                }
                // Attached reads return the component's useHeadToTail flag.
                return MComponent3D.GetPropertyBoolean("useHeadToTail");
            }
            set
            {
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyBoolean("useHeadToTail", value);
                }
                m_useHeadToTail = value;
                NotifyPropertyChanged("UseHeadToTail");
            }
        }

        /// <summary>
        /// Gets or sets the minimum head-to-tail size of a product in the convoyer product presence tracking calculation.
        /// </summary>
        [Browsable(true)]
        [Category("Operation")]
        [DisplayName("Head-to-Tail minimum")]
        [Unmanaged("headToTail")]
        [Sym3ExportImport]
        [Sym3Overridable(true)]
        [DefaultValue(0.0)]
        public double HeadToTail
        {
            get
            {
                if (MComponent3D == null)
                {
                    // Detached reads convert the metres field.
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_headToTail);
                }

                double headToTail = Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("headToTail"));
                return headToTail;
            }

            set
            {
                // Zero is allowed, matching the default of 0.0; only negative values are reported.
                if (value < 0)
                {
                    ThrowExceptionForUI("Head-to-Tail minimum must >= 0");
                }

                double tmpValue = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("headToTail", tmpValue);
                }

                m_headToTail = tmpValue;
                NotifyPropertyChanged("HeadToTail");
            }
        }

        /// <summary>
        /// Gets or sets the conveyor's presence tracking priority. If two conveyors overlap during tracking the higher priority one will take precedence. 0 is the highest priority.
        /// </summary>
        [Browsable(true)]
        [Category("Operation")]
        [DisplayName("Priority")]
        [Unmanaged("priority")]
        [Sym3ExportImport]
        [DefaultValue(0)]
        public ushort Priority
        {
            get
            {
                if (MComponent3D == null)
                {
                    return m_priority;
                }
                // The component's integer is cast back to ushort, keeping its low 16 bits.
                return (ushort)MComponent3D.GetPropertyInteger("priority");
            }
            set
            {
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyInteger("priority", value);
                }
                m_priority = value;
                NotifyPropertyChanged("Priority");
            }
        }

        /// <summary>
        /// Gets or sets if the conveyor is a fixed length window.
        /// </summary>
        [Browsable(true)]
        [Category("Operation")]
        [DisplayName("Is Fixed Window")]
        [Unmanaged("isFixedWindow")]
        [Sym3ExportImport]
        [Sym3Overridable(true)]
        [DefaultValue(true)]
        public bool IsFixedWindow
        {
            get
            {
                if (MComponent3D == null)
                {
                    return m_isFixedWindow;
                }
                // Attached reads return the component's isFixedWindow flag.
                return MComponent3D.GetPropertyBoolean("isFixedWindow");
            }
            set
            {
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyBoolean("isFixedWindow", value);
                }
                m_isFixedWindow = value;
                NotifyPropertyChanged("IsFixedWindow");
            }
        }

        /// <summary>
        /// Gets or sets the length of a fixed window.
        /// </summary>
        [Browsable(true)]
        [Category("Operation")]
        [DisplayName("Fixed Window Length")]
        [Unmanaged("fixedWindowLength")]
        [Sym3ExportImport]
        [Sym3Overridable(true)]
        [DefaultValue(1.0)]
        public double FixedWindowLength
        {
            get
            {
                if (MComponent3D == null)
                {
                    // Detached reads convert the metres field.
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_fixedWindowLength);
                }

                double fixedWindowLength = Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("fixedWindowLength"));
                return fixedWindowLength;
            }

            set
            {
                // Zero is allowed; only negative lengths are reported.
                if (value < 0)
                {
                    ThrowExceptionForUI("Fixed Window Length must >= 0");
                }

                double tmpValue = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("fixedWindowLength", tmpValue);
                }

                m_fixedWindowLength = tmpValue;
                NotifyPropertyChanged("FixedWindowLength");
            }
        }

        #region IOpMode Members


        #region INeosimOpMode Members

        /// <summary>
        /// Operation mode index.
        /// </summary>
        [Browsable(false)]
        public override uint OperationModeAsUInt
        {
            get
            {
                // Maps the OperationMode string to a number. Manual, any unlisted name and a null
                // mode all fall to the default of uint.MaxValue.
                string operationMode = this.OperationMode;
                switch (operationMode)
                {
                    case "CascadeController": return 1u;
                    case "InductorController": return 8u;
                    case "ExternalController": return 16u;
                    case "MergeSourceController": return 4u;
                    case "MergeTargetController": return 1u;
                    case "ScreeningStationController": return 2u;
                    default: return uint.MaxValue;
                }
            }
        }

        /// <summary>
        /// Converts a stored mode name to its display text: '0' and 'Manual' both give 'Manual',
        /// and any unlisted name gives an empty string. The table is rebuilt on every call.
        /// </summary>
        private static string OperationModeToString(string operationMode)
        {
            Dictionary<string, string> d = new Dictionary<string, string>();
            d["0"] = "Manual";
            d["Manual"] = "Manual";
            d["CascadeController"] = "Cascade";
            d["InductorController"] = "Inductor";
            d["ExternalController"] = "External Control";
            d["MergeSourceController"] = "Window Reservation";
            d["MergeTargetController"] = "Merge Target";
            d["ScreeningStationController"] = "Screening Station";

            if (!d.Keys.Contains(operationMode))
            {
                return "";
            }
            else
            {
                return d[operationMode];
            }
        }

        #endregion


        #endregion

        /// <summary>
        /// Each action does nothing when detached. Attached, it first calls ActionExecutionBefore
        /// with its method name and label, then acts. Start and Stop go through Running, so the
        /// related names are announced.
        /// </summary>
        [ComponentAction("Start", 0xFFFFFFEF, Sym3SuiteProduct.All)]
        public void ActionStart()
        {
            if (MComponent3D == null)
            {
                return;
            }
            ActionExecutionBefore("ActionStart", "Start");
            Running = true;
        }

        [ComponentAction("Stop", 0xFFFFFFEF, Sym3SuiteProduct.All)]
        public void ActionStop()
        {
            if (MComponent3D == null)
            {
                return;
            }
            ActionExecutionBefore("ActionStop", "Stop");
            Running = false;
        }

        /// <summary>
        /// This and the following actions forward a named action to the component instead of
        /// changing properties here.
        /// </summary>
        [ComponentAction("Generate Product", Sym3SuiteProduct.All)]
        public void ActionGenerateProduct()
        {
            if (MComponent3D == null)
            {
                return;
            }
            ActionExecutionBefore("ActionGenerateProduct", "Generate Product");
            MComponent3D.PerformComponentAction("Generate Product");
        }

        /// <summary>
        /// The string passed to the component, 'Generate Product Random', differs from the menu
        /// label.
        /// </summary>
        [ComponentAction("Generate Product (Random Size)", Sym3SuiteProduct.All)]
        public void ActionGenerateProductRandom()
        {
            if (MComponent3D == null)
            {
                return;
            }
            ActionExecutionBefore("ActionGenerateProductRandom", "Generate Product (Random Size)");
            MComponent3D.PerformComponentAction("Generate Product Random");
        }


        /// <summary>
        /// Removal of products happens in the component; ProductCount reflects it on its next read.
        /// </summary>
        [ComponentAction("Delete All Product", Sym3SuiteProduct.All)]
        public void ActionDeleteAllProduct()
        {
            if (MComponent3D == null)
            {
                return;
            }
            ActionExecutionBefore("ActionDeleteAllProduct", "Delete All Product");
            MComponent3D.PerformComponentAction("Delete All Product");
           
        }

        [ComponentAction("Create Product Schedule", Sym3SuiteProduct.All)]
        public void ActionCreateProductSchedule()
        {
            if (MComponent3D == null)
            {
                return;
            }
            ActionExecutionBefore("ActionCreateProductSchedule", "Create Product Schedule");
            MComponent3D.PerformComponentAction("Create Product Schedule");
        }

        [ComponentAction("Create Handler Group", Sym3SuiteProduct.All)]
        public void ActionCreateHandlerGroup()
        {
            if (MComponent3D == null)
            {
                return;
            }
            ActionExecutionBefore("ActionCreateHandlerGroup", "Create Handler Group");
            MComponent3D.PerformComponentAction("Create Handler Group");
        }

        [ComponentAction("Create Operator Group", Sym3SuiteProduct.All)]
        public void ActionCreateOperatorGroup()
        {
            if (MComponent3D == null)
            {
                return;
            }
            ActionExecutionBefore("ActionCreateHOperatorGroup", "Create Operator Group");
            MComponent3D.PerformComponentAction("Create Operator Group");
        }
        /// <summary>
        /// Initializes a new instance of the Conveyor class.
        /// </summary>
        public Conveyor(IBaseProject project) :
            base(project)
        {
            // Runs after the base constructor, so the times are derived from whatever speed and
            // rates exist by then. With a target speed in use, the times stay at their 3.33
            // defaults.
            initializeAccelerationTime();
        }

        /// <summary>
        /// Initializes a new instance of the Conveyor class.
        /// </summary>
        public Conveyor(IBaseProject project, string xml) :
            base(project, xml)
        {
            // Same derivation as the first constructor, applied after the base constructor has
            // received the XML text.
            initializeAccelerationTime();
        }

        /// <summary>
        /// Initializes a new instance of the Conveyor class.
        /// </summary>
        public Conveyor(IBaseProject project, string name, long identifier) :
            base(project, name, identifier, 0)
        {
            // The base constructor receives 0 as its fourth argument; the times are then derived
            // as in the other constructors.
            initializeAccelerationTime();
        }

        /// <summary>
        /// Gets the module name.
        /// </summary>
        public override string ModuleName
        {
            get
            {
                // Always the fixed module name, whatever the conveyor type.
                return MODULE_NAME;
            }
        }

        /// <summary>
        /// Gets the component type.
        /// </summary>
        public override string TypeName
        {
            get
            {
                // Without a type object the fixed TYPE_NAME is used. A user-defined equipment type
                // supplies its Name, and any other type must be an ITypeBase, or the cast throws
                // InvalidCastException.
                if (TypeEquipment == null)
                {
                    return Conveyor.TYPE_NAME;
                }

                if(TypeEquipment is ITypeMyEquipment)
                    return ((ITypeMyEquipment)TypeEquipment).Name;

                return ((ITypeBase)TypeEquipment).ComponentTypeName;
            }
        }


        /// <summary>
        ///  Gets the subtype in toolbox.  
        /// </summary>
        public override string SubTypeName
        {
            get
            {
                // Fixed toolbox subtype for every conveyor type.
                return "Conveyor";
            }
        }


        public override string DisplayTypeName
        {
            get
            {
                // Falls back to TYPE_NAME when no type object is set; otherwise uses the type's
                // Name.
                if (TypeEquipment == null)
                {
                    return Conveyor.TYPE_NAME;
                }
                return TypeEquipment.Name;
            }
        }

        /// <summary>
        /// Gets the small image for the component type.
        /// </summary>
        public override object Image16
        {
            get
            {
                // The straight-conveyor icons are used for every conveyor type.
                return Properties.Resources.Equipment_StraightConveyor_16;
            }
        }

        /// <summary>
        /// Gets the large image for the component type.
        /// </summary>
        public override object Image32
        {
            get
            {
                return Properties.Resources.Equipment_StraightConveyor_32;
            }
        }

        public static string ExclusionNodeListToXML(ExclusionNodeList exclusionNodeList)
        {
            var str = new StringBuilder();
            // A null list yields an empty string rather than an empty element. Example: one pair
            // with Identifier 7 and IsSelected true produces a TrackingExclusionSensors element
            // holding one Item with PESensorId 7 and Exclude 1, the shape ExclusionListFromXML
            // reads back.
            if (exclusionNodeList != null)
            {
                str.Append("<TrackingExclusionSensors>\n");
                foreach (var n in exclusionNodeList)
                {
                    str.Append("<Item>\n");
                    str.Append("<PESensorId>" + n.Identifier + "</PESensorId>\n");
                    str.Append("<Exclude>" + (n.IsSelected ? 1 : 0) + "</Exclude>\n");
                    str.Append("</Item>\n");
                }
                str.Append("</TrackingExclusionSensors>\n");
            }
            return str.ToString();
        }

        #region IStorable Members

        /// <summary>
        /// Gets the XML text representing the object.
        /// </summary>
        public override string ToXmlString()
        {
            // The root element carries the type name, the escaped name and the project's current
            // version. SecurityElement.Escape keeps characters such as '<' or '&' in the name from
            // breaking the markup.
            StringBuilder strb = new StringBuilder(String.Format("<{0} type=\"{1}\" name=\"{2}\" version=\"{3}\">\n", "Component3D", TypeName, System.Security.SecurityElement.Escape(this.Name), (Sym3Project as IBaseProject).CurrentProjectVersion));
            // Base-class content comes first, before this class's elements.
            strb.Append(base.ToXmlString());

            // Elements for this class collect in the formatter and are appended after any
            // collection XML.
            ToolXmlFormatterHelper formatter = new ToolXmlFormatterHelper();
            // Output visual items - scene only
            if (this.SurfaceColor != null)
                formatter.AddElement("SurfaceColor", this.SurfaceColor.Id);
            // Visibility flags are written only when false, since true is their default; colours
            // are written only when set.
            if (!this.SurfaceVisible)            
                formatter.AddElement("SurfaceVisible", this.SurfaceVisible);
            if (this.BaseColor != null)
                formatter.AddElement("BaseColor", this.BaseColor.Id);
            if (!this.BaseVisible)
                formatter.AddElement("BaseVisible", this.BaseVisible);
            if (this.LeftSidePanelColor != null)
                formatter.AddElement("LeftSidePanelColor", this.LeftSidePanelColor.Id);
            if (!this.LeftSidePanelVisible)
                formatter.AddElement("LeftSidePanelVisible", this.LeftSidePanelVisible);
            if (this.RightSidePanelColor != null)
                formatter.AddElement("RightSidePanelColor", this.RightSidePanelColor.Id);
            if (!this.RightSidePanelVisible)
                formatter.AddElement("RightSidePanelVisible", this.RightSidePanelVisible);
            if (this.LineColor != null)
                formatter.AddElement("LineColor", this.LineColor.Id);
            if (!this.LineVisible)
                formatter.AddElement("LineVisible", this.LineVisible);

            // ShowArrows follows the same rule and is written only when the arrows are hidden.
            if (!this.ShowArrows)            
                formatter.AddElement("ShowArrows", this.ShowArrows);

            // Always written, because FromXmlString reads it before deciding whether the ramp
            // times apply.
            formatter.AddElement("UseAccelerationTime", this.UseAccelerationTime);

            // Ramp times are written here only in target-speed mode. FromXmlString applies them
            // only in time mode and only when positive.
            if (IsUsingTargetSpeed())
            {
                formatter.AddElement("AccelerationTime", this.AccelerationTime);
                formatter.AddElement("DecelerationTime", this.DecelerationTime);
            }

            // Only detached conveyors write their full settings. The collections go straight into
            // the string builder, ahead of the formatter's elements.
            if (MComponent3D == null)
            {
                strb.Append(PESensorsToXML(m_PESensors));
                strb.Append(ExclusionNodeListToXML(m_ExclusionNodeList));
                strb.Append(SectionsToXML(m_SectionList));

                formatter.AddElement("SubType", (int)this.ConveyorType);
                // Connections are written as the stored identifiers, not as the ConnectionSource
                // or ConnectionDestination objects.
                formatter.AddElement("ConnectionSource", this.ConnectionSourceIdentifier);
                formatter.AddElement("ConnectionDestination", this.ConnectionDestinationIdentifier);
                // Getters return current units, so each distance, speed and rate is converted back
                // to metres before writing; CompareFromXmlString converts them forward again.
                formatter.AddElement("ConnectionDestinationDistance", Sym3DistanceUnit.ConvertCurrentUnitToMetres(ConnectionDestinationDistance));
                formatter.AddElement("ConnectionSourceDistance", Sym3DistanceUnit.ConvertCurrentUnitToMetres(ConnectionSourceDistance));
                formatter.AddElement("Running", Running ? 1 : 0);
                formatter.AddElement("Reversed", Reversed ? 1 : 0);
                formatter.AddElement("Speed", Sym3DistanceUnit.ConvertCurrentUnitToMetres(CurrentSpeed));
                formatter.AddElement("DefaultSpeed", Sym3DistanceUnit.ConvertCurrentUnitToMetres(DefaultSpeed));
                formatter.AddElement("KeepProductOrientation", KeepProductOrientation ? 1 : 0);
                formatter.AddElement("TargetSpeed", Sym3DistanceUnit.ConvertCurrentUnitToMetres(TargetSpeed));
                formatter.AddElement("TrackingMode", (int)this.TrackingMode);

                formatter.AddElement("EncoderEnabled", EnableEncoder ? 1 : 0);
                formatter.AddElement("MaxDistanceTravelled", MaxDistanceTravelled);

                formatter.AddElement("UseAccelerationInTimeMode", UseAccelerationTime ? 1 : 0);
                // Ramp times are written again here, under the InSeconds names and regardless of
                // mode; CompareFromXmlString reads these.
                formatter.AddElement("AccelerationInSeconds", AccelerationTime);
                formatter.AddElement("DecelerationInSeconds", DecelerationTime);

                formatter.AddElement("AccelerateStartStopRequest", AccelerateStartStopRequest ? 1 : 0);
                formatter.AddElement("Acceleration", Sym3DistanceUnit.ConvertCurrentUnitToMetres(Acceleration));
                formatter.AddElement("AccelerationEnabled", AccelerationEnabled ? 1 : 0);
                formatter.AddElement("Deceleration", Sym3DistanceUnit.ConvertCurrentUnitToMetres(Deceleration));
                formatter.AddElement("AccumulationEnabled", AccumulationEnabled ? 1 : 0);

                formatter.AddElement("Indexing", Indexing ? 1 : 0);
                formatter.AddElement("IndexingGap", Sym3DistanceUnit.ConvertCurrentUnitToMetres(IndexingGap));
                formatter.AddElement("Metering", Metering ? 1 : 0);
                formatter.AddElement("StartDelay", StartDelay);
                formatter.AddElement("HeadToHead", Sym3DistanceUnit.ConvertCurrentUnitToMetres(HeadToHead));
                formatter.AddElement("UseHeadToHead", UseHeadToHead ? 1 : 0);
                formatter.AddElement("HeadToTail", Sym3DistanceUnit.ConvertCurrentUnitToMetres(HeadToTail));
                formatter.AddElement("UseHeadToTail", UseHeadToTail ? 1 : 0);
                formatter.AddElement("TuningResolution", Sym3DistanceUnit.ConvertCurrentUnitToMetres(AdjustmentValue));

                formatter.AddElement("AutoTune", AutoTuning ? 1 : 0);
                formatter.AddElement("FixedWindowLength", Sym3DistanceUnit.ConvertCurrentUnitToMetres(FixedWindowLength));
                formatter.AddElement("IsFixedWindow", IsFixedWindow ? 1 : 0);
                formatter.AddElement("Priority", Priority);
                formatter.AddElement("TrackingWindow", Sym3DistanceUnit.ConvertCurrentUnitToMetres(TrackingWindow));
                formatter.AddElement("TuningSampleCount", TuningSampleCount);
                formatter.AddElement("ClearanceTime", ClearanceTime);
                formatter.AddElement("ApplyRules", ApplyRules ? 1 : 0);
                // Product size thresholds and angles are written as held, without conversion.
                formatter.AddElement("SmallMin", SmallMin);
                formatter.AddElement("MediumMin", MediumMin);
                formatter.AddElement("LargeMin", LargeMin);
                formatter.AddElement("LargeMax", LargeMax);

                formatter.AddElement("BeginCutOffAngle", BeginCutOffAngle);
                formatter.AddElement("BeltDirectionAngle", BeltDirectionAngle);
                formatter.AddElement("EndCutOffAngle", EndCutOffAngle);
                formatter.AddElement("Width", Sym3DistanceUnit.ConvertCurrentUnitToMetres(Width));
                formatter.AddElement("Height", Sym3DistanceUnit.ConvertCurrentUnitToMetres(Height));
                formatter.AddElement("LineWidth", Sym3DistanceUnit.ConvertCurrentUnitToMetres(LineWidth));
                formatter.AddElement("SidePanelHeight", Sym3DistanceUnit.ConvertCurrentUnitToMetres(SidePanelHeight));
                formatter.AddElement("SidePanelWidth", Sym3DistanceUnit.ConvertCurrentUnitToMetres(SidePanelWidth));
                // Arc, Radius and SpiralHeight come straight from the fields, so their values are
                // written as stored, not through the getters.
                formatter.AddElement("Arc", m_arc);
                formatter.AddElement("Radius", m_radius);
                formatter.AddElement("SpiralHeight", m_spiralHeight);
                formatter.AddElement("Length", Sym3DistanceUnit.ConvertCurrentUnitToMetres(Length));

                // PE identifiers come from the fields, so the detached forward PE is kept even
                // though its getter returns null.
                formatter.AddElement("ForwardSpeedAdjustmentPE", m_forwardSpeedAdjustmentPEIdentifier);
                formatter.AddElement("ReverseSpeedAdjustmentPE", m_reverseSpeedAdjustmentPEIdentifier);
            }
            strb.Append(formatter.ToString());
                
            // The root element is closed last, after the formatter output.
            strb.Append(String.Format("</{0}>\n", "Component3D"));
            return strb.ToString();
        }

        /// <summary>
        /// Initializes object from an XML string.
        /// </summary>
        /// <param name="xmlText">The XML text to parse.</param>
        public override void FromXmlString(string xmlText)
        {
            // Both public overloads wrap their input in a helper and share the helper overload.
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);
            FromXmlString(helper);
        }

        /// <summary>
        /// Initializes object from an XML string.
        /// </summary>
        /// <param name="rootElement">The XML element to parse.</param>
        public override void FromXmlString(XElement rootElement)
        {
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(rootElement);
            FromXmlString(helper);
           
        }

        public override void FromXmlString(IToolXmlToObjectHelper helper)
        {
            // Visual settings are applied through their setters; a missing element leaves the
            // current value.
            if (helper.Exists("SurfaceVisible"))
                this.SurfaceVisible = helper.GetBoolean("SurfaceVisible");
            if (helper.Exists("BaseVisible"))
                this.BaseVisible = helper.GetBoolean("BaseVisible");
            if (helper.Exists("LeftSidePanelVisible"))
                this.LeftSidePanelVisible = helper.GetBoolean("LeftSidePanelVisible");
            if (helper.Exists("RightSidePanelVisible"))
                this.RightSidePanelVisible = helper.GetBoolean("RightSidePanelVisible");
            if (helper.Exists("LineVisible"))
                this.LineVisible = helper.GetBoolean("LineVisible");
            if (helper.Exists("ShowArrows"))
                this.ShowArrows = helper.GetBoolean("ShowArrows");

            if (helper.Exists("SurfaceColor"))
            {
                // A null Guid clears the colour. Otherwise the colour is looked up in the
                // project's colours and cast to IResourceColor.
                Guid? brushId = helper.GetGuid("SurfaceColor");
                if (brushId != null)
                    SurfaceColor = (IResourceColor)Sym3Project.Colors.GetById(brushId.Value);
                else
                    SurfaceColor = null;
            }
            if (helper.Exists("BaseColor"))
            {
                Guid? brushId = helper.GetGuid("BaseColor");
                if (brushId != null)
                    BaseColor = (IResourceColor)Sym3Project.Colors.GetById(brushId.Value);
                else
                    BaseColor = null;
            }
            if (helper.Exists("LeftSidePanelColor"))
            {
                Guid? brushId = helper.GetGuid("LeftSidePanelColor");
                if (brushId != null)
                    LeftSidePanelColor = (IResourceColor)Sym3Project.Colors.GetById(brushId.Value);
                else
                    LeftSidePanelColor = null;
            }
            if (helper.Exists("RightSidePanelColor"))
            {
                Guid? brushId = helper.GetGuid("RightSidePanelColor");
                if (brushId != null)
                    RightSidePanelColor = (IResourceColor)Sym3Project.Colors.GetById(brushId.Value);
                else
                    RightSidePanelColor = null;
            }
            if (helper.Exists("LineColor"))
            {
                Guid? brushId = helper.GetGuid("LineColor");
                if (brushId != null)
                    LineColor = (IResourceColor)Sym3Project.Colors.GetById(brushId.Value);
                else
                    LineColor = null;
            }

            // Read before the ramp times, because those are applied only in time mode.
            if (helper.Exists("UseAccelerationTime"))
            {
                this.UseAccelerationTime = helper.GetBoolean("UseAccelerationTime");
            }

            // In default-rate mode the stored time is skipped entirely, and in time mode a
            // non-positive time is ignored.
            if (helper.Exists("AccelerationTime"))
            {
                if (UseAccelerationTime)
                {
                    double accTime = helper.GetDouble("AccelerationTime");
                    if (accTime > 0)
                    {
                        // Issue only if we have a non-zero acceleration time for conveying objects
                        this.AccelerationTime = accTime;
                    }
                }
            }
            // Same rule for the deceleration time: time mode only, positive values only.
            if (helper.Exists("DecelerationTime"))
            {
                if (UseAccelerationTime)
                {
                    double decTime = helper.GetDouble("DecelerationTime");
                    if (decTime > 0)
                    {
                        // Issue only if we have a non-zero deceleration time for conveying objects
                        this.DecelerationTime = decTime;
                    }
                }
            }

            #region Simulation: Post-Import from Cfg

            // Base data is loaded after the visual and ramp-time settings.
            base.FromXmlString(helper);

            // The full property set is loaded only when detached, matching ToXmlString, which
            // writes it only then.
            if (MComponent3D == null)
            {
                this.CompareFromXmlString(helper);
            }
            #endregion
        }

        /// <summary>
        /// Compare  object from an XML string.
        /// </summary>
        /// <param name="xmlText">The XML text to parse.</param>
        public override void CompareFromXmlString(string xmlText)
        {
            // Wraps the text in a helper and defers to the helper overload.
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);
            CompareFromXmlString(helper);
           
        }

        /// <summary>
        /// Initializes object from an XML string.
        /// </summary>
        public override void CompareFromXmlString(IToolXmlToObjectHelper helper)
        {
            // The type is set first, so the Width check and the Radius read below see the loaded
            // type.
            if (helper.Exists("SubType"))
                this.ConveyorType = (ConveyorType)helper.GetInteger("SubType");
            // Only the identifiers are loaded; the ConnectionSource and ConnectionDestination
            // objects are not set here.
            if (helper.Exists("ConnectionSource"))
            {
                long sourceIdentifier = helper.GetLong("ConnectionSource");
                ConnectionSourceIdentifier = sourceIdentifier;
            }
            if (helper.Exists("ConnectionDestination"))
            {
                long destinationIdentifier = helper.GetLong("ConnectionDestination");
                ConnectionDestinationIdentifier = destinationIdentifier;
            }
            // The XML holds metres. Each value is converted to the current unit so that the
            // setter's own conversion lands back on the same metres value.
            if (helper.Exists("ConnectionDestinationDistance"))
                this.ConnectionDestinationDistance = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("ConnectionDestinationDistance"));
            if (helper.Exists("ConnectionSourceDistance"))
                this.ConnectionSourceDistance = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("ConnectionSourceDistance"));
            if (helper.Exists("Running"))
                this.Running = helper.GetInteger("Running") == 1;
            if (helper.Exists("Reversed"))
                this.Reversed = helper.GetInteger("Reversed") == 1;
            if (helper.Exists("Speed"))
                this.CurrentSpeed = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("Speed"));
            if (helper.Exists("DefaultSpeed"))
            {
                // A zero or negative default speed in the XML is ignored, keeping the current
                // value.
                var defSpeed = helper.GetDouble("DefaultSpeed");
                if (defSpeed > 0)
                    this.DefaultSpeed = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("DefaultSpeed"));
            }
            if (helper.Exists("KeepProductOrientation"))
                this.KeepProductOrientation = helper.GetInteger("KeepProductOrientation") == 1;
            // A stored -1 restores default-speed mode, since TargetSpeed accepts negative values.
            if (helper.Exists("TargetSpeed"))
                this.TargetSpeed = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("TargetSpeed"));

            if (helper.Exists("TrackingMode"))
                this.TrackingMode = (TrackingMode)helper.GetInteger("TrackingMode");

            if (helper.Exists("EncoderEnabled"))
                this.EnableEncoder = helper.GetInteger("EncoderEnabled") == 1;

            if (helper.Exists("MaxDistanceTravelled"))
                this.MaxDistanceTravelled = (uint)helper.GetUInteger("MaxDistanceTravelled");

            // The mode is set before the InSeconds times and the rates.
            if (helper.Exists("UseAccelerationInTimeMode"))
                this.UseAccelerationTime = (helper.GetInteger("UseAccelerationInTimeMode") == 1);
            
            if (helper.Exists("AccelerationInSeconds"))
                this.AccelerationTime = helper.GetDouble("AccelerationInSeconds");
            if (helper.Exists("DecelerationInSeconds"))
                this.DecelerationTime = helper.GetDouble("DecelerationInSeconds");

            if (helper.Exists("AccelerateStartStopRequest"))
                this.AccelerateStartStopRequest = (helper.GetInteger("AccelerateStartStopRequest") == 1);
            if (helper.Exists("Acceleration"))
                this.Acceleration = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("Acceleration"));
            if (helper.Exists("AccelerationEnabled"))
                this.AccelerationEnabled = helper.GetInteger("AccelerationEnabled") == 1;
            if (helper.Exists("Deceleration"))
                this.Deceleration = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("Deceleration"));

            // When the XML carries none of the four ramp-time elements, the times are re-derived
            // from speed and rate. The derivation itself only happens when no target speed is set.
            if(!helper.Exists("AccelerationTime") 
                && !helper.Exists("DecelerationTime") 
                && !helper.Exists("AccelerationInSeconds") 
                && !helper.Exists("DecelerationInSeconds"))
            {

                initializeAccelerationTime();
            }

            if (helper.Exists("AccumulationEnabled"))
                this.AccumulationEnabled = helper.GetInteger("AccumulationEnabled") == 1;

            if (helper.Exists("Indexing"))
                this.Indexing = helper.GetInteger("Indexing") == 1;
            if (helper.Exists("IndexingGap"))
                this.IndexingGap = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("IndexingGap"));
            if (helper.Exists("Metering"))
                this.Metering = helper.GetInteger("Metering") == 1;
            // GetUInteger16 supplies a ushort, so no cast is needed for StartDelay or Priority.
            if (helper.Exists("StartDelay"))
                this.StartDelay = helper.GetUInteger16("StartDelay");
            if (helper.Exists("HeadToHead"))
                this.HeadToHead = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("HeadToHead"));
            if (helper.Exists("UseHeadToHead"))
                this.UseHeadToHead = helper.GetInteger("UseHeadToHead") == 1;
            if (helper.Exists("HeadToTail"))
                this.HeadToTail = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("HeadToTail"));
            if (helper.Exists("UseHeadToTail"))
                this.UseHeadToTail = helper.GetInteger("UseHeadToTail") == 1;
            // The element holds metres, and the setter multiplies by 1000 before writing
            // tuningResolution.
            if (helper.Exists("TuningResolution"))
                this.AdjustmentValue = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("TuningResolution"));

            if (helper.Exists("AutoTune"))
                this.AutoTuning = helper.GetInteger("AutoTune") == 1;
            if (helper.Exists("FixedWindowLength"))
                this.FixedWindowLength = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("FixedWindowLength"));
            if (helper.Exists("IsFixedWindow"))
                this.IsFixedWindow = helper.GetInteger("IsFixedWindow") == 1;
            if (helper.Exists("Priority"))
                this.Priority = helper.GetUInteger16("Priority");
            if (helper.Exists("TrackingWindow"))
                this.TrackingWindow = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("TrackingWindow"));
            if (helper.Exists("TuningSampleCount"))
                this.TuningSampleCount = helper.GetInteger("TuningSampleCount");
            if (helper.Exists("ClearanceTime"))
                this.ClearanceTime = helper.GetDouble("ClearanceTime");
            if (helper.Exists("ApplyRules"))
                this.ApplyRules = helper.GetInteger("ApplyRules") == 1;
            if (helper.Exists("SmallMin"))
                this.SmallMin = helper.GetDouble("SmallMin");
            if (helper.Exists("MediumMin"))
                this.MediumMin = helper.GetDouble("MediumMin");
            if (helper.Exists("LargeMin"))
                this.LargeMin = helper.GetDouble("LargeMin");
            if (helper.Exists("LargeMax"))
                this.LargeMax = helper.GetDouble("LargeMax");

            if (helper.Exists("BeginCutOffAngle"))
                this.BeginCutOffAngle = helper.GetDouble("BeginCutOffAngle");
            if (helper.Exists("BeltDirectionAngle"))
                this.BeltDirectionAngle = helper.GetDouble("BeltDirectionAngle");
            if (helper.Exists("EndCutOffAngle"))
                this.EndCutOffAngle = helper.GetDouble("EndCutOffAngle");
            // Width is loaded before Radius reaches m_radius. For curved and spiral types, its
            // half-width check therefore compares against the radius held before this load.
            if (helper.Exists("Width"))
                this.Width = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("Width"));
            // Setters that reject zero, such as Height and the side panel dimensions, report a
            // stored zero here too.
            if (helper.Exists("Height"))
                this.Height = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("Height"));
            if (helper.Exists("LineWidth"))
                this.LineWidth = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("LineWidth"));
            if (helper.Exists("SidePanelHeight"))
                this.SidePanelHeight = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("SidePanelHeight"));
            if (helper.Exists("SidePanelWidth"))
                this.SidePanelWidth = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("SidePanelWidth"));
            // Arc goes straight to its field, bypassing the type and range checks of the Arc
            // setter.
            if (helper.Exists("Arc"))
                this.m_arc = helper.GetDouble("Arc");
            // Radius is read by reference into m_radius: non-curved types use TryGetDouble, curved
            // and spiral types use GetDouble. In both cases the Radius setter is not involved.
            if (helper.Exists("Radius"))
                if (ConveyorType != ConveyorType.Curved && ConveyorType != ConveyorType.Spiral)
                    helper.TryGetDouble("Radius", ref m_radius);
                else
                    helper.GetDouble("Radius", ref m_radius);
            if (helper.Exists("SpiralHeight"))
                this.m_spiralHeight = helper.GetDouble("SpiralHeight");
            // Length also bypasses its setter, so a curved or spiral conveyor can carry a loaded
            // length.
            if (helper.Exists("Length"))
                this.m_length = helper.GetDouble("Length");

            // Both PE identifiers go straight to their fields without looking up the equipment.
            if (helper.Exists("ForwardSpeedAdjustmentPE"))
                m_forwardSpeedAdjustmentPEIdentifier = helper.GetLong("ForwardSpeedAdjustmentPE");
            if (helper.Exists("ReverseSpeedAdjustmentPE"))
                m_reverseSpeedAdjustmentPEIdentifier = helper.GetLong("ReverseSpeedAdjustmentPE");

            // PE sensors are merged into the existing dictionary. Sections replace the list only
            // if the element exists. Exclusions are always rebuilt from an empty list, so a
            // missing element leaves none.
            XElement pEsensors = helper.GetXElement("PESensors");
            this.PESensorsFromXML(pEsensors);
            XElement sectionList = helper.GetXElement("Sections");
            this.SectionsFromXML(sectionList);
            XElement exclusionElements = helper.GetXElement("TrackingExclusionSensors");
            m_ExclusionNodeList = new ExclusionNodeList();
            if (exclusionElements != null)
            {
                var nlist = from c in exclusionElements.Elements() select c;
                foreach (XElement element in nlist)
                {
                    ExclusionListFromXML(element);
                }
            }

            // Base data is compared last.
            base.CompareFromXmlString(helper);
        }

        /// <summary>
        /// Adds sensors without clearing existing ones, and an identifier already present keeps its
        /// earlier distance. Children without PESensorId are skipped, and the distance is stored as
        /// read.
        /// </summary>
        public void PESensorsFromXML(XElement items)
        {
            if (items != null)
            {
                var nlist = from c in items.Elements() select c;
                foreach (XElement element in nlist)
                {
                    ToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(element);
                    if (helper.Exists("PESensorId"))
                    {
                        long identifier = helper.GetLong("PESensorId");
                        double distance = helper.GetDouble("Distance");
                        if (!m_PESensors.ContainsKey(identifier))
                            m_PESensors.Add(identifier, distance);
                    }
                }
            }
        }

        /// <summary>
        /// Example: a dictionary with 42 mapped to 1.5 gives a PESensors element with one Item
        /// holding PESensorId 42 and Distance 1.5. A null dictionary gives an empty string.
        /// </summary>
        public static string PESensorsToXML(Dictionary<long, double> sensors)
        {
            var str = new StringBuilder();
            if (sensors != null)
            {
                str.Append("<PESensors>\n");
                foreach (var n in sensors)
                {
                    str.Append("<Item>\n");
                    str.Append("<PESensorId>" + n.Key + "</PESensorId>\n");
                    str.Append("<Distance>" + n.Value + "</Distance>\n");
                    str.Append("</Item>\n");
                }
                str.Append("</PESensors>\n");
            }
            return str.ToString();
        }

        /// <summary>
        /// A null element leaves the list untouched; otherwise the list is cleared and refilled in
        /// document order. If the collection handler is attached, Clear and each Add also push the
        /// list to the component through SectionList_CollectionChanged.
        /// </summary>
        public void SectionsFromXML(XElement elements)
        {
            if (elements != null)
            {
                m_SectionList.Clear();
                var nlist = from c in elements.Elements() select c;
                foreach (XElement element in nlist)
                {
                    // Each Item child is loaded into a section built with the same placeholder
                    // values the Sections getter uses.
                    Section aSection = new Section(Sym3DistanceUnit.ConvertToCurrentUnit(10), 0, 0, 0, 0);
                    aSection.FromFileXmlString(element);

                    m_SectionList.Add(aSection);
                }
            }
        }

        /// <summary>
        /// Each section is wrapped in its own Item element. SectionsFromXML reads the children of
        /// the root element, one section per Item.
        /// </summary>
        private static string SectionsToXML(ObservableCollection<ISorterSection> sections)
        {
            var str = new StringBuilder();
            if (sections != null)
            {
                str.Append("<Sections>\n");
                foreach (var n in sections)
                {
                    str.Append("<Item>\n");
                    str.Append(n.ToFileXmlString());
                    str.Append("</Item>\n");
                }
                str.Append("</Sections>\n");
            }
            return str.ToString();
        }

        /// <summary>
        /// Appends one pair to m_ExclusionNodeList, which must already exist; both callers create a
        /// fresh list first. An Item without PESensorId is skipped, and only an Exclude value of 1
        /// marks the pair selected.
        /// </summary>
        public void ExclusionListFromXML(XElement root)
        {
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(root);
            BooleanIdentifierPair p = new BooleanIdentifierPair(Sym3Project);

            if (helper.Exists("PESensorId"))
            {
                p.Identifier = helper.GetLong("PESensorId");
                p.IsSelected = helper.GetInteger("Exclude") == 1;
                m_ExclusionNodeList.Add(p);
            }
        }

        /// <summary>
        /// Updates the parts visibility and color based on the component settings.
        /// </summary>
        public override void UpdatePartsVisibilityAndColor()
        {
            if (MComponent3D == null)
            {
                return;
            }
            // Only the hidden state is pushed here; a true ShowArrows leaves the arrows as the
            // component shows them.
            if (!m_showArrows)
            {
                MComponent3D.SetVisible("Arrows", m_showArrows);
            }
            // The base class then applies its own part settings after the arrows.
            base.UpdatePartsVisibilityAndColor();
        }

        /// <summary>
        /// Is this object a child of something else and hence not deletable.
        /// </summary>
        /// <returns>True if this component can be deleted. False otherwise.</returns>
        public override bool IsDeletable
        {
            get
            {
                if (MComponent3D == null)
                {
                    // Detached conveyors can always be deleted.
                    return true;
                }

                // Children of user-defined equipment are never deletable on their own.
                if (IsMyEquipmentChild)
                    return false;

                // A parent that is missing, or is not composed equipment, leaves the conveyor
                // deletable; only an IComposedEquipment parent blocks deletion.
                long parentId = MComponent3D.GetPropertyInt64("compositeParentId");
                IBaseEquipment parent = Sym3Project.Equipment.GetByIdentifier(parentId);
                return (parent as IComposedEquipment == null);
            }
        }
        #endregion
        #region IBaseObject Members
        public override IUndoableEdit MakeUndoableEdit(string propertyName, object propertyValue)
        {
            FENRATRA.Undo.UndoableEdit edit = new FENRATRA.Undo.UndoableEdit();
            // The three collections are snapshotted as XML text tagged with an edit type, so
            // ApplyUndoableChange can rebuild them. A value of the wrong type becomes null through
            // 'as' and yields an empty string.
            switch (propertyName)
            {
                case "Sections":
                    edit.EditType = UndoableEditType.Section;
                    edit.PropertyValue = SectionsToXML(propertyValue as ObservableCollection<ISorterSection>);
                    break;
                case "PESensorIds":
                    edit.EditType = UndoableEditType.PeSensor;
                    edit.PropertyValue = PESensorsToXML(propertyValue as Dictionary<long, double>);
                    break;
                case "ExclusionNodeList":
                    edit.EditType = UndoableEditType.ExclusionNode;
                    edit.PropertyValue = ExclusionNodeListToXML(propertyValue as ExclusionNodeList);
                    break;
                // The mode is turned into its display text before the base class records it.
                case "OperationMode":
                    propertyValue = OperationModeToString((string)propertyValue);
                    return base.MakeUndoableEdit(propertyName, propertyValue);
                default:
                    return base.MakeUndoableEdit(propertyName, propertyValue);
            }
            return edit;
        }

        /// <summary>
        /// Undo and redo both reload from the stored XML snapshot. Sensors, sections and
        /// exclusions are replaced.
        /// </summary>
        public override void ApplyUndoableChange(IUndoableChange change, string propertyName, UndoEditMode mode)
        {
            // Undo applies the Before snapshot, redo the After snapshot.
            var edit = (mode == UndoEditMode.Undo ? change.Before : change.After);
            object propValue = edit.PropertyValue;
            switch (edit.EditType)
            {
                case UndoableEditType.Section:
                    ToolXmlToObjectHelper sectionHelper = new ToolXmlToObjectHelper((string)propValue);
                    // The snapshot's root is the Sections element, and its Item children are
                    // loaded.
                    SectionsFromXML(sectionHelper.RootElement);
                    break;
                case UndoableEditType.PeSensor:
                    ToolXmlToObjectHelper helper = new ToolXmlToObjectHelper((string)propValue);
                    // Cleared first, because PESensorsFromXML only adds.
                    m_PESensors.Clear();
                    PESensorsFromXML(helper.RootElement);
                    break;
                case UndoableEditType.ExclusionNode:
                    XElement exclusionElements = new ToolXmlToObjectHelper((string)propValue).RootElement;
                    // A fresh list is needed, because ExclusionListFromXML appends.
                    m_ExclusionNodeList = new ExclusionNodeList();
                    if (exclusionElements != null)
                    {
                        var nlist = from c in exclusionElements.Elements() select c;
                        foreach (XElement element in nlist)
                        {
                            ExclusionListFromXML(element);
                        }
                    }
                    break;
                default:
                    // Every other property goes to the base class's undo handling.
                    base.ApplyUndoableChange(change, propertyName, mode);
                    break;
            }
        }
        #endregion

        #region Collection changed event handlers

        /// <summary>
        /// Reassigning the same list runs the Sections setter, which writes every section to the
        /// component and announces Sections and Length.
        /// </summary>
        private void Section_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Sections = m_SectionList;
        }

        private void SectionList_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Keeps section subscriptions matched to list membership: added sections are hooked
            // and removed ones unhooked, while Reset, Replace and Move change no subscriptions.
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    foreach (Section section in e.NewItems)
                    {
                        section.PropertyChanged += Section_PropertyChanged;
                    }
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    foreach (Section section in e.OldItems)
                    {
                        section.PropertyChanged -= Section_PropertyChanged;
                    }
                    break;
                default:
                    break;
            }
            
            // Every collection change ends by writing the whole list back through the Sections
            // setter.
            Sections = m_SectionList;
        }
        #endregion
    }
}
