using FENRATRA;
using FENRATRA.Talnedor.UI.WPF.Shared;
using System.Windows;

namespace FENRATRA.Talnedor.UI.WPF.Equipment
{
    /// <summary>
    /// Viewmodel for Inspect Equipment.
    /// Exposes the properties of the selected equipment as dependency properties.
    /// </summary>
    public class ViewModelEquipment : ViewModelBaseEntity
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ViewModelEquipment"/> class.
        /// </summary>
        /// <param name="editor">The object data context.</param>
        public ViewModelEquipment(ISym3BaseEditor editor)
            : base(editor)
        {
        }

        /// <summary>
        /// Updates the view model properties with the current value of IBaseEquipment objects to edit.
        /// </summary>
        protected override void OnSelectedObjectsChanged()
        {
            // The base refresh runs first, presumably because the FirstObject read below relies on
            // the selection it sets up.
            base.OnSelectedObjectsChanged();

            // Each single-argument SetValue call refreshes one property from the current
            // selection; a property left off this list keeps its old value when the selection
            // changes.
            this.SetValue(AliasProperty);
            this.SetValue(ParentProperty);

            // HasParent is computed here from the first selected object alone rather than through
            // the shared helper, so with several objects selected it reflects only the first.
            IBaseEquipment myBaseEquipment = this.FirstObject as IBaseEquipment;
            // Both a non-equipment selection and an equipment with no parent give false.
            if (myBaseEquipment != null && myBaseEquipment.Parent != null)
                this.SetValue(HasParentProperty, true);
            else
                this.SetValue(HasParentProperty, false);

            // IsRenamable and IsMyEquipmentMaster are refreshed here but registered without the
            // change callback, so edits to them in the view do not reach the equipment.
            this.SetValue(IsRenamableProperty);
            this.SetValue(IsMyEquipmentMasterProperty);
            // Position, orientation and offsets are refreshed as nullable doubles; null presumably
            // shows that the selected objects hold different values.
            this.SetValue(XProperty);
            this.SetValue(YProperty);
            this.SetValue(ZProperty);
            this.SetValue(DirectionProperty);
            this.SetValue(TiltProperty);
            this.SetValue(RollProperty);
            this.SetValue(XOffsetProperty);
            this.SetValue(YOffsetProperty);
            this.SetValue(ZOffsetProperty);
            this.SetValue(DirectionOffsetProperty);
            this.SetValue(TiltOffsetProperty);
            this.SetValue(RollOffsetProperty);
            this.SetValue(SelectableProperty);
            this.SetValue(LayerProperty);
            this.SetValue(DisplayBackFaceProperty);
            this.SetValue(MenuProperty);
            this.SetValue(TemplateProperty);
            this.SetValue(IdentifierProperty);
            this.SetValue(LogicalProcessorProperty);
            this.SetValue(SubSystemProperty);
            this.SetValue(OperationModeProperty);
            // IsMyEquipmentChild and TypeEquipment are refreshed after the geometry properties;
            // TypeEquipment is the only one of the pair with a change callback.
            this.SetValue(IsMyEquipmentChildProperty);
            this.SetValue(TypeEquipmentProperty);
            // The two type-name strings are refreshed last and are registered with the same change
            // callback as the editable properties.
            this.SetValue(InheritedTypeNameProperty);
            this.SetValue(FullDisplayTypeNameProperty);
        }

