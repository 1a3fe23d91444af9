/*
 * Orders IDeviceIO rows for a DataGrid column sort. The column's SortMemberPath picks which
 * property is compared. Each typed helper applies Direction by swapping its two arguments rather
 * than negating the result.
 */
using System;
using System.Collections;
using System.Windows.Controls;

namespace FENRATRA.Talnedor.UI.WPF.PLCIOs
{
    public class PLCIOsSort : IComparer
    {
        /// <summary>
        /// Direction and column are fixed at construction, so a new comparer is needed whenever
        /// either changes.
        /// </summary>
        public PLCIOsSort(System.ComponentModel.ListSortDirection direction, DataGridColumn column)
        {
            this.Direction = direction;
            this.Column = column;
        }

        /// <summary>
        /// Null and empty strings both become "", so they sort together ahead of any non-empty text
        /// in ascending order. CompareTo follows the current culture's rules.
        /// </summary>
        private int StringCompare(string s1, string s2)
        {
            string str1;
            string str2;

            str1 = string.IsNullOrEmpty(s1) ? "" : s1;
            str2 = string.IsNullOrEmpty(s2) ? "" : s2;

            if (this.Direction == System.ComponentModel.ListSortDirection.Ascending)
            {
                return str1.CompareTo(str2);
            }
            else
            {
                return str2.CompareTo(str1);
            }
        }

        /// <summary>
        /// In ascending order, sizes 4 and 8 give 4.CompareTo(8) = -1, so 4 comes first. In
        /// descending order the call becomes 8.CompareTo(4) = 1, which puts 8 first.
        /// </summary>
        private int IntCompare(int i1, int i2)
        {
            if (this.Direction == System.ComponentModel.ListSortDirection.Ascending)
            {
                return i1.CompareTo(i2);
            }
            else
            {
                return i2.CompareTo(i1);
            }
        }

        /// <summary>
        /// Ascending order puts false before true.
        /// </summary>
        private int BooleanCompare(bool b1, bool b2)
        {
            if (this.Direction == System.ComponentModel.ListSortDirection.Ascending)
            {
                return b1.CompareTo(b2);
            }
            else
            {
                return b2.CompareTo(b1);
            }
        }
        private int UIntCompare(UInt32 i1, UInt32 i2)
        {
            if (this.Direction == System.ComponentModel.ListSortDirection.Ascending)
            {
                return i1.CompareTo(i2);
            }
            else
            {
                return i2.CompareTo(i1);
            }
        }

        public System.ComponentModel.ListSortDirection Direction { get; private set; }
        public DataGridColumn Column { get; private set; }

        int System.Collections.IComparer.Compare(object X, object Y)
        {
            IDeviceIO x = X as IDeviceIO;
            IDeviceIO y = Y as IDeviceIO;

            switch (this.Column.SortMemberPath)
            {
                case "EquipmentName":
                    return StringCompare(x.EquipmentName, y.EquipmentName);
                case "Size":
                    return IntCompare(x.Size, y.Size);
                case "StartBit":
                    return IntCompare(x.StartBit, y.StartBit);
                case "ElementSize":
                    return IntCompare(x.ElementSize, y.ElementSize);
                case "ScriptHandler":
                    return StringCompare(x.ScriptHandler, y.ScriptHandler);
                case "Identifier":
                    return StringCompare(x.Identifier, y.Identifier);
                case "DeviceIOType":
                    // The enum is cast to int, so IO types sort by their numeric values, not by
                    // their names.
                    return IntCompare((int)x.DeviceIOType, (int)y.DeviceIOType);
                case "MessageType":
                    return IntCompare(x.MessageType, y.MessageType);
                case "DeviceName":
                    return StringCompare(x.DeviceName, y.DeviceName);
                case "Comment":
                    return StringCompare(x.Comment, y.Comment);
                case "InvertedLogic":
                    return BooleanCompare(x.InvertedLogic, y.InvertedLogic);
                case "UpdateRate":
                    return UIntCompare(x.UpdateRate, y.UpdateRate);
                case "Overridden":
                    return BooleanCompare(x.Overridden, y.Overridden);
                // For any other column path, every pair of rows compares as equal.
                default:
                    return 0;
            }
        }
    }
}
