/*
 * Fills the labels of the path visual settings panel with localized strings, once, when the
 * control is constructed, so later language changes don't update them.
 */
using FENRATRA.Talnedor.UI.WPF.Shared;
using System.Windows.Controls;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.Path
{
    public partial class PathPartVisual : UserControlBase
    {
        public PathPartVisual()
        {
            InitializeComponent();
            UpdateUIText();
        }

        private void UpdateUIText()
        {
            tbWidth.Text = LanguageService.Instance["StringWidth"];
            // The rail width label reuses the same width string as the general width label.
            tbRailWidth.Text = LanguageService.Instance["StringWidth"];
            tbRailHeight.Text = LanguageService.Instance["StringHeight"];
            tbRenderMode.Text = LanguageService.Instance["StringMode"];
            tbGap.Text = LanguageService.Instance["StringGapSize"];
        }
    }
}
