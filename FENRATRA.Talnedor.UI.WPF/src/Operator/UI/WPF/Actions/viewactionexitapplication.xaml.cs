using System.Windows;
using System.Windows.Controls;

namespace FENRATRA.Talnedor.Operator.UI.WPF.Actions
{
    /// <summary>
    /// Interaction logic for ViewActionExitApplication.xaml
    /// </summary>
    public partial class ViewActionExitApplication : UserControl
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ViewActionExitApplication()
        {
            // This action has no settings, so the panel only shows an empty grid.
            InitializeComponent();
        }
    }
}
