/*
 * Code-behind for the visual panel: once the XAML is loaded, the constructor sets the surface,
 * base, line and line-width labels from LanguageService.Instance by key.
 */
using System.Windows;
using System.Windows.Controls;
using FENRATRA.Talnedor.UI.WPF.Shared;
using FENRATRA.Talnedor.UI.WPF.Controls;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.HTRTransfer
{
  /// <summary>
  /// Interaction logic for HTRTransferPartVisual.xaml
  /// </summary>
  public partial class HTRTransferPartVisual : UserControlBase
  {
    public HTRTransferPartVisual()
    {
      this.InitializeComponent();
      UpdateUIText();
    }

    private void UpdateUIText()
    {
      tbSurface.Text = LanguageService.Instance["StringSurface"];
      tbBase.Text = LanguageService.Instance["StringBase"];
      tbLine.Text = LanguageService.Instance["StringLine"];
      tbLineWidth.Text = LanguageService.Instance["StringLineWidth"];
    }
  }
}
