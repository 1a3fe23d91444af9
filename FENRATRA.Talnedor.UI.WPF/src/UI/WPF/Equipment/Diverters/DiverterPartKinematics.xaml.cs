/*
 * Mode panel for diverters: the constructor localizes the mode label, and attaching a project
 * fills the mode combo box with two entries and selects the first one. Detaching changes nothing
 * and reports success.
 */
using System.Windows;
using FENRATRA;
using FENRATRA.Talnedor;
using FENRATRA.Talnedor.Equipment;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.Diverters
{
    public partial class DivertersPartOperation : UserControlBase
    {
        public DivertersPartOperation()
        {
            InitializeComponent();

            UpdateUIText();
        }

        private void UpdateUIText()
        {
            tbMode.Text = FENRATRA.LanguageService.Instance["StringMode"];
        }

        private void comboMode_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
        }

        public override bool AttachProject(IBaseProject project)
        {
            // The empty check stops repeated attaches from adding the entries twice; detaching
            // leaves them in place, so a later attach keeps the current selection.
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
