/*
 * Models a product generator whose geometry, physics and simulation-data settings are held in
 * private fields or, once MComponent3D is non-null, in named properties of that component. Those
 * getters read from MComponent3D when it exists and from the matching field otherwise. Their
 * setters write to both, so the field always keeps the last value set. Distances are stored in
 * metres and converted to and from the current distance unit at the property boundary. ToXmlString
 * and the FromXmlString overloads round-trip this state, and EndSerialization then pushes the
 * restored shape onto the component.
 */
using System.Xml.Linq;
using System;
using System.ComponentModel;
using FENRATRA.Talnedor.Attributes;
using FENRATRA.Attributes;
using System.Drawing;

namespace FENRATRA.Talnedor.Equipment
{
    [Sym3Equipment("ProductGenerator", "ProductGenerator", "Product Generator", "Icon_Equipment_ProductGenerator")]
    [Sym3Toolbox]
    [SupportsUserProperties("Product Generator", "ProductGenerator")]
    [Sym3Product(Sym3SuiteProduct.Library)]
    public class ProductGenerator
        : EquipmentBase
        , IProductGenerator
    {
        #region PLUGIN -> CONSTANTS

        /// <summary>
        /// These constants are the fallbacks returned by ModuleName, TypeName, SubTypeName and
        /// DisplayTypeName when no TypeEquipment supplies a name.
        /// </summary>
        public const String MODULE_NAME = "ProductGenerator";
        public const String TYPE_NAME = "ProductGenerator";
        public const String DISPLAY_NAME = "Product Generator";

        // PART DEFINITION
        protected const String PART_MAIN = "Generator";


        #endregion

        #region PLUGIN -> FIELDS

        /// <summary>
        /// These fields are the fallback store read while MComponent3D is null; each setter also
        /// writes them, so they survive until a component exists.
        /// </summary>
        private bool m_Identified = false;
        private string m_ProductIdentifier;
        private string m_Screening;
        private string m_Destination;
        /// <summary>
        /// Dimension fields hold metres, because the setters store the output of
        /// ConvertCurrentUnitToMetres; the defaults are 0.5 each.
        /// </summary>
        private double m_Length = 0.5;
        private double m_Width = 0.5;
        private double m_Height = 0.5;
        /// <summary>
        /// Friction and mass defaults apply only when the constructor's project is not an
        /// ISym3Project.
        /// </summary>
        private double m_friction = 0.5;
        private double m_mass = 1.0;

        #endregion

        #region PRIVATE -> PROPERTIES

        /// <summary>
        /// This is the key the Shape getter passes to ProductShapeManager.GetById and the value
        /// written as the Shape XML element; it is set directly by FromXmlString and by
        /// UpdateShape.
        /// </summary>
        [Browsable(false)]
        private Guid? ShapeId { get; set; }

        #endregion

        #region PLUGIN -> CONSTRUCTORs


        public ProductGenerator(
            IBaseProject project
        ) : base(project)
        {
            // When the project is an ISym3Project, the field initializers for friction and mass
            // are replaced by the project's physics defaults; otherwise 0.5 and 1.0 remain.
            var proj = project as ISym3Project;
            if (proj is not null)
            {
                m_friction = proj.PhysicsProductDefaultFriction;
                m_mass = proj.PhysicsProductDefaultMass;
            }
        }


        /// <summary>
        /// Unlike the project-only constructor, this one and the name/identifier one do not read
        /// the project's physics defaults.
        /// </summary>
        public ProductGenerator(
            IBaseProject project,
            String xml
        ) : base(project, xml)
        {

        }


        public ProductGenerator(
            IBaseProject project,
            String name,
            long identifier
        )
            : base(project, name, identifier, 0)
        {

        }

        #endregion

        #region PLUGIN -> METHODs publics

        public override String ModuleName
        {
            get
            {
                return MODULE_NAME;
            }
        }

        public override String TypeName
        {
            get
            {
                // The result depends on TypeEquipment: null gives "ProductGenerator", an
                // ITypeMyEquipment gives its Name, and any other type gives its ComponentTypeName.
                // ToXmlString writes this value into the type attribute.
                if (TypeEquipment is null)
                {
                    return TYPE_NAME;
                }
                else if (TypeEquipment is ITypeMyEquipment)
                {
                    return TypeEquipment.Name;
                }
                else
                {
                    return TypeEquipment.ComponentTypeName;
                }
            }
        }

        public override String SubTypeName
        {
            get
            {
                return TYPE_NAME;
            }
        }

        public override String DisplayTypeName
        {
            get
            {
                // With no TypeEquipment the result is "Product Generator"; otherwise it is
                // TypeEquipment.Name, whatever kind of type it is.
                if (TypeEquipment is null)
                {
                    return DISPLAY_NAME;
                }
                else
                {
                    return TypeEquipment.Name;
                }
            }
        }

        public override object Image16
        {
            get
            {
                return Properties.Resources.Equipment_ProductGenerator_16;
            }
        }

        public override object Image32
        {
            get
            {
                return Properties.Resources.Equipment_ProductGenerator_32;
            }
        }

        /// <summary>
        /// The base runs first, then the shape is re-applied. Shape looks up ShapeId, which
        /// FromXmlString set, and UpdateShape writes that shape's name to the component. If the
        /// lookup yields null, for example because the ID is not an IProductShape, UpdateShape
        /// clears ShapeId and the component's shape string.
        /// </summary>
        public override void EndSerialization()
        {
            base.EndSerialization();
            UpdateShape(Shape);
        }

        #endregion

        #region PUBLIC -> PROPERTIES

        [Browsable(true)]
        [Category("Geometry")]
        [DisplayName("Length")]
        [Unmanaged("length")]
        [Sym3ExportImport]
        public double Length
        {
            get
            {
                // MComponent3D's "length" value is treated as metres and converted to the current
                // unit, just as the field is.
                if (MComponent3D is null)
                {
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_Length);
                }
                else
                {
                    return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("length"));
                }
            }
            set
            {
                // The limits are checked against the value in the current unit, before conversion,
                // so the 10000 upper bound is in whatever unit is active.
                if (value <= 0) ThrowExceptionForUI("Length must > 0");
                if (value > 10000) ThrowExceptionForUI("Length must <= 10000");

                // Conversion happens once here, and the same metre value goes both to the
                // component and to m_Length.
                Double l_Value = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

                if (MComponent3D is not null)
                {
                    MComponent3D.SetPropertyDouble("length", l_Value);
                }
                m_Length = l_Value;

                NotifyPropertyChanged("Length");
            }
        }

        [Browsable(true)]
        [Category("Geometry")]
        [DisplayName("Width")]
        [Unmanaged("width")]
        [Sym3ExportImport]
        public double Width
        {
            get
            {
                if (MComponent3D is null)
                {
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_Width);
                }
                else
                {
                    return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("width"));
                }
            }
            set
            {
                // Width uses the same rules as Length: the value must be greater than 0 and at
                // most 10000 in the current unit, and it is stored in metres.
                if (value <= 0) ThrowExceptionForUI("Width must > 0");
                if (value > 10000) ThrowExceptionForUI("Width must <= 10000");

                Double l_Value = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
                if (MComponent3D is not null)
                {
                    MComponent3D.SetPropertyDouble("width", l_Value);
                }
                m_Width = l_Value;

                NotifyPropertyChanged("Width");
            }
        }

        [Browsable(true)]
        [Category("Geometry")]
        [DisplayName("Height")]
        [Unmanaged("height")]
        [Sym3ExportImport]
        public double Height
        {
            get
            {
                if (MComponent3D is null)
                {
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_Height);
                }
                else
                {
                    return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("height"));
                }
            }
            set
            {
                // Height uses the same rules as Length: the value must be greater than 0 and at
                // most 10000 in the current unit, and it is stored in metres.
                if (value <= 0) ThrowExceptionForUI("Height must > 0");
                if (value > 10000) ThrowExceptionForUI("Height must <= 10000");

                Double l_Value = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

                if (MComponent3D is not null)
                {
                    MComponent3D.SetPropertyDouble("height", l_Value);
                }
                m_Height = l_Value;

                NotifyPropertyChanged("Height");
            }
        }

        /// <summary>
        /// Only adds property-grid and visual-state attributes; storage stays in the base
        /// implementation.
        /// </summary>
        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Color")]
        [VisualItemState("visualPartColourResourceId")]
        public override IResourceColor Color
        {
            get => base.Color;
            set => base.Color = value;
        }

        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Shape")]
        public IProductShape Shape
        {
            get
            {
                // Returns null unless ShapeId, Sym3Project, MComponent3D and ProductShapeManager
                // all exist. The shape is found by ShapeId, not by the component's "shape" string.
                if (ShapeId is null)
                {
                    return null;
                }

                if (Sym3Project is null)
                {
                    return null;
                }

                if (MComponent3D is null)
                {
                    return null;
                }

                if (Sym3Project.ProductShapeManager is null)
                {
                    return null;
                }

                String l_ShapeName = MComponent3D.GetPropertyString("shape");
                // The as cast turns a non-IProductShape result into null rather than throwing.
                return Sym3Project.ProductShapeManager.GetById((Guid)ShapeId) as IProductShape;
            }
            set
            {
                // When MComponent3D is null, UpdateShape does nothing, so ShapeId is left
                // unchanged, but the change notification is still raised.
                UpdateShape(value);
                NotifyPropertyChanged("Shape");
            }
        }

        /// <summary>
        /// Only adds attributes; the value is kept by the base Visible.
        /// </summary>
        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Visible")]
        [Sym3ExportImport]
        [Sym3Bindable]
        [VisualItemState("visualPartVisible")]
        [Sym3Templatable(true)]
        public override bool Visible
        {
            get => base.Visible;
            set => base.Visible = value;
        }

        [Browsable(true)]
        [Category("Geometry")]
        [DisplayName("Friction")]
        [FENRATRA.Talnedor.Attributes.Unmanaged("friction")]
        public double Friction
        {
            get
            {
                if (MComponent3D is null)
                {
                    return m_friction;
                }
                else
                {
                    return MComponent3D.GetPropertyDouble("friction");
                }
            }
            set
            {
                // Friction has no range check, and the value is stored unconverted, with no unit
                // handling as there is for the dimensions.
                m_friction = value;
                if (MComponent3D is not null)
                {
                    MComponent3D.SetPropertyDouble("friction", value);
                }
                NotifyPropertyChanged("Friction");
            }
        }

        [Browsable(true)]
        [Category("Geometry")]
        [DisplayName("Mass")]
        [FENRATRA.Talnedor.Attributes.Unmanaged("mass")]
        public double Mass
        {
            get
            {
                if (MComponent3D is null)
                {
                    return m_mass;
                }
                else
                {
                    return MComponent3D.GetPropertyDouble("mass");
                }
            }
            set
            {
                // Mass is stored as given, with no range check or unit conversion.
                m_mass = value;
                if (MComponent3D is not null)
                {
                    MComponent3D.SetPropertyDouble("mass", value);
                }
                NotifyPropertyChanged("Mass");
            }
        }

        [Browsable(true)]
        [Category("Simulation Data")]
        [DisplayName("Identifier")]
        [Sym3ExportImport]
        public String ProductIdentifier
        {
            get
            {
                if (MComponent3D is null)
                {
                    return m_ProductIdentifier;
                }
                else
                {
                    return MComponent3D.GetPropertyString("physicalId");
                }
            }
            set
            {
                // Null and empty input both become String.Empty, so after any set the field is
                // never null. Before the first set, though, the getter can return null while no
                // component exists.
                String l_Value = value;
                if (String.IsNullOrEmpty(l_Value))
                {
                    l_Value = String.Empty;
                }

                if (MComponent3D is not null)
                {
                    MComponent3D.SetPropertyString("physicalId", l_Value);
                }
                m_ProductIdentifier = l_Value;
                NotifyPropertyChanged("ProductIdentifier");
            }
        }

        [Sym3ExportImport]
        [Browsable(true)]
        [Category("Simulation Data")]
        [DisplayName("Identified")]
        public bool Identified
        {
            get
            {
                if (MComponent3D is null)
                {
                    return m_Identified;
                }
                else
                {
                    return MComponent3D.GetPropertyBoolean("identified");
                }
            }
            set
            {
                // The component's "identified" flag and m_Identified are written together, so
                // reading back gives the same value whether or not a component is attached.
                if (MComponent3D is not null)
                {
                    MComponent3D.SetPropertyBoolean("identified", value);
                }
                m_Identified = value;
                NotifyPropertyChanged("Identified");
            }
        }

        [Browsable(true)]
        [Category("Simulation Data")]
        [DisplayName("Screening")]
        [Sym3ExportImport]
        public String Screening
        {
            get
            {
                if (MComponent3D is null)
                {
                    return m_Screening;
                }
                else
                {
                    return MComponent3D.GetPropertyString("screeningData");
                }
            }
            set
            {
                // Null and empty input are normalised to String.Empty before being written to
                // "screeningData" and the field.
                String l_Value = value;
                if (String.IsNullOrEmpty(l_Value))
                {
                    l_Value = String.Empty;
                }

                if (MComponent3D is not null)
                {
                    MComponent3D.SetPropertyString("screeningData", l_Value);
                }
                m_Screening = l_Value;
                NotifyPropertyChanged("Screening");
            }
        }

        [Browsable(true)]
        [Category("Simulation Data")]
        [DisplayName("Destination")]
        [Sym3ExportImport]
        public String Destination
        {
            get
            {
                if (MComponent3D is null)
                {
                    return m_Destination;
                }
                else
                {
                    return MComponent3D.GetPropertyString("destinationData");
                }
            }
            set
            {
                // Null and empty input are normalised to String.Empty before being written to
                // "destinationData" and the field.
                String l_Value = value;
                if (String.IsNullOrEmpty(l_Value))
                {
                    l_Value = String.Empty;
                }

                if (MComponent3D is not null)
                {
                    MComponent3D.SetPropertyString("destinationData", l_Value);
                }
                m_Destination = l_Value;
                NotifyPropertyChanged("Destination");
            }
        }

        #endregion

        #region INTERFACE IObjectExport / IObjectImport

        public override String ToXmlString()
        {
            String l_XML;

            // The header carries the TypeName, the escaped equipment name and the project version;
            // the matching close tag is appended at the end.
            String l_Temp = String.Format("<Component3D type=\"{0}\" name=\"{1}\" version=\"{2}\">\n",
                                            TypeName,
                                            System.Security.SecurityElement.Escape(Name),
                                            Sym3Project.CurrentProjectVersion);

            ToolXmlFormatterHelper l_Formatter = new ToolXmlFormatterHelper();

            l_Formatter.AddString(base.ToXmlString());    // MUST BE THE FIRST !!!


            // Color is written as its resource Id, and FromXmlString resolves it back through
            // Sym3Project.Colors.
            if (Color is not null) l_Formatter.AddElement("Color", Color.Id);


            if (ShapeId is not null) l_Formatter.AddElement("Shape", ShapeId);
            // Visible is written only when false, so a missing element is read back as leaving
            // Visible unchanged.
            if (!Visible) l_Formatter.AddElement("Visible", Visible);


            // Geometry and simulation data are written only when there is no MComponent3D. Length,
            // Width and Height are converted back to metres, so the XML always holds metres;
            // Identified becomes 1 or 0.
            if (MComponent3D is null)
            {
                l_Formatter.AddElement("Length", Sym3DistanceUnit.ConvertCurrentUnitToMetres(Length));
                l_Formatter.AddElement("Width", Sym3DistanceUnit.ConvertCurrentUnitToMetres(Width));
                l_Formatter.AddElement("Identified", (Identified ? 1 : 0));
                l_Formatter.AddElement("Height", Sym3DistanceUnit.ConvertCurrentUnitToMetres(Height));
                l_Formatter.AddElement("ProductIdentifier", ProductIdentifier);
                l_Formatter.AddElement("Screening", Screening);
                l_Formatter.AddElement("Destination", Destination);
                l_Formatter.AddElement("Friction", Friction);
                l_Formatter.AddElement("Mass", Mass);
            }

            // Concatenating the formatter uses its ToString to produce the body between the open
            // and close tags.
            l_XML = l_Temp + l_Formatter + "</Component3D>\n";

            return l_XML;
        }

        public override void FromXmlString(String xmlText)
        {
            var helper = new ToolXmlToObjectHelper(xmlText);
            FromXmlString(helper);
        }

        public override void FromXmlString(XElement rootElement)
        {
            var helper = new ToolXmlToObjectHelper(rootElement);
            FromXmlString(helper);
        }

        public override void FromXmlString(IToolXmlToObjectHelper helper)
        {
            // MUST BE DONE BEFORE

            if (helper.Exists("Visible")) Visible = (Boolean)helper.GetBoolean("Visible");

            // A missing or null Guid sets Color to null; otherwise the Guid is looked up in the
            // project colour list.
            if (helper.Exists("Color")) Color = (Guid?)helper.GetGuid("Color") is Guid l_Color ? (IResourceColor)Sym3Project.Colors.GetById(l_Color) : null;

            // Only ShapeId is stored here; the component's shape string is updated later by
            // EndSerialization.
            if (helper.Exists("Shape")) ShapeId = (Guid?)helper.GetGuid("Shape");


            base.FromXmlString(helper);

            // The field-backed properties are loaded only when no component exists, mirroring
            // ToXmlString, which writes them only in that case.
            if (MComponent3D is null)
            {
                CompareFromXmlString(helper);
            }
        }

        public override void CompareFromXmlString(String xmlText)
        {
            var helper = new ToolXmlToObjectHelper(xmlText);
            CompareFromXmlString(helper);
        }

        public override void CompareFromXmlString(IToolXmlToObjectHelper helper)
        {
            // XML values are in metres and converted to the current unit, because the setters
            // expect current-unit input and convert back. For example, 0.5 in the file passes
            // through ConvertToCurrentUnit and then ConvertCurrentUnitToMetres, and 0.5 metres is
            // stored again. The setter range checks apply to the converted value.
            if (helper.Exists("Length")) Length = Sym3DistanceUnit.ConvertToCurrentUnit((Double)helper.GetDouble("Length"));
            if (helper.Exists("Width")) Width = Sym3DistanceUnit.ConvertToCurrentUnit((Double)helper.GetDouble("Width"));
            // Only the integer 1 yields true; any other stored integer sets Identified to false.
            if (helper.Exists("Identified")) Identified = (((Int32)helper.GetInteger("Identified")).Equals(1) ? true : false);
            if (helper.Exists("Height")) Height = Sym3DistanceUnit.ConvertToCurrentUnit((Double)helper.GetDouble("Height"));
            if (helper.Exists("ProductIdentifier")) ProductIdentifier = (String)helper.GetString("ProductIdentifier");
            if (helper.Exists("Screening")) Screening = (String)helper.GetString("Screening");
            if (helper.Exists("Destination")) Destination = (String)helper.GetString("Destination");
            if (helper.Exists("Friction")) Friction = (Double)helper.GetDouble("Friction");
            if (helper.Exists("Mass")) Mass = (Double)helper.GetDouble("Mass");

            // The derived properties are applied before the base class handles its own elements.
            base.CompareFromXmlString(helper);
        }

        private void UpdateShape(IProductShape value)
        {
            // With no component, neither ShapeId nor the shape string is changed. With a
            // component, ShapeId and the component's "shape" name are set together, or both
            // cleared when the value is null.
            if (MComponent3D is not null)
            {
                if (value is null)
                {
                    // Block call to set propery
                    ShapeId = null;
                    MComponent3D.SetPropertyString("shape", String.Empty);
                }
                else
                {
                    // Block call to set propery
                    ShapeId = value.Id;
                    MComponent3D.SetPropertyString("shape", value.Name);
                }
            }
        }

        /// <summary>
        /// Generate the product
        /// </summary>
        [ComponentAction("Generate Product", Sym3SuiteProduct.Library)]
        public void ActionGenerateProduct()
        {
            // Nothing happens without a component. Otherwise ActionExecutionBefore is called
            // first, then the "Generate Product" action is sent to MComponent3D, using the same
            // label as the ComponentAction attribute.
            if (MComponent3D is null)
            {
                return;
            }
            ActionExecutionBefore("ActionGenerateProduct", "Generate Product");
            MComponent3D.PerformComponentAction("Generate Product");
        }

        #endregion
    }
}
