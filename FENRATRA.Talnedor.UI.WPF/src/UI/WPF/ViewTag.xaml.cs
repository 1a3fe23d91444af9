/*
 * Code-behind for the tag editor view. It fills the labels with localised text and sets a
 * ViewModelTag as the data context. It also limits the operator IO type choices. After each source
 * change it refreshes the data source editor, and for the integrator product it shows the
 * equipment properties expander.
 */
using FENRATRA.Talnedor.UI.WPF.Shared;
using System.Windows;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Windows.Forms.Integration;

namespace FENRATRA.Talnedor.UI.WPF
{
  /// <summary>
  /// Interaction logic for ViewTag.xaml
  /// </summary>
  public partial class ViewTag : UserControlBase
  {
    /// <summary>
    /// Computed once in the constructor from the editor's project and never changed afterwards.
    /// </summary>
    private bool m_isIntegrator;  

    /// <summary>
    /// Basic tag control that is common across all filesystems.
    /// </summary>
    public ViewTag(ISym3BaseEditor editor)
    {
      // Must run before UpdateUIText, because the named elements that method writes to are created
      // here.
      InitializeComponent();

      UpdateUIText();

      // Requires a non-null editor whose Project is set, because Product is read straight away.
      m_isIntegrator = editor.Project.Product == FENRATRA.Sym3SuiteProduct.INTEGRATOR ? true : false;

      // Set the class as the data context.
      this.DataContext = new ViewModelTag(editor);

      // Only Pulse and Toggle are offered, so the view model's default of OperatorTagIOType.None
      // is not one of the listed choices.
      List<OperatorTagIOType> ioType = new List<OperatorTagIOType>() { OperatorTagIOType.Pulse, OperatorTagIOType.Toggle };

      cbOperatorIOType.ItemsSource = ioType;
    }

    private void UpdateUIText()
    {
      this.expGeneral.Header = LanguageService.Instance["StringGeneral"];
      this.tbDatasource.Text = LanguageService.Instance["StringDatasource"];
      this.tbAddress.Text = LanguageService.Instance["StringAddress"];
      this.tbDataType.Text = LanguageService.Instance["StringDataType"];
      this.tbUpdateRate.Text = LanguageService.Instance["StringUpdateRate"];
      this.cbSimulateTag.Content = LanguageService.Instance["StringSimulateTag"];

      this.expDiagnostics.Header = LanguageService.Instance["StringDiagnostics"];
      this.tbCurrentValue.Text = LanguageService.Instance["StringCurrentValue"];
      this.tbCurrentQuality.Text = LanguageService.Instance["StringCurrentQuality"];
    }

    /// <summary>
    /// The base handling runs first, then the data source editor is told to pick up the new
    /// properties.
    /// </summary>
    protected override void AfterSourceChange()
    {
      base.AfterSourceChange();

      // Update the control with the new properties.
      datasourceEditor.Update();

      // The expander is only ever made visible here, never hidden, so once shown for an integrator
      // project it stays visible.
      if (m_isIntegrator)
      {
        if (expTagEquipmentProperties.Visibility != System.Windows.Visibility.Visible)
        {
          expTagEquipmentProperties.Visibility = System.Windows.Visibility.Visible;
        }
      }
    }
  }
}
