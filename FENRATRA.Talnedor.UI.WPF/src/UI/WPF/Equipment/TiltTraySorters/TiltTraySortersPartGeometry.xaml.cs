/*
 * Localizes the geometry panel and binds its data grid to the Sections collection of the first
 * selected tilt tray sorter. Adding a section, removing sections and editing in the grid each
 * become an OperationCompleteEvent that carries before and after snapshots of Sections.
 * AfterSourceChange has to run before the buttons can act, because it fills m_ItemSource, which
 * the add handler checks and both handlers change. In-grid edits take their before snapshot when
 * the grid gets focus and their after snapshot when the grid reports completion.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using FENRATRA.Talnedor.Equipment;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.TiltTraySorters
{
    /// <summary>
    /// Interaction logic for TiltTraySortersPartGeometry.xaml
    /// </summary>
    public partial class TiltTraySortersPartGeometry : UserControlBase
    {
        /// <summary>
        /// This holds the same collection object as the sorter's Sections, so changes made here
        /// change the sorter directly. It stays null until AfterSourceChange finds a sorter.
        /// </summary>
        System.Collections.ObjectModel.ObservableCollection<ISorterSection> m_ItemSource;
        /// <summary>
        /// Written on each grid focus and used as the before state in Grid_OperationComplete. It is
        /// null when FirstObject is not a TiltTraySorter.
        /// </summary>
        private IUndoableEdit m_undoableEditBefore;

        public TiltTraySortersPartGeometry()
        {
            InitializeComponent();

            UpdateUIText();
        }

        private void UpdateUIText()
        {
            expTrays.Header = LanguageService.Instance["StringTrays"];
            tbHeight.Text = LanguageService.Instance["StringHeight"];
            tbWidth.Text = LanguageService.Instance["StringWidth"];
            tbLength.Text = LanguageService.Instance["StringLength"];
            tbGapSize.Text = LanguageService.Instance["StringGapSize"];
            tbNumberofTrays.Text = LanguageService.Instance["StringNumberofTrays"];

            expSections.Header = LanguageService.Instance["StringSections"];
            buttonAdd.ToolTip = LanguageService.Instance["StringAddSection"];
            buttonRemove.ToolTip = LanguageService.Instance["StringRemoveSection"];
            // Headers are assigned by display index, so the columns must stay in the order Length,
            // Arc, Direction, Tilt.
            dataGrid.ColumnFromDisplayIndex(0).Header = LanguageService.Instance["StringLength"];
            dataGrid.ColumnFromDisplayIndex(1).Header = LanguageService.Instance["StringArc"];
            dataGrid.ColumnFromDisplayIndex(2).Header = LanguageService.Instance["StringDirection"];
            dataGrid.ColumnFromDisplayIndex(3).Header = LanguageService.Instance["StringTilt"];
            tbTotalLength.Text = LanguageService.Instance["StringTotalLength"];
        }

        protected override void AfterSourceChange()
        {
            base.AfterSourceChange();

            ITiltTraySorter ch = FirstObject as ITiltTraySorter;
            // If the new source is not a sorter, the grid and m_ItemSource keep the previous
            // sorter's collection.
            if (ch == null) return;

            m_ItemSource = ch.Sections;

            dataGrid.ItemsSource = m_ItemSource;
        }

        private void buttonAdd_Click(object sender, RoutedEventArgs e)
        {
            ITiltTraySorter ch = FirstObject as ITiltTraySorter;
            if (ch == null) return;

            if (m_ItemSource == null) return;

            // The operation is built around the before snapshot now, and its After is filled in
            // once the new section is in the list.
            IUndoableEdit undoableEdit = ch.MakeUndoableEdit("Sections", m_ItemSource);
            Controls.OperationCompleteEvent operation = new Controls.OperationCompleteEvent("Sections", ch, undoableEdit, null);

            // A new section gets 10.0 converted by ConvertToCurrentUnit as its first argument and
            // zero for the remaining four.
            Section section = new Section(Sym3DistanceUnit.ConvertToCurrentUnit(10.0), 0.0, 0.0, 0.0, 0.0);
            // The new section continues from where the last one ends: a last section with
            // Direction 90 and Arc 45 gives Direction 135.
            if (m_ItemSource.Count > 0)
                section.Direction = m_ItemSource[m_ItemSource.Count - 1].Direction + m_ItemSource[m_ItemSource.Count - 1].Arc;
            m_ItemSource.Add(section);

            operation.After = ch.MakeUndoableEdit("Sections", m_ItemSource);

            RaiseEvent(new RoutedEventArgs(UserControlPropertiesHolder.OperationCompleteEvent, operation));
        }

        private void buttonRemove_Click(object sender, RoutedEventArgs e)
        {
            ITiltTraySorter ch = FirstObject as ITiltTraySorter;
            if (ch == null) return;

            // The selection is copied first because SelectedItems changes as rows are removed from
            // the bound collection.
            var selecteditems = new List<object>();
            foreach (object o in dataGrid.SelectedItems)
            {
                selecteditems.Add(o);
            }

            IUndoableEdit undoableEdit = ch.MakeUndoableEdit("Sections", m_ItemSource);
            Controls.OperationCompleteEvent operation = new Controls.OperationCompleteEvent("Sections", ch, undoableEdit, null);

            foreach (Section section in selecteditems)
            {
                // At least one section is always kept. With all three of three sections selected,
                // only two are removed, yet the event is still raised.
                if (m_ItemSource.Count > 1)
                    m_ItemSource.Remove(section);
            }

            operation.After = ch.MakeUndoableEdit("Sections", m_ItemSource);

            RaiseEvent(new RoutedEventArgs(UserControlPropertiesHolder.OperationCompleteEvent, operation));
        }

        private void Grid_OperationComplete(object sender, RoutedEventArgs e)
        {
            e.Handled = true; // Don't bubble up!

            // The grid's own event is stopped above and raised again here, naming the sorter and
            // Sections, with the focus-time snapshot paired against the current list.
            ITiltTraySorter ch = FirstObject as ITiltTraySorter;
            if (ch != null)
            {
                IUndoableEdit undoableEditAfter = ch.MakeUndoableEdit("Sections", m_ItemSource);
                Controls.OperationCompleteEvent operation = new Controls.OperationCompleteEvent("Sections", ch, m_undoableEditBefore, undoableEditAfter);
                RaiseEvent(new RoutedEventArgs(UserControlPropertiesHolder.OperationCompleteEvent, operation));
            }
        }

        private void DataGrid_GotFocus(object sender, RoutedEventArgs e)
        {
            // Each focus replaces the before snapshot, so the next completion covers edits made
            // since the grid last received focus.
            m_undoableEditBefore = (FirstObject as TiltTraySorter)?.MakeUndoableEdit("Sections", m_ItemSource);
        }
    }
}
