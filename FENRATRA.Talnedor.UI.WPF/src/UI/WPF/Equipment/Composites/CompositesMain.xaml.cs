/*
 * Composite-equipment editor panel: construction builds the controls, sets the Geometry header to
 * localized text, and binds the control to a ViewModelComposite created from the given editor.
 */
using FENRATRA.Talnedor.UI.WPF.Shared;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.Composites
{
    /// <summary>
    /// Interaction logic for CompositesMain.xaml
    /// </summary>
    public partial class CompositesMain : UserControlBase
    {
        public CompositesMain(ISym3BaseEditor editor)
        {
            InitializeComponent();

            UpdateUIText();

            DataContext = new ViewModelComposite(editor);
        }

        private void UpdateUIText()
        {
            expanderGeometry.Header = LanguageService.Instance["StringGeometry"];
        }

    }
}
