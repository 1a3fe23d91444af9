/*
 * Builds an editor panel for a single image setting. The view fills localized captions and
 * attaches a view model built from the editor. That view model exposes one IResourceImage
 * dependency property, which defaults to null, uses the shared change callback, and is passed to
 * SetValue after the base selection handler has run.
 */
using System.Windows;
using System.Windows.Controls;
using FENRATRA.Talnedor.UI.WPF;

namespace FENRATRA.Talnedor.Operator.UI.WPF
{
    /// <summary>
    /// ViewControlImageBox.xaml 的互動邏輯
    /// </summary>
    public partial class ViewControlImageBox : UserControlBase
    {
        /// <summary>
        /// InitializeComponent must come first because UpdateUIText writes to named elements such
        /// as expGeneral that the XAML creates.
        /// </summary>
        public ViewControlImageBox(ISym3BaseEditor editor) 
        {
            InitializeComponent();

            UpdateUIText();

            this.DataContext = new ViewModelControlImageBox(editor);
        }

        private void UpdateUIText()
        {
            expGeneral.Header = LanguageService.Instance["StringGeneral"];
            tbTemplate.Text = LanguageService.Instance["StringTemplate"];

            expLayout.Header = LanguageService.Instance["StringLayout"];

            expVisual.Header = LanguageService.Instance["StringVisual"];
            cbVisible.Content = LanguageService.Instance["StringVisible"];
            tbImage.Text = LanguageService.Instance["StringImage"];

            expBinding.Header = LanguageService.Instance["StringBinding"];          
        }

        protected override void AfterSourceChange()
        {
            base.AfterSourceChange();
        }
    }

    #region ViewModelControlImageBox

    public class ViewModelControlImageBox : ViewModelControl
    {
        public ViewModelControlImageBox(ISym3BaseEditor editor) : base(editor)
        {
        }

        /// <summary>
        /// With one property, the override adds only ResourceImage to what the base handler already
        /// does.
        /// </summary>
        protected override void OnSelectedObjectsChanged()
        {
            base.OnSelectedObjectsChanged();

            SetValue(ResourceImageProperty);
        }
        #region Property

        public static readonly DependencyProperty ResourceImageProperty = DependencyProperty.Register("ResourceImage", typeof(IResourceImage), typeof(ViewModelControlImageBox), new UIPropertyMetadata(null, OnPropertyValueChanged));
        #endregion
    }
    #endregion
}
