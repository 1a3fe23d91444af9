/*
 * Labels the pusher connection fields. Whenever the base class signals a source change, it fills
 * the source and destination pickers with the project's equipment that matches the transport
 * interface.
 */
using System.Windows;
using System.Windows.Controls;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.Pushers
{
    /// <summary>
    /// Interaction logic for PushersPartConnections.xaml
    /// </summary>
    public partial class PushersPartConnections : UserControlBase
    {
        public PushersPartConnections()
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
            tbSourcePESensor.Text = LanguageService.Instance["StringSourcePESensor"];
        }

        protected override void AfterSourceChange()
        {
            base.AfterSourceChange();

            // With no editor or no project, both pickers keep whatever ItemsSource they already
            // had.
            if (CurrentEditor != null && CurrentEditor.Project != null)
            {
                // Each picker gets its own call with the same interface name and flag, rather than
                // sharing one result.
                adapterConnectionSource.ItemsSource = CurrentEditor.Project.Equipment.GetCollectionViewByInterface("Transport Interface", false);
                adapterConnectionDestination.ItemsSource = CurrentEditor.Project.Equipment.GetCollectionViewByInterface("Transport Interface", false);
            }
        }
    }
}
