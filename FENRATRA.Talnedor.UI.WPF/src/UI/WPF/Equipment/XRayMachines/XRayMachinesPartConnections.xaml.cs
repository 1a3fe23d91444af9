/*
 * Connections part for an X-ray machine. It localizes the source, source distance and source
 * sensor labels, and it refreshes the single source picker whenever the bound source changes.
 */
using System.Windows;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.XRayMachines
{
    /// <summary>
    /// Interaction logic for XRayMachinesPartConnections.xaml
    /// </summary>
    public partial class XRayMachinesPartConnections : UserControlBase
    {
        public XRayMachinesPartConnections()
        {
            InitializeComponent();

            UpdateUIText();
        }

        private void UpdateUIText()
        {
            tbSource.Text = LanguageService.Instance["StringSource"];
            tbSourceDistance.Text = LanguageService.Instance["StringSourceDistance"];
            tbSourcePESensor.Text = LanguageService.Instance["StringSourcePESensor"];
        }

        protected override void AfterSourceChange()
        {
            base.AfterSourceChange();

            // Skipped when there is no editor or project, leaving the previous list in place.
            if (CurrentEditor != null && CurrentEditor.Project != null)
            {
                adapterConnectionSource.ItemsSource = CurrentEditor.Project.Equipment.GetCollectionViewByInterface("Transport Interface", false);
            }
        }
    }
}
