using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using FENRATRA.Talnedor.UI.WPF.Controls;

namespace FENRATRA.Talnedor.UI.WPF
{
    /// <summary>
    /// Base of the manager views (colours, texts, languages, tags, data sources, macros, user
    /// properties, messages): lists the objects of one project collection (Manager) in the view's
    /// ItemsControl, filtered by the view's "tbSearch" box and sorted by the comparer the view
    /// makes for a column; a selection is shown in the property editor, and DeleteSelection
    /// deletes it.
    /// </summary>
    public class UserControlBaseManager : UserControlBase
    {
        /// <summary>The project attached.</summary>
        protected ISym3Project sym3Project;

        /// <summary>Cleared by views while a cell is being edited, so copy and paste stay with the cell.</summary>
        protected bool enableEditorCopyPaste = true;

        /// <summary>True while a bulk change (DeleteSelection) is under way: views skip their updates.</summary>
        protected bool freeze;

        private ItemsControl hookedItemsControl;
        private SearchTextBox hookedSearchBox;

        public UserControlBaseManager()
        {
        }

        /// <summary>The collection listed; null while no project is attached.</summary>
        public virtual IBaseManagerCollection Manager
        {
            get { return null; }
        }

        /// <summary>The list or grid showing the objects.</summary>
        protected virtual ItemsControl ItemsControl
        {
            get { return null; }
        }

        /// <summary>The property the listed objects are grouped by; null for no grouping.</summary>
        public virtual string GroupPropertyName
        {
            get { return null; }
        }

        /// <summary>The view over the Manager's objects that the ItemsControl shows.</summary>
        protected ListCollectionView CollectionView { get; private set; }

        /// <summary>The text of the search box, lower or upper case as typed.</summary>
        protected string FilterText { get; private set; } = string.Empty;

        /// <summary>The objects selected in the ItemsControl.</summary>
        protected virtual IList SelectedItems
        {
            get
            {
                if (ItemsControl is MultiSelector multi) return multi.SelectedItems;
                if (ItemsControl is ListBox list) return list.SelectedItems;
                if (ItemsControl is Selector single && single.SelectedItem != null) return new List<object> { single.SelectedItem };
                return new List<object>();
            }
        }

        public override bool AttachProject(IBaseProject project)
        {
            sym3Project = project as ISym3Project;
            if (sym3Project == null)
            {
                return false;
            }
            base.AttachProject(project);
            HookControls();
            UpdateUI();
            return true;
        }

        public override bool DetachProject()
        {
            if (ItemsControl != null)
            {
                ItemsControl.ItemsSource = null;
            }
            CollectionView = null;
            base.DetachProject();
            sym3Project = null;
            return true;
        }

        /// <summary>Lists the Manager's objects again, filtered, grouped and unsorted.</summary>
        protected virtual void UpdateUI()
        {
            var items = ItemsControl;
            if (items == null) return;
            var manager = Manager;
            if (manager == null)
            {
                items.ItemsSource = null;
                CollectionView = null;
                return;
            }
            items.ItemsSource = manager.Objects;
            CollectionView = (ListCollectionView)CollectionViewSource.GetDefaultView(manager.Objects);
            CollectionView.Filter = Filtering;
            CollectionView.GroupDescriptions.Clear();
            if (!string.IsNullOrEmpty(GroupPropertyName))
            {
                CollectionView.GroupDescriptions.Add(new PropertyGroupDescription(GroupPropertyName));
            }
        }

        /// <summary>True for the objects the search text lets through: by default, those whose name holds it.</summary>
        protected virtual bool Filtering(object obj)
        {
            if (string.IsNullOrEmpty(FilterText)) return true;
            var name = (obj as IBaseObject)?.Name;
            return name != null && name.IndexOf(FilterText, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        /// <summary>The comparer a click on the column's header sorts by; null leaves the grid's own sort.</summary>
        protected virtual IComparer CreateComparer(DataGridColumn column)
        {
            return null;
        }

        /// <summary>Copies the selection for the clipboard; false when the view copies nothing.</summary>
        public virtual bool HandleCopyKeyDown()
        {
            return false;
        }

        /// <summary>Shows the selected objects in the property editor.</summary>
        protected virtual void ItemsSource_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.OriginalSource != ItemsControl) return;
            SelectEntity(SelectedItems);
        }

        /// <summary>Hands the objects to the editor's property panel.</summary>
        protected void SelectEntity(IEnumerable objects)
        {
            if (Editor == null || objects == null) return;
            var list = objects.OfType<IBaseObject>().ToList();
            if (list.Count == 0) return;
            Editor.ActionEditProperties(ref list, false);
        }

        /// <summary>Deletes the selected objects from the Manager, through the editor when there is one.</summary>
        public void DeleteSelection()
        {
            var manager = Manager;
            if (manager == null) return;
            var selected = SelectedItems.OfType<IBaseObject>().ToList();
            if (selected.Count == 0) return;
            freeze = true;
            try
            {
                if (Editor != null)
                {
                    Editor.ActionDelete(selected, manager);
                }
                else
                {
                    manager.RemoveMultiple(selected);
                }
            }
            finally
            {
                freeze = false;
            }
        }

        private void HookControls()
        {
            if (ItemsControl != hookedItemsControl)
            {
                if (hookedItemsControl is Selector oldSelector) oldSelector.SelectionChanged -= Selector_SelectionChanged;
                if (hookedItemsControl is DataGrid oldGrid) oldGrid.Sorting -= DataGrid_Sorting;
                hookedItemsControl = ItemsControl;
                if (hookedItemsControl is Selector selector) selector.SelectionChanged += Selector_SelectionChanged;
                if (hookedItemsControl is DataGrid grid) grid.Sorting += DataGrid_Sorting;
            }
            if (hookedSearchBox == null && FindName("tbSearch") is SearchTextBox search)
            {
                hookedSearchBox = search;
                DependencyPropertyDescriptor.FromProperty(SearchTextBox.SearchTextProperty, typeof(SearchTextBox))
                    .AddValueChanged(search, SearchBox_SearchTextChanged);
            }
        }

        private void Selector_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ItemsSource_SelectionChanged(sender, e);
        }

        private void DataGrid_Sorting(object sender, DataGridSortingEventArgs e)
        {
            var comparer = CreateComparer(e.Column);
            if (comparer == null || CollectionView == null) return;
            e.Handled = true;
            CollectionView.CustomSort = comparer;
        }

        private void SearchBox_SearchTextChanged(object sender, EventArgs e)
        {
            FilterText = hookedSearchBox.SearchText ?? string.Empty;
            CollectionView?.Refresh();
        }
    }
}
