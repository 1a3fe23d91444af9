/*
 * Hosts the polyline editing panel. The constructor localizes the expander headers and binds a
 * ViewModelPolyline for the given editor. AttachProject and DetachProject pass the project to the
 * visual part and then to the base or the view model, and both return false at once when ViewModel
 * is null.
 */
using FENRATRA.Talnedor.UI.WPF.Shared;
using System.Windows;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.Polylines
{
    /// <summary>
    /// Interaction logic for PolylinesMain.xaml
    /// </summary>
    public partial class PolylinesMain : UserControlBase
    {
        public PolylinesMain(Talnedor.ISym3BaseEditor editor)
        {
            // This must run first, because UpdateUIText writes to expanders that the XAML load
            // creates.
            this.InitializeComponent();
            UpdateUIText();
            this.DataContext = new ViewModelPolyline(editor);
        }

        void UpdateUIText()
        {
            this.expanderGeometry.Header = FENRATRA.LanguageService.Instance["StringGeometry"];
            this.expanderVisual.Header = FENRATRA.LanguageService.Instance["StringVisual"];
            this.expUDP.Header = FENRATRA.LanguageService.Instance["StringUserProperties"];
        }

        public override bool AttachProject(FENRATRA.IBaseProject project)
        {
            if (ViewModel == null) return false;
            partVisual.AttachProject(project);

            bool attached = base.AttachProject(project);
            // For the ProductGenerator product, the visual part's layer row is collapsed after the
            // base attach, whatever attached holds.
            if (project.Product == FENRATRA.Sym3SuiteProduct.ProductGenerator)
                partVisual.myPartVisualLayer.Visibility = Visibility.Collapsed;

            return attached;
        }

        public override bool DetachProject()
        {
            if (ViewModel == null) return false;
            partVisual.DetachProject();
            return ViewModel.DetachProject();
        }
    }
}
