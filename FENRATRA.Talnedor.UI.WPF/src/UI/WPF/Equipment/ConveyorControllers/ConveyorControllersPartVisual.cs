/*
 * Localizes the visual section of the conveyor-controller editor: the show-target-area check-box
 * caption and the advanced expander header, set after the XAML elements exist.
 */
using FENRATRA.Talnedor.Interfaces;
using System.Windows;
using System.Windows.Controls;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.ConveyorControllers
{
    /// <summary>
    /// Interaction logic for ConveyorControllersPartVisual.xaml
    /// </summary>
    public partial class ConveyorControllersPartVisual : UserControlBase
    {
        #region Constructor
        public ConveyorControllersPartVisual()
        {
            InitializeComponent();

            // Runs only from the constructor, so the captions are read once.
            UpdateUIText();
        }
        #endregion

        #region Private Function
        private void UpdateUIText()
        {
            this.cbShowTargetArea.Content = LanguageService.Instance["StringShowTargetArea"];
            this.expAdvanced.Header = LanguageService.Instance["StringAdvanced"];

        }
        #endregion
    }
}
