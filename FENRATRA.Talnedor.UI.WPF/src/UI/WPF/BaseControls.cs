/*
 * Builds sort comparers for data-grid columns and implements a user control that lists a project's
 * languages in such a grid. Each comparer class flips the sort direction stored on the clicked
 * column and then picks a comparison based on the column's SortMemberPath. The view supplies
 * LanguageComparer through CreateComparer, reads languages from the attached project, and clears
 * enableEditorCopyPaste while a template or text cell is being edited. Its add and delete buttons
 * call into the language collection and the base class's selection handling.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace FENRATRA.Talnedor.UI.WPF
{
    /// <summary>
    /// Column
    /// </summary>
    public class ColorComparer : IComparer
    {
        /// <summary>
        /// Signature of the comparison chosen in the constructor, taking two typed items instead of
        /// objects.
        /// </summary>
        public delegate int ComparerDelegate(IResourceColor arg1, IResourceColor arg2);
        /// <summary>
        /// Every switch branch, including default, assigns this field, so Compare never finds it
        /// null once the object is built.
        /// </summary>
        private ComparerDelegate comparer = null;
        public ColorComparer(DataGridColumn column)
        {
            // Toggles direction: a column with no sort yet (null) or Descending becomes Ascending,
            // and Ascending becomes Descending, so repeated header clicks alternate.
            ListSortDirection sortDirection = (column.SortDirection != ListSortDirection.Ascending ? ListSortDirection.Ascending : ListSortDirection.Descending);
            // Writing the new direction back shows the sort arrow on the header, and lets the next
            // comparer built for this column toggle from it.
            column.SortDirection = sortDirection;
            // The comparison result is multiplied by this sign. For example, a.Id 3 and b.Id 5
            // give -1 ascending and 1 descending.
            int dir = sortDirection == ListSortDirection.Ascending ? 1 : -1;

            // Any path not listed falls to a comparer that returns 0 for every pair, so all items
            // count as equal.
            switch (column.SortMemberPath)
            {
                case "Id": comparer = (IResourceColor a, IResourceColor b) => a.Id.CompareTo(b.Id) * dir; break;
                case "Name": comparer = (IResourceColor a, IResourceColor b) => a.Name.CompareTo(b.Name) * dir; break;
                case "Flash": comparer = (IResourceColor a, IResourceColor b) => a.Flash.CompareTo(b.Flash) * dir; break;
                case "FlashRate": comparer = (IResourceColor a, IResourceColor b) => a.FlashRate.CompareTo(b.FlashRate) * dir; break;
                // Colors are ordered by their string form, not by channel values.
                case "PrimaryColor": comparer = (IResourceColor a, IResourceColor b) => a.PrimaryColor.ToString().CompareTo(b.PrimaryColor.ToString()) * dir; break;
                case "SecondaryColor": comparer = (IResourceColor a, IResourceColor b) => a.SecondaryColor.ToString().CompareTo(b.SecondaryColor.ToString()) * dir; break;
                default: comparer = (IResourceColor a, IResourceColor b) => 0; break;
            }
        }
        /// <summary>
        /// Casts throw InvalidCastException if the grid holds items of another type.
        /// </summary>
        int IComparer.Compare(object X, object Y)
        {
            return comparer.Invoke((IResourceColor)X, (IResourceColor)Y);
        }
    }
    /// <summary>
    /// Same toggle-and-switch pattern as ColorComparer, for languages sorted by Id or Name.
    /// </summary>
    public class LanguageComparer : IComparer
    {
        public delegate int ComparerDelegate(ILanguage arg1, ILanguage arg2);
        private ComparerDelegate comparer = null;
        public LanguageComparer(DataGridColumn column)
        {
            ListSortDirection sortDirection = (column.SortDirection != ListSortDirection.Ascending ? ListSortDirection.Ascending : ListSortDirection.Descending);
            column.SortDirection = sortDirection;
            int dir = sortDirection == ListSortDirection.Ascending ? 1 : -1;

            switch (column.SortMemberPath)
            {
                case "Id": comparer = (ILanguage a, ILanguage b) => a.Id.CompareTo(b.Id) * dir; break;
                case "Name": comparer = (ILanguage a, ILanguage b) => a.Name.CompareTo(b.Name) * dir; break;
                default: comparer = (ILanguage a, ILanguage b) => 0; break;
            }
        }
        int IComparer.Compare(object X, object Y)
        {
            return comparer.Invoke((ILanguage)X, (ILanguage)Y);
        }
    }
    /// <summary>
    /// Same pattern for texts, adding Key and Value columns.
    /// </summary>
    public class TextComparer : IComparer
    {
        public delegate int ComparerDelegate(IResourceText arg1, IResourceText arg2);
        private ComparerDelegate comparer = null;
        public TextComparer(DataGridColumn column)
        {
            ListSortDirection sortDirection = (column.SortDirection != ListSortDirection.Ascending ? ListSortDirection.Ascending : ListSortDirection.Descending);
            column.SortDirection = sortDirection;
            int dir = sortDirection == ListSortDirection.Ascending ? 1 : -1;

            switch (column.SortMemberPath)
            {
                case "Id": comparer = (IResourceText a, IResourceText b) => a.Id.CompareTo(b.Id) * dir; break;
                case "Name": comparer = (IResourceText a, IResourceText b) => a.Name.CompareTo(b.Name) * dir; break;
                case "Key": comparer = (IResourceText a, IResourceText b) => a.Key.CompareTo(b.Key) * dir; break;
                case "Value": comparer = (IResourceText a, IResourceText b) => a.Value.CompareTo(b.Value) * dir; break;
                default: comparer = (IResourceText a, IResourceText b) => 0; break;
            }
        }
        int IComparer.Compare(object X, object Y)
        {
            return comparer.Invoke((IResourceText)X, (IResourceText)Y);
        }
    }

    /// <summary>
    /// Interaction logic for ViewLanguageManager.xaml
    /// </summary>
    public partial class ViewLanguageManager : UserControlBaseManager
    {
        #region Constructor

        /// <summary>
        /// InitializeComponent must run first, because UpdateUIText and the event hooks use named
        /// elements it creates.
        /// </summary>
        public ViewLanguageManager()
        {
            InitializeComponent();
            UpdateUIText();

            dataGrid.BeginningEdit += DataGrid_BeginningEdit;
            dataGrid.CellEditEnding += DataGrid_CellEditEnding;
        }

        /// <summary>
        /// Raised when an edit is committed or cancelled, so the flag cleared at the start of
        /// editing is restored.
        /// </summary>
        private void DataGrid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            enableEditorCopyPaste = true;
        }

        private void DataGrid_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            // Only a DataGridManager sender is checked; other senders leave the flag unchanged.
            if (sender is FENRATRA.Talnedor.UI.WPF.Controls.DataGridManager dataGrid)
            {
                var cell1Column = dataGrid.CurrentCell.Column.GetType();
                // Exact type equality, so columns of subclasses of these two types do not clear
                // the flag.
                if (cell1Column == typeof(DataGridTemplateColumn) || cell1Column == typeof(DataGridTextColumn))
                {
                    enableEditorCopyPaste = false;
                }
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Null while no project is attached; buttonAdd_Click relies on this to do nothing.
        /// </summary>
        public override IBaseManagerCollection Manager
        {
            get
            {
                if (sym3Project == null) return null;
                return sym3Project.Languages;
            }
        }

        /// <summary>
        /// DataGrid
        /// </summary>
        protected override ItemsControl ItemsControl
        {
            get { return dataGrid; }
        }

        #endregion

        #region Sort

        /// <summary>
        /// Create column comparer
        /// </summary>
        /// <param name="column"></param>
        /// <returns></returns>
        protected override IComparer CreateComparer(DataGridColumn column)
        {
            // Called by the base class when a column is sorted; each call toggles that column's
            // direction.
            return new LanguageComparer(column);
        }

        #endregion

        #region Project

        public override bool DetachProject()
        {
            // Clears any search filter text before the base class detaches the project.
            tbSearch.SearchText = "";
            return base.DetachProject();
        }

        public override bool AttachProject(IBaseProject project)
        {
            return base.AttachProject(project);
        }

        private void UpdateUIText()
        {
            buttonAdd.ToolTip = FENRATRA.LanguageService.Instance["StringCreateanewText"];
            buttonDelete.ToolTip = FENRATRA.LanguageService.Instance["StringDeleteselectedtexts"];
            // Adds an ellipsis to the localized search prompt.
            tbSearch.WatermarkText = FENRATRA.LanguageService.Instance["StringSearch"] + "...";
        }

        #endregion

        #region Events

        protected override void ItemsSource_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Delete is enabled only while at least one item is selected, updated before the base
            // handler runs.
            buttonDelete.IsEnabled = (SelectedItems.Count > 0);
            base.ItemsSource_SelectionChanged(sender, e);
        }

        #endregion

        #region Buttons

        private void buttonAdd_Click(object sender, RoutedEventArgs e)
        {
            // Without an attached project there is no collection to add to.
            if (Manager == null) return;
            Manager.New();
        }

        private void buttonDelete_Click(object sender, RoutedEventArgs e)
        {
            DeleteSelection();
        }

        #endregion
    }
}
