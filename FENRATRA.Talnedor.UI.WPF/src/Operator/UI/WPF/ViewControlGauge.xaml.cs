/*
 * Sets up the gauge editor panel. After the XAML loads, its expander headers and labels get
 * localized text looked up by key. A ViewModelControlGauge built from the given editor then
 * becomes the DataContext that the bindings read from.
 */
using System.Windows;
using System.Windows.Controls;
using FENRATRA.Talnedor.UI.WPF;

namespace FENRATRA.Talnedor.Operator.UI.WPF
{
    /// <summary>
    /// Interaction logic for ViewControlGauge.xaml
    /// </summary>
    public partial class ViewControlGauge : UserControlBase
    {
        public ViewControlGauge(ISym3BaseEditor editor)
        {
            // Must run first, because the named elements used by UpdateUIText are created here.
            InitializeComponent();
            UpdateUIText();
            DataContext = new ViewModelControlGauge(editor);
        }

        private void UpdateUIText()
        {
            expGeneral.Header = LanguageService.Instance["StringGeneral"];
            tbTemplate.Text = LanguageService.Instance["StringTemplate"];
            expLayout.Header = LanguageService.Instance["StringLayout"];
            expVisual.Header = LanguageService.Instance["StringVisual"];
            cbVisible.Content = LanguageService.Instance["StringVisible"];
            expBinding.Header = LanguageService.Instance["StringBinding"];
        }

        protected override void AfterSourceChange()
        {
            base.AfterSourceChange();
        }
    }
}
