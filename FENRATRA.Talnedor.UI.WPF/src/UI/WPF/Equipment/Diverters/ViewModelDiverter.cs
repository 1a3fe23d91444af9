/*
 * Diverter view model that declares 28 dependency properties covering the left and right
 * connections with their distances, source PE sensors, the divert rule, dimensions, rotation and
 * transfer motion, the divert mode, behavior flags and visual settings. On each selection change
 * it first runs the base handling, then calls SetValue once for every one of these properties.
 * Every property starts at null and reports changes through the shared OnPropertyValueChanged
 * callback, so the refresh list and the registrations are coupled and need to change together.
 */
using FENRATRA;
using FENRATRA.Talnedor;
using FENRATRA.Talnedor.Equipment;
using FENRATRA.Talnedor.Interfaces;
using System.Windows;
using FENRATRA.Talnedor.OpcDAClient;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.Diverters
{
    public class ViewModelDiverter : ViewModelEquipment
    {
        public ViewModelDiverter(ISym3BaseEditor editor) : base(editor)
        {
        }

        /// <summary>
        /// Runs whenever the selection changes, so the values bound in the diverter view follow the
        /// newly selected objects.
        /// </summary>
        protected override void OnSelectedObjectsChanged()
        {
            // The base handling runs before any diverter-specific property is set.
            base.OnSelectedObjectsChanged();

            // Each registered property needs its own SetValue line here; a property added to the
            // registrations but left out of this list would not be refreshed by this override when
            // the selection changes.
            SetValue(ConnectionLeftSourceProperty);
            SetValue(ConnectionLeftSourceDistanceProperty);
            SetValue(ConnectionLeftDestinationProperty);
            SetValue(ConnectionLeftDestinationDistanceProperty);
            SetValue(ConnectionRightSourceProperty);
            SetValue(ConnectionRightSourceDistanceProperty);
            SetValue(ConnectionRightDestinationProperty);
            SetValue(ConnectionRightDestinationDistanceProperty);
            SetValue(LeftSourcePESensorProperty);
            SetValue(RightSourcePESensorProperty);
            SetValue(DivertRuleProperty);
            SetValue(LengthProperty);
            SetValue(HeightProperty);
            SetValue(WidthProperty);
            SetValue(RotationSpeedProperty);
            SetValue(RotationAngleProperty);
            SetValue(TransferSpeedProperty);
            SetValue(TargetLengthProperty);
            SetValue(DivertModeProperty);
            SetValue(DeployLeftProperty);
            SetValue(DeployRightProperty);
            SetValue(StopWhenBlockedProperty);
            // These two fields carry no Property suffix, so they are passed by the names they were
            // declared with.
            SetValue(MatchSourceSpeed);
            SetValue(AccumulationEnabled);
            // The visual settings are refreshed last, after connections, dimensions, motion and
            // behavior.
            SetValue(VisibleProperty);
            SetValue(ColorProperty);
            SetValue(ShowTargetAreaProperty);
            SetValue(ShowPathProperty);
        }

        #region Diverter Property Register
        /// <summary>
        /// Each registration supplies the name that bindings use, its value type, this class as
        /// owner, and metadata with a null default plus OnPropertyValueChanged as callback. Because
        /// the fields are static readonly, each name is registered once for the type, however many
        /// view models are created. Registering the same name twice for one owner would throw.
        /// </summary>
        public static readonly DependencyProperty ConnectionLeftSourceProperty = DependencyProperty.Register("ConnectionLeftSource", typeof(IBaseEquipment), typeof(ViewModelDiverter), new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));
        /// <summary>
        /// Distances are double? rather than double because WPF checks the default against the
        /// declared type at registration: a null default on a plain double would throw
        /// ArgumentException, while double? accepts it.
        /// </summary>
        public static readonly DependencyProperty ConnectionLeftSourceDistanceProperty = DependencyProperty.Register("ConnectionLeftSourceDistance", typeof(double?), typeof(ViewModelDiverter), new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));
        /// <summary>
        /// The registrations are ordered left source, right source, then the destinations, unlike
        /// the refresh list above; WPF does not depend on registration order, so only the SetValue
        /// list fixes the refresh order.
        /// </summary>
        public static readonly DependencyProperty ConnectionRightSourceProperty = DependencyProperty.Register("ConnectionRightSource", typeof(IBaseEquipment), typeof(ViewModelDiverter), new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));
        public static readonly DependencyProperty ConnectionRightSourceDistanceProperty = DependencyProperty.Register("ConnectionRightSourceDistance", typeof(double?), typeof(ViewModelDiverter), new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));
        public static readonly DependencyProperty ConnectionLeftDestinationProperty = DependencyProperty.Register("ConnectionLeftDestination", typeof(IBaseEquipment), typeof(ViewModelDiverter), new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));
        public static readonly DependencyProperty ConnectionLeftDestinationDistanceProperty = DependencyProperty.Register("ConnectionLeftDestinationDistance", typeof(double?), typeof(ViewModelDiverter), new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));
        public static readonly DependencyProperty ConnectionRightDestinationProperty = DependencyProperty.Register("ConnectionRightDestination", typeof(IBaseEquipment), typeof(ViewModelDiverter), new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));
        public static readonly DependencyProperty ConnectionRightDestinationDistanceProperty = DependencyProperty.Register("ConnectionRightDestinationDistance", typeof(double?), typeof(ViewModelDiverter), new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));
        /// <summary>
        /// The PE sensors are held as IBaseEquipment references, the same type as the connections,
        /// so null is also a valid value for them.
        /// </summary>
        public static readonly DependencyProperty LeftSourcePESensorProperty = DependencyProperty.Register("LeftSourcePESensor", typeof(IBaseEquipment), typeof(ViewModelDiverter), new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));
        public static readonly DependencyProperty RightSourcePESensorProperty = DependencyProperty.Register("RightSourcePESensor", typeof(IBaseEquipment), typeof(ViewModelDiverter), new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));
        /// <summary>
        /// The divert rule is also typed IBaseEquipment, so it is stored as an equipment reference
        /// rather than as a separate rule type.
        /// </summary>
        public static readonly DependencyProperty DivertRuleProperty = DependencyProperty.Register("DivertRule", typeof(IBaseEquipment), typeof(ViewModelDiverter), new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));
        /// <summary>
        /// Length, height and width are double?, so each one can take the null default.
        /// </summary>
        public static readonly DependencyProperty LengthProperty = DependencyProperty.Register("Length", typeof(double?), typeof(ViewModelDiverter), new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));
        public static readonly DependencyProperty HeightProperty = DependencyProperty.Register("Height", typeof(double?), typeof(ViewModelDiverter), new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));
        public static readonly DependencyProperty WidthProperty = DependencyProperty.Register("Width", typeof(double?), typeof(ViewModelDiverter), new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));
        /// <summary>
        /// Rotation speed, rotation angle, transfer speed and target length follow the same double?
        /// pattern with a null default.
        /// </summary>
        public static readonly DependencyProperty RotationSpeedProperty = DependencyProperty.Register("RotationSpeed", typeof(double?), typeof(ViewModelDiverter), new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));
        public static readonly DependencyProperty RotationAngleProperty = DependencyProperty.Register("RotationAngle", typeof(double?), typeof(ViewModelDiverter), new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));
        public static readonly DependencyProperty TransferSpeedProperty = DependencyProperty.Register("TransferSpeed", typeof(double?), typeof(ViewModelDiverter), new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));
        public static readonly DependencyProperty TargetLengthProperty = DependencyProperty.Register("TargetLength", typeof(double?), typeof(ViewModelDiverter), new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));
        /// <summary>
        /// DivertMode? makes the enum nullable; a non-nullable enum would fail registration with
        /// the null default.
        /// </summary>
        public static readonly DependencyProperty DivertModeProperty = DependencyProperty.Register("DivertMode", typeof(DivertMode?), typeof(ViewModelDiverter), new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));
        /// <summary>
        /// The deploy and behavior flags are bool?, so each one can hold true, false or null.
        /// </summary>
        public static readonly DependencyProperty DeployLeftProperty = DependencyProperty.Register("DeployLeft", typeof(bool?), typeof(ViewModelDiverter), new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));
        public static readonly DependencyProperty DeployRightProperty = DependencyProperty.Register("DeployRight", typeof(bool?), typeof(ViewModelDiverter), new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));
        public static readonly DependencyProperty StopWhenBlockedProperty = DependencyProperty.Register("StopWhenBlocked", typeof(bool?), typeof(ViewModelDiverter), new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));
        /// <summary>
        /// Here the registered name and the field name are the same string, with no Property
        /// suffix, unlike most of the other fields.
        /// </summary>
        public static readonly DependencyProperty MatchSourceSpeed = DependencyProperty.Register("MatchSourceSpeed", typeof(bool?), typeof(ViewModelDiverter), new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));
        public static readonly DependencyProperty AccumulationEnabled = DependencyProperty.Register("AccumulationEnabled", typeof(bool?), typeof(ViewModelDiverter), new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));
        public static readonly DependencyProperty VisibleProperty = DependencyProperty.Register("Visible", typeof(bool?), typeof(ViewModelDiverter), new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));
        /// <summary>
        /// IResourceColor is a reference type, so it takes the null default without needing a
        /// nullable wrapper.
        /// </summary>
        public static readonly DependencyProperty ColorProperty = DependencyProperty.Register("Color", typeof(IResourceColor), typeof(ViewModelDiverter), new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));
        /// <summary>
        /// ShowTargetArea and ShowPath are the last two visual flags and are the last entries in
        /// the refresh list as well.
        /// </summary>
        public static readonly DependencyProperty ShowTargetAreaProperty = DependencyProperty.Register("ShowTargetArea", typeof(bool?), typeof(ViewModelDiverter), new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));
        public static readonly DependencyProperty ShowPathProperty = DependencyProperty.Register("ShowPath", typeof(bool?), typeof(ViewModelDiverter), new UIPropertyMetadata(null, new PropertyChangedCallback(OnPropertyValueChanged)));
        #endregion
    }
}
