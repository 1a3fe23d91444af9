/*
 * Builds the conveyor editor panel. It localizes the section headers and binds a ViewModelConveyor
 * for the given editor as data context. It also wires the operation part's mode selector to the
 * kinematics part, so a mode change reaches kinematics directly. Project attach and detach are
 * passed by hand to the operation and kinematics parts and then to the view model, not to the base
 * class.
 */
using System.Windows;
using System.Windows.Controls;
using FENRATRA;
using FENRATRA.Talnedor;
using FENRATRA.UI;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.Conveyors
{
    public partial class ConveyorsMain : UserControlBase
    {
        public ConveyorsMain(ISym3BaseEditor editor)
        {
            InitializeComponent();
            UpdateUIText();
            DataContext = new ViewModelConveyor(editor);
            // This must run after InitializeComponent, because before that call partOperation and
            // partKinematics are not created yet.
            partOperation.comboMode.SelectionChanged += partKinematics.OperationMode_SelectionChanged;
        }

        private void UpdateUIText()
        {
            expanderKinematics.Header = LanguageService.Instance["StringKinematics"];
            expanderOperation.Header = LanguageService.Instance["StringOperation"];
            expanderConnections.Header = LanguageService.Instance["StringConnections"];
            expanderGeometry.Header = LanguageService.Instance["StringGeometry"];
            expanderVisual.Header = LanguageService.Instance["StringVisual"];
            expUDP.Header = FENRATRA.LanguageService.Instance["StringUserProperties"];
            tbSubType.Text = LanguageService.Instance["StringSubtype"];
        }

        public override bool AttachProject(IBaseProject project)
        {
            // Without a view model nothing is attached, not even the child parts, and the caller
            // gets false.
            if (ViewModel == null)
                return false;

            partOperation.AttachProject(project);
            partKinematics.AttachProject(project);

            // Only the view model's result is returned; the child parts' return values are
            // ignored.
            bool success = ViewModel.AttachProject(project);

            // The Limbers product hides the visual layer section, the same as in the chute panel.
            if (project.Product == Sym3SuiteProduct.Limbers)
                partVisual.myPartVisualLayer.Visibility = Visibility.Collapsed;

            return success;
        }
        public override bool DetachProject()
        {
            if (ViewModel == null)
                return false;

            // Detach follows the attach order: the child parts first, then the view model, whose
            // result is returned.
            partOperation.DetachProject();
            partKinematics.DetachProject();

            return ViewModel.DetachProject();
        }
    }
}
