/*
 * Code-behind for a conveyor connections panel. It sets localized labels once in the constructor.
 * Each time the edited source changes, and only when an editor with a project is present, it fills
 * the source and destination pickers from the project's equipment.
 */
using System;
using System.Windows;
using FENRATRA.Talnedor.UI.WPF.Controls;
using FENRATRA.Talnedor.UI.WPF.Shared;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.Conveyors
{
	/// <summary>
	/// Interaction logic for ConveyorsPartConnections.xaml
	/// </summary>
    [CLSCompliant(false)]
    public partial class ConveyorsPartConnections : UserControlBase
	{
        public ConveyorsPartConnections()
		{
			this.InitializeComponent();
            UpdateUIText();
		}

        private void UpdateUIText()
        {
            tbSource.Text = LanguageService.Instance["StringSource"];
            tbSourceDistance.Text = LanguageService.Instance["StringSourceDistance"];
            tbDestination.Text = LanguageService.Instance["StringDestination"];
            tbDestinationDistance.Text = LanguageService.Instance["StringDestinationDistance"];
        }

        protected override void AfterSourceChange()
        {
            base.AfterSourceChange();
            if(CurrentEditor != null && CurrentEditor.Project != null)
            {
                // Both pickers get the same query, for equipment offering "Transport Interface".
                // With no editor or project, the lists they already hold stay in place.
                adapterConnectionSource.ItemsSource = CurrentEditor.Project.Equipment.GetCollectionViewByInterface("Transport Interface", false);
                adapterConnectionDestination.ItemsSource = CurrentEditor.Project.Equipment.GetCollectionViewByInterface("Transport Interface", false);
            }
        }
    }
}
