/*
 * Exposes project-wide settings for the system property view as WPF dependency properties on top
 * of ViewModelBaseEntity. When the selection changes, the editor's current project is written to
 * DesignerProject. Each of the other properties is then passed, one at a time, to the base class's
 * single-argument SetValue. Every property is registered with
 * ViewModelBaseEntity.OnPropertyValueChanged as its change callback, so any change to a value,
 * from code or from a binding, invokes that shared handler.
 */
namespace FENRATRA.Talnedor.UI.WPF
{
	using FENRATRA;
	using System.Windows;

	public class ViewModelSystem : ViewModelBaseEntity
	{
		public ViewModelSystem(ISym3BaseEditor editor)
			: base(editor)
		{
		}

		/// <summary>
		/// The base handler runs first. DesignerProject is then set, to null when there is no
		/// editor, before the remaining properties are handed to the single-argument overload.
		/// </summary>
		protected override void OnSelectedObjectsChanged()
		{
			base.OnSelectedObjectsChanged();
			if (this.Editor != null)
			{
				this.SetValue(DesignerProjectProperty, this.Editor.Project);
			}
			else
			{
				this.SetValue(DesignerProjectProperty, null);
			}

			// Every property registered below except DesignerProject appears in this list exactly
			// once; a new registration needs a matching call here to be handled on selection
			// change.
			this.SetValue(SimulationStateToStringProperty);
			this.SetValue(VersionProperty);
			this.SetValue(AuthorProperty);
			this.SetValue(DescriptionProperty);
			this.SetValue(DistanceUnitProperty);
			this.SetValue(LineStoppedColorProperty);
			this.SetValue(LineRunningForwardColorProperty);
			this.SetValue(LineRunningBackwardColorProperty);
			this.SetValue(ClearedIdentifiedColorProperty);
			this.SetValue(RejectedIdentifiedColorProperty);
			this.SetValue(UnknownIdentifiedColorProperty);
			this.SetValue(TimeoutIdentifiedColorProperty);
			this.SetValue(ClearedUnidentifiedColorProperty);
			this.SetValue(RejectedUnidentifiedColorProperty);
			this.SetValue(UnknownUnidentifiedColorProperty);
			this.SetValue(TimeoutUnidentifiedColorProperty);
			this.SetValue(ProductShapeProperty);
			this.SetValue(TouchingProductsDoNotUnblockSensorsProperty);
			this.SetValue(EncoderUpdateRateMSProperty);
			this.SetValue(PhysicsFloorZLevelProperty);
			this.SetValue(PhysicsProductDefaultFrictionProperty);
			this.SetValue(PhysicsProductDefaultMassProperty);
			this.SetValue(PESensorDefaultHeightProperty);
		}

		/// <summary>
		/// All registrations follow one pattern: a name string, a value type, this class as owner,
		/// and metadata holding a default plus the shared change callback. The default's runtime
		/// type must match the registered type, or registration throws when the class is first
		/// used.
		/// </summary>
		public static readonly DependencyProperty SimulationStateToStringProperty = DependencyProperty.Register(
			"SimulationStateToString",
			typeof(string),
			typeof(ViewModelSystem),
			new UIPropertyMetadata(null, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));

		public static readonly DependencyProperty VersionProperty = DependencyProperty.Register(
			"Version",
			typeof(string),
			typeof(ViewModelSystem),
			new UIPropertyMetadata(null, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));

		public static readonly DependencyProperty AuthorProperty = DependencyProperty.Register(
			"Author",
			typeof(string),
			typeof(ViewModelSystem),
			new UIPropertyMetadata(null, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));

		public static readonly DependencyProperty DescriptionProperty = DependencyProperty.Register(
			"Description",
			typeof(string),
			typeof(ViewModelSystem),
			new UIPropertyMetadata(null, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));

		/// <summary>
		/// Typed as a nullable DistanceUnit with Metric as its default. A boxed Metric value is
		/// accepted for the nullable type, so the property reads Metric until it is set and can
		/// also hold null.
		/// </summary>
		public static readonly DependencyProperty DistanceUnitProperty = DependencyProperty.Register(
			"DistanceUnit",
			typeof(DistanceUnit?),
			typeof(ViewModelSystem),
			new UIPropertyMetadata(DistanceUnit.Metric, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));

		/// <summary>
		/// Set directly from Editor.Project in OnSelectedObjectsChanged rather than through the
		/// single-argument overload used for the other properties.
		/// </summary>
		public static readonly DependencyProperty DesignerProjectProperty = DependencyProperty.Register(
			"DesignerProject",
			typeof(ISym3Project),
			typeof(ViewModelSystem),
			new UIPropertyMetadata(null, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));

		/// <summary>
		/// The color properties are typed as IResourceColor and start as null, so a binding sees no
		/// color until a value is set.
		/// </summary>
		public static readonly DependencyProperty LineStoppedColorProperty = DependencyProperty.Register(
			"LineStoppedColor",
			typeof(IResourceColor),
			typeof(ViewModelSystem),
			new UIPropertyMetadata(null, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));

		public static readonly DependencyProperty LineRunningForwardColorProperty = DependencyProperty.Register(
			"LineRunningForwardColor",
			typeof(IResourceColor),
			typeof(ViewModelSystem),
			new UIPropertyMetadata(null, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));

