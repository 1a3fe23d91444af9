/*
 * Code-behind whose button click opens a list editor on the Sections of the first selected tilt
 * tray sorter, using the view model found in the DataContext.
 */
using System.Windows;
using System.Windows.Controls;

using FENRATRA.Talnedor.Equipment;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.TiltTraySorters
{
  public partial class TiltTraySortersPartSections : UserControlBase
  {
    public TiltTraySortersPartSections()
    {
      InitializeComponent();
    }

    private void Button_Click(object sender, RoutedEventArgs e)
    {
      var viewModel = DataContext as ViewModelTiltTraySorter;
      // Each check returns quietly, with nothing opened, when its value is null or not of the
      // expected type.
      if (viewModel == null)
        return;

      var ttsorter = viewModel.SelectedEntities[0] as ITiltTraySorter;
      if (ttsorter == null)
        return;

      var editor = viewModel.Editor;
      if (editor == null)
        return;

      editor.ActionOpenListEditor(ttsorter, ttsorter.Sections, "Sections", typeof(Section));
    }
  }
}
