/*
 * Defines the physics chute equipment type and a chute that adds a friction setting to Chute.
 * Friction is read from MComponent3D when one is attached and from a field otherwise. ToXmlString
 * reopens the base XML to insert a Friction element before the closing Component3D tag.
 * FromXmlString loads base values first and Friction afterwards.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.Xml.Linq;
using FENRATRA;
using FENRATRA.Attributes;
using FENRATRA.Talnedor;
using FENRATRA.Talnedor.Attributes;

namespace FENRATRA.Talnedor.Equipment
{
    /// <summary>
    /// This class represents type of Physics Chutes
    /// </summary>
    public class EquipmentTypePhysicsChute : EquipmentTypeStandard, IEquipmentTypePhysicsChute, IEquipmentTypePhysics
    {
        /// <summary>
        /// Implements the same chute and physics interfaces as the basic-shape descriptor,
        /// differing only in name and the Equipment_Chute images.
        /// </summary>
        public EquipmentTypePhysicsChute(IBaseProject project, Type type, System.Reflection.Assembly assembly) : base(project, type, assembly)
        {}

        public override string TypeName { get { return "PhysicsChute"; } }

        public override object Image16 { get { return Properties.Resources.Equipment_Chute_16; } }

        public override object Image32 { get { return Properties.Resources.Equipment_Chute_32; } }
    }

    /// <summary>
    /// This class represents a physical chute
    /// </summary>
    [Sym3Equipment("PhysicsChute", PhysicsChute.TYPE_NAME, "Physics Chute", "Icon_Equipment_Chute")]
    [Sym3Toolbox]
    [SupportsUserProperties("Physics Chute", PhysicsChute.TYPE_NAME)]
    [Sym3Templatable]
    [Sym3PhysicsEquipment]
    public class PhysicsChute : Chute
    {
        #region Fields

        public const string MODULE_NAME = "PhysicsChute";
        public const string TYPE_NAME = "PhysicsChute";
        public const string DISPLAY_NAME = "Physics Chute";
        /// <summary>
        /// The 0.5 default matches the DefaultValue attribute on Friction. It is the value seen
        /// while nothing is assigned and no MComponent3D exists.
        /// </summary>
        private float m_friction = 0.5f;
        #endregion
        #region Constructors & Destructor

        /// <summary>
        /// The public constructor for creating project chute
        /// </summary>
        /// <param name="project">The project the chute belongs to</param>
        public PhysicsChute(IBaseProject project) : base(project) {}

        /// <summary>
        /// The public constructor for creating project chute
        /// </summary>
        /// <param name="project">The project the chute belongs to</param>
        /// <param name="xml">The XML</param>
        public PhysicsChute(IBaseProject project, string xml) : base(project, xml) {}

        /// <summary>
        /// The public constructor for creating project chute
        /// </summary>
        /// <param name="project">The project the chute belongs to</param>
        /// <param name="name">The name</param>
        /// <param name="identifier">The identifier</param>
        public PhysicsChute(IBaseProject project, string name, long identifier) : base(project, name, identifier) {}
        #endregion

        #region Properties

        public override string ModuleName
        {
            get { return MODULE_NAME; }
        }

        public override string TypeName
        {
            // Same three-way choice as PhysicsBasicShape.TypeName, falling back to this class's
            // TYPE_NAME.
            get { return TypeEquipment != null ? (TypeEquipment is ITypeMyEquipment ? TypeEquipment.Name : TypeEquipment.ComponentTypeName) : TYPE_NAME; }
        }

        public override string SubTypeName
        {
            get { return TYPE_NAME; }
        }

        /// <summary>
        /// Shows TypeEquipment.Name whenever a type is set, and DISPLAY_NAME otherwise.
        /// </summary>
        public override string DisplayTypeName { get { return TypeEquipment == null ? DISPLAY_NAME : TypeEquipment.Name; } }

        /// <summary>
        /// Get / Set item friction
        /// </summary>
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("Friction")]
        [Unmanaged("friction")]
        [Description("The friction value of Physics Chute.")]
        [Sym3ExportImport]
        [Sym3Bindable]
        [Sym3Overridable(true)]
        [DefaultValue(0.5f)]
        public float Friction
        {
            // Prefers the component's friction value over the field whenever MComponent3D is
            // attached.
            get { return MComponent3D != null ? MComponent3D.GetPropertyFloat("friction") : m_friction; }
            set
            {
                // The accepted range is 0 to 10 inclusive: 10 passes, while 10.5 or -0.1 go to
                // ThrowExceptionForUI.
                if (value > 10 || value < 0)
                    ThrowExceptionForUI("Friction must be <= 10.0 and >= 0");

                // The field is set before the component, and this setter raises no change
                // notification, unlike the basic shape's Friction setter.
                m_friction = value;
                if (MComponent3D != null) MComponent3D.SetPropertyFloat("friction", value);
            }
        }
        #endregion

        #region Methods

        public override string ToXmlString()
        {
            // The base XML is taken whole and every closing Component3D tag is removed, so
            // Friction lands inside the outer element. The tag is then appended once with a
            // newline.
            StringBuilder result = new StringBuilder();
            result.Append(base.ToXmlString());
            result.Replace("</Component3D>", "");
            ToolXmlFormatterHelper formatter = new ToolXmlFormatterHelper();
            // Friction is written whether or not MComponent3D exists, whereas PhysicsBasicShape
            // writes its own values only when there is no component.
            formatter.AddElement("Friction", Friction);
            result.Append(formatter);
            result.Append("</Component3D>\n");//closing the component 3D
            return result.ToString();
        }

        public override void FromXmlString(string xml)
        {
            // The string and XElement overloads both route through the helper overload.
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
            // Base chute values load first. Friction is applied only if its element exists and
            // goes through the setter's 0 to 10 check, so an absent element keeps the current
            // friction.
            base.FromXmlString(helper);
            if (helper.Exists("Friction"))
                Friction = helper.GetFloat("Friction");
        }
        #endregion
    }
}
