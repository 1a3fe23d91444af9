/*
 * Connections section of the high speed diverter page. The constructor loads the XAML and sets the
 * label texts from LanguageService keys, and AfterSourceChange fills the source and destination
 * pickers with the project's equipment filtered by "Transport Interface".
 */
using System.Windows;
using System.Windows.Controls;
using FENRATRA.Talnedor.Equipment;
using Interfaces = FENRATRA.Talnedor.Interfaces;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.HighSpeedDiverters
{
    /// <summary>
    /// Interaction logic for HighSpeedDiverters_PartConnections.xaml
    /// </summary>
    public partial class HighSpeedDivertersPartConnections : UserControlBase
    {

        /// <summary>
        /// Constructors to initialize control
        /// </summary>
        public HighSpeedDivertersPartConnections()
        {
            InitializeComponent();
            // Runs after InitializeComponent because the text blocks it writes are created there.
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
			
			if ((this.CurrentEditor != null) && (this.CurrentEditor.Project != null))
			{
				// Both pickers use the same interface filter; when no editor or project is
				// attached, they keep their previous items.
				this.adapterConnectionSource.ItemsSource = this.CurrentEditor.Project.Equipment.GetCollectionViewByInterface("Transport Interface",false);
				this.adapterConnectionDestination.ItemsSource = this.CurrentEditor.Project.Equipment.GetCollectionViewByInterface("Transport Interface",false);
			}
			
        }
    }
}
