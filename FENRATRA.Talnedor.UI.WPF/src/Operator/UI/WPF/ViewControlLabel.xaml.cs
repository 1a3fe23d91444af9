/*
 * Sets up an editor panel for text settings. After InitializeComponent creates the named elements,
 * the constructor fills their localized captions, attaches a ViewModelControlLabel built from the
 * editor, and loads the system fonts into the font combo box.
 */
using System.Windows.Controls;
using FENRATRA.Talnedor.UI.WPF;

namespace FENRATRA.Talnedor.Operator.UI.WPF
{
    /// <summary>
    /// ViewControlLabel.xaml 的互動邏輯
    /// </summary>
    public partial class ViewControlLabel : UserControlBase
    {
        public ViewControlLabel(ISym3BaseEditor editor) 
        {
            InitializeComponent();

            UpdateUIText();

            this.DataContext = new ViewModelControlLabel(editor);
            // AllFonts goes to the combo box only after InitSystemFonts has been called, so the
            // combo shows what that call put in the list.
            InitSystemFonts();
            comboFont.ItemsSource = AllFonts;
        }

        /// <summary>
        /// Each caption is looked up by key; the constructor calls this once.
        /// </summary>
        private void UpdateUIText()
        {
            expGeneral.Header = LanguageService.Instance["StringGeneral"];
            tbText.Text = LanguageService.Instance["StringText"];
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
