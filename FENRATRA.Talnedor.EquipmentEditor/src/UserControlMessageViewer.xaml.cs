/*
 * WPF user control code-behind whose constructor just loads the content declared in its XAML
 * markup.
 */
using System.Windows.Controls;

namespace FENRATRA.Talnedor.EquipmentEditor
{
    /// <summary>
    /// Interaction logic for UserControlMessageViewer.xaml
    /// </summary>
    public partial class UserControlMessageViewer : UserControl
    {
        public UserControlMessageViewer()
        {
            // Builds the XAML-defined visual tree; without this call the control stays empty.
            InitializeComponent();
        }

    }
}
