/*
 * Fills the labels of the tilt tray sorter kinematics panel from LanguageService: running, speed,
 * tilt speed, oversize threshold, product count, consecutive exit disabling and occupied tray
 * count. The constructor calls UpdateUIText once, after InitializeComponent has created the named
 * text blocks.
 */
namespace FENRATRA.Talnedor.UI.WPF.Equipment.TiltTraySorters
{
    /// <summary>
    /// Interaction logic for TiltTraySortersPartKinematics.xaml
    /// </summary>
    public partial class TiltTraySortersPartKinematics : UserControlBase
    {
        public TiltTraySortersPartKinematics()
        {
            InitializeComponent();

            UpdateUIText();
        }

        private void UpdateUIText()
        {
            tbRunning.Text = LanguageService.Instance["StringRunning"];
            tbSpeed.Text = LanguageService.Instance["StringSpeed"];
            tbTiltSpeed.Text = LanguageService.Instance["StringTiltSpeed"];
            tbOversizeThreshold.Text = LanguageService.Instance["StringOversizeThreshold"];
            tbProductCount.Text = LanguageService.Instance["StringProductCount"];
            tbDisableConsecutiveExit.Text = LanguageService.Instance["StringDisableConsecutiveExit"];
            tbNumberofOccupiedTrays.Text = LanguageService.Instance["StringNumberofOccupiedTrays"];
        }
    }
}
