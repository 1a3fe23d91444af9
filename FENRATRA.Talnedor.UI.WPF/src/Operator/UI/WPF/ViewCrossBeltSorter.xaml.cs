/*
 * This is the code-behind for a WPF property panel that edits a cross-belt sorter. It labels its
 * controls from the language service, binds a data grid to the selected sorter's Sections
 * collection, and lets the user add and remove sections or open list editors for exit and
 * allocation points. Every change is bracketed by two snapshots from MakeUndoableEdit, one taken
 * before and one after. The pair is raised as an OperationCompleteEvent routed event.
 * AfterSourceChange must bind the collection before the section buttons act. A grid edit pairs a
 * snapshot taken when the grid gains focus with one taken when the grid reports completion.
 */
namespace FENRATRA.Talnedor.Operator.UI.WPF
{
    using FENRATRA.SAF;
    using FENRATRA.Talnedor.Equipment;
    using FENRATRA.Talnedor.UI.WPF;
    using FENRATRA.Talnedor.UI.WPF.Controls;
    using FENRATRA.Talnedor.UI.WPF.Equipment.CrossBeltSorters;
    using FENRATRA.Talnedor.UI.WPF.Shared;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;

    /// <summary>
    /// Interaction logic for ViewCrossBeltSorter.xaml
    /// </summary>
    public partial class ViewCrossBeltSorter : UserControlBase
    {
        #region Private fields

        /// <summary>
        /// This holds the same collection object as the sorter's Sections property, so Add and
        /// Remove here change the sorter directly. It stays null until AfterSourceChange finds a
        /// sorter.
        /// </summary>
        private ObservableCollection<ISorterSection> m_ItemSource;
        /// <summary>
        /// This holds the "before" snapshot for in-grid edits. DataGrid_GotFocus captures it and
        /// Grid_OperationComplete consumes it, so it stays null until the grid has had focus once.
        /// </summary>
        private IUndoableEdit m_undoableEditBefore = null;

        #endregion

        /// <summary>
        /// constructor
        /// </summary>
        public ViewCrossBeltSorter(ISym3BaseEditor editor)
        {
            // InitializeComponent must run first, because UpdateUIText writes to the named
            // controls it creates.
            this.InitializeComponent();
            UpdateUIText();

            // The view model is built on the same editor. The list-editor buttons later read its
            // Editor and SelectedEntities.
            this.DataContext = new ViewModelCrossBeltSorter(editor);
        }

        /// <summary>
        /// This sets every visible label, header and tooltip from the language service's string
        /// keys.
        /// </summary>
        private void UpdateUIText()
        {
            this.expGeneral.Header = LanguageService.Instance["StringGeneral"];
            this.tbTemplate.Text = LanguageService.Instance["StringTemplate"];
            this.tbMenu.Text = LanguageService.Instance["StringMenu"];
            this.expAdvanced.Header = LanguageService.Instance["StringAdvanced"];
            this.expUDP.Header = LanguageService.Instance["StringUserProperties"];
            this.expBinding.Header = LanguageService.Instance["StringBinding"];
            this.expKinematics.Header = LanguageService.Instance["StringKinematics"];
            this.expExitPoints.Header = LanguageService.Instance["StringExitPoints"];
            this.expGeometry.Header = LanguageService.Instance["StringGeometry"];
            this.expVisual.Header = LanguageService.Instance["StringVisual"];
            this.expUDP.Header = LanguageService.Instance["StringUserProperties"];
            this.ButtonEditExitPoints.Content = LanguageService.Instance["StringEditExitPoints"];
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
            // Grid column headers are found by display index. Indexes 0 to 3 are Length, Arc,
            // Direction and Tilt, so they depend on the column order declared in the markup.
            this.dataGrid.ColumnFromDisplayIndex(0).Header = LanguageService.Instance["StringLength"];
            this.dataGrid.ColumnFromDisplayIndex(1).Header = LanguageService.Instance["StringArc"];
            this.dataGrid.ColumnFromDisplayIndex(2).Header = LanguageService.Instance["StringDirection"];
            this.dataGrid.ColumnFromDisplayIndex(3).Header = LanguageService.Instance["StringTilt"];
            this.tbTotalLength.Text = LanguageService.Instance["StringTotalLength"];
            this.tbRunning.Text = LanguageService.Instance["StringRunning"];
            this.tbBeltSpeed.Text = LanguageService.Instance["StringBeltSpeed"];
            this.tbTrackingMode.Text = LanguageService.Instance["StringTrackingMode"];
            this.tbReferenceIsland.Text = LanguageService.Instance["StringReferenceIsland"];
            this.tbReferenceOffset.Text = LanguageService.Instance["StringReferenceOffset"];
            this.tbLoadPresent.Text = LanguageService.Instance["StringLoadPresent"];
            this.tbExitWindow.Text = LanguageService.Instance["StringExitWindow"];
            this.tbBase.Text = LanguageService.Instance["StringBase"];
            this.tbBelts.Text = LanguageService.Instance["StringBelts"];
            this.tbIslands.Text = LanguageService.Instance["StringIslands"];
            this.cbBeltnumberlabelstartfrom0.Content = LanguageService.Instance["StringBeltnumberlabelstartfrom0"];
        }

