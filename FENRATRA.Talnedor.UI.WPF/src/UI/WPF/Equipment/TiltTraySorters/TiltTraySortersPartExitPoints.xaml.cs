/*
 * Shows a localized edit button for a tilt tray sorter's exit points and, on click, opens a list
 * editor on the ExitPoints of the first selected sorter. The exit points are snapshotted before
 * and after the editor. An OperationCompleteEvent holding both snapshots is raised only for an Ok
 * result whose after value is not equal to the before value.
 */
using System.Windows;
using FENRATRA.SAF;
using FENRATRA.Talnedor.Equipment;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.TiltTraySorters
{
    /// <summary>
    /// Interaction logic for TiltTraySortersPartExitPoints.xaml
    /// </summary>
    public partial class TiltTraySortersPartExitPoints : UserControlBase
    {
        private const string PropertyName = "ExitPoints";

        public TiltTraySortersPartExitPoints()
        {
            InitializeComponent();

            UpdateUIText();
        }

        private void UpdateUIText()
        {
            ButtonEdit.Content = LanguageService.Instance["StringEditExitPoints"];
        }

        private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            ViewModelTiltTraySorter vm = DataContext as ViewModelTiltTraySorter;
            if (vm == null) return;

            ITiltTraySorter eq = vm.SelectedEntities[0] as ITiltTraySorter;
            if (eq == null)
                return;

            if (vm.Editor == null)
                return;

            // This snapshot is taken ahead of the editor call so that it records the list as it
            // was before editing.
            var undoableEditBefore = eq.MakeUndoableEdit(PropertyName, eq.ExitPoints);

            var result = vm.Editor.ActionOpenListEditor(eq, eq.ExitPoints, PropertyName, typeof(ExitPoint));

            var undoableEditAfter = eq.MakeUndoableEdit(PropertyName, eq.ExitPoints);
            // If the editor result is not Ok, or the list compares equal afterwards, nothing is
            // raised.
            if (result == ExecuteActionResult.Ok && !undoableEditBefore.PropertyValue.Equals(undoableEditAfter.PropertyValue))
            {
                var operation = new Controls.OperationCompleteEvent(PropertyName, eq, undoableEditBefore, undoableEditAfter, null);
                RaiseEvent(new RoutedEventArgs(UserControlPropertiesHolder.OperationCompleteEvent, operation));
            }
        }
    }
}
