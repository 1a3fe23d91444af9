using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Linq;
using FENRATRA.Attributes;
using FENRATRA.Talnedor.Attributes;
using FENRATRA.Undo;

namespace FENRATRA.Talnedor.Equipment
{
    /// <summary>
    /// The base of every piece of equipment. Each piece is a component of the simulation engine,
    /// found by its Identifier; every property marked [Unmanaged("name")] is read from and written
    /// to that component's property of the same name. While there is no component (no simulation
    /// context), the values are kept in fields. Distances are kept in metres and shown in the
    /// project's current unit; angles are in degrees. Equipment is offered in every product
    /// unless its class says otherwise.
    /// </summary>
    [Sym3Product(Sym3SuiteProduct.All)]
    public abstract class EquipmentBase : Sym3BaseObject, IBaseEquipment
    {
        protected long m_identifier;
        protected IMComponent3D m_component;
        protected long m_cachedComponentIdentifier = -1;
        private bool m_enableChildParentUpdate = true;

        private double m_x, m_y, m_z, m_direction, m_tilt, m_roll;
        private double m_xOffset, m_yOffset, m_zOffset, m_directionOffset, m_tiltOffset, m_rollOffset;
        private double m_xScale = 1.0, m_yScale = 1.0, m_zScale = 1.0;
        private IResourceColor m_color;
        private bool m_visible = true;
        private bool m_selectable = true;
        private bool m_selected;
        private bool m_displayBackFace;
        private string m_alias = string.Empty;
        private string m_billboardText = string.Empty;
        protected string m_operationMode = string.Empty;
        private uint m_logicalProcessorId;
        private uint m_subSystemId;

        protected long m_parentIdentifier;
        private IBaseEquipment m_parent;
        private List<IBaseEquipment> m_children = new List<IBaseEquipment>();
        private ITypeEquipment m_typeEquipment;
        private string m_typeEquipmentName;
        private Guid? m_templateId;
        private bool m_templateSubscribed;
        private Guid? m_menuId;
        private Guid? m_layerId;
        private readonly List<IAttachedLabel> m_attachedLabels = new List<IAttachedLabel>();

        #region Constructors

        public EquipmentBase(IBaseProject project)
            : base(project)
        {
        }

        public EquipmentBase(IBaseProject project, string xml)
            : base(project, xml)
        {
        }

        /// <summary>
        /// Equipment for the engine component of the given identifier.
        /// </summary>
        public EquipmentBase(IBaseProject project, string name, long identifier, uint logicalProcessorId = 0)
            : base(project)
        {
            m_identifier = identifier;
            m_logicalProcessorId = logicalProcessorId;
            if (!string.IsNullOrEmpty(name))
            {
                m_name = name;
            }
        }

        /// <summary>
        /// Called once the equipment is made: a new component takes the values kept so far.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            AddProjectUserProperties();
            if (MComponent3D != null && string.IsNullOrEmpty(MComponent3D.Name) && !string.IsNullOrEmpty(m_name))
            {
                MComponent3D.Name = m_name;
            }
            InitializeComponentValues();
        }

        /// <summary>
        /// A component property the engine does not hold yet takes the value the equipment starts
        /// with (its field), so that a new piece reads and saves its starting values.
        /// </summary>
        private void InitializeComponentValues()
        {
            IMComponent3D component = MComponent3D;
            if (component == null) return;
            List<KeyValuePair<PropertyInfo, object>> starting = new List<KeyValuePair<PropertyInfo, object>>();
            long identifier = m_identifier;
            m_identifier = 0;
            try
            {
                foreach (PropertyInfo property in GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    UnmanagedAttribute unmanaged = property.GetCustomAttributes(typeof(UnmanagedAttribute), true).OfType<UnmanagedAttribute>().FirstOrDefault();
                    if (unmanaged == null || string.IsNullOrEmpty(unmanaged.InternalName) || !property.CanRead || property.GetSetMethod() == null
                        || property.GetIndexParameters().Length > 0 || !ReflectionSupport.IsSimpleType(property.PropertyType)
                        || component.GetPropertyString(unmanaged.InternalName) != "") continue;
                    try
                    {
                        starting.Add(new KeyValuePair<PropertyInfo, object>(property, property.GetValue(this, null)));
                    }
                    catch (TargetInvocationException)
                    {
                    }
                }
            }
            finally
            {
                m_identifier = identifier;
            }
            // A second pass sets the values a setter refused against one not set yet (a minimum
            // checked against its maximum).
            for (int pass = 0; pass < 2; pass++)
            {
                foreach (KeyValuePair<PropertyInfo, object> value in starting)
                {
                    UnmanagedAttribute unmanaged = value.Key.GetCustomAttributes(typeof(UnmanagedAttribute), true).OfType<UnmanagedAttribute>().First();
                    if (component.GetPropertyString(unmanaged.InternalName) != "") continue;
                    try
                    {
                        value.Key.SetValue(this, value.Value, null);
                    }
                    catch (TargetInvocationException)
                    {
                    }
                }
            }
        }

        #endregion

        #region Component

        /// <summary>
        /// The engine component of this equipment; null without a simulation context.
        /// </summary>
        protected IMComponent3D MComponent3D
        {
            get
            {
                if ((m_component == null || m_cachedComponentIdentifier != m_identifier) && m_identifier > 0 && Sym3Project != null)
                {
                    ISimulationContext context = SimulationContext;
                    if (context != null && context.FutureObserver != null)
                    {
                        m_component = context.FutureObserver.GetComponent(m_identifier);
                        m_cachedComponentIdentifier = m_component == null ? -1 : m_identifier;
                    }
                }
                return m_identifier > 0 ? m_component : null;
            }
        }

        [Browsable(false)]
        public IMComponent3D ManagedComponent3D => MComponent3D;

        [Browsable(false)]
        public virtual bool HasVisual => true;

        /// <summary>
        /// The engine's number for the component; also its identity in the project file.
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [DisplayName("Identifier")]
        [ReadOnly(true)]
        public long Identifier => m_identifier;