        /// <summary>
        /// The base handling and the binding part are refreshed first. The sections grid is bound
        /// only when the first selected object is a cross-belt sorter; otherwise the method returns
        /// without touching the grid.
        /// </summary>
        protected override void AfterSourceChange()
        {
            base.AfterSourceChange();
            partBinding.ForceAfterSourceChange();

            ICrossBeltSorter crossBeltSorter = this.FirstObject as ICrossBeltSorter;
            if (crossBeltSorter == null)
            {
                return;
            }
            m_ItemSource = crossBeltSorter.Sections;
            dataGrid.ItemsSource = m_ItemSource;
        }

        private void buttonAddSection_Click(object sender, RoutedEventArgs e)
        {
            ICrossBeltSorter crossBeltSorter = this.FirstObject as ICrossBeltSorter;
            if (crossBeltSorter == null)
            {
                return;
            }
            // There is no bound sections collection yet, so there is nothing to append to.
            if (m_ItemSource == null)
            {
                return;
            }

            // The new section gets a length of 10.0 passed through ConvertToCurrentUnit, and zeros
            // for its remaining arguments.
            Section section = new Section(Sym3DistanceUnit.ConvertToCurrentUnit(10.0),
                                                  0.0,
                                                  0.0,
                                                  0.0,
                                                  0.0);
            // A new section continues from where the last one ends. For example, if the last
            // section has direction 90 and arc 45, the new section gets direction 135. The first
            // section of an empty list keeps direction 0.
            if (m_ItemSource.Count > 0)
            {
                // set direction
                section.Direction = m_ItemSource[m_ItemSource.Count - 1].Direction + m_ItemSource[m_ItemSource.Count - 1].Arc;
            }

            // This snapshot is taken before Add, so it records the list without the new section.
            // The event's After slot starts as null and is filled in once the section is added.
            IUndoableEdit undoableEditBefore = crossBeltSorter.MakeUndoableEdit("Sections", m_ItemSource);
            OperationCompleteEvent e2 = new OperationCompleteEvent("Sections", crossBeltSorter, undoableEditBefore, null, null);

            m_ItemSource.Add(section);

            // The second snapshot includes the new section. Raising the event with both snapshots
            // lets the addition be undone as a single step.
            e2.After = crossBeltSorter.MakeUndoableEdit("Sections", m_ItemSource);
            RaiseEvent(new RoutedEventArgs(UserControlPropertiesHolder.OperationCompleteEvent, e2));
        }

        /// <summary>
        /// This handles an edit completed inside the grid. It marks the grid's own event as handled
        /// and raises a replacement that covers the whole Sections list. Its "before" state is
        /// whatever DataGrid_GotFocus captured.
        /// </summary>
        private void Grid_OperationComplete(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            ICrossBeltSorter crossBeltSorter = this.FirstObject as ICrossBeltSorter;
            if (crossBeltSorter != null)
            {
                var undoableEditAfter = crossBeltSorter.MakeUndoableEdit("Sections", m_ItemSource);
                OperationCompleteEvent e2 = new OperationCompleteEvent("Sections", crossBeltSorter, m_undoableEditBefore, undoableEditAfter, null);
                RaiseEvent(new RoutedEventArgs(UserControlPropertiesHolder.OperationCompleteEvent, e2));
            }
        }

        /// <summary>
        /// This captures the Sections state whenever the grid gains focus, so a later in-cell edit
        /// has something to undo back to. The null-conditional cast leaves the field null if the
        /// first object is not a CrossBeltSorter.
        /// </summary>
        private void DataGrid_GotFocus(object sender, RoutedEventArgs e)
        {
            m_undoableEditBefore = (this.FirstObject as CrossBeltSorter)?.MakeUndoableEdit("Sections", m_ItemSource);
        }

