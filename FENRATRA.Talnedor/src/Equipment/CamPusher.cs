using FENRATRA.Attributes;
using FENRATRA.Talnedor.Attributes;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml.Linq;

namespace FENRATRA.Talnedor.Equipment
{	
    /// <summary>
    /// Represents a Cam Pusher equipment.
    /// </summary>
	[Sym3Equipment("Pusher", CamPusher.TYPE_NAME, CamPusher.DISPLAY_NAME, "Icon_Equipment_Campusher")]
	[Sym3Toolbox]
	[SupportsUserProperties(CamPusher.DISPLAY_NAME, CamPusher.TYPE_NAME)]
    [Sym3Templatable]
	public class CamPusher : EquipmentBase, ICamPusher
	{
        /// <summary>
        /// Defines the equipment module name.
        /// </summary>
		public new const string MODULE_NAME = "Pusher";

        /// <summary>
        /// Defines the equipment type name.
        /// </summary>
		public new const string TYPE_NAME = "CamPusher";

        /// <summary>
        /// Defines the equipment display name.
        /// </summary>
		public new const string DISPLAY_NAME = "Cam Pusher";

        /// <summary>
        /// Defines the default controller name.
        /// </summary>
		public const string DEFAULT_CONTROLLER = "SimulationController";

        /// <summary>
        /// Defines the cam geometry part name.
        /// </summary>
		protected const string PART_CAM = "camPart";

		#region ID fields

		/// <summary>
        /// Identifies the source connection point.
        /// </summary>
        protected IBaseEquipment m_connectionSource;

        /// <summary>
        /// Identifies the source pe sensor point.
        /// </summary>
        protected long m_SourcePEIdentifier;

        /// <summary>
        /// Identifies the source distance.
        /// </summary>
        protected double m_connectionSourceDistance;

		/// <summary>
        /// Identifies the destination connection point.
        /// </summary>
        protected IBaseEquipment m_connectionDestination;

        /// <summary>
        /// Identifies the destination distance.
        /// </summary>
        protected double m_connectionDestinationDistance;

		/// <summary>
		/// Identifies the transfer delay.
		/// </summary>
		protected double m_TransferDelay;

		/// <summary>
		/// Identifies the target offset.
		/// </summary>
		protected double m_TargetOffset;

		/// <summary>
		/// Identifies the target width.
		/// </summary>
		protected double m_TargetWidth;

        /// <summary>
        /// Identifies the cam direction.
        /// </summary>
        protected RotationPole m_RotationPole;

		/// <summary>
		/// Identifies the deploy state.
		/// </summary>
		protected bool m_Deploy;

		/// <summary>
		/// Indicates if visual target area is showed when deployed.
		/// </summary>
		protected bool m_ShowTargetArea;

		/// <summary>
		/// Indicates if visual travel path is showed when deployed.
		/// </summary>
		protected bool m_ShowPath;

        /// <summary>
        /// Identifies the rule.
        /// </summary>
        protected IBaseEquipment m_DivertRule;

        /// <summary>
        /// Identifies the source connection point.
        /// </summary>
        protected long m_ConnectionSourceIdentifier;

        /// <summary>
        /// Identifies the destination connection point.
        /// </summary>
        protected long m_ConnectionDestinationIdentifier;

        /// <summary>
        /// Identifies the rule.
        /// </summary>
        protected long m_DivertRuleIdentifier;

		/// <summary>
		/// Stop when other part meets.
		/// </summary>
		protected bool m_StopWhenBlocked;

		#endregion
			
		#region Geometry fields

		/// <summary>
		/// Identifies Cam radius.
		/// </summary>
		protected double m_CamRadius = 0.5;

		/// <summary>
		/// Identifies Cam height.
		/// </summary>
		protected double m_CamHeight = 0.3;


		#endregion

		#region Visual fields

		/// <summary>
		/// Identifies rotation speed.
		/// </summary>
		protected double m_RotationSpeed = 120.0;

		/// <summary>
		/// Identifies transfer linear speed.
		/// </summary>
		protected double m_TransferSpeed = 1.0;

		#endregion

		#region Construction and destruction

        /// <summary>
        /// CamPusher constructor.
        /// </summary>
        /// <param name="project"> The project object this Cam Pusher belongs to. </param>
        public CamPusher(IBaseProject project)
            : base(project)
        {
			// set controller name
			m_operationMode = DEFAULT_CONTROLLER;
		}

        /// <summary>
        /// CamPusher constructor from XML by string.
        /// </summary>
        /// <param name="project"> The project object this device belongs to. </param>
        /// <param name="xml"> The xml string with component information.</param>
        public CamPusher(IBaseProject project, string xml)
            : base(project, xml)
        {
			// set controller name
			m_operationMode = DEFAULT_CONTROLLER;
		}

