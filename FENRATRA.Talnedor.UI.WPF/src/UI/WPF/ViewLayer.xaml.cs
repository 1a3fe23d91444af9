/*
 * Layer property view. It sets the editor, loads the XAML, then binds to a new ViewModelLayer.
 */
using System.Windows.Controls;

namespace FENRATRA.Talnedor.UI.WPF
{
    public partial class ViewLayer : UserControlBase
    {
        public ViewLayer(ISym3BaseEditor editor)
        {
            Editor = editor;

            InitializeComponent();

            DataContext = new ViewModelLayer(editor);
        }
    }
}
