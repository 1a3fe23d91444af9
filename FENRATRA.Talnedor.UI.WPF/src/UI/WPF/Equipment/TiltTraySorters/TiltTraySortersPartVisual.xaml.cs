/*
 * Localizes the tilt tray sorter visual panel: the base and tray labels, the checkbox for tray
 * number labels starting from 0, and the Advanced expander header. This is done once, from the
 * constructor, after InitializeComponent creates those elements.
 */
namespace FENRATRA.Talnedor.UI.WPF.Equipment.TiltTraySorters
{
    /// <summary>
    /// Interaction logic for TiltTraySortersPartVisual.xaml
    /// </summary>
    public partial class TiltTraySortersPartVisual : UserControlBase
    {
        public TiltTraySortersPartVisual()
        {
            InitializeComponent();

            UpdateUIText();
        }

        private void UpdateUIText()
        {
            tbBase.Text = LanguageService.Instance["StringBase"];
            tbTrays.Text = LanguageService.Instance["StringTrays"];
            cbTraynumberlabelstartfrom0.Content = LanguageService.Instance["StringTraynumberlabelstartfrom0"];
            expAdvanced.Header = LanguageService.Instance["StringAdvanced"];
        }
    }
}