		/// <summary>
        /// CamPusher constructor from name and identifier.
		/// </summary>
		/// <param name="project"> The project object this device belongs to. </param>
		/// <param name="name"> The name of the newly created Cam Pusher instance. </param>
		/// <param name="identifier"> The identifier of the newly created Cam Pusher instance. </param>
        public CamPusher(IBaseProject project, string name, long identifier)
            : base(project, name, identifier, 0)
		{
			// set controller name
			m_operationMode = DEFAULT_CONTROLLER;
		}

		#endregion

		#region Visual interface

        /// <summary>
        /// Gets the visual module name of this Cam Pusher. 
        /// </summary>
		public override string ModuleName
        {
            get { return MODULE_NAME; }
        }

        /// <summary>
        /// Gets the visual equipment type name of this Cam Pusher. 
        /// </summary>
        public override string TypeName
        {
            get
            {
                // A type template, when assigned, supplies the type name; templates of the
                // ITypeMyEquipment kind use their own Name instead of ComponentTypeName.
                if (TypeEquipment == null)
                    return TYPE_NAME;
                else
                {
                    if (TypeEquipment is ITypeMyEquipment)
                        return TypeEquipment.Name;
                    else
                        return TypeEquipment.ComponentTypeName;
                }
            }
        }

        /// <summary>
        /// Gets the visual equipment sub-type name of this Cam Pusher. 
        /// </summary>
        public override string SubTypeName
        {
            // The sub-type is always the fixed type name, even when a template overrides TypeName.
            get { return TYPE_NAME; }
        }

        /// <summary>
        /// Gets the visual equipment display type name of this Cam Pusher. 
        /// </summary>
        public override string DisplayTypeName
        {
            get
            {
                // A template's name takes precedence over the fixed display name.
                if (TypeEquipment == null) return DISPLAY_NAME;
                else return TypeEquipment.Name;
            }
        }

        /// <summary>
        /// Gets the 16 x 16 visual icon image data of this Cam Pusher.
        /// </summary>
        public override object Image16
        {
            get { return Properties.Resources.Equipment_Pusher_16; }
        }

        /// <summary>
		/// Gets the 32 x 32 visual icon image data of this Cam Pusher.
        /// </summary>
		public override object Image32
        {
            get { return Properties.Resources.Equipment_Pusher_32; }
		}

		#endregion

		#region Properties
	    #region Connections

		/// <summary>
        /// Gets and sets the source connection point of this Cam Pusher.
        /// </summary>
		[Browsable(true)]
		[Category("General"), DisplayName("Connections/Source")]
		[Sym3Editor("Component3DEditor", "Transport Interface")]
		[Unmanaged("sourceConnection")]
        [Sym3ExportImport(ExportImportFlag.None)]
		public IBaseEquipment ConnectionSource
        {
            get
            {
				if (MComponent3D != null)
                {
					// The live component holds the connection as XML containing an Id and a
					// Distance; the equipment is resolved from that Id on every read.
					Connection liveConnection = new Connection();
					string xml = MComponent3D.GetPropertyObject("sourceConnection");
					liveConnection.FromXmlString(xml);
					return Sym3Project.Equipment.GetByIdentifier(liveConnection.Id);
				}
                else
					return m_connectionSource;
			}
			set
			{
				// The Connection is built outside the live-component branch so it also supplies
				// the identifier when no live component is attached.
				Connection connection = new Connection();
				if (value == null)
					connection.Id = 0;
				else
					connection.Id = value.Identifier;

				if (MComponent3D != null)
				{
					// The live connection holds both the Id and the Distance, so changing the
					// source must resend the current distance or it would be lost.
					connection.Distance = FENRATRA.Sym3DistanceUnit.ConvertCurrentUnitToMetres(ConnectionSourceDistance);
					MComponent3D.SetPropertyObject("sourceConnection", connection);
				}
                m_connectionSource = value;

				// The identifier is taken from connection.Id and not from value; Id 0 stands for
				// no connection.
				m_ConnectionSourceIdentifier = connection.Id;

				NotifyPropertyChanged("ConnectionSource");
			}
        }

		/// <summary>
		/// Gets and sets the source connection point identifier of this Cam Pusher.
		/// </summary>
		[Browsable(true)]
        [Category("General"), DisplayName("Connections/Source")]
		public long ConnectionSourceIdentifier
		{
			get { return m_ConnectionSourceIdentifier; }
			set { m_ConnectionSourceIdentifier = value; }
		} 

