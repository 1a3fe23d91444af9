/*
 * Defines a shape equipment whose geometry (height, width, length, model and circle step count)
 * lives either in local fields held in metres or, once MComponent3D exists, in that component's
 * named properties, with every getter and setter converting between metres and the current
 * distance unit. Saving writes a Component3D element holding color, visibility, the base content
 * and, only when no 3D component is present, the geometry in metres. Loading restores visibility
 * and color, then base data, then replays the geometry through the property setters via
 * CompareFromXmlString. A small sensor record beside it stores a trigger id and an elapse value as
 * a rootless XML fragment.
 */
using FENRATRA.Attributes;
using FENRATRA.Talnedor;
using FENRATRA.Talnedor.Attributes;
using FENRATRA.Talnedor.Interop;
using FENRATRA.Talnedor.Properties;
using System;
using System.ComponentModel;
using System.Xml.Linq;

namespace FENRATRA.Talnedor.Equipment
{
    using FENRATRA.Talnedor.Properties; // before the namespace FENRATRA.Resources
    /// <summary>
    /// This class represents a basic shape equipment.
    /// </summary>  
    [Sym3Equipment(MODULE_NAME, TYPE_NAME, DISPLAY_NAME, "Icon_Equipment_BasicShape")]
    [Sym3Toolbox]
    [SupportsUserProperties("Basic Shape", "BasicShape")]
    [Sym3Templatable]
    public class BasicShape : EquipmentBase, IBasicShape
    {
        // Attributes

        #region //== Class Constants ==/

        public const string MODULE_NAME = "BasicShape";
        /// <summary>
        /// Used as the TypeName fallback when no TypeEquipment is set, and always as SubTypeName.
        /// </summary>
        public const string TYPE_NAME = "BasicShape";
        /// <summary>
        /// Shown by DisplayTypeName only while TypeEquipment is null.
        /// </summary>
        public const string DISPLAY_NAME = "Basic Shape";

        #endregion

        #region //== Class Fields or Properties ==/

        /// <summary>
        /// Starts as the enum's zero value; read by Model only while MComponent3D is null.
        /// </summary>
        private BasicShapeType m_model;
        /// <summary>
        /// Stored in metres, since the setter converts the incoming current-unit value before
        /// assigning; the 1.0 default is one metre.
        /// </summary>
        private double m_height = 1.0;
        private double m_length = 1.0;
        private double m_width = 1.0;

        /// <summary>
        /// Returned by FullCircleSteps only without a 3D component; the setter writes both here and
        /// to the component.
        /// </summary>
        private uint m_fullCircleSteps = 36; 
        #endregion

        // Methods

        #region //== Constructors/Destructors ==/

        public BasicShape(IBaseProject project) : base(project) { }

        public BasicShape(IBaseProject project, string xml) : base(project, xml) { }

        public BasicShape(IBaseProject project, string name, long identifier) : base(project, name, identifier, 0u) { }

        #endregion

        #region //== Accessors and Mutators ==/
        /// <summary>
        /// Gets the module name.
        /// </summary>
        public override string ModuleName => MODULE_NAME;
        /// <summary>
        /// Gets the type name.
        /// </summary>
        public override string TypeName { get { return TypeEquipment == null ? TYPE_NAME : (TypeEquipment as ITypeMyEquipment) != null ? (TypeEquipment as ITypeMyEquipment).Name : ((ITypeBase)TypeEquipment).ComponentTypeName; } }
        /// <summary>
        /// Gets the subtype name.
        /// </summary>
        public override string SubTypeName => TYPE_NAME;
        /// <summary>
        /// Gets the display type name.
        /// </summary>
        public override string DisplayTypeName => TypeEquipment == null ? DISPLAY_NAME : TypeEquipment.Name;
        /// <summary>
        /// Gets the 16 pixels image.
        /// </summary>
        public override object Image16 => Resources.Equipment_BasicShape_16;
        /// <summary>
        /// Gets the 32 pixels image.
        /// </summary>
        public override object Image32 => Resources.Equipment_BasicShape_32;

