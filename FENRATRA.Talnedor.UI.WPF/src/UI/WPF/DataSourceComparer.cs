/*
 * Sorts IDataSource rows for a DataGrid column. Each new comparer flips the column's
 * SortDirection, then builds a delegate that compares the one property named by SortMemberPath and
 * multiplies the result by +1 or -1. The sort that uses it calls Compare through IComparer.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Controls;

namespace FENRATRA.Talnedor.UI.WPF
{
    public class DataSourceComparer : IComparer
    {
        /// <summary>
        /// Signature of the per-column comparison. It returns negative, zero or positive, already
        /// adjusted for the sort direction.
        /// </summary>
        public delegate int ComparerDelegate(IDataSource arg1, IDataSource arg2);

        private ComparerDelegate comparer;

        public DataSourceComparer(DataGridColumn column)
        {
            // Configure the sort direction and setup the comparer delegate.
            column.SortDirection = column.SortDirection == ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending;
            // A column whose SortDirection is null or Descending becomes Ascending, so dir = 1. A
            // column that was Ascending becomes Descending, so dir = -1 and every result is
            // negated. Sorting a column twice therefore reverses its order.
            var dir = column.SortDirection == ListSortDirection.Ascending ? 1 : -1;
            switch (column.SortMemberPath)
            {
                case "Id":
                    comparer = (a, b) => a.Id.CompareTo(b.Id) * dir;
                    break;
                case "Name":
                    comparer = (a, b) => a.Name.CompareTo(b.Name) * dir;
                    break;
                case "DataSourceType":
                    comparer = (a, b) => a.DataSourceType.CompareTo(b.DataSourceType) * dir;
                    break;
                // The sort path "DataSourceCIPCPUType" differs from the property it reads,
                // CIPCPUType. The XAML SortMemberPath must use this exact string.
                case "DataSourceCIPCPUType":
                    comparer = (a, b) => a.CIPCPUType.CompareTo(b.CIPCPUType) * dir;
                    break;
                case "Comment":
                    comparer = (a, b) => a.Comment.CompareTo(b.Comment) * dir;
                    break;
                case "ServerId":
                    comparer = (a, b) => a.ServerId.CompareTo(b.ServerId) * dir;
                    break;
                case "HostName":
                    comparer = (a, b) => a.HostName.CompareTo(b.HostName) * dir;
                    break;
                // An unknown sort path makes every pair compare equal, so that column imposes no
                // order.
                default:
                    comparer = (a, b) => 0;
                    break;
            }
        }

        /// <summary>
        /// Both items are cast to IDataSource. Any other item type throws InvalidCastException.
        /// </summary>
        int IComparer.Compare(object X, object Y)
        {
            return comparer((IDataSource)X, (IDataSource)Y);
        }
    }
}
