using FENRATRA.Talnedor.Equipment;
using System.Windows;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.CrossBeltSorters
{
    /// <summary>
    /// Represents a View Model for the Cross Belt Sorter.
    /// </summary>
    public class ViewModelCrossBeltSorter : ViewModelEquipment
    {
        #region Constructor

        /// <summary>
        /// Creates a new <see cref="ViewModelCrossBeltSorter"/>, for the given <see cref="ISym3BaseEditor"/>.
        /// </summary>
        /// <param name="editor">The application UI Editor.</param>
        public ViewModelCrossBeltSorter(ISym3BaseEditor editor) : base(editor) { }

        #endregion // Constructor

        #region Overrides

        /// <summary>
        /// Runs each time the selection behind this panel changes, so every property listed below
        /// is set again for the new selection.
        /// </summary>
        protected override void OnSelectedObjectsChanged()
        {
            // Keep the base call first so whatever state it updates for the new selection is in
            // place before the properties below are set.
            base.OnSelectedObjectsChanged();

            // Each call passes one registered property to SetValue. A property added to the class
            // only reaches the panel on a selection change if it is also listed here.
            SetValue(LengthProperty);
            SetValue(IslandWidthProperty);
            SetValue(IslandHeightProperty);
            SetValue(IslandLengthProperty);
            SetValue(IslandGapSizeProperty);
            SetValue(NumIslandsProperty);
            SetValue(BeltWidthProperty);
            SetValue(NumBeltsPerIslandProperty);
            SetValue(RunningProperty);
            SetValue(SpeedProperty);
            SetValue(DefaultSpeedProperty);
            SetValue(BeltSpeedProperty);
            SetValue(ProductCountProperty);
            SetValue(NumOccupiedIslandsProperty);
            SetValue(NumOccupiedBeltsProperty);
            SetValue(OversizeThresholdProperty);
            SetValue(TrackingModeProperty);
            SetValue(ReferenceIslandProperty);
            SetValue(ReferenceOffsetProperty);
            SetValue(ExitWindowProperty);
            SetValue(TargetSpeedProperty);
            SetValue(AccelerationEnabledProperty);
            SetValue(AccelerationProperty);
            SetValue(AccelerationTimeProperty);
            SetValue(DecelerationProperty);
            SetValue(DecelerationTimeProperty);
            SetValue(UseAccelerationTimeProperty);
            SetValue(StartStopStatusProperty);
            SetValue(DistanceTravelledProperty);
            SetValue(EnableEncoderProperty);
            SetValue(MaxDistanceTravelledProperty);
            // The visibility and colour properties for the base, islands and belts are set in
            // pairs, each flag followed by its colour.
            SetValue(BaseVisibleProperty);
            SetValue(BaseColorProperty);
            SetValue(IslandsVisibleProperty);
            SetValue(IslandsColorProperty);
            SetValue(BeltsVisibleProperty);
            SetValue(BeltsColorProperty);
            SetValue(BeltLabelZeroBasedProperty);
        }

        #endregion // Overrides

        #region Data Model Mapping Properties

        /// <summary>
        /// Identifies the <see cref="Length"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty LengthProperty = DependencyProperty.Register("Length",
           typeof(double?), typeof(ViewModelCrossBeltSorter), new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Identifies the <see cref="IslandWidth"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty IslandWidthProperty = DependencyProperty.Register("IslandWidth",
           typeof(double?), typeof(ViewModelCrossBeltSorter), new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Identifies the <see cref="IslandHeight"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty IslandHeightProperty = DependencyProperty.Register("IslandHeight",
           typeof(double?), typeof(ViewModelCrossBeltSorter), new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Identifies the <see cref="IslandLength"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty IslandLengthProperty = DependencyProperty.Register("IslandLength",
           typeof(double?), typeof(ViewModelCrossBeltSorter), new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Identifies the <see cref="IslandGapSize"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty IslandGapSizeProperty = DependencyProperty.Register("IslandGapSize",
           typeof(double?), typeof(ViewModelCrossBeltSorter), new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Identifies the <see cref="NumIslands"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty NumIslandsProperty = DependencyProperty.Register("NumIslands",
           typeof(int?), typeof(ViewModelCrossBeltSorter), new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Identifies the <see cref="BeltWidth"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty BeltWidthProperty = DependencyProperty.Register("BeltWidth",
           typeof(double?), typeof(ViewModelCrossBeltSorter), new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Identifies the <see cref="NumBeltsPerIsland"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty NumBeltsPerIslandProperty = DependencyProperty.Register("NumBeltsPerIsland",
           typeof(int?), typeof(ViewModelCrossBeltSorter), new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Identifies the <see cref="Running"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty RunningProperty = DependencyProperty.Register("Running",
           typeof(bool?), typeof(ViewModelCrossBeltSorter), new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Identifies the <see cref="Speed"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty SpeedProperty = DependencyProperty.Register("Speed",
           typeof(double?), typeof(ViewModelCrossBeltSorter), new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Identifies the <see cref="DefaultSpeed"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty DefaultSpeedProperty = DependencyProperty.Register("DefaultSpeed",
           typeof(double?), typeof(ViewModelCrossBeltSorter), new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Identifies the <see cref="BeltSpeed"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty BeltSpeedProperty = DependencyProperty.Register("BeltSpeed",
           typeof(double?), typeof(ViewModelCrossBeltSorter), new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Identifies the <see cref="ProductCount"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ProductCountProperty = DependencyProperty.Register("ProductCount",
           typeof(int?), typeof(ViewModelCrossBeltSorter), new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Identifies the <see cref="NumOccupiedIslands"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty NumOccupiedIslandsProperty = DependencyProperty.Register("NumOccupiedIslands",
           typeof(int?), typeof(ViewModelCrossBeltSorter), new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Identifies the <see cref="NumOccupiedBelts"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty NumOccupiedBeltsProperty = DependencyProperty.Register("NumOccupiedBelts",
           typeof(int?), typeof(ViewModelCrossBeltSorter), new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Identifies the <see cref="OversizeThreshold"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty OversizeThresholdProperty = DependencyProperty.Register("OversizeThreshold",
           typeof(double?), typeof(ViewModelCrossBeltSorter), new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Identifies the <see cref="TrackingMode"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty TrackingModeProperty = DependencyProperty.Register("TrackingMode",
           typeof(TrackingMode?), typeof(ViewModelCrossBeltSorter), new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Identifies the <see cref="ReferenceIsland"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ReferenceIslandProperty = DependencyProperty.Register("ReferenceIsland",
           typeof(int?), typeof(ViewModelCrossBeltSorter), new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Identifies the <see cref="ReferenceOffset"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ReferenceOffsetProperty = DependencyProperty.Register("ReferenceOffset",
           typeof(double?), typeof(ViewModelCrossBeltSorter), new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Identifies the <see cref="ExitWindow"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ExitWindowProperty = DependencyProperty.Register("ExitWindow",
           typeof(double?), typeof(ViewModelCrossBeltSorter), new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Identifies the <see cref="TargetSpeed"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty TargetSpeedProperty = DependencyProperty.Register("TargetSpeed",
           typeof(double?), typeof(ViewModelCrossBeltSorter), new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Identifies the <see cref="AccelerationEnabled"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty AccelerationEnabledProperty = DependencyProperty.Register("AccelerationEnabled",
           typeof(bool?), typeof(ViewModelCrossBeltSorter), new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Identifies the <see cref="Acceleration"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty AccelerationProperty = DependencyProperty.Register("Acceleration",
           typeof(double?), typeof(ViewModelCrossBeltSorter), new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Identifies the <see cref="AccelerationTime"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty AccelerationTimeProperty = DependencyProperty.Register("AccelerationTime",
           typeof(double?), typeof(ViewModelCrossBeltSorter), new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Identifies the <see cref="Deceleration"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty DecelerationProperty = DependencyProperty.Register("Deceleration",
           typeof(double?), typeof(ViewModelCrossBeltSorter), new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Identifies the <see cref="DecelerationTime"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty DecelerationTimeProperty = DependencyProperty.Register("DecelerationTime",
           typeof(double?), typeof(ViewModelCrossBeltSorter), new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Identifies the <see cref="UseAccelerationTime"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty UseAccelerationTimeProperty = DependencyProperty.Register("UseAccelerationTime",
           typeof(bool?), typeof(ViewModelCrossBeltSorter), new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Identifies the <see cref="StartStopStatus"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty StartStopStatusProperty = DependencyProperty.Register("StartStopStatus",
           typeof(string), typeof(ViewModelCrossBeltSorter), new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Identifies the <see cref="DistanceTravelled"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty DistanceTravelledProperty = DependencyProperty.Register("DistanceTravelled",
           typeof(uint?), typeof(ViewModelCrossBeltSorter), new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Identifies the <see cref="EnableEncoder"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty EnableEncoderProperty = DependencyProperty.Register("EnableEncoder",
           typeof(bool?), typeof(ViewModelCrossBeltSorter), new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Identifies the <see cref="MaxDistanceTravelled"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty MaxDistanceTravelledProperty = DependencyProperty.Register("MaxDistanceTravelled",
           typeof(uint?), typeof(ViewModelCrossBeltSorter), new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Identifies the <see cref="BaseVisible"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty BaseVisibleProperty = DependencyProperty.Register("BaseVisible",
           typeof(bool?), typeof(ViewModelCrossBeltSorter), new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Identifies the <see cref="BaseColor"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty BaseColorProperty = DependencyProperty.Register("BaseColor",
           typeof(IResourceColor), typeof(ViewModelCrossBeltSorter), new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Identifies the <see cref="IslandsVisible"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty IslandsVisibleProperty = DependencyProperty.Register("IslandsVisible",
           typeof(bool?), typeof(ViewModelCrossBeltSorter), new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Identifies the <see cref="IslandsColor"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty IslandsColorProperty = DependencyProperty.Register("IslandsColor",
           typeof(IResourceColor), typeof(ViewModelCrossBeltSorter), new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Identifies the <see cref="BeltsVisible"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty BeltsVisibleProperty = DependencyProperty.Register("BeltsVisible",
           typeof(bool?), typeof(ViewModelCrossBeltSorter), new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Identifies the <see cref="BeltsColor"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty BeltsColorProperty = DependencyProperty.Register("BeltsColor",
           typeof(IResourceColor), typeof(ViewModelCrossBeltSorter), new UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Identifies the <see cref="BeltLabelZeroBased"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty BeltLabelZeroBasedProperty = DependencyProperty.Register("BeltLabelZeroBased",
           typeof(bool?), typeof(ViewModelCrossBeltSorter), new UIPropertyMetadata(null, OnPropertyValueChanged));

        #endregion // Data Model Mapping Properties
    }
}
