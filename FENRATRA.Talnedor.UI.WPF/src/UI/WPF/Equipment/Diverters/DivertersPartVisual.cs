/*
 * Localizes the visual section of the diverter editor: the show-target-area and show-path
 * check-box captions and the advanced expander header. It shares the show-target-area and advanced
 * keys with the conveyor-controller visual section and adds the path caption.
 */
using System.Windows;
using System.Windows.Controls;
using Infragistics.Windows.DataPresenter;
using FENRATRA.Talnedor.Interfaces;
using FENRATRA.Talnedor.Core;
using FENRATRA.UI;
using FENRATRA.Talnedor.UI.WPF.Shared;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.Diverters
{
    /// <summary>
    /// Interaction logic for DivertersPartVisual.xaml
    /// </summary>
    public partial class DivertersPartVisual : UserControlBase
    {
        #region Constructor
        public DivertersPartVisual()
        {
            InitializeComponent();

            // Called after InitializeComponent, which assigns the named controls.
            UpdateUIText();
        }
        #endregion

        #region Private Function
        private void UpdateUIText()
        {
            this.cbShowTargetArea.Content = LanguageService.Instance["StringShowTargetArea"];
            this.cbShowPath.Content = LanguageService.Instance["StringShowPath"];
            this.expAdvanced.Header = LanguageService.Instance["StringAdvanced"];

        }
        #endregion
    }
}
