using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace FENRATRA.Talnedor.UI.WPF.Controls
{
    /// <summary>
    /// A list view whose rows a click on a column header sorts by that column's property; a second
    /// click on the same header reverses the order.
    /// </summary>
    public class SortListView : ListView
    {
        private string sortProperty;
        private ListSortDirection sortDirection;

        public SortListView()
        {
            AddHandler(GridViewColumnHeader.ClickEvent, new RoutedEventHandler(ColumnHeader_Click));
        }

        private void ColumnHeader_Click(object sender, RoutedEventArgs e)
        {
            var header = e.OriginalSource as GridViewColumnHeader;
            var binding = header?.Column?.DisplayMemberBinding as Binding;
            var property = binding?.Path?.Path;
            if (string.IsNullOrEmpty(property) || ItemsSource == null) return;
            sortDirection = property == sortProperty && sortDirection == ListSortDirection.Ascending
                ? ListSortDirection.Descending : ListSortDirection.Ascending;
            sortProperty = property;
            var view = CollectionViewSource.GetDefaultView(ItemsSource);
            view.SortDescriptions.Clear();
            view.SortDescriptions.Add(new SortDescription(sortProperty, sortDirection));
        }
    }
}