		/// <summary>
        /// Gets and sets the source distance of this Cam Pusher.
        /// </summary>
        [Browsable(true)]
        [Category("General"), DisplayName("Connections/Source Distance")]
		[Unmanaged("sourceConnection")]
        [Sym3ExportImport]
		public double ConnectionSourceDistance
        {
            get
            {
				if (MComponent3D != null)
                {
					Connection liveConnection = new Connection();
					string xml = MComponent3D.GetPropertyObject("sourceConnection");
					liveConnection.FromXmlString(xml);
					return FENRATRA.Sym3DistanceUnit.ConvertToCurrentUnit(liveConnection.Distance);
                }
                else
					return FENRATRA.Sym3DistanceUnit.ConvertToCurrentUnit(m_connectionSourceDistance);
			}
			set
			{
				if (value < 0)
					ThrowExceptionForUI("Connections/Source Distance must >= 0");

				// The setting is kept in metres; the getter converts it back to the current unit.
				double val = FENRATRA.Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
				if (MComponent3D != null)
				{
					Connection connection = new Connection();
					// The connection is rebuilt from the current source so that changing the
					// distance keeps the linked equipment.
					if (ConnectionSource == null)
						connection.Id = 0;
					else
						connection.Id = ConnectionSource.Identifier;
					connection.Distance = val;
					MComponent3D.SetPropertyObject("sourceConnection", connection);
				}
 
				m_connectionSourceDistance = val;
				NotifyPropertyChanged("ConnectionSourceDistance");
			}
        }

		/// <summary>
        /// Gets and sets the destination connection point of this Cam Pusher.
        /// </summary>
		[Browsable(true)]
		[Category("General"), DisplayName("Connections/Destination")]
		[Sym3Editor("Component3DEditor", "Transport Interface")]
		[Unmanaged("targetConnection")]
        [Sym3ExportImport(ExportImportFlag.None)]
		public IBaseEquipment ConnectionDestination
        {
            get
            {
				if (MComponent3D != null)
                {
					Connection liveConnection = new Connection();
					string xml = MComponent3D.GetPropertyObject("targetConnection");
					liveConnection.FromXmlString(xml);
					return Sym3Project.Equipment.GetByIdentifier(liveConnection.Id);
				}
                else
					return m_connectionDestination;
			}
			set
			{
				// Mirrors the source setter: the identifier comes from the Connection, which is
				// filled from value whether or not a live component is attached.
				Connection connection = new Connection();
				if (value == null)
					connection.Id = 0;
				else
					connection.Id = value.Identifier;
				
				if (MComponent3D != null)
				{
					// The existing destination distance is resent so that replacing the equipment
					// does not reset it.
					connection.Distance = FENRATRA.Sym3DistanceUnit.ConvertCurrentUnitToMetres(ConnectionDestinationDistance);
					MComponent3D.SetPropertyObject("targetConnection", connection);
				}
                m_connectionDestination = value;

				m_ConnectionDestinationIdentifier = connection.Id;

				NotifyPropertyChanged("ConnectionDestination");
			}
        }

		/// <summary>
        /// Gets and sets the destination connection point identifier of this Cam Pusher.
        /// </summary>
        [Browsable(true)]
        [Category("General"), DisplayName("Connections/Destination")]
		public long ConnectionDestinationIdentifier
		{
			get { return m_ConnectionDestinationIdentifier; }
			set { m_ConnectionDestinationIdentifier = value; }
		} 

		/// <summary>
        /// Gets and sets the destination distance of this Cam Pusher.
        /// </summary>
        [Browsable(true)]
        [Category("General"), DisplayName("Connections/Destination Distance")]
		[Unmanaged("targetConnection")]
        [Sym3ExportImport]
		public double ConnectionDestinationDistance
        {
            get
            {
				if (MComponent3D != null)
                {
					Connection liveConnection = new Connection();
					string xml = MComponent3D.GetPropertyObject("targetConnection");
					liveConnection.FromXmlString(xml);
					return FENRATRA.Sym3DistanceUnit.ConvertToCurrentUnit(liveConnection.Distance);
                }
                else
					return FENRATRA.Sym3DistanceUnit.ConvertToCurrentUnit(m_connectionDestinationDistance);
			}
			set
			{
				if (value < 0)
					ThrowExceptionForUI("Connections/Destination Distance must >= 0");

				double val = FENRATRA.Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

				if (MComponent3D != null)
				{
					Connection connection = new Connection();
					// The current destination is kept, and only the distance changes.
					if (ConnectionDestination == null)
						connection.Id = 0;
					else
						connection.Id = ConnectionDestination.Identifier;
					connection.Distance = val;
					MComponent3D.SetPropertyObject("targetConnection", connection);
				}

				m_connectionDestinationDistance = val;
				NotifyPropertyChanged("ConnectionDestinationDistance");
			}
        }

		/// <summary>
		/// Gets the PE sensor of this Cam Pusher.
		/// </summary>
		[Browsable(true)]
		[Category("General"), DisplayName("Source PESensor")]
		[Sym3Editor("Component3DEditor", "FENRATRA.ITriggerPoint.1")]
		[Unmanaged("triggerPoint")]
        [Sym3AlwaysRevert]
		public IBaseEquipment SourcePESensor
		{
			get
			{
				// Without a live component the stored identifier is used; in either case the
				// lookup goes through the project's equipment list.
				long eqId = m_SourcePEIdentifier;
				if (MComponent3D != null)
					eqId = MComponent3D.GetPropertyInt64("triggerPoint");
				return Sym3Project.Equipment.GetByIdentifier(eqId);
			}
		}


