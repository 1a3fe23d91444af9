/*
 * Sets the localized header of the advanced section in a scanner's visual settings.
 */
using FENRATRA.Talnedor.UI.WPF.Shared;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.BarcodeScanners
{
    /// <summary>
    /// Interaction logic for BarcodeScannersPartVisual.xaml
    /// </summary>
    public partial class BarcodeScannersPartVisual : UserControlBase
    {
        public BarcodeScannersPartVisual()
        {
            InitializeComponent();

            UpdateUIText();
        }

        /// <summary>
        /// Only the header text is set. The expander's contents are defined in the XAML.
        /// </summary>
        void UpdateUIText()
        {
            expAdvanced.Header = LanguageService.Instance["StringAdvanced"];
        }
    }
}
