/*
 * Code-behind for a geometry panel: once the XAML is loaded, the captions of three section
 * checkboxes and their three length labels are filled with text looked up by key from
 * LanguageService.Instance.
 */
using FENRATRA.Talnedor.UI.WPF.Controls;
using System.Windows;
using System.Windows.Controls;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.Diverge
{
  /// <summary>
  /// Interaction logic for DivergePartGeometry.xaml
  /// </summary>
  public partial class DivergePartGeometry : UserControlBase
  {
    public DivergePartGeometry()
    {
      this.InitializeComponent();
      // The named elements exist only after InitializeComponent has run, so the captions can be
      // set only after it.
      UpdateUIText();
    }

    private void UpdateUIText()
    {
      cbAddSectionAtDivergeEnd.Content = LanguageService.Instance["StringAddSectionAtDivergeEnd"];
      tbLengthAtDivergeEnd.Text = LanguageService.Instance["StringLengthAtDivergeEnd"];
      cbAddSectionAtEnd.Content = LanguageService.Instance["StringAddSectionAtEnd"];
      tbLengthSectionAtEnd.Text = LanguageService.Instance["StringLengthSectionAtEnd"];
      cbAddSectionAtStart.Content = LanguageService.Instance["StringAddSectionAtStart"];
      tbLengthSectionAtStart.Text = LanguageService.Instance["StringLengthSectionAtStart"];
    }
  }
}
