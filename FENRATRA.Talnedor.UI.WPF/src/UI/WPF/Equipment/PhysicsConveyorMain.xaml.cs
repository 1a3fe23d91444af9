/*
 * Hosts the conveyor property panel. After loading the XAML and localizing the connections and
 * user-properties expander headers, it sets a new ViewModelPhysicsConveyor, built from the given
 * editor, as the DataContext that bindings resolve against.
 */
using System.Windows;
using System.Windows.Controls;
using FENRATRA.Talnedor.Equipment;
using FENRATRA.Talnedor.UI.WPF.Equipment;
using FENRATRA.Talnedor.UI.WPF.Equipment.Conveyors;
using FENRATRA.Talnedor.UI.WPF.Shared;

namespace FENRATRA.Talnedor.UI.WPF.Equipment
{
    public partial class PhysicsConveyorMain : UserControlBase
    {
        public PhysicsConveyorMain(ISym3BaseEditor editor)
        {
            InitializeComponent();
            UpdateUIText();

            DataContext = new ViewModelPhysicsConveyor(editor);
        }

        private void UpdateUIText()
        {
            expanderConnections.Header = LanguageService.Instance["StringConnections"];
            expUDP.Header = LanguageService.Instance["StringUserProperties"];
        }
    }
}
