/*
 * Property panel for an image: it fills the localized labels for name, type, width and height,
 * then binds to a ViewModelImage built around the given editor, which supplies the shown values.
 */
#region Using Directives

using FENRATRA.Talnedor.UI.WPF;

#endregion

namespace FENRATRA.Talnedor.Operator.UI.WPF {
    public partial class ViewImage : UserControlBase
    {
        #region Constructors

        public ViewImage(ISym3BaseEditor editor)
        {
            InitializeComponent();
            UpdateUIText();

            // Set after InitializeComponent, so the XAML bindings resolve against this view model
            // once it is assigned.
            this.DataContext = new ViewModelImage(editor);
        }

        #endregion

        #region UI Text

        private void UpdateUIText()
        {
            tbName.Text = LanguageService.Instance["StringName2"];
            tbType.Text = LanguageService.Instance["StringType2"];

            expGeneral.Header = LanguageService.Instance["StringGeneral"];
            tbWidth.Text = LanguageService.Instance["StringWidth"];
            tbHeight.Text = LanguageService.Instance["StringHeight"];
        }

        #endregion
    }
}
