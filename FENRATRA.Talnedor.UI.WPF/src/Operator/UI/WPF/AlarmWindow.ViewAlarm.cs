/*
 * Builds non-generic comparers that sort alarm definitions or alarm priorities by the DataGrid
 * column that was picked. Each constructor toggles the column's sort direction and writes it back
 * to the column. It then captures a lambda for the column's SortMemberPath, scaled by +1 or -1.
 * The explicit IComparer.Compare casts both items and calls that lambda. Because construction
 * itself flips the direction, a new comparer is built once per sort request.
 */
using FENRATRA.Talnedor.UI.WPF.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace FENRATRA.Talnedor.Operator.UI.WPF
{
    public class AlarmComparer : System.Collections.IComparer
    {
        /// <summary>
        /// Signature of the per-column comparison captured in the constructor; a negative result
        /// places x first, as with CompareTo.
        /// </summary>
        public delegate int ComparerDelegate(IAlarmDefinition x, IAlarmDefinition y);
        ComparerDelegate comparer;

        public AlarmComparer(DataGridColumn column)
        {
            ListSortDirection sortDirection;
            // A column that is Ascending becomes Descending, and one that is Descending or
            // unsorted (null) becomes Ascending, so repeated sorts alternate.
            sortDirection = (column.SortDirection == ListSortDirection.Ascending ?
                ListSortDirection.Descending :
                ListSortDirection.Ascending);

            column.SortDirection = sortDirection;
            // Multiplying each CompareTo result by this sign reverses the order without separate
            // lambdas. For example, Descending gives -1, so Id 3 vs 5 yields -1 * -1 = 1 and 5 is
            // placed first.
            int sortModifier = (sortDirection == ListSortDirection.Ascending) ? 1 : -1;

            switch (column.SortMemberPath)
            {
                case "Id":
                    comparer = (a, b) => a.Id.CompareTo(b.Id) * sortModifier;
                    break;
                case "Name":
                    comparer = (a, b) => a.Name.CompareTo(b.Name) * sortModifier;
                    break;
                case "EquipmentName":
                    comparer = (a, b) => a.EquipmentName.CompareTo(b.EquipmentName) * sortModifier;
                    break;
                case "Message":
                    comparer = (a, b) => a.Message.CompareTo(b.Message) * sortModifier;
                    break;
                case "PrimaryTag":
                    comparer = (a, b) => a.PrimaryTag.CompareTo(b.PrimaryTag) * sortModifier;
                    break;
                case "CompareWith":
                    comparer = (a, b) => a.CompareWith.CompareTo(b.CompareWith) * sortModifier;
                    break;
                case "Operator":
                    comparer = (a, b) => a.Operator.CompareTo(b.Operator) * sortModifier;
                    break;
                case "Threshold":
                    comparer = (a, b) => a.Threshold.CompareTo(b.Threshold) * sortModifier;
                    break;
                case "SecondaryTag":
                    comparer = (a, b) => a.SecondaryTag.CompareTo(b.SecondaryTag) * sortModifier;
                    break;
                case "Priority":
                    // When either alarm has no priority, the pair counts as equal (0) and the sign
                    // is not applied; otherwise priorities are ordered by Name.
                    comparer = (a, b) => a.Priority == null ? 0 :
                    b.Priority == null ? 0 :
                    a.Priority.Name.CompareTo(b.Priority.Name) * sortModifier;
                    break;
                case "Enabled":
                    comparer = (a, b) => a.Enabled.CompareTo(b.Enabled) * sortModifier;
                    break;
                case "Displayed":
                    comparer = (a, b) => a.Displayed.CompareTo(b.Displayed) * sortModifier;
                    break;
                case "Audio":
                    // Same null rule as Priority: a missing Audio on either side returns 0,
                    // otherwise audio entries compare by Name.
                    comparer = (a, b) => a.Audio == null ? 0 :
                    b.Audio == null ? 0 :
                    a.Audio.Name.CompareTo(b.Audio.Name) * sortModifier;
                    break;
                default:
                    // An unrecognised member path makes every pair equal, so sorting by that
                    // column imposes no order.
                    comparer = (a, b) => 0;
                    break;
            }
        }

        /// <summary>
        /// Explicit implementation; an item that is not an IAlarmDefinition throws
        /// InvalidCastException here.
        /// </summary>
        int System.Collections.IComparer.Compare(object x, object y)
        {
            return comparer((IAlarmDefinition)x, (IAlarmDefinition)y);
        }
    }

    public class AlarmPriorityComparer : System.Collections.IComparer
    {
        public delegate int ComparerDelegate(IAlarmPriority x, IAlarmPriority y);
        ComparerDelegate comparer;

        /// <summary>
        /// Same toggle-and-sign scheme as AlarmComparer, for priorities, which sort only by Id or
        /// Name; other paths compare as equal.
        /// </summary>
        public AlarmPriorityComparer(DataGridColumn column)
        {
            ListSortDirection sortDirection;
            sortDirection = (column.SortDirection == ListSortDirection.Ascending ?
                ListSortDirection.Descending :
                ListSortDirection.Ascending);

            column.SortDirection = sortDirection;
            int sortModifier = (sortDirection == ListSortDirection.Ascending) ? 1 : -1;

            switch (column.SortMemberPath)
            {
                case "Id":
                    comparer = (a, b) => a.Id.CompareTo(b.Id) * sortModifier;
                    break;
                case "Name":
                    comparer = (a, b) => a.Name.CompareTo(b.Name) * sortModifier;
                    break;
                default:
                    comparer = (a, b) => 0;
                    break;
            }
        }

        int System.Collections.IComparer.Compare(object x, object y)
        {
            return comparer((IAlarmPriority)x, (IAlarmPriority)y);
        }
    }
}
