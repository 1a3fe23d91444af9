/*
 * Presents the equipment attributes of the editor's current selection as WPF dependency properties
 * for binding: position and rotation with their offsets, layer, menu, template, mode, flags and
 * parent. Whenever the selection changes, OnSelectedObjectsChanged lets the base class react first
 * and then refreshes the properties listed in it, most through the base class's single-argument
 * SetValue overload. HasParent is the exception, since it is worked out here from the first
 * selected object alone. Most properties have a null default and report changes through
 * OnPropertyValueChanged, while the three plain bool properties have no callback.
 */
using System.Windows;

namespace FENRATRA.Talnedor.Operator.UI.WPF
{
    /// <summary>
    /// Each registration's name string is the path XAML bindings use; it must be unique for this
    /// owner type, since Register throws on a duplicate name.
    /// </summary>
    public class ViewModelEquipment : FENRATRA.Talnedor.UI.WPF.ViewModelBaseEntity
    {
        /// <summary>
        /// The editor is handed to the base class unchanged, and no state of this class is set up
        /// here.
        /// </summary>
        public ViewModelEquipment(ISym3BaseEditor editor) : base(editor) { }

        protected override void OnSelectedObjectsChanged()
        {
            // The base handler runs before any refresh below, so every refresh follows the base
            // class's own handling of the new selection.
            base.OnSelectedObjectsChanged();

            // Alias and Parent go through the single-argument overload, whose value is supplied by
            // the base class, whereas HasParent below gets an explicit value.
            SetValue(AliasProperty);
            SetValue(ParentProperty);

            // Only the first selected object decides HasParent: with A and B selected, where A has
            // a parent and B has none, HasParent becomes true. A null FirstObject, or one that is
            // not IBaseEquipment, gives false.
            IBaseEquipment item = this.FirstObject as IBaseEquipment;
            if (item != null && item.Parent != null)
            {
                SetValue(HasParentProperty, true);
            }
            else
            {
                SetValue(HasParentProperty, false);
            }

            SetValue(IsRenamableProperty);
            SetValue(IsMyEquipmentMasterProperty);

            // The six pose values and their six offsets are refreshed in the same way; each is
            // double?, so its null default stays distinct from 0.0.
            SetValue(XProperty);
            SetValue(YProperty);
            SetValue(ZProperty);
            SetValue(DirectionProperty);
            SetValue(TiltProperty);
            SetValue(RollProperty);
            SetValue(XOffsetProperty);
            SetValue(YOffsetProperty);
            SetValue(ZOffsetProperty);
            SetValue(DirectionOffsetProperty);
            SetValue(TiltOffsetProperty);
            SetValue(RollOffsetProperty);

            // A property registered below but not listed in this method is not refreshed by it.
            SetValue(SelectableProperty);
            SetValue(LayerProperty);
            SetValue(DisplayBackFaceProperty);
            SetValue(MenuProperty);
            SetValue(TemplateProperty);
            SetValue(OperationModeProperty);
        }

        /// <summary>
        /// A plain bool with default false and no change callback, so changing it never reaches
        /// OnPropertyValueChanged; IsMyEquipmentMaster and HasParent are registered the same way.
        /// </summary>
        public static readonly DependencyProperty IsRenamableProperty =
            DependencyProperty.Register(
                "IsRenamable",
                typeof(bool),
                typeof(ViewModelEquipment),
                new UIPropertyMetadata(false));

        public static readonly DependencyProperty IsMyEquipmentMasterProperty =
            DependencyProperty.Register(
                "IsMyEquipmentMaster",
                typeof(bool),
                typeof(ViewModelEquipment),
                new UIPropertyMetadata(false));

        /// <summary>
        /// Defaults to null and calls OnPropertyValueChanged only when the effective value actually
        /// changes, including changes made by the refresh above; setting the same value again does
        /// not call it.
        /// </summary>
        public static readonly DependencyProperty AliasProperty =
            DependencyProperty.Register(
                "Alias",
                typeof(string),
                typeof(ViewModelEquipment),
                new UIPropertyMetadata(
                    null,
                    new PropertyChangedCallback(OnPropertyValueChanged)));

        /// <summary>
        /// Typed as IBaseEquipment, so WPF rejects with an exception any SetValue call that passes
        /// another type.
        /// </summary>
        public static readonly DependencyProperty ParentProperty =
            DependencyProperty.Register(
                "Parent",
                typeof(IBaseEquipment),
                typeof(ViewModelEquipment),
                new UIPropertyMetadata(
                    null,
                    new PropertyChangedCallback(OnPropertyValueChanged)));

        /// <summary>
        /// Holds only what OnSelectedObjectsChanged computes from the first selected object.
        /// </summary>
        public static readonly DependencyProperty HasParentProperty =
            DependencyProperty.Register(
                "HasParent",
                typeof(bool),
                typeof(ViewModelEquipment),
                new UIPropertyMetadata(false));

        /// <summary>
        /// X, Y and Z share one pattern with the rotations and all six offsets: double?, null
        /// default and the change callback.
        /// </summary>
        public static readonly DependencyProperty XProperty =
            DependencyProperty.Register(
                "X",
                typeof(double?),
                typeof(ViewModelEquipment),
                new UIPropertyMetadata(
                    null,
                    new PropertyChangedCallback(OnPropertyValueChanged)));

