/*
 * Sets localized texts for a merge's geometry options: three checkboxes for adding a section at
 * the merge start, at the end and at the start. Each checkbox is paired with a label for that
 * section's length.
 */
using System.Windows;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.Merge
{
    /// <summary>
    /// Interaction logic for MergePartGeometry.xaml
    /// </summary>
    public partial class MergePartGeometry : UserControlBase
    {
        public MergePartGeometry()
        {
            InitializeComponent();

            UpdateUIText();
        }

        /// <summary>
        /// The checkboxes take their text through Content, and the length labels through Text.
        /// </summary>
        void UpdateUIText()
        {
            cbAddSectionAtMergeStart.Content = LanguageService.Instance["StringAddSectionAtMergeStart"];
            tbLengthSectionAtMergeStart.Text = LanguageService.Instance["StringLengthAtMergeStart"];
            cbAddSectionAtEnd.Content = LanguageService.Instance["StringAddSectionAtEnd"];
            tbLengthSectionAtEnd.Text = LanguageService.Instance["StringLengthSectionAtEnd"];
            cbAddSectionAtStart.Content = LanguageService.Instance["StringAddSectionAtStart"];
            tbLengthSectionAtStart.Text = LanguageService.Instance["StringLengthSectionAtStart"];
        }
    }
}
