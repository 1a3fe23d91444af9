/*
 * Edits a conveyor's section list and records each change as a pair of undoable snapshots.
 * AfterSourceChange binds the grid to the Sections collection of the first selected conveyor. The
 * add and remove buttons change that collection in place between two MakeUndoableEdit calls and
 * raise OperationCompleteEvent with both snapshots. For edits made inside the grid, the "before"
 * snapshot is taken in DataGrid_GotFocus and the "after" snapshot in Grid_OperationComplete, so
 * focus must arrive before the grid reports its edit.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using FENRATRA.Talnedor.Equipment;
using FENRATRA.Talnedor.UI.WPF.Controls;

namespace FENRATRA.Talnedor.UI.WPF.Equipment
{
    public partial class PhysicsConveyorPartGeometry : UserControlBase
    {
        /// <summary>
        /// Holds the same collection instance as conveyor.Sections, so adding or removing here
        /// changes the conveyor directly. It stays null until a conveyor is the first object.
        /// </summary>
        private ObservableCollection<ISorterSection> m_ItemSource;
        private const string SectionsName = "Sections";
        /// <summary>
        /// The "before" state for grid edits, captured when the grid gains focus. It is null when
        /// no conveyor is selected at that moment.
        /// </summary>
        private IUndoableEdit m_undoableEditBefore;

        public PhysicsConveyorPartGeometry()
        {
            InitializeComponent();
            UpdateUIText();
        }

        private void UpdateUIText()
        {
            expSize.Header = LanguageService.Instance["StringSize"];
            tbHeight.Text = LanguageService.Instance["StringHeight"];
            tbWidth.Text = LanguageService.Instance["StringWidth"];
            tbLength.Text = LanguageService.Instance["StringLength"];
            tbArc.Text = LanguageService.Instance["StringArc"];
            tbRadius.Text = LanguageService.Instance["StringRadius"];

            expSections.Header = LanguageService.Instance["StringSections"];
            buttonAdd.ToolTip = LanguageService.Instance["StringAddSection"];
            buttonRemove.ToolTip = LanguageService.Instance["StringRemoveSection"];
            // Headers are assigned by display index, so reordering the columns in the XAML changes
            // which column gets which label.
            dataGrid.ColumnFromDisplayIndex(0).Header = LanguageService.Instance["StringLength"];
            dataGrid.ColumnFromDisplayIndex(1).Header = LanguageService.Instance["StringArc"];
            dataGrid.ColumnFromDisplayIndex(2).Header = LanguageService.Instance["StringDirection"];
            dataGrid.ColumnFromDisplayIndex(3).Header = LanguageService.Instance["StringTilt"];

            expLeftSidePanel.Header = LanguageService.Instance["StringLeftSidePanel"];
            expRightSidePanel.Header = LanguageService.Instance["StringRightSidePanel"];
            tbLeftSPHeight.Text = LanguageService.Instance["StringHeight"];
            tbLeftSPWidth.Text = LanguageService.Instance["StringWidth"];
            tbRightSPHeight.Text = LanguageService.Instance["StringHeight"];
            tbRightSPWidth.Text = LanguageService.Instance["StringWidth"];

            expCutoffAngle.Header = LanguageService.Instance["StringCutoffAngle"];
            tbBegin.Text = LanguageService.Instance["StringBegin"];
            tbEnd.Text = LanguageService.Instance["StringEnd"];
        }

        protected override void AfterSourceChange()
        {
            base.AfterSourceChange();
            // When the first object is not a conveyor, the method returns early and leaves the
            // grid bound to whatever it held before.
            if (!(FirstObject is IBaseConveyor conveyor)) return;

            m_ItemSource = conveyor.Sections;
            dataGrid.ItemsSource = m_ItemSource;
        }

        private void buttonAdd_Click(object sender, RoutedEventArgs e)
        {
            if (!(FirstObject is IBaseConveyor conveyor)) return;
            if (m_ItemSource == null) return;

            // The snapshot must be taken before Add. Taken after it, the "before" and "after"
            // states would be the same.
            var before = conveyor.MakeUndoableEdit(SectionsName, m_ItemSource);
            var eventArgs = new OperationCompleteEvent(SectionsName, conveyor, before);
            // The new section continues the heading where the last one ends. For example, a last
            // section with Direction 90 and Arc 45 gives the new section Direction 135. With an
            // empty list, the new section keeps the direction it was constructed with.
            var section = new Section(Sym3DistanceUnit.ConvertToCurrentUnit(10), 0.0, 0, 0, 0);
            if (m_ItemSource.Count > 0)
                section.Direction = m_ItemSource[m_ItemSource.Count - 1].Direction + m_ItemSource[m_ItemSource.Count - 1].Arc;

            m_ItemSource.Add(section);
            eventArgs.After = conveyor.MakeUndoableEdit(SectionsName, m_ItemSource);
            RaiseEvent(new RoutedEventArgs(UserControlPropertiesHolder.OperationCompleteEvent, eventArgs));
        }

        private void buttonRemove_Click(object sender, RoutedEventArgs e)
        {
            if (!(FirstObject is IBaseConveyor conveyor)) return;

            // Selected items are copied first so the removal loop does not enumerate SelectedItems
            // while the removals change it.
            var sections = new System.Collections.Generic.List<object>();
            foreach (var section in dataGrid.SelectedItems)
                sections.Add(section);

            var before = conveyor.MakeUndoableEdit(SectionsName, m_ItemSource);
            var eventArgs = new OperationCompleteEvent(SectionsName, conveyor, before);
            // The count check always keeps at least one section. If all 3 of 3 sections are
            // selected, two are removed and the last one visited remains.
            foreach (Section section in sections)
            {
                if (m_ItemSource.Count > 1)
                    m_ItemSource.Remove(section);
            }

            eventArgs.After = conveyor.MakeUndoableEdit(SectionsName, m_ItemSource);
            RaiseEvent(new RoutedEventArgs(UserControlPropertiesHolder.OperationCompleteEvent, eventArgs));
        }

        private void Grid_OperationComplete(object sender, RoutedEventArgs e)
        {
            // The grid's own event is stopped here and replaced by a new one that carries the
            // conveyor and the focus-time snapshot.
            e.Handled = true;

            if (FirstObject is IBaseConveyor conveyor)
            {
                var after = conveyor.MakeUndoableEdit(SectionsName, m_ItemSource);
                var eventArgs = new OperationCompleteEvent(SectionsName, conveyor, m_undoableEditBefore, after);
                RaiseEvent(new RoutedEventArgs(UserControlPropertiesHolder.OperationCompleteEvent, eventArgs));
            }
        }

        /// <summary>
        /// The snapshot is taken on focus so that a later Grid_OperationComplete can report the
        /// state before the edit.
        /// </summary>
        private void DataGrid_GotFocus(object sender, RoutedEventArgs e)
        {
            m_undoableEditBefore = (FirstObject as IBaseConveyor)?.MakeUndoableEdit(SectionsName, m_ItemSource);
        }
    }
}
