/*
 * Edits a path's sections and their points in a data grid, and reports each change as an undoable
 * operation. When the source becomes a path, the grid is bound to its Sections collection, the
 * control subscribes to the path's PropertyChanged, and the sections are snapshotted as an
 * undoable edit. Buttons add or remove sections and add or remove points in a section's row. On
 * each path property change a new snapshot is compared with the stored one, and a difference
 * raises an OperationComplete routed event carrying both. Expand and collapse buttons walk the
 * grid's visual tree to set the Expanders found there.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

using FENRATRA.Talnedor.Equipment;
using FENRATRA.Talnedor.UI.WPF.Controls;
using System.Windows.Media;

namespace FENRATRA.Talnedor.UI.WPF.Equipment.Path
{
    public partial class PathPartSections : UserControlBase
    {
        #region Fields

        /// <summary>
        /// The path's Sections collection shown in the grid; it stays null until a path source
        /// arrives, so the add handler and GetSelectedPathSections depend on AfterSourceChange
        /// having run with a path.
        /// </summary>
        private ObservableCollection<IPathSection> _itemSource;
        /// <summary>
        /// Baseline snapshot that later snapshots are compared against; it is replaced only after a
        /// change has been raised.
        /// </summary>
        private IUndoableEdit _undoBefore;

        #endregion

        #region Lifecyle

        public PathPartSections()
        {
            InitializeComponent();
        }

        #endregion

        #region Overrides

        protected override void AfterSourceChange()
        {
            base.AfterSourceChange();

            // Ensure we have a path.
            var path = FirstObject as IPath;
            // A source that is not a path leaves the grid binding and both fields as they were.
            if (path == null) return;

            _itemSource = path.Sections;
            path.PropertyChanged += PathPropertyChanged;
            
            dataGrid.ItemsSource = _itemSource;
            // Taking the snapshot after binding gives the first property change a baseline to
            // compare against.
            _undoBefore = path.MakeUndoableEdit("Sections", _itemSource);
        }

        #endregion

        #region Event Handlers

        private void PathPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Ensure we have a path.
            var path = FirstObject as IPath;
            if (path == null) return;

            var undoAfter = path.MakeUndoableEdit("Sections", _itemSource);

            // Only a differing PropertyValue raises an event, so property changes that leave the
            // sections equal are ignored.
            if (!undoAfter.PropertyValue.Equals(_undoBefore.PropertyValue))
            {
                // The before and after snapshots let the receiver of the event undo or redo this
                // change.
                var opComplete = new OperationCompleteEvent("Sections", path, _undoBefore, undoAfter, "Sections changed");
                RaiseEvent(new RoutedEventArgs(UserControlPropertiesHolder.OperationCompleteEvent, opComplete));
                // Advancing the baseline makes the next raised change start from this state
                // instead of the original one.
                _undoBefore = undoAfter;
            }
        }

        private void buttonAdd_Click(object sender, RoutedEventArgs e)
        {
            // Ensure we have a path.
            var path = FirstObject as IPath;
            if (path == null) return;

            // Add section.
            var match = new PathSection();
            _itemSource.Add(match);
            _itemSource = path.Sections;
        }

        /// <summary>
        /// Handles the Click event of the buttonRemove control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void buttonRemove_Click(object sender, RoutedEventArgs e)
        {
            // The selection is copied into a list first, so removing sections from the bound
            // collection does not disturb the enumeration of the grid's selection.
            var eventsToDelete = GetSelectedPathSections();
            foreach (var pathSection in eventsToDelete)
            {
                if (_itemSource != null && pathSection != null) _itemSource.Remove(pathSection);
            }
        }

        /// <summary>
        /// Handles the Click event of the buttonAddPoint control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void buttonAddPoint_Click(object sender, RoutedEventArgs e)
        {
            // Walks up from the clicked button to its enclosing row, whose Item is the section
            // that row displays.
            var row = GetParent<DataGridRow>((Button)sender);
            var pathSection = (PathSection)row.Item;

            pathSection.Points.Add(new PathPoint());
        }

        /// <summary>
        /// Handles the Click event of the buttonRemovePoint control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.</param>
        private void buttonRemovePoint_Click(object sender, RoutedEventArgs e)
        {
            var row = GetParent<DataGridRow>((Button)sender);
            // The first DataGrid found depth-first inside the row is taken as the grid that lists
            // this section's points.
            var dataGrid = GetChildOfType<DataGrid>(row);

            // Selected items are copied before any removal, because removing points changes
            // SelectedItems while it is being enumerated; items that are not PathPoint become null
            // and are skipped below.
            var selectedPoints = new List<PathPoint>();
            foreach (var selected in dataGrid.SelectedItems)
            {
                selectedPoints.Add(selected as PathPoint);
            }

            foreach (var selected in selectedPoints)
            {
                if (selected == null)
                {
                    continue;
                }

                ((PathSection)row.Item).Points.Remove(selected);
            }
        }

        #endregion

        #region Methods

        private List<PathSection> GetSelectedPathSections()
        {
            var pathSections = new List<PathSection>();
            // Without a path source the list comes back empty, so nothing is removed.
            if (!(FirstObject is IPath)) return pathSections;

            if (_itemSource.Count > 0)
            {
                var selectedItems = new List<object>();
                foreach (var item in dataGrid.SelectedItems)
                {
                    selectedItems.Add(item);
                }

                foreach (var eventObj in selectedItems)
                {
                    if (eventObj is PathSection)
                    {
                        pathSections.Add((PathSection)eventObj);
                    }
                }
            }
            return pathSections;
        }

        /// <summary>
        /// Climbs one visual parent per call; if the root is passed without a match, the parent
        /// becomes null and null is returned.
        /// </summary>
        private T GetParent<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj == null || depObj is T)
            {
                return depObj as T;
            }

            return GetParent<T>(VisualTreeHelper.GetParent(depObj));
        }

        private T GetChildOfType<T>(DependencyObject depObj) where T : DependencyObject
        {
            // Depth-first search in child order; the first match wins, even if a closer match sits
            // in a later sibling's subtree.
            if (depObj == null) return null;

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
            {
                var child = VisualTreeHelper.GetChild(depObj, i);

                var result = (child as T) ?? GetChildOfType<T>(child);
                if (result != null) return result;
            }
            return null;
        }

        /// <summary>
        /// Recursion stops at a match, so a T nested inside another T is not collected; an Expander
        /// inside an Expander yields only the outer one.
        /// </summary>
        private List<T> GetChildrenOfType<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj == null) return null;
            List<T> list = new List<T>();

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
            {
                var child = VisualTreeHelper.GetChild(depObj, i);

                if (child as T != null)
                    list.Add(child as T);
                else
                    list.AddRange(GetChildrenOfType<T>(child));
            }
            return list;
        }

        private void ButtonCollapse_Click(object sender, RoutedEventArgs e)
        {
            ExpandCollapseSections(false);
        }

        private void ButtonExpand_Click(object sender, RoutedEventArgs e)
        {
            ExpandCollapseSections(true);
        }

        /// <summary>
        /// Only the Expanders that GetChildrenOfType returns are changed; ones nested inside them
        /// keep their state.
        /// </summary>
        private void ExpandCollapseSections(bool isExpanded)
        {
            var expanders = GetChildrenOfType<Expander>(dataGrid);
            foreach (var item in expanders)
            {
                item.IsExpanded = isExpanded;
            }
        }
        #endregion
    }
}
