/*
 * Gives localized captions to the chute appearance controls for the base, both side panels and an
 * advanced section, once, at construction.
 */
using FENRATRA.UI;
using System.Windows.Controls;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.Chutes
{
    public partial class ChutesPartVisual : UserControlBase
    {
        public ChutesPartVisual()
        {
            InitializeComponent();
            UpdateUIText();
        }

        private void UpdateUIText()
        {
            tbBase.Text = LanguageService.Instance["StringBase"];
            tbLeftSidePanel.Text = LanguageService.Instance["StringLeftSidePanel"];
            tbRightSidePanel.Text = LanguageService.Instance["StringRightSidePanel"];
            expAdvanced.Header = LanguageService.Instance["StringAdvanced"];
        }
    }
}
