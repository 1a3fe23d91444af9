using FENRATRA.Attributes;
using FENRATRA.Talnedor.Attributes;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Class which stores the Type for equipment.
    /// </summary>
    public class EquipmentTypeStandard : TypeBase, IEquipmentTypeStandard
    {
        #region Members
        /// <summary>
        /// Assembly in which the control is defined.
        /// </summary>
        protected Assembly assembly;
        #endregion

        #region Constructor
        /// <summary>
        /// The type must carry the Sym3Equipment attribute; otherwise the constructor throws and no
        /// type entry is made.
        /// </summary>
        public EquipmentTypeStandard(IBaseProject project, Type type, Assembly assembly) : base(project)
        {
            this.componentClassType = type;
            this.assembly = assembly;

            // Type must be declared using Talnedor attribute
            Sym3EquipmentAttribute equipmentAttribute = ToolSym3ReflectionSupport.GetSym3EquipmentAttribute(type) as Sym3EquipmentAttribute;
            if (equipmentAttribute == null)
                throw new Exception("Equipment class has to be decorated using Sym3Equipment attribute");
            this.isToolboxAvailable = ToolSym3ReflectionSupport.IsSym3ToolboxAvailable(type);

            // Name and display name both come from the attribute's DisplayName, so renaming in the
            // attribute changes both.
            this.Name = equipmentAttribute.DisplayName;
            this.componentModuleName = equipmentAttribute.ModuleName;
            this.componentTypeName = equipmentAttribute.TypeName;
            this.componentDisplayName = equipmentAttribute.DisplayName;
            Sym3TemplatableAttribute sym3TemplatableAttrib = FENRATRA.ReflectionSupport.GetSym3TemplatableAttribute(type) as Sym3TemplatableAttribute;
            // Without the templatable attribute, IsTemplatable keeps its default.
            if (sym3TemplatableAttrib != null)
                IsTemplatable = sym3TemplatableAttrib.Templatable;

            Sym3ProductAttribute sym3ProductAttrib = FENRATRA.ReflectionSupport.GetSym3ProductAttribute(type);
            // The product attribute is read without a null check, so the type must carry it or
            // construction fails.
            sym3Product = sym3ProductAttrib.Product;
        }

        public override string ToString()
        {
            return ComponentDisplayName;
        }
        #endregion

        #region Public Functions
        #region Interface Based Properties
        /// <summary>
        /// Gets type assembly.
        /// </summary>
        public Assembly ComponentAssembly
        {
            get
            {
                return assembly;
            }
        }
        /// <summary>
        /// Gets the full class name of the equipment.
        /// </summary>
        public string FullClassType
        {
            get
            {
                // The full name of the class, including its namespace but not its assembly.
                // Equivalent to calling FullName property
                return componentClassType.FullName;
            }
        }
        /// <summary>
        /// Gets / sets the Name of the Instance
        /// </summary>
        [Browsable(false)]
        public override string Name
        {
            get
            {
                return base.Name;
            }
            set
            {
                base.Name = value;
            }
        }
        #endregion

        #region Serialization functions
        /// <summary>
        /// xml serialization
        /// </summary>
        /// <returns></returns>
        public override string ToXmlString()
        {
            // The element is named after the runtime class, so subclasses serialize under their
            // own name.
            ToolXmlFormatterHelper helper = new ToolXmlFormatterHelper(this.GetType().Name);
            helper.AddString(base.ToXmlString());
            return helper.ToString();
        }
        /// <summary>
        /// xml de-serialization
        /// </summary>
        /// <param name="xmlText"></param>
        public override void FromXmlString(string xmlText)
        {
            var helper = new ToolXmlToObjectHelper(xmlText);
            FromXmlString(helper);
        }

        /// <summary>
        /// xml de-serialization
        /// </summary>
        /// <param name="rootElement"></param>
        public override void FromXmlString(XElement rootElement)
        {
            var helper = new ToolXmlToObjectHelper(rootElement);
            FromXmlString(helper);
        }

        public override void FromXmlString(IToolXmlToObjectHelper helper)
        {
            base.FromXmlString(helper);
        }
        #endregion
        #endregion

        #region V5 Compatibility
        #region Color Management
        /// <summary>
        /// Try get the resource color for the equipment type with an index matching the parameter.
        /// </summary>
        /// <param name="index">The color resource index to be search for the equipment type.</param>
        /// <returns>Returns the color resources object if it was found, null otherwise.</returns>
        protected IResourceColor TryGetResourceColorByIndex(int index)
        {
            if (Sym3Project != null && Sym3Project.Renderer != null)
            {
                // The renderer maps the equipment color index to a project color index before the
                // color list is searched; with no renderer the result is null.
                int mappedIndex = Sym3Project.Renderer.GetDefaultResourceColorMappedIndex(index);
                return Sym3Project.Colors.Objects.FirstOrDefault(color => ((IResourceColor)color).Index == mappedIndex) as IResourceColor;
            }
            return null;
        }
        /// <summary>
        /// Try to set the default resource color by its index for this equipment type, with the color given by parameter.
        /// </summary>
        /// <param name="index">The index of the resource color for this default color definition</param>
        /// <param name="color">The resource color to be used in this equipment type for the color at index 'index'</param>
        protected void TrySetDefaultResourceColorByIndex(int index, IResourceColor color )
        {
            // A null color is stored as mapped index zero.
            int mappedIndex = color != null ? color.Index : 0;
            if (Sym3Project != null && Sym3Project.Renderer != null)
            {
                Sym3Project.Renderer.SetDefaultResourceColorMappedIndex(index, mappedIndex);
            }
        }
        #endregion
        #endregion
    }
}
