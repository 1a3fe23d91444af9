/*
 * Property panel for a pusher. The constructor loads the XAML, fills every label, expander header
 * and checkbox caption with localized text from LanguageService, and then sets a ViewModelPusher
 * built from the editor as the DataContext. On a source change it runs the base handling first and
 * then forwards the change to the binding section. The class keeps no state of its own; all values
 * come through the view model.
 */
using FENRATRA.Talnedor.UI.WPF;
using FENRATRA.Talnedor.UI.WPF.Equipment.Pushers;

namespace FENRATRA.Talnedor.Operator.UI.WPF
{
  /// <summary>
  /// Interaction logic for ViewPusher.xaml
  /// </summary>
  public partial class ViewPusher : UserControlBase
  {
    public ViewPusher(ISym3BaseEditor editor)
    {
      InitializeComponent();
      UpdateUIText();

      DataContext = new ViewModelPusher(editor);
    }

    /// <summary>
    /// Runs once, from the constructor. The keys fall into groups: the common sections, the
    /// kinematics, connections, geometry and visual headers, the source and destination fields,
    /// size, and the transfer and rotation settings.
    /// </summary>
    void UpdateUIText()
    {
      expGeneral.Header = LanguageService.Instance["StringGeneral"];
      tbTemplate.Text = LanguageService.Instance["StringTemplate"];
      tbMenu.Text = LanguageService.Instance["StringMenu"];
      expAdvanced.Header = LanguageService.Instance["StringAdvanced"];
      expUDP.Header = LanguageService.Instance["StringUserProperties"];
      expBinding.Header = LanguageService.Instance["StringBinding"];

      expKinematics.Header = LanguageService.Instance["StringKinematics"];
      expConnections.Header = LanguageService.Instance["StringConnections"];
      expGeometry.Header = LanguageService.Instance["StringGeometry"];
      expVisual.Header = LanguageService.Instance["StringVisual"];

      tbSource.Text = LanguageService.Instance["StringSource"];
      tbSourceDistance.Text = LanguageService.Instance["StringSourceDistance"];
      tbDestination.Text = LanguageService.Instance["StringDestination"];
      tbDestinationDistance.Text = LanguageService.Instance["StringDestinationDistance"];
      tbSourcePESensor.Text = LanguageService.Instance["StringSourcePESensor"];

      expSize.Header = LanguageService.Instance["StringSize"];
      tbHeight.Text = LanguageService.Instance["StringHeight"];
      tbRadius.Text = LanguageService.Instance["StringRadius"];

      tbDivertRule.Text = LanguageService.Instance["StringDivertRule"];
      tbRotationSpeed.Text = LanguageService.Instance["StringRotationSpeed"];
      tbTransferSpeed.Text = LanguageService.Instance["StringTransferSpeed"];
      tbTransferDelay.Text = LanguageService.Instance["StringTransferDelay"];
      tbTargetOffset.Text = LanguageService.Instance["StringTargetOffset"];
      tbTargetWidth.Text = LanguageService.Instance["StringTargetWidth"];
      tbRotationPole.Text = LanguageService.Instance["StringRotationPole"];
      // Checkbox captions are set through Content, because CheckBox has no Text property.
      cbDeploy.Content = LanguageService.Instance["StringDeploy"];
      cbShowTargetArea.Content = LanguageService.Instance["StringShowTargetArea"];
      cbShowPath.Content = LanguageService.Instance["StringShowPath"];
    }

    protected override void AfterSourceChange()
    {
      // Base handling runs before partBinding is forced to refresh, the same order as in the other
      // panels.
      base.AfterSourceChange();

      partBinding.ForceAfterSourceChange();
    }
  }
}
