using System;
using System.Windows;
using System.Windows.Controls;
using FENRATRA.SAF;
using FENRATRA.Talnedor.Equipment;
using FENRATRA.Talnedor.UI.WPF.Controls;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.CrossBeltSorters
{
    /// <summary>
    /// Part control that edits the exit points of a cross belt sorter.
    /// </summary>
    public partial class CrossBeltSortersPartExitPoints : UserControlBase
    {
        private const string PropertyName = "ExitPoints";

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="CrossBeltSortersPartExitPoints" /> class.
        /// </summary>
        public CrossBeltSortersPartExitPoints()
        {
            InitializeComponent();
            UpdateUIText();
        }

        /// <summary>
        /// Sets the button caption from the language service using the "StringEditExitPoints" key.
        /// It is called from the constructor after InitializeComponent, which is what creates
        /// ButtonEdit.
        /// </summary>
        private void UpdateUIText()
        {
            ButtonEdit.Content = LanguageService.Instance["StringEditExitPoints"];
        }
        #endregion // Constructor

        #region Control Events

        /// <summary>
        /// Calls the UI editor to edit cross belt sorter exit points and records undoable edit.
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
            // ExitPoints and may change it in place.
            var originalUndoEdit = dataModel.MakeUndoableEdit(PropertyName, dataModel.ExitPoints);
            var actionResult = vm.Editor.ActionOpenListEditor(dataModel, dataModel.ExitPoints, PropertyName, typeof(ExitPoint));
            // Capture the value again after the editor closes, so the two snapshots can be
            // compared.
            var newUndoEdit = dataModel.MakeUndoableEdit(PropertyName, dataModel.ExitPoints);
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
