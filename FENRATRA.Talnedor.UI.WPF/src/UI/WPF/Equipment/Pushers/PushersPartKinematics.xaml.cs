/*
 * Labels the pusher kinematics fields and check boxes from the language service. After each source
 * change, it points the divert rule picker at the project's equipment that matches the rule
 * interface name.
 */
using System.Windows;
using System.Windows.Controls;

using FENRATRA.Talnedor.Equipment;


namespace FENRATRA.Talnedor.UI.WPF.Equipment.Pushers
{
    /// <summary>
    /// Interaction logic for PushersPartKinematics.xaml
    /// </summary>
    public partial class PushersPartKinematics : UserControlBase
    {
        public PushersPartKinematics()
        {
            InitializeComponent();
            UpdateUIText();
        }

        private void UpdateUIText()
        {
            tbDivertRule.Text = LanguageService.Instance["StringDivertRule"];
            tbRotationSpeed.Text = LanguageService.Instance["StringRotationSpeed"];
            tbTransferSpeed.Text = LanguageService.Instance["StringTransferSpeed"];
            tbTransferDelay.Text = LanguageService.Instance["StringTransferDelay"];
            tbTargetOffset.Text = LanguageService.Instance["StringTargetOffset"];
            tbTargetWidth.Text = LanguageService.Instance["StringTargetWidth"];
            tbRotationPole.Text = LanguageService.Instance["StringRotationPole"];
            cbDeploy.Content = LanguageService.Instance["StringDeploy"];
            cbStopWhenBlocked.Content = LanguageService.Instance["StringStopWhenBlocked"];
        }

        /// <summary>
        /// The base handling runs first; the picker is then refilled only when both the editor and
        /// its project exist, otherwise its previous items remain.
        /// </summary>
        protected override void AfterSourceChange()
        {
            base.AfterSourceChange();

            if (CurrentEditor != null && CurrentEditor.Project != null)
            {
                // The interface name is passed exactly as written, and the second argument is
                // false, as in the connections part.
                adapterRule.ItemsSource = CurrentEditor.Project.Equipment.GetCollectionViewByInterface("FENRATRA.IRule.1", false);
            }
        }
    }
}
