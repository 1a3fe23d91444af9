/*
 * Property panel for a wrap-panel control. The view fills localized captions and binds to
 * ViewModelControlWrapPanel. Besides the inherited control properties, the view model refreshes a
 * nullable WinForms FlowDirection whenever the selection changes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using FENRATRA.Talnedor.Interfaces;
using FENRATRA.Talnedor.UI.WPF;

namespace FENRATRA.Talnedor.Operator.UI.WPF
{
	public partial class ViewControlWrapPanel : UserControlBase
	{
		public ViewControlWrapPanel(ISym3BaseEditor editor)
		{
			InitializeComponent();
			UpdateUIText();
			DataContext = new ViewModelControlWrapPanel(editor);
		}

		private void UpdateUIText()
		{
			expGeneral.Header = LanguageService.Instance["StringGeneral"];
			expLayout.Header = LanguageService.Instance["StringLayout"];
			expVisual.Header = LanguageService.Instance["StringVisual"];
			tbText.Text = LanguageService.Instance["StringText"];
			cbVisible.Content = LanguageService.Instance["StringVisible"];
			expBinding.Header = LanguageService.Instance["StringBinding"];
		}
	}

	public class ViewModelControlWrapPanel : ViewModelControl
	{
		public ViewModelControlWrapPanel(ISym3BaseEditor editor) : base(editor) { }

		protected override void OnSelectedObjectsChanged()
		{
			base.OnSelectedObjectsChanged();
			// FlowDirection is refreshed after the base properties, each time the selected objects
			// change.
			SetValue(FlowDirectionProperty);
		}

		/// <summary>
		/// The type is the nullable WinForms FlowDirection, not the WPF one, and the default is
		/// null. Every change goes through the shared OnPropertyValueChanged callback.
		/// </summary>
		public static readonly DependencyProperty FlowDirectionProperty = DependencyProperty.Register("FlowDirection", typeof(System.Windows.Forms.FlowDirection?), typeof(ViewModelControlWrapPanel), new UIPropertyMetadata(null, OnPropertyValueChanged));
	}
}
