/*
 * Sets localized labels for a scanner's scanning time, read mode, good read rate, last-read result
 * and the option to scan only unidentified products.
 */
using System.Windows;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.BarcodeScanners
{
    /// <summary>
    /// Interaction logic for BarcodeScannersPartKinematics.xaml
    /// </summary>
    public partial class BarcodeScannersPartKinematics : UserControlBase
    {
        public BarcodeScannersPartKinematics()
        {
            InitializeComponent();

            UpdateUIText();
        }

        void UpdateUIText()
        {
            tbScanningTime.Text = LanguageService.Instance["StringScanningTime"];
            tbReadMode.Text = LanguageService.Instance["StringReadMode"];
            tbGoodReadRate.Text = LanguageService.Instance["StringGoodReadRate"];
            tbLastReadSuccessful.Text = LanguageService.Instance["StringLastReadSuccessful"];
            // This control gets Content rather than Text, unlike the labels above. It takes the
            // text for the only-scan-unidentified option.
            tbOnlyScanUnidentifiedProduct.Content = LanguageService.Instance["StringOnlyScanUnidentifiedProduct"];
        }
    }
}
