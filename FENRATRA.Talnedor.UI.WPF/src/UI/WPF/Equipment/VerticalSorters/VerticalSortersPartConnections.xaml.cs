/*
 * Connections part for a vertical sorter. Its labels are localized at construction, and its
 * pickers are refilled from the project's equipment each time the bound source changes.
 */
using FENRATRA.Talnedor;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.VerticalSorters
{
    /// <summary>
    /// Interaction logic for VerticalSortersPartConnections.xaml.
    /// </summary>
    public partial class VerticalSortersPartConnections : UserControlBase
    {
        public VerticalSortersPartConnections()
        {
            InitializeComponent();

            UpdateUIText();
        }

        private void UpdateUIText()
        {
            tbSource.Text = LanguageService.Instance["StringSource"];
            tbLeadingConveyor.Text = LanguageService.Instance["StringLeadingConveyor"];
            tbTrailingConveyor.Text = LanguageService.Instance["StringTrailingConveyor"];
            tbUpperDestination.Text = LanguageService.Instance["StringUpperDestination"];
            tbLowerDestination.Text = LanguageService.Instance["StringLowerDestination"];
            tbRule.Text = LanguageService.Instance["StringRule"];
        }

        /// <summary>
        /// Runs on every source change, so the pickers follow the project of whichever editor is
        /// now shown rather than the one present at construction.
        /// </summary>
        protected override void AfterSourceChange()
        {
            base.AfterSourceChange();

            // Without an editor or project, the pickers keep whatever ItemsSource they had before.
            if (CurrentEditor != null && CurrentEditor.Project != null)
            {
                // The source and both destination pickers each request a view filtered to
                // equipment exposing "Transport Interface", so any transport item can feed or
                // receive.
                adapterSource.ItemsSource = CurrentEditor.Project.Equipment.GetCollectionViewByInterface("Transport Interface", false);
                adapterUpperDestination.ItemsSource = CurrentEditor.Project.Equipment.GetCollectionViewByInterface("Transport Interface", false);
                adapterLowerDestination.ItemsSource = CurrentEditor.Project.Equipment.GetCollectionViewByInterface("Transport Interface", false);
                // The rule selector lists only equipment exposing "FENRATRA.IRule.1", not
                // transport equipment.
                adapterRule.ItemsSource = CurrentEditor.Project.Equipment.GetCollectionViewByInterface("FENRATRA.IRule.1", false);
            }
        }
    }
}
