/*
 * Code-behind for a conveyor operation panel. It sets localized labels and shows at most one
 * mode-specific section, chosen by the mode combo box. AttachProject builds the mode list once:
 * five fixed entries, plus "External Control" only for the OpFusion product. It then selects the
 * first entry. The selection handler hides all four sections and then reveals the one tied to the
 * selected index.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using FENRATRA.Talnedor.UI.WPF.Controls;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.Conveyors
{
	/// <summary>
	/// Interaction logic for ConveyorsPartOperation.xaml
	/// </summary>
    [CLSCompliant(false)]
	public partial class ConveyorsPartOperation : UserControlBase
	{
        public ConveyorsPartOperation()
		{
			this.InitializeComponent();
            UpdateUIText();
            comboMode.SelectionChangedEnabled = false;
        }

        private void UpdateUIText()
        {
            tbMode.Text = LanguageService.Instance["StringMode"];
            tbClearanceTime.Text = LanguageService.Instance["StringClearanceTime"];
            tbClearanceTime.ToolTip = LanguageService.Instance["StringClearanceTimeinseconds"];
            tbStartDelay.Text = LanguageService.Instance["StringStartDelay"];
            tbStartDelay.ToolTip = LanguageService.Instance["StringStartDelayinseconds"];

            cbIndexing.Content = LanguageService.Instance["StringIndexing"];
            tbIndexingGap.Text = LanguageService.Instance["StringIndexingGap"];

            cbMetering.Content = LanguageService.Instance["StringMetering"];

            cbUseHeadToHead.Content = LanguageService.Instance["StringUseHeadToHead"];
            tbMinGap.Text = LanguageService.Instance["StringMinGap"];
            cbUseHeadToTail.Content = LanguageService.Instance["StringUseHeadToTail"];
            tbMinGap2.Text = LanguageService.Instance["StringMinGap"];
            tbPriority.Text = LanguageService.Instance["StringPriority"];
            cbFixedWindow.Content = LanguageService.Instance["StringFixedWindow"];
            tbFixedWindowLength.Text = LanguageService.Instance["StringFixedWindowLength"];
        }

        private void comboMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Hiding everything first means only one section can be visible after any change,
            // including a change back to a mode with no section.
            modeScreeningStation.Visibility = Visibility.Collapsed;
            modeCascade.Visibility = Visibility.Collapsed;
            modeMergeSource.Visibility = Visibility.Collapsed;
            modeInductionRules.Visibility = System.Windows.Visibility.Collapsed;


            // The indices follow the order of entries added in AttachProject. Index 3 (Window
            // Reservation) shows modeMergeSource, and 4 (Inductor) shows modeInductionRules. Index
            // 0 (Manual), 5 (External Control) and -1 match no case and leave every section
            // hidden.
            switch (comboMode.SelectedIndex)
            {
                case 1:
                    modeScreeningStation.Visibility = Visibility.Visible;
                    break;

                case 2:
                    modeCascade.Visibility = Visibility.Visible;
                    break;

                case 3:
                    modeMergeSource.Visibility = Visibility.Visible;
                    break;

                case 4:
                    modeInductionRules.Visibility = System.Windows.Visibility.Visible;
                    break;
            }
        }
        public override bool AttachProject(IBaseProject project)
        {
            // The list is built only on the first attach. A later attach to a project with a
            // different product keeps the first list, with or without "External Control".
            if (comboMode.Items.Count == 0)
            {
                comboMode.Items.Add("Manual");
                comboMode.Items.Add("Screening Station");
                comboMode.Items.Add("Cascade");
                comboMode.Items.Add("Window Reservation");
                comboMode.Items.Add("Inductor");
                if(project.Product == Sym3SuiteProduct.OpFusion)
                {
                    comboMode.Items.Add("External Control");
                }
                // The panel starts at Manual, which has no mode-specific section.
                comboMode.SelectedIndex = 0;
            }
            return true;
        }
        public override bool DetachProject()
        {
            // Detaching does nothing to the mode list or selection and always reports success.
            return true;
        }
    }
}
