/*
 * Code-behind for the main transfer editor: the constructor loads the XAML, sets the expander
 * headers from LanguageService.Instance and uses a ViewModelHTRTransfer built from the given
 * editor as its DataContext. Attaching a project hides the part-visual layer for the CoaxFx3D
 * product, fills the mode combo box and points the rule selector at the project's equipment
 * filtered by a rule interface name.
 */
using System.Windows;
using System.Windows.Controls;
using FENRATRA.Talnedor.UI.WPF.Controls;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.HTRTransfer
{
  /// <summary>
  /// Interaction logic for HTRTransferMain.xaml
  /// </summary>
  public partial class HTRTransferMain : UserControlBase
  {
    public HTRTransferMain(ISym3BaseEditor editor)
    {
      this.InitializeComponent();
      UpdateUIText();

      // Insert code required on object creation below this point.
      this.DataContext = new ViewModelHTRTransfer(editor);
    }

    private void UpdateUIText()
    {
      expanderKinematics.Header = LanguageService.Instance["StringKinematics"];
      expanderConnections.Header = LanguageService.Instance["StringConnections"];
      expanderGeometry.Header = LanguageService.Instance["StringGeometry"];
      expanderVisual.Header = LanguageService.Instance["StringVisual"];
      expUDP.Header = LanguageService.Instance["StringUserProperties"];
    }

    /// <summary>
    /// Whichever mode is picked, both the rule label and the rule selector are collapsed.
    /// </summary>
    private void comboMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      this.tbRule.Visibility = System.Windows.Visibility.Collapsed;
      this.adapterRule.Visibility = System.Windows.Visibility.Collapsed;
    }

    public override bool AttachProject(IBaseProject project)
    {
      var bAttach = base.AttachProject(project);

      if (project.Product == Sym3SuiteProduct.CoaxFx3D)
      { 
          this.partVisual.myPartVisualLayer.Visibility = System.Windows.Visibility.Collapsed;
      }

      // The Items.Count check keeps repeated AttachProject calls from adding the two modes again;
      // only the first fill selects index 0.
      if (this.comboMode.Items.Count == 0)
      {
          this.comboMode.Items.Add("External Control");
          this.comboMode.Items.Add("Simulation");
          this.comboMode.SelectedIndex = 0;
      }

      // The rule list is only set when an editor with a project is present, so it stays empty
      // otherwise.
      if (this.CurrentEditor != null && this.CurrentEditor.Project != null)
        this.adapterRule.ItemsSource = this.CurrentEditor.Project.Equipment.GetCollectionViewByInterface("FENRATRA.IRule.1", false);

      return bAttach;
    }
  }
}
