/*
 * Code-behind for the connections panel: the constructor loads the XAML and sets five labels from
 * LanguageService.Instance. After each source change, the source selector and the three
 * destination selectors are refilled from the project's equipment.
 */
using System.Windows;
using System.Windows.Controls;
using FENRATRA.Talnedor.UI.WPF.Shared;
using FENRATRA.Talnedor.UI.WPF.Controls;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.HTRTransfer
{
  /// <summary>
  /// Interaction logic for HTRTransferPartConnections.xaml
  /// </summary>
  public partial class HTRTransferPartConnections : UserControlBase
  {
    public HTRTransferPartConnections()
    {
      this.InitializeComponent();
      UpdateUIText();
    }

    private void UpdateUIText()
    {
      tbSource.Text = LanguageService.Instance["StringSource"];
      tbTransferConveyor.Text = LanguageService.Instance["StringTransferConveyor"];
      tbStraightDestination.Text = LanguageService.Instance["StringStraightDestination"];
      tbRightDestination.Text = LanguageService.Instance["StringRightDestination"];
      tbLeftDestination.Text = LanguageService.Instance["StringLeftDestination"];
    }

    protected override void AfterSourceChange()
    {
        base.AfterSourceChange();

      // This runs only once the editor and its project exist. Each of the four selectors gets the
      // result of its own call with the same "Transport Interface" name and false flag, so all
      // four offer the same kind of equipment.
      if (this.CurrentEditor != null && this.CurrentEditor.Project != null)
      {
          adapterSource.ItemsSource = this.CurrentEditor.Project.Equipment.GetCollectionViewByInterface("Transport Interface", false);
          adapterStraightDestination.ItemsSource = this.CurrentEditor.Project.Equipment.GetCollectionViewByInterface("Transport Interface", false);
          adapterRightDestination.ItemsSource = this.CurrentEditor.Project.Equipment.GetCollectionViewByInterface("Transport Interface", false);
          adapterLeftDestination.ItemsSource = this.CurrentEditor.Project.Equipment.GetCollectionViewByInterface("Transport Interface", false);
      }
    }
  }
}
