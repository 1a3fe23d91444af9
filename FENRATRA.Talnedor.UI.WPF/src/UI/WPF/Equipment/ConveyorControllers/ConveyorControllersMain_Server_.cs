/*
 * Adds project attach and detach to the conveyor-controller panel. Both return false and change
 * nothing while there is no view model, and otherwise return the view model's own result; on
 * detach the operation part is detached before the view model.
 */
using System.Windows;
using FENRATRA.Talnedor.Interfaces;
using FENRATRA.Talnedor.Interop;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.ConveyorControllers
{
    public partial class ConveyorControllersMain : UserControlBase
    {
        public override bool AttachProject(IBaseProject project)
        {
            if (ViewModel == null)
                return false;
            this.ExpanderOperation.Visibility = Visibility.Collapsed;
            // For traffic simulation the visual layer is hidden as well, and nothing here makes it
            // visible again.
            if (project.Product == Sym3SuiteProduct.TrafficSimulation)
            {
                this.partVisual.myPartVisualLayer.Visibility = Visibility.Collapsed;
            }
            return ViewModel.AttachProject(project);
        }

        public override bool DetachProject()
        {
            if (ViewModel == null)
            {
                return false;
            }
            partOperation.DetachProject();
            return ViewModel.DetachProject();
        }
    }
}
