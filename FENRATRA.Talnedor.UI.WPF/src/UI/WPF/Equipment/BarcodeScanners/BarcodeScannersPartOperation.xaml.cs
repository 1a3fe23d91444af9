/*
 * Offers a mode choice between "Simulation" and "External Control". The list is filled the first
 * time a project is attached, and the first entry is selected then. Detaching does nothing and
 * always reports success.
 */
using System.Windows;
using FENRATRA.Talnedor.Interfaces;


namespace FENRATRA.Talnedor.UI.WPF.Equipment.BarcodeScanners
{
    /// <summary>
    /// Interaction logic for BarcodeScannersPartOperation.xaml
    /// </summary>
    public partial class BarcodeScannersPartOperation : UserControlBase
    {
        public BarcodeScannersPartOperation()
        {
            InitializeComponent();

            UpdateUIText();
        }

        void UpdateUIText()
        {
            tbMode.Text = LanguageService.Instance["StringMode"];
        }

        private void comboMode_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {

        }

        public override bool AttachProject(IBaseProject project)
        {
            // The emptiness check keeps repeated attaches from adding the two entries again. After
            // the first attach, the current selection is kept instead of being reset to
            // "Simulation".
            if (comboMode.Items.Count == 0)
            {
                comboMode.Items.Add("Simulation");
                comboMode.Items.Add("External Control");
                comboMode.SelectedIndex = 0;
            }
            return true;
        }

        public override bool DetachProject()
        {
            return true;
        }
    }
}
