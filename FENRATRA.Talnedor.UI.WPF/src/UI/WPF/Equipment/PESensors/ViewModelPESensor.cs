/*
 * View model behind the photoeye sensor panel, adding ten dependency properties to
 * ViewModelEquipment for geometry, operation status and visuals. Each is registered with a null
 * default and the shared ViewModelBaseEntity.OnPropertyValueChanged callback. On every selection
 * change the base handler runs first, and then each property is handed to the base's one-argument
 * SetValue, which is not DependencyObject's two-argument overload.
 */
using FENRATRA.Talnedor.Equipment;
using System.Windows;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.PESensors
{
	/// <summary>View model of the photoeye sensor object.</summary>
	public class ViewModelPESensor : ViewModelEquipment
	{
		/// <summary>
		/// The editor is only passed to the base constructor, and this class keeps no per-instance
		/// fields of its own.
		/// </summary>
		public ViewModelPESensor(ISym3BaseEditor editor) : base(editor) { }

		/// <summary>Selected equipment changed.</summary>
		protected override void OnSelectedObjectsChanged()
		{
			// Kept first, so the base handling is finished before the ten properties below are
			// visited.
			base.OnSelectedObjectsChanged();
			// geometry
			SetValue(PathDistanceProperty);
			// Each of the ten registered properties has exactly one call in this method, so a
			// property added below needs a matching call here too.
			SetValue(BeamWidthProperty);
			SetValue(HeadSizeProperty);
			SetValue(LengthProperty);
			SetValue(FreePositioningProperty);
			//operation
			SetValue(StatusProperty);
			// visual
			SetValue(BeamVisibleProperty);
			SetValue(BeamColorProperty);
			SetValue(IndicatorsVisibleProperty);
			SetValue(IndicatorsColorProperty);
		}

		#region Dependency Property Properties
		/// <summary>
		/// Nullable double? and bool? types with a null default let a property hold no value at all
		/// rather than 0 or false.
		/// </summary>
		public static readonly DependencyProperty PathDistanceProperty = DependencyProperty.Register("PathDistance", typeof(double?), typeof(ViewModelPESensor), new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));
		public static readonly DependencyProperty BeamWidthProperty = DependencyProperty.Register("BeamWidth", typeof(double?), typeof(ViewModelPESensor), new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));
		public static readonly DependencyProperty HeadSizeProperty = DependencyProperty.Register("HeadSize", typeof(double?), typeof(ViewModelPESensor), new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));
		/// <summary>
		/// Register throws ArgumentException when one owner type registers the same name twice. The
		/// "Length" name in ViewModelTiltTraySorter is still allowed because its owner type
		/// differs.
		/// </summary>
		public static readonly DependencyProperty LengthProperty = DependencyProperty.Register("Length", typeof(double?), typeof(ViewModelPESensor), new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));
		public static readonly DependencyProperty FreePositioningProperty = DependencyProperty.Register("FreePositioning", typeof(bool?), typeof(ViewModelPESensor), new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));
		public static readonly DependencyProperty StatusProperty = DependencyProperty.Register("Status", typeof(bool?), typeof(ViewModelPESensor), new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));
		public static readonly DependencyProperty BeamVisibleProperty = DependencyProperty.Register("BeamVisible", typeof(bool?), typeof(ViewModelPESensor), new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));
		/// <summary>
		/// BeamColor and IndicatorsColor hold IResourceColor, a reference type, so their null
		/// default needs no nullable wrapper.
		/// </summary>
		public static readonly DependencyProperty BeamColorProperty = DependencyProperty.Register("BeamColor", typeof(IResourceColor), typeof(ViewModelPESensor), new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));
		public static readonly DependencyProperty IndicatorsVisibleProperty = DependencyProperty.Register("IndicatorsVisible", typeof(bool?), typeof(ViewModelPESensor), new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));
		public static readonly DependencyProperty IndicatorsColorProperty = DependencyProperty.Register("IndicatorsColor", typeof(IResourceColor), typeof(ViewModelPESensor), new UIPropertyMetadata(null, ViewModelBaseEntity.OnPropertyValueChanged));
		#endregion
	}
}
