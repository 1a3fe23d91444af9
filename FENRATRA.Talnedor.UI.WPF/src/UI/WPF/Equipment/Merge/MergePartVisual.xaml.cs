/*
 * Visual panel for a merge; the constructor builds the XAML tree and then fills six labels with
 * strings looked up by key from LanguageService.
 */
using FENRATRA.Talnedor.Core;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.Merge
{
    /// <summary>
    /// MergePartVisual.xaml 的互動邏輯
    /// </summary>
    public partial class MergePartVisual
    {
        public MergePartVisual()
        {
            InitializeComponent();
            // Runs after InitializeComponent because the named text blocks only exist once the
            // XAML tree is built.
            UpdateUIText();
        }

        private void UpdateUIText()
        {
            tbSurface.Text = FENRATRA.LanguageService.Instance["StringSurface"];
            tbBase.Text = FENRATRA.LanguageService.Instance["StringBase"];

            tbLine.Text = FENRATRA.LanguageService.Instance["StringLine"];
            tbLineWidth.Text = FENRATRA.LanguageService.Instance["StringLineWidth"];

            tbLeftSidePanel.Text = FENRATRA.LanguageService.Instance["StringLeftSidePanel"];
            tbRightSidePanel.Text = FENRATRA.LanguageService.Instance["StringRightSidePanel"];
        }
    }
}