		/// <summary>
        /// Gets and sets the divert rule of this Cam Pusher.
        /// </summary>
		[Browsable(true)]
        [Category("General"), DisplayName("Divert Rule")]
		[Unmanaged("ruleId")]
        [Sym3ExportImport]
        [Sym3Editor("Component3DEditor", "FENRATRA.IRule.1")]
        public IBaseEquipment DivertRule
        {
			get
            {
				if (MComponent3D != null)
                {
					long ruleId = MComponent3D.GetPropertyInt64("ruleId");
					return Sym3Project.Equipment.GetByIdentifier(ruleId);
				}
                else
					return m_DivertRule;
			}
			set
            {
				if (MComponent3D != null)
					MComponent3D.SetPropertyInt64("ruleId", value == null ? 0 : value.Identifier);
                m_DivertRule = value;

                NotifyPropertyChanged("DivertRule");
            }
        }

		/// <summary>
        /// Gets and sets the divert rule identifier of this Cam Pusher.
        /// </summary>
        [Browsable(true)]
        [Category("General"), DisplayName("Divert Rule")]
		public long DivertRuleIdentifier
		{
			// This identifier is set only by loading and is what gets saved, so it is independent
			// of DivertRule.
			get { return m_DivertRuleIdentifier; }
			set { m_DivertRuleIdentifier = value; }
		} 

		#endregion

        #region Geometry

		/// <summary>
		/// Gets or sets the cam radius.
		/// </summary>
		[Browsable(true)]
		[Category("Geometry"), DisplayName("Radius")]
		[Unmanaged("radius")]
        [Sym3ExportImport,Sym3Templatable(true)]
		public double Radius
		{
			get
			{
				if (MComponent3D != null)
				{
					double val = MComponent3D.GetPropertyDouble("radius");
					return FENRATRA.Sym3DistanceUnit.ConvertToCurrentUnit(val);
				}
				else
					return FENRATRA.Sym3DistanceUnit.ConvertToCurrentUnit(m_CamRadius);
			}
			set
			{
				// The cam must have a positive size, so zero is rejected here, whereas the
				// distances and speeds allow zero.
				if (value <= 0)
					ThrowExceptionForUI("Radius must > 0");

				double val = FENRATRA.Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

				if (MComponent3D != null)
					MComponent3D.SetPropertyDouble("radius", val);

				m_CamRadius = val;

				NotifyPropertyChanged("Radius");
			}
		}


		/// <summary>
		/// Gets or sets the cam height.
		/// </summary>
		[Browsable(true)]
		[Category("Geometry"), DisplayName("Height")]
		[Unmanaged("height")]
        [Sym3ExportImport, Sym3Templatable(true)]
		public double Height
		{
			get
			{
				if (MComponent3D != null)
				{
					double val = MComponent3D.GetPropertyDouble("height");
					return FENRATRA.Sym3DistanceUnit.ConvertToCurrentUnit(val);
				}
				else
					return FENRATRA.Sym3DistanceUnit.ConvertToCurrentUnit(m_CamHeight);
			}
			set
			{
				if (value <= 0)
					ThrowExceptionForUI("Height must > 0");

				double val = FENRATRA.Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

				if (MComponent3D != null)
					MComponent3D.SetPropertyDouble("height", val);

				m_CamHeight = val;

				NotifyPropertyChanged("Height");
			}
		}

		#endregion

		#region Visual

		/// <summary>
		/// Gets and sets the rotation speed of this Cam Pusher
		/// </summary>
		[Browsable(true)]
		[Category("Kinematics"), DisplayName("Rotation Speed")]
		[Description("Pusher's rotation speed measured in the currently defined system units.")]
		[Unmanaged("rotationSpeed")]
        [Sym3ExportImport]
		public double RotationSpeed
		{
			get
			{
				if (MComponent3D != null)
				{
					return MComponent3D.GetPropertyDouble("rotationSpeed");
				}
				else
					return m_RotationSpeed;
			}
			set
			{
				// Zero is allowed, so a speed of 0 passes validation.
				if (value < 0)
					ThrowExceptionForUI("Rotation Speed must >= 0");

				if (MComponent3D != null)
					MComponent3D.SetPropertyDouble("rotationSpeed", value);

				m_RotationSpeed = value;

				NotifyPropertyChanged("RotationSpeed");
			}
		}

