/*
 * Edits a polyline's coordinate list in a data grid and reports each change as an undoable
 * before/after pair. When the source changes, the grid is bound straight to the polyline's
 * Coordinates collection and a snapshot of it becomes the baseline. The add and remove buttons and
 * completed grid edits each take a new snapshot, raise an OperationCompleteEvent carrying the
 * baseline and the new snapshot, then make the new snapshot the baseline. An undo or redo applied
 * to Coordinates replaces the baseline, so later edits start from the restored state.
 */
using FENRATRA.Talnedor.Equipment;
using FENRATRA.Talnedor.Interfaces;
using FENRATRA.Talnedor.UI.WPF.Controls;
using FENRATRA.Talnedor.UI.WPF.Shared;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.Polylines
{
    /// <summary>
    /// Interaction logic for PolylinesPartGeometry.xaml
    /// </summary>
    public partial class PolylinesPartGeometry : UserControlBase
    {
        ObservableCollection<IPolylinePoint> m_ItemSource;
        /// <summary>
        /// Baseline snapshot used as the before state of the next commit; it stays null until
        /// AfterSourceChange has seen an IPolyline.
        /// </summary>
        private IUndoableEdit _undoOriginalChange;
        /// <summary>
        /// Polyline whose UndoChangeApplied event is hooked, kept so the handler is removed before
        /// a new source is hooked and an old source can't reset the baseline.
        /// </summary>
        private IPolyline _subscribedPolyline;

        public PolylinesPartGeometry()
        {
            InitializeComponent();
            UpdateUIText();
        }

        private void UpdateUIText()
        {
            expCoordinates.Header = LanguageService.Instance["StringCoordinates"];
            buttonAdd.ToolTip = LanguageService.Instance["StringAddSection"];
            buttonRemove.ToolTip = LanguageService.Instance["StringRemoveSection"];
        }

        protected override void AfterSourceChange()
        {
            base.AfterSourceChange();

            var polyLine = FirstObject as IPolyline;
            if (polyLine == null) return;

            // The grid edits the model's own collection, so the model already holds each change
            // when the handlers below run.
            m_ItemSource = polyLine.Coordinates;
            dataGrid.ItemsSource = m_ItemSource;

            // Note: model is changed by grid control, so use change vaue from model event
            _undoOriginalChange = polyLine.MakeUndoableEdit("Coordinates", polyLine.Coordinates);

            if (_subscribedPolyline != null)
                _subscribedPolyline.UndoChangeApplied -= PolyLine_UndoChangeApplied;
            polyLine.UndoChangeApplied += PolyLine_UndoChangeApplied;
            _subscribedPolyline = polyLine;
        }

        private void PolyLine_UndoChangeApplied(IUndoableChange change, string propertyName, UndoEditMode mode)
        {
            // Only undo or redo on Coordinates resets the baseline; changes to other properties
            // leave it as it is.
            if(propertyName == "Coordinates")
            {
                _undoOriginalChange = change.GetEdit(mode);
            }
        }

        private void buttonAdd_Click(object sender, RoutedEventArgs e)
        {
            var polyLine = FirstObject as IPolyline;
            if (polyLine == null) return;

            if (m_ItemSource == null) return;

            // New points start at (0, 0, 0) and are appended at the end of the list.
            PolylinePoint pt = new PolylinePoint(0, 0, 0);
            m_ItemSource.Add(pt);

            // After change, make a sector for undo purpose…
            var afterEdit = polyLine.MakeUndoableEdit("Coordinates", polyLine.Coordinates);
            // Commits only when Equals reports that the snapshot values differ; otherwise no event
            // is raised and the baseline stays.
            if (!_undoOriginalChange.PropertyValue.Equals(afterEdit.PropertyValue))
            {
                this.CommitCoordinateChange(polyLine, _undoOriginalChange, afterEdit, "Added coordinate");
                _undoOriginalChange = afterEdit;
            }
        }

        private void CommitCoordinateChange(IPolyline polyline, IUndoableEdit beforeEdit, IUndoableEdit afterEdit, string commitMessage)
        {
            OperationCompleteEvent args = new OperationCompleteEvent("Coordinates", polyline, beforeEdit, afterEdit, commitMessage);
            this.RaiseEvent(new RoutedEventArgs(UserControlPropertiesHolder.OperationCompleteEvent, args));
        }

        private void Grid_OperationComplete(object sender, RoutedEventArgs e)
        {
            // This event triggered when after complete some grid controls. Here we want to add undo/redo support...
            e.Handled = true;

            var polyLine = FirstObject as IPolyline;
            if (polyLine == null) return;

            var args = e.OriginalSource as OperationCompleteEventArgsBound;

            var afterEdit = polyLine.MakeUndoableEdit("Coordinates", polyLine.Coordinates);

            // Unlike the buttons, grid completions commit without comparing snapshots; the message
            // uses the bound property path, or an empty path when the binding chain has none, plus
            // the before and after values from the event.
            var propertyPath = args.Binding?.ParentBinding?.Path?.Path ?? "";

            CommitCoordinateChange(polyLine, _undoOriginalChange, afterEdit, $"Changed coordinate {propertyPath} from {args.Before} to {args.After}");
            _undoOriginalChange = afterEdit;
        }

        private void buttonRemove_Click(object sender, RoutedEventArgs e)
        {
            var polyLine = FirstObject as IPolyline;
            if (polyLine == null) return;

            // Selected items are copied first because removing points from the bound collection
            // can change dataGrid.SelectedItems while it is being enumerated.
            List<object> items = new List<object>();
            foreach (var selectedItem in dataGrid.SelectedItems)
            {
                items.Add(selectedItem);
            }

            foreach (var item in items)
            {
                m_ItemSource.Remove((PolylinePoint)item);
            }

            // After change, make a sector for undo purpose…
            var afterEdit = polyLine.MakeUndoableEdit("Coordinates", polyLine.Coordinates);
            if (!_undoOriginalChange.PropertyValue.Equals(afterEdit.PropertyValue))
            {
                this.CommitCoordinateChange(polyLine, _undoOriginalChange, afterEdit, "Removed coordinate");
                _undoOriginalChange = afterEdit;
            }
        }
    }
}
