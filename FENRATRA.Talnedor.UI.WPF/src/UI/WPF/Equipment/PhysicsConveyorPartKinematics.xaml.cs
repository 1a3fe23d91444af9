/*
 * Localizes the kinematics labels and fills the acceleration-mode combo box. It then shows or
 * clears an "ignored in operation" tooltip on the acceleration and deceleration controls,
 * depending on the conveyor's operation mode. The tooltip is recomputed when a project is attached
 * and each time the operation-mode selection changes.
 */
using System.Windows.Controls;
using FENRATRA.Talnedor.Equipment;
using FENRATRA.Talnedor.Interfaces;
using FENRATRA.Talnedor.UI.WPF.Controls;
using FENRATRA.Talnedor.UI.WPF.Equipment;
using FENRATRA.Talnedor.UI.WPF.Equipment.Conveyors;

namespace FENRATRA.Talnedor.UI.WPF.Equipment
{
    public partial class PhysicsConveyorPartKinematics : UserControlBase
    {
        public PhysicsConveyorPartKinematics()
        {
            InitializeComponent();
            UpdateUIText();
        }

        /// <summary>
        /// The project argument is not used. The method only refreshes the tooltip and reports
        /// success.
        /// </summary>
        public override bool AttachProject(IBaseProject project)
        {
            UpdateToolTip();

            return true;
        }

        private void UpdateUIText()
        {
            tbReversed.Text = LanguageService.Instance["StringReversed"];
            tbAcceleration.Text = LanguageService.Instance["StringAcceleration"];
            tbDeceleration.Text = LanguageService.Instance["StringDeceleration"];
            // Clearing first keeps repeated calls from duplicating entries. The items are added in
            // a fixed order: speed-time at index 0 and time at index 1.
            comboAccMode.Items.Clear();
            comboAccMode.Items.Add(LanguageService.Instance["StringAccelerationModeUseSpeedTime"]);
            comboAccMode.Items.Add(LanguageService.Instance["StringAccelerationModeUseTime"]);
        }

        private void UpdateToolTip()
        {
            // Both checks must pass, otherwise the tooltips keep their previous values.
            if (!(DataContext is ViewModelConveyor)) return;
            if (!(FirstObject is IConveyor conveyor)) return;

            // The tooltip is cleared only when OperationModeAsUInt equals 0x10 or 0xFFFFFFFF. Any
            // other value shows the localized text on all four controls.
            var toolTip = conveyor.OperationModeAsUInt == 0x10 || conveyor.OperationModeAsUInt == 0xFFFFFFFF
                            ? null : LanguageService.Instance["StringIgnoredInOperation"];
            tbAcceleration.ToolTip = toolTip;
            nbAcceleration.ToolTip = toolTip;
            tbDeceleration.ToolTip = toolTip;
            nbDeceleration.ToolTip = toolTip;
        }

        public void OperationMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateToolTip();
        }
    }
}
