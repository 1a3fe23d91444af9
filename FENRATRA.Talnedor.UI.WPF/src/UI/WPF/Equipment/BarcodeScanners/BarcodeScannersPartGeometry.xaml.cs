/*
 * Sets localized texts for the size section of a scanner's geometry: a section header plus height,
 * width and length labels. It has no other logic.
 */
using System.Windows;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.BarcodeScanners
{
    /// <summary>
    /// Interaction logic for BarcodeScannersPartGeometry.xaml
    /// </summary>
    public partial class BarcodeScannersPartGeometry : UserControlBase
    {
        public BarcodeScannersPartGeometry()
        {
            InitializeComponent();

            UpdateUIText();
        }

        /// <summary>
        /// Only display text is set here. Values come from whatever DataContext the control
        /// inherits.
        /// </summary>
        void UpdateUIText()
        {
            expSize.Header = LanguageService.Instance["StringSize"];
            tbHeight.Text = LanguageService.Instance["StringHeight"];
            tbWidth.Text = LanguageService.Instance["StringWidth"];
            tbLength.Text = LanguageService.Instance["StringLength"];
        }
    }
}
