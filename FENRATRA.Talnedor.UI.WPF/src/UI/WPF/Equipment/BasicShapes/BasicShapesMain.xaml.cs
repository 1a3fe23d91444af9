/*
 * Hosts the basic-shape editor panel: it fills the section headers with localized text, binds the
 * whole control to a ViewModelBasicShape built from the given editor, and hides the visual-layer
 * setting of the child visual part when the attached project is an Edsim product.
 */
using System.Windows;

using FENRATRA.Talnedor.UI.WPF.Shared;
using FENRATRA.Talnedor.Equipment;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.BasicShapes
{
    /// <summary>
    /// Interaction logic for BasicShapesMain.xaml
    /// </summary>
    public partial class BasicShapesMain : UserControlBase
    {

        #region Constructor
        public BasicShapesMain(ISym3BaseEditor editor)
        {
            // Must run before UpdateUIText, since the named expanders it writes to are created
            // here.
            InitializeComponent();

            UpdateUIText();

            DataContext = new ViewModelBasicShape(editor);
        }

        private void UpdateUIText()
        {
            expanderGeometry.Header = LanguageService.Instance["StringGeometry"];
            expanderVisual.Header = LanguageService.Instance["StringVisual"];
            expUDP.Header = LanguageService.Instance["StringUserProperties"];
        }

        public override bool AttachProject(IBaseProject project)
        {
            bool result = base.AttachProject(project);

            if (project.Product == Sym3SuiteProduct.Edsim)
            {
                partVisual.myPartVisualLayer.Visibility = Visibility.Collapsed;
            }

            return result;
        }
        #endregion Constructor

    }
}