        /// <summary>
        /// Identifies the IsRenamable dependency property.
        /// </summary>
        public static readonly DependencyProperty IsRenamableProperty =
               DependencyProperty.Register("IsRenamable",
               typeof(bool?),
               typeof(ViewModelEquipment), new UIPropertyMetadata(false));
        /// <summary>
        /// Identifies the IsMyEquipmentMaster dependency property.
        /// </summary>
        public static readonly DependencyProperty IsMyEquipmentMasterProperty =
               DependencyProperty.Register("IsMyEquipmentMaster",
               typeof(bool?),
               typeof(ViewModelEquipment), new UIPropertyMetadata(false));
        /// <summary>
        /// Identifies the IsMyEquipmentChildProperty dependency property.
        /// </summary>
        public static readonly DependencyProperty IsMyEquipmentChildProperty =
               DependencyProperty.Register("IsMyEquipmentChild",
               typeof(bool?),
               typeof(ViewModelEquipment), new UIPropertyMetadata(false));
        /// <summary>
        /// Identifies the TypeEquipment dependency property.
        /// </summary>
        public static readonly DependencyProperty TypeEquipmentProperty =
               DependencyProperty.Register("TypeEquipment",
                   typeof(ITypeEquipment),
                   typeof(ViewModelEquipment), new UIPropertyMetadata(null, OnPropertyValueChanged));
        ///////////////
        ///Part Title
        ///////////////
        /// <summary>
        /// Identifies the Alias dependency property.
        /// </summary>
        public static readonly DependencyProperty AliasProperty =
               DependencyProperty.Register("Alias",
                   typeof(string),
                   typeof(ViewModelEquipment), new UIPropertyMetadata(null, OnPropertyValueChanged));
        /// <summary>
        /// Identifies the Parent dependency property.
        /// </summary>
        public static readonly DependencyProperty ParentProperty =
               DependencyProperty.Register("Parent",
                   typeof(IBaseEquipment),
                   typeof(ViewModelEquipment), new UIPropertyMetadata(null, OnPropertyValueChanged));
        /// <summary>
        /// Identifies the HasParent dependency property.
        /// </summary>
        public static readonly DependencyProperty HasParentProperty =
                DependencyProperty.Register("HasParent",
                    typeof(bool),
                    typeof(ViewModelEquipment), new UIPropertyMetadata(false));
        ///////////////
        ///Part Geometry
        ///////////////
        /// <summary>
        /// Identifies the X dependency property.
        /// </summary>
        public static readonly DependencyProperty XProperty =
               DependencyProperty.Register("X",
                   typeof(double?),
                   typeof(ViewModelEquipment), new UIPropertyMetadata(null, OnPropertyValueChanged));
        /// <summary>
        /// Identifies the Y dependency property.
        /// </summary>
        public static readonly DependencyProperty YProperty =
               DependencyProperty.Register("Y",
                   typeof(double?),
                   typeof(ViewModelEquipment), new UIPropertyMetadata(null, OnPropertyValueChanged));
        /// <summary>
        /// Identifies the Z dependency property.
        /// </summary>
        public static readonly DependencyProperty ZProperty =
               DependencyProperty.Register("Z",
                   typeof(double?),
                   typeof(ViewModelEquipment), new UIPropertyMetadata(null, OnPropertyValueChanged));
        /// <summary>
        /// Identifies the Direction dependency property.
        /// </summary>
        public static readonly DependencyProperty DirectionProperty =
               DependencyProperty.Register("Direction",
                   typeof(double?),
                   typeof(ViewModelEquipment), new UIPropertyMetadata(null, OnPropertyValueChanged));
        /// <summary>
        /// Identifies the Tilt dependency property.
        /// </summary>
        public static readonly DependencyProperty TiltProperty =
               DependencyProperty.Register("Tilt",
                   typeof(double?),
                   typeof(ViewModelEquipment), new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Identifies the Roll dependency property.
        /// </summary>
        public static readonly DependencyProperty RollProperty =
               DependencyProperty.Register("Roll",
                   typeof(double?),
                   typeof(ViewModelEquipment), new UIPropertyMetadata(null, OnPropertyValueChanged));
        /// <summary>
        /// Identifies the XOffset dependency property.
        /// </summary>
        public static readonly DependencyProperty XOffsetProperty =
               DependencyProperty.Register("XOffset", typeof(double?), typeof(ViewModelEquipment), new UIPropertyMetadata(null, OnPropertyValueChanged));
        /// <summary>
        /// Identifies the YOffset dependency property.
        /// </summary>
        public static readonly DependencyProperty YOffsetProperty =
               DependencyProperty.Register("YOffset", typeof(double?), typeof(ViewModelEquipment), new UIPropertyMetadata(null, OnPropertyValueChanged));
        /// <summary>
        /// Identifies the ZOffset dependency property.
        /// </summary>
        public static readonly DependencyProperty ZOffsetProperty =
               DependencyProperty.Register("ZOffset", typeof(double?), typeof(ViewModelEquipment), new UIPropertyMetadata(null, OnPropertyValueChanged));
        /// <summary>
        /// Identifies the DirectionOffset dependency property.
        /// </summary>
        public static readonly DependencyProperty DirectionOffsetProperty =
               DependencyProperty.Register("DirectionOffset", typeof(double?), typeof(ViewModelEquipment), new UIPropertyMetadata(null, OnPropertyValueChanged));
        /// <summary>
        /// Identifies the TiltOffset dependency property.
        /// </summary>
        public static readonly DependencyProperty TiltOffsetProperty =
               DependencyProperty.Register("TiltOffset", typeof(double?), typeof(ViewModelEquipment), new UIPropertyMetadata(null, OnPropertyValueChanged));
        /// <summary>
        /// Identifies the RollOffset dependency property.
        /// </summary>
        public static readonly DependencyProperty RollOffsetProperty =
               DependencyProperty.Register("RollOffset", typeof(double?), typeof(ViewModelEquipment), new UIPropertyMetadata(null, OnPropertyValueChanged));
        /// <summary>
        /// Identifies the Selectable dependency property.
        /// </summary>
        public static readonly DependencyProperty SelectableProperty =
               DependencyProperty.Register("Selectable",
                   typeof(bool?),
                   typeof(ViewModelEquipment), new UIPropertyMetadata(null, OnPropertyValueChanged));
        /// <summary>
        /// Identifies the Layer dependency property.
        /// </summary>
        public static readonly DependencyProperty LayerProperty =
               DependencyProperty.Register("Layer",
                   typeof(ILayer),
                   typeof(ViewModelEquipment), new UIPropertyMetadata(null, OnPropertyValueChanged));
        /// <summary>
        /// Identifies the DisplayBackFace dependency property.
        /// </summary>
        public static readonly DependencyProperty DisplayBackFaceProperty =
               DependencyProperty.Register("DisplayBackFace",
                   typeof(bool?),
                   typeof(ViewModelEquipment), new UIPropertyMetadata(null, OnPropertyValueChanged));
        /// <summary>
        /// Identifies the Menu dependency property.
        /// </summary>
        public static readonly DependencyProperty MenuProperty =
               DependencyProperty.Register("Menu",
                   typeof(IResourceMenu),
                   typeof(ViewModelEquipment), new UIPropertyMetadata(null, OnPropertyValueChanged));
        ///////////////
        ///Part Visual
        ///////////////
        /// <summary>
        /// Identifies the Template dependency property.
        /// </summary>
        public static readonly DependencyProperty TemplateProperty =
               DependencyProperty.Register("Template",
                   typeof(ITemplate),
                   typeof(ViewModelEquipment), new UIPropertyMetadata(null, OnPropertyValueChanged));
        ///////////////
        /// Part Multi-host Processor
        ///////////////
        /// <summary>
        /// Identifies the LogicalProcessor dependency property.
        /// </summary>
        public static readonly DependencyProperty LogicalProcessorProperty =
               DependencyProperty.Register("LogicalProcessor",
                   typeof(ILogicalProcessor),
                   typeof(ViewModelEquipment), new UIPropertyMetadata(null, OnPropertyValueChanged));
        ///////////////
        /// Part SubSystem
        ///////////////
        /// <summary>
        /// Identifies the SubSystem dependency property.
        /// </summary>
        public static readonly DependencyProperty SubSystemProperty =
               DependencyProperty.Register("SubSystem",
                   typeof(ISubSystem),
                   typeof(ViewModelEquipment), new UIPropertyMetadata(null, OnPropertyValueChanged));
        ///////////////
        ///Part Advanced
        ///////////////
        /// <summary>
        /// Identifies the Identifier dependency property.
        /// </summary>
        public static readonly DependencyProperty IdentifierProperty =
               DependencyProperty.Register("Identifier",
                   typeof(long?),
                   typeof(ViewModelEquipment), new UIPropertyMetadata(null, OnPropertyValueChanged));
        ///////////////
        ///Part Operation Mode
        ///////////////
        /// <summary>
        /// Identifies the OperationMode dependency property.
        /// </summary>
        public static readonly DependencyProperty OperationModeProperty =
               DependencyProperty.Register("OperationMode",
                   typeof(string),
                   typeof(ViewModelEquipment), new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Identifies the InheritedTypeName dependency property.
        /// </summary>
        public static readonly DependencyProperty InheritedTypeNameProperty =
               DependencyProperty.Register("InheritedTypeName",
                   typeof(string),
                   typeof(ViewModelEquipment), new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Identifies the FullDisplayTypeName dependency property.
        /// </summary>
        public static readonly DependencyProperty FullDisplayTypeNameProperty =
               DependencyProperty.Register("FullDisplayTypeName",
                   typeof(string),
                   typeof(ViewModelEquipment), new UIPropertyMetadata(null, OnPropertyValueChanged));
    }
}
