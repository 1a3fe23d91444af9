/*
 * A property panel backed by a ViewModelGrid created from the passed editor. Its XAML is loaded,
 * then captions are set from language-service keys, and then the view model is attached. Unlike
 * the other panels, it sets no template label and no advanced header. Source changes run the base
 * step and then the binding part.
 */
using FENRATRA.Talnedor.UI.WPF.Equipment.Grids;
using System.Windows;
using System.Windows.Controls;

using FENRATRA.Talnedor.UI.WPF;
using FENRATRA.Talnedor.UI.WPF.Shared;

namespace FENRATRA.Talnedor.Operator.UI.WPF
{
    /// <summary>
    /// Interaction logic for ViewGrid.xaml
    /// </summary>
    public partial class ViewGrid : UserControlBase
    {
        public ViewGrid(ISym3BaseEditor editor)
        {
            InitializeComponent();
            UpdateUIText();
            DataContext = new ViewModelGrid(editor);
        }

        private void UpdateUIText()
        {
            #region WHOLE
            expGeneral.Header = LanguageService.Instance["StringGeneral"];
            tbMenu.Text = LanguageService.Instance["StringMenu"];

            expUDP.Header = LanguageService.Instance["StringUserProperties"];
            expBinding.Header = LanguageService.Instance["StringBinding"];

            expanderGeometry.Header = LanguageService.Instance["StringGeometry"];
            expanderVisual.Header = LanguageService.Instance["StringVisual"];

            expSize.Header = LanguageService.Instance["StringSize"];
            tbWidth.Text = LanguageService.Instance["StringWidth"];
            tbLength.Text = LanguageService.Instance["StringLength"];
            // The size group holds width, length and a unit size, with no height caption.
            tbUnitSize.Text = LanguageService.Instance["StringUnitSize"];
            #endregion
        }

        protected override void AfterSourceChange()
        {
            base.AfterSourceChange();

            // This follows the base step so that the binding part reacts to the same source
            // change.
            partBinding.ForceAfterSourceChange();
        }
    }
}
