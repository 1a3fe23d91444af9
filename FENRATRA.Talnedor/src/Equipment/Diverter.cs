/*
 * Represents a diverter paddle whose settings live in one of two places: backing fields while no
 * native 3D component is attached, and named properties on MComponent3D once one is. Nearly every
 * property getter and setter first checks MComponent3D. It then either reads or writes the
 * component, or falls back to its own field, and setters also keep the field in step and raise a
 * change notification. Lengths and distances are held in metres and converted to and from the
 * current display unit at the property boundary. ToXmlString and CompareFromXmlString write and
 * read the field-backed state of a detached diverter, and GetCopyPasteXml strips connection and
 * sensor links from that XML.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using FENRATRA.Attributes;
using FENRATRA.Talnedor.Attributes;
using FENRATRA.Talnedor.Properties;
using System.Windows.Media.Media3D;

namespace FENRATRA.Talnedor.Equipment
{
    using FENRATRA.Talnedor.Properties; // before the namespace FENRATRA.Resources
	/// <summary>
	/// The registration attributes take the TYPE_NAME and DISPLAY_NAME constants declared below, so
	/// renaming those constants also changes the names the diverter is registered under.
	/// </summary>
	[Sym3Equipment("Plough", TYPE_NAME, DISPLAY_NAME, "Icon_Equipment_Diverter")]
	[Sym3Toolbox]
	[SupportsUserProperties(TYPE_NAME, DISPLAY_NAME)]
    [Sym3Templatable]
    public class Diverter : EquipmentBase, IDiverter
    {
        #region Member Variables
        protected const string PART_DIVERTER = "ploughPart";
        #endregion

        #region Public Constants
        /// <summary>
        /// Returned unchanged by ModuleName.
        /// </summary>
        public const string MODULE_NAME = "Plough";
        /// <summary>
        /// Serves as the SubTypeName in every case and as the TypeName fallback when no type
        /// equipment is assigned.
        /// </summary>
        public const string TYPE_NAME = "Diverter";
        public const string DISPLAY_NAME = "Diverter";
		/// <summary>
		/// Every constructor sets this as the operation mode. The attached OperationMode setter
		/// falls back to it for any unrecognised value, and OperationModeAsUInt maps it to 0.
		/// </summary>
		public const string DEFAULT_CONTROLLER = "SimulationController";
		#endregion

        #region Member Variables
        /// <summary>
        /// Distance defaults are in metres, like every distance field here: 1.4 m long, 0.2 m wide
        /// and 0.5 m high. Field initialisers run before the base constructor, so these defaults
        /// are already in place while base construction runs.
        /// </summary>
        private double m_Length = 1400e-3;
        private double m_Width = 200e-3;
        private double m_Height = 500e-3;
        /// <summary>
        /// Rotation speed and angle pass through their properties with no unit conversion, unlike
        /// the distance fields.
        /// </summary>
        private double m_RotationSpeed = 120;
        /// <summary>
        /// Although this is a speed, the TransferSpeed property scales it with the distance unit
        /// functions, so choosing a different display unit rescales it as well.
        /// </summary>
        private double m_TransferSpeed = 1; // m/s
        private double m_RotationAngle = 45;

        /// <summary>
        /// The object-valued link fields are read only while detached; once a component exists, the
        /// getters decode links from the component's connection records instead, and setters merely
        /// keep these fields updated.
        /// </summary>
        private IBaseEquipment m_ConnectionLeftSource;
        /// <summary>
        /// Connection distances are kept in metres, like the geometry fields.
        /// </summary>
        private double m_ConnectionLeftSourceDistance;
        private IBaseEquipment m_ConnectionRightSource;
        private double m_ConnectionRightSourceDistance;
        private IBaseEquipment m_ConnectionLeftDestination;
        private double m_ConnectionLeftDestinationDistance;
        private IBaseEquipment m_ConnectionRightDestination;
        private double m_ConnectionRightDestinationDistance;
        /// <summary>
        /// The divert rule reference used while detached; attached diverters store only the rule's
        /// identifier on the component.
        /// </summary>
        private IBaseEquipment m_DivertRule;
        private IResourceColor m_Color;
        private bool m_Visible = true;
        /// <summary>
        /// Zero by default; the TargetLength setter accepts zero and rejects negative values.
        /// </summary>
        private double m_TargetLength;
        private DivertMode m_DivertMode;
        private bool m_DeployLeft;
        private bool m_DeployRight;
        /// <summary>
        /// These identifier fields are independent of the object-valued links. CompareFromXmlString
        /// fills them and ToXmlString writes them back, but setting ConnectionLeftSource does not
        /// change ConnectionLeftSourceIdentifier, and the reverse is also true.
        /// </summary>
        private long m_ConnectionLeftDestinationIdentifier;
        private long m_ConnectionLeftSourceIdentifier;
        private long m_ConnectionRightDestinationIdentifier;
        private long m_ConnectionRightSourceIdentifier;
        private long m_DivertRuleIdentifier;
        private bool m_ShowPath;
        private bool m_ShowTargetArea;
        private bool m_StopWhenBlocked;
        private bool m_MatchSourceSpeed;
        private bool m_AccumulationEnabled;
        /// <summary>
        /// The photoeye identifiers have no property setters. Only CompareFromXmlString assigns
        /// them, and the sensor getters use them when no component is attached.
        /// </summary>
        private long m_RightSourcePEIdentifier;
        private long m_LeftSourcePEIdentifier;
        #endregion

        #region Constructors & Destructor
        /// <summary>
        /// Constructor for constructing a diverter without including it
        /// in a project structure.
        /// </summary>
        /// <param name="project">The project this object belongs to. </param>
        public Diverter(IBaseProject project)
            : base(project)
        {
            // The constructor body runs after the base constructor, so this assignment replaces
            // whatever operation mode the base left during construction.
            m_operationMode = DEFAULT_CONTROLLER;
        }

        /// <summary>
        /// Constructor for constructing a diverter within a project.
        /// </summary>
        /// <param name="project">Reference to the project</param>
        /// <param name="xml">The xml for the object. The object identifier
        /// is taken from the XML</param>
        public Diverter(IBaseProject project, string xml)
            : base(project, xml)
        {
            // As in the other constructors, this runs after base(project, xml) has finished, so
            // the controller name is set last.
            m_operationMode = DEFAULT_CONTROLLER;
		}

        /// <summary>
        /// Constructor for constructing a diverter within a project.
        /// </summary>
        /// <param name="project">Reference to the project</param>
        public Diverter(
            IBaseProject project,
            string name,
            long identifier)
            : base(project, name, identifier)
        {
            // Runs after the base constructor, like the other two overloads.
            m_operationMode = DEFAULT_CONTROLLER;
        }
        #endregion

        #region Public Methods
        #endregion

        #region Public Properties
        public override string ModuleName
        {
            get { return MODULE_NAME; }
        }

        /// <summary>
        /// Worked cases: with no type equipment the result is "Diverter"; with type equipment that
        /// implements ITypeMyEquipment, it is that equipment's Name; with any other type equipment,
        /// it is that equipment's ComponentTypeName.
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
        /// Unlike TypeName, this ignores TypeEquipment and always returns TYPE_NAME.
        /// </summary>
        public override string SubTypeName
        {
            get { return TYPE_NAME; }
        }

        /// <summary>
        /// Falls back to DISPLAY_NAME only when no type equipment is set; otherwise it shows the
        /// type equipment's Name.
        /// </summary>
        public override string DisplayTypeName
        {
            get { return TypeEquipment == null ? DISPLAY_NAME
                                                  : TypeEquipment.Name;
            }
        }

        #region Toolbox Image

        public override object Image16
        {
            get { return Resources.Equipment_Diverter_16; }
        }

        public override object Image32
        {
            get { return Resources.Equipment_Diverter_32; }
        }

        #endregion

        #region Connections

        /// <summary>
        /// Hierarchical location of connections using groups
        /// </summary>
        #region Left Source

        /// <summary>
        /// Left Source Connection by object
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [DisplayName("Connections/Left Source")]
        [Sym3Editor("Component3DEditor", "Transport Interface")]
        [Unmanaged("sourceConnectionLeft")]
        [Sym3ExportImport(ExportImportFlag.None)]
        public IBaseEquipment ConnectionLeftSource
        {
            // When attached, the link is decoded from the "sourceConnectionLeft" record, a
            // serialized Connection holding both the target Id and the Distance, and that Id is
            // resolved through the project's equipment list. What GetByIdentifier returns for Id 0
            // determines the result when there is no link.
            get
            {
                if (MComponent3D == null) return m_ConnectionLeftSource;

                Connection connection = new Connection();
                string xmlString = MComponent3D.GetPropertyObject("sourceConnectionLeft");
                connection.FromXmlString(xmlString);

                return Sym3Project.Equipment.GetByIdentifier(connection.Id);
            }
            set
            {
                // The link Id and the distance share one record, so the setter rebuilds the whole
                // record. A null link is written as Id 0.
                if (MComponent3D != null)
                {
                    Connection connection = new Connection();

                    if (value == null)
                        connection.Id = 0;
                    else
                        connection.Id = value.Identifier;

                    // The distance getter returns the display unit, so the value is converted back
                    // to metres here. For example, with millimetres as the display unit and 0.25 m
                    // stored, the getter yields 250, which converts back to 0.25, so re-linking
                    // leaves the distance unchanged.
                    connection.Distance = Sym3DistanceUnit.ConvertCurrentUnitToMetres(ConnectionLeftSourceDistance);
                    MComponent3D.SetPropertyObject("sourceConnectionLeft", connection);
                }
                // The field is updated even when a component exists, so it still holds the last
                // assigned value if the component goes away.
                m_ConnectionLeftSource = value;
                NotifyPropertyChanged("ConnectionLeftSource");
            }
        }
        /// <summary>
        /// Left Source Connection by Id
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [DisplayName("Connections/Source")]
        public long ConnectionLeftSourceIdentifier
        {
            // A plain stored identifier that no link property reads or writes; see the field
            // comment above.
            get { return m_ConnectionLeftSourceIdentifier; }
            set { m_ConnectionLeftSourceIdentifier = value; }
        }

        [Browsable(true)]
        [Category("General")]
        [DisplayName("Connections/Left Source Distance")]
        [Unmanaged("sourceConnectionLeft")]
        [Sym3ExportImport]
        public double ConnectionLeftSourceDistance
        {
            get
            {
                // Detached reads convert the metre field to the display unit. Attached reads
                // decode the same shared record that ConnectionLeftSource uses and convert its
                // Distance.
                if (MComponent3D == null) return Sym3DistanceUnit.ConvertToCurrentUnit(m_ConnectionLeftSourceDistance);

                Connection connection = new Connection();
                string xmlString = MComponent3D.GetPropertyObject("sourceConnectionLeft");
                connection.FromXmlString(xmlString);

                return Sym3DistanceUnit.ConvertToCurrentUnit(connection.Distance);
            }
            set
            {
                // The value is checked after conversion, so the limit is tested in metres; zero is
                // allowed.
                double newValue = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
                if (newValue < 0)
                    ThrowExceptionForUI("Connections/Left Source Distance must >= 0");

                if (MComponent3D != null)
                {
                    Connection connection = new Connection();

                    // Reading ConnectionLeftSource here fetches the current link from the
                    // component, so a distance change keeps the existing link Id in the rebuilt
                    // record.
                    if (ConnectionLeftSource == null)
                        connection.Id = 0;
                    else
                        connection.Id = ConnectionLeftSource.Identifier;

                    connection.Distance = newValue;
                    MComponent3D.SetPropertyObject("sourceConnectionLeft", connection);
                }
                // The field stores metres in both the attached and detached cases.
                m_ConnectionLeftSourceDistance = newValue;
                NotifyPropertyChanged("ConnectionLeftSourceDistance");
            }
        }
        #endregion //  Left Source

        #region Right Source

        /// <summary>
        /// Right Connection by object
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [DisplayName("Connections/Right Source")]
        [Sym3Editor("Component3DEditor", "Transport Interface")]
        [Unmanaged("sourceConnectionRight")]
        [Sym3ExportImport(ExportImportFlag.None)]
        public IBaseEquipment ConnectionRightSource
        {
            get
            {
                // Mirrors the left source getter, using the "sourceConnectionRight" record.
                if (MComponent3D == null) return m_ConnectionRightSource;

                Connection connection = new Connection();
                string xmlString = MComponent3D.GetPropertyObject("sourceConnectionRight");
                connection.FromXmlString(xmlString);

                return Sym3Project.Equipment.GetByIdentifier(connection.Id);
            }
            set
            {
                // As on the left, the Id and the current distance are written together because
                // they share one record; a null link becomes Id 0.
                if (MComponent3D != null)
                {
                    Connection connection = new Connection();

                    if (value == null)
                        connection.Id = 0;
                    else
                        connection.Id = value.Identifier;

                    connection.Distance = Sym3DistanceUnit.ConvertCurrentUnitToMetres(ConnectionRightSourceDistance);
                    MComponent3D.SetPropertyObject("sourceConnectionRight", connection);
                }

                m_ConnectionRightSource = value;
                NotifyPropertyChanged("ConnectionRightSource");
            }
        }

        /// <summary>
        /// Right Source Connection by Id
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [DisplayName("Connections/Source")]
        public long ConnectionRightSourceIdentifier
        {
            // Stored independently of ConnectionRightSource, and filled only through XML or direct
            // assignment.
            get { return m_ConnectionRightSourceIdentifier; }
            set { m_ConnectionRightSourceIdentifier = value; }
        }

        [Browsable(true)]
        [Category("General")]
        [DisplayName("Connections/Right Source Distance")]
        [Unmanaged("sourceConnectionRight")]
        [Sym3ExportImport]
        public double ConnectionRightSourceDistance
        {
            get
            {
                // Converts the stored metres to the display unit on either path.
                if (MComponent3D == null) return Sym3DistanceUnit.ConvertToCurrentUnit(m_ConnectionRightSourceDistance);

                Connection connection = new Connection();
                string xmlString = MComponent3D.GetPropertyObject("sourceConnectionRight");
                connection.FromXmlString(xmlString);

                return Sym3DistanceUnit.ConvertToCurrentUnit(connection.Distance);
            }
            set
            {
                // Negative distances, measured in metres after conversion, are rejected; zero is
                // accepted.
                double newValue = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
                if (newValue < 0)
                    ThrowExceptionForUI("Connections/Right Source Distance must >= 0");

                if (MComponent3D != null)
                {
                    Connection connection = new Connection();

                    // Keeps the component's current right source Id in the record, so only the
                    // distance changes.
                    if (ConnectionRightSource == null)
                        connection.Id = 0;
                    else
                        connection.Id = ConnectionRightSource.Identifier;

                    connection.Distance = newValue;
                    MComponent3D.SetPropertyObject("sourceConnectionRight", connection);
                }
                m_ConnectionRightSourceDistance = newValue;
                NotifyPropertyChanged("ConnectionRightSourceDistance");
            }
        }
        #endregion //  Right Source

        #region Left Destination

        /// <summary>
        /// Left Destination Connection by object
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [DisplayName("Connections/Left Destination")]
        [Sym3Editor("Component3DEditor", "Transport Interface")]
        [Unmanaged("targetConnectionLeft")]
        [Sym3ExportImport(ExportImportFlag.None)]
        public IBaseEquipment ConnectionLeftDestination
        {
            get
            {
                // Destination links use their own "targetConnectionLeft" record but follow the
                // same Id-plus-Distance scheme as the source links.
                if (MComponent3D == null) return m_ConnectionLeftDestination;

                Connection connection = new Connection();
                string xmlString = MComponent3D.GetPropertyObject("targetConnectionLeft");
                connection.FromXmlString(xmlString);

                return Sym3Project.Equipment.GetByIdentifier(connection.Id);
            }
            set
            {
                // Rebuilds the destination record, carrying the current distance over in metres.
                if (MComponent3D != null)
                {
                    Connection connection = new Connection();

                    if (value == null)
                        connection.Id = 0;
                    else
                        connection.Id = value.Identifier;

                    connection.Distance = Sym3DistanceUnit.ConvertCurrentUnitToMetres(
                        ConnectionLeftDestinationDistance);
                    MComponent3D.SetPropertyObject("targetConnectionLeft", connection);
                }
                m_ConnectionLeftDestination = value;
                NotifyPropertyChanged("ConnectionLeftDestination");
            }
        }

        /// <summary>
        /// Left Destination Connection by Id
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [DisplayName("Connections/Left Destination")]
        public long ConnectionLeftDestinationIdentifier
        {
            // Independent of ConnectionLeftDestination; written to XML as the
            // "ConnectionLeftDestination" element.
            get { return m_ConnectionLeftDestinationIdentifier; }
            set { m_ConnectionLeftDestinationIdentifier = value; }
        }

        [Browsable(true)]
        [Category("General")]
        [DisplayName("Connections/Left Destination Distance")]
        [Unmanaged("targetConnectionLeft")]
        [Sym3ExportImport]
        public double ConnectionLeftDestinationDistance
        {
            get
            {
                // Returns the destination distance in the display unit on both the detached and
                // attached paths.
                if (MComponent3D == null) return Sym3DistanceUnit.ConvertToCurrentUnit(
                    m_ConnectionLeftDestinationDistance);

                Connection connection = new Connection();
                string xmlString = MComponent3D.GetPropertyObject("targetConnectionLeft");
                connection.FromXmlString(xmlString);

                return Sym3DistanceUnit.ConvertToCurrentUnit(connection.Distance);
            }
            set
            {
                // Rejects negative values after conversion to metres.
                double newValue = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
                if (newValue < 0)
                    ThrowExceptionForUI("Connections/Left Destination Distance must >= 0");

                if (MComponent3D != null)
                {
                    Connection connection = new Connection();

                    // Takes the link Id from the component so that the existing destination is
                    // kept.
                    if (ConnectionLeftDestination == null)
                        connection.Id = 0;
                    else
                        connection.Id = ConnectionLeftDestination.Identifier;

                    connection.Distance = newValue;
                    MComponent3D.SetPropertyObject("targetConnectionLeft", connection);
                }
                m_ConnectionLeftDestinationDistance = newValue;
                NotifyPropertyChanged("ConnectionLeftDestinationDistance");
            }
        }
        #endregion //  Left Destination

        #region Right Destination

        /// <summary>
        /// Right Destination Connection by object
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [DisplayName("Connections/Right Destination")]
        [Sym3Editor("Component3DEditor", "Transport Interface")]
        [Unmanaged("targetConnectionRight")]
        [Sym3ExportImport(ExportImportFlag.None)]
        public IBaseEquipment ConnectionRightDestination
        {
            get
            {
                // Decodes "targetConnectionRight" and resolves its Id through the project
                // equipment list.
                if (MComponent3D == null) return m_ConnectionRightDestination;

                Connection connection = new Connection();
                string xmlString = MComponent3D.GetPropertyObject("targetConnectionRight");
                connection.FromXmlString(xmlString);

                return Sym3Project.Equipment.GetByIdentifier(connection.Id);
            }
            set
            {
                // Writes the Id together with the current right destination distance, converted
                // back to metres.
                if (MComponent3D != null)
                {
                    Connection connection = new Connection();

                    if (value == null)
                        connection.Id = 0;
                    else
                        connection.Id = value.Identifier;

                    connection.Distance = Sym3DistanceUnit.ConvertCurrentUnitToMetres(
                        ConnectionRightDestinationDistance);
                    MComponent3D.SetPropertyObject("targetConnectionRight", connection);
                }
                m_ConnectionRightDestination = value;
                NotifyPropertyChanged("ConnectionRightDestination");
            }
        }

        /// <summary>
        /// Right Destination Connection by Id
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [DisplayName("Connections/Right Destination")]
        public long ConnectionRightDestinationIdentifier
        {
            // A stored identifier only; it does not follow ConnectionRightDestination.
            get { return m_ConnectionRightDestinationIdentifier; }
            set { m_ConnectionRightDestinationIdentifier = value; }
        }

        [Browsable(true)]
        [Category("General")]
        [DisplayName("Connections/Right Destination Distance")]
        [Unmanaged("targetConnectionRight")]
        [Sym3ExportImport]
        public double ConnectionRightDestinationDistance
        {
            get
            {
                // Same unit handling as the other connection distances.
                if (MComponent3D == null) return Sym3DistanceUnit.ConvertToCurrentUnit(
                    m_ConnectionRightDestinationDistance);

                Connection connection = new Connection();
                string xmlString = MComponent3D.GetPropertyObject("targetConnectionRight");
                connection.FromXmlString(xmlString);

                return Sym3DistanceUnit.ConvertToCurrentUnit(connection.Distance);
            }
            set
            {
                // Validation happens in metres after conversion.
                double newValue = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
                if (newValue < 0)
                    ThrowExceptionForUI("Connections/Right Destination Distance must >= 0");

                if (MComponent3D != null)
                {
                    Connection connection = new Connection();

                    // Preserves the current right destination Id while updating the distance.
                    if (ConnectionRightDestination == null)
                        connection.Id = 0;
                    else
                        connection.Id = ConnectionRightDestination.Identifier;

                    connection.Distance = newValue;
                    MComponent3D.SetPropertyObject("targetConnectionRight", connection);
                }
                m_ConnectionRightDestinationDistance = newValue;
                NotifyPropertyChanged("ConnectionRightDestinationDistance");
            }
        }
        #endregion //  Right Destination
        #endregion // Connections

		#region Sensors
		/// <summary>
		/// The left source photoeye trigger point
		/// </summary>
		[Browsable(true)]
		[Category("General")]
		[DisplayName("Left Source PESensor")]
		[Sym3Editor("Component3DEditor", "FENRATRA.ITriggerPoint.1")]
		[Unmanaged("sourceTriggerPointLeft")]
		[Sym3AlwaysRevert]
		public IBaseEquipment LeftSourcePESensor
		{
			get
			{
				// Read-only. The id comes from the field while detached, or from the component's
				// "sourceTriggerPointLeft" value while attached. Unlike the connection getters,
				// the detached path also resolves the id through the equipment lookup.
				long id = m_LeftSourcePEIdentifier;
				
				if (MComponent3D != null) id = MComponent3D.GetPropertyInt64("sourceTriggerPointLeft");

				return Sym3Project.Equipment.GetByIdentifier(id);
			}
		}

		/// <summary>
		/// The right source photoeye trigger point
		/// </summary>
		[Browsable(true)]
		[Category("General")]
		[DisplayName("Right Source PESensor")]
		[Sym3Editor("Component3DEditor", "FENRATRA.ITriggerPoint.1")]
		[Unmanaged("sourceTriggerPointRight")]
		[Sym3AlwaysRevert]
		public IBaseEquipment RightSourcePESensor
		{
			get
			{
				// The same scheme as the left sensor, using "sourceTriggerPointRight".
				long id = m_RightSourcePEIdentifier;
				
				if (MComponent3D != null) id = MComponent3D.GetPropertyInt64("sourceTriggerPointRight");

				return Sym3Project.Equipment.GetByIdentifier(id);
			}
		}
		#endregion // Sensors

		#region Logic

		/// <summary>
		/// The diverter rule to control the diverter operation
		/// </summary>
		[Browsable(true)]
        [Category("General")]
        [DisplayName("Divert Rule")]
        [Sym3Editor("Component3DEditor", "FENRATRA.IRule.1")]
        [Unmanaged("ruleId")]
        [Sym3ExportImport]
        public IBaseEquipment DivertRule
        {
            get
            {
                // The attached path stores only the rule's Int64 identifier under "ruleId" and
                // resolves it through the project equipment list.
                if (MComponent3D == null) return m_DivertRule;

                long id = MComponent3D.GetPropertyInt64("ruleId");

                return Sym3Project.Equipment.GetByIdentifier(id);
            }
            set
            {
                // A null rule is stored on the component as identifier 0.
                if (MComponent3D != null) MComponent3D.SetPropertyInt64("ruleId", value == null ? 0 : value.Identifier);
                m_DivertRule = value;

                NotifyPropertyChanged("DivertRule");
            }
        }

        [Browsable(true)]
        [Category("General")]
        [DisplayName("Divert Rule")]
        public long DivertRuleIdentifier
        {
            // Independent of DivertRule. It is filled from, and written to, the "Rule" XML
            // element.
            get { return m_DivertRuleIdentifier; }
            set { m_DivertRuleIdentifier = value; }
        }
        #endregion // Logic

        #region Geometry
        /// <summary>
		/// The diverter length
		/// </summary>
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
                // The stored value is in metres, so both paths convert it to the display unit.
                if (MComponent3D == null) return Sym3DistanceUnit.ConvertToCurrentUnit(m_Length);

                return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("length"));
			}
			set
			{
				// Unlike the connection distances, this check uses the display-unit value before
				// conversion, and it rejects zero as well as negatives. With millimetres as the
				// unit, 1400 passes and is stored as 1.4 m.
				if (value <= 0)
					ThrowExceptionForUI("Length must > 0");

				double newValue = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

				if (MComponent3D != null) MComponent3D.SetPropertyDouble("length", newValue);

				m_Length = newValue;
				NotifyPropertyChanged("Length");
			}
		}

		/// <summary>
		/// The diverter width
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
                // Same metre storage and conversion as Length.
                if (MComponent3D == null) return Sym3DistanceUnit.ConvertToCurrentUnit(m_Width);

                return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("width"));
			}
			set
			{
				// Zero and negative widths are rejected, in display units.
				if (value <= 0)
					ThrowExceptionForUI("Width must > 0");

				double newValue = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

				if (MComponent3D != null) MComponent3D.SetPropertyDouble("width", newValue);

				m_Width = newValue;
				NotifyPropertyChanged("Width");
			}
		}

		/// <summary>
		/// The diverter height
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
                // Height follows the same metre storage and conversion.
                if (MComponent3D == null) return Sym3DistanceUnit.ConvertToCurrentUnit(m_Height);

                return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("height"));
			}
			set
			{
				// Rejects zero and negative values before conversion.
				if (value <= 0)
					ThrowExceptionForUI("Height must > 0");

				double newValue = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
				
				if (MComponent3D != null) MComponent3D.SetPropertyDouble("height", newValue);

				m_Height = newValue;
				NotifyPropertyChanged("Height");
			}
		}
		#endregion // Geometry

		#region Diverter
		/// <summary>
		/// The diverter rotation speed
		/// </summary>
		[Browsable(true)]
		[Category("Kinematics")]
		[DisplayName("Rotation Speed")]
		[Unmanaged("rotationSpeed")]
        [Sym3ExportImport]
        public double RotationSpeed
		{
			get
			{
                // Returned as stored, with no unit conversion.
                if (MComponent3D == null) return m_RotationSpeed;

                return MComponent3D.GetPropertyDouble("rotationSpeed");
			}
			set
			{
				// Zero is allowed; only negative speeds are rejected.
				if (value < 0)
					ThrowExceptionForUI("Rotation Speed must >= 0");

				if (MComponent3D != null) MComponent3D.SetPropertyDouble("rotationSpeed", value);

				m_RotationSpeed = value;

				NotifyPropertyChanged("RotationSpeed");
			}
		}

		/// <summary>
		/// The diverter transfer speed, note that the run time transfer speed is not editable and
		/// will depend on the product speed
		/// </summary>
		[Browsable(true)]
		[Category("Kinematics")]
		[DisplayName("Transfer Speed")]
		[Unmanaged("transferSpeed")]
        [Sym3ExportImport]
        public double TransferSpeed
		{
			get
			{
                // Scaled as a distance. With millimetres as the display unit, the default 1 m/s is
                // shown as 1000.
                if (MComponent3D == null) return Sym3DistanceUnit.ConvertToCurrentUnit(m_TransferSpeed);

                return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("transferSpeed"));
			}
			set
			{
				// Checked before conversion; zero is accepted.
				if (value < 0)
					ThrowExceptionForUI("Transfer Speed must >= 0");

				double newValue = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

				if (MComponent3D != null) MComponent3D.SetPropertyDouble("transferSpeed", newValue);

				m_TransferSpeed = newValue;
				NotifyPropertyChanged("TransferSpeed");
			}
		}

		/// <summary>
		/// The diverter rotation angle
		/// </summary>
		[Browsable(true)]
		[Category("Kinematics")]
		[DisplayName("Rotation Angle")]
		[Unmanaged("rotationAngle")]
        [Sym3ExportImport]
        public double RotationAngle
		{
			get
			{
                // Stored and returned without conversion.
                if (MComponent3D == null) return m_RotationAngle;

                return MComponent3D.GetPropertyDouble("rotationAngle");
			}
			set
			{
				// Negative angles are rejected; this setter checks no upper limit.
				if (value < 0)
					ThrowExceptionForUI("Rotation Angle must >= 0");

				if (MComponent3D != null) MComponent3D.SetPropertyDouble("rotationAngle", value);

				m_RotationAngle = value;

				NotifyPropertyChanged("RotationAngle");
			}
		}

		/// <summary>
		/// The length of the diverter from pivot point to edge of product. If <= 0 then
		/// the diverter automatically calculate target length to push to opposite edge of
		/// the product
		/// </summary>
		[Browsable(true)]
		[Category("Kinematics")]
		[DisplayName("Target Length")]
		[Unmanaged("targetLength")]
        [Sym3ExportImport]
        public double TargetLength
		{
			get
			{
                // Converts the stored metres to the display unit on both paths.
                if (MComponent3D == null) return Sym3DistanceUnit.ConvertToCurrentUnit(m_TargetLength);

                return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("targetLength"));
			}
			set
			{
				// Zero passes, so the automatic mode described in the summary can be selected with
				// 0.
				if (value < 0)
					ThrowExceptionForUI("Diverter Target Length must >= 0");

				double newValue = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

				if (MComponent3D != null) MComponent3D.SetPropertyDouble("targetLength", newValue);

				m_TargetLength = newValue;
				NotifyPropertyChanged("TargetLength");
            }
        }
		/// <summary>
		/// The mode which the diverter will be transferring/diverting products
		/// </summary>
		[Browsable(true)]
		[Category("Kinematics")]
		[DisplayName("Divert Mode")]
		[Unmanaged("divertMode")]
        [Sym3ExportImport]
        public DivertMode DivertMode
        {
			get
			{
                // Stored on the component as an integer and cast back with no range check, so an
                // integer the enum does not name comes back as an unnamed DivertMode value.
                if (MComponent3D == null) return m_DivertMode;

                return (DivertMode)MComponent3D.GetPropertyInteger("divertMode");
			}
			set
			{
				if (MComponent3D != null) MComponent3D.SetPropertyInteger("divertMode", (int)value);

				m_DivertMode = value;

				NotifyPropertyChanged("DivertMode");
			}
		}
		
		/// <summary>
		/// If true, the left arm will be deployed into position otherwise moved into park position.
		/// This is used by Transfer Units with auto-diverter functionality
		/// </summary>
		[Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("Deploy Left")]
        [Sym3Watchable(true, Sym3WatchableType.Edit)]
        [Unmanaged("deployLeft")]
        [Sym3ExportImport]
        [Description("0 - Retracted, 1 - Deployed")]
        [Sym3Bindable]
        public bool DeployLeft
        {
			get
			{
                // Reads the component's boolean while attached. Undo and redo for this property
                // are handled separately in ApplyUndoableChange.
                if (MComponent3D == null) return m_DeployLeft;

                return MComponent3D.GetPropertyBoolean("deployLeft");
			}
			set
			{
				if (MComponent3D != null) MComponent3D.SetPropertyBoolean("deployLeft", value);

				m_DeployLeft = value;
				NotifyPropertyChanged("DeployLeft");
			}
		}

		/// <summary>
		/// If true, the right arm will be deployed into position otherwise moved into park position.
		/// This is used by Transfer Units with auto-diverter functionality
		/// </summary>
		[Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("Deploy Right")]
        [Sym3Watchable(true, Sym3WatchableType.Edit)]
        [Unmanaged("deployRight")]
        [Sym3ExportImport]
        [Description("0 - Retracted, 1 - Deployed")]
        [Sym3Bindable]
        public bool DeployRight
        {
			get
			{
                // Mirrors DeployLeft for the right arm, using "deployRight".
                if (MComponent3D == null) return m_DeployRight;

                return MComponent3D.GetPropertyBoolean("deployRight");
			}
			set
			{
				if (MComponent3D != null) MComponent3D.SetPropertyBoolean("deployRight", value);

				m_DeployRight = value;
				NotifyPropertyChanged("DeployRight");
			}
		}

		/// <summary>
		/// If true the diverter will stop transfer product when blocked
		/// </summary>
		[Browsable(true)]
		[Category("Kinematics")]
		[DisplayName("Stop When Blocked")]
		[Unmanaged("stopWhenBlocked")]
        [Sym3ExportImport]
        public bool StopWhenBlocked
		{
			get
			{
                // A plain boolean, kept on the component while attached and in the field
                // otherwise.
                if (MComponent3D == null) return m_StopWhenBlocked;

                return MComponent3D.GetPropertyBoolean("stopWhenBlocked");
			}
			set
			{
				if (MComponent3D != null) MComponent3D.SetPropertyBoolean("stopWhenBlocked", value);

				m_StopWhenBlocked = value;
				NotifyPropertyChanged("StopWhenBlocked");
			}
		}
		
		/// <summary>
		/// 0 = Use Target Length - this matches the Target Length exactly
		/// 1 = Match Source - this extends the Target Length to match the length
		/// of the side of the source conveyor it is diverting onto
		/// You have to force a equipment synchronisation for this to be applied by OPC
		/// </summary>
		[Browsable(true)]
		[Category("Kinematics")]
		[DisplayName("Match Source Speed")]
		[Unmanaged("matchSourceSpeed")]
        [Sym3ExportImport]
        public bool MatchSourceSpeed
		{
			get
			{
                // Reads the component's "matchSourceSpeed" boolean while attached.
                if (MComponent3D == null) return m_MatchSourceSpeed;

                return MComponent3D.GetPropertyBoolean("matchSourceSpeed");
			}
			set
			{
				// The null-conditional call skips the write while detached, matching the explicit
				// checks used in the other setters.
				MComponent3D?.SetPropertyBoolean("matchSourceSpeed", value);

				m_MatchSourceSpeed = value;
				NotifyPropertyChanged("MatchSourceSpeed");
			}
		}

		/// <summary>
		/// Indicates if this diverter will disable (drop to zero speed) ahead of the diverter when accumulation algorithm switches on
		/// The accumulation algorithm will just disable the rollers directly in front of the product generically simulating
		/// live accumulation
		/// </summary>
		[Browsable(true)]
		[Category("Kinematics")]
		[DisplayName("Enable Accumulation")]
		[Unmanaged("accumulationEnabled")]
        [Sym3ExportImport]
        public bool AccumulationEnabled
		{
			get
			{
                // Another plain boolean using the same attached-or-field pattern.
                if (MComponent3D == null) return m_AccumulationEnabled;

                return MComponent3D.GetPropertyBoolean("accumulationEnabled");
			}
			set
			{
				// Skipped while detached; the field is updated either way.
				MComponent3D?.SetPropertyBoolean("accumulationEnabled", value);

				m_AccumulationEnabled = value;
				NotifyPropertyChanged("AccumulationEnabled");
			}
		}
		#endregion // Diverter

		#region Operation
		[Browsable(false)]
		public override uint OperationModeAsUInt
        {
            get
            {
                // Worked cases: "SimulationController" maps to 0 and "ExternalController" to 1.
                // Null or any other string falls to the default and gives uint.MaxValue.
                switch (OperationMode)
                {
                    case DEFAULT_CONTROLLER: return 0;
					case "ExternalController": return 1;
					default: return uint.MaxValue;
				}
			}
		}

		[Browsable(true)]
		[Category("Operation")]
		[DisplayName("Operation Mode")]
		[Unmanaged("controllerName")]
        public override string OperationMode
		{
			get
			{
                // While attached, the mode is read back from the component's "controllerName"
                // string.
                if (MComponent3D == null) return m_operationMode;

                return MComponent3D.GetPropertyString("controllerName");
			}
			set
			{
				if (MComponent3D != null)
				{
					// Only while attached, any value other than exactly "ExternalController",
					// including null and text with different casing, is replaced with
					// DEFAULT_CONTROLLER. A detached diverter stores the value as given.
					if (value == null || value != "ExternalController")
						value = DEFAULT_CONTROLLER;

					MComponent3D.SetPropertyString("controllerName", value);
				}

				// When attached, the field receives the normalised value, so the field and the
				// component agree.
				m_operationMode = value;

				NotifyPropertyChanged("OperationMode");
			}
		}
		#endregion // Operation

		#region Visual
		/// <summary>
		/// The diverter colour
		/// </summary>
		[Browsable(true)]
		[Category("Visual")]
        [DisplayName("Color")]
        [Sym3Bindable]
        [Sym3Templatable(true)]
        [VisualItemState("visualPartPaddleColourResourceId")]
        public override IResourceColor Color
		{
			get
			{
                if (MComponent3D == null) return m_Color;

                // Attached diverters look up the colour through the paddle's colour resource id
                // key.
                return GetColor("visualPartPaddleColourResourceId");
			}
			set
			{
				// The field is set first in every case. The change event is raised only when
				// attached and when SetColor returns true, so detached assignments raise no
				// notification.
				m_Color = value;

				if ((MComponent3D != null) && SetColor("visualPartPaddleColourResourceId", value))
					NotifyPropertyChanged("Color");
			}
		}

		/// <summary>
		/// The diverter visible property
		/// </summary>
		[Browsable(true)]
		[Category("Visual")]
        [DisplayName("Visible")]
        [Sym3ExportImport]
		[Sym3Bindable]
        [VisualItemState("visualPartPaddleVisible")]
        [Sym3Templatable(true)]
        public override bool Visible
		{
			get
			{
                // Reads the paddle visibility flag from the component while attached.
                if (MComponent3D == null) return m_Visible;

                return MComponent3D.GetPropertyBoolean("visualPartPaddleVisible");
                    
			}
			set
			{
				// Unlike Color, this setter raises its notification whether or not a component is
				// attached.
				m_Visible = value;

				if (MComponent3D != null) MComponent3D.SetPropertyBoolean("visualPartPaddleVisible", value);

				NotifyPropertyChanged("Visible");
			}
		}

		/// <summary>
		/// Property to turn on/off the target area preview
		/// </summary>
		[Browsable(true)]
		[Category("Visual")]
		[DisplayName("Show Target Area")]
        [Sym3ExportImport]
        [Sym3Templatable(true)]
        public bool ShowTargetArea
		{
			get
			{
                // The component key "showTargetArea" is used directly here, although this property
                // carries no Unmanaged attribute naming it.
                if (MComponent3D == null) return m_ShowTargetArea;

                return MComponent3D.GetPropertyBoolean("showTargetArea");
			}
			set
			{
				if (MComponent3D != null) MComponent3D.SetPropertyBoolean("showTargetArea", value);

				m_ShowTargetArea = value;

				NotifyPropertyChanged("ShowTargetArea");
			}
		}

		/// <summary>
		/// Property to turn on/off the path preview
		/// </summary>
		[Browsable(true)]
		[Category("Visual")]
		[DisplayName("Show Path")]
        [Sym3ExportImport]
        [Sym3Templatable(true)]
        public bool ShowPath
		{
			get
			{
                // Uses the "showPath" key in the same way, likewise without an Unmanaged
                // attribute.
                if (MComponent3D == null) return m_ShowPath;

                return MComponent3D.GetPropertyBoolean("showPath");
			}
			set
			{
				if (MComponent3D != null) MComponent3D.SetPropertyBoolean("showPath", value);

				m_ShowPath = value;
				NotifyPropertyChanged("ShowPath");
			}
		}
		#endregion // Visual

		#region Commands
		/// <summary>
		/// The action to create a divert rule based on the diverter settings
		/// </summary>
		[ComponentAction("Create Divert Rule", Sym3SuiteProduct.All)]
		public void ActionCreateDivertRule()
		{
			// Without a component this returns at once, before ActionExecutionBefore is called.
			if (MComponent3D == null) return;

			// ActionExecutionBefore runs before the component carries out the action.
			ActionExecutionBefore("ActionCreateDivertRule", "Create Divert Rule");

			MComponent3D.PerformComponentAction("Create Divert Rule");
		}
		#endregion // Commands

		#region Xml
		public override string GetCopyPasteXml()
		{
			// The copy starts from ToXmlString, so an attached diverter, whose XML omits the
			// diverter-specific elements, has nothing of these to remove.
			XmlDocument xml = new XmlDocument();
			xml.LoadXml(ToXmlString());
			// These element names are removed so that a pasted copy carries no connection links,
			// connection distances or photoeye identifiers.
			string[] tagsToRemove = new string[]
			{
				"ConnectionLeftSource",
				"ConnectionLeftDestination",
				"ConnectionRightSource",
				"ConnectionRightDestination",
				"ConnectionLeftSourceDistance",
				"ConnectionLeftDestinationDistance",
				"ConnectionRightSourceDistance",
				"ConnectionRightDestinationDistance",
				"SourcePESensorLeft",
				"SourcePESensorRight"
			};

			// All matching nodes are gathered before any are removed. Names with no match are
			// simply absent from the result.
			var nodes = xml.GetElementsByTagNames(tagsToRemove);
			foreach (XmlNode node in nodes)
			{
				// The null-conditional call skips any node that has no parent.
				node.ParentNode?.RemoveChild(node);
			}

			return xml.OuterXml;
		}
		public override string ToXmlString()
		{
			// The name is escaped with SecurityElement.Escape, so characters such as & or < in the
			// name cannot break the attribute. TypeName and the version are inserted unescaped.
			string xmlText =
				$"<Component3D type=\"{TypeName}\" name=\"{System.Security.SecurityElement.Escape(Name)}\" version=\"{Sym3Project.CurrentProjectVersion}\">\n";
			ToolXmlFormatterHelper helper = new ToolXmlFormatterHelper();

			// The base class XML comes first inside the element, ahead of the diverter's own
			// elements.
			helper.AddString(base.ToXmlString());

			// Color is written only when set, as its resource id.
			if (Color != null)
			{
				helper.AddElement("Color", Color.Id);
			}

			// Visible is written only when it is false. On reading, a missing element leaves
			// Visible unchanged.
			if (!Visible)
			{
				helper.AddElement("Visible", Visible);
			}

			// The detailed elements are written only while detached; an attached diverter writes
			// only Color, Visible and the base output.
			if (MComponent3D == null)
			{
				// The identifier properties are written here, not the object links, so the output
				// does not depend on resolving equipment.
				helper.AddElement("Rule", DivertRuleIdentifier);

				// Rotation values are written as stored, with no unit conversion.
				helper.AddElement("RotationSpeed", RotationSpeed);
				helper.AddElement("RotationAngle", RotationAngle);
				
				// The getters return display units, so the values are converted back to metres.
				// With millimetres as the unit, a TransferSpeed of 1000 is written as 1.
				helper.AddElement("TransferSpeed", 
					Sym3DistanceUnit.ConvertCurrentUnitToMetres(TransferSpeed));
				helper.AddElement("TargetLength",
					Sym3DistanceUnit.ConvertCurrentUnitToMetres(TargetLength));

				// The enum is written as its integer value, which CompareFromXmlString casts back.
				helper.AddElement("DivertMode", (int)DivertMode);

				// Booleans are written as 1 or 0, matching CompareFromXmlString, which treats only
				// 1 as true.
				helper.AddElement("DeployLeft", DeployLeft ? 1 : 0);
				helper.AddElement("DeployRight", DeployRight ? 1 : 0);

				helper.AddElement("StopWhenBlocked", StopWhenBlocked ? 1 : 0);
				helper.AddElement("MatchSourceSpeed", MatchSourceSpeed ? 1 : 0);
				helper.AddElement("AccumulationEnabled", AccumulationEnabled ? 1 : 0);
				helper.AddElement("Controller", OperationMode);

				helper.AddElement("ConnectionLeftSource", ConnectionLeftSourceIdentifier);
				helper.AddElement("ConnectionLeftDestination", ConnectionLeftDestinationIdentifier);
				helper.AddElement("ConnectionRightSource", ConnectionRightSourceIdentifier);
				helper.AddElement("ConnectionRightDestination", ConnectionRightDestinationIdentifier);

				// The connection distances are also written in metres, whatever the display unit.
				helper.AddElement("ConnectionLeftSourceDistance",
					Sym3DistanceUnit.ConvertCurrentUnitToMetres(ConnectionLeftSourceDistance));
				helper.AddElement("ConnectionLeftDestinationDistance",
					Sym3DistanceUnit.ConvertCurrentUnitToMetres(ConnectionLeftDestinationDistance));
				helper.AddElement("ConnectionRightSourceDistance",
					Sym3DistanceUnit.ConvertCurrentUnitToMetres(ConnectionRightSourceDistance));
				helper.AddElement("ConnectionRightDestinationDistance",
					Sym3DistanceUnit.ConvertCurrentUnitToMetres(ConnectionRightDestinationDistance));

				helper.AddElement("Height", Sym3DistanceUnit.ConvertCurrentUnitToMetres(Height));
				helper.AddElement("Width", Sym3DistanceUnit.ConvertCurrentUnitToMetres(Width));
				helper.AddElement("Length", Sym3DistanceUnit.ConvertCurrentUnitToMetres(Length));

				helper.AddElement("ShowTargetArea", ShowTargetArea ? 1 : 0);
				helper.AddElement("ShowPath", ShowPath ? 1 : 0);
				// The photoeye identifiers are written straight from the fields, because these
				// sensors have no settable property.
				helper.AddElement("SourcePESensorLeft", m_LeftSourcePEIdentifier);
				helper.AddElement("SourcePESensorRight", m_RightSourcePEIdentifier);
			}

			// The helper's string form supplies the collected elements between the opening and
			// closing tags.
			return xmlText + helper + "</Component3D>\n";
		}

		public override void FromXmlString(string xmlText)
        {
            // Wraps the text in a helper and delegates to the helper-based overload.
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);

            FromXmlString(helper);
        }

		public override void FromXmlString(XElement rootElement)
		{
			// The same delegation as the string overload, starting from an already parsed element.
			IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(rootElement);

			FromXmlString(helper);
		}

		/// <summary>
        /// Sets the object attributes using the toolxml object.
        /// </summary>
        /// <param name="helper">the object providing the xml string manipulation.</param>
        public override void FromXmlString(IToolXmlToObjectHelper helper)
		{
			// do visible before Color
			if (helper.Exists("Visible")) Visible = helper.GetBoolean("Visible");

			if (helper.Exists("Color"))
			{
				// GetGuid yields a nullable value. Without a value the colour is cleared to null;
				// with one it is looked up by id in the project's Colors manager and cast to
				// IResourceColor.
				Guid? resId = helper.GetGuid("Color");
				Color = resId.HasValue ? (IResourceColor)((IBaseManager) Sym3Project.Colors).GetById(resId.Value) : null;
			}
			
			// The base state is applied after Visible and Color.
			base.FromXmlString(helper);

			// When attached, only Visible, Color and the base state are applied by this method.
			if (MComponent3D == null)
			{
				CompareFromXmlString(helper);
			}
        }

		public override void CompareFromXmlString(string xmlText)
		{
			IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);

			CompareFromXmlString(helper);
		}

		/// <summary>
		/// Sets the object attributes using the toolxml object.
		/// </summary>
		/// <param name="helper">the object providing the xml string manipulation.</param>
		public override void CompareFromXmlString(IToolXmlToObjectHelper helper)
		{
			// Every element is optional; a missing element leaves the current value unchanged.
			if (helper.Exists("Rule"))
			{
				long rule = helper.GetLong("Rule");
				DivertRuleIdentifier = rule;
			}

			// Rotation values are read without unit conversion, as they were written.
			if (helper.Exists("RotationSpeed")) RotationSpeed = helper.GetDouble("RotationSpeed");
			if (helper.Exists("RotationAngle")) RotationAngle = helper.GetDouble("RotationAngle");

			// The file holds metres. The value is converted to the display unit because the setter
			// converts it back. With millimetres: 2 becomes 2000, and the setter stores 2 m again.
			if (helper.Exists("TransferSpeed")) TransferSpeed =
				Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("TransferSpeed"));

			if (helper.Exists("TargetLength")) TargetLength =
				Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("TargetLength"));

			// The cast is unchecked, so an integer outside the named values is kept as is.
			if (helper.Exists("DivertMode")) DivertMode = (DivertMode)helper.GetInteger("DivertMode");

			// Only an exact 1 gives true; 0, 2 or any other integer gives false.
			if (helper.Exists("DeployLeft")) DeployLeft = helper.GetInteger("DeployLeft") == 1;
			if (helper.Exists("DeployRight")) DeployRight = helper.GetInteger("DeployRight") == 1;

			if (helper.Exists("StopWhenBlocked")) StopWhenBlocked = helper.GetInteger("StopWhenBlocked") == 1;
			if (helper.Exists("MatchSourceSpeed")) MatchSourceSpeed = helper.GetInteger("MatchSourceSpeed") == 1;
			if (helper.Exists("AccumulationEnabled")) AccumulationEnabled = helper.GetInteger("AccumulationEnabled") == 1;

			// Goes through the setter, so an attached diverter normalises the controller name.
			if (helper.Exists("Controller")) OperationMode = helper.GetString("Controller");

			if (helper.Exists("ConnectionLeftSource"))
			{
				// Only the identifier is stored; no equipment lookup happens here.
				long id = helper.GetLong("ConnectionLeftSource");
				ConnectionLeftSourceIdentifier = id;
			}

			if (helper.Exists("ConnectionLeftDestination"))
			{
				long id = helper.GetLong("ConnectionLeftDestination");
				ConnectionLeftDestinationIdentifier = id;
			}

			if (helper.Exists("ConnectionRightSource"))
			{
				long id = helper.GetLong("ConnectionRightSource");
				ConnectionRightSourceIdentifier = id;
			}

			if (helper.Exists("ConnectionRightDestination"))
			{
				long id = helper.GetLong("ConnectionRightDestination");
				ConnectionRightDestinationIdentifier = id;
			}

			// Distances go through their setters, so negative metre values are rejected.
			if (helper.Exists("ConnectionLeftSourceDistance")) ConnectionLeftSourceDistance =
				Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("ConnectionLeftSourceDistance"));

			if (helper.Exists("ConnectionLeftDestinationDistance")) ConnectionLeftDestinationDistance =
				Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("ConnectionLeftDestinationDistance"));

			if (helper.Exists("ConnectionRightSourceDistance")) ConnectionRightSourceDistance =
				Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("ConnectionRightSourceDistance"));

			if (helper.Exists("ConnectionRightDestinationDistance")) ConnectionRightDestinationDistance =
				Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("ConnectionRightDestinationDistance"));

			// Geometry passes through the setters, which reject zero and negative values after the
			// conversion to display units.
			if (helper.Exists("Height")) Height = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("Height"));
			if (helper.Exists("Width")) Width = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("Width"));
			if (helper.Exists("Length")) Length = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("Length"));
			if (helper.Exists("ShowTargetArea")) ShowTargetArea = helper.GetInteger("ShowTargetArea") == 1;
			if (helper.Exists("ShowPath")) ShowPath = helper.GetInteger("ShowPath") == 1;
			// The photoeye identifiers are assigned to the fields directly, with no change
			// notification.
			if (helper.Exists("SourcePESensorLeft")) m_LeftSourcePEIdentifier = helper.GetLong("SourcePESensorLeft");
			if (helper.Exists("SourcePESensorRight")) m_RightSourcePEIdentifier = helper.GetLong("SourcePESensorRight");
			
			// The base class reads its own state last, after the diverter-specific elements.
			base.CompareFromXmlString(helper);
		}
		#endregion // Xml
		#endregion // Public Properties
		#region Undo Redo
		/// <summary>
		/// Undo and redo of DeployLeft or DeployRight set only that arm; the other arm keeps its
		/// state. Every other property goes to the base handler.
		/// </summary>
		public override void ApplyUndoableChange(IUndoableChange change, string propertyName, UndoEditMode mode)
		{
			// Undo takes the Before snapshot; any other mode takes the After snapshot.
			object newValue = (mode == UndoEditMode.Undo) ? change.Before.PropertyValue : change.After.PropertyValue;

			if (propertyName == "DeployLeft")
			{
				// Assigning through the property updates the component and raises the
				// notification. The cast assumes the recorded value is a boolean.
				DeployLeft = (bool)newValue;
				return;
			}

			if (propertyName == "DeployRight")
			{
				DeployRight = (bool)newValue;
				return;
			}
			
			// Every property other than the two deploy flags is handled by the base class.
			base.ApplyUndoableChange(change, propertyName, mode);
		}
        #endregion // Undo Redo
    }
}
