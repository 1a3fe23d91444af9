/*
 * View model for vertical sorters with ten dependency properties: source, upper and lower
 * destination and divert rule typed as IBaseEquipment, the leading and trailing conveyors as
 * strings, rotation speed and deployment angle as nullable doubles, deployed as a nullable bool,
 * and load sharing as a nullable int. Every property is registered with a null default and the
 * shared OnPropertyValueChanged callback. On each selection change the base handling runs first,
 * followed by one SetValue call per property.
 */
using FENRATRA.Talnedor.Equipment;
using FENRATRA.UI;
using System.Windows;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.VerticalSorters
{
    public class ViewModelVerticalSorter : ViewModelEquipment
    {
        public ViewModelVerticalSorter(ISym3BaseEditor editor)
            : base(editor)
        { }

        /// <summary>
        /// Lists all ten registered properties. A property added below but not listed here gets no
        /// SetValue call on a selection change.
        /// </summary>
        protected override void OnSelectedObjectsChanged()
        {
            base.OnSelectedObjectsChanged();

            this.SetValue(SourceProperty);
            this.SetValue(UpperDestinationProperty);
            this.SetValue(LowerDestinationProperty);
            this.SetValue(LeadingConveyorProperty);
            this.SetValue(TrailingConveyorProperty);
            this.SetValue(DivertRuleProperty);
            this.SetValue(RotationSpeedProperty);
            this.SetValue(DeploymentAngleProperty);
            this.SetValue(DeployedProperty);
            this.SetValue(LoadSharingProperty);
        }

        /// <summary>
        /// Bindings by path resolve against the registered name string, so renaming "Source" breaks
        /// those bindings even if the field name stays the same.
        /// </summary>
        public static readonly DependencyProperty SourceProperty = DependencyProperty.Register("Source", typeof(IBaseEquipment), typeof(ViewModelVerticalSorter),
            new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));
        public static readonly DependencyProperty UpperDestinationProperty = DependencyProperty.Register("UpperDestination", typeof(IBaseEquipment), typeof(ViewModelVerticalSorter),
            new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));
        public static readonly DependencyProperty LowerDestinationProperty = DependencyProperty.Register("LowerDestination", typeof(IBaseEquipment), typeof(ViewModelVerticalSorter),
             new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));
        /// <summary>
        /// Registered as string, unlike the equipment-typed source and destinations above.
        /// </summary>
        public static readonly DependencyProperty LeadingConveyorProperty = DependencyProperty.Register("LeadingConveyor", typeof(string), typeof(ViewModelVerticalSorter),
             new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));
        public static readonly DependencyProperty TrailingConveyorProperty = DependencyProperty.Register("TrailingConveyor", typeof(string), typeof(ViewModelVerticalSorter),
            new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));
        /// <summary>
        /// Registered with type IBaseEquipment, like the source and destination properties.
        /// </summary>
        public static readonly DependencyProperty DivertRuleProperty = DependencyProperty.Register("DivertRule", typeof(IBaseEquipment), typeof(ViewModelVerticalSorter),
            new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));
        /// <summary>
        /// Nullable value types are needed for the null default, because Register rejects a default
        /// that does not match the property type.
        /// </summary>
        public static readonly DependencyProperty RotationSpeedProperty = DependencyProperty.Register("RotationSpeed", typeof(double?), typeof(ViewModelVerticalSorter),
            new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));
        public static readonly DependencyProperty DeploymentAngleProperty = DependencyProperty.Register("DeploymentAngle", typeof(double?), typeof(ViewModelVerticalSorter),
            new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));
        public static readonly DependencyProperty DeployedProperty = DependencyProperty.Register("Deployed", typeof(bool?), typeof(ViewModelVerticalSorter),
            new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));
        /// <summary>
        /// Registered as int?, so it holds whole numbers only.
        /// </summary>
        public static readonly DependencyProperty LoadSharingProperty = DependencyProperty.Register("LoadSharing", typeof(int?), typeof(ViewModelVerticalSorter),
            new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));

    }
}
