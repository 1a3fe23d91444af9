/*
 * Labels the source and destination fields of the chute connections section in the current
 * language. After each source change, it refills both connection pickers with the project
 * equipment that is found by the transport interface.
 */
using System.Windows.Controls;
using FENRATRA.UI;
using FENRATRA.Talnedor.UI.WPF.Shared;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.Chutes
{
    public partial class ChutesPartConnections : UserControlBase
    {
        public ChutesPartConnections()
        {
            InitializeComponent();
            UpdateUIText();
        }

        private void UpdateUIText()
        {
            tbSource.Text = LanguageService.Instance["StringSource"];
            tbSourceDistance.Text = LanguageService.Instance["StringSourceDistance"];
            tbDestination.Text = LanguageService.Instance["StringDestination"];
            tbDestinationDistance.Text = LanguageService.Instance["StringDestinationDistance"];
        }

        protected override void AfterSourceChange()
        {
            base.AfterSourceChange();

            // Without an editor or a project there is nothing to list, so the pickers keep
            // whatever items they had before.
            if (CurrentEditor != null && CurrentEditor.Project != null)
            {
                // Source and destination get the same kind of list from two separate lookups, so a
                // chute can link to any transport equipment at either end.
                adapterConnectionSource.ItemsSource = CurrentEditor.Project.Equipment.GetCollectionViewByInterface("Transport Interface", false);
                adapterConnectionDestination.ItemsSource = CurrentEditor.Project.Equipment.GetCollectionViewByInterface("Transport Interface", false);
            }
        }
    }
}
