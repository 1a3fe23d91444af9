using System.Windows.Controls;
using System.Windows.Media;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.HighSpeedDiverters
{
    /// <summary>
    /// Interaction logic for Part Visual for High Speed Divereter
    /// </summary>
    public partial class HighSpeedDivertersPartVisual : UserControlBase
    {

        /// <summary>
        /// Constructors to initialize control
        /// </summary>
        public HighSpeedDivertersPartVisual()
        {            
            // UpdateUIText must follow InitializeComponent, since it writes to named controls
            // defined in XAML.
            this.InitializeComponent();
            UpdateUIText();
        }

        private void UpdateUIText()
        {
            // The Show Path check box and the Advanced header follow the current UI language.
            cbShowPath.Content = LanguageService.Instance["StringShowPath"];
            expAdvanced.Header = LanguageService.Instance["StringAdvanced"];
        }
    }
}
