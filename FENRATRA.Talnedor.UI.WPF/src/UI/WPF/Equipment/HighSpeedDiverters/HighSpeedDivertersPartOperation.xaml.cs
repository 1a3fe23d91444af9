/*
 * Shows the operation panel for high-speed diverters: it builds its view, sets the mode label from
 * the language service, and fills the mode list with two entries the first time a project is
 * attached.
 */
using System.Windows;
using FENRATRA;
using FENRATRA.Talnedor.UI.WPF.Shared;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.HighSpeedDiverters
{
    /// <summary>
    /// Interaction logic for HighSpeedDivertersPartOperation.xaml
    /// </summary>
    public partial class HighSpeedDivertersPartOperation : UserControlBase
    {
        public HighSpeedDivertersPartOperation()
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
            // The count check fills the list only once, so attaching projects again does not add
            // duplicate entries or reset the chosen mode.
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
