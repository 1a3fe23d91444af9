/*
 * Editor view for a clock control: it fills its labels from LanguageService.Instance and binds to
 * a new ViewModelControlClock built on the editor passed in. It then fills the font combo box with
 * AllFonts once InitSystemFonts has run.
 */
using FENRATRA.Talnedor.UI.WPF;

namespace FENRATRA.Talnedor.Operator.UI.WPF
{
    public partial class ViewControlClock : UserControlBase
    {
        public ViewControlClock(ISym3BaseEditor editor)
        {
            InitializeComponent();
            // Called after InitializeComponent because the expanders, text blocks and check box it
            // labels only exist once that call has built them.
            UpdateUIText();

            // Each view gets its own view model; bindings on this control and on children without
            // their own DataContext resolve against it from here on.
            DataContext = new ViewModelControlClock(editor);

            InitSystemFonts();
            // AllFonts is read only after InitSystemFonts has been called on the line above.
            comboFont.ItemsSource = AllFonts;
        }

        private void UpdateUIText()
        {
            expGeneral.Header = LanguageService.Instance["StringGeneral"];
            tbDateTimeFormat.Text = LanguageService.Instance["StringDateTimeFormat"];
            tbTemplate.Text = LanguageService.Instance["StringTemplate"];
            expLayout.Header = LanguageService.Instance["StringLayout"];
            expVisual.Header = LanguageService.Instance["StringVisual"];
            cbVisible.Content = LanguageService.Instance["StringVisible"];
            tbColor.Text = LanguageService.Instance["StringColor"];
            tbFamily.Text = LanguageService.Instance["StringFamily"];
            tbSize.Text = LanguageService.Instance["StringSize"];
            tbStyle.Text = LanguageService.Instance["StringStyle"];
            tbAlignment.Text = LanguageService.Instance["StringAlignment"];
            expBinding.Header = LanguageService.Instance["StringBinding"];
        }

        protected override void AfterSourceChange()
        {
            base.AfterSourceChange();
        }
    }
}
