/*
 * Wraps a high speed diverter so that its settings can be edited, bound and saved as XML, and also
 * defines a small equipment type descriptor for labels. Most settings follow one pattern: while a
 * 3D component (MComponent3D) is attached, reads and writes go to its named properties, and
 * otherwise to a backing field in this class. Setters update the backing field in both cases and
 * raise a change notification. Distances are kept in metres and converted to and from the current
 * display unit at the property boundary. ToXmlString writes the backing state when no component is
 * attached, and FromXmlString reads it back through CompareFromXmlString, which routes most values
 * through the same setters.
 */
using FENRATRA.Attributes;
using FENRATRA.Talnedor.Attributes;
using System;
using System.ComponentModel;
using System.IO;
using System.Xml.Linq;

namespace FENRATRA.Talnedor.Equipment
{
    /// <summary>
    /// Wrapper class for the High Speed Diverter.
    /// This class main purpose is to abstract the functionality of the High Speed Diverter, allowing the user to call the class methods rather than calling them directly from the SIM.
    /// </summary>
    [Sym3Equipment("HighSpeedDiverter", "HighSpeedDiverter", "High Speed Diverter", "Icon_Equipment_Diverter")]
    [Sym3Toolbox]
    [SupportsUserProperties("High Speed Diverter", "HighSpeedDiverter")]
    [Sym3Templatable]
    public class HighSpeedDiverter : EquipmentBase, IHighSpeedDiverter
    {
        #region Members
        /// <summary>
        /// Returned unchanged by ModuleName.
        /// </summary>
        public const string MODULE_NAME = "HighSpeedDiverter";

        /// <summary>
        /// Fallback for TypeName when no type equipment is set, and the constant value of
        /// SubTypeName.
        /// </summary>
        public const string TYPE_NAME = "HighSpeedDiverter";

        /// <summary>
        /// Shown by DisplayTypeName when no type equipment is set.
        /// </summary>
        public const string DISPLAY_NAME = "High Speed Diverter";

        /// <summary>
        /// Initial operation mode. OperationModeAsUInt maps it to 0, and the OperationMode setter
        /// puts it in place of any other value except "ExternalController" while a component is
        /// attached.
        /// </summary>
        public const string DEFAULT_CONTROLLER = "SimulationController";

        protected const string PART_ARMS = "Arms";

        /// <summary>
        /// Backing values for ShowTargetArea and ShowPath. The getters read them only while no 3D
        /// component is attached, but the setters keep them updated in both cases.
        /// </summary>
        private bool m_ShowTargetArea;
        private bool m_ShowPath;

        /// <summary>
        /// Distances in metres. The distance getters fall back to these only without a component,
        /// and the distance setters always store the converted value here.
        /// </summary>
        protected double m_connectionSourceDistance;
        protected double m_connectionDestinationDistance;
        /// <summary>
        /// These are plain fields: the ConnectionSource and ConnectionDestination properties
        /// neither read nor update them, so they can differ from the component's connection data.
        /// </summary>
        protected long m_ConnectionSourceIdentifier;
        protected long m_ConnectionDestinationIdentifier;
        /// <summary>
        /// Fallback identifiers for DivertRule and SourcePESensor when no component is attached. 0
        /// means no object, and the getters then return null without a lookup.
        /// </summary>
        protected long m_DivertRuleIdentifier;
        protected bool m_StopWhenBlocked;
        protected bool m_Deploy;
        protected double m_TargetLength;
        protected long m_SourcePESensorIdentifier;
        /// <summary>
        /// Geometry and speed defaults. Width, height and transfer speed are held in metres, as
        /// their getters convert from metres, while rotation speed is stored and returned without
        /// any unit conversion.
        /// </summary>
        protected double m_Width = 1.3;
        protected double m_Height = 0.33;
        protected double m_RotationSpeed = 120.0;
        protected double m_TransferSpeed = 1.0;
        #endregion

        #region Constructors
        /// <summary>
        /// Initialises a new instance of the HighSpeedDiverter class.
        /// </summary>
        /// <param name="project">A reference to the FENRATRA project instance.</param>
        public HighSpeedDiverter(IBaseProject project) :
            base(project)
        {
            // m_operationMode is inherited. Assigning it here, after the base constructor, makes
            // the fallback mode start as the simulation controller.
            m_operationMode = DEFAULT_CONTROLLER;
        }

