/*
 * Builds the pusher editor panel. It labels its expander sections from the language service and
 * uses a ViewModelPusher built from the given editor as its data context. On project attach or
 * detach it hides sections by product and forwards the call to the operation part and the view
 * model.
 */
using System.Windows;
using System.Windows.Controls;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.Pushers
{
    /// <summary>
    /// Interaction logic for PushersMain.xaml
    /// </summary>
    public partial class PushersMain : UserControlBase
    {
        public PushersMain(ISym3BaseEditor editor)
        {
            // InitializeComponent creates the named elements, so it must run before UpdateUIText,
            // which writes to them.
            InitializeComponent();
            UpdateUIText();

            this.DataContext = new ViewModelPusher(editor);
        }

        private void UpdateUIText()
        {
            expanderKinematics.Header = LanguageService.Instance["StringKinematics"];
            Operation.Header = LanguageService.Instance["StringOperation"];
            expanderConnections.Header = LanguageService.Instance["StringConnections"];
            expanderGeometry.Header = LanguageService.Instance["StringGeometry"];
            expanderVisual.Header = LanguageService.Instance["StringVisual"];
            expUDP.Header = LanguageService.Instance["StringUserProperties"];
        }

        public override bool AttachProject(IBaseProject project)
        {
            if (ViewModel == null)
            {
                return false;
            }

            // Only EasySim shows and attaches the operation section; for other products the
            // section is collapsed and partOperation is not attached.
            if (project.Product != Sym3SuiteProduct.EasySim)
            {
                Operation.Visibility = Visibility.Collapsed;
            }
            else
            {
                partOperation.AttachProject(project);
            }

            if (project.Product == Sym3SuiteProduct.EasyConnect)
            {
                partVisual.myPartVisualLayer.Visibility = Visibility.Collapsed;
            }

            // The result reports only the view model's attach; the return value of
            // partOperation.AttachProject is ignored.
            return ViewModel.AttachProject(project);
        }

        public override bool DetachProject()
        {
            if (ViewModel == null)
            {
                return false;
            }

            // PushersPartOperation.DetachProject only returns true, so calling it for a product
            // whose operation part was never attached has no effect.
            partOperation.DetachProject();

            return ViewModel.DetachProject();
        }
    }
}
