/*
 * Builds the property panel for a diverge conveyor element, with expanders for general settings,
 * user properties, binding, kinematics, connections, geometry and visuals. The constructor creates
 * the XAML elements, writes their localized captions, and sets a ViewModelDiverge from the
 * Equipment.Diverge namespace as the DataContext. On a source change, the base handling runs first
 * and the change is then passed on to the embedded partBinding element.
 */
using FENRATRA.Talnedor.UI.WPF.Shared;
using System.Windows;
using System.Windows.Controls;

namespace FENRATRA.Talnedor.Operator.UI.WPF
{
    /// <summary>
    /// ViewDiverge.xaml 的互動邏輯
    /// </summary>
    public partial class ViewDiverge : FENRATRA.Talnedor.UI.WPF.UserControlBase
    {
        public ViewDiverge(ISym3BaseEditor editor) : base()
        {
            InitializeComponent();

            UpdateUIText();

            // Unlike the other two panels in this document, this view uses a shared view model
            // from another namespace instead of one declared alongside it.
            this.DataContext = new FENRATRA.Talnedor.UI.WPF.Equipment.Diverge.ViewModelDiverge(editor);
        }

        /// <summary>
        /// 設定畫面上的文字與目前語系相符合
        /// </summary>
        private void UpdateUIText()
        {
            // Expander captions are set through Header, TextBlock labels through Text and check
            // boxes through Content. Each element has to exist in the XAML under the same name for
            // this method to compile.
            expGeneral.Header = FENRATRA.LanguageService.Instance["StringGeneral"];
            tbTemplate.Text = FENRATRA.LanguageService.Instance["StringTemplate"];
            tbMenu.Text = FENRATRA.LanguageService.Instance["StringMenu"];

            expUDP.Header = FENRATRA.LanguageService.Instance["StringUserProperties"];
            expBinding.Header = FENRATRA.LanguageService.Instance["StringBinding"];
            expKinematics.Header = FENRATRA.LanguageService.Instance["StringKinematics"];
            expConnections.Header = FENRATRA.LanguageService.Instance["StringConnections"];
            expGeometry.Header = FENRATRA.LanguageService.Instance["StringGeometry"];

            expVisual.Header = FENRATRA.LanguageService.Instance["StringVisual"];

            tbSource.Text = FENRATRA.LanguageService.Instance["StringSource"];
            tbStraightConveyor.Text = FENRATRA.LanguageService.Instance["StringStraightConveyor"];
            tbDivergeConveyor.Text = FENRATRA.LanguageService.Instance["StringDivergeConveyor"];
            tbStraightDestination.Text = FENRATRA.LanguageService.Instance["StringStraightDestination"];
            tbDivergeDestination.Text = FENRATRA.LanguageService.Instance["StringDivergeDestination"];

            // Each add-section check box is followed by its length label, and both take their text
            // from their own language key.
            cbAddSectionAtDivergeEnd.Content = FENRATRA.LanguageService.Instance["StringAddSectionAtDivergeEnd"];
            tbLengthAtDivergeEnd.Text = FENRATRA.LanguageService.Instance["StringLengthAtDivergeEnd"];
            cbAddSectionAtEnd.Content = FENRATRA.LanguageService.Instance["StringAddSectionAtEnd"];
            tbLengthSectionAtEnd.Text = FENRATRA.LanguageService.Instance["StringLengthSectionAtEnd"];
            cbAddSectionAtStart.Content = FENRATRA.LanguageService.Instance["StringAddSectionAtStart"];
            tbLengthSectionAtStart.Text = FENRATRA.LanguageService.Instance["StringLengthSectionAtStart"];

            cbDivert.Content = FENRATRA.LanguageService.Instance["StringDivert"];

            tbSurface.Text = FENRATRA.LanguageService.Instance["StringSurface"];
            tbBase.Text = FENRATRA.LanguageService.Instance["StringBase"];
            tbLine.Text = FENRATRA.LanguageService.Instance["StringLine"];
            tbLineWidth.Text = FENRATRA.LanguageService.Instance["StringLineWidth"];
            tbLeftSidePanel.Text = FENRATRA.LanguageService.Instance["StringLeftSidePanel"];
            tbRightSidePanel.Text = FENRATRA.LanguageService.Instance["StringRightSidePanel"];
        }

        protected override void AfterSourceChange()
        {
            // The base call comes first, and the binding part is refreshed only after it; the
            // other two panels in this document stop at the base call.
            base.AfterSourceChange();

            partBinding.ForceAfterSourceChange();
        }
    }
}
