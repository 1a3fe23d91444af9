/*
 * Models a merge as composite equipment: a straight conveyor, a merge conveyor and photo-eye
 * sensors, all driven from one 3D component. Every property follows the same two-path pattern.
 * When MComponent3D is attached, the value is read from and written to its named item state. When
 * it is detached, the m_ fields are the only store. Distances are held in metres and converted to
 * the current unit at the property boundary. The identifier constructor resolves the child
 * equipment from item state, and the XML methods save and restore the visual flags, colours,
 * connections, geometry and section settings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Xml.Linq;
using FENRATRA;
using FENRATRA.Attributes;
using FENRATRA.Talnedor;
using FENRATRA.Talnedor.Attributes;
using FENRATRA.Talnedor.Equipment;
using FENRATRA.Talnedor.Interop;
using FENRATRA.Talnedor.Properties;

namespace FENRATRA.Talnedor.Equipment;
using FENRATRA.Talnedor.Properties; // before the namespace FENRATRA.Resources

/// <summary>
/// Attached, the component item state is authoritative and setters also copy into the m_ fields.
/// Detached, the fields alone carry the state, and ToXmlString writes them out explicitly.
/// </summary>
[Sym3Equipment("Merge", "Merge", "Merge(Beta)", "Icon_Equipment_Merge")]
[SupportsUserProperties("Merge(Beta)", new string[] { "Merge" })]
[Sym3Toolbox]
[Sym3Templatable]
public class Merge : EquipmentBase, IMerge, IComposedEquipment, IBaseEquipment, ISplitableBaseObject, IBaseObject, ICloneable, IDisposable, INotifyPropertyChanged, IStorable, IBindableObject, IServerLiveValueUpdate
{
	// These constants hold the same literals that ModuleName, TypeName, SubTypeName and
	// DisplayTypeName return inline, so a rename has to touch both places to keep them equal.
	public const string MODULE_NAME = "Merge";

	public const string TYPE_NAME = "Merge";

	public const string DISPLAY_NAME = "Merge(Beta)";

	private bool m_Divert;

	// Cached straight conveyor name, refreshed by the StraightConveyor getter when attached and by
	// CompareFromXmlString; otherwise it is returned as stored.
	private string m_StraightConveyor;

	// Straight conveyor identifier. It is set by the identifier constructor, re-read by
	// StraightConveyorId and loaded from XML; the Name setter and LineWidth read this field
	// directly rather than through the property.
	private long m_StraightConveyorId;

	private string m_MergeConveyor;

	private long m_MergeConveyorId;

	// Cached PE sensor name, filled by the PESensor getter or by CompareFromXmlString.
	private string m_PESensor;

	// PE sensor identifier from the "peSensor" item state; the constructor stores it but does not
	// add the sensor as a child.
	private long m_PESensorId;

	// Connection identifiers; the setters store 0 when given null, so 0 stands for no connection
	// in both the fields and the item state.
	private long m_DestinationId;

	private long m_StraightSourceId;

	private long m_MergeSourceId;

	// Defaults to true, so a detached merge reports a left-hand merge until told otherwise.
	private bool m_IsLeft = true;

	private bool m_AddSectionAtStart;

	private bool m_AddSectionAtEnd;

	private bool m_AddSectionAtMergeStart;

	// Detached copy of the mode string; the default matches item state value 0, which the getter
	// maps to "External Control".
	private string m_OperationMode = "External Control";

	// Geometry fields are held in metres; the defaults equal the DefaultValue attributes on the
	// matching properties.
	private double m_Height = 0.2;

	private double m_Width = 1.14;

	private double m_LengthSectionAtStart = 0.44;

	private double m_LengthSectionAtEnd = 0.44;

	private double m_LengthSectionAtMergeStart = 0.44;

	// Colour and visibility fields are the detached store; once attached, the getters read the
	// component's item state instead, and the fields only mirror the last value set.
	private IResourceColor m_surfaceColor;

	private bool m_surfaceVisible = true;

	private IResourceColor m_baseColor;

	private bool m_baseVisible = true;

	private IResourceColor m_leftSidePanelColor;

	private bool m_leftSidePanelVisible;

	private IResourceColor m_rightSidePanelColor;

	private bool m_rightSidePanelVisible;

	private IResourceColor m_lineColor;

	private bool m_lineVisible = true;

	// Line width in metres, used as the fallback when the straight conveyor or its managed
	// component cannot be found.
	private double m_lineWidth = 0.1;

	public override string ModuleName => "Merge";

	// Without a type equipment this yields "Merge". A type implementing ITypeMyEquipment supplies
	// its own Name; any other type supplies its ComponentTypeName. ToXmlString writes this value
	// as the type attribute.
	public override string TypeName
	{
		get
		{
			if (TypeEquipment == null)
			{
				return "Merge";
			}
			if (TypeEquipment is ITypeMyEquipment)
			{
				return TypeEquipment.Name;
			}
			return TypeEquipment.ComponentTypeName;
		}
	}

	public override string SubTypeName => "Merge";

	// Falls back to the display literal only when no type equipment is set; otherwise the type's
	// Name is shown.
	public override string DisplayTypeName
	{
		get
		{
			if (TypeEquipment == null)
			{
				return "Merge(Beta)";
			}
			return TypeEquipment.Name;
		}
	}

	public override object Image16 => Resources.Equipment_Merge_16;

	public override object Image32 => Resources.Equipment_Merge_32;

	// Both accessors pass straight through to the base; the override exists to carry
	// Browsable(false), which hides the property from property grids.
	[Browsable(false)]
	public override bool DisplayBackFace
	{
		get
		{
			return base.DisplayBackFace;
		}
		set
		{
			base.DisplayBackFace = value;
		}
	}

	public override ILogicalProcessor LogicalProcessor
	{
		get
		{
			return base.LogicalProcessor;
		}
		set
		{
			base.LogicalProcessor = value;
		}
	}

	[Browsable(true)]
	[Category("General")]
	[DisplayName("Name")]
	[Sym3ExportImport]
	[Sym3MultipleSelectionBehavior(MultipleSelectionBehavior.FirstValue)]
	public override string Name
	{
		get
		{
			return base.Name;
		}
		// Renaming the merge renames its conveyors to match, so "M1" gives "M1_Straight" and
		// "M1_Merge". The cached id fields are used, and a conveyor whose id resolves to nothing
		// is skipped.
		set
		{
			_ = base.Name;
			base.Name = value;
			IBaseEquipment straightConveyor = Sym3Project.Equipment.GetByIdentifier(m_StraightConveyorId);
			if (straightConveyor != null)
			{
				straightConveyor.Name = value + "_Straight";
			}
			IBaseEquipment mergeConveyor = Sym3Project.Equipment.GetByIdentifier(m_MergeConveyorId);
			if (mergeConveyor != null)
			{
				mergeConveyor.Name = value + "_Merge";
			}
		}
	}

	[Browsable(true)]
	[Category("Geometry")]
	[DisplayName("Height")]
	[Unmanaged("height")]
	[Sym3Templatable(true)]
	[Sym3Overridable(true)]
	[Sym3ExportImport]
	[DefaultValue(0.2)]
	[Sym3Bindable]
	[Description("Height of composite child conveyors measured in the currently defined system units.")]
	public double Height
	{
		// Attached reads use the "height" item state, which holds metres, and convert it to the
		// current unit for display.
		get
		{
			if (base.MComponent3D == null)
			{
				return Sym3DistanceUnit.ConvertToCurrentUnit(m_Height);
			}
			return Sym3DistanceUnit.ConvertToCurrentUnit(base.MComponent3D.GetPropertyDouble("height"));
		}
		set
		{
			// Zero and negative heights are rejected through ThrowExceptionForUI before anything
			// is converted or stored.
			if (value <= 0.0)
			{
				ThrowExceptionForUI("Height must > 0");
			}
			// The value arrives in the current unit and is stored in metres, so the item state and
			// m_Height never hold display units.
			double metres = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
			if (base.MComponent3D != null)
			{
				base.MComponent3D.SetPropertyDouble("height", metres);
			}
			m_Height = metres;
			NotifyPropertyChanged("Height");
		}
	}

	[Browsable(true)]
	[Category("Geometry")]
	[DisplayName("Width")]
	[Unmanaged("width")]
	[Sym3Templatable(true)]
	[Sym3Overridable(true)]
	[Sym3ExportImport]
	[DefaultValue(1.14)]
	[Sym3Bindable]
	[Description("Width of composite child conveyors measured in the currently defined system units.")]
	public double Width
	{
		// Same metre-to-current-unit path as Height, using the "width" item state.
		get
		{
			if (base.MComponent3D == null)
			{
				return Sym3DistanceUnit.ConvertToCurrentUnit(m_Width);
			}
			return Sym3DistanceUnit.ConvertToCurrentUnit(base.MComponent3D.GetPropertyDouble("width"));
		}
		set
		{
			// Width has the same positivity check as Height.
			if (value <= 0.0)
			{
				ThrowExceptionForUI("Width must > 0");
			}
			double metres = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
			if (base.MComponent3D != null)
			{
				base.MComponent3D.SetPropertyDouble("width", metres);
			}
			m_Width = metres;
			NotifyPropertyChanged("Width");
		}
	}

	// While attached, each read refreshes m_StraightConveyorId from item state, which keeps the
	// field current for members that read it directly.
	private long StraightConveyorId
	{
		get
		{
			if (base.MComponent3D == null)
			{
				return m_StraightConveyorId;
			}
			m_StraightConveyorId = base.MComponent3D.GetPropertyInt64("straightConveyor");
			return m_StraightConveyorId;
		}
	}

	// Mirrors StraightConveyorId for the "mergeConveyor" item state and m_MergeConveyorId.
	private long MergeConveyorId
	{
		get
		{
			if (base.MComponent3D == null)
			{
				return m_MergeConveyorId;
			}
			m_MergeConveyorId = base.MComponent3D.GetPropertyInt64("mergeConveyor");
			return m_MergeConveyorId;
		}
	}

	// Read-only and excluded from export saving; the name is looked up from the id on every
	// attached read, so it follows renames and is null when no equipment has that id.
	[Browsable(true)]
	[Category("General")]
	[DisplayName("Straight Conveyor")]
	[Sym3AlwaysRevert]
	[Sym3ExportImport(ExportImportFlag.DontSaveOnExport)]
	[Description("Straight conveyor name")]
	public string StraightConveyor
	{
		get
		{
			if (base.MComponent3D == null)
			{
				return m_StraightConveyor;
			}
			// Goes through StraightConveyorId, so this read also updates the cached id field.
			m_StraightConveyor = Sym3Project.Equipment.GetByIdentifier(StraightConveyorId)?.Name;
			return m_StraightConveyor;
		}
	}

	[Browsable(true)]
	[Category("General")]
	[DisplayName("Merge Conveyor")]
	[Sym3AlwaysRevert]
	[Sym3ExportImport(ExportImportFlag.DontSaveOnExport)]
	[Description("Merge conveyor name")]
	public string MergeConveyor
	{
		get
		{
			if (base.MComponent3D == null)
			{
				return m_MergeConveyor;
			}
			m_MergeConveyor = Sym3Project.Equipment.GetByIdentifier(MergeConveyorId)?.Name;
			return m_MergeConveyor;
		}
	}

	[Browsable(true)]
	[Category("General")]
	[DisplayName("Destination")]
	[Unmanaged("destinationConnection")]
	[Sym3Editor("Component3DEditor", new string[] { "Transport Interface" })]
	[Sym3ExportImport(ExportImportFlag.DontSaveOnExport)]
	public IBaseEquipment Destination
	{
		// Detached reads resolve the cached id; attached reads resolve the "destinationConnection"
		// item state. Either way the result comes from the project equipment manager.
		get
		{
			if (base.MComponent3D == null)
			{
				return Sym3Project.Equipment.GetByIdentifier(m_DestinationId);
			}
			long propertyInt = base.MComponent3D.GetPropertyInt64("destinationConnection");
			return Sym3Project.Equipment.GetByIdentifier(propertyInt);
		}
		set
		{
			if (base.MComponent3D != null)
			{
				// A null destination is written as identifier 0 to both item state and field,
				// clearing the connection.
				base.MComponent3D.SetPropertyInt64("destinationConnection", (value != null) ? value.Identifier : 0);
			}
			m_DestinationId = ((value != null) ? value.Identifier : 0);
			NotifyPropertyChanged("Destination");
		}
	}

	[Browsable(true)]
	[Category("General")]
	[DisplayName("Straight Source")]
	[Unmanaged("straightSourceConnection")]
	[Sym3Editor("Component3DEditor", new string[] { "Transport Interface" })]
	[Sym3ExportImport(ExportImportFlag.DontSaveOnExport)]
	public IBaseEquipment StraightSource
	{
		// Same lookup as Destination, written with a local that starts from the cached id and is
		// replaced by item state when attached.
		get
		{
			long sourceId = m_StraightSourceId;
			if (base.MComponent3D != null)
			{
				sourceId = base.MComponent3D.GetPropertyInt64("straightSourceConnection");
			}
			return Sym3Project.Equipment.GetByIdentifier(sourceId);
		}
		set
		{
			if (base.MComponent3D != null)
			{
				base.MComponent3D.SetPropertyInt64("straightSourceConnection", (value != null) ? value.Identifier : 0);
			}
			m_StraightSourceId = ((value != null) ? value.Identifier : 0);
			NotifyPropertyChanged("StraightSource");
		}
	}

	[Browsable(true)]
	[Category("General")]
	[DisplayName("Merge Source")]
	[Unmanaged("mergeSourceConnection")]
	[Sym3Editor("Component3DEditor", new string[] { "Transport Interface" })]
	[Sym3ExportImport(ExportImportFlag.DontSaveOnExport)]
	public IBaseEquipment MergeSource
	{
		// Same resolution pattern as Destination, using "mergeSourceConnection".
		get
		{
			if (base.MComponent3D == null)
			{
				return Sym3Project.Equipment.GetByIdentifier(m_MergeSourceId);
			}
			long propertyInt = base.MComponent3D.GetPropertyInt64("mergeSourceConnection");
			return Sym3Project.Equipment.GetByIdentifier(propertyInt);
		}
		set
		{
			if (base.MComponent3D != null)
			{
				base.MComponent3D.SetPropertyInt64("mergeSourceConnection", (value != null) ? value.Identifier : 0);
			}
			m_MergeSourceId = ((value != null) ? value.Identifier : 0);
			NotifyPropertyChanged("MergeSource");
		}
	}

	[Browsable(true)]
	[Category("Kinematic")]
	[DisplayName("IsLeft")]
	[Sym3Bindable]
	[Description("Direction of merge conveyor is left")]
	[Sym3ExportImport]
	public bool IsLeft
	{
		// Plain boolean pass-through to the "isLeft" item state; the setter updates the field
		// first and then writes that field to the component.
		get
		{
			if (base.MComponent3D == null)
			{
				return m_IsLeft;
			}
			return base.MComponent3D.GetPropertyBoolean("isLeft");
		}
		set
		{
			m_IsLeft = value;
			if (base.MComponent3D != null)
			{
				base.MComponent3D.SetPropertyBoolean("isLeft", m_IsLeft);
			}
			NotifyPropertyChanged("IsLeft");
		}
	}

	// The three add-section flags follow the IsLeft pattern, each bound to its own item state of
	// the same name.
	[Browsable(true)]
	[Category("Kinematic")]
	[DisplayName("AddSectionAtStart")]
	[Sym3Bindable]
	[Description("flag to Add freeform Section At Straight Start")]
	[Sym3ExportImport]
	public bool AddSectionAtStart
	{
		get
		{
			if (base.MComponent3D == null)
			{
				return m_AddSectionAtStart;
			}
			return base.MComponent3D.GetPropertyBoolean("addSectionAtStart");
		}
		set
		{
			m_AddSectionAtStart = value;
			if (base.MComponent3D != null)
			{
				base.MComponent3D.SetPropertyBoolean("addSectionAtStart", m_AddSectionAtStart);
			}
			NotifyPropertyChanged("AddSectionAtStart");
		}
	}

	[Browsable(true)]
	[Category("Kinematic")]
	[DisplayName("AddSectionAtEnd")]
	[Sym3Bindable]
	[Description("flag to Add freeform Section At Straight End")]
	[Sym3ExportImport]
	public bool AddSectionAtEnd
	{
		get
		{
			if (base.MComponent3D == null)
			{
				return m_AddSectionAtEnd;
			}
			return base.MComponent3D.GetPropertyBoolean("addSectionAtEnd");
		}
		set
		{
			m_AddSectionAtEnd = value;
			if (base.MComponent3D != null)
			{
				base.MComponent3D.SetPropertyBoolean("addSectionAtEnd", m_AddSectionAtEnd);
			}
			NotifyPropertyChanged("AddSectionAtEnd");
		}
	}

	[Browsable(true)]
	[Category("Kinematic")]
	[DisplayName("AddSectionAtMergeStart")]
	[Sym3Bindable]
	[Description("flag to Add freeform Section At Merge Start")]
	[Sym3ExportImport]
	public bool AddSectionAtMergeStart
	{
		get
		{
			if (base.MComponent3D == null)
			{
				return m_AddSectionAtMergeStart;
			}
			return base.MComponent3D.GetPropertyBoolean("addSectionAtMergeStart");
		}
		set
		{
			m_AddSectionAtMergeStart = value;
			if (base.MComponent3D != null)
			{
				base.MComponent3D.SetPropertyBoolean("addSectionAtMergeStart", m_AddSectionAtMergeStart);
			}
			NotifyPropertyChanged("AddSectionAtMergeStart");
		}
	}

	[Browsable(true)]
	[Category("Geometry")]
	[DisplayName("LengthSectionAtStart")]
	[Unmanaged("lengthSectionAtStart")]
	[Sym3Templatable(true)]
	[Sym3Overridable(true)]
	[Sym3ExportImport]
	[DefaultValue(0.44)]
	[Sym3Bindable]
	[Description("length of freeform Section At Straight Start measured in the currently defined system units.")]
	public double LengthSectionAtStart
	{
		// The section lengths convert between metres and current units like Height and Width.
		get
		{
			if (base.MComponent3D == null)
			{
				return Sym3DistanceUnit.ConvertToCurrentUnit(m_LengthSectionAtStart);
			}
			return Sym3DistanceUnit.ConvertToCurrentUnit(base.MComponent3D.GetPropertyDouble("lengthSectionAtStart"));
		}
		set
		{
			// Unlike Height and Width, there is no range check here, so zero or negative lengths
			// are converted and stored as given. The same holds for the other two section lengths.
			double metres = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
			if (base.MComponent3D != null)
			{
				base.MComponent3D.SetPropertyDouble("lengthSectionAtStart", metres);
			}
			m_LengthSectionAtStart = metres;
			NotifyPropertyChanged("LengthSectionAtStart");
		}
	}

	[Browsable(true)]
	[Category("Geometry")]
	[DisplayName("LengthSectionAtEnd")]
	[Unmanaged("lengthSectionAtEnd")]
	[Sym3Templatable(true)]
	[Sym3Overridable(true)]
	[Sym3ExportImport]
	[DefaultValue(0.44)]
	[Sym3Bindable]
	[Description("length of freeform Section At Straight End measured in the currently defined system units.")]
	public double LengthSectionAtEnd
	{
		get
		{
			if (base.MComponent3D == null)
			{
				return Sym3DistanceUnit.ConvertToCurrentUnit(m_LengthSectionAtEnd);
			}
			return Sym3DistanceUnit.ConvertToCurrentUnit(base.MComponent3D.GetPropertyDouble("lengthSectionAtEnd"));
		}
		set
		{
			double metres = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
			if (base.MComponent3D != null)
			{
				base.MComponent3D.SetPropertyDouble("lengthSectionAtEnd", metres);
			}
			m_LengthSectionAtEnd = metres;
			NotifyPropertyChanged("LengthSectionAtEnd");
		}
	}

	[Browsable(true)]
	[Category("Geometry")]
	[DisplayName("LengthSectionAtMergeStart")]
	[Unmanaged("lengthSectionAtMergeStart")]
	[Sym3Templatable(true)]
	[Sym3Overridable(true)]
	[Sym3ExportImport]
	[DefaultValue(0.44)]
	[Sym3Bindable]
	[Description("length of freeform Section At Merge Start measured in the currently defined system units.")]
	public double LengthSectionAtMergeStart
	{
		get
		{
			if (base.MComponent3D == null)
			{
				return Sym3DistanceUnit.ConvertToCurrentUnit(m_LengthSectionAtMergeStart);
			}
			return Sym3DistanceUnit.ConvertToCurrentUnit(base.MComponent3D.GetPropertyDouble("lengthSectionAtMergeStart"));
		}
		set
		{
			double metres = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
			if (base.MComponent3D != null)
			{
				base.MComponent3D.SetPropertyDouble("lengthSectionAtMergeStart", metres);
			}
			m_LengthSectionAtMergeStart = metres;
			NotifyPropertyChanged("LengthSectionAtMergeStart");
		}
	}

	[Browsable(true)]
	[Category("General")]
	[DisplayName("PE Sensor")]
	[Sym3AlwaysRevert]
	[Sym3ExportImport(ExportImportFlag.DontSaveOnExport)]
	[Description("PE Sensor name")]
	public string PESensor
	{
		// Each attached read refreshes both the sensor id from "peSensor" and its resolved name; a
		// missing sensor yields a null name.
		get
		{
			if (base.MComponent3D == null)
			{
				return m_PESensor;
			}
			m_PESensorId = base.MComponent3D.GetPropertyInt64("peSensor");
			m_PESensor = Sym3Project.Equipment.GetByIdentifier(m_PESensorId)?.Name;
			return m_PESensor;
		}
	}

	[Browsable(true)]
	[Category("Operation")]
	[DisplayName("Operation Mode")]
	[Unmanaged("operationMode")]
	public override string OperationMode
	{
		// Item state holds an integer: 0 reads as "External Control" and any other integer as
		// "Simulation".
		get
		{
			if (base.MComponent3D == null)
			{
				return m_OperationMode;
			}
			if (base.MComponent3D.GetPropertyInteger("operationMode") == 0)
			{
				return "External Control";
			}
			return "Simulation";
		}
		set
		{
			// When attached, a null value returns early, so neither the field nor notification
			// changes. Only the two known strings update the item state: "Simulation" to 1 and
			// "External Control" to 0. Any other string still goes into the field and raises
			// notification, but leaves the component untouched.
			if (base.MComponent3D != null)
			{
				if (value == null)
				{
					return;
				}
				if (value == "Simulation")
				{
					base.MComponent3D.SetPropertyInteger("operationMode", 1);
				}
				if (value == "External Control")
				{
					base.MComponent3D.SetPropertyInteger("operationMode", 0);
				}
			}
			// Detached, every value, including null, is stored as given.
			m_OperationMode = value;
			NotifyPropertyChanged("OperationMode");
		}
	}

	[DisplayName("Surface Color")]
	[Sym3Templatable(true)]
	[VisualItemState("visualPartSurfaceColourResourceId")]
	[Sym3MergeIgnore]
	[Sym3Bindable]
	public IResourceColor SurfaceColor
	{
		// Attached reads go through GetColor with the colour's resource-id item state, so the
		// field is ignored until the component is gone.
		get
		{
			if (base.MComponent3D == null)
			{
				return m_surfaceColor;
			}
			return GetColor("visualPartSurfaceColourResourceId");
		}
		set
		{
			// The field is updated in every case, but notification fires only when attached and
			// SetColor reports success; detached colour changes raise no PropertyChanged.
			m_surfaceColor = value;
			if (base.MComponent3D != null && SetColor("visualPartSurfaceColourResourceId", value))
			{
				NotifyPropertyChanged("SurfaceColor");
			}
		}
	}

	[DisplayName("Surface Visible")]
	[Sym3Templatable(true)]
	[VisualItemState("visualPartSurfaceVisible")]
	[Sym3MergeIgnore]
	[Sym3Bindable]
	public bool SurfaceVisible
	{
		get
		{
			if (base.MComponent3D == null)
			{
				return m_surfaceVisible;
			}
			return base.MComponent3D.GetPropertyBoolean("visualPartSurfaceVisible");
		}
		set
		{
			// Visibility setters store the field unconditionally but notify only while attached;
			// the other visibility properties behave the same way.
			m_surfaceVisible = value;
			if (base.MComponent3D != null)
			{
				base.MComponent3D.SetPropertyBoolean("visualPartSurfaceVisible", value);
				NotifyPropertyChanged("SurfaceVisible");
			}
		}
	}

	[DisplayName("Base Color")]
	[Sym3Templatable(true)]
	[VisualItemState("visualPartBaseColourResourceId")]
	[Sym3MergeIgnore]
	[Sym3Bindable]
	public IResourceColor BaseColor
	{
		get
		{
			if (base.MComponent3D == null)
			{
				return m_baseColor;
			}
			return GetColor("visualPartBaseColourResourceId");
		}
		set
		{
			m_baseColor = value;
			if (base.MComponent3D != null && SetColor("visualPartBaseColourResourceId", value))
			{
				NotifyPropertyChanged("BaseColor");
			}
		}
	}

	[DisplayName("Base Visible")]
	[Sym3Templatable(true)]
	[VisualItemState("visualPartBaseVisible")]
	[Sym3MergeIgnore]
	[Sym3Bindable]
	public bool BaseVisible
	{
		get
		{
			if (base.MComponent3D == null)
			{
				return m_baseVisible;
			}
			return base.MComponent3D.GetPropertyBoolean("visualPartBaseVisible");
		}
		set
		{
			m_baseVisible = value;
			if (base.MComponent3D != null)
			{
				base.MComponent3D.SetPropertyBoolean("visualPartBaseVisible", value);
				NotifyPropertyChanged("BaseVisible");
			}
		}
	}

	// Unlike the surface, base and line colours, the side-panel properties are browsable in the
	// Visual category and carry no Sym3MergeIgnore.
	[Browsable(true)]
	[Category("Visual")]
	[DisplayName("Left Side Panel Color")]
	[Sym3Templatable(true)]
	[VisualItemState("visualPartLeftPanelColourResourceId")]
	[Sym3Bindable]
	public IResourceColor LeftSidePanelColor
	{
		get
		{
			if (base.MComponent3D == null)
			{
				return m_leftSidePanelColor;
			}
			return GetColor("visualPartLeftPanelColourResourceId");
		}
		set
		{
			m_leftSidePanelColor = value;
			if (base.MComponent3D != null && SetColor("visualPartLeftPanelColourResourceId", value))
			{
				NotifyPropertyChanged("LeftSidePanelColor");
			}
		}
	}

	[Browsable(true)]
	[Category("Visual")]
	[DisplayName("Left Side Panel Visible")]
	[Sym3Templatable(true)]
	[VisualItemState("visualPartLeftPanelVisible")]
	[Sym3Overridable(true)]
	[Sym3ExportImport]
	[DefaultValue(false)]
	[Sym3Bindable]
	public bool LeftSidePanelVisible
	{
		get
		{
			if (base.MComponent3D == null)
			{
				return m_leftSidePanelVisible;
			}
			return base.MComponent3D.GetPropertyBoolean("visualPartLeftPanelVisible");
		}
		set
		{
			m_leftSidePanelVisible = value;
			if (base.MComponent3D != null)
			{
				base.MComponent3D.SetPropertyBoolean("visualPartLeftPanelVisible", value);
				NotifyPropertyChanged("LeftSidePanelVisible");
			}
		}
	}

	[Browsable(true)]
	[Category("Visual")]
	[DisplayName("Right Side Panel Color")]
	[Sym3Templatable(true)]
	[VisualItemState("visualPartRightPanelColourResourceId")]
	[Sym3Bindable]
	public IResourceColor RightSidePanelColor
	{
		get
		{
			if (base.MComponent3D == null)
			{
				return m_rightSidePanelColor;
			}
			return GetColor("visualPartRightPanelColourResourceId");
		}
		set
		{
			m_rightSidePanelColor = value;
			if (base.MComponent3D != null && SetColor("visualPartRightPanelColourResourceId", value))
			{
				NotifyPropertyChanged("RightSidePanelColor");
			}
		}
	}

	[Browsable(true)]
	[Category("Visual")]
	[DisplayName("Right Side Panel Visible")]
	[Sym3Templatable(true)]
	[VisualItemState("visualPartRightPanelVisible")]
	[Sym3Overridable(true)]
	[Sym3ExportImport]
	[DefaultValue(false)]
	[Sym3Bindable]
	public bool RightSidePanelVisible
	{
		get
		{
			if (base.MComponent3D == null)
			{
				return m_rightSidePanelVisible;
			}
			return base.MComponent3D.GetPropertyBoolean("visualPartRightPanelVisible");
		}
		set
		{
			m_rightSidePanelVisible = value;
			if (base.MComponent3D != null)
			{
				base.MComponent3D.SetPropertyBoolean("visualPartRightPanelVisible", value);
				NotifyPropertyChanged("RightSidePanelVisible");
			}
		}
	}

	[DisplayName("Line Color")]
	[Sym3Templatable(true)]
	[VisualItemState("visualPartLineColourResourceId")]
	[Sym3MergeIgnore]
	[Sym3Bindable]
	public IResourceColor LineColor
	{
		get
		{
			if (base.MComponent3D == null)
			{
				return m_lineColor;
			}
			return GetColor("visualPartLineColourResourceId");
		}
		set
		{
			m_lineColor = value;
			if (base.MComponent3D != null && SetColor("visualPartLineColourResourceId", value))
			{
				NotifyPropertyChanged("LineColor");
			}
		}
	}

	[DisplayName("Line Visible")]
	[Sym3Templatable(true)]
	[VisualItemState("visualPartLineVisible")]
	[Sym3MergeIgnore]
	[Sym3Bindable]
	public bool LineVisible
	{
		get
		{
			if (base.MComponent3D == null)
			{
				return m_lineVisible;
			}
			return base.MComponent3D.GetPropertyBoolean("visualPartLineVisible");
		}
		set
		{
			m_lineVisible = value;
			if (base.MComponent3D != null)
			{
				base.MComponent3D.SetPropertyBoolean("visualPartLineVisible", value);
				NotifyPropertyChanged("LineVisible");
			}
		}
	}

	[Browsable(true)]
	[Category("Visual")]
	[DisplayName("Line Width")]
	[Sym3Templatable(true)]
	[Sym3Overridable(true)]
	[Sym3ExportImport]
	[DefaultValue(0.1)]
	public double LineWidth
	{
		get
		{
			// Attached reads come from the straight conveyor's managed component, not from this
			// component's item state.
			_ = base.Children;
			if (base.MComponent3D == null)
			{
				return Sym3DistanceUnit.ConvertToCurrentUnit(m_lineWidth);
			}
			// The displayed line width is the straight conveyor's value, or the cached width when
			// that conveyor is missing. The setter writes the
			// same value to both conveyors so that they stay equal.
			IBaseEquipment straightConveyor = Sym3Project.Equipment.GetByIdentifier(m_StraightConveyorId);
			if (straightConveyor == null || straightConveyor.ManagedComponent3D == null)
			{
				return Sym3DistanceUnit.ConvertToCurrentUnit(m_lineWidth);
			}
			return Sym3DistanceUnit.ConvertToCurrentUnit(straightConveyor.ManagedComponent3D.GetPropertyDouble("lineWidth"));
		}
		set
		{
			if (value <= 0.0)
			{
				ThrowExceptionForUI("Line Width must > 0");
			}
			// Writes the metre value to every conveyor whose managed component exists and silently
			// skips a missing one. The field is always updated so the getter's fallback matches
			// what was written.
			double metres = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
			IBaseEquipment straightConveyor = Sym3Project.Equipment.GetByIdentifier(m_StraightConveyorId);
			IBaseEquipment mergeConveyor = Sym3Project.Equipment.GetByIdentifier(m_MergeConveyorId);
			if (straightConveyor != null && straightConveyor.ManagedComponent3D != null)
			{
				straightConveyor.ManagedComponent3D.SetPropertyDouble("lineWidth", metres);
			}
			if (mergeConveyor != null && mergeConveyor.ManagedComponent3D != null)
			{
				mergeConveyor.ManagedComponent3D.SetPropertyDouble("lineWidth", metres);
			}
			m_lineWidth = metres;
			NotifyPropertyChanged("LineWidth");
		}
	}

	// The project and XML constructors defer entirely to the base and do not resolve children;
	// only the identifier constructor below does.
	public Merge(IBaseProject project)
		: base(project)
	{
	}

	public Merge(IBaseProject project, string xml)
		: base(project, xml)
	{
	}

	public Merge(IBaseProject project, string name, long identifier)
		: base(project, name, identifier, 0u)
	{
		// Children is reset to an empty list before the lookups below, which may call AddChild.
		base.Children = new List<IBaseEquipment>();
		// Both conveyors are resolved and added as children. The PE sensor id is kept but the
		// sensor is not added. The straight PE sensor is resolved, and created in the project if
		// missing, but its id is not kept in any field.
		m_StraightConveyorId = InitCompositeChildEquipment("straightConveyor", addChild: true);
		m_MergeConveyorId = InitCompositeChildEquipment("mergeConveyor", addChild: true);
		m_PESensorId = InitCompositeChildEquipment("peSensor", addChild: false);
		InitCompositeChildEquipment("straightPESensor", addChild: false);
	}

	// Returns 0 when detached or when the item state id has no component in the FutureObserver. An
	// id of 0 or below is returned without any lookup. For example, item state 42 with a live
	// component but no equipment entry creates equipment 42 from the component's type, name,
	// processor and subsystem, adds it to the project, adds it as a child when addChild is set,
	// and returns 42.
	private long InitCompositeChildEquipment(string childItemStateName, bool addChild = true)
	{
		if (base.MComponent3D == null)
		{
			return 0L;
		}
		long propertyInt = base.MComponent3D.GetPropertyInt64(childItemStateName);
		if (propertyInt > 0)
		{
			IMComponent3D component = base.SimulationContext.FutureObserver.GetComponent(propertyInt);
			if (component == null)
			{
				return 0L;
			}
			IBaseEquipment baseEquipment = Sym3Project.Equipment.GetByIdentifier(propertyInt);
			if (baseEquipment == null)
			{
				baseEquipment = BasicComponent3DFactory.Create(component.TypeName, component.Name, component.ID, Sym3Project, null, component.LogicalProcessorId, component.SubSystemId);
				// Registering the new equipment lets later GetByIdentifier calls, such as those in
				// Name and LineWidth, find it.
				Sym3Project.Equipment.Add(baseEquipment);
			}
			if (addChild)
			{
				AddChild(baseEquipment);
			}
		}
		return propertyInt;
	}

	public override string ToXmlString()
	{
		// The name is escaped with SecurityElement.Escape so that quotes and angle brackets cannot
		// break the attribute.
		string text = $"<Component3D type=\"{TypeName}\" name=\"{System.Security.SecurityElement.Escape(Name)}\" version=\"{((IBaseProject)base.Sym3Project).CurrentProjectVersion}\">\n";
		ToolXmlFormatterHelper toolXmlFormatterHelper = new ToolXmlFormatterHelper();
		toolXmlFormatterHelper.AddString(base.ToXmlString());
		// Visual state is written only when it differs from the defaults: colours when non-null,
		// surface/base/line visibility only when false, and side panels only when true. An absent
		// element therefore means the default.
		if (SurfaceColor != null)
		{
			toolXmlFormatterHelper.AddElement("SurfaceColor", SurfaceColor.Id);
		}
		if (!SurfaceVisible)
		{
			toolXmlFormatterHelper.AddElement("SurfaceVisible", SurfaceVisible);
		}
		if (BaseColor != null)
		{
			toolXmlFormatterHelper.AddElement("BaseColor", BaseColor.Id);
		}
		if (!BaseVisible)
		{
			toolXmlFormatterHelper.AddElement("BaseVisible", BaseVisible);
		}
		if (LeftSidePanelColor != null)
		{
			toolXmlFormatterHelper.AddElement("LeftSidePanelColor", LeftSidePanelColor.Id);
		}
		if (LeftSidePanelVisible)
		{
			toolXmlFormatterHelper.AddElement("LeftSidePanelVisible", LeftSidePanelVisible);
		}
		if (RightSidePanelColor != null)
		{
			toolXmlFormatterHelper.AddElement("RightSidePanelColor", RightSidePanelColor.Id);
		}
		if (RightSidePanelVisible)
		{
			toolXmlFormatterHelper.AddElement("RightSidePanelVisible", RightSidePanelVisible);
		}
		if (LineColor != null)
		{
			toolXmlFormatterHelper.AddElement("LineColor", LineColor.Id);
		}
		if (!LineVisible)
		{
			toolXmlFormatterHelper.AddElement("LineVisible", LineVisible);
		}
		// The connection, geometry and section values are written here only while detached, when
		// the m_ fields are the sole record of them.
		if (base.MComponent3D == null)
		{
			toolXmlFormatterHelper.AddElement("Destination", m_DestinationId);
			toolXmlFormatterHelper.AddElement("StraightSource", m_StraightSourceId);
			toolXmlFormatterHelper.AddElement("MergeSource", m_MergeSourceId);
			toolXmlFormatterHelper.AddElement("StraightConveyor", m_StraightConveyorId);
			toolXmlFormatterHelper.AddElement("MergeConveyor", m_MergeConveyorId);
			// The properties return current units, so converting back gives the metre values held
			// in the fields. CompareFromXmlString reverses this when loading.
			toolXmlFormatterHelper.AddElement("Width", Sym3DistanceUnit.ConvertCurrentUnitToMetres(Width));
			toolXmlFormatterHelper.AddElement("Height", Sym3DistanceUnit.ConvertCurrentUnitToMetres(Height));
			toolXmlFormatterHelper.AddElement("PESensor", m_PESensorId);
			toolXmlFormatterHelper.AddElement("IsLeft", IsLeft);
			toolXmlFormatterHelper.AddElement("OperationMode", OperationMode);
			toolXmlFormatterHelper.AddElement("AddSectionAtStart", AddSectionAtStart);
			toolXmlFormatterHelper.AddElement("AddSectionAtEnd", AddSectionAtEnd);
			toolXmlFormatterHelper.AddElement("AddSectionAtMergeStart", AddSectionAtMergeStart);
			toolXmlFormatterHelper.AddElement("LengthSectionAtStart", Sym3DistanceUnit.ConvertCurrentUnitToMetres(LengthSectionAtStart));
			toolXmlFormatterHelper.AddElement("LengthSectionAtEnd", Sym3DistanceUnit.ConvertCurrentUnitToMetres(LengthSectionAtEnd));
			toolXmlFormatterHelper.AddElement("LengthSectionAtMergeStart", Sym3DistanceUnit.ConvertCurrentUnitToMetres(LengthSectionAtMergeStart));
		}
		return text + toolXmlFormatterHelper.ToString() + "</Component3D>\n";
	}

	public override void FromXmlString(string xmlText)
	{
		// Both string and XElement overloads wrap their input in a helper and share the helper
		// overload below.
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
		// Load order is visibility flags, then all five colours, then base.FromXmlString, then
		// CompareFromXmlString when detached, and finally surface, base and line colours again, so
		// those three finish with the XML values.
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
		if (helper.Exists("SurfaceColor"))
		{
			Guid? guid = helper.GetGuid("SurfaceColor");
			// A missing GUID gives a null colour; a present one is resolved through the project
			// colour manager. The other colours use the same step.
			SurfaceColor = (guid.HasValue ? (IResourceColor)((IBaseManager)Sym3Project.Colors).GetById(guid.Value) : null);
		}
		if (helper.Exists("BaseColor"))
		{
			Guid? guid2 = helper.GetGuid("BaseColor");
			BaseColor = (guid2.HasValue ? (IResourceColor)((IBaseManager)Sym3Project.Colors).GetById(guid2.Value) : null);
		}
		if (helper.Exists("LeftSidePanelColor"))
		{
			Guid? guid3 = helper.GetGuid("LeftSidePanelColor");
			LeftSidePanelColor = (guid3.HasValue ? (IResourceColor)((IBaseManager)Sym3Project.Colors).GetById(guid3.Value) : null);
		}
		if (helper.Exists("RightSidePanelColor"))
		{
			Guid? guid4 = helper.GetGuid("RightSidePanelColor");
			RightSidePanelColor = (guid4.HasValue ? (IResourceColor)((IBaseManager)Sym3Project.Colors).GetById(guid4.Value) : null);
		}
		if (helper.Exists("LineColor"))
		{
			Guid? guid5 = helper.GetGuid("LineColor");
			LineColor = (guid5.HasValue ? (IResourceColor)((IBaseManager)Sym3Project.Colors).GetById(guid5.Value) : null);
		}
		base.FromXmlString(helper);
		if (base.MComponent3D == null)
		{
			CompareFromXmlString(helper);
		}
		FromXmlStringVisualProperties(helper);
	}

	// This string overload also re-applies the three visual colours; the helper overload below
	// does not.
	public override void CompareFromXmlString(string xmlText)
	{
		IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);
		CompareFromXmlString(helper);
		FromXmlStringVisualProperties(helper);
	}

	public override void CompareFromXmlString(IToolXmlToObjectHelper helper)
	{
		// Identifiers are written straight to the fields without touching item state, while the
		// later members go through their setters, so those also reach an attached component and
		// raise notifications.
		if (helper.Exists("Destination"))
		{
			m_DestinationId = helper.GetLong("Destination");
		}
		if (helper.Exists("StraightSource"))
		{
			m_StraightSourceId = helper.GetLong("StraightSource");
		}
		if (helper.Exists("MergeSource"))
		{
			m_MergeSourceId = helper.GetLong("MergeSource");
		}
		if (helper.Exists("StraightConveyor"))
		{
			m_StraightConveyorId = helper.GetLong("StraightConveyor");
			// Names are resolved only when the equipment manager exists; otherwise the cached name
			// keeps its previous value.
			if (Sym3Project.Equipment != null)
			{
				m_StraightConveyor = Sym3Project.Equipment.GetByIdentifier(m_StraightConveyorId)?.Name;
			}
		}
		if (helper.Exists("MergeConveyor"))
		{
			m_MergeConveyorId = helper.GetLong("MergeConveyor");
			if (Sym3Project.Equipment != null)
			{
				m_MergeConveyor = Sym3Project.Equipment.GetByIdentifier(m_MergeConveyorId)?.Name;
			}
		}
		if (helper.Exists("PESensor"))
		{
			m_PESensorId = helper.GetLong("PESensor");
			if (Sym3Project.Equipment != null)
			{
				m_PESensor = Sym3Project.Equipment.GetByIdentifier(m_PESensorId)?.Name;
			}
		}
		if (helper.Exists("IsLeft"))
		{
			IsLeft = helper.GetBoolean("IsLeft");
		}
		if (helper.Exists("OperationMode"))
		{
			OperationMode = helper.GetString("OperationMode");
		}
		if (helper.Exists("Width"))
		{
			// Width is stored in metres in XML and converted to the current unit, which the setter
			// converts back. For example, 1.14 in the file ends as 1.14 m again. A non-positive
			// value reaches ThrowExceptionForUI, just as Height does.
			Width = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("Width"));
		}
		if (helper.Exists("Height"))
		{
			Height = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("Height"));
		}
		if (helper.Exists("AddSectionAtStart"))
		{
			AddSectionAtStart = helper.GetBoolean("AddSectionAtStart");
		}
		if (helper.Exists("AddSectionAtEnd"))
		{
			AddSectionAtEnd = helper.GetBoolean("AddSectionAtEnd");
		}
		if (helper.Exists("AddSectionAtMergeStart"))
		{
			AddSectionAtMergeStart = helper.GetBoolean("AddSectionAtMergeStart");
		}
		if (helper.Exists("LengthSectionAtStart"))
		{
			LengthSectionAtStart = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("LengthSectionAtStart"));
		}
		if (helper.Exists("LengthSectionAtEnd"))
		{
			LengthSectionAtEnd = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("LengthSectionAtEnd"));
		}
		if (helper.Exists("LengthSectionAtMergeStart"))
		{
			LengthSectionAtMergeStart = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("LengthSectionAtMergeStart"));
		}
		// The base comparison runs last, after all merge-specific values are in place.
		base.CompareFromXmlString(helper);
	}

	// Re-applies only the surface, base and line colours; the side-panel colours are not part of
	// this pass.
	private void FromXmlStringVisualProperties(IToolXmlToObjectHelper helper)
	{
		if (helper.Exists("SurfaceColor"))
		{
			Guid? guid = helper.GetGuid("SurfaceColor");
			SurfaceColor = (guid.HasValue ? (IResourceColor)((IBaseManager)Sym3Project.Colors).GetById(guid.Value) : null);
		}
		if (helper.Exists("BaseColor"))
		{
			Guid? guid2 = helper.GetGuid("BaseColor");
			BaseColor = (guid2.HasValue ? (IResourceColor)((IBaseManager)Sym3Project.Colors).GetById(guid2.Value) : null);
		}
		if (helper.Exists("LineColor"))
		{
			Guid? guid3 = helper.GetGuid("LineColor");
			LineColor = (guid3.HasValue ? (IResourceColor)((IBaseManager)Sym3Project.Colors).GetById(guid3.Value) : null);
		}
	}

	// Appends each conveyor's XML after the base children's XML, once per copy operation, using
	// copiedObjects as the record of what has been written. Conveyors are found by name through
	// the StraightConveyor and MergeConveyor properties, so an unresolved name skips that
	// conveyor.
	public override void CopyChildren(ref StringBuilder builder, List<IBaseObject> copiedObjects)
	{
		base.CopyChildren(ref builder, copiedObjects);
		ISym3Project project = base.BaseProject as ISym3Project;
		IBaseEquipment straightConveyor = ((IBaseManager)project.Equipment).Get(StraightConveyor) as IBaseEquipment;
		if (straightConveyor != null && !copiedObjects.Contains(straightConveyor))
		{
			builder.Append(((IStorable)straightConveyor).ToXmlString());
			copiedObjects.Add(straightConveyor);
		}
		// Recursion into the conveyor's own children runs even when the conveyor itself was
		// already copied; copiedObjects keeps that from writing duplicates of anything it records.
		straightConveyor?.CopyChildren(ref builder, copiedObjects);
		IBaseEquipment mergeConveyor = ((IBaseManager)project.Equipment).Get(MergeConveyor) as IBaseEquipment;
		if (mergeConveyor != null && !copiedObjects.Contains(mergeConveyor))
		{
			builder.Append(((IStorable)mergeConveyor).ToXmlString());
			copiedObjects.Add(mergeConveyor);
		}
		mergeConveyor?.CopyChildren(ref builder, copiedObjects);
	}
}