        [Browsable(true)]
        [Category("General")]
        [DisplayName("Name")]
        [Sym3MultipleSelectionBehavior(MultipleSelectionBehavior.SingleLocation)]
        public override string Name
        {
            get
            {
                if (MComponent3D != null)
                {
                    string name = MComponent3D.Name;
                    if (!string.IsNullOrEmpty(name)) return name;
                }
                return m_name;
            }
            set
            {
                if (Name == value) return;
                if (MComponent3D != null)
                {
                    MComponent3D.Name = value;
                }
                string oldName = m_name;
                base.Name = value;
                if (m_enableChildParentUpdate)
                {
                    UpdateChildrenNames(oldName, value);
                }
            }
        }

        /// <summary>
        /// The children's names start with their master's name: they follow it when it changes.
        /// </summary>
        public void UpdateChildrenNames(string oldName, string newName)
        {
            foreach (EquipmentBase child in m_children.OfType<EquipmentBase>())
            {
                string childName = child.Name ?? string.Empty;
                if (!string.IsNullOrEmpty(oldName) && childName.StartsWith(oldName + "."))
                {
                    child.Name = newName + childName.Substring(oldName.Length);
                }
                else if (!childName.StartsWith(newName + "."))
                {
                    child.Name = newName + "." + childName;
                }
            }
        }

        public virtual string ModuleName => MComponent3D != null ? MComponent3D.ModuleName : TypeName;

        public virtual string SubTypeName => TypeName;

        public virtual string ComponentTypeName => TypeEquipment != null ? TypeEquipment.ComponentTypeName : TypeName;

        public virtual Type ComponentClassType => GetType();

        [Browsable(false)]
        public string FullDisplayTypeName => Parent == null ? DisplayTypeName : Parent.FullDisplayTypeName + "." + DisplayTypeName;

        [Browsable(false)]
        public string InheritedTypeName
        {
            get
            {
                ITypeMyEquipmentFromType myType = TypeEquipment as ITypeMyEquipmentFromType;
                if (myType != null && myType.BasedOnEquipmentType != null)
                {
                    return myType.BasedOnEquipmentType.ComponentTypeName;
                }
                return TypeEquipment != null ? TypeEquipment.ComponentTypeName : TypeName;
            }
        }

        #endregion

        #region Type

        [Browsable(false)]
        public ITypeEquipment TypeEquipment
        {
            get
            {
                // Without a type given, the type is the one the component was made as (a custom
                // type's pieces are made under its name, which their run-time class bears too).
                string typeName = m_typeEquipmentName ?? (MComponent3D != null ? MComponent3D.TypeName : GetType().Name);
                if (m_typeEquipment == null && !string.IsNullOrEmpty(typeName) && Sym3Project != null)
                {
                    m_typeEquipment = (Sym3Project.MyEquipmentTypes?.Get(typeName) ?? Sym3Project.Types.GetEquipmentTypeByTypeName(typeName)) as ITypeEquipment;
                }
                return m_typeEquipment;
            }
        }

        /// <summary>
        /// The type (standard or custom) this equipment is made from.
        /// </summary>
        public void ChangeTypeEquipment(ITypeEquipment type)
        {
            m_typeEquipment = type;
            m_typeEquipmentName = type == null ? null : (type is ITypeMyEquipment ? type.Name : type.ComponentTypeName);
            NotifyPropertyChanged("TypeEquipment");
        }

        public virtual bool IsUserDefined => false;

        /// <summary>A part of a custom equipment type (made with its master).</summary>
        public virtual bool IsMyEquipmentChild => TypeEquipment is ITypeMyEquipment type && type.IsChild;

        /// <summary>Made from a custom equipment type.</summary>
        public virtual bool IsMyEquipment => TypeEquipment is ITypeMyEquipment;

        /// <summary>The whole of a custom equipment type (its parts are its children).</summary>
        public virtual bool IsMyEquipmentMaster => TypeEquipment is ITypeMyEquipment type && type.IsMaster;

        #endregion

        #region Hierarchy

        [Browsable(false)]
        public virtual IBaseEquipment Parent
        {
            get
            {
                if (m_parent == null && m_parentIdentifier > 0 && Sym3Project != null)
                {
                    m_parent = Sym3Project.Equipment.GetByIdentifier(m_parentIdentifier);
                }
                return m_parent;
            }
            set
            {
                if (m_parent == value) return;
                EquipmentBase oldParent = m_parent as EquipmentBase;
                m_parent = value;
                m_parentIdentifier = value == null ? 0 : value.Identifier;
                if (m_enableChildParentUpdate && oldParent != null)
                {
                    oldParent.m_children.Remove(this);
                }
                MComponent3D?.SetParent(value == null ? -1 : value.Identifier);
                NotifyPropertyChanged("Parent");
            }
        }

        [Browsable(false)]
        public IBaseEquipment TopParent
        {
            get
            {
                IBaseEquipment top = Parent;
                while (top != null && top.Parent != null) top = top.Parent;
                return top;
            }
        }

        [Browsable(false)]
        public List<IBaseEquipment> Children
        {
            get { return m_children; }
            protected set { m_children = value ?? new List<IBaseEquipment>(); }
        }

        public virtual void AddChild(IBaseEquipment childEquipment)
        {
            if (childEquipment == null || childEquipment == this) return;
            if (!m_children.Contains(childEquipment))
            {
                m_children.Add(childEquipment);
            }
            if (childEquipment.Parent != this)
            {
                childEquipment.Parent = this;
            }
        }

        /// <summary>
        /// Links the parent saved by identifier, once every piece is loaded.
        /// </summary>
        public virtual void UpdateParent()
        {
            if (m_parentIdentifier > 0 && Sym3Project != null)
            {
                IBaseEquipment parent = Sym3Project.Equipment.GetByIdentifier(m_parentIdentifier);
                if (parent != null && parent != this)
                {
                    m_parent = null;
                    parent.AddChild(this);
                }
            }
        }

