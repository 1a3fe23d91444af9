/*
 * A property panel whose data context is a ViewModelDiverter built from the editor passed to the
 * constructor. Construction loads the XAML, then sets every expander header, label and check box
 * caption by looking up a key in the language service, and only then attaches the view model.
 * Captions are assigned once, in a private method, so they show the language active when the panel
 * was created. When the source changes, the base handling runs first and the binding part is then
 * made to run its own after-change step.
 */
using FENRATRA.Talnedor.UI.WPF.Equipment.Diverters;
using System.Windows;
using System.Windows.Controls;
using FENRATRA.Talnedor.UI.WPF.Equipment;
using FENRATRA.Talnedor.UI.WPF;
using FENRATRA.Talnedor.UI.WPF.Shared;
using FENRATRA.Talnedor.UI.WPF.Equipment.Diverters;

namespace FENRATRA.Talnedor.Operator.UI.WPF
{
    /// <summary>
    /// Interaction logic for ViewDiverter.xaml
    /// </summary>
    public partial class ViewDiverter : UserControlBase
    {
        public ViewDiverter(ISym3BaseEditor editor)
        {
            // The named expanders, text blocks and check boxes that UpdateUIText writes to exist
            // only after this call.
            InitializeComponent();

            UpdateUIText();
            // The editor is handed straight to the view model, and this control keeps no reference
            // to it.
            DataContext = new ViewModelDiverter(editor);
        }

        private void UpdateUIText()
        {
            expGeneral.Header = LanguageService.Instance["StringGeneral"];
            tbTemplate.Text = LanguageService.Instance["StringTemplate"];
            tbMenu.Text = LanguageService.Instance["StringMenu"];

            expAdvanced.Header = LanguageService.Instance["StringAdvanced"];
            expUDP.Header = LanguageService.Instance["StringUserProperties"];
            expBinding.Header = LanguageService.Instance["StringBinding"];

            #region EXPANDER
            expKinematics.Header = LanguageService.Instance["StringKinematics"];
            expConnections.Header = LanguageService.Instance["StringConnections"];
            expGeometry.Header = LanguageService.Instance["StringGeometry"];
            expVisual.Header = LanguageService.Instance["StringVisual"];
            #endregion

            #region EXPANDER: CONNECTIONS
            // Connection labels come in left and right pairs for both source and destination, each
            // with a distance caption. Only the two source sides get an extra sensor caption.
            tbLeftSource.Text = LanguageService.Instance["StringLeftSource"];
            tbLeftSourceDistance.Text = LanguageService.Instance["StringLeftSourceDistance"];
            tbRightSource.Text = LanguageService.Instance["StringRightSource"];
            tbRightSourceDistance.Text = LanguageService.Instance["StringRightSourceDistance"];
            tbLeftDestination.Text = LanguageService.Instance["StringLeftDestination"];
            tbLeftDestinationDistance.Text = LanguageService.Instance["StringLeftDestinationDistance"];
            tbRightDestination.Text = LanguageService.Instance["StringRightDestination"];
            tbRightDestinationDistance.Text = LanguageService.Instance["StringRightDestinationDistance"];

            tbLeftSourcePESensor.Text = LanguageService.Instance["StringLeftSourcePESensor"];
            tbRightSourcePESensor.Text = LanguageService.Instance["StringRightSourcePESensor"];
            #endregion

            #region EXPANDER: GEOMETRY
            // The size sub-expander sits inside the geometry group and labels height, width and
            // length.
            expSize.Header = LanguageService.Instance["StringSize"];
            tbHeight.Text = LanguageService.Instance["StringHeight"];
            tbWidth.Text = LanguageService.Instance["StringWidth"];
            tbLength.Text = LanguageService.Instance["StringLength"];
            #endregion

            #region EXPANDER: KINEMATICS
            tbDivertRule.Text = LanguageService.Instance["StringDivertRule"];
            tbRotationSpeed.Text = LanguageService.Instance["StringRotationSpeed"];
            tbRotationAngle.Text = LanguageService.Instance["StringRotationAngle"];
            tbTransferSpeed.Text = LanguageService.Instance["StringTransferSpeed"];
            tbTargetLength.Text = LanguageService.Instance["StringTargetLength"];
            tbDivertMode.Text = LanguageService.Instance["StringDivertMode"];
            // The two deploy options are check boxes, so their captions go into Content rather
            // than Text.
            cbDeployLeft.Content = LanguageService.Instance["StringDeployLeft"];
            cbDeployRight.Content = LanguageService.Instance["StringDeployRight"];
            #endregion

            #region EXPANDER: VISUAL
            // Visual options are also check boxes and take their captions through Content.
            cbShowTargetArea.Content = LanguageService.Instance["StringShowTargetArea"];
            cbShowPath.Content = LanguageService.Instance["StringShowPath"];
            #endregion
        }

        /// <summary>
        /// On a source change, the shared base step runs first and is then followed by the binding
        /// part.
        /// </summary>
        protected override void AfterSourceChange()
        {
            base.AfterSourceChange();

            // partBinding is a child part of this panel. Forcing its after-change step keeps the
            // binding expander in step with the same source change the panel has just handled.
            partBinding.ForceAfterSourceChange();
        }
    }
}
