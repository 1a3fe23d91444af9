using System.Collections.Generic;
using System.Xml.Linq;
using FENRATRA.Attributes;
using FENRATRA.Talnedor.Attributes;

namespace FENRATRA.Talnedor.Equipment
{
    /// <summary>
    /// A do-nothing equipment named "(None)", hidden from the explorer. Members return fixed
    /// values, null or nothing, and setters only store a value, so callers must cope with null
    /// lists and a zero identifier.
    /// </summary>
    [Sym3Explorable(false)]
    public class NullEquipment : Sym3BaseObject, IBaseEquipment
    {
        #region Constructors

        public NullEquipment(IBaseProject project) : base(project)
        {
            // The name is set directly on the field, so it shows as "(None)" wherever equipment is
            // listed by name.
            m_name = "(None)";
        }

        #endregion Constructors

        #region Public

        /// <summary>
        /// To indicate if this is a user defined plant equipment.
        /// </summary>
        public bool IsUserDefined => false;

        public bool IsChild { get; set; }

        /// <summary>
        /// Every Plant equipment in TALNEDOR is connected to a TypeEquipment except user define plant equipment.
        /// But when TALNEDOR imports the plant equipment from a SYM2 project, it is possible the plant equipment
        /// is not connected to any TypeEquipment.
        /// </summary>
        public ITypeEquipment TypeEquipment => null;

        /// <summary>
        /// The managed component3d object that corresponds to this Equipment.
        /// </summary>
        public IMComponent3D ManagedComponent3D => null;

        /// <summary>
        /// Module name is used in the Wizard and Plug-ins Manager.
        /// </summary>
        public string ModuleName => null;

        /// <summary>
        /// The Component's identifier.
        /// </summary>
        public long Identifier => 0;

        /// <summary>
        /// Whether or not this equipment has a 3d visual component
        /// </summary>
        public bool HasVisual => false;

        /// <summary>
        /// A second unique identifier that may be assigned to an equipment for external interfacing purposes
        /// </summary>
        public string Alias { get; set; }

        /// <summary>
        /// Parent equipment
        /// </summary>
        public IBaseEquipment Parent { get; set; }

        /// <summary>
        /// Graphics templates can be applied to override renderer components
        /// </summary>
        public ITemplate Template { get; set; }

        /// <summary>
        /// Represents the equipment specific context menu. Do not confuse with Master Menu!
        /// </summary>
        public IResourceMenu Menu { get; set; }

        /// <summary>
        /// X coordinate of the equipment.
        /// </summary>
        public double X { get; set; }

        /// <summary>
        /// Y coordinate of the equipment.
        /// </summary>
        public double Y { get; set; }

        /// <summary>
        /// Z coordinate of the equipment.
        /// </summary>
        public double Z { get; set; }

        /// <summary>
        /// The X axis rotation.
        /// </summary>
        public double Direction { get; set; }

        /// <summary>
        /// The Y axis rotation.
        /// </summary>
        public double Tilt { get; set; }

        /// <summary>
        /// The Z axis rotation.
        /// </summary>
        public double Roll { get; set; }

        /// <summary>
        /// On the edit screen, '0' equipment is not selectable while '1' is selectable (can be selected).
        /// </summary>
        public bool Selectable { get; set; }

        /// <summary>
        /// The layer object that the equipment belongs to.
        /// </summary>
        public ILayer Layer { get; set; }

        /// <summary>
        /// Layer Object Id the equipment belongs to.
        /// </summary>
        public System.Guid? LayerId { get; set; }

        /// <summary>
        /// Whether or not this equipment displays its back face
        /// </summary>
        public bool DisplayBackFace { get; set; }

        /// <summary>
        /// X scale of the equipment.
        /// </summary>
        public double XScale { get; set; }

        /// <summary>
        /// Y scale of the equipment.
        /// </summary>
        public double YScale { get; set; }

        /// <summary>
        /// Z scale of the equipment.
        /// </summary>
        public double ZScale { get; set; }

        /// <summary>
        /// X Offset of the equipment relative to its parent or world
        /// </summary>
        public double XOffset { get; set; }

        /// <summary>
        /// Y Offset of the equipment relative to its parent or world
        /// </summary>
        public double YOffset { get; set; }

        /// <summary>
        /// Z offset of the equipment relative to its parent or world
        /// </summary>
        public double ZOffset { get; set; }

        /// <summary>
        /// Direction offset of the equipment relative to its parent or world
        /// </summary>
        public double DirectionOffset { get; set; }

