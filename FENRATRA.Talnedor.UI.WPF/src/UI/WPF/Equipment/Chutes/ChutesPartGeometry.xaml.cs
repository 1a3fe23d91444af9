/*
 * Sets localized captions on the chute geometry section: size, base height, arc, radius and side
 * panel dimensions. Text is applied once, in the constructor, right after the XAML is loaded.
 */
using FENRATRA.UI;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.Chutes
{
    public partial class ChutesPartGeometry : UserControlBase
    {
        public ChutesPartGeometry()
        {
            InitializeComponent();
            UpdateUIText();
        }

        private void UpdateUIText()
        {
            expSize.Header = LanguageService.Instance["StringSize"];
            tbHeight.Text = LanguageService.Instance["StringHeight"];
            tbWidth.Text = LanguageService.Instance["StringWidth"];
            tbLength.Text = LanguageService.Instance["StringLength"];
            tbType.Text = LanguageService.Instance["StringType2"];
            tbBaseHeight.Text = LanguageService.Instance["StringBaseHeight"];
            tbArc.Text = LanguageService.Instance["StringArc"];
            tbRadius.Text = LanguageService.Instance["StringRadius"];

            // The side panel height and width reuse the size section's "StringHeight" and
            // "StringWidth" keys, so the two groups show identical captions.
            expSidePanel.Header = LanguageService.Instance["StringSidePanel"];
            tbSPHeight.Text = LanguageService.Instance["StringHeight"];
            tbSPWidth.Text = LanguageService.Instance["StringWidth"];
        }
    }
}
