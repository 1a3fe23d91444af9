/*
 * Geometry part for an X-ray machine; construction loads the XAML and then localizes the size
 * expander header and the height, width and length labels.
 */
using System.Windows;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.XRayMachines
{
    /// <summary>
    /// Interaction logic for XRayMachinesPartGeometry.xaml
    /// </summary>
    public partial class XRayMachinesPartGeometry : UserControlBase
    {
        public XRayMachinesPartGeometry()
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
        }
    }
}
