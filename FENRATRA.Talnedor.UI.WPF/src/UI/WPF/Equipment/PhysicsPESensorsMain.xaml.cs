/*
 * Code-behind for a user control whose DataContext is a ViewModelPhysicsPESensor built on the
 * given editor. It fills expander headers and two text labels from LanguageService lookups. After
 * the base attaches a project, it collapses the visual-layer part for Drawing products.
 */
using System.Windows;
using FENRATRA;
using FENRATRA.Talnedor.Interop;
using FENRATRA.Talnedor.UI.WPF.Equipment.PESensors;
using FENRATRA.Talnedor.UI.WPF.Shared;

namespace FENRATRA.Talnedor.UI.WPF.Equipment
{
    public partial class PhysicsPESensorsMain : UserControlBase
    {
        public PhysicsPESensorsMain(ISym3BaseEditor editor)
        {
            // Must run first, because the named elements that UpdateUIText assigns are created
            // here and would be null before it.
            InitializeComponent();
            UpdateUIText();
            this.DataContext = new ViewModelPhysicsPESensor(editor);
        }

        void UpdateUIText()
        {
            this.expanderGeometry.Header = LanguageService.Instance["StringGeometry"];
            this.expanderVisual.Header = LanguageService.Instance["StringVisual"];
            this.expUDP.Header = LanguageService.Instance["StringUserProperties"];
            this.expanderOperation.Header = LanguageService.Instance["StringOperation"];
            tbBlocked.Text = LanguageService.Instance["StringBlocked"];
            tbOverride.Text = LanguageService.Instance["StringOverride"];
        }

        public override bool AttachProject(IBaseProject project)
        {
            var result = base.AttachProject(project);
            
            if (project.Product == Sym3SuiteProduct.Drawing)
            {
                // Collapsed hides the layer and also removes it from layout; the base result is
                // still returned unchanged.
                this.partVisual.myPartVisualLayer.Visibility = Visibility.Collapsed;
            }

            return result;
        }
    }
}
