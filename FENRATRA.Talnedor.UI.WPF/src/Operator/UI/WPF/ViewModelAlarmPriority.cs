namespace FENRATRA.Talnedor.Operator.UI.WPF
{
	using System.Windows;

	using FENRATRA.Talnedor.UI.WPF;

	/// <summary>
	/// ViewModel for the <see cref="IAlarmPriority"/>
	/// </summary>
	public class ViewModelAlarmPriority : ViewModelBaseEntity
	{
		#region Ctors and initialize

		/// <summary>
		/// Initializes a new instance of the <see cref="ViewModelAlarmPriority"/> class.
		/// </summary>
		/// <param name="editor">
		/// The editor.
		/// </param>
		public ViewModelAlarmPriority(ISym3BaseEditor editor)
			: base(editor)
		{
		}
		#endregion

		#region OnSelectedObjectsChanged

		/// <summary>
		/// Sets the value on all dependency properties with the values from the interface.
		/// </summary>
		protected override void OnSelectedObjectsChanged()
		{
			// Runs first so the base class holds the new selection before the properties are read
			// from it.
			base.OnSelectedObjectsChanged();
			// The project follows the editor rather than the selected priority and is null only
			// when there is no editor.
			this.SetValue(
				OperatorProjectProperty,
				(this.Editor != null)
				?	this.Editor.Project
				:	null);
			// Each registered property must be refilled here, or it keeps the value of the
			// previously selected priority.
			this.SetValue(ActiveAcknowledgedColorProperty);
			this.SetValue(InActiveAcknowledgedColorProperty);
			this.SetValue(ActiveUnAcknowledgedColorProperty);
			this.SetValue(InActiveUnAcknowledgedColorProperty);
			// Ranking is a nullable double, so null stands for no value and is kept apart from a
			// real rank of 0.
			this.SetValue(RankingProperty);
		}

		#endregion

		#region Public Dependency Properties

		/// <summary>
		/// The dependency property for the <see cref="IAlarmPriority.ActiveAcknowledgedColor"/> property.
		/// </summary>
		public static readonly DependencyProperty ActiveAcknowledgedColorProperty =
			DependencyProperty.Register(
				"ActiveAcknowledgedColor",
				typeof(IResourceColor),
				typeof(ViewModelAlarmPriority),
				new UIPropertyMetadata(null, OnPropertyValueChanged));

		/// <summary>
		/// The dependency property for the <see cref="IAlarmPriority.InActiveAcknowledgedColor"/> property.
		/// </summary>
		public static readonly DependencyProperty InActiveAcknowledgedColorProperty =
			DependencyProperty.Register(
				"InActiveAcknowledgedColor",
				typeof(IResourceColor),
				typeof(ViewModelAlarmPriority),
				new UIPropertyMetadata(null, OnPropertyValueChanged));

		/// <summary>
		/// The dependency property for the <see cref="IAlarmPriority.ActiveUnAcknowledgedColor"/> property.
		/// </summary>
		public static readonly DependencyProperty ActiveUnAcknowledgedColorProperty =
			DependencyProperty.Register(
				"ActiveUnAcknowledgedColor",
				typeof(IResourceColor),
				typeof(ViewModelAlarmPriority),
				new UIPropertyMetadata(null, OnPropertyValueChanged));

		/// <summary>
		/// The dependency property for the <see cref="IAlarmPriority.InActiveUnAcknowledgedColor"/> property.
		/// </summary>
		public static readonly DependencyProperty InActiveUnAcknowledgedColorProperty =
			DependencyProperty.Register(
				"InActiveUnAcknowledgedColor",
				typeof(IResourceColor),
				typeof(ViewModelAlarmPriority),
				new UIPropertyMetadata(null, OnPropertyValueChanged));

		/// <summary>
		/// The dependency property for the <see cref="IAlarmPriority.Ranking"/> property.
		/// </summary>
		public static readonly DependencyProperty RankingProperty =
			DependencyProperty.Register(
				"Ranking",
				typeof(double?),
				typeof(ViewModelAlarmPriority),
				new UIPropertyMetadata(null, OnPropertyValueChanged));
		
		/// <summary>
		/// The dependency property for the project of the editor.
		/// </summary>
		public static readonly DependencyProperty OperatorProjectProperty =
			DependencyProperty.Register(
			"OperatorProject",
			typeof(ISym3Project),
			typeof(ViewModelAlarmPriority),
			new UIPropertyMetadata(null, OnPropertyValueChanged));
		#endregion
	}
}
