/*
 * Code-behind for the deactivation counterpart of the offline activation control. A hyperlink
 * handler starts the deactivation URL from project resources, and a copy handler puts the
 * deactivation certificate text on the clipboard.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace FENRATRA.Talnedor.LicenseManager.View
{
    /// <summary>
    /// Interaction logic for Sym3OfflineDeactivationView.xaml
    /// </summary>
    public partial class Sym3OfflineDeactivationView : UserControl
    {
        public Sym3OfflineDeactivationView()
        {
            InitializeComponent();
        }

        private void NavigateToDeactivationPage(object sender, RequestNavigateEventArgs e)
        {
            // Uses the resource URL rather than e.Uri from the clicked hyperlink.
            System.Diagnostics.Process.Start(Properties.Resources.OfflineDeactivationURL);
        }

        private void CopyToClipboard(object sender, RoutedEventArgs e)
        {
            Clipboard.SetText(this.txtDeactivationCert.Text);
        }
    }
}
