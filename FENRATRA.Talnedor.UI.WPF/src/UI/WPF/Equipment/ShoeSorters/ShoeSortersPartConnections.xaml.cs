using System.Windows;
using System.Windows.Controls;
using FENRATRA.Talnedor.UI.WPF.Shared;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.ShoeSorters
{
    /// <summary>
    /// Interaction logic for ShoeSortersPartConnections.xaml
    /// </summary>
    public partial class ShoeSortersPartConnections : UserControlBase
    {
        /// <summary>
        /// Captions are set once at construction; the selectable lists are filled later, when a
        /// project becomes available.
        /// </summary>
        public ShoeSortersPartConnections()
        {
            InitializeComponent();
            UpdateUIText();
        }
        #region Private Methods
        private void UpdateUIText()
        {
            tbSource.Text = LanguageService.Instance["StringSource"];
            tbSourceDistance.Text = LanguageService.Instance["StringSourceDistance"];
            tbDestination.Text = LanguageService.Instance["StringDestination"];
            tbDestinationDistance.Text = LanguageService.Instance["StringDestinationDistance"];
        }
        #endregion //Private Methods

        #region Overrides
        /// <summary>
        /// Allows you to handle the event that occurs after the Editor property has 
        /// been changed to another value.
        /// </summary>
        protected override void AfterSourceChange()
        {
            // The base call runs first so CurrentEditor reflects the new source before it is
            // checked.
            base.AfterSourceChange();

            //Initialize the combo boxes if the prject can be found...
            if (CurrentEditor != null && CurrentEditor.Project != null)
            {
                // Source and destination each get their own collection view from a separate call,
                // so selecting or moving the current item in one list does not move the other.
                adapterConnectionSource.ItemsSource =
                    CurrentEditor.Project.Equipment.GetCollectionViewByInterface("Transport Interface", false);
                adapterConnectionDestination.ItemsSource =
                    CurrentEditor.Project.Equipment.GetCollectionViewByInterface("Transport Interface", false);
            }
        }
        #endregion //Overrides
    }
}
