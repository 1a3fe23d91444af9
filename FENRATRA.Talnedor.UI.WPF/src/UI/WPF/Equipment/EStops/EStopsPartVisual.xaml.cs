/*
 * Visual section of the EStop editor; once the XAML is loaded it sets the advanced expander header
 * and the button, stem and base labels from LanguageService keys.
 */
using FENRATRA.Talnedor.UI.WPF.Shared;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.EStops
{
    public partial class EStopsPartVisual : UserControlBase
    {
        public EStopsPartVisual()
        {
            InitializeComponent();
            UpdateUIText();
        }

        private void UpdateUIText()
        {
            expAdvanced.Header = LanguageService.Instance["StringAdvanced"];
            tbButton.Text = LanguageService.Instance["StringButton"];
            tbStem.Text = LanguageService.Instance["StringStem"];
            tbBase.Text = LanguageService.Instance["StringBase"];
        }
    }
}
