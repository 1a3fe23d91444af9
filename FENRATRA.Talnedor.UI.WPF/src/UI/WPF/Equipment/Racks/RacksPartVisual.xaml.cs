/*
 * Code-behind for the rack visual section; after InitializeComponent creates the advanced
 * expander, its header is set from the localized string table.
 */
using System.Windows;
using System.Windows.Controls;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.Racks {
    /// <summary>
    /// Interaction logic for RacksPartVisual.xaml
    /// </summary>
    public partial class RacksPartVisual : UserControlBase {
        public RacksPartVisual() {
            InitializeComponent();
            UpdateUIText();
        }
        void UpdateUIText() {
            this.expAdvanced.Header = FENRATRA.LanguageService.Instance["StringAdvanced"];
        }
    }
}
