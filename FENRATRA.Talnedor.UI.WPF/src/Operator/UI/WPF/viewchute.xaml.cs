/*
 * Sets up the editing view for a chute in the same order as the other views. The constructor
 * builds the XAML controls, sets every caption from the language service by key, then sets a view
 * model over the editor as the data context. The captions cover kinematics, connections, geometry,
 * visual, size, side panel, advanced and binding groups. When the edited source changes, the base
 * handling runs and then the binding part is told explicitly.
 */
using System.Windows.Controls;
using FENRATRA.Talnedor.UI.WPF.Equipment.Chutes;

namespace FENRATRA.Talnedor.Operator.UI.WPF
{
    /// <summary>
    /// Interaction logic for ViewChute.xaml
    /// </summary>
    public partial class ViewChute
    {
        public ViewChute(ISym3BaseEditor editor)
        {
            // Must come first, because UpdateUIText needs the named controls that this call
            // assigns.
            InitializeComponent();
            UpdateUIText();
            DataContext = new ViewModelChute(editor);
        }

        #region UtilityMethods

        /// <summary>
        /// Update the Texts in the UI according to the current Language
        /// </summary>
        private void UpdateUIText()
        {
            expGeneral.Header = LanguageService.Instance["StringGeneral"];
            tbTemplate.Text = LanguageService.Instance["StringTemplate"];
            tbMenu.Text = LanguageService.Instance["StringMenu"];

            expanderKinematics.Header = LanguageService.Instance["StringKinematics"];
            expanderConnections.Header = LanguageService.Instance["StringConnections"];
            expanderGeometry.Header = LanguageService.Instance["StringGeometry"];
            expanderVisual.Header = LanguageService.Instance["StringVisual"];

            // Source and destination labels each have a matching distance label, so there are four
            // captions for the two connection ends.
            tbSource.Text = LanguageService.Instance["StringSource"];
            tbSourceDistance.Text = LanguageService.Instance["StringSourceDistance"];
            tbDestination.Text = LanguageService.Instance["StringDestination"];
            tbDestinationDistance.Text = LanguageService.Instance["StringDestinationDistance"];


            expSize.Header = LanguageService.Instance["StringSize"];
            tbHeight.Text = LanguageService.Instance["StringHeight"];
            tbWidth.Text = LanguageService.Instance["StringWidth"];
            tbLength.Text = LanguageService.Instance["StringLength"];
            // The type label uses the "StringType2" key rather than a plain type key, and the
            // composite view uses the same key for its type column.
            tbType.Text = LanguageService.Instance["StringType2"];
            tbBaseHeight.Text = LanguageService.Instance["StringBaseHeight"];
            tbArc.Text = LanguageService.Instance["StringArc"];
            tbRadius.Text = LanguageService.Instance["StringRadius"];

            expSidePanel.Header = LanguageService.Instance["StringSidePanel"];
            // The side-panel height and width labels reuse the same keys as the main size labels,
            // so both show the same words; only the side-panel expander header tells them apart.
            tbHeight2.Text = LanguageService.Instance["StringHeight"];
            tbWidth2.Text = LanguageService.Instance["StringWidth"];

            tbSpeed.Text = LanguageService.Instance["StringSpeed"];
            tbTrackingMode.Text = LanguageService.Instance["StringTrackingMode"];
            tbPEsNotTracking.Text = LanguageService.Instance["StringPEsNotTracking"];
            tbTrackingWindow.Text = LanguageService.Instance["StringTrackingWindow"];

            tbBase.Text = LanguageService.Instance["StringBase"];
            tbLeftSidePanel.Text = LanguageService.Instance["StringLeftSidePanel"];
            tbRightSidePanel.Text = LanguageService.Instance["StringRightSidePanel"];

            expAdvanced.Header = LanguageService.Instance["StringAdvanced"];
            expUDP.Header = LanguageService.Instance["StringUserProperties"];

            expBinding.Header = LanguageService.Instance["StringBinding"];
        }
        #endregion


        protected override void AfterSourceChange()
        {
            base.AfterSourceChange();
            // Runs after the base handling, so the binding part sees the source that this view has
            // already taken over.
            partBinding.ForceAfterSourceChange();
        }
    }
}
