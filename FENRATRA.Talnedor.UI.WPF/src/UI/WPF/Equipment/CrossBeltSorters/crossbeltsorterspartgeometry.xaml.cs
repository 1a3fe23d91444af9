/*
 * Edits the section list of a cross-belt sorter in a DataGrid bound to the sorter's Sections
 * collection. Each change, whether from the add or remove buttons or from editing in the grid, is
 * wrapped between two MakeUndoableEdit snapshots of "Sections". The pair is raised as an
 * OperationCompleteEvent routed event. For edits made in the grid, the before snapshot is taken
 * when the grid gets focus and is paired with an after snapshot when the grid reports its own
 * operation complete.
 */
using System.Windows;
using System.Windows.Controls;
using FENRATRA;
using FENRATRA.Talnedor.Equipment;
using FENRATRA.Talnedor.UI.WPF.Controls;
using FENRATRA.Talnedor.UI.WPF.Shared;
using FENRATRA.UI;
using LanguageService = FENRATRA.LanguageService;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.CrossBeltSorters
{
    /// <summary>
    /// Interaction logic for CrossBeltSortersPartGeometry.xaml
    /// </summary>
    public partial class CrossBeltSortersPartGeometry : UserControlBase
    {
        /// <summary>
        /// Holds the current sorter's sections and is null until AfterSourceChange sees an
        /// ICrossBeltSorter. A later source that is not one leaves the earlier value in place.
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<ISorterSection> m_ItemSource;
        /// <summary>
        /// Set in DataGrid_GotFocus and used as the before state by Grid_OperationComplete. It is
        /// null when FirstObject is not a CrossBeltSorter.
        /// </summary>
        private IUndoableEdit m_undoableEditBefore;
        public CrossBeltSortersPartGeometry()
        {
            this.InitializeComponent();
            UpdateUIText();
        }

        private void UpdateUIText()
        {
            this.expIslands.Header = LanguageService.Instance["StringIslands"];
            this.tbHeight.Text = LanguageService.Instance["StringHeight"];
            this.tbWidth.Text = LanguageService.Instance["StringWidth"];
            this.tbLength.Text = LanguageService.Instance["StringLength"];
            this.tbGapSize.Text = LanguageService.Instance["StringGapSize"];
            this.tbNumberofIslands.Text = LanguageService.Instance["StringNumberofIslands"];
            this.expBelts.Header = LanguageService.Instance["StringBelts"];
            this.tbBeltWidth.Text = LanguageService.Instance["StringBeltWidth"];
            this.tbNumberofBeltsperIsland.Text = LanguageService.Instance["StringNumberofBeltsperIsland"];
            this.expSections.Header = LanguageService.Instance["StringSections"];
            this.buttonAdd.ToolTip = LanguageService.Instance["StringAddSection"];
            this.buttonRemove.ToolTip = LanguageService.Instance["StringRemoveSection"];
            // Headers are set by display index, so the order length, arc, direction, tilt must
            // match the grid's column order.
            this.dataGrid.ColumnFromDisplayIndex(0).Header = LanguageService.Instance["StringLength"];
            this.dataGrid.ColumnFromDisplayIndex(1).Header = LanguageService.Instance["StringArc"];
            this.dataGrid.ColumnFromDisplayIndex(2).Header = LanguageService.Instance["StringDirection"];
            this.dataGrid.ColumnFromDisplayIndex(3).Header = LanguageService.Instance["StringTilt"];
            this.tbTotalLength.Text = LanguageService.Instance["StringTotalLength"];
        }


        protected override void AfterSourceChange()
        {
            base.AfterSourceChange();

            ICrossBeltSorter cross = this.FirstObject as ICrossBeltSorter;
            if (cross == null)
                return;

            this.m_ItemSource = cross.Sections;
            this.dataGrid.ItemsSource = this.m_ItemSource;
        }

        private void buttonAdd_Click(object sender, RoutedEventArgs e)
        {
            ICrossBeltSorter cross = this.FirstObject as ICrossBeltSorter;
            if (cross == null)
                return;

            if (this.m_ItemSource == null)
                return;

            // Takes the before snapshot ahead of any change so the raised event holds both states
            // for undo.
            IUndoableEdit undoableEditBefore = cross.MakeUndoableEdit("Sections", m_ItemSource);
            OperationCompleteEvent operationCompleteEvent = new OperationCompleteEvent("Sections", cross, undoableEditBefore);

            // A new section gets length 10 in the current distance unit and zero for the other
            // four arguments.
            Section section = new Section(Sym3DistanceUnit.ConvertToCurrentUnit(10), 0, 0, 0, 0);
            // Continues from the last section: if it has direction 90 and arc 45, the new section
            // starts at 135. An empty list keeps direction 0.
            if(m_ItemSource.Count > 0)
                section.Direction = m_ItemSource[m_ItemSource.Count - 1].Direction + m_ItemSource[m_ItemSource.Count - 1].Arc;
            m_ItemSource.Add(section);

            operationCompleteEvent.After = cross.MakeUndoableEdit("Sections", m_ItemSource);
            this.RaiseEvent(new RoutedEventArgs(UserControlPropertiesHolder.OperationCompleteEvent, operationCompleteEvent));
        }

        private void buttonRemove_Click(object sender, RoutedEventArgs e)
        {
            ICrossBeltSorter cross = this.FirstObject as ICrossBeltSorter;
            if (cross == null)
                return;

            IUndoableEdit undoableEditBefore = cross.MakeUndoableEdit("Sections", m_ItemSource);
            OperationCompleteEvent operationCompleteEvent = new OperationCompleteEvent("Sections", cross, undoableEditBefore);



            // The selected items are copied first so that removing from the bound collection does
            // not change the collection being enumerated.
            var items = new System.Collections.Generic.List<object>();
            var enumerator = dataGrid.SelectedItems.GetEnumerator();
            while (enumerator.MoveNext())
            {
                items.Add(enumerator.Current);
            }
            foreach (Section section in items)
            {
                // At least one section always remains. With three sections all selected, the first
                // two are removed and the third is kept.
                if (m_ItemSource.Count > 1)
                    m_ItemSource.Remove(section);
            }

            operationCompleteEvent.After = cross.MakeUndoableEdit("Sections", m_ItemSource);

            this.RaiseEvent(new RoutedEventArgs(UserControlPropertiesHolder.OperationCompleteEvent, operationCompleteEvent));
        }

        private void Grid_OperationComplete(object sender, RoutedEventArgs e)
        {
            // Stops the grid's own event here. It is replaced by one that describes the whole
            // Sections collection, using the snapshot taken on focus.
            e.Handled = true;

            ICrossBeltSorter cross = this.FirstObject as ICrossBeltSorter;
            if (cross == null)
                return;

            IUndoableEdit undoableEditAfter = cross.MakeUndoableEdit("Sections", m_ItemSource);

            OperationCompleteEvent operationCompleteEvent = new OperationCompleteEvent("Sections", cross,
                m_undoableEditBefore, undoableEditAfter);

            RoutedEventArgs newEventArgs = new RoutedEventArgs(UserControlPropertiesHolder.OperationCompleteEvent, operationCompleteEvent);
            this.RaiseEvent(newEventArgs);
        }

        private void DataGrid_GotFocus(object sender, RoutedEventArgs e)
        {
            m_undoableEditBefore = (FirstObject as CrossBeltSorter)?.MakeUndoableEdit("Sections", m_ItemSource);
        }

    }

}
