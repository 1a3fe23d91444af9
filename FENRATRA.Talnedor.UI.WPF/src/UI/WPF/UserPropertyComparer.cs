/*
 * Orders user property rows for a WPF DataGrid column. The constructor flips the column's sort
 * direction and then picks a comparison based on the column's sort member path. Compare applies
 * that comparison with a sign set by the new direction. Every construction toggles the column
 * again.
 */
using FENRATRA;
using System.Collections;
using System.ComponentModel;
using System.Windows.Controls;

namespace FENRATRA.Talnedor.UI.WPF
{
    public class UserPropertyComparer : IComparer
    {
        public delegate int ComparerDelegate (IUserProperty arg1, IUserProperty arg2);

        ComparerDelegate comparer;

        public UserPropertyComparer (DataGridColumn column)
        {
            ListSortDirection dir;

            // A column that is unsorted or descending becomes ascending, and only an ascending
            // column becomes descending, so a first sort is ascending.
            column.SortDirection = column.SortDirection == ListSortDirection.Ascending ? dir = ListSortDirection.Descending : dir = ListSortDirection.Ascending;
            
            // Multiplying by -1 reverses any result, so a comparison returning 3 becomes -3 when
            // the column is descending.
            int cardinal = column.SortDirection == ListSortDirection.Ascending ? 1 : -1;
            switch (column.SortMemberPath)
            {
                case "Id":
                    comparer = (IUserProperty a, IUserProperty b) => a.Id.CompareTo(b.Id) * cardinal;
                    break;
                case "Name":
                    comparer = (IUserProperty a, IUserProperty b) => a.Name.CompareTo(b.Name) * cardinal;
                    break;
                case "Description":
                    comparer = (IUserProperty a, IUserProperty b) => a.Description.CompareTo(b.Description) * cardinal;
                    break;
                case "OwnerTypeName":
                    comparer = (IUserProperty a, IUserProperty b) => a.OwnerTypeName.CompareTo(b.OwnerTypeName) * cardinal;
                    break;
                default:
                    // Unrecognised paths report every pair as equal, so no member decides the
                    // order.
                    comparer = (IUserProperty a, IUserProperty b) => 0;
                    break;
            }
        }
        int IComparer.Compare (object X, object Y)
        {
            // Items that are not IUserProperty throw InvalidCastException here.
            return comparer ((IUserProperty)X, (IUserProperty)Y);
        }

    }
}
