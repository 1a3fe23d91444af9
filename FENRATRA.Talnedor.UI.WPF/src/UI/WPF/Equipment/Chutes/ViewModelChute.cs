/*
 * Exposes the editable settings of the selected chute equipment as WPF dependency properties, so
 * panels such as ChutesPartKinematics can bind to them. Each property is registered with a null
 * default and the inherited OnPropertyValueChanged callback. Each has a nullable type, so null is
 * its value until it is first filled. When the selection changes, OnSelectedObjectsChanged lets
 * the base class react first. It then calls the base class's one-argument SetValue for every
 * registered property, which is the only assignment this class makes to them.
 */
using FENRATRA.Talnedor.Equipment;
using FENRATRA.Talnedor.Interfaces;
using FENRATRA.UI;
using System.Windows;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.Chutes
{
	/// <summary>
	/// Derives from ViewModelEquipment, which supplies the constructor taking the editor, the
	/// OnSelectedObjectsChanged hook, the one-argument SetValue and OnPropertyValueChanged used
	/// below.
	/// </summary>
	public class ViewModelChute : ViewModelEquipment
	{
		/// <summary>
		/// The editor is handed straight to the base constructor. This class adds no instance state
		/// beyond its static property registrations.
		/// </summary>
		public ViewModelChute(ISym3BaseEditor editor) : base(editor)
		{
		}

		#region Properties
		/// <summary>
		/// The owner type ViewModelChute keeps these names apart from identical names such as
		/// ConnectionSource registered by ViewModelXRayMachine. WPF throws if the same name is
		/// registered twice on the same owner.
		/// </summary>
		public static readonly DependencyProperty ConnectionSourceProperty = DependencyProperty.Register("ConnectionSource", typeof(IBaseEquipment), typeof(ViewModelChute), new UIPropertyMetadata(null, OnPropertyValueChanged));

		/// <summary>
		/// Distances and sizes are double?, so an unset value (null, the registered default) stays
		/// distinct from 0.
		/// </summary>
		public static readonly DependencyProperty ConnectionSourceDistanceProperty = DependencyProperty.Register("ConnectionSourceDistance", typeof(double?), typeof(ViewModelChute), new UIPropertyMetadata(null, OnPropertyValueChanged));

		public static readonly DependencyProperty ConnectionDestinationProperty = DependencyProperty.Register("ConnectionDestination", typeof(IBaseEquipment), typeof(ViewModelChute), new UIPropertyMetadata(null, OnPropertyValueChanged));

		public static readonly DependencyProperty ConnectionDestinationDistanceProperty = DependencyProperty.Register("ConnectionDestinationDistance", typeof(double?), typeof(ViewModelChute), new UIPropertyMetadata(null, OnPropertyValueChanged));

		public static readonly DependencyProperty LengthProperty = DependencyProperty.Register("Length", typeof(double?), typeof(ViewModelChute), new UIPropertyMetadata(null, OnPropertyValueChanged));

		public static readonly DependencyProperty HeightProperty = DependencyProperty.Register("Height", typeof(double?), typeof(ViewModelChute), new UIPropertyMetadata(null, OnPropertyValueChanged));

		public static readonly DependencyProperty WidthProperty = DependencyProperty.Register("Width", typeof(double?), typeof(ViewModelChute), new UIPropertyMetadata(null, OnPropertyValueChanged));

		public static readonly DependencyProperty RadiusProperty = DependencyProperty.Register("Radius", typeof(double?), typeof(ViewModelChute), new UIPropertyMetadata(null, OnPropertyValueChanged));

		public static readonly DependencyProperty ArcProperty = DependencyProperty.Register("Arc", typeof(double?), typeof(ViewModelChute), new UIPropertyMetadata(null, OnPropertyValueChanged));

		public static readonly DependencyProperty BaseHeightProperty = DependencyProperty.Register("BaseHeight", typeof(double?), typeof(ViewModelChute), new UIPropertyMetadata(null, OnPropertyValueChanged));

		public static readonly DependencyProperty SidePanelHeightProperty = DependencyProperty.Register("SidePanelHeight", typeof(double?), typeof(ViewModelChute), new UIPropertyMetadata(null, OnPropertyValueChanged));

		public static readonly DependencyProperty SidePanelWidthProperty = DependencyProperty.Register("SidePanelWidth", typeof(double?), typeof(ViewModelChute), new UIPropertyMetadata(null, OnPropertyValueChanged));

		/// <summary>
		/// Wrapping ChuteType in Nullable requires it to be a value type, and it gives this
		/// property the same null default as the numeric ones.
		/// </summary>
		public static readonly DependencyProperty ChuteTypeProperty = DependencyProperty.Register("ChuteType", typeof(ChuteType?), typeof(ViewModelChute), new UIPropertyMetadata(null, OnPropertyValueChanged));

		public static readonly DependencyProperty SpeedProperty = DependencyProperty.Register("Speed", typeof(double?), typeof(ViewModelChute), new UIPropertyMetadata(null, OnPropertyValueChanged));

		public static readonly DependencyProperty IsFullProperty = DependencyProperty.Register("IsFull", typeof(bool?), typeof(ViewModelChute), new UIPropertyMetadata(null, OnPropertyValueChanged));

		public static readonly DependencyProperty SimulateFullProperty = DependencyProperty.Register("SimulateFull", typeof(bool?), typeof(ViewModelChute), new UIPropertyMetadata(null, OnPropertyValueChanged));

		public static readonly DependencyProperty FullPESensorProperty = DependencyProperty.Register("FullPESensor", typeof(IBaseEquipment), typeof(ViewModelChute), new UIPropertyMetadata(null, OnPropertyValueChanged));

		/// <summary>
		/// Unlike the other numeric settings, this delay is int?, so a bound editor must supply
		/// whole numbers.
		/// </summary>
		public static readonly DependencyProperty FullPESensorDelayProperty = DependencyProperty.Register("FullPESensorDelay", typeof(int?), typeof(ViewModelChute), new UIPropertyMetadata(null, OnPropertyValueChanged));

		public static readonly DependencyProperty TrackingModeProperty = DependencyProperty.Register("TrackingMode", typeof(TrackingMode?), typeof(ViewModelChute), new UIPropertyMetadata(null, OnPropertyValueChanged));

		/// <summary>
		/// The field is named ExclusionListProperty but is registered as
		/// PESensorTrackingExclusions. Bindings and anything that looks the property up by name
		/// must use the registered string.
		/// </summary>
		public static readonly DependencyProperty ExclusionListProperty = DependencyProperty.Register("PESensorTrackingExclusions", typeof(ExclusionNodeList), typeof(ViewModelChute), new UIPropertyMetadata(null, OnPropertyValueChanged));

		public static readonly DependencyProperty TrackingWindowProperty = DependencyProperty.Register("TrackingWindow", typeof(double?), typeof(ViewModelChute), new UIPropertyMetadata(null, OnPropertyValueChanged));

		public static readonly DependencyProperty TuningSampleCountProperty = DependencyProperty.Register("TuningSampleCount", typeof(int?), typeof(ViewModelChute), new UIPropertyMetadata(null, OnPropertyValueChanged));

		public static readonly DependencyProperty AutoTuningProperty = DependencyProperty.Register("AutoTuning", typeof(bool?), typeof(ViewModelChute), new UIPropertyMetadata(null, OnPropertyValueChanged));

		/// <summary>
		/// Friction is float? rather than double?, and ChutesPartKinematics shows its editor only
		/// for PhysicsChute types.
		/// </summary>
		public static readonly DependencyProperty FrictionProperty = DependencyProperty.Register("Friction", typeof(float?), typeof(ViewModelChute), new UIPropertyMetadata(null, OnPropertyValueChanged));

		public static readonly DependencyProperty BaseVisibleProperty = DependencyProperty.Register("BaseVisible", typeof(bool?), typeof(ViewModelChute), new UIPropertyMetadata(null, OnPropertyValueChanged));

		public static readonly DependencyProperty LeftSidePanelVisibleProperty = DependencyProperty.Register("LeftSidePanelVisible", typeof(bool?), typeof(ViewModelChute), new UIPropertyMetadata(null, OnPropertyValueChanged));

		public static readonly DependencyProperty RightSidePanelVisibleProperty = DependencyProperty.Register("RightSidePanelVisible", typeof(bool?), typeof(ViewModelChute), new UIPropertyMetadata(null, OnPropertyValueChanged));

		/// <summary>
		/// Colours are IResourceColor references with a null default, like the equipment references
		/// above.
		/// </summary>
		public static readonly DependencyProperty BaseColorProperty = DependencyProperty.Register("BaseColor", typeof(IResourceColor), typeof(ViewModelChute), new UIPropertyMetadata(null, OnPropertyValueChanged));

		public static readonly DependencyProperty LeftSidePanelColorProperty = DependencyProperty.Register("LeftSidePanelColor", typeof(IResourceColor), typeof(ViewModelChute), new UIPropertyMetadata(null, OnPropertyValueChanged));

		public static readonly DependencyProperty RightSidePanelColorProperty = DependencyProperty.Register("RightSidePanelColor", typeof(IResourceColor), typeof(ViewModelChute), new UIPropertyMetadata(null, OnPropertyValueChanged));
		#endregion Properties

		/// <summary>
		/// The base override runs first, so whatever it updates for the new selection is in place
		/// before these properties are set again.
		/// </summary>
		protected override void OnSelectedObjectsChanged()
		{
			base.OnSelectedObjectsChanged();
			// Each call uses the base class's SetValue(DependencyProperty), not DependencyObject's
			// two-argument SetValue. A property registered above but left out of this list would
			// keep its old value when the selection changes.
			SetValue(ConnectionSourceProperty);
			SetValue(ConnectionSourceDistanceProperty);
			SetValue(ConnectionDestinationProperty);
			SetValue(ConnectionDestinationDistanceProperty);
			SetValue(LengthProperty);
			SetValue(HeightProperty);
			SetValue(WidthProperty);
			SetValue(RadiusProperty);
			SetValue(ArcProperty);
			SetValue(BaseHeightProperty);
			SetValue(SidePanelHeightProperty);
			SetValue(SidePanelWidthProperty);
			SetValue(ChuteTypeProperty);
			SetValue(SpeedProperty);
			SetValue(IsFullProperty);
			SetValue(SimulateFullProperty);
			SetValue(FullPESensorProperty);
			SetValue(FullPESensorDelayProperty);
			SetValue(TrackingModeProperty);
			SetValue(ExclusionListProperty);
			SetValue(TrackingWindowProperty);
			SetValue(TuningSampleCountProperty);
			SetValue(AutoTuningProperty);
			SetValue(BaseVisibleProperty);
			SetValue(LeftSidePanelVisibleProperty);
			SetValue(RightSidePanelVisibleProperty);
			SetValue(BaseColorProperty);
			SetValue(LeftSidePanelColorProperty);
			SetValue(RightSidePanelColorProperty);
			// Friction is set last, after the colours and out of its declaration order. Each of
			// the thirty registered properties still appears exactly once in this list.
			SetValue(FrictionProperty);
		}
	}
}
