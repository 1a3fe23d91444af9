/*
 * Sets up the high-speed diverter editing view. The constructor builds the XAML controls and
 * writes localized captions into them by key from LanguageService.Instance. It then gives the
 * supplied editor to a new ViewModelHighSpeedDiverter, which becomes the DataContext. When the
 * source changes, the override runs the base handling and then forces the embedded binding part
 * through its own step.
 */
using FENRATRA.Talnedor.Interfaces;
using FENRATRA.Talnedor.UI.WPF;
using FENRATRA.Talnedor.UI.WPF.Equipment.HighSpeedDiverters;
using FENRATRA.Talnedor.UI.WPF.Shared;

namespace FENRATRA.Talnedor.Operator.UI.WPF
{
    /// <summary>
    /// Interaction logic for ViewHighSpeedDiverter.xaml
    /// </summary>
    public partial class ViewHighSpeedDiverter : UserControlBase
    {
        public ViewHighSpeedDiverter(ISym3BaseEditor editor)
        {
            InitializeComponent();
            // Captions are set after InitializeComponent because the named elements, such as
            // expGeneral, exist only once it has run; called earlier, this would read null fields.
            UpdateUIText();
            DataContext = new ViewModelHighSpeedDiverter(editor);
        }

        private void UpdateUIText()
        {
            expGeneral.Header = LanguageService.Instance["StringGeneral"];  
            tbTemplate.Text = LanguageService.Instance["StringTemplate"];
            tbMenu.Text = LanguageService.Instance["StringMenu"];
            expAdvanced.Header = LanguageService.Instance["StringAdvanced"];
            // Control names and keys need not match: expUDP shows the StringUserProperties text.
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
            tbWidth.Text = LanguageService.Instance["StringWidth"];
            tbDivertRule.Text = LanguageService.Instance["StringDivertRule"];
            tbRotationSpeed.Text = LanguageService.Instance["StringRotationSpeed"];
            tbTransferSpeed.Text = LanguageService.Instance["StringTransferSpeed"];
            cbDeploy.Content = LanguageService.Instance["StringDeploy"];
            cbShowPath.Content = LanguageService.Instance["StringShowPath"];
        }

        protected override void AfterSourceChange()
        {
            // The base handling runs first, so the embedded binding part takes its forced
            // source-change step after the view's own.
            base.AfterSourceChange();
            partBinding.ForceAfterSourceChange();
        }
    }
}
