/*
 * Backs a WPF property panel for a tilt-tray sorter. It localizes its labels, wraps the editor in
 * a view model, and points the sections grid at the sorter's Sections collection whenever the
 * source object changes. The add and remove buttons and grid edits change that collection in
 * place. Each then raises OperationCompleteEvent with "Sections" snapshots taken before and after
 * the change. Grid edits get their before snapshot when the grid gains focus and their after
 * snapshot when the grid reports completion.
 */
using FENRATRA.SAF;
using FENRATRA.Talnedor.Equipment;
using FENRATRA.Talnedor.UI.WPF;
using FENRATRA.Talnedor.UI.WPF.Controls;
using FENRATRA.Talnedor.UI.WPF.Equipment.TiltTraySorters;
using FENRATRA.Talnedor.UI.WPF.Shared;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;

namespace FENRATRA.Talnedor.Operator.UI.WPF
{
    public partial class ViewTiltTraySorter : UserControlBase
    {
        /// <summary>
        /// Holds the collection returned by Sections and is also the grid's ItemsSource, so adds
        /// and removes here show in the grid; it is null until AfterSourceChange finds a sorter.
        /// </summary>
        ObservableCollection<ISorterSection> m_ItemSource;
        /// <summary>
        /// Before snapshot for grid edits, set in DataGrid_GotFocus and used in
        /// Grid_OperationComplete; it stays null if the grid has not had focus.
        /// </summary>
        IUndoableEdit m_undoableEditBefore;

        public ViewTiltTraySorter(FENRATRA.Talnedor.ISym3BaseEditor editor)
        {
            InitializeComponent();
            // Runs after InitializeComponent because the named elements it sets exist only once
            // the markup is loaded.
            UpdateUIText();

            DataContext = new ViewModelTiltTraySorter(editor);
        }

        private void UpdateUIText()
        {
            expGeneral.Header = LanguageService.Instance["StringGeneral"];
            tbTemplate.Text = LanguageService.Instance["StringTemplate"];
            tbMenu.Text = LanguageService.Instance["StringMenu"];
            expAdvanced.Header = LanguageService.Instance["StringAdvanced"];
            expUDP.Header = LanguageService.Instance["StringUserProperties"];
            expBinding.Header = LanguageService.Instance["StringBinding"];
            expKinematics.Header = LanguageService.Instance["StringKinematics"];
            expExitPoints.Header = LanguageService.Instance["StringExitPoints"];
            expGeometry.Header = LanguageService.Instance["StringGeometry"];
            expVisual.Header = LanguageService.Instance["StringVisual"];
            ButtonEditExitPoints.Content = LanguageService.Instance["StringEditExitPoints"];
            expTrays.Header = LanguageService.Instance["StringTrays"];
            tbHeight.Text = LanguageService.Instance["StringHeight"];
            tbWidth.Text = LanguageService.Instance["StringWidth"];
            tbLength.Text = LanguageService.Instance["StringLength"];
            tbGapSize.Text = LanguageService.Instance["StringGapSize"];
            tbNumberofTrays.Text = LanguageService.Instance["StringNumberofTrays"];
            expSections.Header = LanguageService.Instance["StringSections"];
            buttonAdd.ToolTip = LanguageService.Instance["StringAddSection"];
            buttonRemove.ToolTip = LanguageService.Instance["StringRemoveSection"];
            // Headers are set by display position 0 to 3, so the grid's column order in the markup
            // must stay Length, Arc, Direction, Tilt.
            dataGrid.ColumnFromDisplayIndex(0).Header = LanguageService.Instance["StringLength"];
            dataGrid.ColumnFromDisplayIndex(1).Header = LanguageService.Instance["StringArc"];
            dataGrid.ColumnFromDisplayIndex(2).Header = LanguageService.Instance["StringDirection"];
            dataGrid.ColumnFromDisplayIndex(3).Header = LanguageService.Instance["StringTilt"];
            tbTotalLength.Text = LanguageService.Instance["StringTotalLength"];
            tbRunning.Text = LanguageService.Instance["StringRunning"];
            tbSpeed.Text = LanguageService.Instance["StringSpeed"];
            tbTiltSpeed.Text = LanguageService.Instance["StringTiltSpeed"];
            tbTrackingMode.Text = LanguageService.Instance["StringTrackingMode"];
            tbReferenceTray.Text = LanguageService.Instance["StringReferenceTray"];
            tbReferenceOffset.Text = LanguageService.Instance["StringReferenceOffset"];
            tbLoadPresent.Text = LanguageService.Instance["StringLoadPresent"];
            tbTiltWindow.Text = LanguageService.Instance["StringTiltWindow"];
            tbBase.Text = LanguageService.Instance["StringBase"];
            tbTrays.Text = LanguageService.Instance["StringTrays"];
            cbTraynumberlabelstartfrom0.Content = LanguageService.Instance["StringTraynumberlabelstartfrom0"];
        }

        protected override void AfterSourceChange()
        {
            base.AfterSourceChange();

            // Refreshed before the sorter check, so the binding part updates even when the source
            // is not a tilt-tray sorter.
            partBinding.ForceAfterSourceChange();

            var tilttraysorter = FirstObject as ITiltTraySorter;
            // With a non-sorter source, m_ItemSource and the grid keep whatever they held before.
            if (tilttraysorter is null)
                return;

            m_ItemSource = tilttraysorter.Sections;

            dataGrid.ItemsSource = m_ItemSource;
        }