		/// <summary>
		/// Gets and sets the transfer linear speed of this Cam Pusher
		/// </summary>
		[Browsable(true)]
		[Category("Kinematics"), DisplayName("Transfer Speed")]
		[Description("Pusher's transfer speed measured in the currently defined system units.")]
		[Unmanaged("transferSpeed")]
        [Sym3ExportImport]
		public double TransferSpeed
		{
			get
			{
				if (MComponent3D != null)
				{
					double val = MComponent3D.GetPropertyDouble("transferSpeed");
					return FENRATRA.Sym3DistanceUnit.ConvertToCurrentUnit(val);
				}
				else
					return FENRATRA.Sym3DistanceUnit.ConvertToCurrentUnit(m_TransferSpeed);
			}
			set
			{
				if (value < 0)
					ThrowExceptionForUI("Transfer Speed must >= 0");

				double val = FENRATRA.Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

				if (MComponent3D != null)
					MComponent3D.SetPropertyDouble("transferSpeed", val);

				m_TransferSpeed = val;

				NotifyPropertyChanged("TransferSpeed");
			}
		}


		/// <summary>
		/// Gets or sets the transfer delay in seconds.
		/// </summary>
		[Browsable(true)]
		[Category("Kinematics"), DisplayName("Transfer Delay")]
		[Unmanaged("transferDelay")]
        [Sym3ExportImport]
		public double TransferDelay
		{
			get
			{
				if (MComponent3D != null)
				{
					return MComponent3D.GetPropertyDouble("transferDelay");
				}
				else
					return m_TransferDelay;
			}
			set
			{
				if (value < 0)
					ThrowExceptionForUI("Transfer Delay must >= 0");

				if (MComponent3D != null)
					MComponent3D.SetPropertyDouble("transferDelay", value);

				m_TransferDelay = value;

				NotifyPropertyChanged("TransferDelay");
			}
		}

		/// <summary>
		/// Gets or sets the target offset.
		/// </summary>
		[Browsable(true)]
		[Category("Kinematics"), DisplayName("Target Offset")]
		[Unmanaged("targetOffset")]
        [Sym3ExportImport]
		public double TargetOffset
		{
			get
			{
				if (MComponent3D != null)
				{
					double val = MComponent3D.GetPropertyDouble("targetOffset");
					return FENRATRA.Sym3DistanceUnit.ConvertToCurrentUnit(val);
				}
				else
					return FENRATRA.Sym3DistanceUnit.ConvertToCurrentUnit(m_TargetOffset);
			}
			set
			{
				if (value < 0)
					ThrowExceptionForUI("Target Offset must >= 0");

				double val = FENRATRA.Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

				if (MComponent3D != null)
					MComponent3D.SetPropertyDouble("targetOffset", val);

				m_TargetOffset = val;

				NotifyPropertyChanged("TargetOffset");
			}
		}


		/// <summary>
		/// Gets or sets the target width.
		/// </summary>
		[Browsable(true)]
		[Category("Kinematics"), DisplayName("Target Width")]
		[Unmanaged("targetWidth")]
		public double TargetWidth
		{
			get
			{
				if (MComponent3D != null)
				{
					double val = MComponent3D.GetPropertyDouble("targetWidth");
					return FENRATRA.Sym3DistanceUnit.ConvertToCurrentUnit(val);
				}
				else
					return FENRATRA.Sym3DistanceUnit.ConvertToCurrentUnit(m_TargetWidth);
			}
			set
			{
				if (value < 0)
					ThrowExceptionForUI("Target Width must >= 0");

				double val = FENRATRA.Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

				if (MComponent3D != null)
					MComponent3D.SetPropertyDouble("targetWidth", val);

				m_TargetWidth = val;

				NotifyPropertyChanged("TargetWidth");
			}
		}


		/// <summary>
		/// Gets and sets a value indicating whether the this Cam Pusher is reversely pushed.
		/// </summary>
		[Browsable(true)]
		[Category("Kinematics"), DisplayName("Rotation Pole")]
		[Unmanaged("reversePush")]
        [Sym3ExportImport]
		public RotationPole RotationPole
		{
			get
            {
				if (MComponent3D != null)
				{
					// The live component stores the pole as a boolean, where false means
					// DirectPusher and true means ReversedPusher.
					bool B = MComponent3D.GetPropertyBoolean("reversePush");
					return (B == false ? RotationPole.DirectPusher : RotationPole.ReversedPusher);  
				}
                else
					return m_RotationPole;
			}
			set
            {
				if (MComponent3D != null)
					MComponent3D.SetPropertyBoolean("reversePush", (value == RotationPole.ReversedPusher ? true : false));
                m_RotationPole = value;

                NotifyPropertyChanged("RotationPole");
            }
        }

