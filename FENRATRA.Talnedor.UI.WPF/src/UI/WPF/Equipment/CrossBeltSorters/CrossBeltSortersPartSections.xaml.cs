/*
 * Opens a list editor on the sections of the first selected cross-belt sorter when the control's
 * button is clicked, taking the view model from the DataContext and its editor.
 */
using System.Windows;
using FENRATRA.Talnedor.Equipment;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.CrossBeltSorters;

/// <summary>
/// Interaction logic for CrossBeltSortersPartSections.xaml
/// </summary>
public partial class CrossBeltSortersPartSections : UserControlBase
{
    public CrossBeltSortersPartSections()
    {
        InitializeComponent();
    }

    private void Button_Click(object sender, RoutedEventArgs e)
    {
        // Each guard returns without doing anything, so a click only has an effect once all three
        // checks pass.
        if (DataContext is not ViewModelCrossBeltSorter viewModel)
        {
            return;
        }

        if (viewModel.SelectedEntities[0] is not ICrossBeltSorter crossBeltSorter)
        {
            return;
        }

        if (viewModel.Editor is null)
        {
            return;
        }

        // Hands the editor the sorter, its Sections collection, the text "Sections" and the
        // Section type.
        viewModel.Editor.ActionOpenListEditor(crossBeltSorter, crossBeltSorter.Sections, "Sections", typeof(Section));
    }
}
