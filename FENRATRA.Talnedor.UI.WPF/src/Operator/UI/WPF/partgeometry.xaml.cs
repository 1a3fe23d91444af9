/*
 * Fills the position and offset sections of a part-geometry panel with text looked up by key from
 * LanguageService.Instance, once the XAML controls exist.
 */
using FENRATRA.Talnedor.UI.WPF;

namespace FENRATRA.Talnedor.Operator.UI.WPF
{
    /// <summary>
    /// Interaction logic for PartGeometry.xaml
    /// </summary>
    public partial class PartGeometry : UserControlBase
    {
        public PartGeometry()
        {
            InitializeComponent();
            UpdateUIText();
        }

        private void UpdateUIText()
        {
            expPosition.Header = LanguageService.Instance["StringPosition"];
            tbDirection.Text = LanguageService.Instance["StringDirection"];

            tbTilt.Text = LanguageService.Instance["StringTilt"];
            tbRoll.Text = LanguageService.Instance["StringRoll"];
            expOffset.Header = LanguageService.Instance["StringOffset"];
            // The offset section reuses the direction, tilt and roll keys, so its captions match
            // those of the position section.
            tbDirectionOff.Text = LanguageService.Instance["StringDirection"];
            tbTiltOff.Text = LanguageService.Instance["StringTilt"];
            tbRollOff.Text = LanguageService.Instance["StringRoll"];
        }
    }
}