		public static readonly DependencyProperty LineRunningBackwardColorProperty = DependencyProperty.Register(
			"LineRunningBackwardColor",
			typeof(IResourceColor),
			typeof(ViewModelSystem),
			new UIPropertyMetadata(null, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));

		public static readonly DependencyProperty ClearedIdentifiedColorProperty = DependencyProperty.Register(
			"ClearedIdentifiedColor",
			typeof(IResourceColor),
			typeof(ViewModelSystem),
			new UIPropertyMetadata(null, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));

		public static readonly DependencyProperty RejectedIdentifiedColorProperty = DependencyProperty.Register(
			"RejectedIdentifiedColor",
			typeof(IResourceColor),
			typeof(ViewModelSystem),
			new UIPropertyMetadata(null, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));

		public static readonly DependencyProperty UnknownIdentifiedColorProperty = DependencyProperty.Register(
			"UnknownIdentifiedColor",
			typeof(IResourceColor),
			typeof(ViewModelSystem),
			new UIPropertyMetadata(null, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));

		public static readonly DependencyProperty TimeoutIdentifiedColorProperty = DependencyProperty.Register(
			"TimeoutIdentifiedColor",
			typeof(IResourceColor),
			typeof(ViewModelSystem),
			new UIPropertyMetadata(null, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));

		public static readonly DependencyProperty ClearedUnidentifiedColorProperty = DependencyProperty.Register(
			"ClearedUnidentifiedColor",
			typeof(IResourceColor),
			typeof(ViewModelSystem),
			new UIPropertyMetadata(null, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));

		public static readonly DependencyProperty RejectedUnidentifiedColorProperty = DependencyProperty.Register(
			"RejectedUnidentifiedColor",
			typeof(IResourceColor),
			typeof(ViewModelSystem),
			new UIPropertyMetadata(null, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));

		public static readonly DependencyProperty UnknownUnidentifiedColorProperty = DependencyProperty.Register(
			"UnknownUnidentifiedColor",
			typeof(IResourceColor),
			typeof(ViewModelSystem),
			new UIPropertyMetadata(null, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));

		public static readonly DependencyProperty TimeoutUnidentifiedColorProperty = DependencyProperty.Register(
			"TimeoutUnidentifiedColor",
			typeof(IResourceColor),
			typeof(ViewModelSystem),
			new UIPropertyMetadata(null, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));

		/// <summary>
		/// Starts as null like the color properties.
		/// </summary>
		public static readonly DependencyProperty ProductShapeProperty = DependencyProperty.Register(
			"ProductShape",
			typeof(IProductShape),
			typeof(ViewModelSystem),
			new UIPropertyMetadata(null, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));

		/// <summary>
		/// Defaults to false; the literal has to stay a bool because the registered type is bool.
		/// </summary>
		public static readonly DependencyProperty TouchingProductsDoNotUnblockSensorsProperty = DependencyProperty.Register(
			"TouchingProductsDoNotUnblockSensors",
			typeof(bool),
			typeof(ViewModelSystem),
			new UIPropertyMetadata(false, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));

		/// <summary>
		/// The default 30 is an int literal matching the int type; a double literal such as 30.0
		/// would fail the type check at registration.
		/// </summary>
		public static readonly DependencyProperty EncoderUpdateRateMSProperty = DependencyProperty.Register(
			"EncoderUpdateRateMS",
			typeof(int),
			typeof(ViewModelSystem),
			new UIPropertyMetadata(30, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));

		/// <summary>
		/// Written as -3.0 rather than -3 so that the boxed default is a double; an int literal
		/// would fail the type check at registration.
		/// </summary>
		public static readonly DependencyProperty PhysicsFloorZLevelProperty = DependencyProperty.Register(
			"PhysicsFloorZLevel",
			typeof(double),
			typeof(ViewModelSystem),
			new UIPropertyMetadata(-3.0, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));

		/// <summary>
		/// The default of 0.5 is a double literal for the same reason as PhysicsFloorZLevel.
		/// </summary>
		public static readonly DependencyProperty PhysicsProductDefaultFrictionProperty = DependencyProperty.Register(
			"PhysicsProductDefaultFriction",
			typeof(double),
			typeof(ViewModelSystem),
			new UIPropertyMetadata(0.5, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));

		/// <summary>
		/// Written as 1.0, not 1, so that the default matches the double type.
		/// </summary>
		public static readonly DependencyProperty PhysicsProductDefaultMassProperty = DependencyProperty.Register(
			"PhysicsProductDefaultMass",
			typeof(double),
			typeof(ViewModelSystem),
			new UIPropertyMetadata(1.0, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));

		/// <summary>
		/// 0.015 is a double literal as well; like the other defaults, it is only the starting
		/// value until SetValue replaces it.
		/// </summary>
		public static readonly DependencyProperty PESensorDefaultHeightProperty = DependencyProperty.Register(
			"PESensorDefaultHeight",
			typeof(double),
			typeof(ViewModelSystem),
			new UIPropertyMetadata(0.015, new PropertyChangedCallback(ViewModelBaseEntity.OnPropertyValueChanged)));
	}
}
