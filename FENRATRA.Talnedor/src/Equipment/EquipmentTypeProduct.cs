/*
 * Holds the per-type product settings edited in a property grid: eight resource colours in an
 * identified and an unidentified group, a default product shape, and a menu. Each colour is kept
 * by the base class at a fixed numeric index. Shape and menu are kept only as nullable Guid ids,
 * and each read resolves them through the project's ProductShapeManager and Menus. ToXmlString
 * writes ids. Both FromXmlString entry points funnel into the helper-based overload, which runs
 * base loading first and then restores colours by id lookup and shape and menu ids directly.
 * Setting DefaultShape also sends the shape name to the simulation context when one exists, and
 * ApplyDefaultShape reuses that setter to resend the current shape.
 */
namespace FENRATRA.Talnedor.Equipment
{
    using System;

    using FENRATRA.Attributes;

    /// <summary>
    /// EquipmentType for Product
    /// </summary>
    public class EquipmentTypeProduct : EquipmentTypeStandard, IEquipmentTypeProduct
    {
        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="project">project property</param>
        /// <param name="type">equipment type</param>
        /// <param name="assembly">assembly</param>
        public EquipmentTypeProduct(IBaseProject project, Type type, System.Reflection.Assembly assembly)
            : base(project, type, assembly)
        {
        }

        #endregion Constructor

        #region Public Properties

