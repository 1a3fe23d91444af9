/*
 * Visual part for an X-ray machine; construction loads the XAML and localizes the advanced
 * expander header.
 */
using System.Windows;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.XRayMachines
{
    /// <summary>
    /// Interaction logic for XRayMachinesPartVisual.xaml
    /// </summary>
    public partial class XRayMachinesPartVisual : UserControlBase
    {
        public XRayMachinesPartVisual()
        {
            InitializeComponent();
            UpdateUIText();
        }

        private void UpdateUIText()
        {
            expAdvanced.Header = LanguageService.Instance["StringAdvanced"];
        }
    }
}
