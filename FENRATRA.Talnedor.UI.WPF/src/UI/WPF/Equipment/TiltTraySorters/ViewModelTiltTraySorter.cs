/*
 * View model for the tilt tray sorter, declaring twenty-two dependency properties grouped as
 * general layout, operation, configuration and visuals. Each is registered with a null default and
 * the shared ViewModelBaseEntity.OnPropertyValueChanged callback. OnSelectedObjectsChanged runs
 * the ViewModelEquipment handler and then passes every property, group by group, to the base's
 * one-argument SetValue. Counts such as NumTrays, ProductCount, NumOccupiedTrays and ReferenceTray
 * are int?, sizes and speeds are double?, switches are bool?, the tracking mode is a nullable
 * TrackingMode, and the three colour properties are IResourceColor.
 */
using FENRATRA.Talnedor.Equipment;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.TiltTraySorters
{
	/// <summary>Tilt Tray Sorter view model.</summary>
	public class ViewModelTiltTraySorter : ViewModelEquipment
	{
		/// <summary>Constructor.</summary>
		public ViewModelTiltTraySorter(ISym3BaseEditor editor) : base(editor) { }

		/// <summary>Selected equipment changed.</summary>
		protected override void OnSelectedObjectsChanged()
		{
			// The base handler runs before any of the twenty-two per-property calls below.
			base.OnSelectedObjectsChanged();
			// general
			SetValue(LengthProperty);
			// Every registered property has exactly one call in this method. A property added to
			// the class needs both a Register line and a call here.
			SetValue(TrayWidthProperty);
			SetValue(TrayHeightProperty);
			SetValue(TrayLengthProperty);
			SetValue(TrayGapSizeProperty);
			// NumTrays is int?, unlike the double? tray dimensions passed just before it.
			SetValue(NumTraysProperty);
			// operation
			SetValue(RunningProperty);
			// Running is bool? and Speed is double?, while ProductCount and NumOccupiedTrays
			// further down are int?.
			SetValue(SpeedProperty);
			SetValue(TiltSpeedProperty);
			SetValue(ProductCountProperty);
			SetValue(NumOccupiedTraysProperty);
			// configuration
			SetValue(OversizeThresholdProperty);
			SetValue(DisableConsecutiveExitProperty);
			// This property was registered with nameof(TrackingMode), which yields the text
			// "TrackingMode", so its name follows the same pattern as the string literals used for
			// the others.
			SetValue(TrackingModeProperty);
			// ReferenceTray is int?, while ReferenceOffset and TiltWindow are double?.
			SetValue(ReferenceTrayProperty);
			SetValue(ReferenceOffsetProperty);
			SetValue(TiltWindowProperty);
			// visual
			SetValue(BaseVisibleProperty);
			// BaseColor and TraysColor hold IResourceColor values, a reference type whose default
			// is null as well.
			SetValue(BaseColorProperty);
			SetValue(TraysVisibleProperty);
			SetValue(TraysColorProperty);
			// This is both the last call and the last registration, so the calls and the
			// registrations line up one to one.
			SetValue(TrayLabelZeroBasedProperty);
		}

		// properties
		/// <summary>This part's <see cref="TiltTraySorter"/> Length dependency property.</summary>
		public static readonly System.Windows.DependencyProperty LengthProperty = System.Windows.DependencyProperty.Register("Length", typeof(double?), typeof(ViewModelTiltTraySorter), new System.Windows.UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));
		/// <summary>This part's <see cref="TiltTraySorter"/> TrayWidth dependency property.</summary>
		public static readonly System.Windows.DependencyProperty TrayWidthProperty = System.Windows.DependencyProperty.Register("TrayWidth", typeof(double?), typeof(ViewModelTiltTraySorter), new System.Windows.UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));
		/// <summary>This part's <see cref="TiltTraySorter"/> TrayHeight dependency property.</summary>
		public static readonly System.Windows.DependencyProperty TrayHeightProperty = System.Windows.DependencyProperty.Register("TrayHeight", typeof(double?), typeof(ViewModelTiltTraySorter), new System.Windows.UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));
		/// <summary>This part's <see cref="TiltTraySorter"/> TrayLength dependency property.</summary>
		public static readonly System.Windows.DependencyProperty TrayLengthProperty = System.Windows.DependencyProperty.Register("TrayLength", typeof(double?), typeof(ViewModelTiltTraySorter), new System.Windows.UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));
		/// <summary>This part's <see cref="TiltTraySorter"/> TrayGapSize dependency property.</summary>
		public static readonly System.Windows.DependencyProperty TrayGapSizeProperty = System.Windows.DependencyProperty.Register("TrayGapSize", typeof(double?), typeof(ViewModelTiltTraySorter), new System.Windows.UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));
		/// <summary>This part's <see cref="TiltTraySorter"/> NumTrays dependency property.</summary>
		public static readonly System.Windows.DependencyProperty NumTraysProperty = System.Windows.DependencyProperty.Register("NumTrays", typeof(int?), typeof(ViewModelTiltTraySorter), new System.Windows.UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));
		/// <summary>This part's <see cref="TiltTraySorter"/> Running dependency property.</summary>
		public static readonly System.Windows.DependencyProperty RunningProperty = System.Windows.DependencyProperty.Register("Running", typeof(bool?), typeof(ViewModelTiltTraySorter), new System.Windows.UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));
		/// <summary>This part's <see cref="TiltTraySorter"/> Speed dependency property.</summary>
		public static readonly System.Windows.DependencyProperty SpeedProperty = System.Windows.DependencyProperty.Register("Speed", typeof(double?), typeof(ViewModelTiltTraySorter), new System.Windows.UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));
		/// <summary>This part's <see cref="TiltTraySorter"/> TiltSpeed dependency property.</summary>
		public static readonly System.Windows.DependencyProperty TiltSpeedProperty = System.Windows.DependencyProperty.Register("TiltSpeed", typeof(double?), typeof(ViewModelTiltTraySorter), new System.Windows.UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));
		/// <summary>This part's <see cref="TiltTraySorter"/> ProductCount dependency property.</summary>
		public static readonly System.Windows.DependencyProperty ProductCountProperty = System.Windows.DependencyProperty.Register("ProductCount", typeof(int?), typeof(ViewModelTiltTraySorter), new System.Windows.UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));
		/// <summary>This part's <see cref="TiltTraySorter"/> NumOccupiedTrays dependency property.</summary>
		public static readonly System.Windows.DependencyProperty NumOccupiedTraysProperty = System.Windows.DependencyProperty.Register("NumOccupiedTrays", typeof(int?), typeof(ViewModelTiltTraySorter), new System.Windows.UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));
		/// <summary>This part's <see cref="TiltTraySorter"/> OversizeThreshold dependency property.</summary>
		public static readonly System.Windows.DependencyProperty OversizeThresholdProperty = System.Windows.DependencyProperty.Register("OversizeThreshold", typeof(double?), typeof(ViewModelTiltTraySorter), new System.Windows.UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));
		/// <summary>This part's <see cref="TiltTraySorter"/> DisableConsecutiveExit dependency property.</summary>
		public static readonly System.Windows.DependencyProperty DisableConsecutiveExitProperty = System.Windows.DependencyProperty.Register("DisableConsecutiveExit", typeof(bool?), typeof(ViewModelTiltTraySorter), new System.Windows.UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));
		/// <summary>This part's <see cref="TiltTraySorter"/> TrackingMode dependency property.</summary>
		public static readonly System.Windows.DependencyProperty TrackingModeProperty = System.Windows.DependencyProperty.Register(nameof(TrackingMode), typeof(TrackingMode?), typeof(ViewModelTiltTraySorter), new System.Windows.UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));
		/// <summary>This part's <see cref="TiltTraySorter"/> ReferenceTray dependency property.</summary>
		public static readonly System.Windows.DependencyProperty ReferenceTrayProperty = System.Windows.DependencyProperty.Register("ReferenceTray", typeof(int?), typeof(ViewModelTiltTraySorter), new System.Windows.UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));
		/// <summary>This part's <see cref="TiltTraySorter"/> ReferenceOffset dependency property.</summary>
		public static readonly System.Windows.DependencyProperty ReferenceOffsetProperty = System.Windows.DependencyProperty.Register("ReferenceOffset", typeof(double?), typeof(ViewModelTiltTraySorter), new System.Windows.UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));
		/// <summary>This part's <see cref="TiltTraySorter"/> TiltWindow dependency property.</summary>
		public static readonly System.Windows.DependencyProperty TiltWindowProperty = System.Windows.DependencyProperty.Register("TiltWindow", typeof(double?), typeof(ViewModelTiltTraySorter), new System.Windows.UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));
		/// <summary>This part's <see cref="TiltTraySorter"/> BaseVisible dependency property.</summary>
		public static readonly System.Windows.DependencyProperty BaseVisibleProperty = System.Windows.DependencyProperty.Register("BaseVisible", typeof(bool?), typeof(ViewModelTiltTraySorter), new System.Windows.UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));
		/// <summary>This part's <see cref="TiltTraySorter"/> BaseColor dependency property.</summary>
		public static readonly System.Windows.DependencyProperty BaseColorProperty = System.Windows.DependencyProperty.Register("BaseColor", typeof(IResourceColor), typeof(ViewModelTiltTraySorter), new System.Windows.UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));
		/// <summary>This part's <see cref="TiltTraySorter"/> TraysVisible dependency property.</summary>
		public static readonly System.Windows.DependencyProperty TraysVisibleProperty = System.Windows.DependencyProperty.Register("TraysVisible", typeof(bool?), typeof(ViewModelTiltTraySorter), new System.Windows.UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));
		/// <summary>This part's <see cref="TiltTraySorter"/> TraysColor dependency property.</summary>
		public static readonly System.Windows.DependencyProperty TraysColorProperty = System.Windows.DependencyProperty.Register("TraysColor", typeof(IResourceColor), typeof(ViewModelTiltTraySorter), new System.Windows.UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));
		/// <summary>This part's <see cref="TiltTraySorter"/> TrayLabelZeroBased dependency property.</summary>
		public static readonly System.Windows.DependencyProperty TrayLabelZeroBasedProperty = System.Windows.DependencyProperty.Register("TrayLabelZeroBased", typeof(bool?), typeof(ViewModelTiltTraySorter), new System.Windows.UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));
	}
}
