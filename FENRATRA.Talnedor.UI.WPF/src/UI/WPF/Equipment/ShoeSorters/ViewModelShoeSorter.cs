/*
 * Exposes a shoe sorter's settings and sensor states as WPF dependency properties for an editor
 * panel to bind to. Each property is registered once, when the type initializes, with a null
 * default and the shared ViewModelBaseEntity.OnPropertyValueChanged callback, so every change
 * reaches the same handler. When the selection changes, OnSelectedObjectsChanged lets the base
 * class react first and then passes each registered property, one at a time, to the base SetValue
 * overload. A property registered below but left out of that list is never passed to SetValue by
 * this class.
 */
using FENRATRA.Talnedor.Interop;
using FENRATRA.UI;
using Infragistics.Controls.Menus;
using System.Drawing;
using System.Windows;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.ShoeSorters {
    /// <summary>
    /// Keeps no fields of its own; all of its state lives in the static dependency property
    /// registrations and the per-instance values WPF stores for them.
    /// </summary>
    public class ViewModelShoeSorter : ViewModelEquipment {
        #region MVVM
        /// <summary>
        /// The body is empty: the editor goes straight to the base constructor, and every property
        /// below starts at its registered null default.
        /// </summary>
        public ViewModelShoeSorter(ISym3BaseEditor editor) : base(editor) {
        }

        /// <summary>
        /// The base call comes first, so the base class finishes its handling of the new selection
        /// before any sorter property is touched.
        /// </summary>
        protected override void OnSelectedObjectsChanged() {
            base.OnSelectedObjectsChanged();
            // This single-argument SetValue is a base-class overload, not
            // DependencyObject.SetValue(property, value). Only the property identifier is passed,
            // so whatever value ends up applied is chosen inside that overload.
            SetValue(ConnectionSourceProperty);
            SetValue(ConnectionSourceDistanceProperty);
            SetValue(ConnectionDestinationProperty);
            SetValue (ConnectionDestinationDistanceProperty);
            SetValue(WidthProperty);
            SetValue(LengthProperty);
            SetValue(HeightProperty);
            SetValue(SlatWidthProperty);
            SetValue(NumSlatsProperty);
            SetValue(SpeedProperty);
            SetValue(DefaultSpeedProperty);
            SetValue(RunningProperty);
            SetValue(DivertAngleProperty);
            SetValue(PrePositionerPosProperty);
            SetValue(PrePositionShoeProperty);
            SetValue(PrePositionerProxOffsetProperty);
            SetValue(PrePositionerProxStatusProperty);
            SetValue(ZeroShoeDetectProxPosProperty);
            SetValue(ZeroShoeDetectProxStatusProperty);
            SetValue(LeftShoeDetectProxPosProperty);
            SetValue(LeftShoeDetectProxStatusProperty);
            SetValue(RightShoeDetectProxPosProperty);
            SetValue(RightShoeDetectProxStatusProperty);
            SetValue(LeftShoeConfirmProxPosProperty);
            SetValue(LeftShoeConfirmProxStatusProperty);
            SetValue(RightShoeConfirmProxPosProperty);
            SetValue(RightShoeConfirmProxStatusProperty);
            SetValue(ChainStretchProxPosProperty);
            SetValue(ChainStretchProxStatusProperty);
            // ShoeDetectPE has only a status flag and no position partner, unlike the prox sensor
            // entries refreshed just above it.
            SetValue(ShoeDetectPEProperty);
            SetValue(TargetSpeedProperty);
            SetValue(AccelerationEnabledProperty);
            SetValue(AccelerationProperty);
            SetValue(AccelerationTimeProperty);
            SetValue(DecelerationProperty);
            SetValue(DecelerationTimeProperty);
            SetValue(UseAccelerationTimeProperty);
            // StartStopStatus is declared in the Function region but refreshed here, between the
            // acceleration group and the distance group. The order of these calls does not follow
            // the order of the declarations.
            SetValue(StartStopStatusProperty);
            SetValue(DistanceTravelledProperty);
            SetValue(EnableEncoderProperty);
            SetValue(MaxDistanceTravelledProperty);
            // The visual group is refreshed last, each visibility flag directly before the colour
            // of the same part.
            SetValue(BaseVisibleProperty);
            SetValue(BaseColorProperty);
            SetValue(SlatsVisibleProperty);
            SetValue(SlatsColorProperty);
            SetValue(ShoesVisibleProperty);
            SetValue(ShoesColorProperty);
        }

        #region Connections
        /// <summary>
        /// Connection endpoints are typed as IBaseEquipment, so WPF accepts only objects
        /// implementing that interface, or null, which is the registered default.
        /// </summary>
        public static readonly DependencyProperty ConnectionSourceProperty = DependencyProperty.Register("ConnectionSource", typeof(IBaseEquipment), typeof(ViewModelShoeSorter), new UIPropertyMetadata(null, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));
        /// <summary>
        /// The distance beside each endpoint is a double?, so null stays distinct from 0.0. A
        /// distance of zero is a real value, while null is what the property holds until something
        /// sets it.
        /// </summary>
        public static readonly DependencyProperty ConnectionSourceDistanceProperty = DependencyProperty.Register("ConnectionSourceDistance", typeof(double?), typeof(ViewModelShoeSorter), new UIPropertyMetadata(null, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));
        /// <summary>
        /// Every registration builds its own PropertyChangedCallback delegate to the same static
        /// method. That handler receives the instance and event arguments whose Property field
        /// tells it which of these properties changed.
        /// </summary>
        public static readonly DependencyProperty ConnectionDestinationProperty = DependencyProperty.Register("ConnectionDestination", typeof(IBaseEquipment), typeof(ViewModelShoeSorter), new UIPropertyMetadata(null, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));
        public static readonly DependencyProperty ConnectionDestinationDistanceProperty = DependencyProperty.Register("ConnectionDestinationDistance", typeof(double?), typeof(ViewModelShoeSorter), new UIPropertyMetadata(null, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));
        #endregion

        #region Size
        /// <summary>
        /// The string passed to Register is the name XAML bindings use, and it must be unique for
        /// this owner type. Registering the same name twice on ViewModelShoeSorter would throw
        /// ArgumentException while the type initializes.
        /// </summary>
        public static readonly DependencyProperty WidthProperty = DependencyProperty.Register("Width", typeof(double?), typeof(ViewModelShoeSorter), new UIPropertyMetadata(null, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));
        public static readonly DependencyProperty LengthProperty = DependencyProperty.Register("Length", typeof(double?), typeof(ViewModelShoeSorter), new UIPropertyMetadata(null, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));
        public static readonly DependencyProperty HeightProperty = DependencyProperty.Register("Height", typeof(double?), typeof(ViewModelShoeSorter), new UIPropertyMetadata(null, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));
        public static readonly DependencyProperty SlatWidthProperty = DependencyProperty.Register("SlatWidth", typeof(double?), typeof(ViewModelShoeSorter), new UIPropertyMetadata(null, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));
        /// <summary>
        /// NumSlats is registered as int?, while the sizes are double?. WPF checks each assigned
        /// value against the registered type, so assigning a double such as 12.0 to NumSlats throws
        /// ArgumentException instead of being converted.
        /// </summary>
        public static readonly DependencyProperty NumSlatsProperty = DependencyProperty.Register("NumSlats", typeof(int?), typeof(ViewModelShoeSorter), new UIPropertyMetadata(null, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));
        public static readonly DependencyProperty SpeedProperty = DependencyProperty.Register("Speed", typeof(double?), typeof(ViewModelShoeSorter), new UIPropertyMetadata(null, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));
        public static readonly DependencyProperty DefaultSpeedProperty = DependencyProperty.Register("DefaultSpeed", typeof(double?), typeof(ViewModelShoeSorter), new UIPropertyMetadata(null, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));
        /// <summary>
        /// Running is a bool?, so it has three states: true, false, and null, the default before
        /// any value is set.
        /// </summary>
        public static readonly DependencyProperty RunningProperty = DependencyProperty.Register("Running", typeof(bool?), typeof(ViewModelShoeSorter), new UIPropertyMetadata(null, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));
        public static readonly DependencyProperty DivertAngleProperty = DependencyProperty.Register("DivertAngle", typeof(double?), typeof(ViewModelShoeSorter), new UIPropertyMetadata(null, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));
        /// <summary>
        /// The prox sensor entries from here on come in pairs: a double? position and a bool?
        /// status. Each is registered separately, so a position and its status change and notify
        /// independently.
        /// </summary>
        public static readonly DependencyProperty PrePositionerPosProperty = DependencyProperty.Register("PrePositionerPos", typeof(double?), typeof(ViewModelShoeSorter), new UIPropertyMetadata(null, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));
        public static readonly DependencyProperty PrePositionShoeProperty = DependencyProperty.Register("PrePositionShoe", typeof(bool?), typeof(ViewModelShoeSorter), new UIPropertyMetadata(null, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));
        public static readonly DependencyProperty PrePositionerProxOffsetProperty = DependencyProperty.Register("PrePositionerProxOffset", typeof(double?), typeof(ViewModelShoeSorter), new UIPropertyMetadata(null, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));
        public static readonly DependencyProperty PrePositionerProxStatusProperty = DependencyProperty.Register("PrePositionerProxStatus", typeof(bool?), typeof(ViewModelShoeSorter), new UIPropertyMetadata(null, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));
        public static readonly DependencyProperty ZeroShoeDetectProxPosProperty = DependencyProperty.Register("ZeroShoeDetectProxPos", typeof(double?), typeof(ViewModelShoeSorter), new UIPropertyMetadata(null, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));
        public static readonly DependencyProperty ZeroShoeDetectProxStatusProperty = DependencyProperty.Register("ZeroShoeDetectProxStatus", typeof(bool?), typeof(ViewModelShoeSorter), new UIPropertyMetadata(null, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));
        public static readonly DependencyProperty LeftShoeDetectProxPosProperty = DependencyProperty.Register("LeftShoeDetectProxPos", typeof(double?), typeof(ViewModelShoeSorter), new UIPropertyMetadata(null, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));
        public static readonly DependencyProperty LeftShoeDetectProxStatusProperty = DependencyProperty.Register("LeftShoeDetectProxStatus", typeof(bool?), typeof(ViewModelShoeSorter), new UIPropertyMetadata(null, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));
        public static readonly DependencyProperty RightShoeDetectProxPosProperty = DependencyProperty.Register("RightShoeDetectProxPos", typeof(double?), typeof(ViewModelShoeSorter), new UIPropertyMetadata(null, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));
        public static readonly DependencyProperty RightShoeDetectProxStatusProperty = DependencyProperty.Register("RightShoeDetectProxStatus", typeof(bool?), typeof(ViewModelShoeSorter), new UIPropertyMetadata(null, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));
        public static readonly DependencyProperty LeftShoeConfirmProxPosProperty = DependencyProperty.Register("LeftShoeConfirmProxPos", typeof(double?), typeof(ViewModelShoeSorter), new UIPropertyMetadata(null, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));
        public static readonly DependencyProperty LeftShoeConfirmProxStatusProperty = DependencyProperty.Register("LeftShoeConfirmProxStatus", typeof(bool?), typeof(ViewModelShoeSorter), new UIPropertyMetadata(null, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));
        public static readonly DependencyProperty RightShoeConfirmProxPosProperty = DependencyProperty.Register("RightShoeConfirmProxPos", typeof(double?), typeof(ViewModelShoeSorter), new UIPropertyMetadata(null, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));
        public static readonly DependencyProperty RightShoeConfirmProxStatusProperty = DependencyProperty.Register("RightShoeConfirmProxStatus", typeof(bool?), typeof(ViewModelShoeSorter), new UIPropertyMetadata(null, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));
        public static readonly DependencyProperty ChainStretchProxPosProperty = DependencyProperty.Register("ChainStretchProxPos", typeof(double?), typeof(ViewModelShoeSorter), new UIPropertyMetadata(null, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));
        public static readonly DependencyProperty ChainStretchProxStatusProperty = DependencyProperty.Register("ChainStretchProxStatus", typeof(bool?), typeof(ViewModelShoeSorter), new UIPropertyMetadata(null, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));
        public static readonly DependencyProperty ShoeDetectPEProperty = DependencyProperty.Register("ShoeDetectPE", typeof(bool?), typeof(ViewModelShoeSorter), new UIPropertyMetadata(null, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));
        public static readonly DependencyProperty TargetSpeedProperty = DependencyProperty.Register("TargetSpeed", typeof(double?), typeof(ViewModelShoeSorter), new UIPropertyMetadata(null, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));
        /// <summary>
        /// The acceleration group holds a rate and a time for each direction, plus the
        /// UseAccelerationTime flag. This view model stores all of them side by side and does not
        /// itself choose between rate and time.
        /// </summary>
        public static readonly DependencyProperty AccelerationEnabledProperty = DependencyProperty.Register("AccelerationEnabled", typeof(bool?), typeof(ViewModelShoeSorter), new UIPropertyMetadata(null, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));
        public static readonly DependencyProperty AccelerationProperty = DependencyProperty.Register("Acceleration", typeof(double?), typeof(ViewModelShoeSorter), new UIPropertyMetadata(null, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));
        public static readonly DependencyProperty AccelerationTimeProperty = DependencyProperty.Register("AccelerationTime", typeof(double?), typeof(ViewModelShoeSorter), new UIPropertyMetadata(null, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));
        public static readonly DependencyProperty DecelerationProperty = DependencyProperty.Register("Deceleration", typeof(double?), typeof(ViewModelShoeSorter), new UIPropertyMetadata(null, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));
        public static readonly DependencyProperty DecelerationTimeProperty = DependencyProperty.Register("DecelerationTime", typeof(double?), typeof(ViewModelShoeSorter), new UIPropertyMetadata(null, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));
        public static readonly DependencyProperty UseAccelerationTimeProperty = DependencyProperty.Register("UseAccelerationTime", typeof(bool?), typeof(ViewModelShoeSorter), new UIPropertyMetadata(null, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));
        /// <summary>
        /// DistanceTravelled and MaxDistanceTravelled are uint?, so WPF's type check rejects a
        /// boxed int even when it fits. Assigning 5 as an int throws ArgumentException; the value
        /// must be boxed as a uint, for example 5u.
        /// </summary>
        public static readonly DependencyProperty DistanceTravelledProperty = DependencyProperty.Register("DistanceTravelled", typeof(uint?), typeof(ViewModelShoeSorter), new UIPropertyMetadata(null, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));
        public static readonly DependencyProperty EnableEncoderProperty = DependencyProperty.Register("EnableEncoder", typeof(bool?), typeof(ViewModelShoeSorter), new UIPropertyMetadata(null, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));
        public static readonly DependencyProperty MaxDistanceTravelledProperty = DependencyProperty.Register("MaxDistanceTravelled", typeof(uint?), typeof(ViewModelShoeSorter), new UIPropertyMetadata(null, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));
        #endregion

        #region Function
        /// <summary>
        /// StartStopStatus is the only string property; being a reference type, it needs no
        /// Nullable wrapper for its null default.
        /// </summary>
        public static readonly DependencyProperty StartStopStatusProperty = DependencyProperty.Register("StartStopStatus", typeof(string), typeof(ViewModelShoeSorter), new UIPropertyMetadata(null, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));
        #endregion
        #region Visual
        /// <summary>
        /// Each visual part has a bool? visibility flag registered next to its colour; the two are
        /// separate properties and change independently.
        /// </summary>
        public static readonly DependencyProperty BaseVisibleProperty = DependencyProperty.Register("BaseVisible", typeof(bool?), typeof(ViewModelShoeSorter), new UIPropertyMetadata(null, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));
        /// <summary>
        /// The colour properties hold IResourceColor values rather than a WPF Color struct. Any
        /// object implementing that interface, or null, passes the type check.
        /// </summary>
        public static readonly DependencyProperty BaseColorProperty = DependencyProperty.Register("BaseColor", typeof(IResourceColor), typeof(ViewModelShoeSorter), new UIPropertyMetadata(null, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));
        public static readonly DependencyProperty SlatsVisibleProperty = DependencyProperty.Register("SlatsVisible", typeof(bool?), typeof(ViewModelShoeSorter), new UIPropertyMetadata(null, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));
        public static readonly DependencyProperty SlatsColorProperty = DependencyProperty.Register("SlatsColor", typeof(IResourceColor), typeof(ViewModelShoeSorter), new UIPropertyMetadata(null, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));
        public static readonly DependencyProperty ShoesVisibleProperty = DependencyProperty.Register("ShoesVisible", typeof(bool?), typeof(ViewModelShoeSorter), new UIPropertyMetadata(null, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));
        /// <summary>
        /// Shoes follow the same visibility and colour pattern as the base and the slats. Another
        /// part would need both its registrations here and matching SetValue calls in
        /// OnSelectedObjectsChanged to be handled the same way on a selection change.
        /// </summary>
        public static readonly DependencyProperty ShoesColorProperty = DependencyProperty.Register("ShoesColor", typeof(IResourceColor), typeof(ViewModelShoeSorter), new UIPropertyMetadata(null, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));
        #endregion
        #endregion
    }

}
