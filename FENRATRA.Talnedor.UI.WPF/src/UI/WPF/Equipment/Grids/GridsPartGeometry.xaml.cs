/*
 * Holds the geometry section of the grid panel. After the XAML loads, the size expander header and
 * the width, length and unit size captions are filled with localized strings.
 */
using System.Windows.Controls;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.Grids
{
    /// <summary>
    /// Interaction logic for GridsPartGeometry.xaml
    /// </summary>
    public partial class GridsPartGeometry : UserControlBase
    {
        public GridsPartGeometry()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates the named controls this writes to.
            UpdateUIText();
        }
        #region Private Methods
        private void UpdateUIText()
        {
            expSize.Header = LanguageService.Instance["StringSize"];
            tbWidth.Text = LanguageService.Instance["StringWidth"];
            tbLength.Text = LanguageService.Instance["StringLength"];
            tbUnitSize.Text = LanguageService.Instance["StringUnitSize"];
        }
        #endregion //Private Methods  
    }
}
