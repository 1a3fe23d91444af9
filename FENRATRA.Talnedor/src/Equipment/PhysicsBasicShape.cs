/*
 * Defines the physics basic shape equipment and its type descriptor. Each geometry and physics
 * property reads from MComponent3D when one is attached and otherwise from a backing field.
 * Setters write to both, so the field keeps the last assigned value. Sizes are held in metres and
 * converted to and from the current distance unit at the property boundary. ToXmlString writes the
 * shape's own elements only when no MComponent3D exists, and FromXmlString mirrors this by calling
 * CompareFromXmlString only in that case. FromXmlString then resizes cylinders from older saved
 * versions through ConvertOldCylinders.
 */
using System;
using System.Xml.Linq;
using FENRATRA;
using FENRATRA.Attributes;
using FENRATRA.Talnedor;
using FENRATRA.Talnedor.Attributes;

using ComponentModel = System.ComponentModel;

namespace FENRATRA.Talnedor.Equipment
{
    /// <summary>
    /// This class represents type of Physics Basic Shapes
    /// </summary>
    public class EquipmentTypePhysicsBasicShape : EquipmentTypeStandard, IEquipmentTypePhysicsChute, IEquipmentTypePhysics
    {
        /// <summary>
        /// Hands the project, reflected type and assembly to EquipmentTypeStandard. This descriptor
        /// adds only its name and the basic-shape images.
        /// </summary>
        public EquipmentTypePhysicsBasicShape(IBaseProject project, Type type, System.Reflection.Assembly assembly) : base(project, type, assembly)
        {}

        /// <summary>
        /// Same text as PhysicsBasicShape.TYPE_NAME, which the shape's TypeName falls back to when
        /// it has no TypeEquipment.
        /// </summary>
        public override string TypeName { get { return "PhysicsBasicShape"; } }

        public override object Image16 { get { return Properties.Resources.Equipment_BasicShape_16; } }

        public override object Image32 { get { return Properties.Resources.Equipment_BasicShape_32; } }
    }

    /// <summary>
    /// This class represents a physical basic shape.
    /// </summary>
    [Sym3Equipment("PhysicsBasicShape", PhysicsBasicShape.TYPE_NAME, "Physics Basic Shape", "Icon_Equipment_BasicShape")]
    [Sym3Toolbox]
    [SupportsUserProperties("Physics Basic Shape", PhysicsBasicShape.TYPE_NAME)]
    [Sym3Templatable]
    [Sym3PhysicsEquipment]
    public class PhysicsBasicShape : EquipmentBase, IPhysicsBasicShape
    {
        #region Fields

        /// <summary>
        /// MODULE_NAME and TYPE_NAME hold the same text but feed different members. ModuleName and
        /// SubTypeName always return them, while TypeName uses TYPE_NAME only as a fallback.
        /// </summary>
        public const string MODULE_NAME = "PhysicsBasicShape";
        public const string TYPE_NAME = "PhysicsBasicShape";
        public const string DISPLAY_NAME = "Physics Basic Shape";

        /// <summary>
        /// Latest saved application version whose cylinders are resized on load.
        /// ConvertOldCylinders compares against it inclusively and also requires major version 9.
        /// </summary>
        private static readonly AppVersion PRE_NONUNIFORM_CYLINDER = new AppVersion(9, 14, 0, "39225");

        /// <summary>
        /// Stays at the enum's zero value until assigned, and the getter ignores it while
        /// MComponent3D exists.
        /// </summary>
        private PhysicsBasicShapeType m_model;
        /// <summary>
        /// Backing sizes in metres, each starting at 1. They are read only when MComponent3D is
        /// null, but every setter updates them.
        /// </summary>
        private double m_length = 1;
        private double m_width = 1;
        private double m_height = 1;
        private double m_diameter = 1;
        /// <summary>
        /// Defaults of 0.5 friction and stop-on-collision true are seen only until assigned, or
        /// while no MComponent3D exists.
        /// </summary>
        private float m_friction = 0.5f;
        private bool m_stopOnCollision = true;
        #endregion

        #region Constructors & Destructor

        /// <summary>
        /// The public constructor for creating project physics basic shape
        /// </summary>
        /// <param name="project">The project the physics basic shape belongs to</param>
        public PhysicsBasicShape(IBaseProject project) : base(project) { }

        /// <summary>
        /// The public constructor for creating project physics basic shape
        /// </summary>
        /// <param name="project">The project the physics basic shape belongs to</param>
        /// <param name="xml">The XML</param>
        public PhysicsBasicShape(IBaseProject project, string xml) : base(project, xml) { }

        /// <summary>
        /// The public constructor for creating project physics basic shape
        /// </summary>
        /// <param name="project">The project the physics basic shape belongs to</param>
        /// <param name="xml">The XML</param>
        /// <param name="identifier">The identifier</param>
        public PhysicsBasicShape(IBaseProject project, string xml, long identifier) : base(project, xml, identifier) { }
        #endregion

