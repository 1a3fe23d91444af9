/*
 * Editor view for a window's general, geometry and visual settings. Its captions and expander
 * headers come from LanguageService, and its bindings read a ViewModelWindow built from the editor
 * passed to the constructor.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace FENRATRA.Talnedor.Operator.UI.WPF
{
    /// <summary>
    /// Interaction logic for ViewWindow.xaml
    /// </summary>
    public partial class ViewWindow : FENRATRA.Talnedor.UI.WPF.UserControlBase
    {
        public ViewWindow(ISym3BaseEditor editor)
        {
            InitializeComponent();
            // The captions are set after InitializeComponent, which creates the named elements.
            UpdateUIText();

            // The view model is created once, here; nothing shown replaces it later.
            DataContext = new ViewModelWindow(editor);
        }
        private void UpdateUIText()
        {
            expGeneral.Header = LanguageService.Instance["StringGeneral"];
            tbWidth.Text = LanguageService.Instance["StringWidth"];
            tbHeight.Text = LanguageService.Instance["StringHeight"];
            tbTitle.Text = LanguageService.Instance["StringTitle"];
            cbUseWindowsborder.Content = LanguageService.Instance["StringUseWindowsborder"];

            expGeometry.Header = LanguageService.Instance["StringGeometry"];

            expVisual.Header = LanguageService.Instance["StringVisual"];
            tbBackgroundColor.Text = LanguageService.Instance["StringBackgroundColor"];
            tbImage.Text = LanguageService.Instance["StringImage"];
            tbImageLayout.Text = LanguageService.Instance["StringImageLayout"];
        }
    }
}