        public void SetEnableChildParentUpdate(bool enabled)
        {
            m_enableChildParentUpdate = enabled;
        }

        /// <summary>
        /// Appends the XML of the children (and theirs), each once.
        /// </summary>
        public virtual void CopyChildren(ref StringBuilder builder, List<IBaseObject> copiedObjects)
        {
            foreach (IBaseEquipment child in m_children)
            {
                if (copiedObjects.Contains(child)) continue;
                copiedObjects.Add(child);
                builder.Append(child.ToXmlString());
                child.CopyChildren(ref builder, copiedObjects);
            }
        }

        #endregion

        #region Placement

        [Browsable(true), Category("Position"), DisplayName("X"), Unmanaged("x"), Sym3ExportImport, Sym3Bindable, Sym3MultipleSelectionBehavior(MultipleSelectionBehavior.SingleLocation)]
        [Description("X coordinate in the currently defined system units.")]
        public virtual double X
        {
            get { return GetDistance("x", m_x); }
            set { m_x = SetDistance("x", value); NotifyPropertyChanged("X"); }
        }

        [Browsable(true), Category("Position"), DisplayName("Y"), Unmanaged("y"), Sym3ExportImport, Sym3Bindable, Sym3MultipleSelectionBehavior(MultipleSelectionBehavior.SingleLocation)]
        [Description("Y coordinate in the currently defined system units.")]
        public virtual double Y
        {
            get { return GetDistance("y", m_y); }
            set { m_y = SetDistance("y", value); NotifyPropertyChanged("Y"); }
        }

        [Browsable(true), Category("Position"), DisplayName("Z"), Unmanaged("z"), Sym3ExportImport, Sym3Bindable, Sym3MultipleSelectionBehavior(MultipleSelectionBehavior.SingleLocation)]
        [Description("Z coordinate in the currently defined system units.")]
        public virtual double Z
        {
            get { return GetDistance("z", m_z); }
            set { m_z = SetDistance("z", value); NotifyPropertyChanged("Z"); }
        }

        [Browsable(true), Category("Position"), DisplayName("Direction"), Unmanaged("direction"), Sym3ExportImport, Sym3Bindable]
        [Description("The rotation angle around the Z-axis in degrees.")]
        public virtual double Direction
        {
            get { return GetDouble("direction", m_direction); }
            set { m_direction = SetDouble("direction", value); NotifyPropertyChanged("Direction"); }
        }

        [Browsable(true), Category("Position"), DisplayName("Tilt"), Unmanaged("tilt"), Sym3ExportImport, Sym3Bindable]
        [Description("The rotation angle around the Y-axis in degrees.")]
        public virtual double Tilt
        {
            get { return GetDouble("tilt", m_tilt); }
            set { m_tilt = SetDouble("tilt", value); NotifyPropertyChanged("Tilt"); }
        }

        [Browsable(true), Category("Position"), DisplayName("Roll"), Unmanaged("roll"), Sym3ExportImport, Sym3Bindable]
        [Description("The rotation angle around the X-axis in degrees.")]
        public virtual double Roll
        {
            get { return GetDouble("roll", m_roll); }
            set { m_roll = SetDouble("roll", value); NotifyPropertyChanged("Roll"); }
        }

        [Browsable(false), Unmanaged("xOffset"), Sym3ExportImport]
        public virtual double XOffset
        {
            get { return GetDistance("xOffset", m_xOffset); }
            set { m_xOffset = SetDistance("xOffset", value); NotifyPropertyChanged("XOffset"); }
        }

        [Browsable(false), Unmanaged("yOffset"), Sym3ExportImport]
        public virtual double YOffset
        {
            get { return GetDistance("yOffset", m_yOffset); }
            set { m_yOffset = SetDistance("yOffset", value); NotifyPropertyChanged("YOffset"); }
        }

        [Browsable(false), Unmanaged("zOffset"), Sym3ExportImport]
        public virtual double ZOffset
        {
            get { return GetDistance("zOffset", m_zOffset); }
            set { m_zOffset = SetDistance("zOffset", value); NotifyPropertyChanged("ZOffset"); }
        }

        [Browsable(false), Unmanaged("directionOffset"), Sym3ExportImport]
        public virtual double DirectionOffset
        {
            get { return GetDouble("directionOffset", m_directionOffset); }
            set { m_directionOffset = SetDouble("directionOffset", value); NotifyPropertyChanged("DirectionOffset"); }
        }

        [Browsable(false), Unmanaged("tiltOffset"), Sym3ExportImport]
        public virtual double TiltOffset
        {
            get { return GetDouble("tiltOffset", m_tiltOffset); }
            set { m_tiltOffset = SetDouble("tiltOffset", value); NotifyPropertyChanged("TiltOffset"); }
        }

        [Browsable(false), Unmanaged("rollOffset"), Sym3ExportImport]
        public virtual double RollOffset
        {
            get { return GetDouble("rollOffset", m_rollOffset); }
            set { m_rollOffset = SetDouble("rollOffset", value); NotifyPropertyChanged("RollOffset"); }
        }

        [Browsable(false), Unmanaged("scaleX"), Sym3ExportImport]
        public virtual double XScale
        {
            get { return GetDouble("scaleX", m_xScale); }
            set { m_xScale = SetDouble("scaleX", value); NotifyPropertyChanged("XScale"); }
        }

        [Browsable(false), Unmanaged("scaleY"), Sym3ExportImport]
        public virtual double YScale
        {
            get { return GetDouble("scaleY", m_yScale); }
            set { m_yScale = SetDouble("scaleY", value); NotifyPropertyChanged("YScale"); }
        }

        [Browsable(false), Unmanaged("scaleZ"), Sym3ExportImport]
        public virtual double ZScale
        {
            get { return GetDouble("scaleZ", m_zScale); }
            set { m_zScale = SetDouble("scaleZ", value); NotifyPropertyChanged("ZScale"); }
        }