		/// <summary>
        /// Gets and sets a deploy state of this Cam Pusher.
        /// </summary>
		[Browsable(true)]
        [Category("Kinematics"), DisplayName("Deploy")]
         [Sym3Watchable(true, FENRATRA.Attributes.Sym3WatchableType.Bit)]
		[Unmanaged("deploy")]
        [Sym3ExportImport]
		[System.ComponentModel.Description("0 - Retracted, 1 - Deployed")]
        [Sym3Bindable]
		public bool Deploy
        {
			get
            {
				if (MComponent3D != null)
					return MComponent3D.GetPropertyBoolean("deploy");
                else
					return m_Deploy;
			}
			set
            {
				if (MComponent3D != null)
					MComponent3D.SetPropertyBoolean("deploy", value);
                m_Deploy = value;

                NotifyPropertyChanged("Deploy");
            }
        }

		/// <summary>
		/// Gets and sets a value indicating whether the this Cam Pusher will be stopped when blocked on transfer.
		/// </summary>
		[Browsable(true)]
		[Category("Kinematics"), DisplayName("Stop When Blocked")]
		[Unmanaged("stopWhenBlocked")]
        [Sym3ExportImport]
		public bool StopWhenBlocked
		{
			get
			{
				if (MComponent3D != null)
					return MComponent3D.GetPropertyBoolean("stopWhenBlocked");
				else
					return m_StopWhenBlocked;
			}
			set
			{
				if (MComponent3D != null)
					MComponent3D.SetPropertyBoolean("stopWhenBlocked", value);
				m_StopWhenBlocked = value;

				NotifyPropertyChanged("StopWhenBlocked");
			}
		}


		#region Operation

		/// <summary>
		/// Gets the operation mode in unsigned integer enumerated as:
		/// 0 - controller
		/// 1 - externalController
		/// </summary>
        [Browsable(false)]
        public override uint OperationModeAsUInt
		{
			get
			{
				// OperationMode has exactly two recognized names; any other string maps to
				// uint.MaxValue.
				switch (OperationMode)
				{
					case DEFAULT_CONTROLLER: return 0;
					case "ExternalController": return 1;
					default: return uint.MaxValue;
				}
			}
		}

		/// <summary>
		/// Gets or sets the OperationMode property.
		/// </summary>
		[Browsable(true)]
		[Category("Operation"), DisplayName("Operation Mode")]
		[Unmanaged("controllerName")]
		public override string OperationMode
		{
			get 
			{
				if (MComponent3D != null)
					return MComponent3D.GetPropertyString("controllerName");
				else
					return m_operationMode;
			}
			set
			{
				if (MComponent3D != null)
				{
					// When a live component exists, any value other than "ExternalController",
					// null included, becomes the default controller, and the coerced value is also
					// kept in the field.
					if (value == null || value != "ExternalController")
						value = DEFAULT_CONTROLLER;
					MComponent3D.SetPropertyString("controllerName", value);
				}
				// Without a live component the value is stored as given, null included.
				m_operationMode = value;

                NotifyPropertyChanged("OperationMode");
            }
		}

		#endregion

