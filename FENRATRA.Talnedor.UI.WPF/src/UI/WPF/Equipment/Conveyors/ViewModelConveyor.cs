/*
 * Exposes a conveyor's settings as WPF dependency properties on an equipment view model that is
 * built around an editor object. Each property is registered statically with this class as owner,
 * a nullable or reference type, a default of null and the shared change callback
 * ViewModelBaseEntity.OnPropertyValueChanged. Any change of effective value on any of them is
 * therefore routed to that one callback. When the selected objects change, the override lets the
 * inherited equipment handling run first. It then calls the inherited one-argument SetValue once
 * for each conveyor identifier, in a fixed sequence, so the registrations and that call list must
 * be kept in step.
 */
using System.Collections.Generic;
using System.Windows;
using FENRATRA.Talnedor.Equipment;
using FENRATRA.Talnedor.Interfaces;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.Conveyors
{
    /// <summary>
    /// Declares no instance fields of its own. All conveyor state lives in the dependency
    /// properties below: their identifiers are static and shared by every instance, while each
    /// instance holds its own values.
    /// </summary>
    public class ViewModelConveyor : ViewModelEquipment
    {
        /// <summary>
        /// Passes the editor straight to the base constructor and does nothing else. Every conveyor
        /// property therefore starts at its registered default of null until something assigns it.
        /// </summary>
        public ViewModelConveyor(ISym3BaseEditor editor)
            : base(editor)
        {

        }

        /// <summary>
        /// Runs the same per-identifier step for each of the 72 identifiers registered in this
        /// class, one call apiece. An identifier added to the region below but not to this list is
        /// never passed through SetValue on a selection change.
        /// </summary>
        protected override void OnSelectedObjectsChanged()
        {
            // The inherited handling goes first, so the equipment-level work in ViewModelEquipment
            // has finished before any conveyor-specific property is touched. Moving this call
            // below the list would reverse that order.
            base.OnSelectedObjectsChanged();

            // Connection values come first, each equipment reference followed by its distance. The
            // call order here is written out by hand and is independent of the order in which the
            // fields are declared.
            SetValue(ConnectionSourceProperty);
            SetValue(ConnectionSourceDistanceProperty);
            SetValue(ConnectionDestinationProperty);
            SetValue(ConnectionDestinationDistanceProperty);
            // Geometry group. Height, width, side panels, length, radius, arc and the two cut-off
            // angles follow the same order as their registrations.
            SetValue(HeightProperty);
            SetValue(WidthProperty);
            SetValue(SidePanelHeightProperty);
            SetValue(SidePanelWidthProperty);
            SetValue(LengthProperty);
            SetValue(RadiusProperty);
            SetValue(ArcProperty);
            SetValue(BeginCutOffAngleProperty);
            SetValue(EndCutOffAngleProperty);
            SetValue(ConveyorTypeProperty);
            SetValue(SpiralHeightProperty);
            // Motion group. CurrentSpeed is called before TargetSpeed here, the reverse of their
            // declaration order, because each call names its identifier directly.
            SetValue(ReversedProperty);
            SetValue(DefaultSpeedProperty);
            SetValue(CurrentSpeedProperty);
            SetValue(TargetSpeedProperty);
            SetValue(RunningProperty);
            // Acceleration and deceleration values, with their time counterparts, are passed one
            // by one. Nothing in this handler derives one value from another.
            SetValue(AccelerationEnabledProperty);
            SetValue(AccelerateStartStopRequestProperty);
            SetValue(AccelerationProperty);
            SetValue(AccelerationTimeProperty);
            SetValue(DecelerationProperty);
            SetValue(DecelerationTimeProperty);
            SetValue(AccumulationEnabledProperty);
            SetValue(KeepProductOrientationProperty);
            SetValue(ProductCountProperty);
            // UseAccelerationTime comes before StartStopStatus here, the reverse of their
            // declaration order.
            SetValue(UseAccelerationTimeProperty);
            SetValue(StartStopStatusProperty);
            SetValue(TrackingModeProperty);
            // This call uses the field identifier, whose registered name is
            // PESensorTrackingExclusions rather than ExclusionList.
            SetValue(ExclusionListProperty);
            SetValue(TrackingWindowProperty);
            SetValue(AdjustmentValueProperty);
            SetValue(TuningSampleCountProperty);
            SetValue(AutoTuningProperty);
            SetValue(ForwardSpeedAdjustmentPEProperty);
            SetValue(ReverseSpeedAdjustmentPEProperty);
            SetValue(BeltDirectionAngleProperty);
            // Encoder group: DistanceTravelled, EnableEncoder and MaxDistanceTravelled, which use
            // unsigned types.
            SetValue(DistanceTravelledProperty);
            SetValue(EnableEncoderProperty);
            SetValue(MaxDistanceTravelledProperty);
            // Display group: five visibility flags, a line width, and then the five colours in the
            // same part order.
            SetValue(SurfaceVisibleProperty);
            SetValue(BaseVisibleProperty);
            SetValue(LeftSidePanelVisibleProperty);
            SetValue(RightSidePanelVisibleProperty);
            SetValue(LineVisibleProperty);
            SetValue(LineWidthProperty);
            SetValue(SurfaceColorProperty);
            SetValue(BaseColorProperty);
            SetValue(LeftSidePanelColorProperty);
            SetValue(RightSidePanelColorProperty);
            SetValue(LineColorProperty);
            // Sensor and gap-control group. It runs through to the size thresholds, which are the
            // last identifiers handled.
            SetValue(PESensorsProperty);
            SetValue(ClearanceTimeProperty);
            SetValue(IndexingProperty);
            SetValue(IndexingGapProperty);
            SetValue(MeteringProperty);
            SetValue(StartDelayProperty);
            SetValue(UseHeadToHeadProperty);
            SetValue(HeadToHeadProperty);
            SetValue(UseHeadToTailProperty);
            SetValue(HeadToTailProperty);
            SetValue(PriorityProperty);
            SetValue(IsFixedWindowProperty);
            SetValue(FixedWindowLengthProperty);
            SetValue(ApplyRulesProperty);
            SetValue(SmallMinProperty);
            SetValue(MediumMinProperty);
            SetValue(LargeMinProperty);
            SetValue(LargeMaxProperty);
        }

        #region Properties

        /// <summary>
        /// Typed as the IBaseEquipment interface, so any object implementing it is accepted and
        /// null is the default. WPF rejects a value whose type does not implement the interface
        /// with ArgumentException.
        /// </summary>
        public static readonly DependencyProperty ConnectionSourceProperty = DependencyProperty.Register("ConnectionSource", typeof(IBaseEquipment), typeof(ViewModelConveyor),
            new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        /// <summary>
        /// The stored type is double?. WPF checks values against the registered type exactly, so
        /// assigning a boxed int such as 2 throws ArgumentException; a double such as 2.0 is
        /// required.
        /// </summary>
        public static readonly DependencyProperty ConnectionSourceDistanceProperty = DependencyProperty.Register("ConnectionSourceDistance", typeof(double?), typeof(ViewModelConveyor),
            new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        /// <summary>
        /// Mirrors ConnectionSource for the other end: an IBaseEquipment reference with a null
        /// default.
        /// </summary>
        public static readonly DependencyProperty ConnectionDestinationProperty = DependencyProperty.Register("ConnectionDestination", typeof(IBaseEquipment), typeof(ViewModelConveyor),
            new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        /// <summary>
        /// Pairs with ConnectionDestination in the same way that ConnectionSourceDistance pairs
        /// with ConnectionSource. As with all the doubles here, there is no coerce or validate
        /// callback, so any double, including negatives, is stored as given.
        /// </summary>
        public static readonly DependencyProperty ConnectionDestinationDistanceProperty = DependencyProperty.Register("ConnectionDestinationDistance", typeof(double?), typeof(ViewModelConveyor),
            new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        /// <summary>
        /// Height and the width below carry no validation callback, so the metadata places no range
        /// on them.
        /// </summary>
        public static readonly DependencyProperty HeightProperty = DependencyProperty.Register("Height", typeof(double?), typeof(ViewModelConveyor),
            new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        public static readonly DependencyProperty WidthProperty = DependencyProperty.Register("Width", typeof(double?), typeof(ViewModelConveyor),
            new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        /// <summary>
        /// Side panel dimensions are stored separately from the main Height and Width. Nothing here
        /// ties them together.
        /// </summary>
        public static readonly DependencyProperty SidePanelHeightProperty = DependencyProperty.Register("SidePanelHeight", typeof(double?), typeof(ViewModelConveyor),
            new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        public static readonly DependencyProperty SidePanelWidthProperty = DependencyProperty.Register("SidePanelWidth", typeof(double?), typeof(ViewModelConveyor),
            new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        /// <summary>
        /// Length, Radius and Arc are registered independently, and nothing in this class computes
        /// one from the others.
        /// </summary>
        public static readonly DependencyProperty LengthProperty = DependencyProperty.Register("Length", typeof(double?), typeof(ViewModelConveyor),
            new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        public static readonly DependencyProperty RadiusProperty = DependencyProperty.Register("Radius", typeof(double?), typeof(ViewModelConveyor),
            new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        public static readonly DependencyProperty ArcProperty = DependencyProperty.Register("Arc", typeof(double?), typeof(ViewModelConveyor),
            new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        /// <summary>
        /// The begin and end cut-off angles are separate doubles. No unit or range is enforced by
        /// the registration.
        /// </summary>
        public static readonly DependencyProperty BeginCutOffAngleProperty = DependencyProperty.Register("BeginCutOffAngle", typeof(double?), typeof(ViewModelConveyor),
            new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        public static readonly DependencyProperty EndCutOffAngleProperty = DependencyProperty.Register("EndCutOffAngle", typeof(double?), typeof(ViewModelConveyor),
            new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        /// <summary>
        /// A nullable enum. Any integer cast to ConveyorType still passes WPF's type check, because
        /// no ValidateValueCallback limits it to the declared members.
        /// </summary>
        public static readonly DependencyProperty ConveyorTypeProperty = DependencyProperty.Register("ConveyorType", typeof(ConveyorType?), typeof(ViewModelConveyor),
            new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        /// <summary>
        /// SpiralHeight is stored like the other geometry values, as a nullable double with no
        /// coercion.
        /// </summary>
        public static readonly DependencyProperty SpiralHeightProperty = DependencyProperty.Register("SpiralHeight", typeof(double?), typeof(ViewModelConveyor),
            new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        /// <summary>
        /// As a bool?, it can hold true, false or null, and null is the starting value.
        /// </summary>
        public static readonly DependencyProperty ReversedProperty = DependencyProperty.Register("Reversed", typeof(bool?), typeof(ViewModelConveyor),
            new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        /// <summary>
        /// DefaultSpeed, TargetSpeed and CurrentSpeed are three independent values. No coercion
        /// clamps one to another.
        /// </summary>
        public static readonly DependencyProperty DefaultSpeedProperty = DependencyProperty.Register("DefaultSpeed", typeof(double?), typeof(ViewModelConveyor),
            new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        public static readonly DependencyProperty TargetSpeedProperty = DependencyProperty.Register("TargetSpeed", typeof(double?), typeof(ViewModelConveyor),
            new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        public static readonly DependencyProperty CurrentSpeedProperty = DependencyProperty.Register("CurrentSpeed", typeof(double?), typeof(ViewModelConveyor),
            new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        /// <summary>
        /// A tri-state bool?, like the other flags. Its change goes through the same shared
        /// callback as every other property.
        /// </summary>
        public static readonly DependencyProperty RunningProperty = DependencyProperty.Register("Running", typeof(bool?), typeof(ViewModelConveyor),
            new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        /// <summary>
        /// AccelerationEnabled and AccelerateStartStopRequest are separate flags, each defaulting
        /// to null.
        /// </summary>
        public static readonly DependencyProperty AccelerationEnabledProperty = DependencyProperty.Register("AccelerationEnabled", typeof(bool?), typeof(ViewModelConveyor),
            new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        public static readonly DependencyProperty AccelerateStartStopRequestProperty = DependencyProperty.Register("AccelerateStartStopRequest", typeof(bool?), typeof(ViewModelConveyor),
            new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        /// <summary>
        /// Acceleration and AccelerationTime are stored side by side, as are the deceleration pair
        /// below. UseAccelerationTime is its own flag, and nothing in this class switches between
        /// the pairs.
        /// </summary>
        public static readonly DependencyProperty AccelerationProperty = DependencyProperty.Register("Acceleration", typeof(double?), typeof(ViewModelConveyor),
            new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        public static readonly DependencyProperty AccelerationTimeProperty = DependencyProperty.Register("AccelerationTime", typeof(double?), typeof(ViewModelConveyor),
            new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        public static readonly DependencyProperty DecelerationProperty = DependencyProperty.Register("Deceleration", typeof(double?), typeof(ViewModelConveyor),
            new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        public static readonly DependencyProperty DecelerationTimeProperty = DependencyProperty.Register("DecelerationTime", typeof(double?), typeof(ViewModelConveyor),
            new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        /// <summary>
        /// AccumulationEnabled and KeepProductOrientation are independent nullable flags.
        /// </summary>
        public static readonly DependencyProperty AccumulationEnabledProperty = DependencyProperty.Register("AccumulationEnabled", typeof(bool?), typeof(ViewModelConveyor),
            new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        public static readonly DependencyProperty KeepProductOrientationProperty = DependencyProperty.Register("KeepProductOrientation", typeof(bool?), typeof(ViewModelConveyor),
            new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        /// <summary>
        /// An int? with no validation, so negative counts are accepted by the property system. A
        /// long value would fail the type check.
        /// </summary>
        public static readonly DependencyProperty ProductCountProperty = DependencyProperty.Register("ProductCount", typeof(int?), typeof(ViewModelConveyor),
            new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        /// <summary>
        /// A plain string, which is already nullable, so no wrapper type is needed and null is the
        /// default.
        /// </summary>
        public static readonly DependencyProperty StartStopStatusProperty = DependencyProperty.Register("StartStopStatus", typeof(string), typeof(ViewModelConveyor),
            new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        /// <summary>
        /// A flag stored beside the acceleration values, and handled in the selection list just
        /// before StartStopStatus.
        /// </summary>
        public static readonly DependencyProperty UseAccelerationTimeProperty = DependencyProperty.Register("UseAccelerationTime", typeof(bool?), typeof(ViewModelConveyor),
            new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        /// <summary>
        /// A nullable enum with the same open range as ConveyorType.
        /// </summary>
        public static readonly DependencyProperty TrackingModeProperty = DependencyProperty.Register("TrackingMode", typeof(TrackingMode?), typeof(ViewModelConveyor),
            new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        /// <summary>
        /// The registered name differs from the field name, so bindings and property paths must use
        /// PESensorTrackingExclusions. Registering another property with that name for this owner
        /// type would throw ArgumentException when the type is initialized.
        /// </summary>
        public static readonly DependencyProperty ExclusionListProperty = DependencyProperty.Register("PESensorTrackingExclusions", typeof(ExclusionNodeList), typeof(ViewModelConveyor),
            new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        /// <summary>
        /// TrackingWindow, AdjustmentValue, TuningSampleCount and AutoTuning are independent
        /// values. TuningSampleCount is an int?, so passing a double fails the type check.
        /// </summary>
        public static readonly DependencyProperty TrackingWindowProperty = DependencyProperty.Register("TrackingWindow", typeof(double?), typeof(ViewModelConveyor),
            new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        public static readonly DependencyProperty AdjustmentValueProperty = DependencyProperty.Register("AdjustmentValue", typeof(double?), typeof(ViewModelConveyor),
            new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        public static readonly DependencyProperty TuningSampleCountProperty = DependencyProperty.Register("TuningSampleCount", typeof(int?), typeof(ViewModelConveyor),
            new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        public static readonly DependencyProperty AutoTuningProperty = DependencyProperty.Register("AutoTuning", typeof(bool?), typeof(ViewModelConveyor),
            new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        /// <summary>
        /// The forward and reverse references are both typed IBaseEquipment and are stored
        /// separately, so the same object may be assigned to both.
        /// </summary>
        public static readonly DependencyProperty ForwardSpeedAdjustmentPEProperty = DependencyProperty.Register("ForwardSpeedAdjustmentPE", typeof(IBaseEquipment), typeof(ViewModelConveyor),
            new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        public static readonly DependencyProperty ReverseSpeedAdjustmentPEProperty = DependencyProperty.Register("ReverseSpeedAdjustmentPE", typeof(IBaseEquipment), typeof(ViewModelConveyor),
            new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        /// <summary>
        /// A nullable double with no range enforced by its metadata.
        /// </summary>
        public static readonly DependencyProperty BeltDirectionAngleProperty = DependencyProperty.Register("BeltDirectionAngle", typeof(double?), typeof(ViewModelConveyor),
            new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        /// <summary>
        /// This is registered here and is re-read in the selection handler along with the other
        /// properties.
        /// </summary>
        public static readonly DependencyProperty DistanceTravelledProperty = DependencyProperty.Register("DistanceTravelled", typeof(uint?), typeof(ViewModelConveyor),
            new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        /// <summary>
        /// Sits between DistanceTravelled and MaxDistanceTravelled. Nothing here links the flag to
        /// either value.
        /// </summary>
        public static readonly DependencyProperty EnableEncoderProperty = DependencyProperty.Register("EnableEncoder", typeof(bool?), typeof(ViewModelConveyor),
            new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        /// <summary>
        /// A uint?, which holds 0 to 4294967295. Passing an int or a long, even a small positive
        /// one, fails WPF's exact type check.
        /// </summary>
        public static readonly DependencyProperty MaxDistanceTravelledProperty = DependencyProperty.Register("MaxDistanceTravelled", typeof(uint?), typeof(ViewModelConveyor),
            new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        // Visibility
        public static readonly DependencyProperty SurfaceVisibleProperty = DependencyProperty.Register("SurfaceVisible", typeof(bool?), typeof(ViewModelConveyor),
            new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        /// <summary>
        /// The remaining visibility flags follow SurfaceVisible, one per drawn part.
        /// </summary>
        public static readonly DependencyProperty BaseVisibleProperty = DependencyProperty.Register("BaseVisible", typeof(bool?), typeof(ViewModelConveyor),
            new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        public static readonly DependencyProperty LeftSidePanelVisibleProperty = DependencyProperty.Register("LeftSidePanelVisible", typeof(bool?), typeof(ViewModelConveyor),
            new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        public static readonly DependencyProperty RightSidePanelVisibleProperty = DependencyProperty.Register("RightSidePanelVisible", typeof(bool?), typeof(ViewModelConveyor),
            new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        public static readonly DependencyProperty LineVisibleProperty = DependencyProperty.Register("LineVisible", typeof(bool?), typeof(ViewModelConveyor),
            new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        /// <summary>
        /// LineWidth is the only double in the visibility group, and it has no lower bound.
        /// </summary>
        public static readonly DependencyProperty LineWidthProperty = DependencyProperty.Register("LineWidth", typeof(double?), typeof(ViewModelConveyor),
            new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        // Colours
        public static readonly DependencyProperty SurfaceColorProperty = DependencyProperty.Register("SurfaceColor", typeof(IResourceColor), typeof(ViewModelConveyor),
            new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        /// <summary>
        /// Each colour is an IResourceColor reference with a null default. The five colour
        /// properties are independent of the visibility flags.
        /// </summary>
        public static readonly DependencyProperty BaseColorProperty = DependencyProperty.Register("BaseColor", typeof(IResourceColor), typeof(ViewModelConveyor),
            new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        public static readonly DependencyProperty LeftSidePanelColorProperty = DependencyProperty.Register("LeftSidePanelColor", typeof(IResourceColor), typeof(ViewModelConveyor),
            new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        public static readonly DependencyProperty RightSidePanelColorProperty = DependencyProperty.Register("RightSidePanelColor", typeof(IResourceColor), typeof(ViewModelConveyor),
            new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        public static readonly DependencyProperty LineColorProperty = DependencyProperty.Register("LineColor", typeof(IResourceColor), typeof(ViewModelConveyor),
            new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        // Sensors
        public static readonly DependencyProperty PESensorsProperty = DependencyProperty.Register("PESensors", typeof(IList<IBaseEquipment>), typeof(ViewModelConveyor),
            new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        /// <summary>
        /// ClearanceTime is a nullable double stored beside the sensor list. No range is enforced.
        /// </summary>
        public static readonly DependencyProperty ClearanceTimeProperty = DependencyProperty.Register("ClearanceTime", typeof(double?), typeof(ViewModelConveyor),
            new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        /// <summary>
        /// Indexing and IndexingGap are independent, so a gap value is kept whether or not the flag
        /// is set.
        /// </summary>
        public static readonly DependencyProperty IndexingProperty = DependencyProperty.Register("Indexing", typeof(bool?), typeof(ViewModelConveyor),
            new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        public static readonly DependencyProperty IndexingGapProperty = DependencyProperty.Register("IndexingGap", typeof(double?), typeof(ViewModelConveyor),
            new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        /// <summary>
        /// Metering is another tri-state flag in the sensor group.
        /// </summary>
        public static readonly DependencyProperty MeteringProperty = DependencyProperty.Register("Metering", typeof(bool?), typeof(ViewModelConveyor),
            new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        /// <summary>
        /// A ushort?, which holds 0 to 65535. For example, an int of 500 is rejected with
        /// ArgumentException, while (ushort)500 is stored.
        /// </summary>
        public static readonly DependencyProperty StartDelayProperty = DependencyProperty.Register("StartDelay", typeof(ushort?), typeof(ViewModelConveyor),
            new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        /// <summary>
        /// UseHeadToHead and HeadToHead form a flag-and-value pair, and the tail pair follows the
        /// same pattern. The values are kept regardless of their flags.
        /// </summary>
        public static readonly DependencyProperty UseHeadToHeadProperty = DependencyProperty.Register("UseHeadToHead", typeof(bool?), typeof(ViewModelConveyor),
            new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        public static readonly DependencyProperty HeadToHeadProperty = DependencyProperty.Register("HeadToHead", typeof(double?), typeof(ViewModelConveyor),
            new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        public static readonly DependencyProperty UseHeadToTailProperty = DependencyProperty.Register("UseHeadToTail", typeof(bool?), typeof(ViewModelConveyor),
            new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        public static readonly DependencyProperty HeadToTailProperty = DependencyProperty.Register("HeadToTail", typeof(double?), typeof(ViewModelConveyor),
            new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        /// <summary>
        /// Like StartDelay, this is a ushort?, so values must be passed as ushort, within 0 to
        /// 65535.
        /// </summary>
        public static readonly DependencyProperty PriorityProperty = DependencyProperty.Register("Priority", typeof(ushort?), typeof(ViewModelConveyor),
            new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        /// <summary>
        /// IsFixedWindow and FixedWindowLength are a flag-and-value pair with no coupling in their
        /// metadata.
        /// </summary>
        public static readonly DependencyProperty IsFixedWindowProperty = DependencyProperty.Register("IsFixedWindow", typeof(bool?), typeof(ViewModelConveyor),
            new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        public static readonly DependencyProperty FixedWindowLengthProperty = DependencyProperty.Register("FixedWindowLength", typeof(double?), typeof(ViewModelConveyor),
            new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        /// <summary>
        /// ApplyRules is a tri-state flag stored beside the size thresholds.
        /// </summary>
        public static readonly DependencyProperty ApplyRulesProperty = DependencyProperty.Register("ApplyRules", typeof(bool?), typeof(ViewModelConveyor),
            new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        /// <summary>
        /// SmallMin, MediumMin, LargeMin and LargeMax are stored exactly as given, because no
        /// coercion keeps them in ascending order. For example, a SmallMin of 10 with a MediumMin
        /// of 5 is accepted unchanged.
        /// </summary>
        public static readonly DependencyProperty SmallMinProperty = DependencyProperty.Register("SmallMin", typeof(double?), typeof(ViewModelConveyor),
            new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        public static readonly DependencyProperty MediumMinProperty = DependencyProperty.Register("MediumMin", typeof(double?), typeof(ViewModelConveyor),
            new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        public static readonly DependencyProperty LargeMinProperty = DependencyProperty.Register("LargeMin", typeof(double?), typeof(ViewModelConveyor),
            new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));

        /// <summary>
        /// LargeMax is the last identifier registered and the last one handled in the selection
        /// handler.
        /// </summary>
        public static readonly DependencyProperty LargeMaxProperty = DependencyProperty.Register("LargeMax", typeof(double?), typeof(ViewModelConveyor),
            new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));
        #endregion
    }
}
