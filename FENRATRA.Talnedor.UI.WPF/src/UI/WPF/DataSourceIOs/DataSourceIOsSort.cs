/*
 * Sorts device IO rows in a WPF DataGrid by the column the user clicked. The owner creates one
 * instance per sort with a direction and a column. Compare reads the column's SortMemberPath to
 * choose which IDeviceIO member to compare, and passes the two values to a typed helper. That
 * helper applies the direction.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Controls;
using FENRATRA.Talnedor.Interfaces;

namespace FENRATRA.Talnedor.UI.WPF.DataSourceIOs
{
	public class DataSourceIOsSort : IComparer
	{
		public DataSourceIOsSort(ListSortDirection direction, DataGridColumn column)
		{
			Direction = direction;
			Column = column;
		}

		public ListSortDirection	Direction { get; private set; }
		public DataGridColumn		Column { get; private set; }

		/// <summary>
		/// Descending order is produced by swapping the arguments rather than negating the result.
		/// string.Compare is culture-sensitive and sorts null before any string.
		/// </summary>
		int StringCompare(string s1, string s2)
		{
			if(Direction == ListSortDirection.Ascending)
				return (string.Compare(s1, s2));
			else
				return (string.Compare(s2, s1));
		}

		/// <summary>
		/// Example: with Descending, sizes 4 and 8 give 8.CompareTo(4), which is positive, so 4 is
		/// placed after 8.
		/// </summary>
		int IntCompare(int i1, int i2)
		{
			if(Direction == ListSortDirection.Ascending)
				return (i1.CompareTo(i2));
			else
				return (i2.CompareTo(i1));
		}

		int UIntCompare(uint i1, uint i2)
		{
			if(Direction == ListSortDirection.Ascending)
				return (i1.CompareTo(i2));
			else
				return (i2.CompareTo(i1));
		}

        /// <summary>
        /// Both arguments must be IDeviceIO. The "as" casts give null otherwise, and the member
        /// reads below then throw.
        /// </summary>
        int IComparer.Compare(object X, object Y)
        {
            IDeviceIO itemX = X as IDeviceIO;
            IDeviceIO itemY = Y as IDeviceIO;

            switch (Column.SortMemberPath)
            {
                case "EquipmentName":
                    return StringCompare(itemX.EquipmentName, itemY.EquipmentName);

                case "Size":
                    return IntCompare(itemX.Size, itemY.Size);

                case "StartBit":
                    return IntCompare(itemX.StartBit, itemY.StartBit);

                case "ElementSize":
                    return IntCompare(itemX.ElementSize, itemY.ElementSize);

                case "ScriptHandler":
                    return StringCompare(itemX.ScriptHandler, itemY.ScriptHandler);

                case "Identifier":
                    return StringCompare(itemX.Identifier, itemY.Identifier);

                // The enum is cast to int, so rows sort by the enum's numeric values, not by its
                // names.
                case "DeviceIOType":
                    return IntCompare((int)itemX.DeviceIOType, (int)itemY.DeviceIOType);

                case "MessageType":
                    return IntCompare(itemX.MessageType, itemY.MessageType);

                case "DeviceName":
                    return StringCompare(itemX.DeviceName, itemY.DeviceName);

                case "UpdateRate":
                    return UIntCompare(itemX.UpdateRate, itemY.UpdateRate);

                // An unknown or empty SortMemberPath makes every pair compare as equal, so the
                // resulting order is left to the sort routine.
                default:
                    break;
            }
            return 0;
        }
    }
}