        /// <summary>
        /// ClearedIdentifiedColor
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Product Identified")]
        [System.ComponentModel.DisplayName("Cleared")]
        [Sym3Editor("ResourceColorEditor")]
        public IResourceColor ClearedIdentifiedColor
        {
            get
            {
                // The getter and setter share index 65534. If one accessor is changed without the
                // other, the property would read a different slot than it writes.
                return this.TryGetResourceColorByIndex(65534);
            }

            set
            {
                // Stores the value as the default colour at the index through the base class, then
                // raises NotifyPropertyChanged with no explicit name.
                this.TrySetDefaultResourceColorByIndex(65534, value);
                this.NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// RejectedIdentifiedColor
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Product Identified")]
        [System.ComponentModel.DisplayName("Rejected")]
        [Sym3Editor("ResourceColorEditor")]
        public IResourceColor RejectedIdentifiedColor
        {
            get
            {
                // Same pattern as ClearedIdentifiedColor with its own index. The identified group
                // uses 65534, 65532, 65530 and 65528, and the unidentified group uses 65533,
                // 65531, 65529 and 65527, so no two colour properties share an index.
                return this.TryGetResourceColorByIndex(65532);
            }

            set
            {
                // Must keep the same index as the getter above. The unidentified counterpart uses
                // the index one higher.
                this.TrySetDefaultResourceColorByIndex(65532, value);
                this.NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// UnknownIdentifiedColor
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Product Identified")]
        [System.ComponentModel.DisplayName("Unknown")]
        [Sym3Editor("ResourceColorEditor")]
        public IResourceColor UnknownIdentifiedColor
        {
            get
            {
                return this.TryGetResourceColorByIndex(65530);
            }

            set
            {
                this.TrySetDefaultResourceColorByIndex(65530, value);
                this.NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// TimeoutIdentifiedColor
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Product Identified")]
        [System.ComponentModel.DisplayName("Timeout")]
        [Sym3Editor("ResourceColorEditor")]
        public IResourceColor TimeoutIdentifiedColor
        {
            get
            {
                return this.TryGetResourceColorByIndex(65528);
            }

            set
            {
                this.TrySetDefaultResourceColorByIndex(65528, value);
                this.NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// ClearedUnidentifiedColor
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Product Unidentified")]
        [System.ComponentModel.DisplayName("Cleared")]
        [Sym3Editor("ResourceColorEditor")]
        public IResourceColor ClearedUnidentifiedColor
        {
            get
            {
                return this.TryGetResourceColorByIndex(65533);
            }

            set
            {
                this.TrySetDefaultResourceColorByIndex(65533, value);
                this.NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// RejectedUnidentifiedColor
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Product Unidentified")]
        [System.ComponentModel.DisplayName("Rejected")]
        [Sym3Editor("ResourceColorEditor")]
        public IResourceColor RejectedUnidentifiedColor
        {
            get
            {
                return this.TryGetResourceColorByIndex(65531);
            }

            set
            {
                this.TrySetDefaultResourceColorByIndex(65531, value);
                this.NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// UnknownUnidentifiedColor
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Product Unidentified")]
        [System.ComponentModel.DisplayName("Unknown")]
        [Sym3Editor("ResourceColorEditor")]
        public IResourceColor UnknownUnidentifiedColor
        {
            get
            {
                return this.TryGetResourceColorByIndex(65529);
            }

            set
            {
                this.TrySetDefaultResourceColorByIndex(65529, value);
                this.NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// TimeoutUnidentifiedColor
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Product Unidentified")]
        [System.ComponentModel.DisplayName("Timeout")]
        [Sym3Editor("ResourceColorEditor")]
        public IResourceColor TimeoutUnidentifiedColor
        {
            get
            {
                return this.TryGetResourceColorByIndex(65527);
            }

            set
            {
                this.TrySetDefaultResourceColorByIndex(65527, value);
                this.NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// DefaultShape
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Product Shape")]
        [System.ComponentModel.DisplayName("Default Shape")]
        [Sym3Editor("ProductShapEditor")]
        public IProductShape DefaultShape
        {
            get
            {
                // Each of the three guards returns null instead of throwing: one for a missing
                // stored id, one for a missing project and one for a missing shape manager.
                if (this.DefaultShapeId.HasValue == false)
                {
                    return null;
                }

                if (this.Sym3Project == null)
                {
                    return null;
                }

                if (this.Sym3Project.ProductShapeManager == null)
                {
                    return null;
                }

                // The shape is looked up by id on every read, so nothing but the id is cached. The
                // as-cast yields null when the object found is not an IProductShape.
                return this.Sym3Project.ProductShapeManager.GetById(this.DefaultShapeId.Value) as IProductShape;
            }

            set
            {
                // Only the id is kept and the getter re-resolves it later. Assigning null clears
                // the id.
                if (value == null)
                {
                    this.DefaultShapeId = null;
                }
                else
                {
                    this.DefaultShapeId = value.Id;
                }

                this.NotifyPropertyChanged();
                
                // With no simulation context, the change lives only in the stored id. The
                // simulation is told about it only when a context exists.
                if (this.SimulationContext == null)
                {
                    return;
                }

                if (value != null)
                {
                    this.SimulationContext.SetProductDefaultShape(value.Name);
                }
                else
                {
                    // A null shape is sent as an empty name, the same string Product.Shape writes
                    // to its component when its shape is cleared.
                    this.SimulationContext.SetProductDefaultShape("");
                }
            }
        }

        /// <summary>
        /// Menu
        /// </summary>
        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Product Menu")]
        [System.ComponentModel.DisplayName("Menu")]
        public IResourceMenu Menu
        {
            get
            {
                // Same guard chain as DefaultShape, but resolved through the project's Menus
                // collection. Returns null when the id, the project or the collection is missing.
                if (this.MenuId.HasValue == false)
                {
                    return null;
                }

                if (this.Sym3Project == null)
                {
                    return null;
                }

                if (this.Sym3Project.Menus == null)
                {
                    return null;
                }

                // The as-cast returns null if the object with that id is not an IResourceMenu.
                return this.Sym3Project.Menus.GetById(this.MenuId.Value) as IResourceMenu;
            }

            set
            {
                if (value == null)
                {
                    this.MenuId = null;
                }
                else
                {
                    // Only the Guid is stored, and no simulation context is informed, unlike
                    // DefaultShape.
                    this.MenuId = value.Id;
                }

                this.NotifyPropertyChanged();
            }
        }

        #endregion Public Properties

        #region Private Properties

        /// <summary>
        /// Backing ids for DefaultShape and Menu, hidden from the property grid. ToXmlString writes
        /// these ids and FromXmlString restores them, so a shape or menu that cannot currently be
        /// resolved still round-trips by id.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        private Guid? DefaultShapeId { get; set; }

        /// <summary>
        /// Set by the Menu setter and by FromXmlString. Read by the Menu getter and ToXmlString.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        private Guid? MenuId { get; set; }

        #endregion Private Properties

        #region Public Methods

        /// <summary>
        /// ToXmlString
        /// </summary>
        /// <returns>ToXmlString text</returns>
        public override string ToXmlString()
        {
            // The root element name matches the string returned by TypeName. Id and Name are
            // written before any optional element.
            var helper = new ToolXmlFormatterHelper("EquipmentTypeProduct");

            helper.AddElement("Id", this.Id);
            helper.AddElement("Name", this.m_name);

            // Colours are written only when the project's product is Conveyors, or when
            // Simulation.HasFlag returns true for the project's product, meaning every flag set in
            // that product value is also set in Simulation. For any other product, no colour
            // element is written.
            if (this.Sym3Project.Product == Sym3SuiteProduct.Conveyors || Sym3SuiteProduct.Simulation.HasFlag(this.Sym3Project.Product))
            {
                // Each colour is written as its resource Id only when it resolves to a non-null
                // colour. An unset colour leaves no element, and FromXmlString then leaves that
                // colour unchanged.
                if (this.ClearedIdentifiedColor != null)
                {
                    helper.AddElement("ClearedIdentifiedColor", this.ClearedIdentifiedColor.Id);
                }

                if (this.RejectedIdentifiedColor != null)
                {
                    helper.AddElement("RejectedIdentifiedColor", this.RejectedIdentifiedColor.Id);
                }

                if (this.UnknownIdentifiedColor != null)
                {
                    helper.AddElement("UnknownIdentifiedColor", this.UnknownIdentifiedColor.Id);
                }

                if (this.TimeoutIdentifiedColor != null)
                {
                    helper.AddElement("TimeoutIdentifiedColor", this.TimeoutIdentifiedColor.Id);
                }

                if (this.ClearedUnidentifiedColor != null)
                {
                    helper.AddElement("ClearedUnidentifiedColor", this.ClearedUnidentifiedColor.Id);
                }

                if (this.RejectedUnidentifiedColor != null)
                {
                    helper.AddElement("RejectedUnidentifiedColor", this.RejectedUnidentifiedColor.Id);
                }

                if (this.UnknownUnidentifiedColor != null)
                {
                    helper.AddElement("UnknownUnidentifiedColor", this.UnknownUnidentifiedColor.Id);
                }

                if (this.TimeoutUnidentifiedColor != null)
                {
                    helper.AddElement("TimeoutUnidentifiedColor", this.TimeoutUnidentifiedColor.Id);
                }
            }

            // Shape and menu write the stored ids, not resolved objects. So an id is saved even
            // when the shape or menu it points to cannot be found.
            if (this.DefaultShapeId.HasValue)
            {
                helper.AddElement("DefaultShape", this.DefaultShapeId);
            }

            if (this.MenuId.HasValue)
            {
                helper.AddElement("Menu", this.MenuId);
            }

            return helper.ToString();
        }

        /// <summary>
        /// FromXmlString
        /// </summary>
        /// <param name="xmlText">xml text</param>
        public override void FromXmlString(string xmlText)
        {
            // Wraps the raw text and delegates to the helper overload, so text input and XElement
            // input share one loading path.
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);
            this.FromXmlString(helper);
        }

        /// <summary>
        /// FromXmlString
        /// </summary>
        /// <param name="rootElement">rootElement</param>
        public override void FromXmlString(System.Xml.Linq.XElement rootElement)
        {
            // Same delegation as the string overload, starting from an already parsed element.
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(rootElement);
            this.FromXmlString(helper);
        }

        /// <summary>
        /// FromXmlString
        /// </summary>
        /// <param name="helper">ToolXmlToObjectHelper</param>
        public override void FromXmlString(IToolXmlToObjectHelper helper)
        {
            // Base loading runs first, then each element that is present is applied. A missing
            // element keeps the current value, while a present element whose Guid reads as null
            // clears that colour.
            base.FromXmlString(helper);

            if (helper.Exists("ClearedIdentifiedColor"))
            {
                Guid? guid = helper.GetGuid("ClearedIdentifiedColor");
                // Resolves the id in the project's colour collection and assigns through the
                // property setter. The setter stores it at the property's index and raises
                // notification.
                this.ClearedIdentifiedColor = guid == null ? null : (IResourceColor)this.Sym3Project.Colors.GetById((Guid)guid);
            }

            if (helper.Exists("RejectedIdentifiedColor"))
            {
                Guid? guid = helper.GetGuid("RejectedIdentifiedColor");
                this.RejectedIdentifiedColor = guid == null ? null : (IResourceColor)this.Sym3Project.Colors.GetById((Guid)guid);
            }

            if (helper.Exists("UnknownIdentifiedColor"))
            {
                Guid? guid = helper.GetGuid("UnknownIdentifiedColor");
                this.UnknownIdentifiedColor = guid == null ? null : (IResourceColor)this.Sym3Project.Colors.GetById((Guid)guid);
            }

            if (helper.Exists("TimeoutIdentifiedColor"))
            {
                Guid? guid = helper.GetGuid("TimeoutIdentifiedColor");
                this.TimeoutIdentifiedColor = guid == null ? null : (IResourceColor)this.Sym3Project.Colors.GetById((Guid)guid);
            }

            if (helper.Exists("ClearedUnidentifiedColor"))
            {
                Guid? guid = helper.GetGuid("ClearedUnidentifiedColor");
                this.ClearedUnidentifiedColor = guid == null ? null : (IResourceColor)this.Sym3Project.Colors.GetById((Guid)guid);
            }

            if (helper.Exists("RejectedUnidentifiedColor"))
            {
                Guid? guid = helper.GetGuid("RejectedUnidentifiedColor");
                this.RejectedUnidentifiedColor = guid == null ? null : (IResourceColor)this.Sym3Project.Colors.GetById((Guid)guid);
            }

            if (helper.Exists("UnknownUnidentifiedColor"))
            {
                Guid? guid = helper.GetGuid("UnknownUnidentifiedColor");
                this.UnknownUnidentifiedColor = guid == null ? null : (IResourceColor)this.Sym3Project.Colors.GetById((Guid)guid);
            }

            if (helper.Exists("TimeoutUnidentifiedColor"))
            {
                Guid? guid = helper.GetGuid("TimeoutUnidentifiedColor");
                this.TimeoutUnidentifiedColor = guid == null ? null : (IResourceColor)this.Sym3Project.Colors.GetById((Guid)guid);
            }

            if (helper.Exists("DefaultShape"))
            {
                // Restores only the id and does not touch SimulationContext. ApplyDefaultShape can
                // be called afterwards to send the loaded shape to the simulation.
                this.DefaultShapeId = helper.GetGuid("DefaultShape");
            }

            if (helper.Exists("Menu"))
            {
                // The Menu id is restored without resolving it; the Menu getter resolves it on the
                // next read.
                this.MenuId = helper.GetGuid("Menu");
            }
        }

        /// <summary>
        /// ApplyDefaultShape
        /// </summary>
        public void ApplyDefaultShape()
        {
            // Assigning the property to itself runs the setter's side effects. The getter resolves
            // the stored id, and the setter re-stores it, raises notification, and sends the shape
            // name, or an empty name, to the simulation context. If the id no longer resolves, the
            // getter yields null and the setter clears the stored id.
            this.DefaultShape = this.DefaultShape;
        }

        #endregion Public Methods

        /// <summary>
        /// TypeName
        /// </summary>
        public override string TypeName
        {
            get
            {
                // Fixed name string, identical to the root element written by ToXmlString.
                return "EquipmentTypeProduct";
            }
        }

        /// <summary>
        /// Image16
        /// </summary>
        public override object Image16
        {
            get
            {
                // Uses the same icon resources as Product.Image16 and Product.Image32.
                return FENRATRA.Talnedor.Properties.Resources.Products_16;
            }
        }

        /// <summary>
        /// Image32
        /// </summary>
        public override object Image32
        {
            get
            {
                return FENRATRA.Talnedor.Properties.Resources.Products_32;
            }
        }

        /// <summary>
        /// HasMetadata
        /// </summary>
        public override bool HasMetadata
        {
            get
            {
                // Reports metadata support for every instance, with no condition.
                return true;
            }
        }
    }
}