        #region Properties

        public override string ModuleName
        {
            get { return MODULE_NAME; }
        }

        public override string TypeName
        {
            // Three cases: with no TypeEquipment the result is TYPE_NAME, an ITypeMyEquipment
            // gives its Name, and any other type gives its ComponentTypeName. ToXmlString writes
            // this value as the type attribute.
            get { return TypeEquipment != null ? (TypeEquipment is ITypeMyEquipment ? TypeEquipment.Name : TypeEquipment.ComponentTypeName) : TYPE_NAME; }
        }

        public override string SubTypeName { get { return TYPE_NAME; } }

        /// <summary>
        /// Falls back to DISPLAY_NAME only when there is no TypeEquipment; otherwise it uses Name.
        /// TypeName instead uses ComponentTypeName for types that are not ITypeMyEquipment.
        /// </summary>
        public override string DisplayTypeName { get { return TypeEquipment == null ? DISPLAY_NAME : TypeEquipment.Name;} }

        public override object Image16 { get { return Properties.Resources.Equipment_BasicShape_16; } }

        public override object Image32 { get { return Properties.Resources.Equipment_BasicShape_32; } }


        /// <summary>
        /// Get / Set item length in current unity.
        /// </summary>
        [ComponentModel.Browsable(true)]
        [ComponentModel.Category("Geometry")]
        [ComponentModel.DisplayName("Length")]
        [Unmanaged("length")]
        [Sym3ExportImport]
        [Sym3Templatable]
        [Sym3Bindable]
        public double Length
        {
            // The stored value is in metres, taken from the component's length property or
            // m_length, and is converted to the current unit on every read.
            get { return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D != null ? MComponent3D.GetPropertyDouble("length") : m_length); }
            set
            {
                // Zero and negative lengths are passed to ThrowExceptionForUI before any
                // conversion.
                if (value <= 0)
                    ThrowExceptionForUI("Length must > 0");

                // Converted back to metres so that the component and m_length hold the unit the
                // getter expects. The field is written even when the component is present.
                double lengthMeter = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
                if (MComponent3D != null) MComponent3D.SetPropertyDouble("length", lengthMeter);
                m_length = lengthMeter;
                // Raised after both stores, so a listener that reads Length sees the new value.
                NotifyPropertyChanged("Length");
            }
        }

