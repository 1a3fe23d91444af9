/*
 * Holds the label geometry section. After the XAML loads, the label expander header and the text
 * and character height captions are filled from the language service.
 */
using System.Windows.Controls;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.Labels
{
    /// <summary>
    /// Interaction logic for LabelsPartGeometry.xaml
    /// </summary>
    public partial class LabelsPartGeometry : UserControlBase
    {
        public LabelsPartGeometry()
        {
            InitializeComponent();
            // Must follow InitializeComponent, which creates the named controls.
            UpdateUIText();
        }
        #region Private Methods
        private void UpdateUIText()
        {
            expLabel.Header = LanguageService.Instance["StringLabel"];
            tbText.Text = LanguageService.Instance["StringText"];
            tbCharacterHeight.Text = LanguageService.Instance["StringCharacterHeight"];
        }
        #endregion //Private Methods
    }


}
