/*
 * Sets up the editor panel for a vertical sorter. The constructor loads the XAML, fills every
 * label from the language service, and installs a vertical sorter view model built from the editor
 * as the data context, which the XAML bindings then read. Source changes pass through the base
 * class and are then forced onto the binding panel.
 */
using FENRATRA.Talnedor.UI.WPF;

namespace FENRATRA.Talnedor.Operator.UI.WPF
{
  /// <summary>
  /// Interaction logic for ViewVerticalSorter.xaml
  /// </summary>
  public partial class ViewVerticalSorter : UserControlBase
  {
    public ViewVerticalSorter(ISym3BaseEditor editor)
    {
      InitializeComponent();
      // Texts are applied after InitializeComponent, since the named elements are created by it.
      this.UpdateUIText();
      // No event is subscribed here, so the XAML bindings alone reflect the view model.
      this.DataContext = new FENRATRA.Talnedor.UI.WPF.Equipment.VerticalSorters.ViewModelVerticalSorter(editor);
    }

    /// =====================================================================
    private void UpdateUIText()
    {
      // Each key names a localized string, and the check box gets its text through Content rather
      // than Text.
      this.expGeneral             .Header   = LanguageService.Instance["StringGeneral"             ];
      this.tbTemplate             .Text     = LanguageService.Instance["StringTemplate"            ];
      this.tbMenu                 .Text     = LanguageService.Instance["StringMenu"                ];
      this.expUDP                 .Header   = LanguageService.Instance["StringUserProperties"      ];
      this.expBinding             .Header   = LanguageService.Instance["StringBinding"             ];
      this.expKinematics          .Header   = LanguageService.Instance["StringKinematics"          ];
      this.expConnections         .Header   = LanguageService.Instance["StringConnections"         ];
      this.expGeometry            .Header   = LanguageService.Instance["StringGeometry"            ];
      this.expVisual              .Header   = LanguageService.Instance["StringVisual"              ];
      this.tbSource               .Text     = LanguageService.Instance["StringSource"              ];
      this.tbLeadingConveyor      .Text     = LanguageService.Instance["StringLeadingConveyor"     ];
      this.tbTrailingConveyor     .Text     = LanguageService.Instance["StringTrailingConveyor"    ];
      this.tbUpperDestination     .Text     = LanguageService.Instance["StringUpperDestination"    ];
      this.tbLowerDestination     .Text     = LanguageService.Instance["StringLowerDestination"    ];
      this.tbRule                 .Text     = LanguageService.Instance["StringRule"                ];
      this.cbDeployed             .Content  = LanguageService.Instance["StringDeployed"            ];
      this.tbMaxDeploymentAngle   .Text     = LanguageService.Instance["StringMaxDeploymentAngle"  ];
    }

    /// =====================================================================
    protected override void AfterSourceChange()
    {
      base.AfterSourceChange();
      // The base handling runs first, then the binding panel is made to process the same source
      // change.
      this.partBinding.ForceAfterSourceChange();
    }


  }
}
