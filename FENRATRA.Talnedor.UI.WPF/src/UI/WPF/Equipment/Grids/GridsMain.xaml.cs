/*
 * Builds the grid equipment panel. Once the XAML has loaded, the expander headers take localized
 * text, and a grid view model wrapping the given editor becomes the data context.
 */
using System.Windows;
using System.Windows.Controls;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.Grids
{
    /// <summary>
    /// Interaction logic for GridsMain.xaml
    /// </summary>
    public partial class GridsMain : UserControlBase
    {
        public GridsMain(ISym3BaseEditor editor)
        {
            InitializeComponent();
            // This must run after InitializeComponent, because the named expanders only exist once
            // the XAML has loaded.
            UpdateUIText();
            this.DataContext = new ViewModelGrid(editor);
        }
        #region Private Methods
        private void UpdateUIText()
        {
            expanderGeometry.Header = LanguageService.Instance["StringGeometry"];
            expanderVisual.Header = LanguageService.Instance["StringVisual"];
            expUDP.Header = LanguageService.Instance["StringUserProperties"];
        }
        #endregion //Private Methods
    }
}
