/*
 * Fills the size section of the conveyor-controller editor with localized text: the expander
 * header and the height, width and length labels, set once after the XAML elements are created. It
 * holds no other logic.
 */
using FENRATRA.Talnedor.Interfaces;
using FENRATRA.UI;
using System.Windows;
using System.Windows.Controls;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.ConveyorControllers
{
    /// <summary>
    /// Interaction logic for ConveyorControllersPartGeometry.xaml
    /// </summary>
    public partial class ConveyorControllersPartGeometry : UserControlBase
    {
        #region Constructor
        public ConveyorControllersPartGeometry()
        {
            InitializeComponent();
            // Runs after InitializeComponent because that is where the named elements are
            // assigned.
            UpdateUIText();
        }
        #endregion

        #region Private Function
        private void UpdateUIText()
        {
            this.expSize.Header = LanguageService.Instance["StringSize"];
            this.tbHeight.Text = LanguageService.Instance["StringHeight"];
            this.tbWidth.Text = LanguageService.Instance["StringWidth"];
            this.tbLength.Text = LanguageService.Instance["StringLength"];
        }
        #endregion
    }
}
