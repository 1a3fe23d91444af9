/*
 * Builds the property panel for a bar control. The constructor loads the XAML, fills the localized
 * labels, then sets the data context to a new ViewModelControlBar for the editor, so the panel's
 * bindings resolve against it.
 */
namespace FENRATRA.Talnedor.Operator.UI.WPF
{
    using FENRATRA.Talnedor.Controls;
    using FENRATRA.Talnedor.UI.WPF;
    using FENRATRA.Talnedor.UI.WPF.Shared;
    using System.Windows;

    /// <summary>
    /// Interaction logic for ViewControlBar.xaml
    /// </summary>
    public partial class ViewControlBar : UserControlBase
    {
        public ViewControlBar(ISym3BaseEditor editor)
        {
            this.InitializeComponent();
            this.UpdateUIText();

            // The data context is set after the labels are filled, so bindings attach to the view
            // model once the control is fully set up.
            this.DataContext = new ViewModelControlBar(editor);
        }

        /// <summary>
        /// Each header and label is looked up by key from the language service.
        /// </summary>
        private void UpdateUIText()
        {
            this.expGeneral.Header = FENRATRA.LanguageService.Instance["StringGeneral"];
            this.tbTemplate.Text = FENRATRA.LanguageService.Instance["StringTemplate"];
            this.expLayout.Header = FENRATRA.LanguageService.Instance["StringLayout"];
            this.expVisual.Header = FENRATRA.LanguageService.Instance["StringVisual"];
            this.cbVisible.Content = FENRATRA.LanguageService.Instance["StringVisible"];
            this.tbOrientation.Text = FENRATRA.LanguageService.Instance["StringOrientation"];
            this.expBinding.Header = FENRATRA.LanguageService.Instance["StringBinding"];
        }
    }
}
