/*
 * Hosts the EStop editor panel: it localizes its section headers, binds to a ViewModelEStop built
 * from the given editor, and hides the part visual layer when a DPIMotion project is attached.
 */
using FENRATRA.Talnedor.UI.WPF.Shared;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.EStops
{
    /// <summary>
    /// Interaction logic for EStopsMain.xaml
    /// </summary>
    public partial class EStopsMain : UserControlBase
    {
        public EStopsMain(ISym3BaseEditor editor)
        {
            InitializeComponent();
            UpdateUIText();

            DataContext = new ViewModelEStop(editor);
        }

        private void UpdateUIText()
        {
            expanderGeometry.Header = LanguageService.Instance["StringGeometry"];
            expanderVisual.Header = LanguageService.Instance["StringVisual"];
            expUDP.Header = LanguageService.Instance["StringUserProperties"];
        }

        public override bool AttachProject(IBaseProject project)
        {
            bool success = base.AttachProject(project);

            // For any other product the layer's visibility is not touched here, so it keeps
            // whatever it had before; the base result is returned unchanged either way.
            if (project.Product == Sym3SuiteProduct.DPIMotion)
            {
                partVisual.myPartVisualLayer.Visibility = System.Windows.Visibility.Collapsed;
            }

            return success;
        }
    }
}
