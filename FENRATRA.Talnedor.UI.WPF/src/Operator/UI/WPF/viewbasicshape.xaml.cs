/*
 * Sets up the editing view for a basic shape. The constructor first builds the controls declared
 * in the XAML, then fills their captions from the language service, then sets a view model that
 * wraps the given editor as the data context. The caption step writes to named controls, so it has
 * to come after the controls are built. When the edited source changes, the base handling runs
 * first and the change is then passed on to the binding part.
 */
using System.Windows.Controls;
using FENRATRA.Talnedor.UI.WPF.Equipment.BasicShapes;

namespace FENRATRA.Talnedor.Operator.UI.WPF
{
    /// <summary>
    /// Interaction logic for ViewBasicShape.xaml
    /// </summary>
    public partial class ViewBasicShape
    {
        public ViewBasicShape(ISym3BaseEditor editor)
        {
            // Creates and assigns the named controls that UpdateUIText writes to, so it must run
            // before that call.
            InitializeComponent();
            UpdateUIText();
            DataContext = new ViewModelBasicShape(editor);
        }

        #region UtilityMethods

        /// <summary>
        /// Update the Texts in the UI according to the current Language
        /// </summary>
        private void UpdateUIText()
        {
            // Each caption is looked up by key once, here; since this method is only called from
            // the constructor, the texts stay in the language that was current when the view was
            // built.
            expGeneral.Header = LanguageService.Instance["StringGeneral"];
            tbTemplate.Text = LanguageService.Instance["StringTemplate"];
            tbMenu.Text = LanguageService.Instance["StringMenu"];

            expanderGeometry.Header = LanguageService.Instance["StringGeometry"];
            expanderVisual.Header = LanguageService.Instance["StringVisual"];

            expSize.Header = LanguageService.Instance["StringSize"];
            tbHeight.Text = LanguageService.Instance["StringHeight"];
            tbWidth.Text = LanguageService.Instance["StringWidth"];
            tbLength.Text = LanguageService.Instance["StringLength"];
            tbModel.Text = LanguageService.Instance["StringModel"];

            expAdvanced.Header = LanguageService.Instance["StringAdvanced"];
            expUDP.Header = LanguageService.Instance["StringUserProperties"];

            expBinding.Header = LanguageService.Instance["StringBinding"];
        }
        #endregion


        protected override void AfterSourceChange()
        {
            base.AfterSourceChange();
            // Called after the base handling, so the binding part is notified only once this view
            // has processed the new source.
            partBinding.ForceAfterSourceChange();
        }
    }
}
