/*
 * Code-behind for a conveyor kinematics panel. It sets localized labels, fills the two
 * acceleration-mode choices, and puts an "ignored in operation" tooltip on the acceleration and
 * accumulation controls depending on the conveyor's operation mode. Those tooltips are refreshed
 * when a project is attached and whenever the operation mode selection changes.
 */
using System;
using System.Windows.Controls;
using FENRATRA.Talnedor.Equipment;
using Microsoft.Win32;
using System.Windows;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.Conveyors
{
	/// <summary>
	/// Interaction logic for ConveyorsPartKinematics.xaml
	/// </summary>
    [CLSCompliant(false)]
	public partial class ConveyorsPartKinematics : UserControlBase
    {
        public ConveyorsPartKinematics()
        {
            this.InitializeComponent();
            UpdateUIText();
        }

        private void UpdateUIText()
        {
            tbReversed.Text = LanguageService.Instance["StringReversed"];
            tbAcceEnable.Text = LanguageService.Instance["StringAccelerationEnabled"];
            tbAcceleration.Text = LanguageService.Instance["StringAcceleration"];
            tbDeceleration.Text = LanguageService.Instance["StringDeceleration"];
            tbAccumulate.Text = LanguageService.Instance["StringEnableAccumulation"];
            cbKeepOrientation.Content = LanguageService.Instance["StringKeepOrientation"];
            tbProductCount.Text = LanguageService.Instance["StringProductCount"];

            // Clearing first keeps the list to exactly these two entries, and their order fixes
            // each entry's index in the combo box.
            comboAccMode.Items.Clear();
            comboAccMode.Items.Add(LanguageService.Instance["StringAccelerationModeUseSpeedTime"]);
            comboAccMode.Items.Add(LanguageService.Instance["StringAccelerationModeUseTime"]);
        }
        public override bool AttachProject(IBaseProject project)
        {
            // The project argument is not used. The method only refreshes the tooltips and always
            // reports success.
            UpdateToolTip();
            return true;
        }

        private void UpdateToolTip()
        {
            // With no conveyor view model or no IConveyor as the first object, the tooltips are
            // left as they were.
            if (!(this.DataContext is ViewModelConveyor)) return;
            IConveyor conveyor = FirstObject as IConveyor;
            if (conveyor == null) return;

            // A mode value of 16u or 0xFFFFFFFF gives null, which clears the tooltips. Any other
            // value shows the message on all six controls.
            string oi = conveyor.OperationModeAsUInt == 16u || conveyor.OperationModeAsUInt == 0xFFFFFFFF ? null : LanguageService.Instance["StringIgnoredInOperation"];
            this.cbAcceEnable.ToolTip = oi;
            this.tbAcceleration.ToolTip = oi;
            this.nbAcceleration.ToolTip = oi;
            this.tbDeceleration.ToolTip = oi;
            this.nbDeceleration.ToolTip = oi;
            this.cbAccumulate.ToolTip = oi;
        }
        public void OperationMode_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            UpdateToolTip();
        }
    }
}