        /// <summary>
        /// Tilt offset of the equipment relative to its parent or world
        /// </summary>
        public double TiltOffset { get; set; }

        /// <summary>
        /// Roll offset of the equipment relative to its parent or world
        /// </summary>
        public double RollOffset { get; set; }

        /// <summary>
        /// The current operation mode being used.
        /// </summary>
        public string OperationMode { get; set; }

        /// <summary>
        /// The text displayed by the equipment
        /// </summary>
        public string BillboardText { get; set; }

        /// <summary>
        /// Whether or not the equipment is visible on the graphics screen
        /// </summary>
        public bool Visible { get; set; }

        /// <summary>
        /// The current color of the equipment
        /// </summary>
        public IResourceColor Color { get; set; }

        /// <summary>
        /// This is never assigned here, so it always stays 0.
        /// </summary>
        public uint OperationModeAsUInt { get; private set; }

        /// <summary>
        /// Get Supported Interface Names
        /// </summary>
        /// <returns>InterfaceName List</returns>
        public List<string> GetSupportedInterfaceNames()
        {
            // This returns null rather than an empty list, so callers must check for null before
            // iterating.
            return null;
        }

        /// <summary>
        /// Get Supported Controller Names
        /// </summary>
        /// <returns>ControllerName List</returns>
        public List<string> GetSupportedControllerNames()
        {
            // This also returns null, not an empty list.
            return null;
        }

        /// <summary>
        /// Show or Hide parts based on their current attribute.
        /// </summary>
        public void UpdatePartsVisibilityAndColor()
        {
            
        }

        /// <summary>
        /// Update linked equipment list as well as parent
        /// </summary>
        public void UpdateParent()
        {
            
        }

        /// <summary>
        /// Assign specific color for part.
        /// </summary>
        /// <param name="partName">Component's Part Name</param>
        /// <param name="red">Specified RED parameter</param>
        /// <param name="green">Speified GREEN parameter</param>
        /// <param name="blue">Specified BLUE parameter</param>
        /// <param name="alpha">Specified ALPHA parameter</param>
        public void SetPartColor(string partName, int red, int green, int blue, int alpha)
        {
            
        }
        
        /// <summary>
        /// Handlers are dropped on add, so this event never fires and removing a handler has no
        /// effect.
        /// </summary>
        public event Component3DActionBeforeExecutionEventHandler OnBeforeActionExecution
        {
            add { }
            remove { }
        }

        /// <summary>
        /// Handlers are ignored here as well, so this event never fires.
        /// </summary>
        public event Component3DActionAfterExecutionEventHandler OnAfterActionExecution
        {
            add { }
            remove { }
        }

        /// <summary>
        /// Returns a watchable property for the specified object type and property
        /// </summary>
        /// <param name="typeName">Object type to search within</param>
        /// <param name="propertyName">Property name to search for</param>
        /// <remarks>typeName can be a Type or Object name and propertyName can be an Event or Property name</remarks>
        /// <returns>IWatchableProperty</returns>
        public IWatchableProperty GetWatchableProperty(string typeName, string propertyName)
        {
            // No watchable properties exist on this object, so this always returns null.
            return null;
        }

        public IAttachedLabel CreateAttachedLabel(string text)
        {
            // No label is created; callers always get null back.
            return null;
        }

        /// <summary>
        /// Replaces any markup that belongs to the equipment, if possible. 
        /// The class or interface <b>must</b> have the <b>Templatable</b> attribute to add markup, 
        /// otherwise this function may not resolve them or it may crash.
        /// </summary>
        /// <param name="expression">Expression containing the markup</param>
        /// <param name="property">The full name of the property that is using the markup</param>
        /// <returns>A list containing a resolved and unresolved expression in this order</returns>
        /// <remarks>If the list is empty run the function implemented inside the base class.</remarks>
        public System.Collections.Generic.IList<string> ReplaceEquipmentSpecificMarkup(string expression, string property)
        {
            // An empty list tells the caller to fall back to the base-class markup handling, as
            // the remarks above state.
            return new List<string>();
        }

        /// <summary>
        /// List of IBaseEquipment that are children of this object, if any
        /// </summary>
        public List<IBaseEquipment> Children => null;

        /// <summary>
        /// Children are never stored, so Children stays null even after this call.
        /// </summary>
        public void AddChild(IBaseEquipment childEquipment)
        {
        }

        public void DeleteAttachedLabel(IAttachedLabel labelToRemove)
        {
        }

