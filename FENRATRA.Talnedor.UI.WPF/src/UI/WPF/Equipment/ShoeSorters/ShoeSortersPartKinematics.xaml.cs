/*
 * Code-behind for a WPF user control that labels its kinematics fields, sensor expanders and
 * acceleration-mode choices with localized text. The constructor builds the XAML element tree,
 * then sets every caption once through key lookups in the LanguageService singleton. UpdateUIText
 * must follow InitializeComponent, because the named elements it writes to are created there.
 */
using System.Windows;
using System.Windows.Controls;
using FENRATRA.Talnedor.Interfaces;
using FENRATRA.Talnedor.Core;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.ShoeSorters
{
    /// <summary>
    /// Interaction logic for ShoeSortersPartKinematics.xaml
    /// </summary>
    public partial class ShoeSortersPartKinematics : UserControlBase
    {
        public ShoeSortersPartKinematics()
        {
            InitializeComponent();

            // Called after InitializeComponent so the named controls exist; in the reverse order
            // the field accesses would throw a NullReferenceException.
            UpdateUIText();
        }

        /// <summary>
        /// Each caption comes from LanguageService.Instance indexed by a string key, so the text
        /// shown reflects the language in effect when this method runs.
        /// </summary>
        private void UpdateUIText()
        {
            tbDivertAngle.Text = LanguageService.Instance["StringDivertAngle"];
            tbPrePositionerPosition.Text = LanguageService.Instance["StringPrePositionerPosition"];
            tbPrePositionShoe.Text = LanguageService.Instance["StringPrePositionShoe"];
            
            // Each sensor group pairs an expander header with its two field labels, a position (or
            // offset) and a status, all fetched by matching keys.
            expPrePositionerProx.Header = LanguageService.Instance["StringPrePositionerProx"];
            tbPrePositionerProxOffset.Text = LanguageService.Instance["StringPrePositionerProxOffset"];
            tbPrePositionerProxStatus.Text = LanguageService.Instance["StringPrePositionerProxStatus"];

            expZeroShoeDetectProx.Header = LanguageService.Instance["StringZeroShoeDetectProx"];
            tbZeroShoeDetectProxPosition.Text = LanguageService.Instance["StringZeroShoeDetectProxPosition"];
            tbZeroShoeDetectProxStatus.Text = LanguageService.Instance["StringZeroShoeDetectProxStatus"];

            expLeftShoeDetectProx.Header = LanguageService.Instance["StringLeftShoeDetectProx"];
            tbLeftShoeDetectProxPosition.Text = LanguageService.Instance["StringLeftShoeDetectProxPosition"];
            tbLeftShoeDetectProxStatus.Text = LanguageService.Instance["StringLeftShoeDetectProxStatus"];

            expRightShoeDetectProx.Header = LanguageService.Instance["StringRightShoeDetectProx"];
            tbRightShoeDetectProxPosition.Text = LanguageService.Instance["StringRightShoeDetectProxPosition"];
            tbRightShoeDetectProxStatus.Text = LanguageService.Instance["StringRightShoeDetectProxStatus"];

            expLeftShoeConfirmProx.Header = LanguageService.Instance["StringLeftShoeConfirmProx"];
            tbLeftShoeConfirmProxPosition.Text = LanguageService.Instance["StringLeftShoeConfirmProxPosition"];
            tbLeftShoeConfirmProxStatus.Text = LanguageService.Instance["StringLeftShoeConfirmProxStatus"];

            expRightShoeConfirmProx.Header = LanguageService.Instance["StringRightShoeConfirmProx"];
            tbRightShoeConfirmProxPosition.Text = LanguageService.Instance["StringRightShoeConfirmProxPosition"];
            tbRightShoeConfirmProxStatus.Text = LanguageService.Instance["StringRightShoeConfirmProxStatus"];

            expChainStretchProx.Header = LanguageService.Instance["StringChainStretchProx"];
            tbChainStretchProxPosition.Text = LanguageService.Instance["StringChainStretchProxPosition"];
            tbChainStretchProxStatus.Text = LanguageService.Instance["StringChainStretchProxStatus"];

            tbShoeDetectPE.Text = LanguageService.Instance["StringShoeDetectPE"];

            // Clearing first keeps a repeated call from duplicating entries; the add order fixes
            // index 0 as the speed-and-time mode and index 1 as the time-only mode.
            comboAccMode.Items.Clear();
            comboAccMode.Items.Add(LanguageService.Instance["StringAccelerationModeUseSpeedTime"]);
            comboAccMode.Items.Add(LanguageService.Instance["StringAccelerationModeUseTime"]);
            tbAcceleration.Text = LanguageService.Instance["StringAcceleration"];
            tbDeceleration.Text = LanguageService.Instance["StringDeceleration"];
        }

    }
}
