/*
 * Size section of the high speed diverter page; after loading the XAML it sets the size header and
 * the height and width labels from LanguageService keys.
 */
using System.Windows;
using System.Windows.Controls;
using FENRATRA.Talnedor.Equipment;
using Interfaces = FENRATRA.Talnedor.Interfaces;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.HighSpeedDiverters
{
    /// <summary>
    /// Interaction logic for HighSpeedDiverters_PartGeometry.xaml
    /// </summary>
    public partial class HighSpeedDivertersPartGeometry : UserControlBase
    {

        /// <summary>
        /// Constructors to initialize control
        /// </summary>
        public HighSpeedDivertersPartGeometry()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates expSize, tbHeight and tbWidth.
            UpdateUIText();
        }

        private void UpdateUIText()
        {
            expSize.Header = LanguageService.Instance["StringSize"];
            tbHeight.Text = LanguageService.Instance["StringHeight"];
            tbWidth.Text = LanguageService.Instance["StringWidth"];
        }

    }
}