        private void buttonAddSection_Click(object sender, RoutedEventArgs e)
        {
            var tilttraysorter = FirstObject as ITiltTraySorter;
            if (tilttraysorter is null)
                return;

            // Adding needs the grid's collection, which exists only after AfterSourceChange has
            // seen a sorter.
            if (m_ItemSource is null)
                return;

            // The first argument is 10 passed through ConvertToCurrentUnit, and the other four
            // arguments are zero.
            var section = new Section(Sym3DistanceUnit.ConvertToCurrentUnit(10), 0, 0, 0, 0);
            if (m_ItemSource.Count > 0)
            {
                // The new section continues where the last one ends. For example, if the last
                // Direction is 90 and its Arc is 45, the new Direction is 135. With an empty list,
                // the direction stays as constructed.
                section.Direction = m_ItemSource[m_ItemSource.Count - 1].Direction + m_ItemSource[m_ItemSource.Count - 1].Arc;
            }

            // The before snapshot must be taken ahead of Add, and After is filled in only once the
            // section is in the collection.
            var undoableEditBefore = tilttraysorter.MakeUndoableEdit("Sections", m_ItemSource);
            var OperationComplete = new OperationCompleteEvent("Sections", tilttraysorter, undoableEditBefore, null, null);
            m_ItemSource.Add(section);
            OperationComplete.After = tilttraysorter.MakeUndoableEdit("Sections", m_ItemSource);
            this.RaiseEvent(new RoutedEventArgs(UserControlPropertiesHolder.OperationCompleteEvent, OperationComplete));
        }

        private void Grid_OperationComplete(object sender, RoutedEventArgs e)
        {
            // Stops the grid's own event here; this control raises its own event carrying
            // Sections-level snapshots instead.
            e.Handled = true;
            var tilttraysorter = FirstObject as ITiltTraySorter;
            if (tilttraysorter is not null)
            {
                var undoableEdit = tilttraysorter.MakeUndoableEdit("Sections", m_ItemSource);
                var operationComplete = new OperationCompleteEvent("Sections", tilttraysorter, m_undoableEditBefore, undoableEdit, null);
                this.RaiseEvent(new RoutedEventArgs(UserControlPropertiesHolder.OperationCompleteEvent, operationComplete));
            }
        }

        private void DataGrid_GotFocus(object sender, RoutedEventArgs e)
        {
            // The snapshot is taken only when FirstObject is a TiltTraySorter; otherwise the field
            // becomes null.
            m_undoableEditBefore = (FirstObject as TiltTraySorter)?.MakeUndoableEdit("Sections", m_ItemSource);
        }

        private void buttonRemoveSection_Click(object sender, RoutedEventArgs e)
        {
            var tilttraysorter = FirstObject as ITiltTraySorter;
            if (tilttraysorter is null)
                return;

            // Selected items are copied first, because removing rows while enumerating
            // SelectedItems would change that selection mid-loop.
            var l = new List<object>();

            foreach (var selectedItem in dataGrid.SelectedItems)
            {
                l.Add(selectedItem);
            }

            var undoableEditBefore = tilttraysorter.MakeUndoableEdit("Sections", m_ItemSource);

            foreach (Section m in l)
            {
                // At least one section always remains. If all three of three sections are
                // selected, the first two are removed and the last is skipped once Count reaches
                // 1.
                if (m_ItemSource.Count > 1)
                {
                    m_ItemSource.Remove(m);
                }
            }

            var undoableEdit = tilttraysorter.MakeUndoableEdit("Sections", m_ItemSource);
            var OperationComplete = new OperationCompleteEvent("Sections", tilttraysorter, undoableEditBefore, undoableEdit, null);

            this.RaiseEvent(new RoutedEventArgs(UserControlPropertiesHolder.OperationCompleteEvent, OperationComplete));
        }

        private void ButtonAllocationPoints_Click(object sender, RoutedEventArgs e)
        {
            if (DataContext is not ViewModelTiltTraySorter vm)
                return;

            // Reads the first selected entity from the view model rather than FirstObject.
            if (vm.SelectedEntities[0] is not ITiltTraySorter tray)
                return;

            if (vm.Editor == null)
                return;

            var l = new List<AllocationPoint>();
            // Entries that are not AllocationPoint instances are added as null by the as cast.
            foreach (var item in tray.AllocationPoints)
                l.Add(item as AllocationPoint);

            // No OperationCompleteEvent is raised for allocation points, unlike exit points.
            vm.Editor.ActionOpenListEditor(tray, l, "AllocationPoints", typeof(AllocationPoint));
        }

        private void ButtonExitPoints_Click(object sender, RoutedEventArgs e)
        {
            if (DataContext is not ViewModelTiltTraySorter vm)
                return;

            if (vm.SelectedEntities[0] is not ITiltTraySorter tray)
                return;

            if (vm.Editor == null)
                return;

            var undoableEditBefore = tray.MakeUndoableEdit("ExitPoints", tray.ExitPoints);
            // The list editor receives tray.ExitPoints itself, so the after snapshot is taken only
            // once the editor returns.
            ExecuteActionResult result = vm.Editor.ActionOpenListEditor(tray, tray.ExitPoints, "ExitPoints", typeof(ExitPoint));
            var undoableEdit = tray.MakeUndoableEdit("ExitPoints", tray.ExitPoints);

            // The event is raised only when the editor returns Ok and the snapshot values differ
            // by Equals; a cancel, or Ok with no change, raises nothing.
            if (result == ExecuteActionResult.Ok && !undoableEditBefore.PropertyValue.Equals(undoableEdit.PropertyValue))
            {
                var OperationComplete = new OperationCompleteEvent("ExitPoints", tray, undoableEditBefore, undoableEdit, null);

                this.RaiseEvent(new RoutedEventArgs(UserControlPropertiesHolder.OperationCompleteEvent, OperationComplete));
            }
        }
    }
}
