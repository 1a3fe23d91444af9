/*
 * Exposes an X-ray machine's settings and screening statistics as WPF dependency properties for
 * the editor panels, following the same pattern as the chute view model. Every property is
 * registered on ViewModelXRayMachine with a null default and the inherited OnPropertyValueChanged
 * callback. After the base class handles a selection change, OnSelectedObjectsChanged calls the
 * one-argument SetValue for each of the fifteen properties, in declaration order.
 */
using FENRATRA.Talnedor.Equipment;
using FENRATRA.Talnedor.Interfaces;
using FENRATRA.UI;
using System.Windows;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.XRayMachines
{
	/// <summary>
	/// Only a source connection and its source sensor are modelled here. Unlike ViewModelChute,
	/// there is no destination pair.
	/// </summary>
	public class ViewModelXRayMachine : ViewModelEquipment
	{
		public ViewModelXRayMachine(ISym3BaseEditor editor) : base(editor)
		{
		}

		#region Properties
		public static readonly DependencyProperty ConnectionSourceProperty = DependencyProperty.Register("ConnectionSource", typeof(IBaseEquipment), typeof(ViewModelXRayMachine), new UIPropertyMetadata(null, OnPropertyValueChanged));

		public static readonly DependencyProperty ConnectionSourceDistanceProperty = DependencyProperty.Register("ConnectionSourceDistance", typeof(double?), typeof(ViewModelXRayMachine), new UIPropertyMetadata(null, OnPropertyValueChanged));

		/// <summary>
		/// The source sensor is held as IBaseEquipment, the same type as the connection source.
		/// </summary>
		public static readonly DependencyProperty SourcePESensorProperty = DependencyProperty.Register("SourcePESensor", typeof(IBaseEquipment), typeof(ViewModelXRayMachine), new UIPropertyMetadata(null, OnPropertyValueChanged));

		public static readonly DependencyProperty LengthProperty = DependencyProperty.Register("Length", typeof(double?), typeof(ViewModelXRayMachine), new UIPropertyMetadata(null, OnPropertyValueChanged));

		public static readonly DependencyProperty HeightProperty = DependencyProperty.Register("Height", typeof(double?), typeof(ViewModelXRayMachine), new UIPropertyMetadata(null, OnPropertyValueChanged));

		public static readonly DependencyProperty WidthProperty = DependencyProperty.Register("Width", typeof(double?), typeof(ViewModelXRayMachine), new UIPropertyMetadata(null, OnPropertyValueChanged));

		/// <summary>
		/// No ValidateValueCallback is given, so the registration itself places no range on the
		/// reject rate.
		/// </summary>
		public static readonly DependencyProperty RejectRateProperty = DependencyProperty.Register("RejectRate", typeof(double?), typeof(ViewModelXRayMachine), new UIPropertyMetadata(null, OnPropertyValueChanged));

		/// <summary>
		/// Nullable&lt;ScreeningData&gt; requires ScreeningData to be a value type, and null is the
		/// registered default.
		/// </summary>
		public static readonly DependencyProperty LastScreeningResultProperty = DependencyProperty.Register("LastScreeningResult", typeof(ScreeningData?), typeof(ViewModelXRayMachine), new UIPropertyMetadata(null, OnPropertyValueChanged));

		/// <summary>
		/// The timeout and the screening times below are all double? with a null default. Nothing
		/// at registration keeps the minimum, mean and maximum in order.
		/// </summary>
		public static readonly DependencyProperty OperatorTimeoutProperty = DependencyProperty.Register("OperatorTimeout", typeof(double?), typeof(ViewModelXRayMachine), new UIPropertyMetadata(null, OnPropertyValueChanged));

		public static readonly DependencyProperty MinScreeningTimeProperty = DependencyProperty.Register("MinScreeningTime", typeof(double?), typeof(ViewModelXRayMachine), new UIPropertyMetadata(null, OnPropertyValueChanged));

		public static readonly DependencyProperty MaxScreeningTimeProperty = DependencyProperty.Register("MaxScreeningTime", typeof(double?), typeof(ViewModelXRayMachine), new UIPropertyMetadata(null, OnPropertyValueChanged));

		public static readonly DependencyProperty MeanScreeningTimeProperty = DependencyProperty.Register("MeanScreeningTime", typeof(double?), typeof(ViewModelXRayMachine), new UIPropertyMetadata(null, OnPropertyValueChanged));

		public static readonly DependencyProperty LastScreeningTimeProperty = DependencyProperty.Register("LastScreeningTime", typeof(double?), typeof(ViewModelXRayMachine), new UIPropertyMetadata(null, OnPropertyValueChanged));

		public static readonly DependencyProperty VisibleProperty = DependencyProperty.Register("Visible", typeof(bool?), typeof(ViewModelXRayMachine), new UIPropertyMetadata(null, OnPropertyValueChanged));

		public static readonly DependencyProperty ColorProperty = DependencyProperty.Register("Color", typeof(IResourceColor), typeof(ViewModelXRayMachine), new UIPropertyMetadata(null, OnPropertyValueChanged));
		#endregion Properties

		/// <summary>
		/// The base class runs first, and then each property is set. A property registered above
		/// but missing from this list would not follow the selection.
		/// </summary>
		protected override void OnSelectedObjectsChanged()
		{
			base.OnSelectedObjectsChanged();
			SetValue(ConnectionSourceProperty);
			SetValue(ConnectionSourceDistanceProperty);
			SetValue(SourcePESensorProperty);
			SetValue(LengthProperty);
			SetValue(HeightProperty);
			SetValue(WidthProperty);
			SetValue(RejectRateProperty);
			SetValue(LastScreeningResultProperty);
			SetValue(OperatorTimeoutProperty);
			SetValue(MinScreeningTimeProperty);
			SetValue(MaxScreeningTimeProperty);
			SetValue(MeanScreeningTimeProperty);
			SetValue(LastScreeningTimeProperty);
			SetValue(VisibleProperty);
			SetValue(ColorProperty);
		}
	}
}