        /// <summary>
        /// Gets or sets the height of the equipment.
        /// </summary>
        [Browsable(true)]
        [Category("Geometry")]
        [DisplayName("Height")]
        [Unmanaged("height")]
        [Sym3ExportImport]
        [Sym3Templatable(true)]
        [Sym3Bindable]
        public double Height { get => MComponent3D == null ? Sym3DistanceUnit.ConvertToCurrentUnit(m_height) : Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("height")); set { if (value <= 0.0) ThrowExceptionForUI("Height must > 0"); double meters = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value); if (MComponent3D != null) MComponent3D.SetPropertyDouble("height", meters); m_height = meters; NotifyPropertyChanged("Height"); } }

        /// <summary>
        /// Gets or sets the width of the equipment.
        /// </summary>
        [Browsable(true)]
        [Category("Geometry")]
        [DisplayName("Width")]
        [Unmanaged("width")]
        [Sym3ExportImport]
        [Sym3Templatable(true)]
        [Sym3Bindable]
        public double Width { get => MComponent3D == null ? Sym3DistanceUnit.ConvertToCurrentUnit(m_width) : Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("width")); set { if (value <= 0.0) ThrowExceptionForUI("Width must > 0"); double meters = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value); if (MComponent3D != null) MComponent3D.SetPropertyDouble("width", meters); m_width = meters; NotifyPropertyChanged("Width"); } }

        /// <summary>
        /// Gets or sets the length of the equipment.
        /// </summary>
        [Browsable(true)]
        [Category("Geometry")]
        [DisplayName("Length")]
        [Unmanaged("length")]
        [Sym3ExportImport]
        [Sym3Templatable(true)]
        [Sym3Bindable]
        public double Length { get => MComponent3D == null ? Sym3DistanceUnit.ConvertToCurrentUnit(m_length) : Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("length")); set { if (value <= 0.0) ThrowExceptionForUI("Length must > 0"); double meters = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value); if (MComponent3D != null) MComponent3D.SetPropertyDouble("length", meters); m_length = meters; NotifyPropertyChanged("Length"); } }

        /// <summary>
        /// Gets or sets the model of the equipment.
        /// </summary>
        [Browsable(true)]
        [Category("Geometry")]
        [DisplayName("Model")]
        [Unmanaged("model")]
        [Sym3ExportImport]
        [Sym3Templatable(true)]
        public BasicShapeType Model { get => MComponent3D == null ? m_model : (BasicShapeType)MComponent3D.GetPropertyInteger("model"); set { if (MComponent3D != null) MComponent3D.SetPropertyInteger("model", (int)value); m_model = value; NotifyPropertyChanged("Model"); } }

        /// <summary>
        /// Gets or sets the number of steps used for a full circle.
        /// </summary>
        [Browsable(true)]
        [Category("Geometry")]
        [DisplayName("FullCircleSteps")]
        [Unmanaged("fullCircleSteps")]
        [Sym3ExportImport]
        [Sym3Templatable(true)]
        public uint FullCircleSteps { get => MComponent3D == null ? m_fullCircleSteps : (uint)MComponent3D.GetPropertyInteger("fullCircleSteps"); set { if (MComponent3D != null) MComponent3D.SetPropertyInteger("fullCircleSteps", (int)value); m_fullCircleSteps = value; NotifyPropertyChanged("fullCircleSteps"); } }
        #endregion

        #region //== System.ComponentModel Implementation ==/

        // Note: Not visible within SYM3D
        [Browsable(false)]
        public override string OperationMode { get => base.OperationMode; set => base.OperationMode = value; }

        /// <summary>
        /// Overridden only to attach attributes; the value is still kept by the base class.
        /// </summary>
        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Color")]
        [FENRATRA.Attributes.Sym3Bindable]
        [FENRATRA.Attributes.Sym3Templatable(true)]
        [VisualItemState("visualPartColourResourceId")]
        public override IResourceColor Color { get => base.Color; set => base.Color = value; }

        /// <summary>
        /// Unlike Color, this override carries Sym3ExportImport.
        /// </summary>
        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Visible")]
        [Sym3ExportImport]
        [Sym3Bindable]
        [VisualItemState("visualPartVisible")]
        [FENRATRA.Attributes.Sym3Templatable(true)]
        public override bool Visible { get => base.Visible; set => base.Visible = value; }
        #endregion

        #region //== IStorable Implementation ==/

        public override string ToXmlString()
        {
            // Name goes through SecurityElement.Escape so characters such as & or < become
            // entities inside the attribute.
            string result = string.Format("<Component3D type=\"{0}\" name=\"{1}\" version=\"{2}\">\n", TypeName, System.Security.SecurityElement.Escape(Name), Sym3Project.CurrentProjectVersion);

            ToolXmlFormatterHelper formatter = new ToolXmlFormatterHelper();

            // Base content is added first, so it comes before this class's own elements.
            formatter.AddString(base.ToXmlString());

            // Color is stored by Id and left out when null; on load a missing Color element leaves
            // the current color unchanged.
            if(Color != null)
                formatter.AddElement("Color", Color.Id);

            // Only a false value is written, so a missing element means the object's visibility is
            // kept as it is.
            if (!Visible)
                formatter.AddElement("Visible", Visible);

            // Geometry is saved only when no 3D component exists, mirroring FromXmlString, which
            // replays geometry only in that case.
            if (MComponent3D == null)
            {
                // Height returns current units, so converting back yields the metres held in
                // m_height; the file always holds metres whatever unit is active.
                formatter.AddElement("Height", Sym3DistanceUnit.ConvertCurrentUnitToMetres(Height));
                formatter.AddElement("Width", Sym3DistanceUnit.ConvertCurrentUnitToMetres(Width));
                formatter.AddElement("Length", Sym3DistanceUnit.ConvertCurrentUnitToMetres(Length));
                // Written as an integer; CompareFromXmlString casts it back to BasicShapeType.
                formatter.AddElement("Model", (int)Model);
            }

            result += formatter.ToString();

            result += "</Component3D>\n";

            return result;
        }

        /// <summary>
        /// Wraps the text in a helper so every load path shares the helper overload.
        /// </summary>
        public override void FromXmlString(string xmlText)
        {
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);
            FromXmlString(helper);
        }

        /// <summary>
        /// Same as the string overload, but starts from an already parsed element.
        /// </summary>
        public override void FromXmlString(XElement rootElement)
        {
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(rootElement);
            FromXmlString(helper);
        }

        /// <summary>
        /// Visual state is read first, then base data, then geometry, which is only replayed when
        /// no 3D component is present.
        /// </summary>
        public override void FromXmlString(IToolXmlToObjectHelper helper)
        {
            if (helper.Exists("Visible"))
                Visible = helper.GetBoolean("Visible");

            if(helper.Exists("Color"))
            {
                // GetGuid yields a nullable Guid; an element without a value clears the color to
                // null.
                var val = helper.GetGuid("Color");
                // The Guid is resolved against the project's color collection.
                Color = val.HasValue ? (IResourceColor)Sym3Project.Colors.GetById(val.Value) : null;
            }

            base.FromXmlString(helper);

            if (MComponent3D == null)
            {
                // Reuses the compare routine so geometry goes through the same setters and change
                // notifications.
                CompareFromXmlString(helper);
            }
        }

        public override void CompareFromXmlString(string xmlText)
        {
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);
            // Parses once and hands the helper to the overload below.
            CompareFromXmlString(helper);
        }

        /// <summary>
        /// Each element is optional. Stored metres are first converted to the current unit because
        /// the setters expect that unit and convert back: a stored 2.0 becomes the current-unit
        /// value, then the setter turns it back into 2.0 metres.
        /// </summary>
        public override void CompareFromXmlString(IToolXmlToObjectHelper helper)
        {
            if (helper.Exists("Height"))
                Height = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("Height"));

            if (helper.Exists("Width"))
                Width = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("Width"));

            if (helper.Exists("Length"))
                Length = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("Length"));

            if (helper.Exists("Model"))
                Model = (BasicShapeType)helper.GetInteger("Model");

            // Base comparison runs after this class's geometry has been applied.
            base.CompareFromXmlString(helper);
        }



        #endregion


    }

    /// <summary>
    /// Holds a trigger id and an elapse count and stores them as three sibling elements with no
    /// enclosing root.
    /// </summary>
    public class FullPESensor : IStorable
    {
        public long Id { get; set; }
        public int Elapse { get; set; }

        #region //== IStorable  Implementation ==/

        public virtual void Store(System.IO.StreamWriter writer)
        {
            // Writes the same fragment that ToXmlString returns.
            writer.Write(ToXmlString());
        }

        public virtual string ToXmlString()
        {
            // blockStart is always written as 0 and is never read back by the loaders below.
            return string.Format("<triggerId>{0}</triggerId><elapse>{1}</elapse><blockStart>0</blockStart>", Id, Elapse);
        }

        public virtual void FromXmlString(string xmlText, bool includeId)
        {
            // Forwards to the single-argument overload; includeId plays no part in the result.
            this.FromXmlString(xmlText);
        }

        public virtual void FromXmlString(IToolXmlToObjectHelper helper)
        {
            // Expects triggerId and elapse to be direct children of the helper's root element.
            FromXmlString(helper.RootElement);
        }

        public virtual void FromXmlString(string xmlText)
        {
            // The saved fragment has several top-level elements, and XElement.Parse needs a single
            // root, so the text is wrapped before parsing.
            xmlText = "<FullPESensor>" + xmlText + "</FullPESensor>";

            // Malformed text makes Parse throw before any field is changed.
            System.Xml.Linq.XElement rootElement = System.Xml.Linq.XElement.Parse(xmlText);
            FromXmlString(rootElement);
        }

        public virtual void FromXmlString(XElement root)
        {
            // Only direct children of root are searched.
            XElement triggerId = root.Element((XName)"triggerId");

            // A missing element leaves Id unchanged; non-numeric text makes Convert.ToInt64 throw.
            if (triggerId != null)
                Id = Convert.ToInt64(triggerId.Value);

            XElement elapse = root.Element((XName)"elapse");

            // Text outside the Int32 range makes Convert.ToInt32 throw an OverflowException; a
            // missing element leaves Elapse as it was.
            if (elapse != null)
                Elapse = Convert.ToInt32(elapse.Value);
        }

        #endregion
    }
}
