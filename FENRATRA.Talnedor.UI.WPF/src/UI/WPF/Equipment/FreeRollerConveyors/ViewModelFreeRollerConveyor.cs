/*
 * View model for the free roller conveyor editor: it extends ViewModelEquipment with dependency
 * properties for connections, sizes, part visibility and part colors that the view binds to. Every
 * property is registered with the same OnPropertyValueChanged callback and no default value, so
 * each starts at null. When the selected objects change, the base class runs first and then each
 * property is passed in turn to the inherited SetValue overload.
 */
using System.Windows;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.FreeRollerConveyors
{
    /// <summary>
    /// Adds no fields of its own; its state is the dependency properties below plus whatever
    /// ViewModelEquipment keeps.
    /// </summary>
    public class ViewModelFreeRollerConveyor : ViewModelEquipment
    {
        /// <summary>
        /// The name string given to Register is the property name used in bindings, and WPF throws
        /// if the same name is registered twice for this owner type. Connection source and
        /// destination are equipment references, each paired with a nullable distance.
        /// </summary>
        public static readonly DependencyProperty ConnectionSourceProperty = DependencyProperty.Register("ConnectionSource", typeof(IBaseEquipment), typeof(ViewModelFreeRollerConveyor), new UIPropertyMetadata(new PropertyChangedCallback(OnPropertyValueChanged)));
        public static readonly DependencyProperty ConnectionSourceDistanceProperty = DependencyProperty.Register("ConnectionSourceDistance", typeof(double?), typeof(ViewModelFreeRollerConveyor), new UIPropertyMetadata(new PropertyChangedCallback(OnPropertyValueChanged)));
        public static readonly DependencyProperty ConnectionDestinationProperty = DependencyProperty.Register("ConnectionDestination", typeof(IBaseEquipment), typeof(ViewModelFreeRollerConveyor), new UIPropertyMetadata(new PropertyChangedCallback(OnPropertyValueChanged)));
        public static readonly DependencyProperty ConnectionDestinationDistanceProperty = DependencyProperty.Register("ConnectionDestinationDistance", typeof(double?), typeof(ViewModelFreeRollerConveyor), new UIPropertyMetadata(new PropertyChangedCallback(OnPropertyValueChanged)));
        /// <summary>
        /// Size values are double?, so a property can hold null, which is also its value until it
        /// is first set.
        /// </summary>
        public static readonly DependencyProperty WidthProperty = DependencyProperty.Register("Width", typeof(double?), typeof(ViewModelFreeRollerConveyor), new UIPropertyMetadata(new PropertyChangedCallback(OnPropertyValueChanged)));
        public static readonly DependencyProperty SidePanelHeightProperty = DependencyProperty.Register("SidePanelHeight", typeof(double?), typeof(ViewModelFreeRollerConveyor), new UIPropertyMetadata(new PropertyChangedCallback(OnPropertyValueChanged)));
        public static readonly DependencyProperty SidePanelWidthProperty = DependencyProperty.Register("SidePanelWidth", typeof(double?), typeof(ViewModelFreeRollerConveyor), new UIPropertyMetadata(new PropertyChangedCallback(OnPropertyValueChanged)));
        public static readonly DependencyProperty LengthProperty = DependencyProperty.Register("Length", typeof(double?), typeof(ViewModelFreeRollerConveyor), new UIPropertyMetadata(new PropertyChangedCallback(OnPropertyValueChanged)));
        public static readonly DependencyProperty BaseHeightProperty = DependencyProperty.Register("BaseHeight", typeof(double?), typeof(ViewModelFreeRollerConveyor), new UIPropertyMetadata(new PropertyChangedCallback(OnPropertyValueChanged)));
        public static readonly DependencyProperty RollerDiameterProperty = DependencyProperty.Register("RollerDiameter", typeof(double?), typeof(ViewModelFreeRollerConveyor), new UIPropertyMetadata(new PropertyChangedCallback(OnPropertyValueChanged)));
        public static readonly DependencyProperty RollerGapProperty = DependencyProperty.Register("RollerGap", typeof(double?), typeof(ViewModelFreeRollerConveyor), new UIPropertyMetadata(new PropertyChangedCallback(OnPropertyValueChanged)));
        /// <summary>
        /// Visibility flags are bool?, so null is a third state besides true and false.
        /// </summary>
        public static readonly DependencyProperty BaseVisibleProperty = DependencyProperty.Register("BaseVisible", typeof(bool?), typeof(ViewModelFreeRollerConveyor), new UIPropertyMetadata(new PropertyChangedCallback(OnPropertyValueChanged)));
        public static readonly DependencyProperty RollersVisibleProperty = DependencyProperty.Register("RollersVisible", typeof(bool?), typeof(ViewModelFreeRollerConveyor), new UIPropertyMetadata(new PropertyChangedCallback(OnPropertyValueChanged)));
        public static readonly DependencyProperty LeftSidePanelVisibleProperty = DependencyProperty.Register("LeftSidePanelVisible", typeof(bool?), typeof(ViewModelFreeRollerConveyor), new UIPropertyMetadata(new PropertyChangedCallback(OnPropertyValueChanged)));
        public static readonly DependencyProperty RightSidePanelVisibleProperty = DependencyProperty.Register("RightSidePanelVisible", typeof(bool?), typeof(ViewModelFreeRollerConveyor), new UIPropertyMetadata(new PropertyChangedCallback(OnPropertyValueChanged)));
        /// <summary>
        /// Colors are IResourceColor references, one per part: base, rollers, and each side panel.
        /// </summary>
        public static readonly DependencyProperty BaseColorProperty = DependencyProperty.Register("BaseColor", typeof(IResourceColor), typeof(ViewModelFreeRollerConveyor), new UIPropertyMetadata(new PropertyChangedCallback(OnPropertyValueChanged)));
        public static readonly DependencyProperty RollersColorProperty = DependencyProperty.Register("RollersColor", typeof(IResourceColor), typeof(ViewModelFreeRollerConveyor), new UIPropertyMetadata(new PropertyChangedCallback(OnPropertyValueChanged)));
        public static readonly DependencyProperty LeftSidePanelColorProperty = DependencyProperty.Register("LeftSidePanelColor", typeof(IResourceColor), typeof(ViewModelFreeRollerConveyor), new UIPropertyMetadata(new PropertyChangedCallback(OnPropertyValueChanged)));
        public static readonly DependencyProperty RightSidePanelColorProperty = DependencyProperty.Register("RightSidePanelColor", typeof(IResourceColor), typeof(ViewModelFreeRollerConveyor), new UIPropertyMetadata(new PropertyChangedCallback(OnPropertyValueChanged)));

        /// <summary>
        /// Only forwards the editor to the base constructor.
        /// </summary>
        public ViewModelFreeRollerConveyor(ISym3BaseEditor editor) : base(editor) { }

        /// <summary>
        /// Any new dependency property added above also needs a SetValue call here, or this
        /// override never passes it to the base class on a selection change.
        /// </summary>
        protected override void OnSelectedObjectsChanged()
        {
            // The base update runs before any property here, so the base class's selection
            // handling has finished by the time the first SetValue call is made.
            base.OnSelectedObjectsChanged();
            // Connection properties go first, then sizes, visibility flags and colors, roughly
            // following registration order.
            SetValue(ConnectionSourceProperty);
            SetValue(ConnectionSourceDistanceProperty);
            SetValue(ConnectionDestinationProperty);
            SetValue(ConnectionDestinationDistanceProperty);
            SetValue(WidthProperty);
            SetValue(SidePanelHeightProperty);
            SetValue(SidePanelWidthProperty);
            SetValue(LengthProperty);
            SetValue(BaseHeightProperty);
            SetValue(RollerDiameterProperty);
            SetValue(RollerGapProperty);
            SetValue(RollersVisibleProperty);
            SetValue(BaseVisibleProperty);
            SetValue(LeftSidePanelVisibleProperty);
            SetValue(RightSidePanelVisibleProperty);
            SetValue(BaseColorProperty);
            SetValue(RollersColorProperty);
            SetValue(LeftSidePanelColorProperty);
            SetValue(RightSidePanelColorProperty);
        }
    }
}
