/*
 * Holds 42 WPF dependency properties that expose a conveyor's settings to data binding: the type
 * and connections, geometry, side panels, cut-off angles, visibility flags, colors, Running and
 * the speed and acceleration values, the DistanceTravelled counters and Friction. Each property is
 * registered with a null default and the same static OnPropertyValueChanged callback, reached
 * through ViewModelEquipment's hierarchy, so every value change on them goes to one handler. When
 * the selection changes, OnSelectedObjectsChanged first lets the base react. It then refreshes
 * each registered property through the base's one-argument SetValue overload.
 */
using System.Windows;
using FENRATRA.Talnedor.Equipment;
using FENRATRA.Talnedor.UI.WPF.Shared;

namespace FENRATRA.Talnedor.UI.WPF.Equipment
{
    public class ViewModelPhysicsConveyor : ViewModelEquipment
    {
        /// <summary>
        /// Adds no setup of its own; the editor is passed straight to ViewModelEquipment.
        /// </summary>
        public ViewModelPhysicsConveyor(ISym3BaseEditor editor)
            : base(editor)
        {
        }

        /// <summary>
        /// The type is a nullable enum so the property can hold null, its registered default, as
        /// well as a ConveyorType member. The name string must be unique among properties
        /// registered for this owner type, or WPF throws ArgumentException when the class is first
        /// initialized.
        /// </summary>
        public static readonly DependencyProperty ConveyorTypeProperty = DependencyProperty.Register(
          "ConveyorType",
          typeof(ConveyorType?),
          typeof(ViewModelPhysicsConveyor),
          new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Typed as the IBaseEquipment interface, so any assigned value must implement it or WPF
        /// rejects it with ArgumentException; null is allowed and is the default.
        /// </summary>
        public static readonly DependencyProperty ConnectionSourceProperty = DependencyProperty.Register(
          "ConnectionSource",
          typeof(IBaseEquipment),
          typeof(ViewModelPhysicsConveyor),
          new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// As a double? it accepts a boxed double or null, but a boxed int such as 5 is rejected.
        /// WPF checks the value against the exact registered type and does not convert it, so
        /// callers must pass 5.0.
        /// </summary>
        public static readonly DependencyProperty ConnectionSourceDistanceProperty = DependencyProperty.Register(
          "ConnectionSourceDistance",
          typeof(double?),
          typeof(ViewModelPhysicsConveyor),
          new UIPropertyMetadata(null, OnPropertyValueChanged));


        /// <summary>
        /// Same pattern as ConnectionSource; nothing in this class stops the same IBaseEquipment
        /// object from being set as both source and destination.
        /// </summary>
        public static readonly DependencyProperty ConnectionDestinationProperty = DependencyProperty.Register(
          "ConnectionDestination",
          typeof(IBaseEquipment),
          typeof(ViewModelPhysicsConveyor),
          new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty ConnectionDestinationDistanceProperty = DependencyProperty.Register(
          "ConnectionDestinationDistance",
          typeof(double?),
          typeof(ViewModelPhysicsConveyor),
          new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// No ValidateValueCallback or CoerceValueCallback is registered for any geometry value, so
        /// any double, including 0, negative numbers or NaN, is stored as given.
        /// </summary>
        public static readonly DependencyProperty HeightProperty = DependencyProperty.Register(
         "Height",
         typeof(double?),
         typeof(ViewModelPhysicsConveyor),
         new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty WidthProperty = DependencyProperty.Register(
         "Width",
         typeof(double?),
         typeof(ViewModelPhysicsConveyor),
         new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// ViewModelPhysicsPESensor also registers a property named Length. WPF allows this because
        /// a registered name only has to be unique per owner type.
        /// </summary>
        public static readonly DependencyProperty LengthProperty = DependencyProperty.Register(
         "Length",
         typeof(double?),
         typeof(ViewModelPhysicsConveyor),
         new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Arc and Radius are separate nullable values; this class neither derives one from the
        /// other nor checks them against each other.
        /// </summary>
        public static readonly DependencyProperty ArcProperty = DependencyProperty.Register(
             "Arc",
             typeof(double?),
             typeof(ViewModelPhysicsConveyor),
             new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty RadiusProperty = DependencyProperty.Register(
          "Radius",
          typeof(double?),
          typeof(ViewModelPhysicsConveyor),
          new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// SidePanelHeight and SidePanelWidth are registered alongside the separate left and right
        /// pairs below. All six are independent here, and none is computed from another.
        /// </summary>
        public static readonly DependencyProperty SidePanelHeightProperty = DependencyProperty.Register(
         "SidePanelHeight",
         typeof(double?),
         typeof(ViewModelPhysicsConveyor),
         new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty SidePanelWidthProperty = DependencyProperty.Register(
          "SidePanelWidth",
          typeof(double?),
          typeof(ViewModelPhysicsConveyor),
          new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty LeftSidePanelHeightProperty = DependencyProperty.Register(
            "LeftSidePanelHeight",
            typeof(double?),
            typeof(ViewModelPhysicsConveyor),
            new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty LeftSidePanelWidthProperty = DependencyProperty.Register(
            "LeftSidePanelWidth",
            typeof(double?),
            typeof(ViewModelPhysicsConveyor),
            new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty RightSidePanelHeightProperty = DependencyProperty.Register(
            "RightSidePanelHeight",
            typeof(double?),
            typeof(ViewModelPhysicsConveyor),
            new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty RightSidePanelWidthProperty = DependencyProperty.Register(
            "RightSidePanelWidth",
            typeof(double?),
            typeof(ViewModelPhysicsConveyor),
            new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// The begin and end cut-off angles have no unit or range check in this class, so a value
        /// of -90 or 400 is stored as given.
        /// </summary>
        public static readonly DependencyProperty BeginCutOffAngleProperty = DependencyProperty.Register(
         "BeginCutOffAngle",
         typeof(double?),
         typeof(ViewModelPhysicsConveyor),
         new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty EndCutOffAngleProperty = DependencyProperty.Register(
          "EndCutOffAngle",
          typeof(double?),
          typeof(ViewModelPhysicsConveyor),
          new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// The five visibility flags are bool?, so besides true and false each can hold null, which
        /// is also its registered default.
        /// </summary>
        public static readonly DependencyProperty SurfaceVisibleProperty = DependencyProperty.Register(
          "SurfaceVisible",
          typeof(bool?),
          typeof(ViewModelPhysicsConveyor),
          new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty BaseVisibleProperty = DependencyProperty.Register(
           "BaseVisible",
           typeof(bool?),
           typeof(ViewModelPhysicsConveyor),
           new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty LeftSidePanelVisibleProperty = DependencyProperty.Register(
          "LeftSidePanelVisible",
          typeof(bool?),
          typeof(ViewModelPhysicsConveyor),
          new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty RightSidePanelVisibleProperty = DependencyProperty.Register(
          "RightSidePanelVisible",
          typeof(bool?),
          typeof(ViewModelPhysicsConveyor),
          new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty LineVisibleProperty = DependencyProperty.Register(
          "LineVisible",
          typeof(bool?),
          typeof(ViewModelPhysicsConveyor),
          new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty LineWidthProperty = DependencyProperty.Register(
          "LineWidth",
          typeof(double?),
          typeof(ViewModelPhysicsConveyor),
          new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Each of the five color properties takes an IResourceColor or null; WPF rejects a value
        /// of any other type when it is set.
        /// </summary>
        public static readonly DependencyProperty SurfaceColorProperty = DependencyProperty.Register(
            "SurfaceColor",
            typeof(IResourceColor),
            typeof(ViewModelPhysicsConveyor),
            new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty BaseColorProperty = DependencyProperty.Register(
          "BaseColor",
          typeof(IResourceColor),
          typeof(ViewModelPhysicsConveyor),
          new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty LeftSidePanelColorProperty = DependencyProperty.Register(
          "LeftSidePanelColor",
          typeof(IResourceColor),
          typeof(ViewModelPhysicsConveyor),
          new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty RightSidePanelColorProperty = DependencyProperty.Register(
         "RightSidePanelColor",
         typeof(IResourceColor),
         typeof(ViewModelPhysicsConveyor),
         new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty LineColorProperty = DependencyProperty.Register(
          "LineColor",
          typeof(IResourceColor),
          typeof(ViewModelPhysicsConveyor),
          new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Running is a bool? like the visibility flags, and its changes go through the same
        /// OnPropertyValueChanged callback as every other property here.
        /// </summary>
        public static readonly DependencyProperty RunningProperty = DependencyProperty.Register(
         "Running",
         typeof(bool?),
         typeof(ViewModelPhysicsConveyor),
         new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// TargetSpeed, Acceleration and Deceleration take any double; no relation between them,
        /// such as an ordering or sign, is enforced in this class.
        /// </summary>
        public static readonly DependencyProperty TargetSpeedProperty = DependencyProperty.Register(
          "TargetSpeed",
          typeof(double?),
          typeof(ViewModelPhysicsConveyor),
          new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty AccelerationProperty = DependencyProperty.Register(
          "Acceleration",
          typeof(double?),
          typeof(ViewModelPhysicsConveyor),
          new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty DecelerationProperty = DependencyProperty.Register(
        "Deceleration",
        typeof(double?),
        typeof(ViewModelPhysicsConveyor),
        new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// AccelerationTime and DecelerationTime are registered apart from Acceleration and
        /// Deceleration. UseAccelerationTime is just another bool? here, and this class does not
        /// choose between the two pairs or keep them consistent.
        /// </summary>
        public static readonly DependencyProperty AccelerationTimeProperty = DependencyProperty.Register(
           "AccelerationTime",
           typeof(double?),
           typeof(ViewModelPhysicsConveyor),
           new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty DecelerationTimeProperty = DependencyProperty.Register(
          "DecelerationTime",
          typeof(double?),
          typeof(ViewModelPhysicsConveyor),
          new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty ReversedProperty = DependencyProperty.Register(
            "Reversed",
            typeof(bool?),
            typeof(ViewModelPhysicsConveyor),
            new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// BeltDirectionAngle has no range check here, like the cut-off angles, so 720 and -90 are
        /// both stored as given.
        /// </summary>
        public static readonly DependencyProperty BeltDirectionAngleProperty = DependencyProperty.Register(
            "BeltDirectionAngle",
            typeof(double?),
            typeof(ViewModelPhysicsConveyor),
            new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty UseAccelerationTimeProperty = DependencyProperty.Register(
            "UseAccelerationTime",
            typeof(bool?),
            typeof(ViewModelPhysicsConveyor),
            new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Unsigned, so uint? holds 0 through 4,294,967,295 or null. A boxed int, even a positive
        /// one such as 10, fails WPF's exact-type check and must be passed as 10u instead.
        /// </summary>
        public static readonly DependencyProperty DistanceTravelledProperty = DependencyProperty.Register(
           "DistanceTravelled",
           typeof(uint?),
           typeof(ViewModelPhysicsConveyor),
           new UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly DependencyProperty EnableEncoderProperty = DependencyProperty.Register(
            "EnableEncoder",
            typeof(bool?),
            typeof(ViewModelPhysicsConveyor),
            new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Follows the same uint? rules as DistanceTravelled; nothing here keeps DistanceTravelled
        /// at or below this value.
        /// </summary>
        public static readonly DependencyProperty MaxDistanceTravelledProperty = DependencyProperty.Register(
            "MaxDistanceTravelled",
            typeof(uint?),
            typeof(ViewModelPhysicsConveyor),
            new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// This is the only float-typed property. A boxed double such as 0.5 is rejected, so
        /// writers must pass 0.5f.
        /// </summary>
        public static readonly DependencyProperty FrictionProperty = DependencyProperty.Register(
            "Friction",
            typeof(float?),
            typeof(ViewModelPhysicsConveyor),
            new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Refreshes each of the 42 registered properties exactly once through the inherited
        /// one-argument SetValue. A property added above but not listed here is not refreshed by
        /// this method when the selection changes.
        /// </summary>
        protected override void OnSelectedObjectsChanged()
        {
            // The base runs before the refresh, so whatever it updates for the new selection is
            // already in place when each property below is set.
            base.OnSelectedObjectsChanged();

            this.SetValue(ViewModelPhysicsConveyor.ConveyorTypeProperty);
            this.SetValue(ViewModelPhysicsConveyor.ConnectionSourceProperty);
            this.SetValue(ViewModelPhysicsConveyor.ConnectionSourceDistanceProperty);
            this.SetValue(ViewModelPhysicsConveyor.ConnectionDestinationProperty);
            this.SetValue(ViewModelPhysicsConveyor.ConnectionDestinationDistanceProperty);
            this.SetValue(ViewModelPhysicsConveyor.HeightProperty);
            this.SetValue(ViewModelPhysicsConveyor.WidthProperty);
            this.SetValue(ViewModelPhysicsConveyor.LengthProperty);
            this.SetValue(ViewModelPhysicsConveyor.ArcProperty);
            this.SetValue(ViewModelPhysicsConveyor.RadiusProperty);
            this.SetValue(ViewModelPhysicsConveyor.SidePanelHeightProperty);
            this.SetValue(ViewModelPhysicsConveyor.SidePanelWidthProperty);
            this.SetValue(ViewModelPhysicsConveyor.LeftSidePanelHeightProperty);
            this.SetValue(ViewModelPhysicsConveyor.LeftSidePanelWidthProperty);
            this.SetValue(ViewModelPhysicsConveyor.RightSidePanelHeightProperty);
            this.SetValue(ViewModelPhysicsConveyor.RightSidePanelWidthProperty);
            this.SetValue(ViewModelPhysicsConveyor.BeginCutOffAngleProperty);
            this.SetValue(ViewModelPhysicsConveyor.EndCutOffAngleProperty);
            this.SetValue(ViewModelPhysicsConveyor.SurfaceVisibleProperty);
            this.SetValue(ViewModelPhysicsConveyor.BaseVisibleProperty);
            this.SetValue(ViewModelPhysicsConveyor.LeftSidePanelVisibleProperty);
            this.SetValue(ViewModelPhysicsConveyor.RightSidePanelVisibleProperty);
            this.SetValue(ViewModelPhysicsConveyor.LineVisibleProperty);
            this.SetValue(ViewModelPhysicsConveyor.LineWidthProperty);
            this.SetValue(ViewModelPhysicsConveyor.SurfaceColorProperty);
            this.SetValue(ViewModelPhysicsConveyor.BaseColorProperty);
            this.SetValue(ViewModelPhysicsConveyor.LeftSidePanelColorProperty);
            this.SetValue(ViewModelPhysicsConveyor.RightSidePanelColorProperty);
            this.SetValue(ViewModelPhysicsConveyor.LineColorProperty);
            this.SetValue(ViewModelPhysicsConveyor.RunningProperty);
            this.SetValue(ViewModelPhysicsConveyor.TargetSpeedProperty);
            // From here the order differs from the declarations, with AccelerationTime refreshed
            // before Deceleration. Each call stands alone in this method, so the order carries no
            // dependency that this class shows.
            this.SetValue(ViewModelPhysicsConveyor.AccelerationProperty);
            this.SetValue(ViewModelPhysicsConveyor.AccelerationTimeProperty);
            this.SetValue(ViewModelPhysicsConveyor.DecelerationProperty);
            this.SetValue(ViewModelPhysicsConveyor.DecelerationTimeProperty);
            this.SetValue(ViewModelPhysicsConveyor.ReversedProperty);
            this.SetValue(ViewModelPhysicsConveyor.BeltDirectionAngleProperty);
            this.SetValue(ViewModelPhysicsConveyor.UseAccelerationTimeProperty);
            this.SetValue(ViewModelPhysicsConveyor.DistanceTravelledProperty);
            this.SetValue(ViewModelPhysicsConveyor.EnableEncoderProperty);
            this.SetValue(ViewModelPhysicsConveyor.MaxDistanceTravelledProperty);
            // Friction is refreshed last, matching its place as the last registration.
            this.SetValue(ViewModelPhysicsConveyor.FrictionProperty);
        }
    }
}
