/*
 * Geometry section of the EStop editor; once the XAML is loaded it fills the size expander header
 * and the three scale labels from LanguageService string keys.
 */
using FENRATRA.Talnedor.UI.WPF.Shared;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.EStops
{
    public partial class EStopsPartGeometry : UserControlBase
    {
        public EStopsPartGeometry()
        {
            InitializeComponent();
            UpdateUIText();
        }

        private void UpdateUIText()
        {
            expSize.Header = LanguageService.Instance["StringSize"];
            tbScaleX.Text = LanguageService.Instance["StringScaleX"];
            tbScaleY.Text = LanguageService.Instance["StringScaleY"];
            tbScaleZ.Text = LanguageService.Instance["StringScaleZ"];
        }
    }
}
