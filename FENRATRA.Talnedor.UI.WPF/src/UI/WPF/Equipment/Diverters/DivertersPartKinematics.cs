/*
 * Localizes the kinematics section of the diverter editor and fills its divert-rule picker. Six
 * text labels and four check-box captions are set once at construction; after each source change
 * the rule picker is refilled from the project's equipment.
 */
using System.Windows;
using System.Windows.Controls;
using Infragistics.Windows.DataPresenter;
using FENRATRA.Talnedor.Interfaces;
using FENRATRA.Talnedor.Core;
using FENRATRA.UI;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.Diverters
{
    /// <summary>
    /// Interaction logic for DivertersPartKinematics.xaml
    /// </summary>
    public partial class DivertersPartKinematics : UserControlBase
    {
        #region Constructor
        public DivertersPartKinematics()
        {
            InitializeComponent();
            UpdateUIText();
        }
        #endregion

        #region Private Function
        private void UpdateUIText()
        {
            this.tbDivertRule.Text= LanguageService.Instance["StringDivertRule"];

            this.tbRotationSpeed.Text= LanguageService.Instance["StringRotationSpeed"];
            this.tbRotationAngle.Text= LanguageService.Instance["StringRotationAngle"];
            this.tbTransferSpeed.Text = LanguageService.Instance["StringTransferSpeed"];
            this.tbTargetLength.Text = LanguageService.Instance["StringTargetLength"];
            this.tbDivertMode.Text= LanguageService.Instance["StringDivertMode"];

            // Check boxes take their text through Content, text blocks through Text.
            this.cbDeployLeft.Content = LanguageService.Instance["StringDeployLeft"];
            this.cbDeployRight.Content = LanguageService.Instance["StringDeployRight"];
            this.cbStopWhenBlocked.Content = LanguageService.Instance["StringStopWhenBlocked"];
            this.cbAccumulationEnabled.Content = LanguageService.Instance["StringEnableAccumulation"];
        }
        #endregion

        protected override void AfterSourceChange()
        {
            // Base handling runs before the list is rebuilt.
            base.AfterSourceChange();

            // Unlike the connection sections, this reads the project from the view model rather
            // than CurrentEditor; with no view model or project the rule list keeps its old items.
            if (ViewModel != null && ViewModel.Project != null)
            {
                // Only equipment exposing "FENRATRA.IRule.1" is offered as a divert rule; the list
                // is replaced each time the source changes.
                this.adapterRule.ItemsSource = ViewModel.Project.Equipment.GetCollectionViewByInterface("FENRATRA.IRule.1", false);
            }
        }
    }
}
