/*
 * Builds the conveyor-controller editor panel. The XAML tree is created first, then the six
 * expander headers get localized text from LanguageService, and finally a
 * ViewModelConveyorController built around the given editor is set as DataContext, which the
 * panel's bindings then use.
 */
using FENRATRA.Talnedor.Interfaces;
using System.Windows;
using System.Windows.Controls;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.ConveyorControllers
{
    /// <summary>
    /// Interaction logic for ConveyorControllersMain.xaml
    /// </summary>
    public partial class ConveyorControllersMain : UserControlBase
    {
        #region Constructor
        public ConveyorControllersMain(ISym3BaseEditor editor)
        {
            InitializeComponent();
            // Must follow InitializeComponent, since the named expanders are assigned there and
            // would be null before it.
            UpdateUIText();
            this.DataContext = new ViewModelConveyorController(editor);
        }
        #endregion

        #region Private Function
        private void UpdateUIText()
        {
            this.expanderKinematics.Header = LanguageService.Instance["StringKinematics"];
            this.ExpanderOperation.Header = LanguageService.Instance["StringOperation"];
            this.expanderConnections.Header = LanguageService.Instance["StringConnections"];
            this.expanderGeometry.Header = LanguageService.Instance["StringGeometry"];
            this.expanderVisual.Header = LanguageService.Instance["StringVisual"];
            this.expUDP.Header = LanguageService.Instance["StringUserProperties"];
        }
        #endregion
    }
}
