/*
 * Property editor for the project object. It localizes its static labels once, at construction.
 * After each source change it binds to the first selected object, updates the color editor, and
 * shows the project's distance unit as metric or imperial text.
 */
using System.Windows;
using System.Windows.Controls;
using Infragistics.Windows.DataPresenter;
using FENRATRA.Talnedor.UI.WPF.Shared;
using FENRATRA.Talnedor.UI.WPF;
using FENRATRA.Talnedor.UI.WPF.Controls;

namespace FENRATRA.Talnedor.Operator.UI.WPF
{
	public partial class ViewProject : UserControlBaseMono
	{
		public ViewProject(ISym3BaseEditor editor)
		{
			// Editor is assigned before InitializeComponent, so it is already set while the XAML
			// content is being built.
			Editor = editor;
			InitializeComponent();

			UpdateUIText();
		}

		private void UpdateUIText()
		{
			expanderGeneral.Header = FENRATRA.LanguageService.Instance["StringGeneral"];
			tbName.Text = FENRATRA.LanguageService.Instance["StringName2"];
			tbVersion.Text = FENRATRA.LanguageService.Instance["StringVersion"];
			tbAuthor.Text = FENRATRA.LanguageService.Instance["StringAuthor"];
			tbDescription.Text = FENRATRA.LanguageService.Instance["StringDescription"];
			
			expanderBadQuality.Header = FENRATRA.LanguageService.Instance["StringBadQualityValues"];
			tbColor.Text = FENRATRA.LanguageService.Instance["StringColor"];
			tbVisibility.Text = FENRATRA.LanguageService.Instance["StringVisibility"];
			tbText.Text = FENRATRA.LanguageService.Instance["StringText"];
			tbShape.Text = FENRATRA.LanguageService.Instance["StringShape"];
			tbMenu.Text = FENRATRA.LanguageService.Instance["StringMenu"];

			expanderUnits.Header = FENRATRA.LanguageService.Instance["StringUnits"];
			tbDistanceUnit.Text = FENRATRA.LanguageService.Instance["StringDistance"];
		}

		protected override void AfterSourceChange()
		{
			base.AfterSourceChange();

			DataContext = FirstObject;

			color1Editor.Update();

			if(Editor != null && Editor.Project != null)
			{
				// Any distance unit other than Metric shows the imperial text. With no editor or
				// no project, tbUnits keeps whatever text it had before.
				if (Editor.Project.DistanceUnit == FENRATRA.DistanceUnit.Metric)
				{
					tbUnits.Text = FENRATRA.LanguageService.Instance["StringMetrics"];
				}
				else
				{
					tbUnits.Text = FENRATRA.LanguageService.Instance["StringImperial"];
				}
			}
		}
	}
}