		/// <summary>
		/// Gets or sets the color used for CamPusher parts
		/// </summary>
		[Browsable(true)]
        [Category("Visual"), DisplayName("Color")]
        [Sym3Bindable]
		[Sym3Templatable(true)]
		[VisualItemState("visualPartColourResourceId")]
		public override IResourceColor Color
        {
            get { return base.Color; }
			set	{ base.Color = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the part group is visible or not.
		/// </summary>
		[Browsable(true)]
        [Category("Visual"), DisplayName("Visible")]
        [Sym3ExportImport]
		[Sym3Bindable]
		[VisualItemState("visualPartVisible")]
		[Sym3Templatable(true)]
		public override bool Visible
        {
            get { return base.Visible; }
            set { base.Visible = value; }
        }

		/// <summary>
		/// Gets or sets a value indicating whether the target area is showed when deployed CamPusher deployed.
		/// </summary>
		[Browsable(true)]
        [Category("Visual"), DisplayName("Show Target Area")]
        [Sym3ExportImport]
		public bool ShowTargetArea
		{
			get
			{
				if (MComponent3D != null)
					return MComponent3D.GetPropertyBoolean("showTargetArea");
				else
					return m_ShowTargetArea;
			}
			set
			{
				if (MComponent3D != null)
					MComponent3D.SetPropertyBoolean("showTargetArea", value);
				m_ShowTargetArea = value;

				NotifyPropertyChanged("ShowTargetArea");
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the path is showed when deployed CamPusher deployed.
		/// </summary>
		[Browsable(true)]
        [Category("Visual"), DisplayName("Show Path")]
        [Sym3ExportImport]
		public bool ShowPath
		{
			get
			{
				if (MComponent3D != null)
					return MComponent3D.GetPropertyBoolean("showPath");
				else
					return m_ShowPath;
			}
			set
			{
				if (MComponent3D != null)
					MComponent3D.SetPropertyBoolean("showPath", value);
				m_ShowPath = value;

				NotifyPropertyChanged("ShowPath");
			}
		}
		#endregion
		#endregion

		#region Public methods

		/// <summary>
		/// Builds the XML definition of this CamPusher.
		/// </summary>
		/// <returns>
		/// A string containing an XML element with the data defining the CamPusher.
		/// </returns>
		public override string ToXmlString()
		{
			string xml = string.Format("<Component3D type=\"{0}\" name=\"{1}\" version=\"{2}\">\n",
				TypeName, System.Security.SecurityElement.Escape(Name), Sym3Project.CurrentProjectVersion);

			ToolXmlFormatterHelper helper = new ToolXmlFormatterHelper();
			// The base XML carries the unmanaged properties and sits inside the Component3D
			// element built above.
			helper.AddString(base.ToXmlString()); // adds unmanaged properties
			
			// Color is saved as its resource Id and is omitted when no color is set, so on load a
			// missing element leaves the current color unchanged.
			if (Color != null)
				helper.AddElement(nameof(Color), Color.Id);
			// Visible is written only when false; on load a missing element leaves Visible
			// unchanged.
			if (Visible == false)
				helper.AddElement(nameof(Visible), Visible);

			// Only the detached state writes these elements; when a live 3D component exists its
			// values are expected to travel through the unmanaged properties that base.ToXmlString
			// adds, so writing them here too would duplicate them.
			if (MComponent3D == null)  // if connected to LiveEntity, values must be alreay set
			{
				helper.AddElement("Rule", DivertRuleIdentifier);
				helper.AddElement(nameof(RotationSpeed), RotationSpeed);
				// Distances and speeds are stored in metres so the file does not depend on the
				// current display unit. For example, if the current unit is millimetres and
				// TransferSpeed reads 1000, the file gets 1.
				helper.AddElement(nameof(TransferSpeed), FENRATRA.Sym3DistanceUnit.ConvertCurrentUnitToMetres(TransferSpeed));
				helper.AddElement(nameof(TargetOffset), FENRATRA.Sym3DistanceUnit.ConvertCurrentUnitToMetres(TargetOffset));
				helper.AddElement(nameof(TargetWidth), FENRATRA.Sym3DistanceUnit.ConvertCurrentUnitToMetres(TargetWidth));
				// The enum is stored by its integer value, 0 for DirectPusher and 1 for
				// ReversedPusher, so the enum values must not be renumbered without changing saved
				// files.
				helper.AddElement("ReversePush", (int)RotationPole);
				helper.AddElement(nameof(StopWhenBlocked), StopWhenBlocked ? 1 : 0);
				helper.AddElement("Controller", OperationMode);
				helper.AddElement("ConnectionSource", ConnectionSourceIdentifier);
				helper.AddElement("ConnectionDestination", ConnectionDestinationIdentifier);
				helper.AddElement("ConnectionDestinationDistance", FENRATRA.Sym3DistanceUnit.ConvertCurrentUnitToMetres(ConnectionDestinationDistance));
				helper.AddElement("ConnectionSourceDistance", FENRATRA.Sym3DistanceUnit.ConvertCurrentUnitToMetres(ConnectionSourceDistance));
				// The field is written directly because SourcePESensor returns the resolved
				// equipment, while the file needs its identifier.
				helper.AddElement("PESensor", m_SourcePEIdentifier);
				helper.AddElement(nameof(Height), FENRATRA.Sym3DistanceUnit.ConvertCurrentUnitToMetres(Height));
				helper.AddElement(nameof(Radius), FENRATRA.Sym3DistanceUnit.ConvertCurrentUnitToMetres(Radius));
				helper.AddElement(nameof(ShowTargetArea), ShowTargetArea ? 1 : 0);
				helper.AddElement(nameof(ShowPath), ShowPath ? 1 : 0);
				helper.AddElement(nameof(TransferDelay), TransferDelay);
			}

			// append the actual tool-generated xml with the frame markup
			return xml + helper.ToString() + "</Component3D>\n";
		}

		/// <summary>
		/// Initializes this CamPusher with the values from an XML string produced by ToXmlString.
		/// </summary>
		/// <param name="xmlText">
		/// String with teh XML to load from. It must be formatted in the same way as the data returned from ToXmlString.
		/// </param>
		public override void FromXmlString(string xmlText)
		{
			// Both overloads wrap the input in a helper and share one loading path.
			IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);
			FromXmlString(helper);
		}

		/// <summary>
		/// Initializes this CamPusher with the values from an XML element. 
		/// </summary>
		/// <param name="rootElement">
		/// Element to load from. It must be formatted in the same way as the data returned from ToXmlString.
		/// </param>
		public override void FromXmlString(XElement rootElement)
		{
			IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(rootElement);
			FromXmlString(helper);
		}

		/// <summary>
		/// Initializes this CamPusher with the values from an XML element or node. 
		/// </summary>
		/// <param name="helper">
		/// A helper object from where actual data is called.
		/// </param>
		public override void FromXmlString(IToolXmlToObjectHelper helper)
		{
			if (helper.Exists(nameof(Visible)))
				Visible = helper.GetBoolean(nameof(Visible));
			if (helper.Exists(nameof(Color)))
			{
				// When the stored Guid is empty or does not match a color resource, Color is set
				// to null.
				Guid? guid = helper.GetGuid(nameof(Color));
				Color = guid.HasValue ? Sym3Project.Colors.GetById(guid.Value) as IResourceColor : null;
			}
			
			// Color and Visible are applied before the base load, so the base sees them already
			// set; they are read outside the MComponent3D check because ToXmlString writes them in
			// both states.
			base.FromXmlString(helper);

			// Mirrors ToXmlString: the explicit elements are read back only when no live 3D
			// component is attached, since that is the only case in which they were written.
			if (MComponent3D == null)
			{
				CompareFromXmlString(helper);
			}
		}

		/// <summary>
		/// Initializes this CamPusher with the values from an XML element. 
		/// </summary>
		/// <param name="xmlText">
		/// String with XML to load from. It must be formatted in the same way as the data returned from ToXmlString.
		/// </param>
		public override void CompareFromXmlString(string xmlText)
		{
			// The same string wrapping is used as in FromXmlString.
			IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);
			CompareFromXmlString(helper);
		}

		/// <summary>
		/// Initializes this CamPusher with the values from an XML element or node. 
		/// </summary>
		/// <param name="helper">
		/// A helper object from where actual data is called.
		/// </param>
		public override void CompareFromXmlString(IToolXmlToObjectHelper helper)
		{
			// The rule identifier is read under the element name "Rule", which must match the name
			// used in ToXmlString.
			if (helper.Exists("Rule"))
			{
				long divertRuleIdentifier = helper.GetLong("Rule");
				DivertRuleIdentifier = divertRuleIdentifier;
			}
			if (helper.Exists(nameof(RotationSpeed)))
				RotationSpeed = helper.GetDouble(nameof(RotationSpeed));
			if (helper.Exists(nameof(TransferSpeed)))
				TransferSpeed = FENRATRA.Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble(nameof(TransferSpeed)));
			if (helper.Exists(nameof(TargetOffset)))
				TargetOffset = FENRATRA.Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble(nameof(TargetOffset)));
			if (helper.Exists(nameof(TargetWidth)))
				TargetWidth = FENRATRA.Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble(nameof(TargetWidth)));
			if (helper.Exists("ReversePush"))
				RotationPole = (RotationPole)helper.GetInteger("ReversePush");
			if (helper.Exists(nameof(StopWhenBlocked)))
				StopWhenBlocked = helper.GetInteger(nameof(StopWhenBlocked)) == 1 ? true : false;
			if (helper.Exists("Controller"))
				OperationMode = helper.GetString("Controller");
			if (helper.Exists(nameof(ConnectionSource)))
			{
				long connectionSourceIdentifier = helper.GetLong(nameof(ConnectionSource));
				ConnectionSourceIdentifier = connectionSourceIdentifier;
			}

