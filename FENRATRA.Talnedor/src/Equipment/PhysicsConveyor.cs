using FENRATRA.Attributes;
using FENRATRA.Talnedor.Attributes;
using FENRATRA.Talnedor.Equipment.Helpers;
using FENRATRA.Undo;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace FENRATRA.Talnedor.Equipment
{
	[Sym3Equipment("PhysicsConveyor", "PhysicsConveyor", "Physics Conveyor", "Icon_Equipment_StraightConveyor")]
	[Sym3Toolbox]
	[SupportsUserProperties("Physics Conveyor", "PhysicsConveyor")]
	[Sym3Templatable]
	[Sym3PhysicsEquipment]
	public class PhysicsConveyor : EquipmentBase, IPhysicsConveyor
	{
		public const string MODULE_NAME = "PhysicsConveyor";
		public const string TYPE_NAME = "PhysicsConveyor";
		public const string DISPLAY_NAME = "Physics Conveyor";

		#region Constructors

		public PhysicsConveyor(IBaseProject project)
			: base(project)
		{
		}

		public PhysicsConveyor(IBaseProject project, string xml)
			: base(project, xml)
		{
		}

		public PhysicsConveyor(IBaseProject project, string name, long identifier)
			: base(project, name, identifier)
		{
		}

		#endregion Constructors

		#region IBaseObject Functions

		public override string ModuleName
		{
			get
			{
				return MODULE_NAME;
			}
		}

		/// <summary>
		/// Equipment created from a user type reports that type's own name. Other types report
		/// their component type name.
		/// </summary>
		public override string TypeName
		{
			get
			{
				if (TypeEquipment == null)
				{
					return TYPE_NAME;
				}
				else
				{
					if (TypeEquipment is ITypeMyEquipment)
					{
						return TypeEquipment.Name;
					}
					else
					{
						return TypeEquipment.ComponentTypeName;
					}
				}
			}
		}

		public override string SubTypeName
		{
			get
			{
				return TYPE_NAME;
			}
		}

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

		#endregion IBaseObject Functions

		#region IStorable Functions

		public override string ToXmlString()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(string.Format("<Component3D type=\"{0}\" name=\"{1}\" version=\"{2}\">\n", TypeName, System.Security.SecurityElement.Escape(Name), Sym3Project.CurrentProjectVersion));

			sb.Append(base.ToXmlString());

			ToolXmlFormatterHelper helper = new ToolXmlFormatterHelper();

			// Visibility flags are only written when false, because the loader keeps the default
			// of true when the element is absent.
			if (!SurfaceVisible)
			{
				helper.AddElement("SurfaceVisible", SurfaceVisible);
			}

			if (SurfaceColor != null)
			{
				helper.AddElement("SurfaceColor", SurfaceColor.Id);
			}

			if (!BaseVisible)
			{
				helper.AddElement("BaseVisible", BaseVisible);
			}

			if (BaseColor != null)
			{
				helper.AddElement("BaseColor", BaseColor.Id);
			}

			if (!LeftSidePanelVisible)
			{
				helper.AddElement("LeftSidePanelVisible", LeftSidePanelVisible);
			}

			if (LeftSidePanelColor != null)
			{
				helper.AddElement("LeftSidePanelColor", LeftSidePanelColor.Id);
			}

			if (!RightSidePanelVisible)
			{
				helper.AddElement("RightSidePanelVisible", RightSidePanelVisible);
			}

			if (RightSidePanelColor != null)
			{
				helper.AddElement("RightSidePanelColor", RightSidePanelColor.Id);
			}

			if (!LineVisible)
			{
				helper.AddElement("LineVisible", LineVisible);
			}

			if (!ShowArrows)
			{
				helper.AddElement("ShowArrows", ShowArrows);
			}

			if (LineColor != null)
			{
				helper.AddElement("LineColor", LineColor.Id);
			}

			// The encoder flag is saved as 1 or 0, and the loader treats only the value 1 as true.
			helper.AddElement("EncoderEnabled", EnableEncoder ? 1 : 0);
			helper.AddElement("MaxDistanceTravelled", MaxDistanceTravelled);
			helper.AddElement("Friction", Friction);

			// Geometry, kinematics and sections are written only when there is no 3D component.
			// With a live component those values are held by the component rather than by this
			// XML.
			if (MComponent3D == null)
			{
				OutputNativeProperties(helper);
			}

			sb.Append(helper.ToString());
			sb.Append("</Component3D>\n");

			return sb.ToString();
		}

		private void OutputNativeProperties(ToolXmlFormatterHelper helper)
		{
			helper.AddElement("ConveyorType", (int)ConveyorType);

			helper.AddElement("SourceTarget", ConnectionSourceIdentifier);
			helper.AddElement("DestinationTarget", ConnectionDestinationIdentifier);
			helper.AddElement("DestinationDistance", Sym3DistanceUnit.ConvertCurrentUnitToMetres(ConnectionDestinationDistance));
			helper.AddElement("SourceDistance", Sym3DistanceUnit.ConvertCurrentUnitToMetres(ConnectionSourceDistance));
			helper.AddElement("Height", m_height);
			helper.AddElement("Width", m_width);
			helper.AddElement("Length", m_length);
			helper.AddElement("Arc", m_arc);
			helper.AddElement("Radius", m_radius);
			helper.AddElement("LeftSidePanelHeight", m_leftSidePanelHeight);
			helper.AddElement("LeftSidePanelWidth", m_leftSidePanelWidth);
			helper.AddElement("RightSidePanelHeight", m_rightSidePanelHeight);
			helper.AddElement("RightSidePanelWidth", m_rightSidePanelWidth);
			helper.AddElement("CutOffAngleBegin", m_beginCutOffAngle);
			helper.AddElement("CutOffAngleEnd", m_endCutOffAngle);
			helper.AddElement("LineWidth", m_lineWidth);
			helper.AddElement("Running", Running ? 1 : 0);
			helper.AddElement("TargetSpeed", Sym3DistanceUnit.ConvertCurrentUnitToMetres(TargetSpeed));
			helper.AddElement("UseAccelerationInTimeMode", UseAccelerationTime ? 1 : 0);
			helper.AddElement("Acceleration", Sym3DistanceUnit.ConvertCurrentUnitToMetres(Acceleration));
			helper.AddElement("Deceleration", Sym3DistanceUnit.ConvertCurrentUnitToMetres(Deceleration));
			helper.AddElement("Reversed", Reversed ? 1 : 0);
			helper.AddElement("BeltDirectionAngle", BeltDirectionAngle);

			SectionsToXML(m_SectionList, helper);
		}

		private static void SectionsToXML(ObservableCollection<ISorterSection> sections, ToolXmlFormatterHelper helper)
		{
			if (sections == null)
			{
				return;
			}

			helper.AddString("<Sections>\n");

			foreach (ISorterSection section in sections)
			{
				helper.AddString("<Item>\n");
				helper.AddString(section.ToFileXmlString());
				helper.AddString("</Item>\n");
			}

			helper.AddString("</Sections>\n");
		}

		public override void FromXmlString(string xml)
		{
			ToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xml);
			FromXmlString(helper);
		}

		public override void FromXmlString(XElement root)
		{
			ToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(root);
			FromXmlString(helper);
		}

		public override void FromXmlString(IToolXmlToObjectHelper helper)
		{
			base.FromXmlString(helper);

			if (helper.Exists("SurfaceVisible"))
			{
				SurfaceVisible = helper.GetBoolean("SurfaceVisible");
			}

			if (helper.Exists("BaseVisible"))
			{
				BaseVisible = helper.GetBoolean("BaseVisible");
			}

			if (helper.Exists("LeftSidePanelVisible"))
			{
				LeftSidePanelVisible = helper.GetBoolean("LeftSidePanelVisible");
			}

			if (helper.Exists("RightSidePanelVisible"))
			{
				RightSidePanelVisible = helper.GetBoolean("RightSidePanelVisible");
			}

			if (helper.Exists("LineVisible"))
			{
				LineVisible = helper.GetBoolean("LineVisible");
			}

			if (helper.Exists("ShowArrows"))
			{
				ShowArrows = helper.GetBoolean("ShowArrows");
			}

			if (helper.Exists("EncoderEnabled"))
			{
				EnableEncoder = helper.GetInteger("EncoderEnabled") == 1 ? true : false;
			}

			if (helper.Exists("MaxDistanceTravelled"))
			{
				MaxDistanceTravelled = helper.GetUInteger("MaxDistanceTravelled");
			}

			if (helper.Exists("Friction"))
			{
				Friction = helper.GetFloat("Friction");
			}

			if (helper.Exists("SurfaceColor"))
			{
				// A colour id that has no matching colour in the project comes back from the
				// manager as whatever GetById returns. A missing or non-Guid value gives null.
				SurfaceColor = helper.GetGuid("SurfaceColor") is Guid id ? (IResourceColor)((IBaseManager)Sym3Project.Colors).GetById(id) : null;
			}

			if (helper.Exists("BaseColor"))
			{
				BaseColor = helper.GetGuid("BaseColor") is Guid id ? (IResourceColor)((IBaseManager)Sym3Project.Colors).GetById(id) : null;
			}

			if (helper.Exists("LeftSidePanelColor"))
			{
				LeftSidePanelColor = helper.GetGuid("LeftSidePanelColor") is Guid id ? (IResourceColor)((IBaseManager)Sym3Project.Colors).GetById(id) : null;
			}

			if (helper.Exists("RightSidePanelColor"))
			{
				RightSidePanelColor = helper.GetGuid("RightSidePanelColor") is Guid id ? (IResourceColor)((IBaseManager)Sym3Project.Colors).GetById(id) : null;
			}

			if (helper.Exists("LineColor"))
			{
				LineColor = helper.GetGuid("LineColor") is Guid id ? (IResourceColor)((IBaseManager)Sym3Project.Colors).GetById(id) : null;
			}

			// Mirrors ToXmlString: native properties are read from the XML only when no 3D
			// component exists.
			if (MComponent3D == null)
			{
				CompareFromXmlString(helper);
			}
		}

		public override void CompareFromXmlString(string xml)
		{
			ToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xml);
			CompareFromXmlString(helper);
		}

		public override void CompareFromXmlString(IToolXmlToObjectHelper helper)
		{
			if (helper.Exists("ConveyorType"))
			{
				ConveyorType = (ConveyorType)helper.GetInteger("ConveyorType");
			}

			if (helper.Exists("SourceTarget"))
			{
				ConnectionSourceIdentifier = helper.GetLong("SourceTarget");
			}
			if (helper.Exists("DestinationTarget"))
			{
				ConnectionDestinationIdentifier = helper.GetLong("DestinationTarget");
			}
			if (helper.Exists("DestinationDistance"))
			{
				ConnectionDestinationDistance = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("DestinationDistance"));
			}
			if (helper.Exists("SourceDistance"))
			{
				ConnectionSourceDistance = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("SourceDistance"));
			}

			if (helper.Exists("Height"))
			{
				m_height = helper.GetDouble("Height");
			}
			if (helper.Exists("Width"))
			{
				m_width = helper.GetDouble("Width");
			}
			if (helper.Exists("Length"))
			{
				m_length = helper.GetDouble("Length");
			}

			if (helper.Exists("Arc"))
			{
				m_arc = helper.GetDouble("Arc");
			}

			if (helper.Exists("Radius"))
			{
				m_radius = helper.GetDouble("Radius");
			}

			if (helper.Exists("LeftSidePanelHeight"))
			{
				m_leftSidePanelHeight = helper.GetDouble("LeftSidePanelHeight");
			}
			if (helper.Exists("LeftSidePanelWidth"))
			{
				m_leftSidePanelWidth = helper.GetDouble("LeftSidePanelWidth");
			}

			if (helper.Exists("RightSidePanelHeight"))
			{
				m_rightSidePanelHeight = helper.GetDouble("RightSidePanelHeight");
			}
			if (helper.Exists("RightSidePanelWidth"))
			{
				m_rightSidePanelWidth = helper.GetDouble("RightSidePanelWidth");
			}

			//backwards compatability
			if (helper.Exists("SidePanelHeight"))
			{
				m_leftSidePanelHeight = helper.GetDouble("SidePanelHeight");
				m_rightSidePanelHeight = m_leftSidePanelHeight;
			}
			if (helper.Exists("SidePanelWidth"))
			{
				m_leftSidePanelWidth = helper.GetDouble("SidePanelWidth");
				m_rightSidePanelWidth = m_leftSidePanelWidth;
			}

			if (helper.Exists("CutOffAngleBegin"))
			{
				m_beginCutOffAngle = helper.GetDouble("CutOffAngleBegin");
			}
			if (helper.Exists("CutOffAngleEnd"))
			{
				m_endCutOffAngle = helper.GetDouble("CutOffAngleEnd");
			}

			if (helper.Exists("LineWidth"))
			{
				m_lineWidth = helper.GetDouble("LineWidth");
			}

			if (helper.Exists("Running"))
			{
				m_running = helper.GetInteger("Running") == 0 ? false : true;
			}

			if (helper.Exists("TargetSpeed"))
			{
				m_targetSpeed = helper.GetDouble("TargetSpeed");
			}

			if (helper.Exists("UseAccelerationInTimeMode"))
			{
				m_useAccelerationTime = helper.GetInteger("UseAccelerationInTimeMode") != 0;
			}

			if (helper.Exists("Acceleration"))
			{
				m_acceleration = helper.GetDouble("Acceleration");
			}
			// Derived from the values just read. Example: speed 1.3 at 3.33 per second squared
			// gives 1.3 / 3.33 ≈ 0.39 s, the stored default. A zero acceleration in the file
			// yields infinity here rather than an exception.
			m_accelerationTime = m_targetSpeed / m_acceleration;

			if (helper.Exists("Deceleration"))
			{
				m_deceleration = helper.GetDouble("Deceleration");
			}
			// Same derivation as the acceleration time, using whatever deceleration is now held,
			// whether read from the file or left at its default.
			m_decelerationTime = m_targetSpeed / m_deceleration;

			if (helper.Exists("Reversed"))
			{
				m_reversed = helper.GetInteger("Reversed") != 0;
			}

			if (helper.Exists("BeltDirectionAngle"))
			{
				m_beltDirectionAngle = helper.GetDouble("BeltDirectionAngle");
			}

			// Sections are read before the base class. This keeps the order used when loading a
			// complete object.
			var element = helper.GetXElement("Sections");
			SectionsFromXML(element);

			base.CompareFromXmlString(helper);
		}

		private void SectionsFromXML(XElement elements)
		{
			if (elements == null)
			{
				return;
			}

			// The existing sections are discarded only when a Sections element is present. Without
			// one, the current list is kept.
			m_SectionList.Clear();

			foreach (var element in elements.Elements().Select(x => x))
			{
				// Each section starts from a 10 m default in the current unit, and the file data
				// then overwrites it.
				var section = new Section(Sym3DistanceUnit.ConvertToCurrentUnit(10d));
				section.FromFileXmlString(element);
				m_SectionList.Add(section);
			}
		}

		#endregion IStorable Functions

		#region IUndoableObject Functions

		public override IUndoableEdit MakeUndoableEdit(string propertyName, object propertyValue)
		{
			UndoableEdit edit = new UndoableEdit();

			// Sections are stored for undo as an XML snapshot of the whole collection, because the
			// collection object itself is changed in place.
			if (propertyName == nameof(Sections))
			{
				edit.EditType = UndoableEditType.Xml;

				var xmlHelper = new ToolXmlFormatterHelper();
				SectionsToXML(propertyValue as ObservableCollection<ISorterSection>, xmlHelper);
				edit.PropertyValue = xmlHelper.ToString();
			}
			else
			{
				return base.MakeUndoableEdit(propertyName, propertyValue);
			}

			return edit;
		}

		public override void ApplyUndoableChange(IUndoableChange change, string propertyName, UndoEditMode mode)
		{
			IUndoableEdit edit = (mode == UndoEditMode.Undo ? change.Before : change.After);
			object propertyValue = edit.PropertyValue;
			UndoableEditType editType = edit.EditType;

			// Any XML-type edit is taken to be a sections snapshot, whatever property name it
			// carries.
			if (editType == UndoableEditType.Xml)
			{
				var toolHelper = new ToolXmlToObjectHelper((string)propertyValue);
				// RootElement is the snapshot's Sections element. A null snapshot collection
				// produced empty XML, and then nothing is changed.
				SectionsFromXML(toolHelper.RootElement);
				return;
			}

			base.ApplyUndoableChange(change, propertyName, mode);
		}

		#endregion IUndoableObject Functions

		#region IPhysicsConveyor Member Variables

		private ConveyorType m_conveyorType;
		private double m_height = 0.2;
		private double m_width = 1.14;
		private double m_length = 3d;
		private double m_arc = 90d;
		private double m_radius = 1.69;
		private double m_leftSidePanelHeight = 0.3;
		private double m_leftSidePanelWidth = 0.04;
		private double m_rightSidePanelHeight = 0.3;
		private double m_rightSidePanelWidth = 0.04;
		private double m_beginCutOffAngle;
		private double m_endCutOffAngle;

		private bool m_surfaceVisible = true;
		private bool m_baseVisible = true;
		private bool m_leftSidePanelVisible = true;
		private bool m_rightSidePanelVisible = true;
		private bool m_lineVisible = true;

		private double m_lineWidth = 0.1;

		private IResourceColor m_surfaceColor;
		private IResourceColor m_baseColor;
		private IResourceColor m_leftSidePanelColor;
		private IResourceColor m_rightSidePanelColor;
		private IResourceColor m_lineColor;

		private IBaseEquipment m_connectionSource;
		private long m_connectionSourceIdentifier;
		private double m_connectionSourceDistance;
		private IBaseEquipment m_connectionDestination;
		private long m_connectionDestinationIdentifier;
		private double m_connectionDestinationDistance;

		private ObservableCollection<ISorterSection> m_SectionList = new ObservableCollection<ISorterSection>();

		private bool m_showArrows = DefaultSettings.ConveyorShowArrows;

		private bool m_running = true;
		private double m_targetSpeed = 1.3d;
		private bool m_useAccelerationTime;
		private double m_acceleration = 3.33;
		private double m_accelerationTime = 0.3903903903903904; //seconds
		private double m_deceleration = 3.33;
		private double m_decelerationTime = 0.3903903903903904; //seconds
		private bool m_reversed;
		private float m_friction = 0.5f;
		private double m_beltDirectionAngle = 30d;
		protected bool m_enableEncoder;
		/// <summary>
		/// UInt32.MaxValue means no distance cap by default.
		/// </summary>
		protected uint m_maxDistanceTravelled = UInt32.MaxValue;

		#endregion IPhysicsConveyor Member Variables

		#region IPhysicsConveyor Properties

		[Browsable(true)]
		[Category("Geometry")]
		[DisplayName("Conveyor Type")]
		[Unmanaged("conveyorType")]
		[Description("Conveyor type: straight, curved, freeform or skew.")]
		[Sym3ExportImport]
		[Sym3Templatable(true)]
		[Sym3Bindable]
		[Sym3Overridable(true)]
		[DefaultValue(ConveyorType.Straight)]
		public ConveyorType ConveyorType
		{
			get
			{
				if (MComponent3D is null)
				{
					return m_conveyorType;
				}

				return (ConveyorType)this.MComponent3D.GetPropertyInteger("conveyorType");
			}
			set
			{
				MComponent3D?.SetPropertyInteger("conveyorType", (int)value);
				m_conveyorType = value;
				this.NotifyPropertyChanged(nameof(ConveyorType));
			}
		}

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
				if (this.MComponent3D is null)
				{
					return Sym3DistanceUnit.ConvertToCurrentUnit(m_height);
				}
				return Sym3DistanceUnit.ConvertToCurrentUnit(this.MComponent3D.GetPropertyDouble("height"));
			}
			set
			{
				if (value <= 0.0)
				{
					ThrowExceptionForUI("Height must be greater than zero.");
				}

				double v = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

				MComponent3D?.SetPropertyDouble("height", v);
				m_height = v;
				this.NotifyPropertyChanged(nameof(Height));
			}
		}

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
			get
			{
				if (this.MComponent3D is null)
				{
					return Sym3DistanceUnit.ConvertToCurrentUnit(m_width);
				}
				return Sym3DistanceUnit.ConvertToCurrentUnit(this.MComponent3D.GetPropertyDouble("width"));
			}
			set
			{
				if (value <= 0.0)
				{
					ThrowExceptionForUI("Width must be greater than zero.");
				}

				double m = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

				// The half-width check applies only to curved conveyors. It compares the value in
				// the current unit with Radius, which is also in the current unit.
				if (this.ConveyorType == ConveyorType.Curved && (value * 0.5) >= this.Radius)
				{
					ThrowExceptionForUI("Width/2 must be less than the Radius.");
				}

				this.MComponent3D?.SetPropertyDouble("width", m);
				this.m_width = m;
				this.NotifyPropertyChanged(nameof(Width));
			}
		}

		[Browsable(true)]
		[Category("Geometry")]
		[DisplayName("Length")]
		[Unmanaged("length")]
		[Description("Total length of the conveyor measured in the currently defined system units.")]
		[Sym3ExportImport]
		[Sym3Templatable(true)]
		[Sym3Bindable]
		[Sym3Overridable(true)]
		[DefaultValue(3d)]
		public double Length
		{
			get
			{
				if (this.MComponent3D is null)
				{
					return Sym3DistanceUnit.ConvertToCurrentUnit(m_length);
				}
				return Sym3DistanceUnit.ConvertToCurrentUnit(this.MComponent3D.GetPropertyDouble("length"));
			}
			set
			{
				// The length of a curved conveyor follows from its arc and radius, which is why
				// Length changes also notify Arc and Radius.
				if (this.ConveyorType == ConveyorType.Curved)
				{
					ThrowExceptionForUI("Cannot change the length for a 'curved' conveyor type");
				}

				if (value <= 0.0)
				{
					ThrowExceptionForUI("Length must be greater than zero.");
				}

				double v = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
				this.m_length = v;

				MComponent3D?.SetPropertyDouble("length", v);

				this.NotifyPropertyChanged(nameof(Length));
				this.NotifyPropertyChanged(nameof(Arc));
				this.NotifyPropertyChanged(nameof(Radius));
			}
		}

		[Browsable(true)]
		[Category("Geometry")]
		[DisplayName("Arc")]
		[Unmanaged("arc")]
		[Sym3ExportImport]
		[Sym3Templatable(true)]
		[Sym3Bindable]
		[Sym3Overridable(true)]
		[DefaultValue(90d)]
		public double Arc
		{
			get
			{
				if (MComponent3D is null)
				{
					return m_arc;
				}

				return MComponent3D.GetPropertyDouble("arc");
			}
			set
			{
				if (this.ConveyorType != ConveyorType.Curved)
				{
					ThrowExceptionForUI("Only 'curved' conveyor type can change the arc");
				}
				// The arc is in degrees, within -360 to 360 and never zero. The sign gives the
				// bend direction. It is not unit-converted.
				if (value == 0.0)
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

				this.m_arc = value;

				MComponent3D?.SetPropertyDouble("arc", value);

				this.NotifyPropertyChanged(nameof(Arc));
				this.NotifyPropertyChanged(nameof(Length));
			}
		}

		[Browsable(true)]
		[Category("Geometry")]
		[DisplayName("Radius")]
		[Unmanaged("radius")]
		[Sym3ExportImport]
		[Sym3Templatable(true)]
		[Sym3Bindable]
		[Sym3Overridable(true)]
		[DefaultValue(1.69)]
		public double Radius
		{
			get
			{
				if (MComponent3D is null)
				{
					return Sym3DistanceUnit.ConvertToCurrentUnit(m_radius);
				}

				return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("radius"));
			}
			set
			{
				if (this.ConveyorType != ConveyorType.Curved)
				{
					ThrowExceptionForUI("Only 'curved' conveyor type can change the radius");
				}
				if (value <= 0.0)
				{
					ThrowExceptionForUI("Radius value must be > 0");
				}
				// Compared in current units, before the conversion to metres.
				if (value <= this.Width * 0.5)
				{
					ThrowExceptionForUI("Width/2 must < Radius");
				}

				double v = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
				this.m_radius = v;

				MComponent3D?.SetPropertyDouble("radius", v);

				this.NotifyPropertyChanged(nameof(Radius));
				this.NotifyPropertyChanged(nameof(Length));
			}
		}

		private double GetSidePanelProperty(string unmanagedProperty, double defaultValue)
		{
			if (MComponent3D is null)
			{
				return Sym3DistanceUnit.ConvertToCurrentUnit(defaultValue);
			}
			else
			{
				return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble(unmanagedProperty));
			}
		}

		private void SetSidePanelProperty(string unmanagedProperty, string managedProperty, ref double managedVariable, double value)
		{
			if (value <= 0)
			{
				ThrowExceptionForUI("Side Panel Width and Height must be greater than 0");
			}
			managedVariable = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

			MComponent3D?.SetPropertyDouble(unmanagedProperty, managedVariable);

			this.NotifyPropertyChanged(managedProperty);
		}

		[Browsable(true)]
		[Category("Geometry")]
		[DisplayName("Left Side Panel Height")]
		[Unmanaged("leftSidePanelHeight")]
		[Description("Height of the left side panel measured in the currently defined system units.")]
		[Sym3ExportImport]
		[Sym3Templatable(true)]
		[Sym3Bindable]
		[Sym3Overridable(true)]
		[DefaultValue(0.3)]
		public double LeftSidePanelHeight
		{
			get
			{
				return GetSidePanelProperty("leftSidePanelHeight", m_leftSidePanelHeight);
			}
			set
			{
				SetSidePanelProperty("leftSidePanelHeight", nameof(LeftSidePanelHeight), ref m_leftSidePanelHeight, value);
			}
		}

		[Browsable(true)]
		[Category("Geometry")]
		[DisplayName("Left Side Panel Width")]
		[Unmanaged("leftSidePanelWidth")]
		[Description("Width of the left side panel measured in the currently defined system units.")]
		[Sym3ExportImport]
		[Sym3Templatable(true)]
		[Sym3Bindable]
		[Sym3Overridable(true)]
		[DefaultValue(0.04)]
		public double LeftSidePanelWidth
		{
			get
			{
				return GetSidePanelProperty("leftSidePanelWidth", m_leftSidePanelWidth);
			}
			set
			{
				SetSidePanelProperty("leftSidePanelWidth", nameof(LeftSidePanelWidth), ref m_leftSidePanelWidth, value);
			}
		}

		[Browsable(true)]
		[Category("Geometry")]
		[DisplayName("Right Side Panel Height")]
		[Unmanaged("rightSidePanelHeight")]
		[Description("Height of the right side panel measured in the currently defined system units.")]
		[Sym3ExportImport]
		[Sym3Templatable(true)]
		[Sym3Bindable]
		[Sym3Overridable(true)]
		[DefaultValue(0.3)]
		public double RightSidePanelHeight
		{
			get
			{
				return GetSidePanelProperty("rightSidePanelHeight", m_rightSidePanelHeight);
			}
			set
			{
				SetSidePanelProperty("rightSidePanelHeight", nameof(RightSidePanelHeight), ref m_rightSidePanelHeight, value);
			}
		}

		[Browsable(true)]
		[Category("Geometry")]
		[DisplayName("Right Side Panel Width")]
		[Unmanaged("rightSidePanelWidth")]
		[Description("Width of the right side panel measured in the currently defined system units.")]
		[Sym3ExportImport]
		[Sym3Templatable(true)]
		[Sym3Bindable]
		[Sym3Overridable(true)]
		[DefaultValue(0.04)]
		public double RightSidePanelWidth
		{
			get
			{
				return GetSidePanelProperty("rightSidePanelWidth", m_rightSidePanelWidth);
			}
			set
			{
				SetSidePanelProperty("rightSidePanelWidth", nameof(RightSidePanelWidth), ref m_rightSidePanelWidth, value);
			}
		}

		[Browsable(true)]
		[Category("Geometry")]
		[DisplayName("Begin Cut-Off Angle")]
		[Unmanaged("cutOffAngleBegin")]
		[Description("Cut off angle of the conveyor at the beginning, used for conveyor starting from another one.")]
		[Sym3ExportImport]
		[Sym3Overridable(true)]
		[DefaultValue(0d)]
		public double BeginCutOffAngle
		{
			get
			{
				if (MComponent3D == null)
				{
					return m_beginCutOffAngle;
				}
				return MComponent3D.GetPropertyDouble("cutOffAngleBegin");
			}
			set
			{
				m_beginCutOffAngle = value;

				MComponent3D?.SetPropertyDouble("cutOffAngleBegin", value);

				this.NotifyPropertyChanged(nameof(BeginCutOffAngle));
			}
		}

		[Browsable(true)]
		[Category("Geometry")]
		[DisplayName("End Cut-Off Angle")]
		[Unmanaged("cutOffAngleEnd")]
		[Description("Cut off angle of the conveyor at the end, used for merging conveyors.")]
		[Sym3ExportImport]
		[Sym3Overridable(true)]
		[DefaultValue(0d)]
		public double EndCutOffAngle
		{
			get
			{
				if (MComponent3D == null)
				{
					return m_endCutOffAngle;
				}
				return MComponent3D.GetPropertyDouble("cutOffAngleEnd");
			}
			set
			{
				m_endCutOffAngle = value;

				MComponent3D?.SetPropertyDouble("cutOffAngleEnd", value);

				this.NotifyPropertyChanged(nameof(EndCutOffAngle));
			}
		}

		[Browsable(true)]
		[Category("Visual")]
		[DisplayName("Surface Visible")]
		[Sym3ExportImport]
		[Sym3Bindable]
		[Sym3Templatable(true)]
		[VisualItemState("surfaceVisible")]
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
				return MComponent3D.GetPropertyBoolean("surfaceVisible");
			}
			set
			{
				m_surfaceVisible = value;
				// Visibility changes are only announced when a 3D component exists. Without one,
				// the value is just stored for saving.
				if (MComponent3D != null)
				{
					MComponent3D.SetPropertyBoolean("surfaceVisible", value);
					this.NotifyPropertyChanged(nameof(SurfaceVisible));
				}
			}
		}

		[Browsable(true)]
		[Category("Visual")]
		[DisplayName("Base Visible")]
		[Sym3ExportImport]
		[Sym3Bindable]
		[Sym3Templatable(true)]
		[VisualItemState("baseVisible")]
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
				return MComponent3D.GetPropertyBoolean("baseVisible");
			}
			set
			{
				m_baseVisible = value;
				if (MComponent3D != null)
				{
					MComponent3D.SetPropertyBoolean("baseVisible", value);
					this.NotifyPropertyChanged(nameof(BaseVisible));
				}
			}
		}

		[Browsable(true)]
		[Category("Visual")]
		[DisplayName("Left Side Panel Visible")]
		[Sym3ExportImport]
		[Sym3Bindable]
		[Sym3Templatable(true)]
		[VisualItemState("leftSidePanelVisible")]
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
				return MComponent3D.GetPropertyBoolean("leftSidePanelVisible");
			}
			set
			{
				m_leftSidePanelVisible = value;
				if (MComponent3D != null)
				{
					MComponent3D.SetPropertyBoolean("leftSidePanelVisible", value);
					this.NotifyPropertyChanged(nameof(LeftSidePanelVisible));
				}
			}
		}

		[Browsable(true)]
		[Category("Visual")]
		[DisplayName("Right Side Panel Visible")]
		[Sym3ExportImport]
		[Sym3Bindable]
		[Sym3Templatable(true)]
		[VisualItemState("rightSidePanelVisible")]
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
				return MComponent3D.GetPropertyBoolean("rightSidePanelVisible");
			}
			set
			{
				m_rightSidePanelVisible = value;
				if (MComponent3D != null)
				{
					MComponent3D.SetPropertyBoolean("rightSidePanelVisible", value);
					this.NotifyPropertyChanged(nameof(RightSidePanelVisible));
				}
			}
		}

		[Browsable(true)]
		[Category("Visual")]
		[DisplayName("Line Visible")]
		[Sym3ExportImport]
		[Sym3Bindable]
		[Sym3Templatable(true)]
		[VisualItemState("lineVisible")]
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
				return MComponent3D.GetPropertyBoolean("lineVisible");
			}
			set
			{
				m_lineVisible = value;
				if (MComponent3D != null)
				{
					MComponent3D.SetPropertyBoolean("lineVisible", value);
					this.NotifyPropertyChanged(nameof(LineVisible));
				}
			}
		}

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
				if (this.MComponent3D is null)
				{
					return Sym3DistanceUnit.ConvertToCurrentUnit(m_lineWidth);
				}
				return Sym3DistanceUnit.ConvertToCurrentUnit(this.MComponent3D.GetPropertyDouble("lineWidth"));
			}
			set
			{
				if (value <= 0)
				{
					ThrowExceptionForUI("Line Width must > 0");
				}

				double v = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

				if (this.MComponent3D != null)
				{
					this.MComponent3D.SetPropertyDouble("lineWidth", v);
				}

				m_lineWidth = v;
				this.NotifyPropertyChanged(nameof(LineWidth));
			}
		}

		[Browsable(true)]
		[Category("Visual")]
		[DisplayName("Surface Color")]
		[Sym3Bindable]
		[Sym3Templatable(true)]
		[VisualItemState("surfaceColourResourceId")]
		public IResourceColor SurfaceColor
		{
			get
			{
				if (MComponent3D == null)
				{
					return m_surfaceColor;
				}
				return GetColor("surfaceColourResourceId");
			}
			set
			{
				m_surfaceColor = value;
				if (MComponent3D != null)
				{
					// Notify only when SetColor reports that the component accepted the colour.
					if (SetColor("surfaceColourResourceId", value))
					{
						this.NotifyPropertyChanged(nameof(SurfaceColor));
					}
				}
			}
		}

		[Browsable(true)]
		[Category("Visual")]
		[DisplayName("Base Color")]
		[Sym3Bindable]
		[Sym3Templatable(true)]
		[VisualItemState("baseColourResourceId")]
		public IResourceColor BaseColor
		{
			get
			{
				if (MComponent3D == null)
				{
					return m_baseColor;
				}
				return GetColor("baseColourResourceId");
			}
			set
			{
				m_baseColor = value;
				if (MComponent3D != null)
				{
					if (SetColor("baseColourResourceId", value))
					{
						this.NotifyPropertyChanged(nameof(BaseColor));
					}
				}
			}
		}

		[Browsable(true)]
		[Category("Visual")]
		[DisplayName("Left Side Panel Color")]
		[Sym3Bindable]
		[Sym3Templatable(true)]
		[VisualItemState("leftSidePanelColourResourceId")]
		public IResourceColor LeftSidePanelColor
		{
			get
			{
				if (MComponent3D == null)
				{
					return m_leftSidePanelColor;
				}
				return GetColor("leftSidePanelColourResourceId");
			}
			set
			{
				m_leftSidePanelColor = value;
				if (MComponent3D != null)
				{
					if (SetColor("leftSidePanelColourResourceId", value))
					{
						this.NotifyPropertyChanged(nameof(LeftSidePanelColor));
					}
				}
			}
		}

		[Browsable(true)]
		[Category("Visual")]
		[DisplayName("Right Side Panel Color")]
		[Sym3Bindable]
		[Sym3Templatable(true)]
		[VisualItemState("rightSidePanelColourResourceId")]
		public IResourceColor RightSidePanelColor
		{
			get
			{
				if (MComponent3D == null)
				{
					return m_rightSidePanelColor;
				}
				return GetColor("rightSidePanelColourResourceId");
			}
			set
			{
				m_rightSidePanelColor = value;
				if (MComponent3D != null)
				{
					if (SetColor("rightSidePanelColourResourceId", value))
					{
						this.NotifyPropertyChanged(nameof(RightSidePanelColor));
					}
				}
			}
		}

		[Browsable(false)]
		[Category("Visual")]
		[DisplayName("Line Color")]
		[Sym3Bindable]
		[Sym3Templatable(true)]
		[VisualItemState("lineColourResourceId")]
		public IResourceColor LineColor
		{
			get
			{
				if (MComponent3D == null)
				{
					return m_lineColor;
				}
				return GetColor("lineColourResourceId");
			}
			set
			{
				m_lineColor = value;
				if (MComponent3D != null)
				{
					if (SetColor("lineColourResourceId", value))
					{
						this.NotifyPropertyChanged(nameof(LineColor));
					}
				}
			}
		}

		[Browsable(true)]
		[Category("Geometry")]
		[DisplayName("Sections")]
		[Unmanaged("sections")]
		[SectionCollectionCsvExportImport]
		[Sym3ExportImport]
		public ObservableCollection<ISorterSection> Sections
		{
			get
			{
				if (MComponent3D == null)
				{
					return m_SectionList;
				}
				// The handler is detached before the list is rebuilt, so that the Clear and Add
				// calls below don't each push the whole collection back into the 3D component
				// through SectionList_CollectionChanged.
				m_SectionList.CollectionChanged -= this.SectionList_CollectionChanged;
				m_SectionList.Clear();

				var sectionXmlList = MComponent3D.GetPropertyCollection("sections", false);
				if (sectionXmlList != null)
				{
					foreach (var xml in sectionXmlList)
					{
						Section section = new Section(Sym3DistanceUnit.ConvertToCurrentUnit(10d));
						section.FromXmlString((string)xml);
						section.PropertyChanged += this.Section_PropertyChanged;
						m_SectionList.Add(section);
					}
				}
				// Reattached only after the rebuild, so edits made later by the caller are
				// forwarded. Every read of Sections discards the previous Section objects and
				// builds new ones.
				m_SectionList.CollectionChanged += this.SectionList_CollectionChanged;
				return m_SectionList;
			}
			set
			{
				// The field is replaced even when no 3D component exists or the value is null, so
				// a null here leaves m_SectionList null for later readers.
				m_SectionList = value;
				if (MComponent3D == null)
				{
					return;
				}
				if (value == null)
				{
					return;
				}

				MComponent3D.SetPropertyCollection("sections", value.Cast<object>(), false);

				this.NotifyPropertyChanged(nameof(Sections));
				this.NotifyPropertyChanged(nameof(Length));
			}
		}

		private void Section_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Any change to a single section resends the whole list through the setter, which
			// writes every section to the 3D component again.
			Sections = this.m_SectionList;
		}

		private void SectionList_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
		{
			if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
			{
				foreach (Section section in e.NewItems)
				{
					section.PropertyChanged += this.Section_PropertyChanged;
				}
			}
			else if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
			{
				foreach (Section section in e.OldItems)
				{
					section.PropertyChanged -= this.Section_PropertyChanged;
				}
			}

			// will always need to send the whole collection every time sections/pieces are
			// added or removed. Section ids change as well. So insteads of resetting the
			// id in the sim the whole collection will be sent.
			Sections = this.m_SectionList;
		}

		[Browsable(true)]
		[Category("General")]
		[DisplayName("Connections/Source")]
		[Sym3Editor("Component3DEditor", "Transport Interface")]
		[Unmanaged("source")]
		[Sym3ExportImport(ExportImportFlag.None)]
		public IBaseEquipment ConnectionSource
		{
			get
			{
				if (MComponent3D is null)
				{
					return m_connectionSource;
				}

				var j = new Connection();
				string s = this.MComponent3D.GetPropertyObject("source");
				j.FromXmlString(s);
				return this.Sym3Project.Equipment.GetByIdentifier(j.Id);
			}
			set
			{
				if (this.MComponent3D != null)
				{
					var c = new Connection();
					if (value == null)
					{
						c.Id = 0;
					}
					else
					{
						c.Id = value.Identifier;
					}
					var j = new Connection();
					string s = this.MComponent3D.GetPropertyObject("source");
					j.FromXmlString(s);
					// The 3D component is only written when the connection actually differs. The
					// current source distance is copied in so that changing the target keeps the
					// distance.
					if (!c.Equals(j))
					{
						c.Distance = Sym3DistanceUnit.ConvertCurrentUnitToMetres(this.ConnectionSourceDistance);
						this.MComponent3D.SetPropertyObject("source", c);
					}
				}
				m_connectionSource = value;
				this.NotifyPropertyChanged(nameof(ConnectionSource));
			}
		}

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
		[Unmanaged("source")]
		[Sym3ExportImport]
		public double ConnectionSourceDistance
		{
			get
			{
				if (MComponent3D == null)
				{
					return Sym3DistanceUnit.ConvertToCurrentUnit(m_connectionSourceDistance);
				}
				var c = new Connection();
				string s = this.MComponent3D.GetPropertyObject("source");
				c.FromXmlString(s);
				return Sym3DistanceUnit.ConvertToCurrentUnit(c.Distance);
			}
			set
			{
				if (value < 0)
				{
					ThrowExceptionForUI("Connections/Source Distance must >= 0");
				}

				var d = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

				if (this.MComponent3D != null)
				{
					var c = new Connection();
					// A null source is sent as id 0, so the distance can be set before any source
					// is linked.
					if (this.ConnectionSource == null)
					{
						c.Id = 0;
					}
					else
					{
						c.Id = this.ConnectionSource.Identifier;
					}
					c.Distance = d;
					this.MComponent3D.SetPropertyObject("source", c);
				}
				m_connectionSourceDistance = d;
				this.NotifyPropertyChanged(nameof(ConnectionSourceDistance));
			}
		}

		[Browsable(true)]
		[Category("General")]
		[DisplayName("Connections/Destination")]
		[Sym3Editor("Component3DEditor", "Transport Interface")]
		[Unmanaged("destination")]
		[Sym3ExportImport(ExportImportFlag.None)]
		public IBaseEquipment ConnectionDestination
		{
			get
			{
				if (this.MComponent3D is null)
				{
					return m_connectionDestination;
				}

				var c = new Connection();
				string s = this.MComponent3D.GetPropertyObject("destination");
				c.FromXmlString(s);
				return this.Sym3Project.Equipment.GetByIdentifier(c.Id);
			}
			set
			{
				if (this.MComponent3D != null)
				{
					var c = new Connection();
					if (value == null)
					{
						c.Id = 0;
					}
					else
					{
						c.Id = value.Identifier;
					}
					var d = new Connection();
					string s = this.MComponent3D.GetPropertyObject("destination");
					d.FromXmlString(s);
					// Same rule as ConnectionSource: write only on change and carry over the
					// existing destination distance.
					if (!c.Equals(d))
					{
						c.Distance = Sym3DistanceUnit.ConvertCurrentUnitToMetres(this.ConnectionDestinationDistance);
						this.MComponent3D.SetPropertyObject("destination", c);
					}
				}
				m_connectionDestination = value;
				this.NotifyPropertyChanged(nameof(ConnectionDestination));
			}
		}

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
		[Unmanaged("destination")]
		[Sym3ExportImport]
		public double ConnectionDestinationDistance
		{
			get
			{
				if (MComponent3D == null)
				{
					return Sym3DistanceUnit.ConvertToCurrentUnit(m_connectionDestinationDistance);
				}

				var c = new Connection();
				string s = this.MComponent3D.GetPropertyObject("destination");
				c.FromXmlString(s);
				return Sym3DistanceUnit.ConvertToCurrentUnit(c.Distance);
			}
			set
			{
				if (value < 0)
				{
					ThrowExceptionForUI("Connections/Destination Distance must >= 0");
				}

				var d = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

				if (this.MComponent3D is object)
				{
					var c = new Connection();
					// A null destination is sent as id 0, as for the source.
					if (this.ConnectionDestination == null)
					{
						c.Id = 0;
					}
					else
					{
						c.Id = this.ConnectionDestination.Identifier;
					}
					c.Distance = d;
					this.MComponent3D.SetPropertyObject("destination", c);
				}
				m_connectionDestinationDistance = d;
				this.NotifyPropertyChanged(nameof(ConnectionDestinationDistance));
			}
		}

		[Browsable(false)]
		[Category("Visual")]
		[DisplayName("Show Arrows")]
		public bool ShowArrows
		{
			get
			{
				return m_showArrows;
			}
			set
			{
				m_showArrows = value;
				this.NotifyPropertyChanged(nameof(ShowArrows));

				if (this.MComponent3D != null)
				{
					MComponent3D.SetVisible("Arrows", value);
				}
			}
		}

		[Browsable(true)]
		[Category("Kinematics")]
		[DisplayName("Running")]
		[Sym3Watchable(readOnly: true)]
		[Unmanaged("running")]
		[Description(@"0 - Stopped, 1 - Running.")]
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
					return m_running;
				}
				return this.MComponent3D.GetPropertyBoolean("running");
			}
			set
			{
				m_running = value;
				if (MComponent3D != null)
				{
					this.MComponent3D.SetPropertyBoolean("running", value);
				}

				this.NotifyPropertyChanged(nameof(Running));
			}
		}

		[Browsable(true)]
		[Category("Kinematics")]
		[DisplayName("StartStopRequest")]
		[Sym3Watchable(readOnly: true)]
		[Unmanaged("running")]
		[Description(@"0 - Stopped, 1 - Running.")]
		[Sym3ExportImport]
		public bool StartStopRequest
		{
			get
			{
				return this.Running;
			}
			set
			{
				// The same "running" property behind three names, so all of them stay in step.
				this.Running = value;
				this.NotifyPropertyChanged(nameof(StartStopRequest));
			}
		}

		[Browsable(true)]
		[Category("Kinematics")]
		[DisplayName("Start/Stop Request")]
		[Description(@"0 - Stop Request, 1 - Start Request.")]
		[Unmanaged("running")]
		[Sym3ExportImport]
		[Sym3Watchable(readOnly: true)]
		public bool AccelerateStartStopRequest
		{
			get
			{
				return this.StartStopRequest;
			}
			set
			{
				this.StartStopRequest = value;
				this.NotifyPropertyChanged(nameof(AccelerateStartStopRequest));
			}
		}

		[Browsable(true)]
		[Category("Kinematics")]
		[DisplayName("Target Speed")]
		[Unmanaged("targetSpeed")]
		[Description("The speed desired by the acceleration or deceleration.")]
		[Sym3ExportImport]
		[Sym3Bindable]
		[Sym3Overridable(true)]
		[DefaultValue(1.3)]
		public double TargetSpeed
		{
			get
			{
				if (MComponent3D == null)
				{
					return Sym3DistanceUnit.ConvertToCurrentUnit(m_targetSpeed);
				}
				return Sym3DistanceUnit.ConvertToCurrentUnit(this.MComponent3D.GetPropertyDouble("targetSpeed"));
			}
			set
			{
				double v = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

				// The limit is checked in metres after conversion. Negative speeds are not
				// rejected.
				if (v >= 1000)
				{
					ThrowExceptionForUI("Target Speed must < 1000");
				}
				m_targetSpeed = v;
				if (this.MComponent3D != null)
				{
					this.MComponent3D.SetPropertyDouble("targetSpeed", v);
				}

				this.NotifyPropertyChanged(nameof(TargetSpeed));
				// In rate mode the times depend on the speed, and in time mode the rates do, so
				// only the dependent pair is announced.
				if (!UseAccelerationTime)
				{
					this.NotifyPropertyChanged(nameof(AccelerationTime));
					this.NotifyPropertyChanged(nameof(DecelerationTime));
				}
				else
				{
					this.NotifyPropertyChanged(nameof(Acceleration));
					this.NotifyPropertyChanged(nameof(Deceleration));
				}
			}
		}

		[Unmanaged("useAccelerationInTimeMode")]
		public bool UseAccelerationTime
		{
			get
			{
				if (MComponent3D == null)
				{
					return m_useAccelerationTime;
				}

				// The getter refreshes the cached flag from the component, so later reads with no
				// component return the last value seen.
				m_useAccelerationTime = this.MComponent3D.GetPropertyBoolean("useAccelerationInTimeMode");
				return m_useAccelerationTime;
			}
			set
			{
				if (this.MComponent3D != null)
				{
					this.MComponent3D.SetPropertyBoolean("useAccelerationInTimeMode", value);
				}
				m_useAccelerationTime = value;
				this.NotifyPropertyChanged(nameof(UseAccelerationTime));
			}
		}

		[Browsable(true)]
		[Category("Kinematics")]
		[DisplayName("Acceleration Rate")]
		[Description("The start acceleration of the conveyor measured in the currently defined system units.")]
		[Unmanaged("acceleration")]
		[Sym3ExportImport]
		[Sym3Overridable(true)]
		[DefaultValue(3.33)]
		public double Acceleration
		{
			get
			{
				if (this.MComponent3D is null)
				{
					return Sym3DistanceUnit.ConvertToCurrentUnit(m_acceleration);
				}
				return Sym3DistanceUnit.ConvertToCurrentUnit(this.MComponent3D.GetPropertyDouble("acceleration"));
			}
			set
			{
				double v = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

				if (v <= 0)
				{
					ThrowExceptionForUI("Acceleration must > 0");
				}
				if (v >= 1000)
				{
					ThrowExceptionForUI("Acceleration must < 1000");
				}

				m_acceleration = v;

				// Notifications are only raised when a 3D component took the value. Without one,
				// only the field changes and no change events are sent.
				if(this.InternalSetAcceleration(v))
				{
					this.NotifyPropertyChanged(nameof(Acceleration));
					this.NotifyPropertyChanged(nameof(AccelerationTime));
				}
			}
		}

		[Browsable(true)]
		[Category("Kinematics")]
		[DisplayName("Acceleration Rate")]
		[Description("The acceleration of the conveyor measured in seconds.")]
		[Unmanaged("accelerationInSeconds")]
		[Sym3ExportImport]
		[Sym3Overridable(true)]
		[DefaultValue(0.3903903903903904D)]
		public double AccelerationTime
		{
			get
			{
				if (this.MComponent3D is null)
				{
					return m_accelerationTime;
				}

				// The field caches the component value so that it is kept after the component is
				// gone.
				m_accelerationTime = this.MComponent3D.GetPropertyDouble("accelerationInSeconds");
				return m_accelerationTime;
			}
			set
			{
				if (this.MComponent3D is null)
				{
					// With no 3D component, the time is turned into a rate (speed / time) and
					// stored through Acceleration, so the range checks there apply. Example: 1.3 /
					// 0.5 gives 2.6. A zero time gives infinity, which then fails the "< 1000"
					// check.
					double d = this.TargetSpeed / value;
					this.Acceleration = d;
				}
				else
				{
					this.MComponent3D.SetPropertyDouble("accelerationInSeconds", value);
					this.NotifyPropertyChanged(nameof(Acceleration));
					this.NotifyPropertyChanged(nameof(AccelerationTime));
				}
				m_accelerationTime = value;
			}
		}

		[Browsable(true)]
		[Category("Kinematics")]
		[DisplayName("Deceleration Rate")]
		[Description("The stop deceleration of the conveyor measured in the currently defined system units.")]
		[Unmanaged("deceleration")]
		[Sym3ExportImport]
		[Sym3Overridable(true)]
		[DefaultValue(3.33)]
		public double Deceleration
		{
			get
			{
				if (this.MComponent3D == null)
				{
					return Sym3DistanceUnit.ConvertToCurrentUnit(m_deceleration);
				}
				return Sym3DistanceUnit.ConvertToCurrentUnit(this.MComponent3D.GetPropertyDouble("deceleration"));
			}
			set
			{
				double m = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

				if (m <= 0)
				{
					ThrowExceptionForUI("Deceleration must > 0");
				}
				if (m >= 1000)
				{
					ThrowExceptionForUI("Deceleration must < 1000");
				}

				m_deceleration = m;

				// As with acceleration, no change events are sent unless a 3D component exists.
				if(this.InternalSetDeceleration(m))
				{
					this.NotifyPropertyChanged(nameof(Deceleration));
					this.NotifyPropertyChanged(nameof(DecelerationTime));
				}
			}
		}

		[Browsable(true)]
		[Category("Kinematics")]
		[DisplayName("Deceleration Rate")]
		[Description("The deceleration of the conveyor when stopping, measured in seconds.")]
		[Unmanaged("decelerationInSeconds")]
		[Sym3ExportImport]
		[Sym3Overridable(true)]
		[DefaultValue(0.3903903903903904D)]
		public double DecelerationTime
		{
			get
			{
				if (MComponent3D == null)
				{
					return m_decelerationTime;
				}

				m_decelerationTime = this.MComponent3D.GetPropertyDouble("decelerationInSeconds");
				return m_decelerationTime;
			}
			set
			{
				if (MComponent3D == null)
				{
					// Same conversion as AccelerationTime: deceleration = target speed / time, so
					// a zero time makes the Deceleration setter reject the value.
					this.Deceleration = this.TargetSpeed / value;
				}
				else
				{
					this.MComponent3D.SetPropertyDouble("decelerationInSeconds", value);
					this.NotifyPropertyChanged(nameof(Deceleration));
					this.NotifyPropertyChanged(nameof(DecelerationTime));
				}

				m_decelerationTime = value;
			}
		}

		[Browsable(true)]
		[Category("Kinematics")]
		[DisplayName("Reversed")]
		[Sym3Watchable(readOnly: true)]
		[Unmanaged("reversed")]
		[Description(@"0 - Forward, 1 - Backward")]
		[Sym3ExportImport]
		[Sym3Bindable]
		[Sym3Overridable(true)]
		[DefaultValue(false)]
		public bool Reversed
		{
			get
			{
				if (MComponent3D == null)
				{
					return m_reversed;
				}
				return this.MComponent3D.GetPropertyBoolean("reversed");
			}
			set
			{
				if (MComponent3D != null)
				{
					this.MComponent3D.SetPropertyBoolean("reversed", value);
				}
				m_reversed = value;
				this.NotifyPropertyChanged(nameof(Reversed));
			}
		}

		[Browsable(true)]
		[Category("Kinematics")]
		[DisplayName("Friction")]
		[Unmanaged("friction")]
		[Description(@"The friction value of Physics Conveyor.")]
		[Sym3ExportImport]
		[Sym3Bindable]
		[Sym3Overridable(true)]
		[DefaultValue(0.5f)]
		public float Friction
		{
			get
			{
				if (MComponent3D == null)
				{
					return m_friction;
				}
				return this.MComponent3D.GetPropertyFloat("friction");
			}
			set
			{
				// The accepted range is 0 to 10 inclusive. This setter raises no change
				// notification.
				if (value > 10 || value < 0)
				{
					ThrowExceptionForUI("Friction must be <= 10.0 and >= 0");
				}
				m_friction = value;
				if (MComponent3D != null)
				{
					this.MComponent3D.SetPropertyFloat("friction", value);
				}
			}
		}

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
					return m_beltDirectionAngle;
				}
				return this.MComponent3D.GetPropertyDouble("beltDirectionAngle");
			}
			set
			{
				// The limit is exclusive at both ends, so the angle must lie strictly between -90
				// and 90 degrees.
				if (value <= -90)
				{
					ThrowExceptionForUI("Belt Direction Angle must > -90");
				}
				if (value >= 90)
				{
					ThrowExceptionForUI("Belt Direction Angle must < 90");
				}

				if (this.MComponent3D != null)
				{
					this.MComponent3D.SetPropertyDouble("beltDirectionAngle", value);
				}
				this.m_beltDirectionAngle = value;
				this.NotifyPropertyChanged(nameof(BeltDirectionAngle));
			}
		}

		[Browsable(true)]
		[Category("Kinematics")]
		[DisplayName("Product Count")]
		[Sym3Watchable]
		[Description("Number of products currently on the conveyor.")]
		[Unmanaged("reportProductCount")]
		[Sym3AlwaysRevert()]
		public int ProductCount
		{
			get
			{
				if (this.MComponent3D != null)
				{
					// Report values are only filled in by the component after this flag is turned
					// on, so the first read can return a stale value or zero.
					if (!this.MComponent3D.GetPropertyBoolean("updateReportProperties"))
					{
						this.MComponent3D.SetPropertyBoolean("updateReportProperties", true);
					}
					return this.MComponent3D.GetPropertyInteger("reportProductCount");
				}
				return 0;
			}
		}

		[Browsable(false)]
		[DisplayName("Product Throughput")]
		[Sym3Watchable(readOnly: true)]
		[Description("Total number  of products that have left the conveyor since simulation start.")]
		[Unmanaged("reportProductThroughput")]
		[Sym3AlwaysRevert()]
		public int ProductThroughput
		{
			get
			{
				if (this.MComponent3D != null)
				{
					if (!this.MComponent3D.GetPropertyBoolean("updateReportProperties"))
					{
						this.MComponent3D.SetPropertyBoolean("updateReportProperties", true);
					}
					return this.MComponent3D.GetPropertyInteger("reportProductThroughput");
				}
				return 0;
			}
		}

		[Browsable(false)]
		[DisplayName("Current Speed")]
		[Sym3Watchable]
		[Description("The current speed of the conveyor measured in the currently defined system units.")]
		[Unmanaged("reportCurrentSpeed")]
		[Sym3Bindable]
		public double CurrentSpeed
		{
			get
			{
				if (this.MComponent3D != null)
				{
					if (!this.MComponent3D.GetPropertyBoolean("updateReportProperties"))
					{
						this.MComponent3D.SetPropertyBoolean("updateReportProperties", true);
					}
					// The component reports metres per second; the speed is given in the current unit.
					return Sym3DistanceUnit.ConvertToCurrentUnit(this.MComponent3D.GetPropertyDouble("reportCurrentSpeed"));
				}
				return 0;
			}
		}

		[Browsable(true)]
		[Category("Kinematics")]
		[DisplayName("Enable Encoder")]
		[Description("The flag to enable calculation for distance travelled by the transporter.")]
		[Unmanaged("encoderEnabled")]
		[Sym3AlwaysRevert()]
		[Sym3ExportImport]
		[DefaultValue(false)]
		[Sym3Watchable(readOnly: true)]
		public bool EnableEncoder
		{
			get
			{
				if (this.MComponent3D == null)
				{
					return m_enableEncoder;
				}
				else
				{
					return this.MComponent3D.GetPropertyBoolean("encoderEnabled");
				}
			}
			set
			{
				if (this.MComponent3D != null)
				{
					this.MComponent3D.SetPropertyBoolean("encoderEnabled", value);
				}
				m_enableEncoder = value;
				this.NotifyPropertyChanged(nameof(EnableEncoder));

			}
		}

		[Browsable(true)]
		[Category("Kinematics")]
		[DisplayName("Distance Travelled")]
		[Description("The distance travelled by the transporter measured in the currently defined system units.")]
		[Unmanaged("distanceTravelled")]
		[Sym3ExportImport]
		[Sym3Watchable(readOnly: true)]
		public uint DistanceTravelled
		{
			get
			{
				if (MComponent3D == null)
				{
					return 0;
				}
				return MComponent3D.GetPropertyUInt32("distanceTravelled");
			}
		}

		[Browsable(true)]
		[Category("Kinematics")]
		[DisplayName("Max Distance Travelled")]
		[Description("Max value for distance travelled by the transporter in the currently defined system units")]
		[Unmanaged("maxDistanceTravelled")]
		[Sym3ExportImport]
		[Sym3Watchable(readOnly: true)]
		public uint MaxDistanceTravelled
		{
			get
			{
				if (MComponent3D == null)
				{
					return m_maxDistanceTravelled;
				}
				return MComponent3D.GetPropertyUInt32("maxDistanceTravelled");
			}
			set
			{
				if (this.MComponent3D != null)
				{
					MComponent3D.SetPropertyUInt32("maxDistanceTravelled", value);
				}
				m_maxDistanceTravelled = value;
				NotifyPropertyChanged(nameof(MaxDistanceTravelled));
			}
		}

		private bool InternalSetAcceleration(double v)
		{
			if (MComponent3D != null)
			{
				this.MComponent3D.SetPropertyDouble("acceleration", v);
				return true;
			}
			return false;
		}

		private bool InternalSetDeceleration(double v)
		{
			if (MComponent3D != null)
			{
				this.MComponent3D.SetPropertyDouble("deceleration", v);
				return true;
			}

			return false;
		}

		/// <summary>
		/// used by CC. Adds an item to section list. Will add the new properties created
		/// in the ObservableCollection changed. Don't need to poke properties.
		/// </summary>
		/// <param name="length">Length of the section(mm).</param>
		/// <param name="arc">Arc of the section (degrees).</param>
		/// <param name="direction">Direction of the section (degrees)</param>
		/// <param name="tilt">Tilt of the section (degrees)</param>
		public void AddSection(double length, double arc, double direction, double tilt)
		{
			// Adding through Sections rebuilds the list from the component first, and the Add then
			// resends the whole collection through the CollectionChanged handler.
			Sections.Add(new Section(length, arc, direction, tilt));
		}

		#endregion IPhysicsConveyor Properties

		#region Methods

		/// <summary>
		/// Component actions do nothing when no 3D component exists. Each one reports the call
		/// through ActionExecutionBefore before running it.
		/// </summary>
		[ComponentAction("Start", 0xffffffef, Sym3SuiteProduct.AllSoftware)]
		public void ActionStart()
		{
			if (MComponent3D == null)
			{
				return;
			}

			this.ActionExecutionBefore(nameof(ActionStart), "Start");
			MComponent3D.PerformComponentAction("Start");
		}

		[ComponentAction("Stop", 0xffffffef, Sym3SuiteProduct.AllSoftware)]
		public void ActionStop()
		{
			if (MComponent3D == null)
			{
				return;
			}

			this.ActionExecutionBefore(nameof(ActionStop), "Stop");
			MComponent3D.PerformComponentAction("Stop");

		}

		[ComponentAction("Generate Product", Sym3SuiteProduct.AllSoftware)]
		public void ActionGenerateProduct()
		{
			if (MComponent3D == null)
			{
				return;
			}

			this.ActionExecutionBefore(nameof(ActionGenerateProduct), "Generate Product");
			MComponent3D.PerformComponentAction("Generate Product");
		}

		[ComponentAction("Generate Product (Random Size)", Sym3SuiteProduct.AllSoftware)]
		public void ActionGenerateProductRandom()
		{
			if (MComponent3D == null)
			{
				return;
			}
			this.ActionExecutionBefore(nameof(ActionGenerateProductRandom), "Generate Product (Random Size)");
			// The action string sent to the component differs from the display name.
			MComponent3D.PerformComponentAction("Generate Product Random");
		}

		[ComponentAction("Delete All Product", Sym3SuiteProduct.AllSoftware)]
		public void ActionDeleteAllProduct()
		{
			if (MComponent3D == null)
			{
				return;
			}
			this.ActionExecutionBefore(nameof(ActionDeleteAllProduct), "Delete All Product");
			MComponent3D.PerformComponentAction("Delete All Product");
		}

		[ComponentAction("Create Product Schedule", Sym3SuiteProduct.AllSoftware)]
		public void ActionCreateProductSchedule()
		{
			if (MComponent3D == null)
			{
				return;
			}
			this.ActionExecutionBefore(nameof(ActionCreateProductSchedule), "Create Product Schedule");
			MComponent3D.PerformComponentAction("Create Product Schedule");
		}

		[ComponentAction("Create Handler Group", Sym3SuiteProduct.AllSoftware)]
		public void ActionCreateHandlerGroup()
		{
			if (MComponent3D == null)
			{
				return;
			}
			this.ActionExecutionBefore(nameof(ActionCreateHandlerGroup), "Create Handler Group");
			MComponent3D.PerformComponentAction("Create Handler Group");
		}

		[ComponentAction("Create Operator Group", Sym3SuiteProduct.AllSoftware)]
		public void ActionCreateOperatorGroup()
		{
			if (MComponent3D == null)
			{
				return;
			}
			// The name logged here is a fixed string, not nameof the method.
			this.ActionExecutionBefore("ActionCreateHOperatorGroup", "Create Operator Group");
			MComponent3D.PerformComponentAction("Create Operator Group");
		}

		#endregion Methods
	}
}
