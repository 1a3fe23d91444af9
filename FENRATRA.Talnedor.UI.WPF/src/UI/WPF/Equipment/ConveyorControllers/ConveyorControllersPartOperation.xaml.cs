/*
 * Operation section of the conveyor-controller panel; it has no localized text, and its attach and
 * detach overrides return true without calling the base versions, so the base attach and detach
 * work is skipped for it.
 */
using System.Windows.Controls;

using FENRATRA.Talnedor.UI.WPF.Shared;
using FENRATRA.Talnedor.Equipment;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.ConveyorControllers
{
    /// <summary>
    /// Interaction logic for ConveyorControllersPartOperation.xaml
    /// </summary>
    public partial class ConveyorControllersPartOperation : UserControlBase
    {
        public ConveyorControllersPartOperation()
        {
            InitializeComponent();

            UpdateUIText();
        }

        private void UpdateUIText()
        {
        }

        public override bool AttachProject(IBaseProject project)
        {
            return true;
        }

        public override bool DetachProject()
        {
            return true;
        }
    }
}
