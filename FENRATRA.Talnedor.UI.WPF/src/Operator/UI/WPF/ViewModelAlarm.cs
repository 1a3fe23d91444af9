namespace FENRATRA.Talnedor.Operator.UI.WPF
{
	using System.Windows;

	using FENRATRA.Talnedor.UI.WPF;

	/// <summary>
	/// ViewModel for the <see cref="IAlarm"/>
	/// </summary>
	public class ViewModelAlarm : ViewModelBaseEntity
	{
		#region Ctors and initialize

		/// <summary>
		/// Initializes a new instance of the <see cref="ViewModelAlarm"/> class.
		/// </summary>
		/// <param name="editor">
		/// The editor.
		/// </param>
		public ViewModelAlarm(ISym3BaseEditor editor)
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
			// Runs first so the base class can take up the new selection before any property below
			// is read from it.
			base.OnSelectedObjectsChanged();
			// The project comes from the editor, not from the selected alarm, so it is set even
			// when nothing is selected; with no editor it becomes null.
			this.SetValue(
				OperatorProjectProperty,
				(this.Editor != null)
				?	this.Editor.Project
				:	null);
			// Each property below is refilled from the selected objects, so every one registered
			// on this class needs a line here or it keeps showing the previous selection.
			this.SetValue(PrimaryTagProperty);
			this.SetValue(CompareWithProperty);
			this.SetValue(OperatorProperty);
			this.SetValue(ThresholdProperty);
			this.SetValue(SecondaryTagProperty);
			this.SetValue(PriorityProperty);
			this.SetValue(EnabledProperty);
			this.SetValue(DisplayedProperty);
			this.SetValue(MessageProperty);
			this.SetValue(EquipmentNameProperty);
			this.SetValue(AudioProperty);
			// The two comparison flags come after CompareWith, PrimaryTag, SecondaryTag and
			// Threshold, so a view bound to them sees a new mode together with its operands.
			this.SetValue(IsCompareWithOtherTagProperty);
			this.SetValue(IsCompareWithThresholdProperty);
			
			// The message map and its enable flag are set last and next to each other so they
			// change as one pair.
			this.SetValue(AlarmMessageMapProperty);
			this.SetValue(EnableAlarmMessageMapProperty);
		}

		#endregion

		#region Public Dependency Properties

		/// <summary>
		/// The dependency property for the <see cref="IAlarm.PrimaryTag"/> property.
		/// </summary>
		public static readonly DependencyProperty PrimaryTagProperty =
			DependencyProperty.Register(
			"PrimaryTag",
			typeof(string),
			typeof(ViewModelAlarm),
			new UIPropertyMetadata(null, OnPropertyValueChanged));

		/// <summary>
		/// The dependency property for the <see cref="IAlarm.CompareWith"/> property.
		/// </summary>
		public static readonly DependencyProperty CompareWithProperty =
			DependencyProperty.Register(
			"CompareWith",
			typeof(AlarmCompareMode?),
			typeof(ViewModelAlarm),
			new UIPropertyMetadata(null, OnPropertyValueChanged));

		/// <summary>
		/// The dependency property for the <see cref="IAlarm.Operator"/> property.
		/// </summary>
		public static readonly DependencyProperty OperatorProperty =
			DependencyProperty.Register(
			"Operator",
			typeof(AlarmOperator?),
			typeof(ViewModelAlarm),
			new UIPropertyMetadata(null, OnPropertyValueChanged));

		/// <summary>
		/// The dependency property for the <see cref="IAlarm.Threshold"/> property.
		/// </summary>
		public static readonly DependencyProperty ThresholdProperty =
			DependencyProperty.Register(
			"Threshold",
			typeof(string),
			typeof(ViewModelAlarm),
			new UIPropertyMetadata(null, OnPropertyValueChanged));

		/// <summary>
		/// The dependency property for the <see cref="IAlarm.SecondaryTag"/> property.
		/// </summary>
		public static readonly DependencyProperty SecondaryTagProperty =
			DependencyProperty.Register(
			"SecondaryTag",
			typeof(string),
			typeof(ViewModelAlarm),
			new UIPropertyMetadata(null, OnPropertyValueChanged));

		/// <summary>
		/// The dependency property for the <see cref="IAlarm.Priority"/> property.
		/// </summary>
		public static readonly DependencyProperty PriorityProperty =
			DependencyProperty.Register(
			"Priority",
			typeof(IAlarmPriority),
			typeof(ViewModelAlarm),
			new UIPropertyMetadata(null, OnPropertyValueChanged));

		/// <summary>
		/// The dependency property for the <see cref="IAlarm.Enabled"/> property.
		/// </summary>
		public static readonly DependencyProperty EnabledProperty =
			DependencyProperty.Register(
			"Enabled",
			typeof(bool?),
			typeof(ViewModelAlarm),
			new UIPropertyMetadata(null, OnPropertyValueChanged));

		/// <summary>
		/// The dependency property for the <see cref="IAlarm.Displayed"/> property.
		/// </summary>
		public static readonly DependencyProperty DisplayedProperty =
			DependencyProperty.Register(
			"Displayed",
			typeof(bool?),
			typeof(ViewModelAlarm),
			new UIPropertyMetadata(null, OnPropertyValueChanged));
		
		/// <summary>
		/// The dependency property for the <see cref="IAlarm.Message"/> property.
		/// </summary>
		public static readonly DependencyProperty MessageProperty =
			DependencyProperty.Register(
			"Message",
			typeof(string),
			typeof(ViewModelAlarm),
			new UIPropertyMetadata(null, OnPropertyValueChanged));

		/// <summary>
		/// The dependency property for the <see cref="IAlarm.EquipmentName"/> property.
		/// </summary>
		public static readonly DependencyProperty EquipmentNameProperty =
			DependencyProperty.Register(
			"EquipmentName",
			typeof(string),
			typeof(ViewModelAlarm),
			new UIPropertyMetadata(null, OnPropertyValueChanged));
		
		/// <summary>
		/// The dependency property for the <see cref="IAlarm.AlarmMessageMap"/> property.
		/// </summary>
		public static readonly DependencyProperty AlarmMessageMapProperty =
			DependencyProperty.Register(
			"AlarmMessageMap",
			typeof(IAlarmMessageMap),
			typeof(ViewModelAlarm),
			new UIPropertyMetadata(null, OnPropertyValueChanged));
		
		/// <summary>
		/// The dependency property for the <see cref="IAlarm.EnableAlarmMessageMap"/> property.
		/// </summary>
		public static readonly DependencyProperty EnableAlarmMessageMapProperty =
			DependencyProperty.Register(
			"EnableAlarmMessageMap",
			typeof(bool?),
			typeof(ViewModelAlarm),
			new UIPropertyMetadata(null, OnPropertyValueChanged));

		/// <summary>
		/// The dependency property for the <see cref="IAlarm.Audio"/> property.
		/// </summary>
		public static readonly DependencyProperty AudioProperty =
			DependencyProperty.Register(
			"Audio",
			typeof(IResourceAudio),
			typeof(ViewModelAlarm),
			new UIPropertyMetadata(null, OnPropertyValueChanged));

		/// <summary>
		/// The dependency property for the project of the editor.
		/// </summary>
		public static readonly DependencyProperty OperatorProjectProperty =
			DependencyProperty.Register(
			"OperatorProject",
			typeof(ISym3Project),
			typeof(ViewModelAlarm),
			new UIPropertyMetadata(null, OnPropertyValueChanged));

		/// <summary>
		/// The dependency property for the <see cref="IAlarm.IsCompareWithOtherTag"/> property.
		/// </summary>
		public static readonly DependencyProperty IsCompareWithOtherTagProperty =
			DependencyProperty.Register(
			"IsCompareWithOtherTag",
			typeof(bool?),
			typeof(ViewModelAlarm),
			new UIPropertyMetadata(null, OnPropertyValueChanged));

		/// <summary>
		/// The dependency property for the <see cref="IAlarm.IsCompareWithThreshold"/> property.
		/// </summary>
		public static readonly DependencyProperty IsCompareWithThresholdProperty =
			DependencyProperty.Register(
			"IsCompareWithThreshold",
			typeof(bool?),
			typeof(ViewModelAlarm),
			new UIPropertyMetadata(null, OnPropertyValueChanged));

		#endregion
    }
}
