/*
 * Backs a WPF property panel for user controls. The constructor loads the XAML, writes localized
 * captions into the named labels and expanders, sets a ViewModelControlUser for the editor as the
 * DataContext, and fills the font combo box from the system font list. Unlike the text display
 * panel, it keeps no state of its own, and its source-change handling only runs the base
 * behaviour.
 */
using System.Windows;
using FENRATRA.Talnedor.Controls;
using FENRATRA.Talnedor.UI.WPF;

namespace FENRATRA.Talnedor.Operator.UI.WPF
{
    /// <summary>
    /// Interaction logic for ViewControlUser.xaml
    /// </summary>
    public partial class ViewControlUser : UserControlBase
    {
        #region "Members"


        #endregion "Members"
        #region "Constructors"

        /// <summary>
        /// Captions are set right after InitializeComponent, because the named elements exist only
        /// from then on.
        /// </summary>
        public ViewControlUser(ISym3BaseEditor editor)
            : base()
        {
            this.InitializeComponent();
            UpdateUIText();
            this.DataContext = new ViewModelControlUser(editor);
            InitSystemFonts();
            comboFont.ItemsSource = AllFonts;
        }

        /// <summary>
        /// Each caption is looked up by resource key in the LanguageService singleton.
        /// </summary>
        private void UpdateUIText()
        {
            expGeneral.Header = LanguageService.Instance["StringGeneral"];
            tbTemplate.Text = LanguageService.Instance["StringTemplate"];

            expLayout.Header = LanguageService.Instance["StringLayout"];

            expVisual.Header = LanguageService.Instance["StringVisual"];
            tbColor.Text = LanguageService.Instance["StringColor"];
        
            cbVisible.Content = LanguageService.Instance["StringVisible"];
            
            tbFamily.Text = LanguageService.Instance["StringFamily"];
            tbSize.Text = LanguageService.Instance["StringSize"];
            tbStyle.Text = LanguageService.Instance["StringStyle"];
            tbAlignment.Text = LanguageService.Instance["StringAlignment"];

            expBinding.Header = LanguageService.Instance["StringBinding"];
        }

        #endregion "Constructors"

        #region "FrameworkElement overrides"

        #endregion "FrameworkElement overrides"

        #region "Protected Methods"

        /// <summary>
        /// Adds nothing to the base handling.
        /// </summary>
        protected override void AfterSourceChange()
        {
            base.AfterSourceChange();
        }

        #endregion "Protected Methods"


    }
}
