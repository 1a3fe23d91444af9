/*
 * Builds the main editor panel for an X-ray machine and binds it to a ViewModelXRayMachine over
 * the given editor. Attaching and detaching go to that view model directly, not through the base
 * class. Both return false when no view model is present. Attach collapses the operation expander,
 * and for the server product it also hides the visual layer. Detach releases the operation part
 * before the view model.
 */
using System.Windows;
using System.Windows.Controls;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.XRayMachines
{
    /// <summary>
    /// Interaction logic for XRayMachinesMain.xaml
    /// </summary>
    public partial class XRayMachinesMain : UserControlBase
    {
        public XRayMachinesMain(ISym3BaseEditor editor)
        {
            InitializeComponent();

            UpdateUIText();

            DataContext = new ViewModelXRayMachine(editor);
        }

        private void UpdateUIText()
        {
            expanderKinematics.Header = LanguageService.Instance["StringKinematics"];
            ExpanderOperation.Header = LanguageService.Instance["StringOperation"];
            expanderConnections.Header = LanguageService.Instance["StringConnections"];
            expanderGeometry.Header = LanguageService.Instance["StringGeometry"];
            expanderVisual.Header = LanguageService.Instance["StringVisual"];
            expUDP.Header = LanguageService.Instance["StringUserProperties"];
        }

        public override bool AttachProject(IBaseProject project)
        {
            // With no view model, nothing is changed and the attach reports failure.
            if (ViewModel == null)
            {
                return false;
            }

            // The operation expander is collapsed on every attach, whatever the product.
            ExpanderOperation.Visibility = Visibility.Collapsed;

            if (project.Product == Sym3SuiteProduct.SERVER)
            {
                partVisual.myPartVisualLayer.Visibility = Visibility.Collapsed;
            }

            return ViewModel.AttachProject(project);
        }

        public override bool DetachProject()
        {
            if (ViewModel == null)
            {
                return false;
            }

            // The operation part is detached before the view model, so it lets go of the project
            // before the view model does.
            partOperation.DetachProject();

            return ViewModel.DetachProject();
        }
    }
}
