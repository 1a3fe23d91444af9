using System;
using System.Windows;
using System.Windows.Controls;
using FENRATRA.SAF;
using FENRATRA.Talnedor.Equipment;
using FENRATRA.Talnedor.UI.WPF.Controls;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.CrossBeltSorters
{
    /// <summary>
    /// Part control that edits the allocation points of a cross belt sorter.
    /// </summary>
    public partial class CrossBeltSortersPartAllocationPoints : UserControlBase
    {
        private const string PropertyName = "AllocationPoints";

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="CrossBeltSortersPartAllocationPoints" /> class.
        /// </summary>
        public CrossBeltSortersPartAllocationPoints()
        {
            InitializeComponent();
            UpdateUIText();
        }

        /// <summary>
        /// Sets the button caption from the language service using the "StringEditAllocationPoints"
        /// key. It is called from the constructor after InitializeComponent, which is what creates
        /// ButtonEdit.
        /// </summary>
        private void UpdateUIText()
        {
            ButtonEdit.Content = LanguageService.Instance["StringEditAllocationPoints"];
        }
        #endregion // Constructor

        #region Control Events

        /// <summary>
        /// Calls the UI editor to edit cross belt sorter allocation points and records undoable edit.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Each check below returns quietly without opening the editor, so a click with no
            // usable view model, sorter or editor does nothing.
            if (!(DataContext is ViewModelCrossBeltSorter vm))
                return;

            if (!(vm.SelectedEntities[0] is ICrossBeltSorter dataModel))
                return;

            if (vm.Editor == null)
                return;

            // Capture the value before the list editor runs, because the editor is handed the same
            // AllocationPoints and may change it in place.
            var originalUndoEdit = dataModel.MakeUndoableEdit(PropertyName, dataModel.AllocationPoints);
            var actionResult = vm.Editor.ActionOpenListEditor(dataModel, dataModel.AllocationPoints, PropertyName, typeof(AllocationPoint));
            // Capture the value again after the editor closes, so the two snapshots can be
            // compared.
            var newUndoEdit = dataModel.MakeUndoableEdit(PropertyName, dataModel.AllocationPoints);
            // The edit is recorded only when the editor reports Success and the values differ. A
            // cancelled editor, or one that left the points equal, raises nothing.
            if ((actionResult == ExecuteActionResult.Success) && (!originalUndoEdit.PropertyValue.Equals(newUndoEdit.PropertyValue)))
            {
                // The event carries the before and after edits so the undo history can restore
                // either state.
                var eventArgs = new OperationCompleteEvent(PropertyName, dataModel, originalUndoEdit, newUndoEdit);
                RaiseEvent(new RoutedEventArgs(UserControlPropertiesHolder.OperationCompleteEvent, eventArgs));
            }
        }

        #endregion // Control Events

    }
}