			if (helper.Exists(nameof(ConnectionDestination)))
			{
				long connectionDestinationIdentifier = helper.GetLong(nameof(ConnectionDestination));
				ConnectionDestinationIdentifier = connectionDestinationIdentifier;
			}
			// Each distance setter reads the other connection property to rebuild the Connection
			// it stores, so the identifiers above are loaded before the distances.
			if (helper.Exists(nameof(ConnectionDestinationDistance)))
				ConnectionDestinationDistance = FENRATRA.Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble(nameof(ConnectionDestinationDistance)));
			if (helper.Exists(nameof(ConnectionSourceDistance)))
				ConnectionSourceDistance = FENRATRA.Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble(nameof(ConnectionSourceDistance)));
			// The PE sensor identifier has no setter, so it is loaded straight into the field that
			// SourcePESensor falls back to when no live component exists.
			if (helper.Exists("PESensor"))
				m_SourcePEIdentifier = helper.GetLong("PESensor");
			if (helper.Exists(nameof(Height)))
				Height = FENRATRA.Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble(nameof(Height)));
			if (helper.Exists(nameof(Radius)))
				Radius = FENRATRA.Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble(nameof(Radius)));
			if (helper.Exists(nameof(ShowTargetArea)))
				ShowTargetArea = helper.GetInteger(nameof(ShowTargetArea)) == 1 ? true : false;
			if (helper.Exists(nameof(ShowPath)))
				ShowPath = helper.GetInteger(nameof(ShowPath)) == 1 ? true : false;
			if (helper.Exists(nameof(TransferDelay)))
				TransferDelay = helper.GetDouble(nameof(TransferDelay));

            // The base load runs last, after every property above has been set.
            base.CompareFromXmlString(helper);
		}

		#endregion
	}
}