        /// <summary>
        /// A distance property of the component (metres) in the current unit; the field while there is none.
        /// </summary>
        protected double GetDistance(string unmanagedName, double metres)
        {
            return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D != null ? MComponent3D.GetPropertyDouble(unmanagedName) : metres);
        }

        /// <summary>
        /// Writes a distance given in the current unit to the component in metres, and returns the metres.
        /// </summary>
        protected double SetDistance(string unmanagedName, double value)
        {
            double metres = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
            MComponent3D?.SetPropertyDouble(unmanagedName, metres);
            return metres;
        }

        protected double GetDouble(string unmanagedName, double field)
        {
            return MComponent3D != null ? MComponent3D.GetPropertyDouble(unmanagedName) : field;
        }

        protected double SetDouble(string unmanagedName, double value)
        {
            MComponent3D?.SetPropertyDouble(unmanagedName, value);
            return value;
        }

        #endregion

        #region General

        [Browsable(true), Category("General"), DisplayName("Alias"), Unmanaged("alias"), Sym3ExportImport, Sym3Bindable]
        public string Alias
        {
            get { return MComponent3D != null ? MComponent3D.GetPropertyString("alias") : m_alias; }
            set
            {
                MComponent3D?.SetPropertyString("alias", value ?? string.Empty);
                m_alias = value;
                NotifyPropertyChanged("Alias");
            }
        }

        [Browsable(true), Category("Visual"), DisplayName("Billboard Text"), Unmanaged("billboardText"), Sym3ExportImport, Sym3Bindable]
        public virtual string BillboardText
        {
            get { return MComponent3D != null ? MComponent3D.GetPropertyString("billboardText") : m_billboardText; }
            set
            {
                MComponent3D?.SetPropertyString("billboardText", value ?? string.Empty);
                m_billboardText = value;
                NotifyPropertyChanged("BillboardText");
            }
        }

        [Browsable(true), Category("Operation"), DisplayName("Operation Mode"), Unmanaged("controllerName"), Sym3ExportImport]
        public virtual string OperationMode
        {
            get { return MComponent3D != null ? MComponent3D.GetPropertyString("controllerName") : m_operationMode; }
            set
            {
                MComponent3D?.SetPropertyString("controllerName", value ?? string.Empty);
                m_operationMode = value;
                NotifyPropertyChanged("OperationMode");
            }
        }

        /// <summary>
        /// The operation mode as a number; a mode that is no number reads as 0.
        /// </summary>
        [Browsable(false)]
        public virtual uint OperationModeAsUInt
        {
            get
            {
                uint mode;
                return uint.TryParse(OperationMode, out mode) ? mode : 0;
            }
        }

        [Browsable(true), Category("General"), DisplayName("Logical Processor")]
        public virtual ILogicalProcessor LogicalProcessor
        {
            get
            {
                uint id = MComponent3D != null ? MComponent3D.LogicalProcessorId : m_logicalProcessorId;
                if (id == 0 || Sym3Project == null || Sym3Project.LogicalProcessors == null) return null;
                return Sym3Project.LogicalProcessors.GetByInternalId(id);
            }
            set
            {
                m_logicalProcessorId = value == null ? 0 : value.Identifier;
                if (MComponent3D != null) MComponent3D.LogicalProcessorId = m_logicalProcessorId;
                SetCompositeLogicalProcessor(value);
                NotifyPropertyChanged("LogicalProcessor");
            }
        }

        /// <summary>
        /// Equipment made of others passes its logical processor on to them.
        /// </summary>
        protected virtual void SetCompositeLogicalProcessor(ILogicalProcessor logicalProcessor)
        {
        }

        [Browsable(true), Category("General"), DisplayName("Sub System")]
        public virtual ISubSystem SubSystem
        {
            get
            {
                uint id = MComponent3D != null ? MComponent3D.SubSystemId : m_subSystemId;
                if (id == 0 || Sym3Project == null || Sym3Project.SubSystems == null) return null;
                return Sym3Project.SubSystems.GetByInternalId(id);
            }
            set
            {
                m_subSystemId = value == null ? 0 : value.Identifier;
                if (MComponent3D != null) MComponent3D.SubSystemId = m_subSystemId;
                SetCompositeSubSystem(value);
                NotifyPropertyChanged("SubSystem");
            }
        }

        protected virtual void SetCompositeSubSystem(ISubSystem subSystem)
        {
        }

        [Browsable(true), Category("General"), DisplayName("Template")]
        public ITemplate Template
        {
            get
            {
                if (m_templateId == null || Sym3Project == null || Sym3Project.Templates == null) return null;
                return Sym3Project.Templates.GetById(m_templateId.Value) as ITemplate;
            }
            set
            {
                ITemplate old = Template;
                if (old != null && m_templateSubscribed)
                {
                    old.TemplateChanged -= Template_TemplateChanged;
                    m_templateSubscribed = false;
                }
                if (value != null)
                {
                    ApplyTemplate(value);
                    value.TemplateChanged += Template_TemplateChanged;
                    m_templateSubscribed = true;
                }
                m_templateId = value == null ? (Guid?)null : value.Id;
                NotifyPropertyChanged("Template");
            }
        }

        [Browsable(false)]
        public Guid? TemplateId
        {
            get { return m_templateId; }
            set { m_templateId = value; }
        }

        /// <summary>
        /// Style and animator of files older than templates, which became a template.
        /// </summary>
        [Browsable(false)]
        public Guid? StyleId { get; set; }

        [Browsable(false)]
        public Guid? AnimatorId { get; set; }

        /// <summary>
        /// Sets every property a setter of the template gives a value.
        /// </summary>
        private void ApplyTemplate(ITemplate template)
        {
            foreach (ITemplateSetter setter in template.Setters)
            {
                if (setter.Value != null)
                {
                    ReflectionSupport.SetPropertyValue(this, setter.PropertyName, setter.Value);
                }
            }
            FromXmlString_BoundProperties("<x>" + ((Sym3BaseObject)(object)template).ToXmlString_BoundProperties() + "</x>");
        }

        private void Template_TemplateChanged(ITemplate template, ITemplateSetter setter, string propertyName)
        {
            if (setter != null && setter.Value != null)
            {
                try
                {
                    ReflectionSupport.SetPropertyValue(this, setter.PropertyName, setter.Value);
                    NotifyPropertyChanged(setter.PropertyName);
                }
                catch
                {
                    // A setter naming a property this equipment lacks is left out.
                }
            }
        }

        [Browsable(true), Category("Visual"), DisplayName("Menu")]
        public IResourceMenu Menu
        {
            get
            {
                if (m_menuId == null || Sym3Project == null || Sym3Project.Menus == null) return null;
                return Sym3Project.Menus.GetById(m_menuId.Value) as IResourceMenu;
            }
            set
            {
                m_menuId = value == null ? (Guid?)null : value.Id;
                NotifyPropertyChanged("Menu");
            }
        }

        #endregion

        #region Visual

        [Browsable(true), Category("Visual"), DisplayName("Color"), Sym3Bindable, Sym3Templatable(true)]
        [VisualItemState("visualPartColourResourceId")]
        public virtual IResourceColor Color
        {
            get { return MComponent3D != null ? GetColor("visualPartColourResourceId") : m_color; }
            set
            {
                m_color = value;
                SetColor("visualPartColourResourceId", value);
                NotifyPropertyChanged("Color");
            }
        }

        [Browsable(true), Category("Visual"), DisplayName("Visible"), Unmanaged("visualPartVisible"), Sym3ExportImport, Sym3Bindable, Sym3Templatable(true)]
        [VisualItemState("visualPartVisible")]
        public virtual bool Visible
        {
            get { return MComponent3D != null ? MComponent3D.GetPropertyBoolean("visualPartVisible") : m_visible; }
            set
            {
                MComponent3D?.SetPropertyBoolean("visualPartVisible", value);
                m_visible = value;
                NotifyPropertyChanged("Visible");
            }
        }

        [Browsable(true), Category("Visual"), DisplayName("Selectable"), Sym3ExportImport]
        public virtual bool Selectable
        {
            get { return MComponent3D != null ? MComponent3D.Selectable : m_selectable; }
            set
            {
                if (MComponent3D != null) MComponent3D.Selectable = value;
                m_selectable = value;
                NotifyPropertyChanged("Selectable");
            }
        }

        [Browsable(false)]
        public override bool Selected
        {
            get { return m_selected; }
            set
            {
                MComponent3D?.SetSelected(value);
                m_selected = value;
                NotifyPropertyChanged("Selected");
            }
        }

        [Browsable(true), Category("Visual"), DisplayName("Display Back Face"), Sym3ExportImport]
        public virtual bool DisplayBackFace
        {
            get { return MComponent3D != null ? !MComponent3D.BackFaceCullingEnabled : m_displayBackFace; }
            set
            {
                if (MComponent3D != null) MComponent3D.BackFaceCullingEnabled = !value;
                m_displayBackFace = value;
                NotifyPropertyChanged("DisplayBackFace");
            }
        }

        [Browsable(true), Category("Visual"), DisplayName("Layer")]
        public ILayer Layer
        {
            get
            {
                if (m_layerId == null || Sym3Project == null || Sym3Project.Layers == null) return null;
                return Sym3Project.Layers.GetById(m_layerId.Value) as ILayer;
            }
            set
            {
                m_layerId = value == null ? (Guid?)null : value.Id;
                if (MComponent3D != null) MComponent3D.Layer = value == null ? 0 : value.LayerId;
                NotifyPropertyChanged("Layer");
            }
        }

        [Browsable(false)]
        public Guid? LayerId
        {
            get { return m_layerId; }
            set
            {
                m_layerId = value;
                ILayer layer = Layer;
                if (MComponent3D != null) MComponent3D.Layer = layer == null ? 0 : layer.LayerId;
            }
        }

        /// <summary>
        /// The project colour whose index the component keeps in the given property; none for 0.
        /// </summary>
        protected IResourceColor GetColor(string unmanagedName)
        {
            if (MComponent3D == null || Sym3Project == null || Sym3Project.Colors == null) return null;
            int index = MComponent3D.GetPropertyInteger(unmanagedName);
            if (index <= 0) return null;
            return Sym3Project.Colors.Objects.OfType<IResourceColor>().FirstOrDefault(c => c.Index == index);
        }

        /// <summary>
        /// Writes the colour's index (0 for none) to the component; false when there is no component.
        /// </summary>
        protected bool SetColor(string unmanagedName, IResourceColor value)
        {
            if (MComponent3D == null) return false;
            MComponent3D.SetPropertyInteger(unmanagedName, value == null ? 0 : value.Index);
            return true;
        }

        /// <summary>
        /// Writes the colour's index to every element of the component's colour array.
        /// </summary>
        protected bool SetColorToArray(string unmanagedName, IResourceColor value)
        {
            if (MComponent3D == null) return false;
            ushort[] indices = MComponent3D.GetPropertyUShortArray(unmanagedName) ?? new ushort[0];
            if (indices.Length == 0) indices = new ushort[1];
            for (int i = 0; i < indices.Length; i++) indices[i] = (ushort)(value == null ? 0 : value.Index);
            MComponent3D.SetPropertyUShortArray(unmanagedName, indices);
            return true;
        }

        /// <summary>
        /// The colours the component keeps by index in an array property (one per part), in order.
        /// </summary>
        protected IEnumerable<IResourceColor> GetColorsFromArray(string unmanagedName)
        {
            if (MComponent3D == null || Sym3Project == null || Sym3Project.Colors == null) return Enumerable.Empty<IResourceColor>();
            ushort[] indices = MComponent3D.GetPropertyUShortArray(unmanagedName) ?? new ushort[0];
            List<IResourceColor> colors = Sym3Project.Colors.Objects.OfType<IResourceColor>().ToList();
            return indices.Select(i => i == 0 ? null : colors.FirstOrDefault(c => c.Index == i)).ToList();
        }

        /// <summary>
        /// The one colour every element of an array property has; none when they differ.
        /// </summary>
        protected IResourceColor GetColorFromArray(string unmanagedName)
        {
            List<IResourceColor> colors = GetColorsFromArray(unmanagedName).ToList();
            if (colors.Count == 0 || colors.Any(c => c != colors[0])) return null;
            return colors[0];
        }

        /// <summary>
        /// Paints one part of the component in the colour's primary colour.
        /// </summary>
        public void UpdatePartColor(string partName, IResourceColor color)
        {
            if (MComponent3D == null || color == null) return;
            MComponent3D.SetColor(partName, color.PrimaryColor);
        }

        /// <summary>
        /// The binding of a property and the item state (component property) of the visual
        /// property that shows it; false when either is missing.
        /// </summary>
        protected bool ResolveVisualBinding(string propertyName, string visualPropertyName, out IBoundProperty boundProperty, out string itemStateName)
        {
            boundProperty = GetBoundProperty(propertyName);
            PropertyInfo visual = GetType().GetProperty(visualPropertyName);
            VisualItemStateAttribute state = visual == null ? null : visual.GetCustomAttributes(typeof(VisualItemStateAttribute), true).OfType<VisualItemStateAttribute>().FirstOrDefault();
            itemStateName = state == null ? null : state.ItemStateName;
            return boundProperty != null && itemStateName != null;
        }

        public void SetPartColor(string partName, int red, int green, int blue, int alpha)
        {
            MComponent3D?.SetColor(partName, red, green, blue, alpha);
        }

        /// <summary>
        /// Applies the kept visibility and colour to a new component.
        /// </summary>
        public virtual void UpdatePartsVisibilityAndColor()
        {
            if (MComponent3D == null) return;
            if (m_color != null) SetColor("visualPartColourResourceId", m_color);
        }

        protected virtual void UpdateVisualColourProperty(string unmanagedName, IResourceColor value)
        {
            SetColor(unmanagedName, value);
        }

        protected virtual void UpdateVisualBoolProperty(string unmanagedName, bool value)
        {
            MComponent3D?.SetPropertyBoolean(unmanagedName, value);
        }

        /// <summary>
        /// The visual states of the properties marked [VisualItemState].
        /// </summary>
        public virtual void InitVisualItemStates()
        {
        }

        #endregion

        #region Labels

        public IAttachedLabel CreateAttachedLabel(string text)
        {
            if (MComponent3D == null) return null;
            AttachedLabel label = new AttachedLabel(this);
            label.Text = text;
            m_attachedLabels.Add(label);
            return label;
        }

        public void DeleteAttachedLabel(IAttachedLabel labelToRemove)
        {
            m_attachedLabels.Remove(labelToRemove);
        }

        [Browsable(false)]
        public List<IAttachedLabel> AttachedLabels => m_attachedLabels;

        #endregion

        #region Interfaces and actions

        public List<string> GetSupportedInterfaceNames()
        {
            return MComponent3D != null ? MComponent3D.GetSupportedInterfaceNames() : new List<string>();
        }

        public List<string> GetSupportedControllerNames()
        {
            return MComponent3D != null ? MComponent3D.GetSupportedControllerNames() : new List<string>();
        }

        public bool SupportsInterface(string interfaceName)
        {
            return GetSupportedInterfaceNames().Contains(interfaceName);
        }

        public event Component3DActionBeforeExecutionEventHandler OnBeforeActionExecution;
        public event Component3DActionAfterExecutionEventHandler OnAfterActionExecution;

        /// <summary>
        /// Tells the handlers an action of this equipment is about to run; false when one refuses it.
        /// </summary>
        protected bool ActionExecutionBefore(string methodName, string displayName)
        {
            if (OnBeforeActionExecution == null) return true;
            return OnBeforeActionExecution(this, null, displayName);
        }

        protected void ActionExecutionAfter(string methodName, string displayName)
        {
            OnAfterActionExecution?.Invoke(this, null, displayName);
        }

        #endregion

        #region Properties and markup

        public IWatchableProperty GetWatchableProperty(string typeName, string propertyName)
        {
            PropertyInfo property = GetType().GetProperty(propertyName);
            Sym3WatchableAttribute watchable = property == null ? null : property.GetCustomAttributes(typeof(Sym3WatchableAttribute), true).OfType<Sym3WatchableAttribute>().FirstOrDefault();
            if (watchable == null) return null;
            return Factory.CreateWatchableProperty(property, watchable.WatchableType);
        }

        /// <summary>
        /// Equipment that knows markup of its own returns its results; none here.
        /// </summary>
        public virtual IList<string> ReplaceEquipmentSpecificMarkup(string expression, string property)
        {
            return new List<string>();
        }

        /// <summary>
        /// Every browsable property, by display name, with its value.
        /// </summary>
        public List<KeyValuePair<string, object>> GetPropertyValues()
        {
            List<KeyValuePair<string, object>> result = new List<KeyValuePair<string, object>>();
            foreach (PropertyInfo property in GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!property.CanRead || property.GetIndexParameters().Length > 0) continue;
                BrowsableAttribute browsable = property.GetCustomAttributes(typeof(BrowsableAttribute), true).OfType<BrowsableAttribute>().FirstOrDefault();
                if (browsable == null || !browsable.Browsable) continue;
                DisplayNameAttribute display = property.GetCustomAttributes(typeof(DisplayNameAttribute), true).OfType<DisplayNameAttribute>().FirstOrDefault();
                object value;
                try
                {
                    value = property.GetValue(this, null);
                }
                catch (TargetInvocationException)
                {
                    continue;
                }
                result.Add(new KeyValuePair<string, object>(display != null ? display.DisplayName : property.Name, value));
            }
            return result;
        }

        #endregion

        #region User properties

        private readonly System.Collections.ObjectModel.ObservableCollection<IUserPropertyInstance> m_userPropertyInstances = new System.Collections.ObjectModel.ObservableCollection<IUserPropertyInstance>();
        private bool m_userPropertyUpdateSubscribed;

        /// <summary>
        /// The equipment's values of the project's user properties of its type.
        /// </summary>
        [Browsable(false)]
        public override System.Collections.ObjectModel.ObservableCollection<IUserPropertyInstance> UserPropertyInstances => m_userPropertyInstances;

        public UserPropertyInstance GetUserPropertyInstance(string name)
        {
            return m_userPropertyInstances.OfType<UserPropertyInstance>().FirstOrDefault(i => i.Name == name);
        }

        IUserPropertyInstance IBaseEquipment.GetUserPropertyInstance(string name)
        {
            return GetUserPropertyInstance(name);
        }

        /// <summary>
        /// The component's value of the user property; the kept one without a component.
        /// </summary>
        public override object GetUserPropertyValue(string name)
        {
            UserPropertyInstance instance = GetUserPropertyInstance(name);
            if (instance == null) return null;
            object value = MComponent3D != null ? MComponent3D.GetUserPropertyValue(name) : null;
            return value ?? instance.Value;
        }

        public override void SetUserPropertyValue(string name, object value)
        {
            UserPropertyInstance instance = GetUserPropertyInstance(name);
            if (instance == null) return;
            instance.Value = value;
            MComponent3D?.SetUserPropertyValue(name, value);
            NotifyPropertyChanged(name);
        }

        /// <summary>
        /// Gives the equipment a value (none yet) for a user property of its type; the change is
        /// told when raiseChange is set.
        /// </summary>
        public void AddUserPropertyInstance(IUserProperty userProperty, bool raiseChange)
        {
            if (userProperty == null) return;
            UserPropertyInstance instance = GetUserPropertyInstance(userProperty.Name);
            if (instance != null)
            {
                instance.UserProperty = userProperty;
                return;
            }
            m_userPropertyInstances.Add(new UserPropertyInstance(userProperty, null));
            if (raiseChange) NotifyPropertyChanged("UserPropertyInstances");
        }

        public void RemoveUserPropertyInstance(IUserProperty userProperty)
        {
            if (userProperty == null) return;
            UserPropertyInstance instance = GetUserPropertyInstance(userProperty.Name);
            if (instance == null) return;
            m_userPropertyInstances.Remove(instance);
            NotifyPropertyChanged("UserPropertyInstances");
        }

        /// <summary>
        /// Values for every user property of the project that belongs to the equipment's type.
        /// </summary>
        private void AddProjectUserProperties()
        {
            if (Sym3Project == null || Sym3Project.UserProperties == null) return;
            foreach (IUserProperty userProperty in Sym3Project.UserProperties.Objects.OfType<IUserProperty>())
            {
                if (userProperty.OwnerTypeName == TypeName || userProperty.OwnerTypeName == InheritedTypeName)
                {
                    AddUserPropertyInstance(userProperty, false);
                }
            }
        }

        /// <summary>
        /// Follows the component's changes of the user property values (while it is shown).
        /// </summary>
        public void SubscribeUserPropertyUpdate()
        {
            if (MComponent3D == null || m_userPropertyUpdateSubscribed) return;
            MComponent3D.OnPropertyChanged += Component_OnPropertyChanged;
            MComponent3D.SubscribePropertyChange();
            m_userPropertyUpdateSubscribed = true;
        }

        private void Component_OnPropertyChanged(string propertyName)
        {
            UserPropertyInstance instance = GetUserPropertyInstance(propertyName);
            if (instance == null || MComponent3D == null) return;
            instance.Value = MComponent3D.GetUserPropertyValue(propertyName);
            NotifyPropertyChanged(propertyName);
        }

        #endregion

        #region Live values

        public virtual void OnTagValueUpdate(int id, object value, ushort quality, int objectIndex)
        {
        }

        /// <summary>
        /// A live value of a bound property.
        /// </summary>
        public virtual void OnTagValueUpdate(int id, string propertyName, object value, ushort quality, int objectIndex)
        {
            UpdateBinding(propertyName, objectIndex, value, quality == 0 ? Quality.Good : Quality.Bad);
        }

        public virtual void OnSubscriptionComplete(int clientId, int serverId)
        {
        }

        public virtual void OnUnSubscriptionComplete(int clientId, int serverId)
        {
        }

        #endregion

        #region Undo

        /// <summary>
        /// The edit holding the property's value.
        /// </summary>
        public override IUndoableEdit MakeUndoableEdit(string propertyName, object propertyValue)
        {
            return new UndoableEdit { PropertyValue = propertyValue, EditType = UndoableEditType.Value };
        }

        #endregion

        #region XML

        /// <summary>
        /// The equipment's part of its Component3D element: its id, name and bindings, its
        /// Identifier, type, parent, links, and the component's properties (with the engine
        /// present). Each kind of equipment adds what it keeps of its own.
        /// </summary>
        public override string ToXmlString()
        {
            ToolXmlFormatterHelper formatter = new ToolXmlFormatterHelper();
            formatter.AddElement("Id", Id);
            formatter.AddElement("Name", Name);
            formatter.AddString(ToXmlString_BoundProperties());
            formatter.AddElement("Identifier", m_identifier);
            if (!string.IsNullOrEmpty(m_typeEquipmentName)) formatter.AddElement("TypeEquipment", m_typeEquipmentName);
            if (Parent != null) formatter.AddElement("ParentIdentifier", Parent.Identifier);
            if (m_templateId.HasValue) formatter.AddElement("TemplateId", m_templateId.Value);
            if (m_menuId.HasValue) formatter.AddElement("MenuId", m_menuId.Value);
            if (m_layerId.HasValue) formatter.AddElement("LayerId", m_layerId.Value);
            if (Color != null) formatter.AddElement("ColorId", Color.Id);
            if (LogicalProcessor != null) formatter.AddElement("LogicalProcessorId", LogicalProcessor.Identifier);
            if (SubSystem != null) formatter.AddElement("SubSystemId", SubSystem.Identifier);
            if (m_userPropertyInstances.Count > 0)
            {
                formatter.AddList("UserProperties", m_userPropertyInstances.Where(i => i.IsValid));
            }
            if (MComponent3D != null)
            {
                formatter.AddString(string.Concat(XElement.Parse(MComponent3D.ToXmlString()).Elements().Select(e => e.ToString(SaveOptions.DisableFormatting))));
            }
            return formatter.ToString();
        }

        public override void FromXmlString(string xmlText)
        {
            FromXmlString(new ToolXmlToObjectHelper(xmlText));
        }

        public override void FromXmlString(XElement rootElement)
        {
            FromXmlString(new ToolXmlToObjectHelper(rootElement));
        }

        /// <summary>
        /// Reads the identity first (it finds the component), then the id, name and bindings.
        /// </summary>
        public override void FromXmlString(IToolXmlToObjectHelper helper)
        {
            if (helper.Exists("Identifier"))
            {
                long identifier = helper.GetLong("Identifier");
                m_identifier = identifier;
            }
            if (helper.Exists("TypeEquipment"))
            {
                m_typeEquipmentName = helper.GetString("TypeEquipment");
                m_typeEquipment = null;
            }
            if (helper.Exists("ParentIdentifier")) m_parentIdentifier = helper.GetLong("ParentIdentifier");
            if (helper.Exists("TemplateId")) m_templateId = helper.GetGuid("TemplateId");
            if (helper.Exists("MenuId")) m_menuId = helper.GetGuid("MenuId");
            if (helper.Exists("LayerId")) m_layerId = helper.GetGuid("LayerId");
            if (helper.Exists("LogicalProcessorId")) m_logicalProcessorId = helper.GetUInteger("LogicalProcessorId");
            if (helper.Exists("SubSystemId")) m_subSystemId = helper.GetUInteger("SubSystemId");

            XElement userProperties = helper.GetXElement("UserProperties");
            if (userProperties != null)
            {
                foreach (XElement item in userProperties.Elements("Item"))
                {
                    UserPropertyInstance read = new UserPropertyInstance();
                    read.FromXmlString(item);
                    IUserProperty userProperty = Sym3Project == null || Sym3Project.UserProperties == null ? null
                        : Sym3Project.UserProperties.Objects.OfType<IUserProperty>().FirstOrDefault(p => p.Name == read.Name && (p.OwnerTypeName == TypeName || p.OwnerTypeName == InheritedTypeName));
                    UserPropertyInstance instance = GetUserPropertyInstance(read.Name);
                    if (instance == null)
                    {
                        instance = new UserPropertyInstance(userProperty, null);
                        m_userPropertyInstances.Add(instance);
                    }
                    else if (userProperty != null)
                    {
                        instance.UserProperty = userProperty;
                    }
                    instance.FromXmlString(item);
                    MComponent3D?.SetUserPropertyValue(instance.Name, instance.Value);
                }
            }

            // The values of the properties come back with the component (the engine reads them from
            // the same XML) and, without one, from what each kind of equipment writes of its own.
            FromXmlString_BoundProperties(helper);
            Guid? id = helper.GetGuid("Id");
            if (id.HasValue) m_id = id.Value;
            if (helper.Exists("Name")) m_name = helper.GetString("Name");

            if (helper.Exists("Name") && MComponent3D != null && MComponent3D.Name != m_name)
            {
                MComponent3D.Name = m_name;
            }
            if (helper.Exists("ColorId") && Sym3Project != null && Sym3Project.Colors != null)
            {
                Guid? colorId = helper.GetGuid("ColorId");
                if (colorId.HasValue) m_color = Sym3Project.Colors.GetById(colorId.Value) as IResourceColor;
            }
            if (MComponent3D != null)
            {
                if (m_logicalProcessorId != 0) MComponent3D.LogicalProcessorId = m_logicalProcessorId;
                if (m_subSystemId != 0) MComponent3D.SubSystemId = m_subSystemId;
            }
        }

        /// <summary>
        /// Once the project is read: the template's changes are followed again.
        /// </summary>
        public override void EndSerialization()
        {
            base.EndSerialization();
            ITemplate template = Template;
            if (template != null && !m_templateSubscribed)
            {
                template.TemplateChanged += Template_TemplateChanged;
                m_templateSubscribed = true;
            }
        }

        /// <summary>
        /// A custom equipment with a simulation script is made in the script's start as
        /// "var _(name) = new (type)("(name)", "(equipment)");": a new name makes it there under the new name.
        /// </summary>
        protected void RenameSimulationScript(string oldName, string newName)
        {
            ITypeMyEquipment type = TypeEquipment as ITypeMyEquipment;
            if (type == null || !type.HasSimulationScript || oldName == newName || Sym3Project == null || Sym3Project.SimulationScripts == null) return;
            string equipmentName = type is ITypeMyEquipmentFromType fromType && fromType.BasedOnEquipmentType != null ? fromType.BasedOnEquipmentType.ComponentDisplayName : type.Name;
            Sym3Project.SimulationScripts.DeleteFromOnSimulationStart(string.Format("    var _{0} = new {1}(\"{0}\", \"{2}\");\n", oldName, type.Name, equipmentName));
            Sym3Project.SimulationScripts.AddToOnSimulationStart(string.Format("    var _{0} = new {1}(\"{0}\", \"{2}\");\n", newName, type.Name, equipmentName));
        }

        /// <summary>
        /// The XML a copy of this equipment is pasted from.
        /// </summary>
        public virtual string GetCopyPasteXml()
        {
            return ToXmlString();
        }

        #endregion

        protected override void ReleaseManagedResources()
        {
            ITemplate template = m_templateSubscribed ? Template : null;
            if (template != null) template.TemplateChanged -= Template_TemplateChanged;
            m_templateSubscribed = false;
            UnsubscribeLiveValue();
            base.ReleaseManagedResources();
        }
    }
}
