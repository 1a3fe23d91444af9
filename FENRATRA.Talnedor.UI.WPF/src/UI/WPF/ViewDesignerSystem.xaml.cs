/*
 * Code-behind for the designer's system properties view. The constructor loads the XAML, binds the
 * view to a ViewModelSystem for the same editor and fills the static labels with localized text.
 * AfterSourceChange then sets the units label from the project's distance unit.
 */
namespace FENRATRA.Talnedor.UI.WPF
{
	using FENRATRA;
	using System.Windows;
	using System.Windows.Controls;

	/// <summary>
	/// ViewDesignerSystem.xaml 的互動邏輯
	/// </summary>
	public partial class ViewDesignerSystem : UserControlBase
	{
		public ViewDesignerSystem(ISym3BaseEditor editor)
		{
			// InitializeComponent must run first so the named elements used by UpdateUIText exist.
			this.InitializeComponent();

			this.Editor = editor;
			this.DataContext = new ViewModelSystem(editor);

			this.UpdateUIText();
		}

		private void UpdateUIText()
		{
			this.expanderGeneral.Header = LanguageService.Instance["StringGeneral"];
			this.tbName.Text = LanguageService.Instance["StringName2"];
			this.tbStatus.Text = LanguageService.Instance["StringStatus"];
			this.tbVersion.Text = LanguageService.Instance["StringVersion"];
			this.tbAuthor.Text = LanguageService.Instance["StringAuthor"];
			this.tbDescription.Text = LanguageService.Instance["StringDescription"];
			this.tbDefault.Text = LanguageService.Instance["StringDefault"];

			this.expanderUnits.Header = LanguageService.Instance["StringUnits"];
			this.tbDistanceUnit.Text = LanguageService.Instance["StringDistance"];

			this.expanderPhysics.Header = LanguageService.Instance["StringPhysicsTitle"];
			this.tbPhysicsFloor.Text = LanguageService.Instance["StringPhysicsFloor"];
			this.tbPhysicsFloor.ToolTip = LanguageService.Instance["StringPhysicsFloorTooltip"];
			this.tbPhysicsFloorInput.ToolTip = LanguageService.Instance["StringPhysicsFloorTooltip"];
		}

		protected override void AfterSourceChange()
		{
			base.AfterSourceChange();

			// Project
			if (this.Editor != null && this.Editor.Project != null)
			{
				// Any unit other than Metric shows the imperial text; with no editor or no
				// project, the label keeps its previous text.
				if (this.Editor.Project.DistanceUnit == DistanceUnit.Metric)
				{
					this.tbUnits.Text = LanguageService.Instance["StringMetrics"];
				}
				else
				{
					this.tbUnits.Text = LanguageService.Instance["StringImperial"];
				}
			}
		}
	}
}
