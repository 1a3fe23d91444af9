/*
 * Creates the pusher geometry panel and fills its size header and its height and radius labels
 * from the language service, after InitializeComponent has built those named elements.
 */
using System.Windows;
using System.Windows.Controls;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.Pushers
{
    /// <summary>
    /// Interaction logic for PushersPartGeometry.xaml
    /// </summary>
    public partial class PushersPartGeometry : UserControlBase
    {
        public PushersPartGeometry()
        {
            InitializeComponent();
            UpdateUIText();
        }

        private void UpdateUIText()
        {
            expSize.Header = LanguageService.Instance["StringSize"];
            tbHeight.Text = LanguageService.Instance["StringHeight"];
            tbRadius.Text = LanguageService.Instance["StringRadius"];
        }
    }
}
