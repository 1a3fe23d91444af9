/*
 * Shows localized labels for a scanner's source, source distance and source sensor. Each time the
 * source changes, it refills the source picker with the project's equipment that exposes
 * "Transport Interface".
 */
using FENRATRA.Talnedor.Interfaces;
using FENRATRA.Talnedor.UI.WPF.Shared;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.BarcodeScanners
{
    /// <summary>
    /// Interaction logic for BarcodeScannersPartConnections.xaml
    /// </summary>
    public partial class BarcodeScannersPartConnections : UserControlBase
    {
        public BarcodeScannersPartConnections()
        {
            InitializeComponent();

            UpdateUIText();
        }

        void UpdateUIText()
        {
            tbSource.Text = LanguageService.Instance["StringSource"];
            tbSourceDistance.Text = LanguageService.Instance["StringSourceDistance"];
            tbSourcePE.Text = LanguageService.Instance["StringSourcePESensor"];
        }

        /// <summary>
        /// The base class handles the change first, and then the picker's items are queried again.
        /// With no editor or project, the picker keeps whatever ItemsSource it had before.
        /// </summary>
        protected override void AfterSourceChange()
        {
            base.AfterSourceChange();

            if (CurrentEditor != null && CurrentEditor.Project != null)
            {
                adapterConnectionSource.ItemsSource = CurrentEditor.Project.Equipment.GetCollectionViewByInterface("Transport Interface", false);
            }
        }
    }
}