        /// <summary>
        /// Initialises a new instance of the HighSpeedDiverter class.
        /// </summary>
        /// <param name="project">A reference to the FENRATRA project instance.</param>
        /// <param name="xml">The xml holding the property values to copy into the underling component instance.</param>
        public HighSpeedDiverter(IBaseProject project, string xml) :
            base(project, xml)
        {
            // The base constructor has already processed the XML before this line runs, so the
            // fallback mode is reset to the simulation controller afterwards. The attached
            // component's own controllerName is not touched here.
            m_operationMode = DEFAULT_CONTROLLER;
        }

        /// <summary>
        /// Initialises a new instance of the HighSpeedDiverter class.
        /// </summary>
        /// <param name="project">A reference to the FENRATRA project instance.</param>
        /// <param name="name">The name of the underling component instance.</param>
        /// <param name="identifier">The identifier of the underling component instance.</param>
        public HighSpeedDiverter(IBaseProject project, string name, long identifier) :
            base(project, name, identifier)
        {
            // Same fallback mode as the other two constructors.
            m_operationMode = DEFAULT_CONTROLLER;
        }
        #endregion

        #region Properties
        public override string ModuleName
        {
            get
            {
                return MODULE_NAME;
            }
        }

        /// <summary>
        /// Resolved in three steps: no type equipment gives the constant, an ITypeMyEquipment gives
        /// its own Name, and any other type gives its ComponentTypeName. ToXmlString writes this
        /// value as the type attribute.
        /// </summary>
        public override string TypeName
        {
            get
            {
                if (TypeEquipment == null)
                {
                    return TYPE_NAME;
                }

                if (TypeEquipment is ITypeMyEquipment)
                {
                    return TypeEquipment.Name;
                }

                return TypeEquipment.ComponentTypeName;
            }
        }

        public override string SubTypeName
        {
            get
            {
                return TYPE_NAME;
            }
        }

        /// <summary>
        /// Uses the type equipment's Name when one is set, otherwise the constant display name.
        /// </summary>
        public override string DisplayTypeName
        {
            get
            {
                if (TypeEquipment == null)
                {
                    return DISPLAY_NAME;
                }

                return TypeEquipment.Name;
            }
        }

        /// <summary>
        /// Both icon sizes come from the diverter resources regardless of the type equipment.
        /// </summary>
        public override object Image16
        {
            get
            {
                return Properties.Resources.Equipment_Diverter_16;
            }
        }

        public override object Image32
        {
            get
            {
                return Properties.Resources.Equipment_Diverter_32;
            }
        }

        #region General

        /// <summary>
        /// Gets or sets the Conection Source.
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [DisplayName("Connections/Source")]
        [Sym3Editor("Component3DEditor", new string[] { "Transport Interface" })]
        [Unmanaged("sourceConnection")]
        [Sym3ExportImport(ExportImportFlag.Never)]
        public IBaseEquipment ConnectionSource
        {
            // The component stores the source link as a serialised Connection holding both an
            // identifier and a distance. This getter parses it and resolves only the identifier
            // against the project's equipment. There is no fallback field, so without a component
            // null is returned.
            get
            {
                if (MComponent3D == null)
                {
                    return null;
                }

                Connection connection = new Connection();
                string xml = MComponent3D.GetPropertyObject("sourceConnection");
                connection.FromXmlString(xml);

                return Sym3Project.Equipment.GetByIdentifier(connection.Id);
            }
            set
            {
                if (MComponent3D != null)
                {
                    Connection connection = new Connection();
                    // User is deleting the value by setting it to null.
                    if (value == null)
                    {
                        // Clearing the link writes identifier 0, the same value the distance
                        // setter writes when no source is found.
                        connection.Id = 0;
                    }
                    else
                    {
                        connection.Id = value.Identifier;
                    }
                    // The distance is read back through ConnectionSourceDistance, which returns it
                    // in the current unit, and then converted to metres again. Changing the linked
                    // equipment therefore leaves the stored distance as it was.
                    connection.Distance = Sym3DistanceUnit.ConvertCurrentUnitToMetres(ConnectionSourceDistance);            // Keep the current value
                    MComponent3D.SetPropertyObject("sourceConnection", connection);
                }
                // The notification is raised even when no component is attached and nothing was
                // stored.
                NotifyPropertyChanged("ConnectionSource");
            }
        }


        /// <summary>
        /// Plain identifier used by ToXmlString and CompareFromXmlString while no component is
        /// attached. It is never read from or written to the component's sourceConnection, and its
        /// setter raises no change notification.
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [DisplayName("Connections/Source")]
        public long ConnectionSourceIdentifier
        {
            get
            {
                return m_ConnectionSourceIdentifier;
            }

            set
            {
                m_ConnectionSourceIdentifier = value;
            }
        }


