using FENRATRA.Talnedor;
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Media.Media3D;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Contract for every equipment item: placement, look, hierarchy, live-value bindings and undo
    /// support.
    /// </summary>
    public interface IBaseEquipment : ISplitableBaseObject, IBindableObject, IServerLiveValueUpdate
    {
        /// <summary>The equipment's instance of the user property of that name, or null.</summary>
        IUserPropertyInstance GetUserPropertyInstance(string name);
        /// <summary>The value of the equipment's user property of that name, or null.</summary>
        object GetUserPropertyValue(string name);
        /// <summary>Sets the value of the equipment's user property of that name.</summary>
        void SetUserPropertyValue(string name, object value);
        /// <summary>The equipment's values of the project's user properties of its type.</summary>
        System.Collections.ObjectModel.ObservableCollection<IUserPropertyInstance> UserPropertyInstances { get; }
        // Used internally on Editor and Operator
        IMComponent3D ManagedComponent3D { get; }

        /// <summary>
        /// Read-only; equipment cannot be renamed to another module through this interface.
        /// </summary>
        string ModuleName { get; }

        /// <summary>
        /// Numeric identifier of the equipment, separate from its name.
        /// </summary>
        long Identifier { get; }
        /// <summary>
        /// False for equipment that has nothing to draw in the 3D scene.
        /// </summary>
        bool HasVisual { get; }

        ITypeEquipment TypeEquipment { get; }

        // point out whether this ideqipmnet is child of pre-defined machine
        // Property "IsMyEquipmentChild = True" will lock all changes on sub-equipment
        // the value "True/False" is stored in database (BaseEquipment! table)
        bool IsMyEquipmentChild { get; }

        // point out whether this ideqipmnet is defined in my machine
        bool IsMyEquipment { get; }

        // point out whether this equipment can have child equipments
        // define the limitation to user to create child equipment from IBaseEquipent.Children
        bool IsMyEquipmentMaster { get; }

        /// <summary>
        /// this SubTypeName put in addition for handling the SymbolTypeName
        /// Pls note: SubTypeName!=TypeEquipment.Name
        /// </summary>
        string SubTypeName { get; }

        // A name that can be used to sort equipment in GUI
        string FullDisplayTypeName { get; }

        // A name that identifies the mother of the Mother in the Mother hierachy
        IBaseEquipment TopParent { get; }

        // A name that identifies the Mother in the Mother hierachy
        string InheritedTypeName { get; }

        // for showing the tag only in case of user defined equipments in Inspector
        bool IsUserDefined { get; }

        /// <summary>
        /// Alternative name for the equipment, separate from its name.
        /// </summary>
        string Alias { get; set; }

        /// <summary>
        /// The parent Equipment
        /// </summary>
        IBaseEquipment Parent { get; set; }

        /// <summary>
        /// The Template the Equipment is created from
        /// </summary>
        ITemplate Template { get; set; }

        /// <summary>
        /// A menu the Equipment may display to an operator during runtime

        /// </summary>
        IResourceMenu Menu { get; set; }

        /// <summary>
        /// The PLC the Equipment is attached to.
        /// </summary>
        ILogicalProcessor LogicalProcessor { get; set; }

        /// <summary>
        /// X coordinate of the Equipment
        /// </summary>
        double X { get; set; }

        /// <summary>
        /// Y coordinate of the Equipment
        /// </summary>
        double Y { get; set; }

        /// <summary>
        /// Z coordinate of the Equipment
        /// </summary>
        double Z { get; set; }

        /// <summary>
        /// Rotation on the Z-Axis of the Equipment
        /// </summary>
        double Direction { get; set; }

        /// <summary>
        /// Rotation on the Y-Axis of the Equipment
        /// </summary>
        double Tilt { get; set; }

        /// <summary>
        /// Rotation on the X-Axis of the Equipment
        /// </summary>
        double Roll { get; set; }
        /// <summary>
        /// Colour resource for the whole equipment; SetPartColor changes single parts only.
        /// </summary>
        IResourceColor Color { get; set; }
        bool Visible { get; set; }
        bool Selectable { get; set; }
        ILayer Layer { get; set; }
        /// <summary>
        /// Nullable; null means no layer is assigned.
        /// </summary>
        Guid? LayerId { get; set; }
        bool DisplayBackFace { get; set; }
        /// <summary>
        /// Scale factors on each axis.
        /// </summary>
        double XScale { get; set; }
        double YScale { get; set; }
        double ZScale { get; set; }

        /// <summary>
        /// Offsets are kept apart from X, Y, Z and the rotations, so the base placement is not
        /// changed by them.
        /// </summary>
        double XOffset { get; set; }
        double YOffset { get; set; }
        double ZOffset { get; set; }
        double DirectionOffset { get; set; }
        double TiltOffset { get; set; }
        double RollOffset { get; set; }

        string BillboardText { get; set; }
        string OperationMode { get; set; }
        /// <summary>
        /// Read-only form of OperationMode as an unsigned number.
        /// </summary>
        UInt32 OperationModeAsUInt { get; }

        //Interface related methods
        List<string> GetSupportedInterfaceNames();
        /// <summary>
        /// Names of the controllers this equipment supports.
        /// </summary>
        List<string> GetSupportedControllerNames();
        /// <summary>
        /// Checks a single interface name against the supported interface names.
        /// </summary>
        bool SupportsInterface(string interfaceName);

        /// <summary>
        /// Reapplies the visibility and colour of each part after properties change.
        /// </summary>
        void UpdatePartsVisibilityAndColor();
        /// <summary>
        /// Refreshes the parent link; see SetEnableChildParentUpdate.
        /// </summary>
        void UpdateParent();
        /// <summary>
        /// Colour channels are passed as int; the valid range is up to the implementation.
        /// </summary>
        void SetPartColor(string partName, int red, int green, int blue, int alpha);

        /// <summary>
        /// A handler that returns false can cancel the action.
        /// </summary>
        event Component3DActionBeforeExecutionEventHandler OnBeforeActionExecution;
        event Component3DActionAfterExecutionEventHandler OnAfterActionExecution;
        /// <summary>
        /// Looks up a property by type and property name so that its value can be watched.
        /// </summary>
        IWatchableProperty GetWatchableProperty(string typeName, string propertyName);

        /// <summary>
        /// Creates a 3DLabel and add it to the label collection of Equipment
        /// </summary>
        IAttachedLabel CreateAttachedLabel(string text);
        /// <summary>
        /// Removes a label that was made by CreateAttachedLabel.
        /// </summary>
        void DeleteAttachedLabel(IAttachedLabel labelToRemove);
        List<IAttachedLabel> AttachedLabels { get; }

        /// <summary>
        /// Resolves equipment-specific markup in an expression for the given property; the result
        /// can hold more than one string.
        /// </summary>
        IList<string> ReplaceEquipmentSpecificMarkup(string expression, string property);
        /// <summary>
        /// Every property as a name and value pair, for example for display or export.
        /// </summary>
        List<KeyValuePair<string,object>> GetPropertyValues();

        /// <summary>
        /// Return the children of the Equipment
        /// </summary>
        List<IBaseEquipment> Children { get; }

        /// <summary>
        /// Add a child to an Equipment
        /// </summary>
        void AddChild(IBaseEquipment childEquipment);

        /// <summary>
        /// Compares the equipment with the XML text.
        /// </summary>
        void CompareFromXmlString(string xmlText);
        /// <summary>
        /// Same comparison, but reads through the XML helper.
        /// </summary>
        void CompareFromXmlString(IToolXmlToObjectHelper helper); // Using new Helper

        /// <summary>
        /// Turns automatic child and parent updates off or on, for example during bulk changes.
        /// </summary>
        void SetEnableChildParentUpdate(bool enabled);

        // undo/redo operations
        void ApplyUndoableChange(IUndoableChange undoableChange, string propertyName, UndoEditMode undo);
        /// <summary>
        /// Wraps a property change so that it can be undone.
        /// </summary>
        IUndoableEdit MakeUndoableEdit(string propertyName, object propertyValue);

        /// <summary>
        /// Appends the children to the builder; copiedObjects collects what has been copied, so
        /// nothing is copied twice.
        /// </summary>
        void CopyChildren( ref StringBuilder builder, List<IBaseObject> copiedObjects);
    }
}

/// <summary>
/// Handler that runs before an equipment action; returning false cancels the action.
/// </summary>
public delegate bool Component3DActionBeforeExecutionEventHandler(IBaseEquipment sender, IAction action, object e);
public delegate void Component3DActionAfterExecutionEventHandler(IBaseEquipment sender, IAction action, object e);