        private void buttonRemoveSection_Click(object sender, RoutedEventArgs e)
        {
            ICrossBeltSorter crossBeltSorter = this.FirstObject as ICrossBeltSorter;
            if (crossBeltSorter == null)
            {
                return;
            }

            // The selected items are copied first, because removing sections from the bound
            // collection changes the grid's SelectedItems while they are being enumerated.
            List<object> sectionsToRemove = new List<object>();
            foreach (var grid in this.dataGrid.SelectedItems)
            {
                sectionsToRemove.Add(grid);
            }

            IUndoableEdit undoableEditBefore = crossBeltSorter.MakeUndoableEdit("Sections", m_ItemSource);

            foreach (Section section in sectionsToRemove)
            {
                // At least one section always remains. For example, with three sections all
                // selected, the first two in selection order are removed and the third is kept.
                // The event is still raised when nothing was removed.
                if (m_ItemSource.Count > 1)
                {
                    // remove section
                    m_ItemSource.Remove(section);
                }
            }
            var undoableEditAfter = crossBeltSorter.MakeUndoableEdit("Sections", m_ItemSource);
            OperationCompleteEvent e2 = new OperationCompleteEvent("Sections", crossBeltSorter, undoableEditBefore, undoableEditAfter, null);
            RaiseEvent(new RoutedEventArgs(UserControlPropertiesHolder.OperationCompleteEvent, e2));
        }

        /// <summary>
        /// This opens the editor's list editor for the sorter's allocation points. It uses only the
        /// first selected entity.
        /// </summary>
        private void ButtonAllocationPoints_Click(object sender, RoutedEventArgs e)
        {
            ViewModelCrossBeltSorter viewModel = this.DataContext as ViewModelCrossBeltSorter;
            if (viewModel == null)
            {
                return;
            }
            ICrossBeltSorter splitter = viewModel.SelectedEntities[0] as ICrossBeltSorter;
            if (splitter == null)
            {
                return;
            }

            if (viewModel.Editor == null)
            {
                return;
            }

            List<AllocationPoint> copyAllocationPoints = new List<AllocationPoint>();
            foreach (var allocationPoint in splitter.AllocationPoints)
            {
                copyAllocationPoints.Add(allocationPoint as AllocationPoint);
            }

            // Snapshots are taken before and after the list editor call. The call is treated as
            // blocking until the user closes the editor.
            IUndoableEdit undoable1 = splitter.MakeUndoableEdit("AllocationPoints", splitter.AllocationPoints);
            ExecuteActionResult result = viewModel.Editor.ActionOpenListEditor(splitter, splitter.AllocationPoints, "AllocationPoints", typeof(AllocationPoint));
            IUndoableEdit undoable2 = splitter.MakeUndoableEdit("AllocationPoints", splitter.AllocationPoints);

            // An undo step is raised only when the editor reports OK and the two snapshot values
            // differ by Equals. A cancel, or an OK with no change, adds nothing.
            if (result == ExecuteActionResult.OK && !undoable1.PropertyValue.Equals(undoable2.PropertyValue))
            {
                OperationCompleteEvent e2 = new OperationCompleteEvent("AllocationPoints", splitter, undoable1, undoable2, null);
                RaiseEvent(new RoutedEventArgs(UserControlPropertiesHolder.OperationCompleteEvent, e2));
            }
        }

        /// <summary>
        /// This follows the same flow as the allocation-point button, but for ExitPoints. It takes
        /// snapshots around the list editor and raises an event only on OK with a changed value.
        /// </summary>
        private void ButtonExitPoints_Click(object sender, RoutedEventArgs e)
        {
            ViewModelCrossBeltSorter viewModel = this.DataContext as ViewModelCrossBeltSorter;
            if (viewModel == null)
            {
                return;
            }
            ICrossBeltSorter splitter = viewModel.SelectedEntities[0] as ICrossBeltSorter;
            if (splitter == null)
            {
                return;
            }

            if (viewModel.Editor == null)
            {
                return;
            }

            List<ExitPoint> copyExitPoints = new List<ExitPoint>();
            foreach (var exitPoint in splitter.ExitPoints)
            {
                copyExitPoints.Add(exitPoint as ExitPoint);
            }

            IUndoableEdit undoable1 = splitter.MakeUndoableEdit("ExitPoints", splitter.ExitPoints);
            ExecuteActionResult result = viewModel.Editor.ActionOpenListEditor(splitter, splitter.ExitPoints, "ExitPoints", typeof(ExitPoint));
            IUndoableEdit undoable2 = splitter.MakeUndoableEdit("ExitPoints", splitter.ExitPoints);

            // The "ExitPoints" property name passed here must match the one used for both
            // snapshots, so that undo restores the right property.
            if (result == ExecuteActionResult.OK && !undoable1.PropertyValue.Equals(undoable2.PropertyValue))
            {
                OperationCompleteEvent e2 = new OperationCompleteEvent("ExitPoints", splitter, undoable1, undoable2, null);
                RaiseEvent(new RoutedEventArgs(UserControlPropertiesHolder.OperationCompleteEvent, e2));
            }
        }
    }
}