        /// <summary>
        /// Gets or sets the Connection Source Distance.
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [DisplayName("Connections/Source Distance")]
        [Unmanaged("sourceConnection")]
        [Sym3ExportImport()]
        public double ConnectionSourceDistance
        {
            get
            {
                if (MComponent3D == null)
                {
                    // Without a component, the fallback in metres is converted to the current
                    // unit. With one, the distance is taken from the stored Connection instead.
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_connectionSourceDistance);
                }

                Connection connection = new Connection();
                string connectionXml = MComponent3D.GetPropertyObject("sourceConnection");
                connection.FromXmlString(connectionXml);

                return Sym3DistanceUnit.ConvertToCurrentUnit(connection.Distance);
            }
            set
            {
                // The check applies to the value as entered in the current unit, before it is
                // converted to metres.
                if (value < 0)
                {
                    ThrowExceptionForUI("Connections/Source Distance must >= 0");
                }

                double newValue = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

                if (MComponent3D != null)
                {
                    Connection connection = new Connection();
                    // The linked equipment is found through the ConnectionSource getter, which
                    // parses the stored Connection, so the same identifier is written back
                    // together with the new distance. If that lookup yields no object, identifier
                    // 0 is written instead.
                    if (ConnectionSource == null)
                    {
                        connection.Id = 0;
                    }
                    else
                    {
                        connection.Id = ConnectionSource.Identifier;
                    }
                    connection.Distance = newValue;
                    MComponent3D.SetPropertyObject("sourceConnection", connection);
                }

                // The fallback field is updated whether or not a component is attached.
                m_connectionSourceDistance = newValue;
                NotifyPropertyChanged("ConnectionSourceDistance");
            }
        }

        /// <summary>
        /// Gets or sets the Conection Destination.
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [DisplayName("Connections/Destination")]
        [Sym3Editor("Component3DEditor", new string[] { "Transport Interface" })]
        [Unmanaged("targetConnection")]
        [Sym3ExportImport(ExportImportFlag.Never)]
        public IBaseEquipment ConnectionDestination
        {
            // Mirrors ConnectionSource, using the component's targetConnection entry instead of
            // sourceConnection.
            get
            {
                if (MComponent3D == null)
                {
                    return null;
                }

                Connection connection = new Connection();
                string xml = MComponent3D.GetPropertyObject("targetConnection");
                connection.FromXmlString(xml);

                return Sym3Project.Equipment.GetByIdentifier(connection.Id);
            }
            set
            {
                if (MComponent3D != null)
                {
                    Connection connection = new Connection();
                    // User is deleting the value by setting it to null.
                    if (value == null)
                    {
                        connection.Id = 0;
                    }
                    else
                    {
                        connection.Id = value.Identifier;
                    }
                    // As for the source, the current distance is round-tripped through the current
                    // unit so that only the identifier changes.
                    connection.Distance = Sym3DistanceUnit.ConvertCurrentUnitToMetres(ConnectionDestinationDistance);            // Keep the current value
                    MComponent3D.SetPropertyObject("targetConnection", connection);
                }
                NotifyPropertyChanged("ConnectionDestination");
            }
        }

        /// <summary>
        /// Mirrors ConnectionSourceIdentifier for the destination: a plain field with no link to
        /// the component and no notification.
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [DisplayName("Connections/Destination")]
        public long ConnectionDestinationIdentifier
        {
            get
            {
                return m_ConnectionDestinationIdentifier;
            }

            set
            {
                m_ConnectionDestinationIdentifier = value;
            }
        }