        /// <summary>
        /// Get / Set item outer width in current unity.
        /// </summary>
        [ComponentModel.Browsable(true)]
        [ComponentModel.Category("Geometry")]
        [ComponentModel.DisplayName("Width")]
        [Unmanaged("width")]
        [Sym3ExportImport]
        [Sym3Templatable]
        [Sym3Bindable]
        public double Width
        {
            // Same metres-to-current-unit read as Length, over the width property or m_width.
            get { return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D != null ? MComponent3D.GetPropertyDouble("width") : m_width); }
            set
            {
                // Non-positive widths go to ThrowExceptionForUI, as for Length.
                if (value <= 0)
                    ThrowExceptionForUI("Width must > 0");

                double lengthMeter = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
                if (MComponent3D != null) MComponent3D.SetPropertyDouble("width", lengthMeter);
                m_width = lengthMeter;
                NotifyPropertyChanged("Width");
            }
        }

        /// <summary>
        /// Get / Set item height in current unity.
        /// </summary>
        [ComponentModel.Browsable(true)]
        [ComponentModel.Category("Geometry")]
        [ComponentModel.DisplayName("Height")]
        [Unmanaged("height")]
        [Sym3ExportImport]
        [Sym3Templatable]
        [Sym3Bindable]
        public double Height
        {
            // Same pattern again, over the height property or m_height.
            get { return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D != null ? MComponent3D.GetPropertyDouble("height") : m_height); }
            set
            {
                if (value <= 0)
                    ThrowExceptionForUI("Height must > 0");

                double lengthMeter = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
                if (MComponent3D != null) MComponent3D.SetPropertyDouble("height", lengthMeter);
                m_height = lengthMeter;
                NotifyPropertyChanged("Height");
            }
        }

        /// <summary>
        /// Get / Set item diameter in current unity.
        /// </summary>
        [ComponentModel.Browsable(true)]
        [ComponentModel.Category("Geometry")]
        [ComponentModel.DisplayName("Diameter")]
        [Unmanaged("diameter")]
        [Sym3ExportImport]
        [Sym3Templatable]
        [Sym3Bindable]
        public double Diameter
        {
            // Diameter is stored independently of Length and Width. ConvertOldCylinders copies it
            // into both for old cylinder projects.
            get { return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D != null ? MComponent3D.GetPropertyDouble("diameter") : m_diameter); }
            set
            {
                if (value <= 0)
                    ThrowExceptionForUI("Diameter must > 0");

                double lengthMeter = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
                if (MComponent3D != null) MComponent3D.SetPropertyDouble("diameter", lengthMeter);
                m_diameter = lengthMeter;
                NotifyPropertyChanged("Diameter");
            }
        }

        /// <summary>
        /// Get / Set item Model
        /// </summary>
        [ComponentModel.Browsable(true)]
        [ComponentModel.Category("Geometry")]
        [ComponentModel.DisplayName("Model")]
        [Unmanaged("model")]
        [Sym3ExportImport]
        [Sym3Templatable]
        public PhysicsBasicShapeType Model
        {
            // Stored on the component as an integer and cast back, so an integer with no matching
            // enum member comes back as an unnamed enum value.
            get { return MComponent3D != null ? (PhysicsBasicShapeType)MComponent3D.GetPropertyInteger("model") : m_model; }
            set
            {
                // No validation is applied; the enum is written to the component as its integer.
                if (MComponent3D != null) MComponent3D.SetPropertyInteger("model", (int) value);
                m_model = value;
                NotifyPropertyChanged("Model");
            }
        }

        /// <summary>
        /// Get / Set item Friction
        /// </summary>
        [ComponentModel.Browsable(true)]
        [ComponentModel.Category("Physics")]
        [ComponentModel.DisplayName("Friction")]
        [Unmanaged("friction")]
        [Sym3ExportImport]
        [Sym3Templatable]
        public float Friction
        {
            // Unlike PhysicsChute.Friction, this property has no range check, so any float is
            // stored.
            get { return MComponent3D != null ? MComponent3D.GetPropertyFloat("friction") :m_friction; }
            set
            {
                if (MComponent3D != null) MComponent3D.SetPropertyFloat("friction", value);
                m_friction = value;
                NotifyPropertyChanged("Friction");                    
            }
        }

        /// <summary>
        /// Get / Set whether the item stops on collision
        /// </summary>
        [ComponentModel.Browsable(true)]
        [ComponentModel.Category("Physics")]
        [ComponentModel.DisplayName("StopOnCollision")]
        [Unmanaged("stopOnCollision")]
        [Sym3ExportImport]
        [Sym3Templatable]
        public bool StopOnCollision
        {
            // The component keeps a boolean, while XML serialisation writes it as 1 or 0.
            get { return MComponent3D != null ? MComponent3D.GetPropertyBoolean("stopOnCollision") : m_stopOnCollision; }
            set
            {
                if (MComponent3D != null) MComponent3D.SetPropertyBoolean("stopOnCollision", value);
                m_stopOnCollision = value;
                NotifyPropertyChanged("StopOnCollision");
            }
        }

        /// <summary>
        /// Get / Set item color
        /// </summary>
        [ComponentModel.Browsable(true)]
        [ComponentModel.Category("Visual")]
        [ComponentModel.DisplayName("Color")]
        [Sym3Bindable]
        [Sym3Templatable]
        [VisualItemState("visualPartColourResourceId")]
        public override IResourceColor Color
        {
            // Overridden only to attach the property-grid, binding, template and VisualItemState
            // attributes; the value itself stays in the base class.
            get { return base.Color; }
            set { base.Color = value; }
        }

        /// <summary>
        /// Get / Set whether the item is visible
        /// </summary>
        [ComponentModel.Browsable(true)]
        [ComponentModel.Category("Visual")]
        [ComponentModel.DisplayName("Visible")]
        [Sym3ExportImport]
        [Sym3Bindable]
        [VisualItemState("visualPartVisible")]
        [Sym3Templatable]
        public override bool Visible
        {
            // Re-exposes the base Visible value with the same kind of attribute set.
            get { return base.Visible; }
            set { base.Visible = value; }
        }

        #endregion


        /// <summary>
        /// Puts the base XML first and this shape's own elements after it. The whole is wrapped in
        /// a Component3D element that carries TypeName, the escaped Name and the current project
        /// version.
        /// </summary>
        public override string ToXmlString()
        {
            ToolXmlFormatterHelper formatter = new ToolXmlFormatterHelper();
            formatter.AddString(base.ToXmlString());
            // Color is written as its resource Id, and Visible is written only when false, so
            // default visibility produces no element.
            if (Color != null) formatter.AddElement("Color", Color.Id);
            if (Visible != true) formatter.AddElement("Visible", Visible);
            // The shape's own values are written only when there is no MComponent3D. The getters
            // return current units, so sizes are converted back to metres: a Length stored as 2
            // metres is read in the current unit and written as 2.
            if (MComponent3D == null)
            {
                formatter.AddElement("Length", Sym3DistanceUnit.ConvertCurrentUnitToMetres(Length));
                formatter.AddElement("Width", Sym3DistanceUnit.ConvertCurrentUnitToMetres(Width));
                formatter.AddElement("Height", Sym3DistanceUnit.ConvertCurrentUnitToMetres(Height));
                formatter.AddElement("Diameter", Sym3DistanceUnit.ConvertCurrentUnitToMetres(Diameter));
                // Model is written as its integer and StopOnCollision as 1 or 0, the forms that
                // CompareFromXmlString reads back.
                formatter.AddElement("Model", (int) Model);
                formatter.AddElement("Friction", Friction);
                formatter.AddElement("StopOnCollision", (StopOnCollision ? 1 : 0));
            }

            // SecurityElement.Escape stops characters such as < or & in the name from breaking the
            // attribute. TypeName and the version are inserted as they are.
            return string.Format("<Component3D type=\"{0}\" name=\"{1}\" version=\"{2}\">{3}</Component3D>\n", 
                TypeName, System.Security.SecurityElement.Escape(Name), Sym3Project.CurrentProjectVersion, formatter);
        }

        public override void FromXmlString(string xml)
        {
            // Both the string and XElement overloads wrap their input in a ToolXmlToObjectHelper
            // and share the helper-based overload.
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
            // Visible and Color are read before the base class. A Color element without a Guid
            // value sets Color to null; otherwise the id is looked up in the project's Colors.
            if (helper.Exists("Visible")) Visible = helper.GetBoolean("Visible");
            if (helper.Exists("Color"))
            {
                Guid? colorId = helper.GetGuid("Color");
                Color = colorId.HasValue ? (IResourceColor)Sym3Project.Colors.GetById(colorId.Value) : null;
            }
            // Base values load next. The shape's own values follow only when no MComponent3D
            // exists, which matches what ToXmlString writes. Cylinder conversion runs after both
            // steps.
            base.FromXmlString(helper);

            if (MComponent3D == null)
            {
                // Routing through CompareFromXmlString sends the loaded sizes through the same
                // unit conversion and positive-value checks as the setters.
                this.CompareFromXmlString(helper);
            }

            //Converting old item sizes to new ones.
            ConvertOldCylinders();
        }

        /// <summary>
        /// Runs after every FromXmlString call, even when MComponent3D exists. It changes only a
        /// cylinder in a project whose saved version has major number 9 and is no later than
        /// PRE_NONUNIFORM_CYLINDER.
        /// </summary>
        private void ConvertOldCylinders()
        {
            // Without a project there is no saved version to test, and models other than Cylinder
            // are never resized.
            if (BaseProject == null || Model != PhysicsBasicShapeType.Cylinder)
                return;

            bool convert;
            // Any exception while parsing or comparing the saved version leaves convert false, so
            // the shape stays as loaded.
            try
            {
                var savedAppVersion = new AppVersion(BaseProject.ApplicationSavedVersion);
                // Both conditions must hold, so a version with a different major number is left
                // alone whatever the comparison returns.
                convert = savedAppVersion.Major == 9 && savedAppVersion.IsEarlierThanOrTheSameAs(PRE_NONUNIFORM_CYLINDER);
            }
            catch
            {
                convert = false;
            }

            if (convert)
            {
                // Length and Width take the Diameter, all in current units: a cylinder with
                // Diameter 0.4 ends with Length 0.4 and Width 0.4. Each assignment goes through
                // its setter and raises a change notification.
                Length = Diameter;
                Width = Diameter;
            }

        }

        /// <summary>
        /// Applies only what the helper overload reads. Unlike FromXmlString, it does not handle
        /// Visible or Color and does not convert cylinders.
        /// </summary>
        public override void CompareFromXmlString(string xml)
        {
            ToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xml);
            CompareFromXmlString(helper);
        }

        public override void CompareFromXmlString(IToolXmlToObjectHelper helper)
        {
            // XML holds metres, so each size is converted to the current unit before the setter
            // converts it back: Height 0.5 ends as m_height 0.5. A missing element leaves the
            // current value, and a non-positive size reaches the setter's check.
            if (helper.Exists("Height")) Height = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("Height"));
            if (helper.Exists("Width")) Width = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("Width"));
            if (helper.Exists("Length")) Length = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("Length"));
            if (helper.Exists("Diameter")) Diameter = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("Diameter"));
            // Model is cast from its integer without a range check.
            if (helper.Exists("Model")) Model = (PhysicsBasicShapeType)helper.GetInteger("Model");
            if (helper.Exists("Friction")) Friction = helper.GetFloat("Friction");
            // Only the integer 1 means true; 0 or any other number sets StopOnCollision to false.
            if (helper.Exists("StopOnCollision")) StopOnCollision = helper.GetInteger("StopOnCollision") == 1;

            // Base values are applied last, after the shape's own elements.
            base.CompareFromXmlString(helper);
        }
    }
}
