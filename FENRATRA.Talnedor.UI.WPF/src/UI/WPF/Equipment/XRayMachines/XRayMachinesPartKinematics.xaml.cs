/*
 * Kinematics part for an X-ray machine. Construction loads the XAML first, because the label
 * fields only exist after that. It then sets the localized texts for reject rate, operator
 * timeout, the last screening result and the screening time statistics.
 */
using System.Windows;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.XRayMachines
{
    /// <summary>
    /// Interaction logic for XRayMachinesPartKinematics.xaml
    /// </summary>
    public partial class XRayMachinesPartKinematics : UserControlBase
    {
        public XRayMachinesPartKinematics()
        {
            InitializeComponent();

            UpdateUIText();
        }

        /// <summary>
        /// Each label is looked up by its string key in LanguageService.Instance.
        /// </summary>
        private void UpdateUIText()
        {
            tbRejectRate.Text = LanguageService.Instance["StringRejectRate"];
            tbLastScreeningResult.Text = LanguageService.Instance["StringLastScreeningResult"];
            tbOperatorTimeout.Text = LanguageService.Instance["StringOperatorTimeout"];
            tbMinScreeningTime.Text = LanguageService.Instance["StringMinScreeningTime"];
            tbMaxScreeningTime.Text = LanguageService.Instance["StringMaxScreeningTime"];
            tbMeanScreeningTime.Text = LanguageService.Instance["StringMeanScreeningTime"];
            tbLastScreeningTime.Text = LanguageService.Instance["StringLastScreeningTime"];
        }
    }
}
