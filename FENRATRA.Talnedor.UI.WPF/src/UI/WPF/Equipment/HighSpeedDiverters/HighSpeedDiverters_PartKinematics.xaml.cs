using System.Windows;
using System.Windows.Controls;
using FENRATRA.Talnedor.Equipment;
using Interfaces = FENRATRA.Talnedor.Interfaces;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.HighSpeedDiverters
{
    /// <summary>
    /// Interaction logic for HighSpeedDiverters_PartKinematics.xaml
    /// </summary>
    public partial class HighSpeedDivertersPartKinematics : UserControlBase
    {
        /// <summary>
        /// Constructors to initialize control
        /// </summary>
        public HighSpeedDivertersPartKinematics()
        {
            // Labels are filled after the XAML loads so they follow the current UI language.
            InitializeComponent();
            UpdateUIText();
        }

        private void UpdateUIText()
        {
            // Text blocks and check boxes take their captions from the language service by key.
            tbDivertRule.Text = LanguageService.Instance["StringDivertRule"];
            tbRotationSpeed.Text = LanguageService.Instance["StringRotationSpeed"];
            tbTransferSpeed.Text = LanguageService.Instance["StringTransferSpeed"];
            cbDeploy.Content = LanguageService.Instance["StringDeploy"];
            cbStopWhenBlocked.Content = LanguageService.Instance["StringStopWhenBlocked"];
        }

        protected override void AfterSourceChange()
        {
            
            base.AfterSourceChange();
            
            // The rule list is rebuilt on each source change; like the other parts, this one
            // checks CurrentEditor and Project for null first.
            if (CurrentEditor != null && CurrentEditor.Project != null)
                adapterRule.ItemsSource = CurrentEditor.Project.Equipment.GetCollectionViewByInterface("FENRATRA.IRule.1", false);
        }

    }
}
