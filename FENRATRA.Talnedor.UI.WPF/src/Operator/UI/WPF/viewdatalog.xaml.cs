/*
 * Property panel for a datalog entity. The view fills localized captions and binds to
 * ViewModelDatalog. On each selection change, the view model first publishes the editor's project
 * and then refreshes seven datalog properties. When the source changes, the embedded equipment
 * editor is updated after the base handling.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using FENRATRA.Talnedor.Interfaces;
using FENRATRA.Talnedor.UI.WPF;
using FENRATRA.Talnedor.UI.WPF.Shared;
using FENRATRA.Talnedor.Operator.UI.WPF.Editors;

namespace FENRATRA.Talnedor.Operator.UI.WPF
{
	public partial class ViewDatalog : UserControlBase
	{
		public ViewDatalog(ISym3BaseEditor editor)
		{
			InitializeComponent();
			UpdateUIText();
			DataContext = new ViewModelDatalog(editor);
		}

		private void UpdateUIText()
		{
			expGeneral.Header = LanguageService.Instance["StringGeneral"];
			tbExpression.Text = LanguageService.Instance["StringExpression"];
			tbEquipment.Text = LanguageService.Instance["StringEquipment"];
			tbEquipmentProperty.Text = LanguageService.Instance["StringEquipmentProperty"];
			tbSamplingType.Text = LanguageService.Instance["StringSamplingType"];
			tbSamplingPeriod.Text = LanguageService.Instance["StringSamplingPeriod"];
			tbStoreDataType.Text = LanguageService.Instance["StringStoreDataType"];
		}

		protected override void AfterSourceChange()
		{
			base.AfterSourceChange();
			// The equipment picker is refreshed only after the base has taken the new source, so
			// it sees the current selection.
			equipmentEditor.Update();
		}
	}

	public class ViewModelDatalog : ViewModelBaseEntity
	{
		public ViewModelDatalog(ISym3BaseEditor editor) : base(editor) { }

		/// <summary>
		/// Every dependency property below shares OnPropertyValueChanged as its change callback.
		/// </summary>
		protected override void OnSelectedObjectsChanged()
		{
			base.OnSelectedObjectsChanged();

			// With no editor, OperatorProject is cleared to null rather than left pointing at an
			// earlier project.
			if (Editor != null)
				SetValue(OperatorProjectProperty, Editor.Project);
			else
				SetValue(OperatorProjectProperty, null);

			// The datalog fields are refreshed after OperatorProject has been set.
			SetValue(ExpressionProperty);
			SetValue(EquipmentProperty);
			SetValue(EquipmentPropertyProperty);
			SetValue(SamplingTypeProperty);
			SetValue(SamplingPeriodProperty);
			SetValue(TriggerProperty);
			SetValue(StoreDataTypeProperty);
		}

		public static readonly DependencyProperty ExpressionProperty = DependencyProperty.Register("Expression", typeof(string), typeof(ViewModelDatalog), new UIPropertyMetadata(null, OnPropertyValueChanged));
		public static readonly DependencyProperty EquipmentProperty = DependencyProperty.Register("Equipment", typeof(IBaseEquipment), typeof(ViewModelDatalog), new UIPropertyMetadata(null, OnPropertyValueChanged));
		/// <summary>
		/// nameof(EquipmentProperty) gives the field's name, so the registered property name is
		/// "EquipmentProperty".
		/// </summary>
		public static readonly DependencyProperty EquipmentPropertyProperty = DependencyProperty.Register(nameof(EquipmentProperty), typeof(string), typeof(ViewModelDatalog), new UIPropertyMetadata(null, OnPropertyValueChanged));
		public static readonly DependencyProperty SamplingTypeProperty = DependencyProperty.Register("SamplingType", typeof(DatalogSamplingType?), typeof(ViewModelDatalog), new UIPropertyMetadata(null, OnPropertyValueChanged));
		public static readonly DependencyProperty SamplingPeriodProperty = DependencyProperty.Register("SamplingPeriod", typeof(int?), typeof(ViewModelDatalog), new UIPropertyMetadata(null, OnPropertyValueChanged));
		public static readonly DependencyProperty TriggerProperty = DependencyProperty.Register("Trigger", typeof(DatalogTriggerType?), typeof(ViewModelDatalog), new UIPropertyMetadata(null, OnPropertyValueChanged));
		/// <summary>
		/// nameof(StoreDataType) gives "StoreDataType", which matches the pattern of the
		/// string-named registrations.
		/// </summary>
		public static readonly DependencyProperty StoreDataTypeProperty = DependencyProperty.Register(nameof(StoreDataType), typeof(StoreDataType?), typeof(ViewModelDatalog), new UIPropertyMetadata(null, OnPropertyValueChanged));
		public static readonly DependencyProperty OperatorProjectProperty = DependencyProperty.Register("OperatorProject", typeof(ISym3Project), typeof(ViewModelDatalog), new UIPropertyMetadata(null, OnPropertyValueChanged));
	}
}
