/*
 * Visual section of the conveyor-controller panel; construction builds its controls and then sets
 * the Advanced expander header to localized text.
 */
using System.Windows;
using System.Windows.Controls;
using FENRATRA.Talnedor.Equipment;
using FENRATRA.Talnedor.UI.WPF.Shared;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.ConveyorControllers
{
    /// <summary>
    /// Interaction logic for ConveyorControllersPartVisual.xaml
    /// </summary>
    public partial class ConveyorControllersPartVisual : UserControlBase
    {
        public ConveyorControllersPartVisual()
        {
            InitializeComponent();

            UpdateUIText();
        }

        private void UpdateUIText()
        {
            expAdvanced.Header = LanguageService.Instance["StringAdvanced"];
        }

    }
}
