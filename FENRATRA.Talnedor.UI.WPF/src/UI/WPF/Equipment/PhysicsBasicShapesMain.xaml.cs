/*
 * Code-behind for the host control of a basic shape editor: it localizes its four expander
 * headers, binds to a ViewModelPhysicsBasicShape built from the given editor, and hides the part
 * visual layer when the attached project is a DCS product.
 */
using System.Windows;

namespace FENRATRA.Talnedor.UI.WPF.Equipment
{
    public partial class PhysicsBasicShapesMain : UserControlBase
    {
        public PhysicsBasicShapesMain(ISym3BaseEditor editor)
        {
            InitializeComponent();
            UpdateUIText();
            DataContext = new ViewModelPhysicsBasicShape(editor);
        }

        public override bool AttachProject(IBaseProject project)
        {
            var attach = base.AttachProject(project);

            // The base attach result is kept and returned unchanged; the DCS check only changes
            // visibility.
            if (project.Product == Sym3SuiteProduct.DCS)
            {
                partVisual.myPartVisualLayer.Visibility = Visibility.Collapsed;
            }

            return attach;
        }

        private void UpdateUIText()
        {
            expanderGeometry.Header = LanguageService.Instance["StringGeometry"];
            expanderPhysics.Header = LanguageService.Instance["StringPhysicsTitle"];
            expanderVisual.Header = LanguageService.Instance["StringVisual"];
            expUDP.Header = LanguageService.Instance["StringUserProperties"];
        }
    }
}
