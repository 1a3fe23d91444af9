/*
 * Code-behind for a geometry panel that, once its XAML is loaded, fills the headers and labels of
 * its position and offset groups with text looked up from the language service.
 */
using System.Windows;
using System.Windows.Controls;
using FENRATRA.Talnedor.UI.WPF.Shared;

namespace FENRATRA.Talnedor.UI.WPF.Equipment
{
    /// <summary>
    /// Interaction logic for PartGeometry.xaml
    /// </summary>
    public partial class PartGeometry : UserControlBase
    {
        public PartGeometry()
        {
            InitializeComponent();
            // Runs after InitializeComponent because the named elements it writes to are only
            // assigned there.
            UpdateUIText();
        }
        
        private void UpdateUIText()
        {
            expPosition.Header = LanguageService.Instance["StringPosition"];
            tbDirection.Text = LanguageService.Instance["StringDirection"];
            tbTilt.Text = LanguageService.Instance["StringTilt"];
            tbRoll.Text = LanguageService.Instance["StringRoll"];
            expOffset.Header = LanguageService.Instance["StringOffset"];
            tbDirectionOff.Text = LanguageService.Instance["StringDirection"];
            tbTiltOff.Text = LanguageService.Instance["StringTilt"];
            tbRollOff.Text = LanguageService.Instance["StringRoll"];
        }
    }
}
