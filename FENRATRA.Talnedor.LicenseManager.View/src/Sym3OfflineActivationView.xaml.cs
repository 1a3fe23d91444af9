/*
 * Code-behind for a WPF control used in offline activation. One handler starts the activation URL
 * kept in project resources, and the other copies the certificate text box's contents to the
 * clipboard.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace FENRATRA.Talnedor.LicenseManager.View
{
    /// <summary>
    /// Interaction logic for Sym3OfflineActivationView.xaml
    /// </summary>
    public partial class Sym3OfflineActivationView : UserControl
    {
        public Sym3OfflineActivationView()
        {
            InitializeComponent();
        }

        private void NavigateToActivationPage(object sender, RequestNavigateEventArgs e)
        {
            // The target comes from resources; the hyperlink's e.Uri is ignored.
            System.Diagnostics.Process.Start(Properties.Resources.OfflineActivationURL);
        }

        private void CopyToClipboard(object sender, RoutedEventArgs e)
        {
            Clipboard.SetText(this.txtActivationCert.Text);
        }
    }
}
