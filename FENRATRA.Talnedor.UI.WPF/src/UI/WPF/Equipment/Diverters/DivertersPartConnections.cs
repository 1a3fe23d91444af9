/*
 * Labels and fills the connection section of the diverter editor. Left and right sources and
 * destinations each have a picker and a distance label, and both sources also have a PE-sensor
 * label; all ten labels are localized once at construction. After each source change the four
 * pickers are refilled from the project's equipment.
 */
using System.Windows;
using System.Windows.Controls;
using Infragistics.Windows.DataPresenter;
using FENRATRA.Talnedor.Interfaces;
using FENRATRA.Talnedor.Core;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.Diverters
{
    /// <summary>
    /// Interaction logic for DivertersPartConnections.xaml
    /// </summary>
    public partial class DivertersPartConnections : UserControlBase
    {
        #region Constructor
        public DivertersPartConnections()
        {
            InitializeComponent();

            UpdateUIText();
        }
        #endregion

        #region Private Function
        private void UpdateUIText()
        {
            this.tbLeftSource.Text = LanguageService.Instance["StringLeftSource"];
            this.tbLeftSourceDistance.Text = LanguageService.Instance["StringLeftSourceDistance"];
            this.tbRightSource.Text = LanguageService.Instance["StringRightSource"];
            this.tbRightSourceDistance.Text = LanguageService.Instance["StringRightSourceDistance"];

            this.tbLeftDestination.Text = LanguageService.Instance["StringLeftDestination"];
            this.tbLeftDestinationDistance.Text = LanguageService.Instance["StringLeftDestinationDistance"];
            this.tbRightDestination.Text = LanguageService.Instance["StringRightDestination"];
            this.tbRightDestinationDistance.Text = LanguageService.Instance["StringRightDestinationDistance"];

            // Only the sources get PE-sensor labels; the destinations have none.
            this.tbLeftSourcePESensor.Text = LanguageService.Instance["StringLeftSourcePESensor"];
            this.tbRightSourcePESensor.Text = LanguageService.Instance["StringRightSourcePESensor"];
        }
        #endregion

        /// <summary>
        /// Runs the base handling first; with no editor or project the pickers keep their old
        /// lists.
        /// </summary>
        protected override void AfterSourceChange()
        {
            base.AfterSourceChange();

            if (CurrentEditor != null && CurrentEditor.Project != null)
            {
                // All four pickers use the same "Transport Interface" filter, so any equipment
                // listed under it can be chosen as either source or destination on either side.
                adapterConnectionRightDestination.ItemsSource = CurrentEditor.Project.Equipment.GetCollectionViewByInterface("Transport Interface", false);
                adapterConnectionLeftDestination.ItemsSource = CurrentEditor.Project.Equipment.GetCollectionViewByInterface("Transport Interface", false);
                adapterConnectionRightSource.ItemsSource = CurrentEditor.Project.Equipment.GetCollectionViewByInterface("Transport Interface", false);
                adapterConnectionLeftSource.ItemsSource = CurrentEditor.Project.Equipment.GetCollectionViewByInterface("Transport Interface", false);
            }
        }
    }
}