        /// <summary>
        /// Gets or sets the Connection Destination Distance.
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [DisplayName("Connections/Destination Distance")]
        [Unmanaged("targetConnection")]
        [Sym3ExportImport()]
        public double ConnectionDestinationDistance
        {
            get
            {
                if (MComponent3D == null)
                {
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_connectionDestinationDistance);
                }

                Connection connection = new Connection();
                string connectionXml = MComponent3D.GetPropertyObject("targetConnection");
                connection.FromXmlString(connectionXml);

                return Sym3DistanceUnit.ConvertToCurrentUnit(connection.Distance);
            }
            set
            {
                if (value < 0)
                {
                    ThrowExceptionForUI("Connections/Destination Distance must >= 0");
                }

                double newValue = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

                if (MComponent3D != null)
                {
                    Connection connection = new Connection();
                    // Keeps the identifier in the same way as the source distance setter, here
                    // through the ConnectionDestination getter.
                    if (ConnectionDestination == null)
                    {
                        connection.Id = 0;
                    }
                    else
                    {
                        connection.Id = ConnectionDestination.Identifier;
                    }
                    connection.Distance = newValue;
                    MComponent3D.SetPropertyObject("targetConnection", connection);
                }

                m_connectionDestinationDistance = newValue;
                NotifyPropertyChanged("ConnectionDestinationDistance");
            }
        }
        /// <summary>
        /// Gets or sets the Source PESensor.
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [DisplayName("Source PESensor")]
        [Sym3Editor("Component3DEditor", new string[] { "FENRATRA.ITriggerPoint.1" })]
        [Unmanaged("sourceTriggerPoint")]
        [Sym3AlwaysRevert]
        public IBaseEquipment SourcePESensor
        {
            // With a component attached, its stored sourceTriggerPoint identifier replaces the
            // fallback field. A 0 from either source yields null without consulting the project.
            get
            {
                long identifier = m_SourcePESensorIdentifier;
                if (this.MComponent3D != null)
                {
                    identifier = this.MComponent3D.GetPropertyInt64("sourceTriggerPoint");
                }
                if (identifier != 0)
                {
                    return Sym3Project.Equipment.GetByIdentifier(identifier);
                }
                return null;
            }
            // A null value clears the link by storing 0, both in the component when one is
            // attached and in the fallback field.
            set
            {
                long identifier = 0;
                if (value != null)
                {
                    identifier = value.Identifier;
                }
                if (this.MComponent3D != null)
                {
                    this.MComponent3D.SetPropertyInt64("sourceTriggerPoint", identifier);
                }
                m_SourcePESensorIdentifier = identifier;
                NotifyPropertyChanged("SourcePESensor");
            }
        }
        /// <summary>
        /// Gets or sets the Divert Rule.
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [DisplayName("Divert Rule")]
        [Sym3Editor("Component3DEditor", new string[] { "FENRATRA.IRule.1" })]
        [Unmanaged("ruleId")]
        [Sym3ExportImport()]
        public IBaseEquipment DivertRule
        {
            // Same pattern as SourcePESensor, keyed on the component's ruleId entry.
            get
            {
                long identifier = m_DivertRuleIdentifier;
                if (this.MComponent3D != null)
                {
                    identifier = this.MComponent3D.GetPropertyInt64("ruleId");
                }
                if (identifier != 0)
                {
                    return Sym3Project.Equipment.GetByIdentifier(identifier);
                }
                return null;
            }
            set
            {
                long identifier = 0;
                if (value != null)
                {
                    identifier = value.Identifier;
                }
                if (this.MComponent3D != null)
                {
                    this.MComponent3D.SetPropertyInt64("ruleId", identifier);
                }
                m_DivertRuleIdentifier = identifier;
                NotifyPropertyChanged("DivertRule");
            }
        }


        /// <summary>
        /// Gets the divert rule indentifier.
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [DisplayName("Divert Rule")]
        public long DivertRuleIdentifier
        {
            // Returns the fallback field only, not the component's ruleId. It holds the last value
            // set through DivertRule or loaded by CompareFromXmlString.
            get
            {
                return m_DivertRuleIdentifier;
            }
        }
        #endregion

        #region Geometry
        /// <summary>
        /// Gets or sets the Width.
        /// </summary>
        [Browsable(true)]
        [Category("Geometry")]
        [DisplayName("Width")]
        [Unmanaged("width")]
        [Sym3ExportImport()]
        [Sym3Templatable(true)]
        public double Width
        {
            // Stored in metres and converted to the current unit when read, taken from the
            // component's width when one is attached.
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
                // The lower bound is compared with the value as entered in the current unit,
                // before it is converted to metres.
                if (value < 1.1)
                {
                    ThrowExceptionForUI("Width must >= 1.1");
                }
                double newValue = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("width", newValue);
                }
                m_Width = newValue;
                NotifyPropertyChanged("Width");
            }
        }

        /// <summary>
        /// Gets or sets the Height.
        /// </summary>
        [Browsable(true)]
        [Category("Geometry")]
        [DisplayName("Height")]
        [Unmanaged("height")]
        [Sym3ExportImport()]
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
                // Zero is rejected here, whereas the speed, length and distance setters accept 0.
                if (value <= 0)
                {
                    ThrowExceptionForUI("Height must > 0");
                }
                double newValue = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("height", newValue);
                }
                m_Height = newValue;
                NotifyPropertyChanged("Height");
            }
        }
        #endregion

        #region Kinematics
        /// <summary>
        /// Gets or sets the Arm Rotation Speed.
        /// </summary>
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("Rotation Speed")]
        [Unmanaged("rotationSpeed")]
        [Sym3ExportImport()]
        public double RotationSpeed
        {
            // Unlike the other kinematic values, rotation speed passes through without distance
            // unit conversion in both directions, and ToXmlString writes it as is.
            get
            {
                if (MComponent3D == null)
                {
                    return m_RotationSpeed;
                }
                return MComponent3D.GetPropertyDouble("rotationSpeed");
            }
            set
            {
                if (value < 0)
                {
                    ThrowExceptionForUI("Rotation Speed must >= 0");
                }
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("rotationSpeed", value);
                }
                m_RotationSpeed = value;
                NotifyPropertyChanged("RotationSpeed");
            }
        }

        /// <summary>
        /// Gets or sets the Transfer Speed.
        /// </summary>
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("Transfer Speed")]
        [Unmanaged("transferSpeed")]
        [Sym3ExportImport()]
        public double TransferSpeed
        {
            get
            {
                if (MComponent3D == null)
                {
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_TransferSpeed);
                }
                return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("transferSpeed"));
            }
            // Converted through the distance unit functions in both directions, so callers see it
            // in the current distance unit while the stored value is metres-based.
            set
            {
                if (value < 0)
                {
                    ThrowExceptionForUI("Transfer Speed must >= 0");
                }
                double newValue = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("transferSpeed", newValue);
                }
                m_TransferSpeed = newValue;
                NotifyPropertyChanged("TransferSpeed");
            }
        }

        /// <summary>
        /// Gets or sets the Target Length.
        /// </summary>
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("Target Length")]
        [Unmanaged("targetLength")]
        [Sym3ExportImport()]
        [Sym3AlwaysRevert]
        public double TargetLength
        {
            // Held only in the component's targetLength or the fallback field. ToXmlString and
            // CompareFromXmlString do not include it.
            get
            {
                if (MComponent3D == null)
                {
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_TargetLength);
                }
                return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("targetLength"));
            }
            set
            {
                if (value < 0)
                {
                    ThrowExceptionForUI("Diverter Target Length must >= 0");
                }
                double newValue = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("targetLength", newValue);
                }
                m_TargetLength = newValue;
                NotifyPropertyChanged("TargetLength");
            }
        }

        /// <summary>
        /// Gets or sets the Deploy.
        /// </summary>
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("Deploy")]
        [Sym3Watchable(true)]        
        [Unmanaged("deploy")]
        [Sym3ExportImport()]
        [Description("0 - Retracted, 1 - Deployed")]
        [Sym3Bindable()]
        public bool Deploy
        {
            // A boolean in the component. The XML methods encode it as 1 or 0, and any integer
            // other than 1 reads back as false.
            get
            {
                if (MComponent3D == null)
                {
                    return m_Deploy;
                }
                return MComponent3D.GetPropertyBoolean("deploy");
            }
            set
            {
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyBoolean("deploy", value);
                }
                m_Deploy = value;
                NotifyPropertyChanged("Deploy");
            }
        }

        /// <summary>
        /// Gets or sets the Stop When Blocked.
        /// </summary>
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("Stop When Blocked")]
        [Unmanaged("stopWhenBlocked")]
        [Sym3ExportImport()]
        public bool StopWhenBlocked
        {
            // Same boolean pattern and 1 or 0 XML encoding as Deploy.
            get
            {
                if (MComponent3D == null)
                {
                    return m_StopWhenBlocked;
                }
                return MComponent3D.GetPropertyBoolean("stopWhenBlocked");
            }
            set
            {
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyBoolean("stopWhenBlocked", value);
                }
                m_StopWhenBlocked = value;
                NotifyPropertyChanged("StopWhenBlocked");
            }
        }
        #endregion
        /// <summary>
        /// Gets the integer representation of the OperationMode property.
        /// </summary>
        [Browsable(false)]
        [Sym3MergeIgnore()]
        public override uint OperationModeAsUInt
        {
            // Maps the current mode to a number: the simulation controller gives 0,
            // "ExternalController" gives 1, and any other string, null included, gives
            // uint.MaxValue. For example, "Manual" stored while no component is attached is kept
            // by the setter and maps to uint.MaxValue here.
            get
            {
                switch (this.OperationMode)
                {
                    case DEFAULT_CONTROLLER:
                        return 0;

                    case "ExternalController":
                        return 1;

                }
                return uint.MaxValue;
            }
        }

        /// <summary>
        /// Gets or sets the Operation Mode.
        /// </summary>
        [Browsable(true)]
        [Category("Operation")]
        [DisplayName("Operation Mode")]
        [Unmanaged("controllerName")]
        public override string OperationMode
        {
            get
            {
                // Reads the component's controllerName when one is attached, otherwise the
                // inherited fallback field.
                if (MComponent3D == null)
                {
                    return m_operationMode;
                }
                return MComponent3D.GetPropertyString("controllerName");
            }
            set
            {
                if (MComponent3D != null)
                {
                    // Only with a component attached is the value normalised. Anything other than
                    // exactly "ExternalController", including null or a different case such as
                    // "externalcontroller", becomes the simulation controller. Without a
                    // component, the value is stored unchanged, even null.
                    if (value == null || value != "ExternalController")
                    {
                        value = DEFAULT_CONTROLLER;
                    }
                    MComponent3D.SetPropertyString("controllerName", value);
                }
                // The fallback field receives the normalised value only when a component was
                // attached.
                m_operationMode = value;
                NotifyPropertyChanged("OperationMode");
            }
        }

        #region Visual

        /// <summary>
        /// Gets or sets the Color.
        /// </summary>
        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Color")]
        [Sym3Bindable()]
        [Sym3Templatable(true)]
        [VisualItemState("visualPartColourResourceId")]
        public override IResourceColor Color
        {
            // Delegates entirely to the base property.
            get
            {
                return base.Color;
            }
            set
            {
                base.Color = value;
            }
        }

        /// <summary>
        /// Gets or sets the whether the equipment is visible.
        /// </summary>
        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Visible")]
        [Sym3ExportImport()]
        [Sym3Bindable()]
        [Sym3Templatable(true)]
        [VisualItemState("visualPartVisible")]
        public override bool Visible
        {
            // Delegates entirely to the base property. ToXmlString writes it only when it is
            // false.
            get
            {
                return base.Visible;
            }

            set
            {
                base.Visible = value;
            }
        }

        /// <summary>
        /// Gets or sets whether the target area of the equipment is visible.
        /// </summary>
        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Show Target Area")]
        [Sym3ExportImport()]
        public bool ShowTargetArea
        {
            // Backed by the component when one is attached, otherwise by the fallback field. It is
            // saved to XML as 1 or 0.
            get
            {
                if (this.MComponent3D == null)
                {
                    return m_ShowTargetArea;
                }
                return this.MComponent3D.GetPropertyBoolean("showTargetArea");
            }

            set
            {
                if (this.MComponent3D != null)
                {
                    this.MComponent3D.SetPropertyBoolean("showTargetArea", value);
                }
                m_ShowTargetArea = value;
                NotifyPropertyChanged("ShowTargetArea");
            }
        }

        /// <summary>
        /// Gets or sets the whether the path of the equipment is visible.
        /// </summary>
        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Show Path")]
        [Sym3ExportImport()]
        public bool ShowPath
        {
            // Same pattern and 1 or 0 XML encoding as ShowTargetArea.
            get
            {
                if (this.MComponent3D == null)
                {
                    return m_ShowPath;
                }
                return this.MComponent3D.GetPropertyBoolean("showPath");
            }

            set
            {
                if (this.MComponent3D != null)
                {
                    this.MComponent3D.SetPropertyBoolean("showPath", value);
                }
                m_ShowPath = value;
                NotifyPropertyChanged("ShowPath");
            }
        }
        #endregion

        #endregion
        #region Component Actions
        /// <summary>
        /// Does nothing when no component is attached. Otherwise ActionExecutionBefore is called
        /// with the method name and a label, and then the command is forwarded to the component by
        /// its display name.
        /// </summary>
        [ComponentAction("Create Divert Rule", Sym3SuiteProduct.Virtual)]
        public void ActionCreateDivertRule()
        {
            if (MComponent3D == null)
            {
                return;
            }

            ActionExecutionBefore("ActionCreateDivertRule", "Create Divert Rule");

            MComponent3D.PerformComponentAction("Create Divert Rule");
        }

        /// <summary>
        /// Same sequence as ActionCreateDivertRule. The label "Deploy Retract" passed to
        /// ActionExecutionBefore differs from the "Deploy/Retract" command string sent to the
        /// component.
        /// </summary>
        [ComponentAction("Deploy/Retract", Sym3SuiteProduct.Virtual)]
        public void ActionDeployRetract()
        {
            if (MComponent3D == null)
            {
                return;
            }

            ActionExecutionBefore("ActionDeployRetract", "Deploy Retract");

            MComponent3D.PerformComponentAction("Deploy/Retract");
        }
        #endregion

        #region Methods
        /// <summary>
        /// Builds the Component3D element as text: the opening tag, then the base XML, then this
        /// class's elements, then the closing tag. The name is escaped with SecurityElement.Escape
        /// so that characters such as &amp; or &lt; keep the attribute well formed.
        /// </summary>
        public override string ToXmlString()
        {
            string xmlText = string.Format("<Component3D type=\"{0}\" name=\"{1}\" version=\"{2}\">\n",
                TypeName,
                System.Security.SecurityElement.Escape(Name),
                Sym3Project.CurrentProjectVersion);

            ToolXmlFormatterHelper xml = new ToolXmlFormatterHelper();
            xml.AddString(base.ToXmlString());

            if (Color != null)
            {
                xml.AddElement("Color", Color.Id);
            }

            // Visible is written only when false. FromXmlString changes Visible only if the
            // element exists, so a missing element leaves the current visibility as it is.
            if (!Visible)
            {
                xml.AddElement("Visible", Visible);
            }

            // The diverter's settings are written only when no component is attached. With one
            // attached, the output holds just the base content, the colour and the visibility.
            if (MComponent3D == null)
            {
                // Some element names differ from the property names (Rule, Controller,
                // ConnectionSource), and CompareFromXmlString reads back these same names.
                xml.AddElement("Rule", m_DivertRuleIdentifier);
                xml.AddElement("SourcePESensor", m_SourcePESensorIdentifier);
                xml.AddElement("RotationSpeed", RotationSpeed);
                // Distance-type values are read through their getters in the current unit and
                // converted back, so the XML carries the metres-based values.
                xml.AddElement("TransferSpeed", Sym3DistanceUnit.ConvertCurrentUnitToMetres(TransferSpeed));
                // Booleans are written as 1 or 0.
                xml.AddElement("Deploy", Deploy ? 1 : 0);
                xml.AddElement("StopWhenBlocked", StopWhenBlocked ? 1 : 0);
                xml.AddElement("Controller", this.OperationMode);
                xml.AddElement("ConnectionSource", ConnectionSourceIdentifier);
                xml.AddElement("ConnectionDestination", ConnectionDestinationIdentifier);
                xml.AddElement("ConnectionDestinationDistance", Sym3DistanceUnit.ConvertCurrentUnitToMetres(ConnectionDestinationDistance));
                xml.AddElement("ConnectionSourceDistance", Sym3DistanceUnit.ConvertCurrentUnitToMetres(ConnectionSourceDistance));
                xml.AddElement("Height",      Sym3DistanceUnit.ConvertCurrentUnitToMetres(Height));
                xml.AddElement("Width", Sym3DistanceUnit.ConvertCurrentUnitToMetres(Width));
                xml.AddElement("ShowTargetArea", ShowTargetArea ? 1 : 0);
                xml.AddElement("ShowPath", ShowPath ? 1 : 0);
            }

            xmlText += xml.ToString();

            xmlText += "</Component3D>\n";

            return xmlText;
        }

        /// <summary>
        /// Both string and XElement overloads wrap their input in a ToolXmlToObjectHelper and hand
        /// it to the helper overload.
        /// </summary>
        public override void FromXmlString(string xmlText)
        {
            ToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);
            FromXmlString(helper);
        }

        public override void FromXmlString(XElement rootElement)
        {
            ToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(rootElement);
            FromXmlString(helper);
        }

        /// <summary>
        /// Visible and Color are applied first, then the base class reads its part. The diverter's
        /// own elements are read only while no component is attached, which matches when
        /// ToXmlString writes them.
        /// </summary>
        public override void FromXmlString(IToolXmlToObjectHelper helper)
        {
            if (helper.Exists("Visible"))
            {
                this.Visible = helper.GetBoolean("Visible");
            }

            if (helper.Exists("Color"))
            {
                Guid? id = helper.GetGuid("Color");
                // A missing guid clears the colour, and a resource that is not an IResourceColor
                // also yields null through the as cast.
                this.Color = id.HasValue ? Sym3Project.Colors.GetById(id.Value) as IResourceColor : null;
            }

            base.FromXmlString(helper);

            if (MComponent3D == null)
            {
                this.CompareFromXmlString(helper);
            }
        }

        /// <summary>
        /// Unlike FromXmlString, this path applies the diverter elements whether or not a component
        /// is attached.
        /// </summary>
        public override void CompareFromXmlString(string xmlText)
        {
            ToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);

            this.CompareFromXmlString(helper);
        }

        /// <summary>
        /// Each element is applied only if present, so a partial XML changes just the values it
        /// lists. Rule and SourcePESensor go straight into fallback fields without a notification.
        /// Most other values go through the property setters, which validate, write to the
        /// component when attached and raise notifications.
        /// </summary>
        public override void CompareFromXmlString(IToolXmlToObjectHelper helper)
        {
            if (helper.Exists("Rule"))
            {
                long identifier = helper.GetLong("Rule");
                m_DivertRuleIdentifier = identifier;
            }

            if (helper.Exists("SourcePESensor"))
            {
                long identifier = helper.GetLong("SourcePESensor");
                m_SourcePESensorIdentifier = identifier;
            }

            if (helper.Exists("RotationSpeed"))
            {
                // Rotation speed is applied unconverted, matching how ToXmlString writes it.
                RotationSpeed = helper.GetDouble("RotationSpeed");
            }

            if (helper.Exists("TransferSpeed"))
            {
                // The XML holds metres. Converting to the current unit first lets the setter
                // convert back, so 2.0 in the file is stored as 2.0 metres. A value that fails a
                // setter's check, such as a negative one, is reported through ThrowExceptionForUI
                // at this point.
                TransferSpeed = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("TransferSpeed"));
            }

            if (helper.Exists("Deploy"))
            {
                // Only 1 means true; 0 or any other integer gives false.
                Deploy = helper.GetInteger("Deploy") == 1;
            }

            if (helper.Exists("StopWhenBlocked"))
            {
                StopWhenBlocked = helper.GetInteger("StopWhenBlocked") == 1;
            }

            if (helper.Exists("Controller"))
            {
                // Goes through the OperationMode setter, so with a component attached an unknown
                // controller name is replaced by the simulation controller.
                OperationMode = helper.GetString("Controller");
            }

            if (helper.Exists("ConnectionSource"))
            {
                long identifier = helper.GetLong("ConnectionSource");
                // Only the plain identifier fields are set. These two elements leave the
                // component's connection data unchanged.
                ConnectionSourceIdentifier = identifier;
            }

            if (helper.Exists("ConnectionDestination"))
            {
                long identifier = helper.GetLong("ConnectionDestination");
                ConnectionDestinationIdentifier = identifier;
            }

            if (helper.Exists("ConnectionDestinationDistance"))
            {
                // The distance setters keep whatever linked equipment the component currently
                // stores, so distances and identifiers are loaded independently.
                ConnectionDestinationDistance = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("ConnectionDestinationDistance"));
            }

            if (helper.Exists("ConnectionSourceDistance"))
            {
                ConnectionSourceDistance = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("ConnectionSourceDistance"));
            }

            if (helper.Exists("Height"))
            {
                Height = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("Height"));
            }

            if (helper.Exists("Width"))
            {
                // Width is checked against its minimum after conversion to the current unit, so a
                // width in the file below that bound is rejected just like user input.
                Width = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("Width"));
            }

            if (helper.Exists("ShowTargetArea"))
            {
                ShowTargetArea = (helper.GetInteger("ShowTargetArea") == 1);
            }

            if (helper.Exists("ShowPath"))
            {
                ShowPath = (helper.GetInteger("ShowPath") == 1);
            }

            // The base class's compare step runs last, after all the diverter values have been
            // applied.
            base.CompareFromXmlString(helper);
        }
        #endregion
    }

    #region Types
    /// <summary>
    /// Equipment type descriptor that reports the type name "Label" and the label icons.
    /// Construction is left entirely to EquipmentTypeStandard.
    /// </summary>
    public class EquipmentTypeLabel : EquipmentTypeStandard, IEquipmentTypeLabel
    {
        public EquipmentTypeLabel(IBaseProject project, Type type, System.Reflection.Assembly assembly)
            : base(project, type, assembly)
        {

        }

        public override string TypeName
        {
            get
            {
                return "Label";
            }
        }

        public override object Image16
        {
            get
            {
                return Properties.Resources.Equipment_Label_16;
            }
        }

        public override object Image32
        {
            get
            {
                return Properties.Resources.Equipment_Label_32;
            }
        }
    }

    #endregion
}