        /// <summary>
        /// This is always null, never an empty list.
        /// </summary>
        public List<IAttachedLabel> AttachedLabels => null;

        public IUserPropertyInstance GetUserPropertyInstance(string name) => null;

        public override object GetUserPropertyValue(string name) => null;

        public override void SetUserPropertyValue(string name, object value)
        {
        }

        public override System.Collections.ObjectModel.ObservableCollection<IUserPropertyInstance> UserPropertyInstances { get; } = new System.Collections.ObjectModel.ObservableCollection<IUserPropertyInstance>();

        public override object Image16 => Properties.Resources.None_16;

        public override object Image32 => Properties.Resources.None_32; 

        /// <summary>
        /// called when the link gets updated
        /// </summary>
        /// <param name="id"></param>
        /// <param name="propertyName"></param>
        /// <param name="value"></param>
        /// <param name="quality"></param>
        /// <param name="objectIndex"></param>
        public void OnTagValueUpdate(int id, string propertyName, object value, ushort quality, int objectIndex)
        {
        }

        /// <summary>
        /// called when the link gets updated
        /// </summary>
        /// <param name="id"></param>
        /// <param name="value"></param>
        /// <param name="quality"></param>
        /// <param name="objectIndex"></param>
        public void OnTagValueUpdate(int id, object value, ushort quality, int objectIndex)
        {
        }

        /// <summary>
        /// Subscription callbacks are accepted and ignored, because this object holds no live data.
        /// </summary>
        public void OnSubscriptionComplete(int clientId, int serverId)
        {
            
        }

        /// <summary>
        /// Unsubscription callbacks are ignored for the same reason.
        /// </summary>
        public void OnUnSubscriptionComplete(int clientId, int serverId)
        {
            
        }

        /// <summary>
        /// The object is never part of a MyEquipment hierarchy, so all three flags are always
        /// false.
        /// </summary>
        public bool IsMyEquipmentChild { get => false; }
        public bool IsMyEquipmentMaster { get => false; }

        public bool IsMyEquipment => false;

        /// <summary>
        /// By default it is Data Element which is plantEquipmentType. With this property two data elements can have the seem value.        
        /// </summary>
        public string SubTypeName { get => null; }

        /// <summary>
        /// Returns metadata values and metafields only supported by the equipment Type Data Element. Read-Only.
        /// </summary>
        public List<KeyValuePair<string, object>> GetPropertyValues()
        {
            // This returns null, not an empty list.
            return null;
        }

        /// <summary>
        /// Top most parent
        /// </summary>
        public IBaseEquipment TopParent => null;

        /// <summary>
        /// Data element supports multiple inheritance that is also supported in UI. If name is "" it is base Data Element
        /// </summary>
        public string InheritedTypeName => null;

        /// <summary>
        /// Can be used in Project Explorer to show unsupported equipment. Use in conjunction with FullDisplayTypeName. For example when type is CESEquipment shows it is unsupported.
        /// </summary>
        public bool SupportsInterface(string interfaceName)
        {
            // This returns true for any interface name, including null or empty, so an interface
            // check always passes for this object.
            return true;
        }

        /// <summary>
        /// Logical Container to hold this Object.
        /// </summary>
        public ILogicalProcessor LogicalProcessor { get => null; set { } }

        /// <summary>
        /// Sub system object that this object references 
        /// </summary>
        public ISubSystem SubSystem { get => null; set { } }

        /// <summary>
        /// A view only full name to display in syms. this supports only type like plant, not the SubTypeName. do not store this in files.
        /// </summary>
        public string FullDisplayTypeName { get => null;  }

        /// <summary>
        /// There are no children, so nothing is appended to the builder; the method is virtual so a
        /// derived class can override it.
        /// </summary>
        public virtual void CopyChildren(ref System.Text.StringBuilder builder, List<IBaseObject> copiedObjects)
        {            
        }

        /// <summary>
        /// Used by Overridable equipment
        /// </summary>
        /// <param name="xmlText"></param>
        public void CompareFromXmlString(string xmlText)
        {
        }

        /// <summary>
        /// Used by Overridable equipment
        /// </summary>
        /// <param name="helper"></param>
        public void CompareFromXmlString(IToolXmlToObjectHelper helper)
        {
        }

        /// <summary>
        /// Used by Type Equipment
        /// </summary>
        public void SetEnableChildParentUpdate(bool enabled)
        {
            
        }

        #endregion Public
    }
}
