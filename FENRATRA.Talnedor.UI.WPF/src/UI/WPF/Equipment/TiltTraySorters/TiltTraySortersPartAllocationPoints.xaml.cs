/*
 * Shows a localized edit button for a tilt tray sorter's allocation points and, on click, opens a
 * list editor on the AllocationPoints of the first selected sorter. The property is snapshotted
 * before and after the editor runs. An OperationCompleteEvent carrying both snapshots is raised
 * only when the editor returns Ok and the two snapshot values differ.
 */
using System.Windows;
using FENRATRA.SAF;
using FENRATRA.Talnedor.Equipment;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.TiltTraySorters
{
    /// <summary>
    /// Interaction logic for TiltTraySortersPartAllocationPoints.xaml
    /// </summary>
    public partial class TiltTraySortersPartAllocationPoints : UserControlBase
    {
        /// <summary>
        /// The same key names the snapshots, the editor call and the raised event, so all of them
        /// refer to one property.
        /// </summary>
        private const string PropertyName = "AllocationPoints";

        public TiltTraySortersPartAllocationPoints()
        {
            InitializeComponent();

            UpdateUIText();
        }

        private void UpdateUIText()
        {
            ButtonEdit.Content = LanguageService.Instance["StringEditAllocationPoints"];
        }

        private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            ViewModelTiltTraySorter vm = DataContext as ViewModelTiltTraySorter;
            // Each guard returns quietly, so a click does nothing without this view model, a
            // sorter as the first selection, or an editor.
            if (vm == null) return;

            ITiltTraySorter eq = vm.SelectedEntities[0] as ITiltTraySorter;
            if (eq == null)
                return;

            if (vm.Editor == null)
                return;

            // This must be taken before the editor opens so that it holds the starting state for
            // the comparison below.
            var undoableEditBefore = eq.MakeUndoableEdit(PropertyName, eq.AllocationPoints);

            var result = vm.Editor.ActionOpenListEditor(eq, eq.AllocationPoints, PropertyName, typeof(AllocationPoint));

            var undoableEditAfter = eq.MakeUndoableEdit(PropertyName, eq.AllocationPoints);
            // If the dialog is cancelled or the list is unchanged, no event is raised.
            if (result == ExecuteActionResult.Ok && !undoableEditBefore.PropertyValue.Equals(undoableEditAfter.PropertyValue))
            {
                var operation = new Controls.OperationCompleteEvent(PropertyName, eq, undoableEditBefore, undoableEditAfter, null);
                RaiseEvent(new RoutedEventArgs(UserControlPropertiesHolder.OperationCompleteEvent, operation));
            }
        }
    }
}
