/*
 * Property panel for a rack: it localizes its labels and headers once in the constructor and uses
 * a ViewModelRack built from the editor as its DataContext. On a source change it runs the base
 * handling and then refreshes the binding section.
 */
using FENRATRA.Talnedor.Equipment;
using FENRATRA.Talnedor.UI.WPF;

namespace FENRATRA.Talnedor.Operator.UI.WPF
{
  /// <summary>
  /// Interaction logic for ViewRack.xaml
  /// </summary>
  public partial class ViewRack : UserControlBase
  {
    public ViewRack(ISym3BaseEditor editor)
    {
      InitializeComponent();
      UpdateUIText();

      // The view model type is written with its full namespace, because only Talnedor.Equipment
      // and the UI root are imported here.
      DataContext = new Talnedor.UI.WPF.Equipment.Racks.ViewModelRack(editor);
    }

    void UpdateUIText()
    {
      expGeneral.Header = LanguageService.Instance["StringGeneral"];
      tbTemplate.Text = LanguageService.Instance["StringTemplate"];
      tbMenu.Text = LanguageService.Instance["StringMenu"];
      expAdvanced.Header = LanguageService.Instance["StringAdvanced"];
      expUDP.Header = LanguageService.Instance["StringUserProperties"];

      expBinding.Header = LanguageService.Instance["StringBinding"];

      expanderGeometry.Header = LanguageService.Instance["StringGeometry"];
      expanderVisual.Header = LanguageService.Instance["StringVisual"];

      expSize.Header = LanguageService.Instance["StringSize"];
      tbHeight.Text = LanguageService.Instance["StringHeight"];
      tbWidth.Text = LanguageService.Instance["StringWidth"];
      tbLength.Text = LanguageService.Instance["StringLength"];
      tbCellGap.Text = LanguageService.Instance["StringCellGap"];
      // The cell-count labels sit with the size fields under the size expander's group of keys.
      tbNumberofHorizontalCells.Text = LanguageService.Instance["StringNumberofHorizontalCells"];
      tbNumberofVerticalCells.Text = LanguageService.Instance["StringNumberofVerticalCells"];
    }

    protected override void AfterSourceChange()
    {
      base.AfterSourceChange();

      partBinding.ForceAfterSourceChange();
    }
  }
}