        public static readonly DependencyProperty YProperty =
            DependencyProperty.Register(
                "Y",
                typeof(double?),
                typeof(ViewModelEquipment),
                new UIPropertyMetadata(
                    null,
                    new PropertyChangedCallback(OnPropertyValueChanged)));

        public static readonly DependencyProperty ZProperty =
            DependencyProperty.Register(
                "Z",
                typeof(double?),
                typeof(ViewModelEquipment),
                new UIPropertyMetadata(
                    null,
                    new PropertyChangedCallback(OnPropertyValueChanged)));

        public static readonly DependencyProperty DirectionProperty =
            DependencyProperty.Register(
                "Direction",
                typeof(double?),
                typeof(ViewModelEquipment),
                new UIPropertyMetadata(
                    null,
                    new PropertyChangedCallback(OnPropertyValueChanged)));

        public static readonly DependencyProperty TiltProperty =
            DependencyProperty.Register(
                "Tilt",
                typeof(double?),
                typeof(ViewModelEquipment),
                new UIPropertyMetadata(
                    null,
                    new PropertyChangedCallback(OnPropertyValueChanged)));

        public static readonly DependencyProperty RollProperty =
            DependencyProperty.Register(
                "Roll",
                typeof(double?),
                typeof(ViewModelEquipment),
                new UIPropertyMetadata(
                    null,
                    new PropertyChangedCallback(OnPropertyValueChanged)));

        public static readonly DependencyProperty XOffsetProperty =
            DependencyProperty.Register(
                "XOffset",
                typeof(double?),
                typeof(ViewModelEquipment),
                new UIPropertyMetadata(
                    null,
                    new PropertyChangedCallback(OnPropertyValueChanged)));

        public static readonly DependencyProperty YOffsetProperty =
            DependencyProperty.Register(
                "YOffset",
                typeof(double?),
                typeof(ViewModelEquipment),
                new UIPropertyMetadata(
                    null,
                    new PropertyChangedCallback(OnPropertyValueChanged)));

        public static readonly DependencyProperty ZOffsetProperty =
            DependencyProperty.Register(
                "ZOffset",
                typeof(double?),
                typeof(ViewModelEquipment),
                new UIPropertyMetadata(
                    null,
                    new PropertyChangedCallback(OnPropertyValueChanged)));

        public static readonly DependencyProperty DirectionOffsetProperty =
            DependencyProperty.Register(
                "DirectionOffset",
                typeof(double?),
                typeof(ViewModelEquipment),
                new UIPropertyMetadata(
                    null,
                    new PropertyChangedCallback(OnPropertyValueChanged)));

        public static readonly DependencyProperty TiltOffsetProperty =
            DependencyProperty.Register(
                "TiltOffset",
                typeof(double?),
                typeof(ViewModelEquipment),
                new UIPropertyMetadata(
                    null,
                    new PropertyChangedCallback(OnPropertyValueChanged)));

        public static readonly DependencyProperty RollOffsetProperty =
            DependencyProperty.Register(
                "RollOffset",
                typeof(double?),
                typeof(ViewModelEquipment),
                new UIPropertyMetadata(
                    null,
                    new PropertyChangedCallback(OnPropertyValueChanged)));

        /// <summary>
        /// Selectable and DisplayBackFace are bool? rather than bool, so unlike IsRenamable they
        /// can hold null, which is also their default.
        /// </summary>
        public static readonly DependencyProperty SelectableProperty =
            DependencyProperty.Register(
                "Selectable",
                typeof(bool?),
                typeof(ViewModelEquipment),
                new UIPropertyMetadata(
                    null,
                    new PropertyChangedCallback(OnPropertyValueChanged)));

        /// <summary>
        /// Layer, Menu and Template are interface-typed and accept any object that implements the
        /// registered interface.
        /// </summary>
        public static readonly DependencyProperty LayerProperty =
            DependencyProperty.Register(
                "Layer",
                typeof(ILayer),
                typeof(ViewModelEquipment),
                new UIPropertyMetadata(
                    null,
                    new PropertyChangedCallback(OnPropertyValueChanged)));

        public static readonly DependencyProperty DisplayBackFaceProperty =
            DependencyProperty.Register(
                "DisplayBackFace",
                typeof(bool?),
                typeof(ViewModelEquipment),
                new UIPropertyMetadata(
                    null,
                    new PropertyChangedCallback(OnPropertyValueChanged)));

        public static readonly DependencyProperty MenuProperty =
            DependencyProperty.Register(
                "Menu",
                typeof(IResourceMenu),
                typeof(ViewModelEquipment),
                new UIPropertyMetadata(
                    null,
                    new PropertyChangedCallback(OnPropertyValueChanged)));

        public static readonly DependencyProperty TemplateProperty =
            DependencyProperty.Register(
                "Template",
                typeof(ITemplate),
                typeof(ViewModelEquipment),
                new UIPropertyMetadata(
                    null,
                    new PropertyChangedCallback(OnPropertyValueChanged)));

        /// <summary>
        /// OperationMode is stored as a string, and its default is null, not an empty string.
        /// </summary>
        public static readonly DependencyProperty OperationModeProperty =
            DependencyProperty.Register(
                "OperationMode",
                typeof(string),
                typeof(ViewModelEquipment),
                new UIPropertyMetadata(
                    null,
                    new PropertyChangedCallback(OnPropertyValueChanged)));
    }
}
