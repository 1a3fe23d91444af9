/*
 * Models a shoe sorter, a line of slats carrying shoes, as project equipment. Its settings live on
 * an attached MComponent3D object, or in local m_ fields while no component is attached. Most
 * properties share one path: the getter reads the component or the field, and the setter
 * validates, converts distances from the current unit to metres, writes the component if there is
 * one, updates the field and raises a change notification. Connections, diverter lists and
 * per-slat colours travel as XML strings or indexed arrays. ToXmlString always writes the visual
 * and acceleration-time settings but writes the full geometry and kinematics only when detached,
 * and FromXmlString reads them back through CompareFromXmlString in that same case.
 */
namespace FENRATRA.Talnedor.Equipment
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Text;
    using System.Xml.Linq;
    using FENRATRA.Attributes;
    using FENRATRA.Talnedor;
    using FENRATRA.Talnedor.Attributes;
    using IBaseEquipment = FENRATRA.Talnedor.IBaseEquipment;
    using Resources = FENRATRA.Talnedor.Properties.Resources;

#pragma warning disable S101, CC0091, CC0008
    /// <summary>
    /// Shoe sorter class.
    /// </summary>
    [Sym3Equipment(MODULE_NAME, TYPE_NAME, DISPLAY_NAME, "Icon_Equipment_ShoeSorter")]
    [Sym3Toolbox]
    [SupportsUserProperties(DISPLAY_NAME, TYPE_NAME)]
    [Sym3Templatable]
    public class ShoeSorter : EquipmentBase, IShoeSorter
    {
        /// <summary>
        /// The module name for plugin.
        /// </summary>
        public const String MODULE_NAME = "ShoeSorter";

        /// <summary>
        /// The type name for plugin.
        /// </summary>
        public const String TYPE_NAME = "ShoeSorter";

        /// <summary>
        /// The display name for plugin.
        /// </summary>
        public const String DISPLAY_NAME = "Shoe Sorter";

        /// <summary>
        /// The Part Base.
        /// </summary>
        protected const String PART_BASE = "Base";

        /// <summary>
        /// The Part Trays.
        /// </summary>
        protected const String PART_TRAYS = "Slats";

        /// <summary>
        /// The Nano second to Second coverter
        /// </summary>
        private const double NANO_TO_SEC = 0.0000001;

        /// <summary>
        /// The Default Acceleration
        /// </summary>
        private const double DEFAULT_ACCELERATION = 3.33;

        /// <summary>
        /// The Default Deceleration
        /// </summary>
        private const double DEFAULT_DECELERATION = 3.33;

        /// <summary>
        /// List of nextConnection Destination ShoeDiverters.
        /// </summary>
        private List<IShoeDiverter> m_shoeDivertersList = new List<IShoeDiverter>();

        /// <summary>
        /// Store current speed.
        /// </summary>
        protected double m_currentSpeed;

        /// <summary>
        /// Store acceleration time.
        /// </summary>
        protected double m_accelerationTime;

        /// <summary>
        /// Store deceleration time.
        /// </summary>
        protected double m_decelerationTime;

        /// <summary>
        /// Store acceleration enabled.
        /// </summary>
        protected bool m_accelerationEnabled;

        /// <summary>
        /// Store pre position shoe
        /// </summary>
        protected bool m_prePositionShoe;

        /// <summary>
        /// Store connection destination distance.
        /// </summary>
        protected double m_connectionDestinationDistance;

        /// <summary>
        /// Store connection source distance.
        /// </summary>
        protected double m_connectionSourceDistance;

        /// <summary>
        /// Store speed.
        /// </summary>
        protected double m_speed;

        /// <summary>
        /// Store connection destination identifier.
        /// </summary>
        protected long m_connectionDestinationIdentifier;

        /// <summary>
        /// Store connection source identifier.
        /// </summary>
        protected long m_connectionSourceIdentifier;

        /// <summary>
        /// The Dictionary of sensor source IDs and distances.
        /// </summary>
        private Dictionary<long, double> m_PESensors = new Dictionary<long, double>();

        /// <summary>
        /// Store the Base color.
        /// </summary>
        protected IResourceColor m_baseColor = null;
        /// <summary>
        /// Shoe colour kept for the detached state. ShoesColor returns it only while MComponent3D
        /// is null; otherwise it reads the component's shoe colour array.
        /// </summary>
        protected IResourceColor m_shoesColor = null;
        /// <summary>
        /// Slat colour kept for the detached state, used the same way by SlatsColor in place of the
        /// component's slat colour array.
        /// </summary>
        protected IResourceColor m_slatsColor = null;

        /// <summary>
        /// Flag to enable endoder. 
        /// </summary>
        protected bool m_enableEndoder = false;

        /// <summary>
        /// Default and target speeds start at 1.6 and are held in metres, since the getters pass
        /// them through Sym3DistanceUnit.ConvertToCurrentUnit before returning them.
        /// </summary>
        protected double m_defaultSpeed = 1.6d;
        protected double m_targetSpeed = 1.6d;
        /// <summary>
        /// Detached value of UseAccelerationTime. Because it starts true, FromXmlString applies
        /// AccelerationTime and DecelerationTime from XML unless the same XML first sets
        /// UseAccelerationTime to false.
        /// </summary>
        private bool m_UseAccelerationTime = true;
        /// <summary>
        /// Detached visibility flags for the three parts. Visible combines them only when a
        /// component is attached, and ToXmlString writes each one only when it is false.
        /// </summary>
        protected bool m_baseVisible = true;
        protected bool m_shoesVisible = true;
        protected bool m_slatsVisible = true;
        /// <summary>
        /// Detached acceleration and deceleration rates in metres. Both start at 3.33, which lies
        /// inside the range the setters accept: above 0 and below 1000 after conversion to metres.
        /// </summary>
        protected double m_acceleration = DEFAULT_ACCELERATION;
        /// <summary>
        /// These sensor positions and dimensions are held in metres and returned through
        /// ConvertToCurrentUnit while detached. The divert angle and slat count are the only fields
        /// here that get no unit conversion.
        /// </summary>
        protected double m_chainStretchProxPos = 62d;
        protected double m_deceleration = DEFAULT_DECELERATION;
        /// <summary>
        /// Divert angle is stored exactly as entered. The setter accepts 0 or any value from 10 to
        /// 50 inclusive, so the default of 30 is within range.
        /// </summary>
        protected double m_divertAngle = 30;
        protected double m_height = 0.12d;
        protected double m_leftShoeConfirmProxPos = 61d;
        protected double m_leftShoeDetectProxPos = 2d;
        /// <summary>
        /// The default length of 11 is also the smallest length the Length setter accepts.
        /// </summary>
        protected double m_length = 11d;
        /// <summary>
        /// The pre-positioner position is the only position here that must be zero or negative, and
        /// the default of -2.921 meets that rule.
        /// </summary>
        protected double m_prePositionerPos = -2.921d;
        protected double m_prePositionerProxOffset = 0.1d;
        protected double m_rightShoeConfirmProxPos = 61d;
        protected double m_rightShoeDetectProxPos = 2d;
        protected double m_slatWidth = 0.127d;
        protected double m_width = 1.6d;
        protected double m_zeroShoeDetectProxPos = 1.0d;
        /// <summary>
        /// The default of 138 slats is the lower bound of the NumSlats setter's range of 138 to
        /// 10000.
        /// </summary>
        protected int m_numSlats = 138;

        /// <summary>
        /// Store the maximum distance travelled.
        /// </summary>
        protected UInt32 m_maxDistanceTravelled = UInt32.MaxValue;

        /// <summary>
        /// Internal set the acceleration.
        /// </summary>
        /// <param name="v">Double.</param>
        /// <returns>True.</returns>
        private bool InternalSetAcceleration(double v)
        {
            // With no component there is nothing to write, so the method returns false. The
            // Acceleration setter uses that false to skip its change notifications.
            if (MComponent3D == null)
            {
                return false;
            }

            // validate and fixer.
            if (v <= 0)
            {
                ThrowExceptionForUI("Acceleration must > 0");
            }

            // Rates at or above 1000 are written as exactly 1000. For example, 1200 is stored as
            // 1000.
            if (v >= 1000)
            {
                v = 1000;
            }

            // low level set.
            MComponent3D.SetPropertyDouble("acceleration", v);

            // True tells the caller that the component now holds the value, so notifications may
            // be raised.
            return true;
        }

        /// <summary>
        /// Internal set the deceleration.
        /// </summary>
        /// <param name="v">Double.</param>
        /// <returns>True.</returns>
        private bool InternalSetDeceleration(double v)
        {
            // As in InternalSetAcceleration, a detached sorter writes nothing and returns false,
            // and the Deceleration setter stays silent.
            if (MComponent3D == null)
            {
                return false;
            }

            // validate and fixer.
            if (v <= 0)
            {
                ThrowExceptionForUI("Deceleration must > 0");
            }

            // The same cap applies: a deceleration of 1500 is written as 1000.
            if (v >= 1000)
            {
                v = 1000;
            }

            // low level set.
            MComponent3D.SetPropertyDouble("deceleration", v);

            return true;
        }

        /// <summary>
        /// Internal set the acceleration time.
        /// </summary>
        /// <param name="v">Double.</param>
        /// <returns>True.</returns>
        private bool InternalSetAccelerationTime(double v)
        {
            // The time is written in seconds with no unit conversion and no check here. The
            // AccelerationTime setter has already required it to be above zero.
            if (MComponent3D == null)
            {
                return false;
            }

            // low level set.
            MComponent3D.SetPropertyDouble("accelerationInSeconds", v);

            return true;
        }

        /// <summary>
        /// Internal set the deceleration time.
        /// </summary>
        /// <param name="v">Double.</param>
        /// <returns>True.</returns>
        private bool InternalSetDecelerationTime(double v)
        {
            // Mirrors InternalSetAccelerationTime for the deceleration time. The false return
            // while detached again suppresses notifications.
            if (MComponent3D == null)
            {
                return false;
            }

            // low level set.
            MComponent3D.SetPropertyDouble("decelerationInSeconds", v);

            return true;
        }

        /// <summary>
        /// Check whether the target speed is valid.
        /// </summary>
        /// <returns></returns>
        private bool IsValidTargetSpeed()
        {
            // Zero counts as valid, so a target of 0 passes and any negative target fails.
            return (TargetSpeed >= 0.0d);
        }

        /// <summary>
        /// Initializes a new instance of the ShoeSorter class.
        /// </summary>
        /// <param name="project">The project.</param>
        public ShoeSorter(IBaseProject project)
            : base(project)
        {
            // Nothing to see here.
        }

        /// <summary>
        /// Initializes a new instance of the ShoeSorter class.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <param name="xml">The xml.</param>
        public ShoeSorter(IBaseProject project, string xml)
            : base(project, xml)
        {
            // Nothing to see here.
        }

        /// <summary>
        /// Initializes a new instance of the ShoeSorter class.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <param name="name">The name.</param>
        /// <param name="identifier">The ID.</param>
        public ShoeSorter(IBaseProject project, string name, long identifier)
            : base(project, name, identifier, 0)
        {
            // Nothing to see here.
        }

        /// <summary>
        /// Gets the name of the object type.
        /// </summary>
        public override string ModuleName
        {
            get { return MODULE_NAME; }
        }

        /// <summary>
        /// Gets the name of the object sub type.
        /// </summary>
        public override string TypeName
        {
            get
            {
                // Without a type definition the fixed TYPE_NAME is returned.
                if (TypeEquipment == null)
                {
                    return TYPE_NAME;
                }

                // A user-defined ITypeMyEquipment type reports its own Name, and any other type
                // reports its ComponentTypeName.
                return TypeEquipment is ITypeMyEquipment ? TypeEquipment.Name : TypeEquipment.ComponentTypeName;
            }
        }

        /// <summary>
        /// Gets the typename.
        /// </summary>
        public override string SubTypeName
        {
            get { return TYPE_NAME; }
        }

        /// <summary>
        /// Gets the display type.
        /// </summary>
        public override string DisplayTypeName
        {
            // Falls back to the fixed DISPLAY_NAME when no type is assigned; otherwise the type's
            // Name is shown.
            get { return (TypeEquipment == null) ? DISPLAY_NAME : TypeEquipment.Name; }
        }

        /// <summary>
        /// Gets the image 16.
        /// </summary>
        public override object Image16
        {
            get { return Resources.Equipment_ShoeSorter_16; }
        }

        /// <summary>
        /// Gets the image 32.
        /// </summary>
        public override object Image32
        {
            get { return Resources.Equipment_ShoeSorter_32; }
        }

        /// <summary>
        /// Gets or sets the upstream connection.
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [DisplayName("Connections/Source")]
        [Sym3Editor("Component3DEditor", new string[] { "Transport Interface" })]
        [Unmanaged("previousConnection")]
        [Sym3ExportImport(ExportImportFlag.None)]
        public IBaseEquipment ConnectionSource
        {
            get
            {
                // A detached sorter reports no source equipment. In that state
                // ConnectionSourceIdentifier is the only source link kept.
                if (MComponent3D == null)
                {
                    return null;
                }

                var connection = new Connection();

                // The component stores the upstream link as one XML-serialised Connection that
                // carries both an equipment identifier and a distance in metres.
                string previousConnectionXml = MComponent3D.GetPropertyObject("previousConnection");
                connection.FromXmlString(previousConnectionXml);

                // The identifier is looked up in the project's equipment collection, and whatever
                // GetByIdentifier returns is passed back unchanged.
                return Sym3Project.Equipment.GetByIdentifier(connection.Id);
            }

            set
            {
                if (MComponent3D != null)
                {
                    // The identifier and the distance share one stored object, so the setter
                    // rebuilds both: the identifier comes from value and the distance is re-read
                    // so it is kept.
                    var connection = new Connection();

                    if (value == null)
                    {
                        // Clearing the source writes identifier 0 while keeping the stored
                        // distance.
                        connection.Id = 0;
                    }
                    else
                    {
                        connection.Id = value.Identifier;
                    }

                    // ConnectionSourceDistance returns the current unit, so it is converted back
                    // to metres before storage. For example, a stored 2 m reads as 2 in a metre
                    // unit and is written as 2 again, unchanged.
                    connection.Distance = Sym3DistanceUnit.ConvertCurrentUnitToMetres(ConnectionSourceDistance);
                    MComponent3D.SetPropertyObject("previousConnection", connection);
                }

                // The notification is raised even when detached, although nothing was written in
                // that case.
                NotifyPropertyChanged("ConnectionSource");
            }
        }

        /// <summary>
        /// Gets or sets the ConnectionSource Identifier.
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [DisplayName("Connections/Source")]
        public long ConnectionSourceIdentifier
        {
            get
            {
                // A plain field with no link to the component's previousConnection. It is filled
                // from the ConnectionSource XML element and written back only by ToXmlString while
                // detached.
                return m_connectionSourceIdentifier;
            }

            set
            {
                m_connectionSourceIdentifier = value;
            }
        }

        /// <summary>
        /// Gets or sets the ConnectionSource distance.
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
                // low level get.
                if (MComponent3D == null)
                {
                    // Detached: the metre value kept in the field is converted to the current
                    // unit.
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_connectionSourceDistance);
                }

                var connection = new Connection();

                // Reads the same previousConnection object as the ConnectionSource getter, but
                // uses only its distance.
                string previousConnectionXml = MComponent3D.GetPropertyObject("previousConnection");
                connection.FromXmlString(previousConnectionXml);

                return Sym3DistanceUnit.ConvertToCurrentUnit(connection.Distance);
            }
            set
            {
                // validate and fixer.
                if (value < 0.0)
                {
                    // Negative distances are rejected here, checked in the current unit before
                    // conversion; 0 is allowed.
                    ThrowExceptionForUI("Connections/Source Distance must >= 0");
                }

                var connectionSourceDistance = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

                // low level set.
                if (MComponent3D != null)
                {
                    var connection = new Connection();

                    // Reading ConnectionSource keeps the existing source identifier, so changing
                    // only the distance does not disconnect the sorter.
                    if (ConnectionSource == null)
                    {
                        connection.Id = 0;
                    }
                    else
                    {
                        connection.Id = ConnectionSource.Identifier;
                    }

                    connection.Distance = connectionSourceDistance;
                    MComponent3D.SetPropertyObject("previousConnection", connection);
                }

                // The field is updated in both states and holds metres, so a later detached read
                // or an XML write sees the last value set.
                m_connectionSourceDistance = connectionSourceDistance;

                NotifyPropertyChanged("ConnectionSourceDistance");
            }
        }

        /// <summary>
        /// Gets or sets the downstream connection.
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
                // A detached sorter reports no destination, matching ConnectionSource.
                if (MComponent3D == null)
                {
                    return null;
                }

                var connection = new Connection();

                // The downstream link is a separate Connection stored under nextConnection, with
                // its own identifier and its own distance in metres.
                string nextConnectionXml = MComponent3D.GetPropertyObject("nextConnection");
                connection.FromXmlString(nextConnectionXml);

                return Sym3Project.Equipment.GetByIdentifier(connection.Id);
            }

            set
            {
                if (MComponent3D != null)
                {
                    // As for the source, both halves of the stored Connection are rewritten,
                    // taking the distance from ConnectionDestinationDistance so it is kept.
                    var connection = new Connection();

                    if (value == null)
                    {
                        connection.Id = 0;
                    }
                    else
                    {
                        connection.Id = value.Identifier;
                    }

                    // The distance is converted from the current unit back to metres, so repeated
                    // assignments of the destination do not change it.
                    connection.Distance = Sym3DistanceUnit.ConvertCurrentUnitToMetres(ConnectionDestinationDistance);
                    MComponent3D.SetPropertyObject("nextConnection", connection);
                }

                NotifyPropertyChanged("ConnectionDestination");
            }
        }

        /// <summary>
        /// Gets or sets the ConnectionDestination Identifier.
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [DisplayName("Connections/Destination")]
        public long ConnectionDestinationIdentifier
        {
            get
            {
                // Independent of nextConnection. It is loaded from XML and written to XML only in
                // the detached state.
                return m_connectionDestinationIdentifier;
            }

            set
            {
                m_connectionDestinationIdentifier = value;
            }
        }

        /// <summary>
        /// Gets or sets the ConnectionDestination distance.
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
                // low level get.
                if (MComponent3D == null)
                {
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_connectionDestinationDistance);
                }

                var connection = new Connection();

                // Only the distance half of the stored nextConnection is used here.
                string nextConnectionXml = MComponent3D.GetPropertyObject("nextConnection");
                connection.FromXmlString(nextConnectionXml);

                return Sym3DistanceUnit.ConvertToCurrentUnit(connection.Distance);
            }
            set
            {
                // validate and fixer.
                if (value < 0.0)
                {
                    // Negative destination distances are rejected, checked in the current unit
                    // before conversion.
                    ThrowExceptionForUI("Connections/Destination Distance must >= 0");
                }

                var connectionDestinationDistance = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

                // low level set.
                if (MComponent3D != null)
                {
                    var connection = new Connection();

                    // Keeps the current destination identifier, so setting only the distance
                    // leaves the connection in place.
                    if (ConnectionDestination == null)
                    {
                        connection.Id = 0;
                    }
                    else
                    {
                        connection.Id = ConnectionDestination.Identifier;
                    }

                    connection.Distance = connectionDestinationDistance;
                    MComponent3D.SetPropertyObject("nextConnection", connection);
                }

                // The metre value is kept in the field whether or not a component was written.
                m_connectionDestinationDistance = connectionDestinationDistance;

                NotifyPropertyChanged("ConnectionDestinationDistance");
            }
        }

        /// <summary>
        /// Gets or sets the collection of shoe diverters.
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [DisplayName("Shoe Diverters")]
        [Unmanaged("diverterList")]
        public List<IShoeDiverter> ShoeDiverters
        {
            get
            {
                // While attached, each read builds a fresh list. Changes to the returned list
                // reach the component only when the list is assigned back through the setter, as
                // AddShoeDiverter does.
                List<IShoeDiverter> shoeDivertersList = new List<IShoeDiverter>();

                // Low level get
                if (MComponent3D == null)
                {
                    // Detached: the backing list itself is returned, so callers change the stored
                    // state directly.
                    return m_shoeDivertersList;
                }

                // Each entry in the component collection is the XML string of one diverter, parsed
                // into a new ShoeDiverter.
                var collection = MComponent3D.GetPropertyCollection("diverterList", false);

                foreach (var shoediverter in collection)
                {
                    var raw = new ShoeDiverter();
                    raw.FromXmlString(shoediverter);

                    // Look for the exit equipment.
                    var exit = Sym3Project.Equipment.GetByIdentifier(raw.ExitId);
                    // A diverter whose exit identifier resolves to no equipment is left out of the
                    // result. For example, with three stored entries and one exit missing from the
                    // project, two diverters are returned.
                    if (exit != null)
                    {
                        raw.Exit = exit;

                        // The rule is optional: a diverter whose rule cannot be found is still
                        // returned, with its Rule left as parsed.
                        var rule = Sym3Project.Equipment.GetByIdentifier(raw.RuleId);
                        if (rule != null)
                        {
                            raw.Rule = rule;
                        }

                        shoeDivertersList.Add(raw);
                    }
                }

                return shoeDivertersList;
            }

            set
            {
                // The field is overwritten in both states, so it always holds the last list
                // assigned.
                m_shoeDivertersList = value;

                // Low level set.
                if (MComponent3D == null)
                {
                    // Detached: the field alone is updated and no notification is raised.
                    return;
                }

                // Each diverter is handed over as an object for the component to store. Value must
                // not be null here, because Enumerable.Cast throws ArgumentNullException on a null
                // source.
                MComponent3D.SetPropertyCollection("diverterList", value.Cast<object>(), false);

                NotifyPropertyChanged("ShoeDiverters");
            }
        }

        /// <summary>
        /// Adds a shoe diverter to the shoe diverters property collection.
        /// </summary>
        /// <param name="exit">The destination exit object.</param>
        /// <param name="distance">The distance along the transporter where the shoe diverter is activated.</param>
        /// <param name="divert">Defines whether the shoe diverts off.</param>
        /// <param name="proxOffset">An offset used to calculate when the shoe diverter begins moving.</param>
        public void AddShoeDiverter(IBaseEquipment exit, double distance, bool divert, double proxOffset)
        {
            // Read-modify-write: the current list is fetched, the new diverter appended, and the
            // whole list assigned back so the setter rewrites the component collection and
            // notifies.
            List<IShoeDiverter> shoeDiverters = ShoeDiverters;

            // Distance and ProxOffset are stored exactly as given, with no unit conversion or
            // range check.
            ShoeDiverter shoeDiverter = new ShoeDiverter();

            shoeDiverter.Exit = exit;
            shoeDiverter.Distance = distance;
            shoeDiverter.Divert = divert;
            shoeDiverter.ProxOffset = proxOffset;

            shoeDiverters.Add(shoeDiverter);

            ShoeDiverters = shoeDiverters;
        }

        #region Part Collection 

        #region Geometry

        /// <summary>
        /// Gets or sets the Length of the sorter.
        /// </summary>
        [Browsable(true)]
        [Category("Geometry")]
        [DisplayName("Total Length")]
        [Unmanaged("length")]
        [Sym3ExportImport]
        public double Length
        {
            get
            {
                if (MComponent3D == null)
                {
                    // Detached: the metre value from the field is converted to the current unit.
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_length);
                }

                return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("length"));
            }

            set
            {
                // The length is converted to metres before the check, so the bounds are always in
                // metres. For example, 10 m is rejected, while 11 m and 1000 m are accepted.
                var length = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

                // validate and fixer.
                if (length < 11 || length > 1000)
                {
                    ThrowExceptionForUI("Length must >= 11 metres and <= 1000 metres");
                }

                // low level set.
                if (MComponent3D != null)
                {
                    // The component receives metres, the same unit the getter converts back from.
                    MComponent3D.SetPropertyDouble("length", length);
                }

                m_length = length;

                NotifyPropertyChanged("Length");
            }
        }

        /// <summary>
        /// Gets or sets the Width of the sorter.
        /// </summary>
        [Browsable(true)]
        [Category("Geometry")]
        [DisplayName("Width")]
        [Unmanaged("width")]
        [Sym3ExportImport]
        public double Width
        {
            get
            {
                if (MComponent3D == null)
                {
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_width);
                }

                return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("width"));
            }

            set
            {
                // validate and fixer.
                if (value < 1)
                {
                    // The lower bound of 1 is compared with the value as entered, before it is
                    // converted to metres.
                    ThrowExceptionForUI("Width must >= 1");
                }

                var width = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

                // low level set.
                if (MComponent3D != null)
                {
                    // The width is stored in metres on the component and in the field.
                    MComponent3D.SetPropertyDouble("width", width);
                }

                m_width = width;

                NotifyPropertyChanged("Width");
            }
        }

        /// <summary>
        /// Gets or sets the Height of the base of the sorter.
        /// </summary>
        [Browsable(true)]
        [Category("Geometry")]
        [DisplayName("Height")]
        [Unmanaged("baseHeight")]
        [Sym3ExportImport]
        public double Height
        {
            get
            {
                if (MComponent3D == null)
                {
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_height);
                }

                return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("baseHeight"));
            }

            set
            {
                // validate and fixer.
                if (value < 0.1)
                {
                    // The minimum of 0.1 is checked against the entered value, before conversion.
                    ThrowExceptionForUI("Height must >= 0.1");
                }

                var height = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

                // low level set.
                if (MComponent3D != null)
                {
                    // The component property is named baseHeight, so this height is the height of
                    // the base part.
                    MComponent3D.SetPropertyDouble("baseHeight", height);
                }

                m_height = height;

                NotifyPropertyChanged("Height");
            }
        }

        /// <summary>
        /// Gets or sets the width of the slats of the sorter.
        /// </summary>
        [Browsable(true)]
        [Category("Geometry")]
        [DisplayName("Slat Width")]
        [Unmanaged("slatWidth")]
        [Sym3ExportImport]
        public double SlatWidth
        {
            get
            {
                if (MComponent3D == null)
                {
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_slatWidth);
                }

                return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("slatWidth"));
            }

            set
            {
                // validate and fixer.
                if (value < 0.01)
                {
                    // Slat widths below 0.01 are rejected, checked before the value is converted
                    // to metres.
                    ThrowExceptionForUI("Slat Width must >= 0.01");
                }

                var slatWidth = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

                // low level set.
                if (MComponent3D != null)
                {
                    // The slat width is stored in metres on the component and in the field.
                    MComponent3D.SetPropertyDouble("slatWidth", slatWidth);
                }

                m_slatWidth = slatWidth;

                NotifyPropertyChanged("SlatWidth");
            }
        }

        /// <summary>
        /// Gets or sets the numer of bars in the sorter.
        /// </summary>
        [Browsable(true)]
        [Category("Geometry")]
        [DisplayName("Number of Slats")]
        [Unmanaged("nmbrSlats")]
        [Sym3ExportImport]
        public int NumSlats
        {
            get
            {
                if (MComponent3D == null)
                {
                    // The slat count is a plain integer and gets no unit conversion.
                    return m_numSlats;
                }

                return MComponent3D.GetPropertyInteger("nmbrSlats");
            }

            set
            {
                // validate and fixer.
                if (value < 138 || value > 10000)
                {
                    // The range is inclusive. For example, 137 is rejected, while 138 and 10000
                    // are accepted.
                    ThrowExceptionForUI("Number of Slats must >= 138 and <= 10000");
                }

                // low level set.
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyInteger("nmbrSlats", value);
                }

                // NumSlats also sets how many per-slat tags SubscribeBoundProperty and
                // ReplaceEquipmentSpecificMarkup generate, and how long the colour array filled by
                // OnTagValueUpdate is.
                m_numSlats = value;

                NotifyPropertyChanged("NumSlats");
            }
        }

        #endregion

        #region Kinematics

        /// <summary>
        /// Gets or sets a flag whether distance travelled is calculated.
        /// </summary>
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("Enable Encoder")]
        [Description("The flag to enable calculation for distance Travel by the transporter.")]
        [Unmanaged("encoderEnabled")]
        [Sym3AlwaysRevert]
        [Sym3ExportImport]
        [DefaultValue(false)]
        [Sym3Watchable(true, Sym3WatchableType.Default)]
        public bool EnableEncoder
        {
            get
            {
                // low level get
                if (MComponent3D == null)
                {
                    // Detached: the flag kept in the field is returned.
                    return m_enableEndoder;
                }

                return MComponent3D.GetPropertyBoolean("encoderEnabled");
            }
            set
            {
                // low level set
                if (MComponent3D != null)
                {
                    // The flag is written as encoderEnabled on the component and kept in the field
                    // for the detached state.
                    MComponent3D.SetPropertyBoolean("encoderEnabled", value);
                }

                m_enableEndoder = value;

                NotifyPropertyChanged("EnableEncoder");
            }
        }

        /// <summary>
        /// Gets the distance travelled by the sorter.
        /// </summary>
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("Distance Travelled")]
        [Description("The distance travelled by the transporter measured in the currently defined system units.")]
        [Unmanaged("distanceTravelled")]
        [Sym3ExportImport]
        [Sym3Watchable(true, Sym3WatchableType.Default)]
        public UInt32 DistanceTravelled
        {
            get
            {
                // low level get
                if (MComponent3D == null)
                {
                    // A detached sorter reports 0. There is no setter, so the value only ever
                    // comes from the component.
                    return 0;
                }

                // Read as an unsigned 32-bit count from the component.
                return MComponent3D.GetPropertyUInt32("distanceTravelled");
            }
        }

        /// <summary>
        /// Gets or sets the maximum distance travelled.
        /// </summary>
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("Max Distance Travelled")]
        [Description("Max value for distance Travel by the transporter in the currently defined system units")]
        [Unmanaged("maxDistanceTravelled")]
        [Sym3ExportImport]
        [Sym3Watchable(true, Sym3WatchableType.Default)]
        public UInt32 MaxDistanceTravelled
        {
            get
            {
                // low level get
                if (MComponent3D == null)
                {
                    // Detached: starts at UInt32.MaxValue unless set or loaded from XML.
                    return m_maxDistanceTravelled;
                }

                return MComponent3D.GetPropertyUInt32("maxDistanceTravelled");
            }
            set
            {
                // low level set.
                if (MComponent3D != null)
                {
                    // The value is passed through unchanged; no range check applies to this
                    // unsigned count.
                    MComponent3D.SetPropertyUInt32("maxDistanceTravelled", value);
                }

                m_maxDistanceTravelled = value;

                NotifyPropertyChanged("MaxDistanceTravelled");
            }
        }

        /// <summary>
        /// Gets or sets the sorter speed.
        /// </summary>
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("Speed")]
        [Sym3ExportImport]
        [Unmanaged("speed")]
        [Sym3Watchable(true, Sym3WatchableType.Default)]
        [Sym3Bindable]
        public double Speed
        {
            get
            {
                if (MComponent3D == null)
                {
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_speed);
                }

                // The stored component speed is in metres.
                var speed = MComponent3D.GetPropertyDouble("speed");
                // The getter extrapolates only when acceleration is enabled and a ramp start time
                // is recorded. Otherwise the stored speed is returned as it is.
                if (AccelerationEnabled)
                {
                    var acceleratedStartTime = MComponent3D.GetPropertyInt64("accelerateTime");
                    // A start time of 0 means no ramp is recorded, so the stored speed is
                    // returned.
                    if (acceleratedStartTime != 0)
                    {
                        // Elapsed simulation time since the ramp started, scaled by NANO_TO_SEC.
                        // For example, a difference of 5,000,000 times 0.0000001 gives 0.5.
                        double delta = ((Sym3Project.SimulationTime) - acceleratedStartTime) * NANO_TO_SEC;
                        // TargetSpeed and Acceleration are in the current unit while speed is in
                        // metres, so they are converted to metres before use.
                        if (Sym3DistanceUnit.ConvertCurrentUnitToMetres(TargetSpeed) > speed)
                        {
                            // Ramping up. For example, a stored 1.0 with target 2.0, acceleration
                            // 3.33 and delta 0.1 reads as 1.0 + 0.333 = 1.333.
                            speed += (Sym3DistanceUnit.ConvertCurrentUnitToMetres(Acceleration) * delta);
                        }
                        else if (TargetSpeed >= 0)
                        {
                            // Ramping down when the target is at or below the stored speed and not
                            // negative. For example, a stored 1.6 with target 0, deceleration 3.33
                            // and delta 0.2 gives 1.6 - 0.666 = 0.934.
                            speed -= (Sym3DistanceUnit.ConvertCurrentUnitToMetres(Deceleration) * delta);
                        }
                    }
                }

                // The result, computed in metres, is converted to the current unit.
                return Sym3DistanceUnit.ConvertToCurrentUnit(speed);
            }

            set
            {
                // validate and fixer.
                if (value < 0.0)
                {
                    // Negative speeds are rejected in the current unit; 0 is accepted.
                    ThrowExceptionForUI("Speed must >= 0");
                }

                var speed = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

                // low level set
                if (MComponent3D != null)
                {
                    // Writes the component's stored speed, which is also the base from which the
                    // getter extrapolates a ramp.
                    MComponent3D.SetPropertyDouble("speed", speed);
                }

                m_speed = speed;

                NotifyPropertyChanged("Speed");
            }
        }

        /// <summary>
        /// Gets or sets the sorter default speed.
        /// </summary>
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("Default Speed")]
        [Sym3ExportImport]
        [Unmanaged("defaultSpeed")]
        [Sym3Bindable]
        public double DefaultSpeed
        {
            get
            {
                if (MComponent3D == null)
                {
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_defaultSpeed);
                }

                // Read in metres from the component and converted for display.
                return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("defaultSpeed"));
            }

            set
            {
                // Validate and fixer
                if (value < 0)
                {
                    // Negative default speeds are rejected; zero is allowed.
                    ThrowExceptionForUI("Default Speed must >= 0");
                }

                var defaultSpeed = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

                // Low level set
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("defaultSpeed", defaultSpeed);
                }

                m_defaultSpeed = defaultSpeed;

                NotifyPropertyChanged("DefaultSpeed");
                // Only one pair of ramp properties is announced: the rates when time mode is on,
                // the times when it is off.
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
        /// Gets or sets whether the transporter is running.
        /// </summary>
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("Running")]
        [Sym3Watchable(true, Sym3WatchableType.Default)]
        [Unmanaged("running")]
        [Description("0 - Stopped, 1 - Running.")]
        [Sym3ExportImport]
        [Sym3Bindable]
        [Sym3Overridable(true)]
        [DefaultValue(true)]
        public bool Running
        {
            get
            {
                if (MComponent3D == null)
                {
                    // Detached: always reports stopped, since no running state is kept locally.
                    return false;
                }

                return MComponent3D.GetPropertyBoolean("running");
            }

            set
            {
                // low level set
                if (MComponent3D != null)
                {
                    // Running, StartStopRequest and AccelerateStartStopRequest all read and write
                    // this one running value on the component.
                    MComponent3D.SetPropertyBoolean("running", value);
                }

                // Notify the property changes
                NotifyPropertyChanged("Running");
                // StartStopRequest and StartStopStatus derive from the same running value, so all
                // three are announced together.
                NotifyPropertyChanged("StartStopRequest");
                NotifyPropertyChanged("StartStopStatus");
            }
        }

        /// <summary>
        /// Acceleration start stop requext
        /// </summary>
        /// <value></value>
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("Start/Stop Request")]
        [Description("0 - Stop Request, 1 - Start Request.")]
        [Unmanaged("running")]
        [Sym3ExportImport]
        [Sym3Watchable(true, Sym3WatchableType.Default)]
        public bool AccelerateStartStopRequest
        {
            // Another name for StartStopRequest. The setter forwards the value and adds its own
            // notification to the three that StartStopRequest raises.
            get { return StartStopRequest; }
            set
            {
                StartStopRequest = value;
                NotifyPropertyChanged("AccelerateStartStopRequest");
            }
        }

        /// <summary>
        /// Acceleration start stop request
        /// </summary>
        /// <value></value>
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("StartStopRequest")]
        [Sym3Watchable(true, Sym3WatchableType.Default)]
        [Unmanaged("running")]
        [Description("0 - Stopped, 1 - Running.")]
        [Sym3ExportImport]
        public bool StartStopRequest
        {
            get
            {
                if (MComponent3D == null)
                {
                    return false;
                }

                // The same running value that Running reads, so both always agree.
                return MComponent3D.GetPropertyBoolean("running");
            }

            set
            {
                // low level set
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyBoolean("running", value);
                }

                // Notify the property changes
                NotifyPropertyChanged("Running");
                NotifyPropertyChanged("StartStopRequest");
                NotifyPropertyChanged("StartStopStatus");
            }
        }

        /// <summary>
        /// Acceleration start stop status
        /// </summary>
        /// <value></value>
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("StartStopStatus")]
        [Unmanaged("running")]
        [Sym3ExportImport]
        public string StartStopStatus
        {
            // Derived from Running, so a detached sorter shows "Stopped".
            get { return Running ? "Running" : "Stopped"; }
        }

        /// <summary>
        /// Gets or sets whether the acceleration feature is enabled.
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
                // low level get.
                if (MComponent3D == null)
                {
                    // Detached: the flag kept in the field is returned.
                    return m_accelerationEnabled;
                }

                return MComponent3D.GetPropertyBoolean("accelerationEnabled");
            }

            set
            {
                // low level set.
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyBoolean("accelerationEnabled", value);

                    // TargetSpeed is announced only when acceleration is switched on while a
                    // component is attached.
                    if (value)
                    {
                        NotifyPropertyChanged("TargetSpeed");
                    }
                }

                // The field follows the value in both states, so the flag is kept if the sorter
                // later detaches.
                m_accelerationEnabled = value;

                NotifyPropertyChanged("AccelerationEnabled");
            }
        }

        /// <summary>
        /// Gets or sets the normal acceleration of the transporter.
        /// </summary>
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("Acceleration Rate")]
        [Description("The start acceleration of the shoe sorter measured in the currently defined system units.")]
        [Unmanaged("acceleration")]
        [Sym3ExportImport]
        [Sym3Overridable(true)]
        [DefaultValue(DEFAULT_ACCELERATION)]
        public double Acceleration
        {
            get
            {
                // low level get.
                if (MComponent3D == null)
                {
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_acceleration);
                }

                // The rate is read in metres from the component and converted to the current unit.
                return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("acceleration"));
            }

            set
            {
                // validate and fixer.
                var acceleration = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
                // The rate is checked after conversion to metres: 0 is rejected and so is any
                // negative rate.
                if (acceleration <= 0)
                {
                    ThrowExceptionForUI("Acceleration must > 0");
                }

                // Rates of 1000 or more are rejected, so 999 passes and 1000 fails.
                if (acceleration >= 1000)
                {
                    ThrowExceptionForUI("Acceleration must < 1000");
                }

                // The field is updated before the component write, so a detached sorter keeps the
                // rate even though nothing else happens.
                m_acceleration = acceleration;

                // low level set.
                if (InternalSetAcceleration(acceleration))
                {
                    // Notifications are raised only when InternalSetAcceleration reports a
                    // component write. AccelerationTime is announced too, since both describe the
                    // same ramp.
                    NotifyPropertyChanged("Acceleration");
                    NotifyPropertyChanged("AccelerationTime");
                }
            }
        }

        /// <summary>
        /// Use acceleration time rather than acceleration rate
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
                    return m_UseAccelerationTime;
                }
                else
                {
                    // Stored on the component as useAccelerationInTimeMode. This is the name
                    // ToXmlString also writes, as UseAccelerationInTimeMode.
                    return MComponent3D.GetPropertyBoolean("useAccelerationInTimeMode");
                }
            }
            set
            {
                if (MComponent3D != null)
                {
                    // Written to the component when attached. The field is updated in both states.
                    MComponent3D.SetPropertyBoolean("useAccelerationInTimeMode", value);
                }
                m_UseAccelerationTime = value;
                NotifyPropertyChanged("UseAccelerationTime");
            }
        }

        /// <summary>
        /// Gets or sets the acceleration time of the transporter.
        /// </summary>
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("Acceleration Time")]
        [Description("The acceleration time of the shoe sorter measured in seconds.")]
        [Sym3ExportImport]
        [Sym3Overridable(true)]
        public double AccelerationTime
        {
            get
            {
                // low level get.
                if (MComponent3D == null)
                {
                    // Detached: the seconds value from the field, with no unit conversion.
                    return m_accelerationTime;
                }

                return MComponent3D.GetPropertyDouble("accelerationInSeconds");
            }

            set
            {
                // validate and fixer.
                if (value <= 0)
                {
                    // Only positive times are accepted; 0 and negatives are rejected.
                    ThrowExceptionForUI("Acceleration Time must > 0");
                }

                // The field is set before the component write, so it holds the time even when
                // detached.
                m_accelerationTime = value;

                // low level set.
                if (InternalSetAccelerationTime(m_accelerationTime))
                {
                    // Raised only when a component was written. Acceleration is announced as well
                    // as AccelerationTime.
                    NotifyPropertyChanged("AccelerationTime");
                    NotifyPropertyChanged("Acceleration");
                }
            }
        }

        /// <summary>
        /// Gets or sets the normal deceleration of the transporter.
        /// </summary>
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("Deceleration Rate")]
        [Description("The stop deceleration of the shoe sorter measured in the currently defined system units.")]
        [Unmanaged("deceleration")]
        [Sym3ExportImport]
        [Sym3Overridable(true)]
        [DefaultValue(DEFAULT_DECELERATION)]
        public double Deceleration
        {
            get
            {
                // low level get.
                if (MComponent3D == null)
                {
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_deceleration);
                }

                // The rate is read in metres from the component and converted for display.
                return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("deceleration"));
            }

            set
            {
                // validate and fixer.
                var deceleration = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
                // Like the acceleration check, the deceleration is validated in metres; zero or
                // negative values are rejected.
                if (deceleration <= 0)
                {
                    ThrowExceptionForUI("Deceleration must > 0");
                }

                // Decelerations of 1000 or more in metres are rejected.
                if (deceleration >= 1000)
                {
                    ThrowExceptionForUI("Deceleration must < 1000");
                }

                // Kept in metres in the field, whether or not a component is attached.
                m_deceleration = deceleration;

                // low level set.
                if (InternalSetDeceleration(deceleration))
                {
                    // Notified only when InternalSetDeceleration wrote a component, along with
                    // DecelerationTime.
                    NotifyPropertyChanged("Deceleration");
                    NotifyPropertyChanged("DecelerationTime");
                }
            }
        }

        /// <summary>
        /// Gets or sets the deceleration time of the transporter.
        /// </summary>
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("Deceleration Time")]
        [Description("The deceleration time of the shoe sorter measured in seconds.")]
        [Sym3ExportImport]
        [Sym3Overridable(true)]
        public double DecelerationTime
        {
            get
            {
                // low level get.
                if (MComponent3D == null)
                {
                    // Detached: the seconds value from the field is returned unconverted.
                    return m_decelerationTime;
                }

                return MComponent3D.GetPropertyDouble("decelerationInSeconds");
            }

            set
            {
                // validate and fixer.
                if (value <= 0)
                {
                    // Deceleration times of 0 or less are rejected.
                    ThrowExceptionForUI("Deceleration Time must > 0");
                }
                // The field always takes the value, so it is kept when detached.
                m_decelerationTime = value;
                // low level set.
                if (InternalSetDecelerationTime(value))
                {
                    // Only raised after a successful component write.
                    NotifyPropertyChanged("DecelerationTime");
                    NotifyPropertyChanged("Deceleration");
                }
            }
        }

        /// <summary>
        /// Gets or sets the target speed of the transporter.
        /// </summary>
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("Target Speed")]
        [Unmanaged("targetSpeed")]
        [Description("The speed desired by the acceleration or deceleration.")]
        [Sym3ExportImport]
        [Sym3Bindable]
        [Sym3Overridable(true)]
        public double TargetSpeed
        {
            get
            {
                if (MComponent3D == null)
                {
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_targetSpeed);
                }

                var targetSpeed = MComponent3D.GetPropertyDouble("targetSpeed");

                // Reading while attached also refreshes m_targetSpeed from the component, in
                // metres. The setter's early return compares against that field.
                m_targetSpeed = targetSpeed;

                return Sym3DistanceUnit.ConvertToCurrentUnit(targetSpeed);
            }

            set
            {
                // Assigning the value already held in m_targetSpeed returns without writing or
                // notifying anything.
                if (value == m_targetSpeed)
                {
                    return;
                }

                var targetSpeed = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
                // Only an upper bound is checked here: 1000 m is rejected and 999 m accepted.
                // IsValidTargetSpeed separately treats negative targets as invalid.
                if (targetSpeed >= 1000)
                {
                    ThrowExceptionForUI("Target Speed must < 1000");
                }

                // low level set.
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("targetSpeed", targetSpeed);
                }

                m_targetSpeed = targetSpeed;

                NotifyPropertyChanged("TargetSpeed");
                // As in DefaultSpeed, either the time pair or the rate pair is announced,
                // depending on the current mode.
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

        #endregion

        #region Positions/Distances

        /// <summary>
        /// Gets or sets the Shoe Diverter Angle
        /// </summary>
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("Divert Angle")]
        [Unmanaged("divertAngle")]
        [Sym3ExportImport]
        public double DivertAngle
        {
            get
            {
                if (MComponent3D == null)
                {
                    return m_divertAngle;
                }

                // The angle is read from the component without unit conversion.
                return MComponent3D.GetPropertyDouble("divertAngle");
            }

            set
            {
                // validate and fixer.
                if ((value < 10 && value != 0) || value > 50)
                {
                    // Accepted angles are 0 and 10 through 50. For example, 5 and 55 are rejected,
                    // while 0, 10 and 50 pass.
                    ThrowExceptionForUI("Divert Angle must be 0 or >= 10 and <= 50");
                }

                // low level set.
                if (MComponent3D != null)
                {
                    // Stored exactly as entered, with no unit conversion.
                    MComponent3D.SetPropertyDouble("divertAngle", value);
                }

                m_divertAngle = value;

                NotifyPropertyChanged("DivertAngle");
            }
        }

        /// <summary>
        /// Gets the pre-positioner position.
        /// </summary>
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("Pre-Positioner Position")]
        [Unmanaged("prePositionerPos")]
        [Sym3ExportImport]
        public double PrePositionerPos
        {
            get
            {
                if (MComponent3D == null)
                {
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_prePositionerPos);
                }

                // Read in metres from the component and converted to the current unit.
                return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("prePositionerPos"));
            }

            set
            {
                // validate and fixer.
                if (value > 0)
                {
                    // Positive positions are rejected and 0 is allowed, checked before conversion.
                    ThrowExceptionForUI("Pre-Positioner Position must <= 0");
                }

                var position = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

                // low level set.
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("prePositionerPos", position);
                }

                m_prePositionerPos = position;

                NotifyPropertyChanged("PrePositionerPos");
            }
        }

        /// <summary>
        /// Gets or sets whether the shoe should be PrePositioned when it is created.
        /// </summary>
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("Pre-Position Shoe")]
        [Unmanaged("prePositionShoe")]
        [Sym3Bindable]
        public bool PrePositionShoe
        {
            get
            {
                if (MComponent3D == null)
                {
                    // Detached: the flag from the field is returned.
                    return m_prePositionShoe;
                }

                return MComponent3D.GetPropertyBoolean("prePositionShoe");
            }

            set
            {
                // low level set.
                if (MComponent3D != null)
                {
                    // Written to the component when attached and kept in the field in both states.
                    MComponent3D.SetPropertyBoolean("prePositionShoe", value);
                }

                m_prePositionShoe = value;

                NotifyPropertyChanged("PrePositionShoe");
            }
        }

        /// <summary>
        /// Gets or sets the pre-positioner proximity offset.
        /// </summary>
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("Pre-Positioner Prox Offset")]
        [Unmanaged("prePositionerProxOffset")]
        [Sym3ExportImport]
        public double PrePositionerProxOffset
        {
            get
            {
                // low level get.
                if (MComponent3D == null)
                {
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_prePositionerProxOffset);
                }

                return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("prePositionerProxOffset"));
            }

            set
            {
                // validate and fixer.
                if (value < 0.0)
                {
                    // Negative offsets are rejected; 0 is allowed.
                    ThrowExceptionForUI("Pre-Positioner Prox Offset must >= 0");
                }

                // Converted to metres before it is stored.
                var proxOffset = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

                // low level set.
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("prePositionerProxOffset", proxOffset);
                }

                m_prePositionerProxOffset = proxOffset;

                NotifyPropertyChanged("PrePositionerProxOffset");
            }
        }

        /// <summary>
        /// Gets the PrePositioner prox status.
        /// </summary>
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("PrePositionerProxStatus")]
        [Unmanaged("prePositionerProxStatus")]
        [Sym3AlwaysRevert]
        public bool PrePositionerProxStatus
        {
            get
            {
                if (MComponent3D == null)
                {
                    // The prox status values are read-only and come only from the component. A
                    // detached sorter reports false.
                    return false;
                }

                // Updated by the component; no setter here can change it.
                return MComponent3D.GetPropertyBoolean("prePositionerProxStatus");
            }
        }

        /// <summary>
        /// Gets or sets the Shoe Zero Shoe Detector Position.
        /// </summary>
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("Zero Shoe Detect Prox Position")]
        [Unmanaged("zeroShoeDetectProxPos")]
        [Sym3ExportImport]
        public double ZeroShoeDetectProxPos
        {
            get
            {
                // low level get.
                if (MComponent3D == null)
                {
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_zeroShoeDetectProxPos);
                }

                // Read in metres and converted to the current unit.
                return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("zeroShoeDetectProxPos"));
            }

            set
            {
                // validate and fixer.
                if (value < 0.0)
                {
                    // Negative positions are rejected before conversion.
                    ThrowExceptionForUI("Zero Shoe Detect Prox Position must >= 0");
                }

                // Stored in metres on the component and in the field.
                var position = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

                // low level set.
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("zeroShoeDetectProxPos", position);
                }

                m_zeroShoeDetectProxPos = position;

                NotifyPropertyChanged("ZeroShoeDetectProxPos");
            }
        }

        /// <summary>
        /// Gets the ZeroShoeDetectProxStatus.
        /// </summary>
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("ZeroShoeDetectProxStatus")]
        [Unmanaged("zeroShoeDetectProxStatus")]
        [Sym3AlwaysRevert]
        public bool ZeroShoeDetectProxStatus
        {
            get
            {
                if (MComponent3D == null)
                {
                    // Read-only status that a detached sorter reports as false.
                    return false;
                }

                return MComponent3D.GetPropertyBoolean("zeroShoeDetectProxStatus");
            }
        }

        /// <summary>
        /// Gets or sets the Shoe Left Shoe Detector Position.
        /// </summary>
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("Left Shoe Detect Prox Position")]
        [Unmanaged("leftShoeDetectProxPos")]
        [Sym3ExportImport]
        public double LeftShoeDetectProxPos
        {
            get
            {
                // low level get.
                if (MComponent3D == null)
                {
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_leftShoeDetectProxPos);
                }

                // Read in metres and converted to the current unit.
                return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("leftShoeDetectProxPos"));
            }

            set
            {
                // validate and fixer.
                if (value < 0.0)
                {
                    // Negative positions are rejected; 0 is accepted.
                    ThrowExceptionForUI("Left Shoe Detect Prox Position must >= 0");
                }

                // Converted to metres before it is written.
                var position = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

                // low level set.
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("leftShoeDetectProxPos", position);
                }

                m_leftShoeDetectProxPos = position;

                NotifyPropertyChanged("LeftShoeDetectProxPos");
            }
        }

        /// <summary>
        /// Gets the LeftShoeDetectProxStatus.
        /// </summary>
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("LeftShoeDetectProxStatus")]
        [Unmanaged("leftShoeDetectProxStatus")]
        [Sym3AlwaysRevert]
        public bool LeftShoeDetectProxStatus
        {
            get
            {
                if (MComponent3D == null)
                {
                    // Read-only detector state; false when no component is attached.
                    return false;
                }

                return MComponent3D.GetPropertyBoolean("leftShoeDetectProxStatus");
            }
        }

        /// <summary>
        /// Gets or sets the Shoe Right Shoe Detector Position.
        /// </summary>
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("Right Shoe Detect Prox Position")]
        [Unmanaged("rightShoeDetectProxPos")]
        [Sym3ExportImport]
        public double RightShoeDetectProxPos
        {
            get
            {
                // low level get.
                if (MComponent3D == null)
                {
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_rightShoeDetectProxPos);
                }

                // Read in metres and converted to the current unit.
                return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("rightShoeDetectProxPos"));
            }

            set
            {
                // validate and fixer.
                if (value < 0.0)
                {
                    // Negative positions are rejected; 0 is accepted.
                    ThrowExceptionForUI("Right Shoe Detect Prox Position must >= 0");
                }

                // Converted to metres before it is written.
                var position = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

                // low level set.
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("rightShoeDetectProxPos", position);
                }

                m_rightShoeDetectProxPos = position;

                NotifyPropertyChanged("RightShoeDetectProxPos");
            }
        }

        /// <summary>
        /// Gets the RightShoeDetectProxStatus.
        /// </summary>
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("RightShoeDetectProxStatus")]
        [Unmanaged("rightShoeDetectProxStatus")]
        [Sym3AlwaysRevert]
        public bool RightShoeDetectProxStatus
        {
            get
            {
                if (MComponent3D == null)
                {
                    // Read-only detector state; false when detached.
                    return false;
                }

                return MComponent3D.GetPropertyBoolean("rightShoeDetectProxStatus");
            }
        }

        /// <summary>
        /// Gets or sets the Shoe Left Shoe Confirm Position.
        /// </summary>
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("Left Shoe Confirm Prox Position")]
        [Unmanaged("leftShoeConfirmProxPos")]
        [Sym3ExportImport]
        public double LeftShoeConfirmProxPos
        {
            get
            {
                // low level get.
                if (MComponent3D == null)
                {
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_leftShoeConfirmProxPos);
                }

                // Read in metres and converted to the current unit.
                return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("leftShoeConfirmProxPos"));
            }

            set
            {
                // validate and fixer.
                if (value < 0.0)
                {
                    // Negative positions are rejected before conversion.
                    ThrowExceptionForUI("Left Shoe Confirm Prox Position must >= 0");
                }

                // Kept in metres, matching what the getter converts back from.
                var position = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

                // low level set.
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("leftShoeConfirmProxPos", position);
                }

                m_leftShoeConfirmProxPos = position;

                NotifyPropertyChanged("LeftShoeConfirmProxPos");
            }
        }

        /// <summary>
        /// Gets the LeftShoeConfirmProxStatus.
        /// </summary>
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("LeftShoeConfirmProxStatus")]
        [Unmanaged("leftShoeConfirmProxStatus")]
        [Sym3AlwaysRevert]
        public bool LeftShoeConfirmProxStatus
        {
            get
            {
                if (MComponent3D == null)
                {
                    // Read-only confirm state; false when detached.
                    return false;
                }

                return MComponent3D.GetPropertyBoolean("leftShoeConfirmProxStatus");
            }
        }

        /// <summary>
        /// Gets or sets the Shoe Right Shoe Confirm Position.
        /// </summary>
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("Right Shoe Confirm Prox Position")]
        [Unmanaged("rightShoeConfirmProxPos")]
        [Sym3ExportImport]
        public double RightShoeConfirmProxPos
        {
            get
            {
                // low level get.
                if (MComponent3D == null)
                {
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_rightShoeConfirmProxPos);
                }

                // Read in metres and converted to the current unit.
                return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("rightShoeConfirmProxPos"));
            }

            set
            {
                // validate and fixer.
                if (value < 0.0)
                {
                    // Negative positions are rejected before conversion.
                    ThrowExceptionForUI("Right Shoe Confirm Prox Position must >= 0");
                }

                // Kept in metres in both the component and the field.
                var position = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

                // low level set.
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("rightShoeConfirmProxPos", position);
                }

                m_rightShoeConfirmProxPos = position;

                NotifyPropertyChanged("RightShoeConfirmProxPos");
            }
        }

        /// <summary>
        /// Gets the RightShoeConfirmProxStatus.
        /// </summary>
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("RightShoeConfirmProxStatus")]
        [Unmanaged("rightShoeConfirmProxStatus")]
        [Sym3AlwaysRevert]
        public bool RightShoeConfirmProxStatus
        {
            get
            {
                if (MComponent3D == null)
                {
                    // Read-only confirm state; false when detached.
                    return false;
                }

                return MComponent3D.GetPropertyBoolean("rightShoeConfirmProxStatus");
            }
        }

        /// <summary>
        /// Gets or sets the chain stretch proximity position.
        /// </summary>
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("Chain Stretch Prox Position")]
        [Unmanaged("chainStretchProxPos")]
        [Sym3ExportImport]
        public double ChainStretchProxPos
        {
            get
            {
                // low level get.
                if (MComponent3D == null)
                {
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_chainStretchProxPos);
                }

                // Read in metres and converted to the current unit.
                return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("chainStretchProxPos"));
            }

            set
            {
                // validate and fixer.
                if (value < 0.0)
                {
                    // Negative positions are rejected; 0 is allowed.
                    ThrowExceptionForUI("Chain Stretch Prox Position must >= 0");
                }

                // Converted to metres for both stores.
                var position = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

                // low level set.
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("chainStretchProxPos", position);
                }

                m_chainStretchProxPos = position;

                NotifyPropertyChanged("ChainStretchProxPos");
            }
        }

        /// <summary>
        /// Gets the ChainStretchProxStatus.
        /// </summary>
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("ChainStretchProxStatus")]
        [Unmanaged("chainStretchProxStatus")]
        [Sym3AlwaysRevert]
        public bool ChainStretchProxStatus
        {
            get
            {
                if (MComponent3D == null)
                {
                    // Read-only status; false when detached.
                    return false;
                }

                return MComponent3D.GetPropertyBoolean("chainStretchProxStatus");
            }
        }

        /// <summary>
        /// ShoeDetectPE .
        /// </summary>
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("ShoeDetectPE")]
        [Unmanaged("shoeDetectPE")]
        [Sym3AlwaysRevert]
        public bool ShoeDetectPE
        {
            get
            {
                if (MComponent3D == null)
                {
                    // Read-only sensor state with no setter; false when detached.
                    return false;
                }

                return MComponent3D.GetPropertyBoolean("shoeDetectPE");
            }
        }
        #endregion

        /// <summary>
        /// Gets or sets the operation mode.
        /// </summary>
        [Browsable(false)]
        public override string OperationMode
        {
            get
            {
                // Passes through to the base. The override exists so it can carry
                // Browsable(false), which hides it from the property grid.
                return base.OperationMode;
            }

            set
            {
                base.OperationMode = value;
            }
        }
        #endregion

        /// <summary>
        /// Gets or sets the Base Part Color of the object.
        /// </summary>
        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Base Color")]
        [Sym3Bindable]
        [VisualItemState("visualPartBaseColourResourceId")]
        public IResourceColor BaseColor
        {
            get
            {
                if (MComponent3D == null)
                {
                    return m_baseColor;
                }
                else
                {
                    // The base colour is a single resource id property on the component, unlike
                    // the slat and shoe colours, which are arrays.
                    return GetColor("visualPartBaseColourResourceId");
                }
            }
            set
            {
                // The field is updated in both states, so the colour is kept when detached.
                m_baseColor = value;

                if (MComponent3D == null)
                {
                    return;
                }

                // Notified only when SetColor reports that the component accepted the colour.
                if (SetColor("visualPartBaseColourResourceId", value))
                {
                    NotifyPropertyChanged("BaseColor");
                }
            }
        }

        /// <summary>
        /// Gets or sets the Slats Part Color of the object.
        /// </summary>
        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Slats Color")]
        [Sym3Bindable]
        public IResourceColor SlatsColor
        {
            get
            {
                if (MComponent3D == null)
                {
                    return m_slatsColor;
                }

                // Returns one colour taken from the per-slat colour array by GetColorFromArray.
                return GetColorFromArray("visualPartSlatColourResourceIds");
            }

            set
            {
                m_slatsColor = value;

                if (MComponent3D == null)
                {
                    return;
                }

                // SetColorToArray applies the colour to the slat array. The notification follows
                // only on success.
                if (SetColorToArray("visualPartSlatColourResourceIds", value))
                {
                    NotifyPropertyChanged("SlatsColor");
                }
            }
        }

        /// <summary>
        /// Gets or sets the Slats Part Colors of the object.
        /// </summary>
        [Browsable(false)]
        [Category("Visual")]
        [DisplayName("Slat Colors")]
        [VisualItemState("visualPartSlatColourResourceIds")]
        public IResourceColor[] SlatsColors
        {
            // Returns the colour of every slat from the same array that SlatsColor summarises.
            get => GetColorsFromArray("visualPartSlatColourResourceIds").ToArray();
            // Assignment is reported as an error. Per-slat colours are written through
            // OnTagValueUpdate instead.
            set => ThrowExceptionForUI("Unexpected setting of slat colors");
        }

        /// <summary>
        /// Gets or sets the Shoes Part Color of the object.
        /// </summary>
        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Shoes Color")]
        [Sym3Bindable]
        public IResourceColor ShoesColor
        {
            get
            {
                if (MComponent3D == null)
                {
                    return m_shoesColor;
                }

                // One colour is read from the shoe colour array.
                return GetColorFromArray("visualPartShoeColourResourceIds");
            }

            set
            {
                m_shoesColor = value;

                if (MComponent3D == null)
                {
                    return;
                }

                // The colour is applied across the shoe array, and the notification is raised only
                // if that succeeded.
                if (SetColorToArray("visualPartShoeColourResourceIds", value))
                {
                    NotifyPropertyChanged("ShoesColor");
                }
            }
        }

        /// <summary>
        /// Gets or sets the primary Color of the object.
        /// </summary>
        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Color")]
        [VisualItemState("visualPartColourResourceId")]
        public override IResourceColor Color
        {
            get
            {
                // The == operator on interface types compares references, so a colour is returned
                // only when all three parts hold the same colour object. Mixed colours give null.
                if ((BaseColor == SlatsColor) && (SlatsColor == ShoesColor))
                {
                    return BaseColor;
                }

                return null;
            }

            set
            {
                // The parts are updated only when the overall colour id was written. The Color
                // notification is raised either way.
                if (SetColor("visualPartColourResourceId", value))
                {
                    // Each part setter writes its own component property and raises its own
                    // notification.
                    BaseColor = value;
                    ShoesColor = value;
                    SlatsColor = value;
                }

                NotifyPropertyChanged("Color");
            }
        }

        /// <summary>
        /// Gets or sets the Base Visibility of the object.
        /// </summary>
        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Base Visible")]
        [Sym3ExportImport]
        [Sym3Bindable]
        [VisualItemState("visualPartBaseVisible")]
        public bool BaseVisible
        {
            get
            {
                if (MComponent3D == null)
                {
                    return m_baseVisible;
                }
                else
                {
                    // Read from the component's single base visibility flag.
                    return MComponent3D.GetPropertyBoolean("visualPartBaseVisible");
                }
            }
            set
            {
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyBoolean("visualPartBaseVisible", value);
                }

                m_baseVisible = value;

                NotifyPropertyChanged("BaseVisible");
            }
        }

        /// <summary>
        /// Gets or sets the Slats Visibility of the object.
        /// </summary>
        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Slats Visible")]
        [Sym3ExportImport]
        [Sym3Bindable]
        public bool SlatsVisible
        {
            get
            {
                if (MComponent3D == null)
                {
                    return m_slatsVisible;
                }

                // The per-slat visibility array is reduced to one boolean by the component helper.
                return MComponent3D.GetPropertyBoolArrayAsBool("visualPartSlatVisibilities");
            }
            set
            {
                if (MComponent3D != null)
                {
                    // One boolean is applied across the whole slat visibility array.
                    MComponent3D.SetPropertyBoolArrayAsBool("visualPartSlatVisibilities", value);
                }

                m_slatsVisible = value;

                NotifyPropertyChanged("SlatsVisible");
            }
        }

        /// <summary>
        /// Gets or sets the Shoes Visibility of the object.
        /// </summary>
        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Shoes Visible")]
        [Sym3ExportImport]
        [Sym3Bindable]
        public bool ShoesVisible
        {
            get
            {
                if (MComponent3D == null)
                {
                    return m_shoesVisible;
                }

                // The shoe visibility array is reduced to one boolean.
                return MComponent3D.GetPropertyBoolArrayAsBool("visualPartShoeVisibilities");
            }
            set
            {
                if (MComponent3D != null)
                {
                    // Applies the value to every entry in the shoe visibility array.
                    MComponent3D.SetPropertyBoolArrayAsBool("visualPartShoeVisibilities", value);
                }

                m_shoesVisible = value;

                NotifyPropertyChanged("ShoesVisible");
            }
        }

        /// <summary>
        /// Gets or sets the Visibility of the Equipment.
        /// </summary>
        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Visible")]
        [VisualItemState("visualPartVisible")]
        public override bool Visible
        {
            // A detached sorter reports visible whatever its part fields hold. When attached, all
            // three parts must be visible.
            get { return MComponent3D == null || (BaseVisible && ShoesVisible && SlatsVisible); }

            set
            {
                if (MComponent3D != null)
                {
                    // The parts are set first, then the overall flag. When detached, only the
                    // notification runs.
                    BaseVisible = value;
                    ShoesVisible = value;
                    SlatsVisible = value;

                    MComponent3D.SetPropertyBoolean("visualPartVisible", value);
                }

                NotifyPropertyChanged("Visible");
            }
        }

        /// <summary>
        /// Gets the PESensorIds.
        /// </summary>
        [Browsable(true)]
        public Dictionary<long, double> PESensorIds
        {
            get
            {
                // Returns the live dictionary of sensor identifiers and distances. Changes made by
                // callers appear in ToXmlString while detached, and are discarded when
                // CompareFromXmlString loads a PESensors list.
                return this.m_PESensors;
            }
        }

        /// <summary>
        /// Starts the Shoe Sorter.
        /// </summary>
        [ComponentAction("Start", Sym3SuiteProduct.Talnedor)]
        public void ActionStart()
        {
            // Precondition(s):
            if (MComponent3D == null)
                return;

            // The base hook runs before the component receives the action; nothing happens when
            // detached.
            base.ActionExecutionBefore("ActionStart", "Start");
            MComponent3D.PerformComponentAction("Start");
        }

        /// <summary>
        /// Stops the Shoe Sorter.
        /// </summary>
        [ComponentAction("Stop", Sym3SuiteProduct.Talnedor)]
        public void ActionStop()
        {
            // Precondition(s):
            if (MComponent3D == null)
                return;

            // As with ActionStart, the base hook runs first, then the component is told to stop.
            base.ActionExecutionBefore("ActionStop", "Stop");

            MComponent3D.PerformComponentAction("Stop");
        }

        /// <summary>
        /// The subscribe bound property.
        /// </summary>
        /// <param name="caller">
        /// The caller.
        /// </param>
        /// <param name="property">
        /// The property.
        /// </param>
        protected override void SubscribeBoundProperty(object caller, IBoundProperty property)
        {
            // do the Normal subscribe.
            if (property.BindingType == BindingType.OneWay)
            {
                // Text variables are resolved before the %index% check, so the token test sees the
                // expanded tag.
                var tag = TextVariables.Resolve(Sym3Project, null, property.Expression, property.TargetObject, caller);
                // A one-way tag containing %index% never reaches the base subscription, whether or
                // not the property is SlatsColor.
                if (tag.Contains("%index%"))
                {
                    if (property.Name == "SlatsColor")
                    {
                        // One subscription per slat, numbered from 1. For example, tag
                        // "Line%index%" with 138 slats subscribes Line1 through Line138, each with
                        // its slat number as the index.
                        for (int index = 1; index <= NumSlats; index++)
                        {
                            string tag1 = tag.Replace("%index%", index.ToString());
                            Sym3Project.LiveValueService.Subscribe(this, property.Name, tag1, index);
                        }
                        // Recorded once under the property name with the unexpanded tag, not once
                        // per slat.
                        this.subscriptions.Add(property.Name, new BoundPropertyTag(property, tag));
                    }

                    return;
                }
            }
            // Two-way bindings and tags without %index% take the normal base path.
            base.SubscribeBoundProperty(caller, property);
        }

        /// <summary>
        /// The on tag value update.
        /// </summary>
        /// <param name="id">
        /// The id.
        /// </param>
        /// <param name="propertyName">
        /// The property name.
        /// </param>
        /// <param name="value">
        /// The value.
        /// </param>
        /// <param name="quality">
        /// The quality.
        /// </param>
        /// <param name="objectIndex">
        /// The object index.
        /// </param>
        public override void OnTagValueUpdate(int id, string propertyName, object value, UInt16 quality, int objectIndex)
        {
            // Precondition(s):
            if (value == null || MComponent3D == null)
                return;

            IBoundProperty bpCaller = null;
            string method = null;
            // An index of -1 means the update is not per object, so it goes to the base handler.
            if (objectIndex != -1)
            {
                if (propertyName == "SlatsColor")
                {
                    // Finds the binding for SlatsColors and puts the component property name into
                    // method. If no binding matches, the update is dropped.
                    if (!ResolveVisualBinding(propertyName, "SlatsColors", out bpCaller, out method))
                    {
                        return;
                    }
                    
                    // The raw tag value is mapped through the binding to a display value. A result
                    // that is not a colour, or that has index -1, is ignored.
                    var updatedColor = BoundProperty.ApplyMapping_ExpressionValueToDisplayValue(bpCaller, value) as IResourceColor;
                    if((updatedColor == null) || (updatedColor.Index == -1))
                    {
                        return;
                    }

                    // Without %index% the binding names no single slot, so the whole array is
                    // filled with one colour.
                    if (!bpCaller.Expression.Contains("%index%"))
                    {
                        // can only set them all to the same color
                        ushort[] colorList = new ushort[NumSlats];
                        // For example, 138 slats and colour index 4 give an array of 138 entries,
                        // all 4.
                        for(int i=0;i<colorList.Length;i++)
                        {
                            colorList[i] = (ushort) updatedColor.Index;
                        }

                        MComponent3D.SetPropertyUShortArray(method, colorList);
                        return;
                    }

                    // Indexed binding: only the array element at objectIndex changes.
                    MComponent3D.SetPropertyUShortArrayIndex(method, Convert.ToUInt32(objectIndex),Convert.ToUInt16(updatedColor.Index));

                    return;
                }
            }

            // Other properties, and updates without an object index, use the base behaviour.
            base.OnTagValueUpdate(id, propertyName, value, quality, objectIndex);
        }

        /// <summary>
        /// Update the property binding.
        /// </summary>
        /// <param name="propertyName">The property nam.</param>
        /// <param name="index">The index.</param>
        /// <param name="value">The value.</param>
        /// <param name="quality">The quality.</param>
        protected override void UpdatePropertyBinding(string propertyName, int index, object value, FENRATRA.Quality quality)
        {
            // A positive index means a per-slat update. Properties other than SlatsColor produce
            // no update for positive indexes.
            if (index > 0)
            {
                if (MComponent3D != null)
                {
                    if (propertyName == "SlatsColor")
                    {
                        if (value is IResourceColor)
                        {
                            // The part name is built from the slat number. For example, index 7
                            // updates part "Slats.7".
                            this.UpdatePartColor("Slats." + index.ToString(), (IResourceColor)value);
                        }
                    }
                }
            }
            else
            {
                // An index of 0 or below goes to the base handler.
                base.UpdatePropertyBinding(propertyName, index, value, quality);
            }
        }

        /// <summary>
        /// Replace equipment specific markup in an expression for special equipment.
        /// </summary>
        /// <param name="expression">The expression.</param>
        /// <param name="property">The property.</param>
        /// <returns>The equipment specific expresisons of this expression.</returns>
        public override IList<string> ReplaceEquipmentSpecificMarkup(string expression, string property)
        {
            List<string> expressionsToCheck = new List<string>();
            string indexString = "%index%";
            // Only an expression containing %index% is expanded; any other expression comes back
            // as a one-item list.
            if (expression.Contains(indexString))
            {
                // have to work out how many slats we have
                if (property == "SlatsColor")
                {
                    // For example, "Slat%index%" with 138 slats yields Slat1 through Slat138.
                    for (int index = 1; index <= NumSlats; index++)
                    {
                        expressionsToCheck.Add(expression.Replace(indexString, index.ToString()));
                    }
                }

                // An expression containing %index% for any property other than SlatsColor returns
                // an empty list.
                return expressionsToCheck;
            }
            else
            {
                expressionsToCheck.Add(expression);
            }
            return expressionsToCheck;
        }

        /// <summary>
        /// Generates XML from the shoe sorter.
        /// </summary>
        /// <returns>
        /// The toXmlString.
        /// </returns>
        public override string ToXmlString()
        {
            // The name is XML-escaped before it is inserted into the attribute.
            string text = String.Format("<Component3D type=\"{0}\" name=\"{1}\" version=\"{2}\">\n", TypeName, System.Security.SecurityElement.Escape(Name), (Sym3Project as IBaseProject).CurrentProjectVersion);
            // The base XML is nested inside the Component3D element, ahead of this class's own
            // elements.
            text += base.ToXmlString();

            ToolXmlFormatterHelper xmlElement = new ToolXmlFormatterHelper();

            // Colours are written as resource ids and only when set, so an absent element means no
            // colour.
            if (BaseColor != null)
            {
                xmlElement.AddElement("BaseColor", BaseColor.Id);
            }

            // Visibility is written only when false, so an absent element means visible.
            if (!BaseVisible)
            {
                xmlElement.AddElement("BaseVisible", BaseVisible);
            }

            if (SlatsColor != null)
            {
                xmlElement.AddElement("SlatsColor", SlatsColor.Id);
            }

            if (!SlatsVisible)
            {
                xmlElement.AddElement("SlatsVisible", SlatsVisible);
            }

            if (ShoesColor != null)
            {
                xmlElement.AddElement("ShoesColor", ShoesColor.Id);
            }

            if (!ShoesVisible)
            {
                xmlElement.AddElement("ShoesVisible", ShoesVisible);
            }

            // Written in both states, so FromXmlString can apply the time mode and times even
            // while a component is attached.
            xmlElement.AddElement("UseAccelerationTime", UseAccelerationTime);
            xmlElement.AddElement("AccelerationTime", AccelerationTime);
            xmlElement.AddElement("DecelerationTime", DecelerationTime);

            // Low level get
            if (MComponent3D == null)
            {
                // Detached: the full state is written. Diverters and sensors go in as raw text
                // ahead of the xmlElement content added at the end.
                text = text + ShoeDivertersToXml(m_shoeDivertersList);

                if (m_PESensors != null)
                {
                    text = text + "<PESensors>\n";

                    foreach (KeyValuePair<long, double> pair in m_PESensors)
                    {
                        text = text + "<Item>\n";
                        // Each sensor becomes an Item holding the key as PESensorId and the value
                        // as Distance, the pair PESensorsFromXML reads back.
                        text = text + "<PESensorId>" + pair.Key + "</PESensorId>\n";
                        text = text + "<Distance>" + pair.Value + "</Distance>\n";
                        text = text + "</Item>\n";
                    }

                    text = text + "</PESensors>\n";
                }

                // The identifiers come from the plain fields, not from a component connection.
                xmlElement.AddElement("ConnectionSource", ConnectionSourceIdentifier);
                xmlElement.AddElement("ConnectionDestination", ConnectionDestinationIdentifier);
                // The getters return the current unit, so each distance is converted back to
                // metres, keeping the XML in metres whatever unit is active.
                xmlElement.AddElement("ConnectionDestinationDistance", Sym3DistanceUnit.ConvertCurrentUnitToMetres(ConnectionDestinationDistance));
                xmlElement.AddElement("ConnectionSourceDistance", Sym3DistanceUnit.ConvertCurrentUnitToMetres(ConnectionSourceDistance));

                xmlElement.AddElement("Speed", Sym3DistanceUnit.ConvertCurrentUnitToMetres(Speed));
                xmlElement.AddElement("DefaultSpeed", Sym3DistanceUnit.ConvertCurrentUnitToMetres(DefaultSpeed));
                xmlElement.AddElement("TargetSpeed", Sym3DistanceUnit.ConvertCurrentUnitToMetres(TargetSpeed));
                // Booleans are written as 1 or 0, and CompareFromXmlString treats only 1 as true.
                xmlElement.AddElement("Running", Running ? 1 : 0);

                xmlElement.AddElement("AccelerationEnabled", AccelerationEnabled ? 1 : 0);
                xmlElement.AddElement("Acceleration", Sym3DistanceUnit.ConvertCurrentUnitToMetres(Acceleration));
                xmlElement.AddElement("Deceleration", Sym3DistanceUnit.ConvertCurrentUnitToMetres(Deceleration));
                xmlElement.AddElement("DivertAngle", DivertAngle);
                xmlElement.AddElement("PrePositionerPos", Sym3DistanceUnit.ConvertCurrentUnitToMetres(PrePositionerPos));
                xmlElement.AddElement("PrePositionShoe", PrePositionShoe ? 1 : 0);
                xmlElement.AddElement("PrePositionerProxOffset", Sym3DistanceUnit.ConvertCurrentUnitToMetres(PrePositionerProxOffset));
                xmlElement.AddElement("ZeroShoeDetectProxPos", Sym3DistanceUnit.ConvertCurrentUnitToMetres(ZeroShoeDetectProxPos));
                xmlElement.AddElement("LeftShoeDetectProxPos", Sym3DistanceUnit.ConvertCurrentUnitToMetres(LeftShoeDetectProxPos));
                xmlElement.AddElement("RightShoeDetectProxPos", Sym3DistanceUnit.ConvertCurrentUnitToMetres(RightShoeDetectProxPos));
                xmlElement.AddElement("LeftShoeConfirmProxPos", Sym3DistanceUnit.ConvertCurrentUnitToMetres(LeftShoeConfirmProxPos));
                xmlElement.AddElement("RightShoeConfirmProxPos", Sym3DistanceUnit.ConvertCurrentUnitToMetres(RightShoeConfirmProxPos));
                xmlElement.AddElement("ChainStretchProxPos", Sym3DistanceUnit.ConvertCurrentUnitToMetres(ChainStretchProxPos));
                xmlElement.AddElement("EncoderEnabled", EnableEncoder ? 1 : 0);
                // Written as a raw unsigned count with no unit conversion.
                xmlElement.AddElement("MaxDistanceTravelled", MaxDistanceTravelled);
                // The time mode and times appear again under the names CompareFromXmlString reads.
                xmlElement.AddElement("UseAccelerationInTimeMode", UseAccelerationTime ? 1 : 0);
                xmlElement.AddElement("AccelerationInSeconds", AccelerationTime);
                xmlElement.AddElement("DecelerationInSeconds", DecelerationTime);

                xmlElement.AddElement("Width", Sym3DistanceUnit.ConvertCurrentUnitToMetres(Width));
                xmlElement.AddElement("Length", Sym3DistanceUnit.ConvertCurrentUnitToMetres(Length));
                xmlElement.AddElement("Height", Sym3DistanceUnit.ConvertCurrentUnitToMetres(Height));
                xmlElement.AddElement("SlatWidth", Sym3DistanceUnit.ConvertCurrentUnitToMetres(SlatWidth));
                xmlElement.AddElement("NumSlats", NumSlats);
            }

            // The formatter's elements follow the raw diverter and sensor text, and the closing
            // tag ends the record.
            text += xmlElement.ToString();
            text += "</Component3D>\n";

            return text;
        }

        /// <summary>
        /// Create xml tags for the shoe diverters list
        /// </summary>
        /// <param name="shoeDivertersList">The shoe divertors list</param>
        /// <returns></returns>
        private static string ShoeDivertersToXml(List<IShoeDiverter> shoeDivertersList)
        {
            StringBuilder xmlstr = new StringBuilder();

            // A null list gives an empty string, while an empty list still gives an empty
            // ShoeDiverters element.
            if (shoeDivertersList != null)
            {
                xmlstr.AppendLine("<ShoeDiverters>");

                foreach (IShoeDiverter element in shoeDivertersList)
                {
                    xmlstr.AppendLine("<Item>");
                    // Each diverter's own XML is wrapped in an Item element. ShoeDiverterFromXml
                    // later receives these Item elements.
                    xmlstr.AppendLine(element.ToXmlString());
                    xmlstr.AppendLine("</Item>");
                }

                xmlstr.AppendLine("</ShoeDiverters>");
            }

            return xmlstr.ToString();
        }

        /// <summary>
        /// Set the state from a string of xml.
        /// </summary>
        /// <param name="xmlText">The xml from which to set the state.</param>
        public override void FromXmlString(string xmlText)
        {
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);
            // Wraps the text in a helper and uses the helper overload, so both entry points behave
            // the same.
            this.FromXmlString(helper);
        }

        /// <summary>
        /// Set the state from an xml element.
        /// </summary>
        /// <param name="rootElement">Xml element.</param>
        public override void FromXmlString(XElement rootElement)
        {
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(rootElement);
            // Wraps the element so the helper overload does the work.
            this.FromXmlString(helper);
        }

        /// <summary>
        /// Set the state from an xml string.
        /// </summary>
        /// <param name="helper">Xml string helper.</param>
        public override void FromXmlString(IToolXmlToObjectHelper helper)
        {
            // Visibility is applied only when present, so a missing element leaves the current
            // setting as it is.
            if (helper.Exists("BaseVisible"))
            {
                this.BaseVisible = helper.GetBoolean("BaseVisible");
            }

            if (helper.Exists("SlatsVisible"))
            {
                this.SlatsVisible = helper.GetBoolean("SlatsVisible");
            }

            if (helper.Exists("ShoesVisible"))
            {
                this.ShoesVisible = helper.GetBoolean("ShoesVisible");
            }

            if (helper.Exists("BaseColor"))
            {
                // A missing guid, or an id that does not resolve to a colour resource, sets the
                // colour to null.
                Guid? resultId = helper.GetGuid("BaseColor");
                this.BaseColor = resultId.HasValue ? this.Sym3Project.Colors.GetById(resultId.Value) as IResourceColor : null;
            }

            if (helper.Exists("SlatsColor"))
            {
                Guid? resultId = helper.GetGuid("SlatsColor");
                this.SlatsColor = resultId.HasValue ? this.Sym3Project.Colors.GetById(resultId.Value) as IResourceColor : null;
            }

            if (helper.Exists("ShoesColor"))
            {
                Guid? resultId = helper.GetGuid("ShoesColor");
                this.ShoesColor = resultId.HasValue ? this.Sym3Project.Colors.GetById(resultId.Value) as IResourceColor : null;
            }

            // Read before the time values, because those blocks test UseAccelerationTime.
            if (helper.Exists("UseAccelerationTime"))
            {
                UseAccelerationTime = helper.GetBoolean("UseAccelerationTime");
            }

            if (helper.Exists("AccelerationTime"))
            {
                // With time mode off, the times in this element are ignored. Zero and negative
                // times are skipped rather than passed to the setter.
                if (UseAccelerationTime)
                {
                    var actime = helper.GetDouble("AccelerationTime");
                    if (actime > 0)
                    {
                        AccelerationTime = actime;
                    }
                }
            }

            if (helper.Exists("DecelerationTime"))
            {
                // The same mode gate and positive check apply to the deceleration time.
                if (UseAccelerationTime)
                {
                    var dectime = helper.GetDouble("DecelerationTime");
                    if (dectime > 0)
                    {
                        DecelerationTime = dectime;
                    }
                }
            }

            // The base reads its own elements after the sorter's visual and time settings are
            // applied.
            base.FromXmlString(helper);

            // Low level set
            if (MComponent3D == null)
            {
                // Only a detached sorter reads the full geometry and kinematics that ToXmlString
                // writes in that state.
                CompareFromXmlString(helper);
            }
        }

        /// <summary>
        /// Compare from an xml string with the object.
        /// If the setting dosent match the object, it will reverted to last setting or called the %RevertXXXChange% function in JScript according the AlwaysRevert value.
        /// </summary>
        /// <param name="xmlText">The xml from which to compare the state.</param>
        public override void CompareFromXmlString(string xmlText)
        {
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);

            // Wraps the text in a helper so both overloads share the element handling.
            this.CompareFromXmlString(helper);
        }

        /// <summary>
        /// Compare from an xml string with the object.
        /// If the setting dosent match the object, it will reverted to last setting or called the %RevertXXXChange% function in JScript according the AlwaysRevert value.
        /// </summary>
        /// <param name="helper">Xml string helper.</param>
        public override void CompareFromXmlString(IToolXmlToObjectHelper helper)
        {
            // The identifiers go into the plain fields only; the component's connections are left
            // alone.
            if (helper.Exists("ConnectionSource"))
            {
                long connectionSourceIdentifier = helper.GetLong("ConnectionSource");
                ConnectionSourceIdentifier = connectionSourceIdentifier;
            }

            if (helper.Exists("ConnectionDestination"))
            {
                long connectionDestinationIdentifier = helper.GetLong("ConnectionDestination");
                ConnectionDestinationIdentifier = connectionDestinationIdentifier;
            }

            if (helper.Exists("ConnectionDestinationDistance"))
            {
                // The XML holds metres, so the value is converted to the current unit, and the
                // setter converts it back. For example, 3.0 m stays 3.0 m.
                ConnectionDestinationDistance = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("ConnectionDestinationDistance"));
            }

            if (helper.Exists("ConnectionSourceDistance"))
            {
                ConnectionSourceDistance = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("ConnectionSourceDistance"));
            }

            // Diverters are appended to the existing m_shoeDivertersList without clearing it, and
            // the ShoeDiverters setter is not called.
            XElement shoeDivertersRoot = helper.GetXElement("ShoeDiverters");
            if (shoeDivertersRoot != null)
            {
                // Each Item child is turned into one ShoeDiverter.
                foreach (XElement element in from item in shoeDivertersRoot.Elements() select item)
                {
                    this.ShoeDiverterFromXml(element);
                }
            }

            XElement sensorRoot = helper.GetXElement("PESensors");
            if (sensorRoot != null)
            {
                // The map is replaced by the loaded list.
                m_PESensors.Clear();
                foreach (XElement element in from item in sensorRoot.Elements() select item)
                {
                    // A sensor id repeated within the list throws from Dictionary.Add.
                    this.PESensorsFromXML(element);
                }
            }

            if (helper.Exists("Speed"))
            {
                // Goes through the Speed setter, so a negative stored speed is rejected in the
                // same way as user input.
                Speed = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("Speed"));
            }

            if (helper.Exists("DefaultSpeed"))
            {
                DefaultSpeed = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("DefaultSpeed"));
            }

            if (helper.Exists("TargetSpeed"))
            {
                TargetSpeed = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("TargetSpeed"));
            }

            if (helper.Exists("Running"))
            {
                // Only the integer 1 means running; any other number means stopped.
                Running = helper.GetInteger("Running") == 1 ? true : false;
            }

            if (helper.Exists("AccelerationEnabled"))
            {
                // Uses the same 1-only rule as Running.
                AccelerationEnabled = helper.GetInteger("AccelerationEnabled") == 1 ? true : false;
            }

            if (helper.Exists("Acceleration"))
            {
                // Goes through the Acceleration setter, so its limits of above 0 and below 1000 m
                // apply on load.
                Acceleration = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("Acceleration"));
            }

            if (helper.Exists("Deceleration"))
            {
                Deceleration = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("Deceleration"));
            }

            if (helper.Exists("DivertAngle"))
            {
                // Read without unit conversion, matching how it was written. The 0 or 10 to 50
                // rule applies.
                DivertAngle = helper.GetDouble("DivertAngle");
            }

            if (helper.Exists("PrePositionerPos"))
            {
                // The setter rejects a positive stored position.
                PrePositionerPos = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("PrePositionerPos"));
            }

            if (helper.Exists("PrePositionShoe"))
            {
                PrePositionShoe = helper.GetInteger("PrePositionShoe") == 1 ? true : false;
            }

            if (helper.Exists("PrePositionerProxOffset"))
            {
                PrePositionerProxOffset = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("PrePositionerProxOffset"));
            }

            if (helper.Exists("ZeroShoeDetectProxPos"))
            {
                ZeroShoeDetectProxPos = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("ZeroShoeDetectProxPos"));
            }

            if (helper.Exists("LeftShoeDetectProxPos"))
            {
                LeftShoeDetectProxPos = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("LeftShoeDetectProxPos"));
            }

            if (helper.Exists("RightShoeDetectProxPos"))
            {
                RightShoeDetectProxPos = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("RightShoeDetectProxPos"));
            }

            if (helper.Exists("LeftShoeConfirmProxPos"))
            {
                LeftShoeConfirmProxPos = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("LeftShoeConfirmProxPos"));
            }

            if (helper.Exists("RightShoeConfirmProxPos"))
            {
                RightShoeConfirmProxPos = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("RightShoeConfirmProxPos"));
            }

            if (helper.Exists("ChainStretchProxPos"))
            {
                ChainStretchProxPos = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("ChainStretchProxPos"));
            }

            if (helper.Exists("Width"))
            {
                Width = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("Width"));
            }

            if (helper.Exists("Length"))
            {
                // Length bounds apply in metres, so a stored length below 11 is rejected on load.
                Length = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("Length"));
            }

            if (helper.Exists("Height"))
            {
                Height = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("Height"));
            }

            if (helper.Exists("SlatWidth"))
            {
                SlatWidth = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("SlatWidth"));
            }

            if (helper.Exists("NumSlats"))
            {
                // The slat count must lie within 138 to 10000 to be accepted.
                NumSlats = helper.GetInteger("NumSlats");
            }

            if (helper.Exists("EncoderEnabled"))
            {
                EnableEncoder = helper.GetInteger("EncoderEnabled") == 1 ? true : false;
            }

            if (helper.Exists("MaxDistanceTravelled"))
            {
                // Read as unsigned, matching the raw count ToXmlString writes.
                MaxDistanceTravelled = helper.GetUInteger("MaxDistanceTravelled");
            }

            if (helper.Exists("UseAccelerationInTimeMode"))
            {
                // Read after earlier settings and before the second-based times below, so those
                // times follow the mode loaded here.
                UseAccelerationTime = helper.GetInteger("UseAccelerationInTimeMode") == 1 ? true : false;
            }

            if (helper.Exists("AccelerationInSeconds"))
            {
                // Applied whatever the mode; zero is skipped rather than sent to the setter, which
                // would throw.
                var actime = helper.GetDouble("AccelerationInSeconds");
                if (actime > 0)
                {
                    AccelerationTime = actime;
                }
            }

            if (helper.Exists("DecelerationInSeconds"))
            {
                // A zero or negative deceleration time is skipped, just as the acceleration time
                // is.
                var dectime = helper.GetDouble("DecelerationInSeconds");
                if (dectime > 0)
                {
                    DecelerationTime = dectime;
                }
            }

            // The base comparison runs last, after every sorter field has been set.
            base.CompareFromXmlString(helper);
        }

        /// <summary>
        /// Scatter the object.
        /// </summary>
        /// <param name="root">The root xml node to scatter from.</param>
        public void ShoeDiverterFromXml(XElement root)
        {
            ShoeDiverter shoeDiverter = new ShoeDiverter();
            shoeDiverter.FromXmlString(root, true);
            // The diverter is added only to the field. The component sees it when the list is
            // assigned through ShoeDiverters, as ShoeDivertersFromXml does.
            m_shoeDivertersList.Add(shoeDiverter);
        }

        /// <summary>
        /// Scatter the object.
        /// </summary>
        /// <param name="root">The root xml node to scatter from.</param>
        public void PESensorsFromXML(XElement root)
        {
            IToolXmlToObjectHelper helperprod = new ToolXmlToObjectHelper(root);

            // An element without a PESensorId is skipped entirely.
            if (helperprod.Exists("PESensorId"))
            {
                long PESensorId = helperprod.GetLong("PESensorId");
                double distance = helperprod.GetDouble("Distance");
                // The sensor identifier becomes the key and the distance the value.
                m_PESensors.Add(PESensorId, distance);
            }
        }

        /// <summary>
        /// Construct an undoable edit object that can be added to the project undo manager.
        /// </summary>
        /// <param name="propertyName">Name of the property being edited.</param>
        /// <param name="newValue">New value of the property.</param>
        /// <returns>
        /// Undoable edit object.
        /// </returns>
        public override IUndoableEdit MakeUndoableEdit(string propertyName, object newValue)
        {
            if (propertyName == "ShoeDiverters")
            {
                // The diverter list is stored in the edit as XML text, and ApplyUndoableChange
                // turns it back into a list. A value that is not a List of IShoeDiverter becomes
                // an empty string.
                return base.MakeUndoableEdit(propertyName, ShoeDivertersToXml(newValue as List<IShoeDiverter>));
            }

            // Every other property keeps its value as given.
            return base.MakeUndoableEdit(propertyName, newValue);
        }

        /// <summary>
        /// Sets the shoe divertors from the given string.
        /// </summary>
        /// <param name="xmlText">String from which to set instructions.</param>
        public void ShoeDivertersFromXml(string xmlText)
        {
            // The list is cleared first, because ShoeDiverterFromXml only appends.
            m_shoeDivertersList.Clear();

            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);
            // The root is the ShoeDiverters element, and each child is an Item holding one
            // diverter.
            XElement root = helper.RootElement;
            foreach (var child in root.Elements())
            {
                ShoeDiverterFromXml(child);
            }

            // Assigning through the setter pushes the rebuilt list to the component and raises
            // ShoeDiverters.
            ShoeDiverters = m_shoeDivertersList;
        }

        /// <summary>
        /// Apply a change to the project.
        /// </summary>
        /// <param name="change">Change to apply.</param>
        /// <param name="propertyName">Name of the property being edited.</param>
        /// <param name="mode">Mode in which to apply the change.</param>
        public override void ApplyUndoableChange(IUndoableChange change, string propertyName, UndoEditMode mode)
        {
            if (propertyName == "ShoeDiverters")
            {
                // The edit value is the XML string that MakeUndoableEdit stored for this property.
                ShoeDivertersFromXml((string) change.GetEditValue(mode));
            }
            else
            {
                // Every other property is undone or redone by the base.
                base.ApplyUndoableChange(change, propertyName, mode);
            }
        }
    }
#pragma warning restore
}
