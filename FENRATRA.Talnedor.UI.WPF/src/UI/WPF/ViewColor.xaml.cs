/*
 * Holds the editor panel for a single color resource. It builds the XAML controls, fills their
 * labels from the language service, and then binds the panel to a ViewModelColor created from the
 * given editor.
 */
using System.Windows.Controls;

namespace FENRATRA.Talnedor.UI.WPF
{
    /// <summary>
    /// Interaction logic for ViewColor.xaml
    /// </summary>
    public partial class ViewColor : UserControlBase
    {
        public ViewColor(ISym3BaseEditor editor)
        {
            InitializeComponent();
            // Must run after InitializeComponent, because the named controls it writes to are only
            // assigned once the XAML has loaded.
            UpdateUIText();

            this.DataContext = new ViewModelColor(editor);
        }

        private void UpdateUIText()
        {
            this.tbName.Text = LanguageService.Instance["StringName2"];
            this.tbType.Text = LanguageService.Instance["StringType2"];
            this.expanderGeneral.Header = LanguageService.Instance["StringGeneral"];
            this.tbColor1.Text = LanguageService.Instance["StringColor1"];
            this.tbColor2.Text = LanguageService.Instance["StringColor2"];
            this.cbFlashing.Content = LanguageService.Instance["StringFlashing"];
            this.tbFlashingRate.Text = LanguageService.Instance["StringFlashingRate"];
        }
    }
}
