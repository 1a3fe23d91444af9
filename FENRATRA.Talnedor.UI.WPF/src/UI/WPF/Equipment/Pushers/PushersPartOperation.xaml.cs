/*
 * Shows a mode selector that fills itself with two fixed choices on the first project attach, and
 * reports success for every attach and detach.
 */
using System.Windows;
using System.Windows.Controls;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.Pushers
{
    /// <summary>
    /// Interaction logic for PushersPartOperation.xaml
    /// </summary>
    public partial class PushersPartOperation : UserControlBase
    {
        public PushersPartOperation()
        {
            InitializeComponent();
            UpdateUIText();
        }

        private void UpdateUIText()
        {
            tbMode.Text = LanguageService.Instance["StringMode"];
        }

        private void comboMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }

        public override bool AttachProject(IBaseProject project)
        {
            // Filling only an empty list keeps repeated attaches from adding the two modes again;
            // index 0 selects Simulation.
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
            // The combo box keeps its items after detach, so a later attach skips the fill.
            return true;
        }
    }
}
