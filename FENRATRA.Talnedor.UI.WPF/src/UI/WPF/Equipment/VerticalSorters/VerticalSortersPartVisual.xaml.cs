using System.Windows;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.VerticalSorters
{
    /// <summary>
    /// Interaction logic for VerticalSortersPartVisual.xaml
    /// </summary>
    public partial class VerticalSortersPartVisual : UserControlBase
    {
        public VerticalSortersPartVisual()
        {
            InitializeComponent();
            UpdateUIText();
        }

        /// <summary>
        /// Only the advanced expander header is localized here; all other text comes from the XAML.
        /// </summary>
        private void UpdateUIText()
        {
            expAdvanced.Header = LanguageService.Instance["StringAdvanced"];
        }
    }
}
