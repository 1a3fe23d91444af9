/*
 * Provides the property panel for a web browser control, using the same pattern as the 3D view
 * panel: localized captions first, then a ViewModelControlWebBrowser as DataContext. Its view
 * model adds a single URL string to the common control properties and refreshes it after them on
 * each selection change.
 */
using FENRATRA.Talnedor.Operator.UI.WPF.Editors;
using System.Windows;
using System.Windows.Controls;
using FENRATRA.Talnedor.UI.WPF;
using FENRATRA.Talnedor.UI.WPF.Shared;

namespace FENRATRA.Talnedor.Operator.UI.WPF
{
    /// <summary>
    /// Interaktionslogik für ViewControlWebBrowser.xaml
    /// </summary>
    public partial class ViewControlWebBrowser : UserControlBase
    {
        #region "Constructors"
        /// <summary>
        /// InitializeComponent must run before UpdateUIText, which writes to the elements it
        /// creates; the view model is attached last.
        /// </summary>
        public ViewControlWebBrowser(ISym3BaseEditor editor) : base()
        {
            InitializeComponent();

            UpdateUIText();

            DataContext = new ViewModelControlWebBrowser(editor);
        }
        void UpdateUIText()
        {
            this.expGeneral.Header = LanguageService.Instance["StringGeneral"];
            this.tbURL.Text = LanguageService.Instance["StringURL"];
            this.expLayout.Header = LanguageService.Instance["StringLayout"];
            this.expVisual.Header = LanguageService.Instance["StringVisual"];
            this.cbVisible.Content = LanguageService.Instance["StringVisible"];
            this.expBinding.Header = LanguageService.Instance["StringBinding"];
        }
        #endregion

        #region "Base Implementations"

        /// <summary>
        /// Only the base handling runs here; unlike the 3D panel, no element is refreshed
        /// afterwards.
        /// </summary>
        protected override void AfterSourceChange()
        {
            base.AfterSourceChange();

        }
        #endregion
    }
    public class ViewModelControlWebBrowser : ViewModelControl
    {
        #region "Dependency Properties"
        public static readonly DependencyProperty URLProperty =
           DependencyProperty.Register("URL", typeof(string), typeof(ViewModelControlWebBrowser),
                               new UIPropertyMetadata(null, OnPropertyValueChanged));
        #endregion

        #region "Constructors"
        public ViewModelControlWebBrowser(ISym3BaseEditor editor) : base(editor)
        {
        }
        #endregion

        #region "Base Overrides"
        protected override void OnSelectedObjectsChanged()
        {
            base.OnSelectedObjectsChanged();

            // URL is set after the sixteen common properties, and like them it starts at null.
            SetValue(URLProperty);
        }
        #endregion
    }
}
