
/*
 * Visual section of the basic-shape panel; construction builds its controls and then sets the
 * Advanced expander header to localized text.
 */
namespace FENRATRA.Talnedor.UI.WPF.Equipment.BasicShapes
{
    /// <summary>
    /// Interaction logic for BasicShapesPartVisual.xaml
    /// </summary>
    public partial class BasicShapesPartVisual : UserControlBase
    {
        public BasicShapesPartVisual()
        {
            InitializeComponent();

            UpdateUIText();
        }

        private void UpdateUIText()
        {
            expAdvanced.Header = LanguageService.Instance["StringAdvanced"];
        }
    }
}
