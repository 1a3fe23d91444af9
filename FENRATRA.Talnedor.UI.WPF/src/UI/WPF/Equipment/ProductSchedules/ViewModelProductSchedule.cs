/*
 * Backs the product schedule panel with dependency properties on a ViewModelEquipment. A selection
 * change first runs the base handler and then sets DesignerProject from the editor's project, or
 * clears it when there is no editor. After that, each of the twenty-eight other properties is
 * passed to the inherited one-argument SetValue, in the same order they are registered. Every
 * property has a nullable or reference type with a null default, and each registers
 * OnPropertyValueChanged, so all of their changes reach that one static callback.
 */
using FENRATRA.Talnedor.Equipment;
using FENRATRA.Talnedor.Editors.Designer;
using System;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.ProductSchedules
{
    /// <summary>
    /// Editor, the one-argument SetValue and OnPropertyValueChanged are inherited through
    /// ViewModelEquipment; none of them is declared in this class.
    /// </summary>
    public class ViewModelProductSchedule : ViewModelEquipment
    {
        public ViewModelProductSchedule(Talnedor.ISym3BaseEditor editor)
            : base(editor)
        {

        }

        /// <summary>
        /// base.OnSelectedObjectsChanged runs before this class sets any of its own properties.
        /// </summary>
        protected override void OnSelectedObjectsChanged()
        {
            base.OnSelectedObjectsChanged();

            // DesignerProject becomes null whenever there is no editor, instead of keeping the
            // previous editor's project.
            if (Editor != null)
            {
                // Editor.Project is stored as it is, with no check here that it is non-null.
                SetValue(DesignerProjectProperty, Editor.Project);
            }
            else
            {
                SetValue(DesignerProjectProperty, null);
            }
            // These calls follow the order of the registrations below. A property added to the
            // Metadata region needs its own call here, or this handler will not refresh it on a
            // selection change.
            SetValue(ProfileTypeProperty);
            SetValue(StartTimeProperty);
            SetValue(EndTimeProperty);
            SetValue(EnabledProperty);
            SetValue(TotalProductsProperty);
            SetValue(ProductOrientationProperty);
            SetValue(ProductShapeProperty);
            SetValue(ProductShapeObjectProperty);
            SetValue(MinGapDistanceProperty);
            SetValue(MinProductLengthProperty);
            SetValue(MaxProductLengthProperty);
            SetValue(MinProductWidthProperty);
            SetValue(MaxProductWidthProperty);
            SetValue(MinProductHeightProperty);
            SetValue(MaxProductHeightProperty);
            SetValue(DestinationNameProperty);
            SetValue(MaxQueueSizeProperty);
            SetValue(QueueSizeProperty);
            SetValue(MinLateralOffsetProperty);
            SetValue(MaxLateralOffsetProperty);
            SetValue(EnsureProductFitEquipmentProperty);
            SetValue(MaxProductsEnabledProperty);
            SetValue(MaxProductsProperty);
            SetValue(AngleProperty);
            SetValue(InsertDistanceProperty);
            SetValue(LoopSteppedRatesProperty);
            SetValue(FrictionProperty);
            SetValue(MassProperty);
        }

        #region Metadata

        /// <summary>
        /// Unlike the other properties, DesignerProject is set with an explicit value rather than
        /// through the one-argument SetValue, and it is typed as ISym3Project.
        /// </summary>
        public static readonly System.Windows.DependencyProperty DesignerProjectProperty =
            System.Windows.DependencyProperty.Register("DesignerProject", typeof(Talnedor.ISym3Project), typeof(ViewModelProductSchedule), new System.Windows.UIPropertyMetadata(null, OnPropertyValueChanged));
        
        /// <summary>
        /// ProfileType is wrapped in Nullable, so its default is no value rather than the enum's
        /// zero value.
        /// </summary>
        public static readonly System.Windows.DependencyProperty ProfileTypeProperty =
            System.Windows.DependencyProperty.Register("ProfileType", typeof(ProfileType?), typeof(ViewModelProductSchedule), new System.Windows.UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// StartTime and EndTime are DateTime? from System. This class does not require StartTime
        /// to fall before EndTime.
        /// </summary>
        public static readonly System.Windows.DependencyProperty StartTimeProperty =
            System.Windows.DependencyProperty.Register("StartTime", typeof(DateTime?), typeof(ViewModelProductSchedule), new System.Windows.UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly System.Windows.DependencyProperty EndTimeProperty =
            System.Windows.DependencyProperty.Register("EndTime", typeof(DateTime?), typeof(ViewModelProductSchedule), new System.Windows.UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Enabled is bool?, and it starts as null rather than false.
        /// </summary>
        public static readonly System.Windows.DependencyProperty EnabledProperty =
            System.Windows.DependencyProperty.Register("Enabled", typeof(bool?), typeof(ViewModelProductSchedule), new System.Windows.UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// TotalProducts is registered as double?, so it can hold fractional values, while
        /// MaxProducts further down is uint?.
        /// </summary>
        public static readonly System.Windows.DependencyProperty TotalProductsProperty =
            System.Windows.DependencyProperty.Register("TotalProducts", typeof(double?), typeof(ViewModelProductSchedule), new System.Windows.UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// ProductOrientation is qualified with Talnedor.Equipment and made nullable, so its
        /// default is no orientation.
        /// </summary>
        public static readonly System.Windows.DependencyProperty ProductOrientationProperty =
            System.Windows.DependencyProperty.Register("ProductOrientation", typeof(Talnedor.Equipment.ProductOrientation?), typeof(ViewModelProductSchedule), new System.Windows.UIPropertyMetadata(null, OnPropertyValueChanged));
        
        /// <summary>
        /// ProductShape holds a string and ProductShapeObject holds an IProductShape reference.
        /// Both are refreshed on each selection change, ProductShape first.
        /// </summary>
        public static readonly System.Windows.DependencyProperty ProductShapeProperty =
            System.Windows.DependencyProperty.Register("ProductShape", typeof(string), typeof(ViewModelProductSchedule), new System.Windows.UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly System.Windows.DependencyProperty ProductShapeObjectProperty =
            System.Windows.DependencyProperty.Register("ProductShapeObject", typeof(IProductShape), typeof(ViewModelProductSchedule), new System.Windows.UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// MinGapDistance and each Min/Max pair after it are double? and start as null. This class
        /// sets no relation between a Min value and its matching Max.
        /// </summary>
        public static readonly System.Windows.DependencyProperty MinGapDistanceProperty =
            System.Windows.DependencyProperty.Register("MinGapDistance", typeof(double?), typeof(ViewModelProductSchedule), new System.Windows.UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly System.Windows.DependencyProperty MinProductLengthProperty =
            System.Windows.DependencyProperty.Register("MinProductLength", typeof(double?), typeof(ViewModelProductSchedule), new System.Windows.UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly System.Windows.DependencyProperty MaxProductLengthProperty =
            System.Windows.DependencyProperty.Register("MaxProductLength", typeof(double?), typeof(ViewModelProductSchedule), new System.Windows.UIPropertyMetadata(null, OnPropertyValueChanged));
        
        public static readonly System.Windows.DependencyProperty MinProductWidthProperty =
            System.Windows.DependencyProperty.Register("MinProductWidth", typeof(double?), typeof(ViewModelProductSchedule), new System.Windows.UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly System.Windows.DependencyProperty MaxProductWidthProperty =
            System.Windows.DependencyProperty.Register("MaxProductWidth", typeof(double?), typeof(ViewModelProductSchedule), new System.Windows.UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly System.Windows.DependencyProperty MinProductHeightProperty =
            System.Windows.DependencyProperty.Register("MinProductHeight", typeof(double?), typeof(ViewModelProductSchedule), new System.Windows.UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly System.Windows.DependencyProperty MaxProductHeightProperty =
            System.Windows.DependencyProperty.Register("MaxProductHeight", typeof(double?), typeof(ViewModelProductSchedule), new System.Windows.UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// DestinationName is a string with a null default, so an unset destination is null, not
        /// empty.
        /// </summary>
        public static readonly System.Windows.DependencyProperty DestinationNameProperty =
            System.Windows.DependencyProperty.Register("DestinationName", typeof(string), typeof(ViewModelProductSchedule), new System.Windows.UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// MaxQueueSize and QueueSize are int?, so the type allows negative values, and this class
        /// gives them no range. QueueSize is refreshed right after MaxQueueSize.
        /// </summary>
        public static readonly System.Windows.DependencyProperty MaxQueueSizeProperty =
            System.Windows.DependencyProperty.Register("MaxQueueSize", typeof(int?), typeof(ViewModelProductSchedule), new System.Windows.UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly System.Windows.DependencyProperty QueueSizeProperty =
            System.Windows.DependencyProperty.Register("QueueSize", typeof(int?), typeof(ViewModelProductSchedule), new System.Windows.UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// MinLateralOffset and MaxLateralOffset are double? like the product size bounds, and they
        /// are refreshed as a pair, minimum first.
        /// </summary>
        public static readonly System.Windows.DependencyProperty MinLateralOffsetProperty =
            System.Windows.DependencyProperty.Register("MinLateralOffset", typeof(double?), typeof(ViewModelProductSchedule), new System.Windows.UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly System.Windows.DependencyProperty MaxLateralOffsetProperty =
            System.Windows.DependencyProperty.Register("MaxLateralOffset", typeof(double?), typeof(ViewModelProductSchedule), new System.Windows.UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// EnsureProductFitEquipment, MaxProductsEnabled and LoopSteppedRates are bool?, so each
        /// can be true, false or null.
        /// </summary>
        public static readonly System.Windows.DependencyProperty EnsureProductFitEquipmentProperty =
            System.Windows.DependencyProperty.Register("EnsureProductFitEquipment", typeof(bool?), typeof(ViewModelProductSchedule), new System.Windows.UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly System.Windows.DependencyProperty MaxProductsEnabledProperty =
            System.Windows.DependencyProperty.Register("MaxProductsEnabled", typeof(bool?), typeof(ViewModelProductSchedule), new System.Windows.UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// MaxProducts is uint?, so it cannot go negative. It is refreshed directly after
        /// MaxProductsEnabled.
        /// </summary>
        public static readonly System.Windows.DependencyProperty MaxProductsProperty =
            System.Windows.DependencyProperty.Register("MaxProducts", typeof(uint?), typeof(ViewModelProductSchedule), new System.Windows.UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Angle and InsertDistance are double? with a null default, and they are refreshed in this
        /// order, just before LoopSteppedRates.
        /// </summary>
        public static readonly System.Windows.DependencyProperty AngleProperty =
            System.Windows.DependencyProperty.Register("Angle", typeof(double?), typeof(ViewModelProductSchedule), new System.Windows.UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly System.Windows.DependencyProperty InsertDistanceProperty =
            System.Windows.DependencyProperty.Register("InsertDistance", typeof(double?), typeof(ViewModelProductSchedule), new System.Windows.UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly System.Windows.DependencyProperty LoopSteppedRatesProperty =
            System.Windows.DependencyProperty.Register("LoopSteppedRates", typeof(bool?), typeof(ViewModelProductSchedule), new System.Windows.UIPropertyMetadata(null, OnPropertyValueChanged));

        /// <summary>
        /// Friction and Mass use the same name, type and callback as the matching properties in the
        /// product generator view model, and they are the last two properties this handler
        /// refreshes.
        /// </summary>
        public static readonly System.Windows.DependencyProperty FrictionProperty =
            System.Windows.DependencyProperty.Register("Friction", typeof(double?), typeof(ViewModelProductSchedule), new System.Windows.UIPropertyMetadata(null, OnPropertyValueChanged));

        public static readonly System.Windows.DependencyProperty MassProperty =
            System.Windows.DependencyProperty.Register("Mass", typeof(double?), typeof(ViewModelProductSchedule), new System.Windows.UIPropertyMetadata(null, OnPropertyValueChanged));


        #endregion
    }
}
