using System.Windows.Controls;

namespace FENRATRA.Talnedor.LicenseManager.View
{
    /// <summary>
    /// Interaction logic for Sym3StatusView.xaml
    /// </summary>
    public partial class Sym3StatusView : UserControl
    {
        public Sym3StatusView()
        {
            // Creates the named checkboxes and text boxes; they are null before this.
            InitializeComponent();
        }
    }
}
