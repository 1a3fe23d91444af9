/*
 * Localizes the labels of the conveyor appearance controls in the constructor. It covers the same
 * base and side panel items as the chute panel, plus surface and line settings.
 */
using FENRATRA.UI;
using System.Windows.Controls;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.Conveyors
{
    public partial class ConveyorsPartVisual : UserControlBase
    {
        public ConveyorsPartVisual()
        {
            InitializeComponent();
            UpdateUIText();
        }

        private void UpdateUIText()
        {
            tbSurface.Text = LanguageService.Instance["StringSurface"];
            tbBase.Text = LanguageService.Instance["StringBase"];
            tbLeftSidePanel.Text = LanguageService.Instance["StringLeftSidePanel"];
            tbRightSidePanel.Text = LanguageService.Instance["StringRightSidePanel"];
            // The line and line width captions exist only on conveyors; the chute appearance panel
            // has no line entries.
            tbLine.Text = LanguageService.Instance["StringLine"];
            tbLineWidth.Text = LanguageService.Instance["StringLineWidth"];
            expAdvanced.Header = LanguageService.Instance["StringAdvanced"];
        }
    }
}
