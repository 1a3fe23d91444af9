/*
 * Holds the geometry section of the shoe sorter panel. After the XAML loads, the size expander
 * header and the height, width, length, slat width and slat count captions get localized text.
 */
using System.Windows.Controls;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.ShoeSorters
{
    /// <summary>
    /// Interaction logic for ShoeSortersPartGeometry.xaml
    /// </summary>
    public partial class ShoeSortersPartGeometry : UserControlBase
    {
        public ShoeSortersPartGeometry()
        {
            InitializeComponent();
            // Must follow InitializeComponent, since the named captions it sets only exist after
            // the XAML loads.
            UpdateUIText();
        }
        #region Private Methods
        private void UpdateUIText()
        {
            expSize.Header = LanguageService.Instance["StringSize"];
            tbHeight.Text = LanguageService.Instance["StringHeight"];
            tbWidth.Text = LanguageService.Instance["StringWidth"];
            tbLength.Text = LanguageService.Instance["StringLength"];
            tbSlatWidth.Text = LanguageService.Instance["StringSlatWidth"];
            tbNumberofSlats.Text = LanguageService.Instance["StringNumberofSlats"];
        }
        #endregion //Private Methods  
    }
}
