/*
 * Kinematics part for a vertical sorter; construction loads the XAML and then sets the localized
 * texts of the deployed checkbox, load sharing and maximum deployment angle labels.
 */
using System.Windows;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.VerticalSorters
{
    /// <summary>
    /// Interaction logic for VerticalSortersPartKinematics.xaml.
    /// </summary>
    public partial class VerticalSortersPartKinematics : UserControlBase
    {
        public VerticalSortersPartKinematics()
        {
            InitializeComponent();

            UpdateUIText();
        }

        private void UpdateUIText()
        {
            cbDeployed.Content = LanguageService.Instance["StringDeployed"];
            tbLoadSharing.Text = LanguageService.Instance["StringLoadSharing"];
            tbMaxDeploymentAngle.Text = LanguageService.Instance["StringMaxDeploymentAngle"];
        }
    }
}
