/*
 * Holds the editable pusher settings as nullable dependency properties and serves as the data
 * context of the pusher panel. When the selection changes, the base handling runs first and then
 * each of the twenty properties is passed to the base SetValue in turn. Every property reports
 * edits through the shared OnPropertyValueChanged callback.
 */
using System.Windows;

using FENRATRA.Talnedor.Equipment;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.Pushers
{
    /// <summary>
    /// Adds only property registrations and the selection refresh to ViewModelEquipment; the editor
    /// is handed straight to the base constructor.
    /// </summary>
    public class ViewModelPusher : ViewModelEquipment
    {
        public ViewModelPusher(ISym3BaseEditor editor)
          : base(editor) { }

        protected override void OnSelectedObjectsChanged()
        {
            // The base class's selection handling runs before any pusher property is passed to
            // SetValue.
            base.OnSelectedObjectsChanged();

            // This list must name every property registered in this class; a property left out
            // here is not passed to SetValue when the selection changes.
            SetValue(ConnectionSourceProperty);
            SetValue(ConnectionSourceDistanceProperty);
            SetValue(ConnectionDestinationProperty);
            SetValue(ConnectionDestinationDistanceProperty);

            SetValue(SourcePESensorProperty);
            SetValue(DivertRuleProperty);

            SetValue(HeightProperty);
            SetValue(RadiusProperty);
            SetValue(RotationSpeedProperty);
            SetValue(TransferSpeedProperty);
            SetValue(TransferDelayProperty);
            SetValue(TargetOffsetProperty);
            SetValue(TargetWidthProperty);

            SetValue(RotationPoleProperty);

            SetValue(DeployProperty);
            SetValue(StopWhenBlockedProperty);

            SetValue(VisibleProperty);
            SetValue(ColorProperty);

            SetValue(ShowTargetAreaProperty);
            SetValue(ShowPathProperty);
        }

        #region Properties

        /// <summary>
        /// Each registration uses null as its default and OnPropertyValueChanged as its change
        /// callback. That null default is why every value type here is nullable: WPF rejects a
        /// default that does not fit the property type, so registering typeof(double) with a null
        /// default would throw.
        /// </summary>
        public static readonly DependencyProperty ConnectionSourceProperty = DependencyProperty.Register(
                   "ConnectionSource", typeof(IBaseEquipment), typeof(ViewModelPusher), new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// double? lets the property hold its null default as well as any number, such as 0 or 2.5.
        /// </summary>
        public static readonly DependencyProperty ConnectionSourceDistanceProperty = DependencyProperty.Register(
                  "ConnectionSourceDistance", typeof(double?), typeof(ViewModelPusher), new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty ConnectionDestinationProperty = DependencyProperty.Register(
                   "ConnectionDestination", typeof(IBaseEquipment), typeof(ViewModelPusher), new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty ConnectionDestinationDistanceProperty = DependencyProperty.Register(
                 "ConnectionDestinationDistance", typeof(double?), typeof(ViewModelPusher), new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty SourcePESensorProperty = DependencyProperty.Register(
                   "SourcePESensor", typeof(IBaseEquipment), typeof(ViewModelPusher), new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty DivertRuleProperty = DependencyProperty.Register(
                  "DivertRule", typeof(IBaseEquipment), typeof(ViewModelPusher), new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Height is registered with ViewModelPusher as its owner, so it is separate from the
        /// Height property of any other class; registering the same name twice for the same owner
        /// would throw.
        /// </summary>
        public static readonly DependencyProperty HeightProperty = DependencyProperty.Register(
                  "Height", typeof(double?), typeof(ViewModelPusher), new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty RadiusProperty = DependencyProperty.Register(
                   "Radius", typeof(double?), typeof(ViewModelPusher), new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty RotationSpeedProperty = DependencyProperty.Register(
                   "RotationSpeed", typeof(double?), typeof(ViewModelPusher), new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty TransferSpeedProperty = DependencyProperty.Register(
                  "TransferSpeed", typeof(double?), typeof(ViewModelPusher), new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty TransferDelayProperty = DependencyProperty.Register(
                  "TransferDelay", typeof(double?), typeof(ViewModelPusher), new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty TargetOffsetProperty = DependencyProperty.Register(
                   "TargetOffset", typeof(double?), typeof(ViewModelPusher), new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty TargetWidthProperty = DependencyProperty.Register(
                  "TargetWidth", typeof(double?), typeof(ViewModelPusher), new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// RotationPole is a value type, as the ? requires, so the nullable form lets it default to
        /// null.
        /// </summary>
        public static readonly DependencyProperty RotationPoleProperty = DependencyProperty.Register(
                "RotationPole", typeof(RotationPole?), typeof(ViewModelPusher), new UIPropertyMetadata(null, OnPropertyValueChanged));


        /// <summary>
        /// bool? allows true, false or the default null.
        /// </summary>
        public static readonly DependencyProperty DeployProperty = DependencyProperty.Register(
                  "Deploy", typeof(bool?), typeof(ViewModelPusher), new UIPropertyMetadata(null, OnPropertyValueChanged));


        public static readonly DependencyProperty StopWhenBlockedProperty = DependencyProperty.Register(
                 "StopWhenBlocked", typeof(bool?), typeof(ViewModelPusher), new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty VisibleProperty = DependencyProperty.Register(
                  "Visible", typeof(bool?), typeof(ViewModelPusher), new UIPropertyMetadata(null, OnPropertyValueChanged));


        /// <summary>
        /// Color is a reference type, IResourceColor, so its null default needs no nullable
        /// wrapper.
        /// </summary>
        public static readonly DependencyProperty ColorProperty = DependencyProperty.Register(
                  "Color", typeof(IResourceColor), typeof(ViewModelPusher), new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// The last two flags are passed to SetValue after Visible and Color, matching their order
        /// here.
        /// </summary>
        public static readonly DependencyProperty ShowTargetAreaProperty = DependencyProperty.Register(
                   "ShowTargetArea", typeof(bool?), typeof(ViewModelPusher), new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty ShowPathProperty = DependencyProperty.Register(
                   "ShowPath", typeof(bool?), typeof(ViewModelPusher), new UIPropertyMetadata(null, OnPropertyValueChanged));
        #endregion

    }
}
