/*
 * Sets the localized label texts of the sorter's kinematics panel at construction. It also
 * rebuilds the acceleration-mode combo box with its two options.
 */
using System.Windows;
using System.Windows.Controls;
using FENRATRA;
using FENRATRA.Talnedor.Equipment;
using FENRATRA.Talnedor.Interfaces;
using FENRATRA.Talnedor.UI.WPF.Controls;
using FENRATRA.UI;
using LanguageService = FENRATRA.LanguageService;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.CrossBeltSorters
{
    /// <summary>
    /// Interaction logic for CrossBeltSortersPartKinematics.xaml
    /// </summary>
    public partial class CrossBeltSortersPartKinematics : UserControlBase
    {

        public CrossBeltSortersPartKinematics()
        {
            this.InitializeComponent();
            // Must follow InitializeComponent, since it writes to named elements created from the
            // XAML.
            UpdateUIText();
        }

        private void UpdateUIText()
        {
            this.tbRunnigStatus.Text = LanguageService.Instance["StringStatus"];
            this.tbAcceEnable.Text = LanguageService.Instance["StringAccelerationEnabled"];
            this.tbBeltSpeed.Text = LanguageService.Instance["StringBeltSpeed"];
            this.tbOversizeThreshold.Text = LanguageService.Instance["StringOversizeThreshold"];
            this.tbProductCount.Text = LanguageService.Instance["StringProductCount"];
            this.tbNumberofOccupiedIslands.Text = LanguageService.Instance["StringNumberofOccupiedIslands"];
            this.tbNumberofOccupiedBelts.Text = LanguageService.Instance["StringNumberofOccupiedBelts"];
            // Clearing first leaves the combo with exactly two entries even if it already held
            // items. Index 0 is the speed-and-time mode and index 1 is the time-only mode.
            this.comboAccMode.Items.Clear();
            this.comboAccMode.Items.Add(LanguageService.Instance["StringAccelerationModeUseSpeedTime"]);
            this.comboAccMode.Items.Add(LanguageService.Instance["StringAccelerationModeUseTime"]);
            this.tbAcceleration.Text = LanguageService.Instance["StringAcceleration"];
            this.tbDeceleration.Text = LanguageService.Instance["StringDeceleration"];
        }

    }
}
