/*
 * Edits a single alarm priority. The labels are localized at construction, and a
 * ViewModelAlarmPriority built from the given editor becomes the data context. On each source
 * change, the ranking validation rule is given the current project and the four color editors are
 * refreshed.
 */
using System.Windows.Controls;

namespace FENRATRA.Talnedor.Operator.UI.WPF
{
    /// <summary>
    /// Interaction logic for ViewAlarmPriority.xaml
    /// </summary>
    public partial class ViewAlarmPriority : FENRATRA.Talnedor.UI.WPF.UserControlBase
    {

        public ViewAlarmPriority(ISym3BaseEditor editor)
        {
            InitializeComponent();
            UpdateUIText();
            // The view model is built after the labels are set, and it receives the editor passed
            // to the constructor.
            this.DataContext = new ViewModelAlarmPriority(editor);
        }
        private void UpdateUIText()
        {
            expGeneral.Header = LanguageService.Instance["StringGeneral"];
            tbRanking.Text = LanguageService.Instance["StringRanking"];
            expVisual.Header = LanguageService.Instance["StringVisual"];
            tbActiveAcknowledged.Text = LanguageService.Instance["StringActiveAcknowledged"];
            tbInActiveAcknowledged.Text = LanguageService.Instance["StringInActiveAcknowledged"];
            tbActiveUnAcknowledged.Text = LanguageService.Instance["StringActiveUnAcknowledged"];
            tbInActiveUnAcknowledged.Text = LanguageService.Instance["StringInActiveUnAcknowledged"];
        }
        protected override void AfterSourceChange()
        {
            // The base processing runs first. The validation rule then receives CurrentProject,
            // and the color editors update to reflect the new source.
            base.AfterSourceChange();
            rankingValidationRule.Project = CurrentProject;
            color1Editor.Update();
            color2Editor.Update();
            color3Editor.Update();
            color4Editor.Update();
        }
    }
}
