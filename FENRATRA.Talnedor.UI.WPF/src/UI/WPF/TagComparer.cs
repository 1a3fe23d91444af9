/*
 * Sorts tags in a WPF DataGrid by the column that was clicked. Each time it is built, the
 * constructor flips the column's sort direction. It then picks one comparison lambda from the
 * column's SortMemberPath and stores it in the comparer field. The IComparer.Compare method
 * forwards every pair of items to that stored lambda.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections;

namespace FENRATRA.Talnedor.UI.WPF
{
  public class TagComparer : IComparer
  {
    /// <summary>
    /// Signature shared by all the per-column comparison lambdas. Each one returns a negative, zero
    /// or positive value with the sort direction already applied.
    /// </summary>
    public delegate int ComparerDelegate(FENRATRA.Talnedor.ITag arg1, FENRATRA.Talnedor.ITag arg2);
    /// <summary>
    /// Set exactly once by the constructor's switch, so it is never null after construction.
    /// </summary>
    private ComparerDelegate comparer;

    /// <summary>
    /// Building a comparer changes the column itself. An Ascending column becomes Descending, and a
    /// Descending or unsorted (null) column becomes Ascending, so the first click on an unsorted
    /// column sorts ascending.
    /// </summary>
    public TagComparer(System.Windows.Controls.DataGridColumn column)
    {
      //set direction
      column.SortDirection = (column.SortDirection == System.ComponentModel.ListSortDirection.Ascending ? System.ComponentModel.ListSortDirection.Descending : System.ComponentModel.ListSortDirection.Ascending);
      // Multiplier applied to every comparison result. For example, when descending (dir = -1)
      // with Ids 3 and 5, 3.CompareTo(5) gives -1, times -1 gives 1, so the tag with Id 3 sorts
      // after the tag with Id 5.
      int dir = column.SortDirection == System.ComponentModel.ListSortDirection.Ascending ? 1 : -1;

      switch (column.SortMemberPath)
      {
        case "Id":
          this.comparer = new ComparerDelegate((a, b) => a.Id.CompareTo(b.Id) * dir);
          break;

        case "Name":
          this.comparer = new ComparerDelegate((a, b) =>a.Name.CompareTo(b.Name) * dir);
          break;

        case "Address":
          this.comparer = new ComparerDelegate((a, b) => a.Address.CompareTo(b.Address) * dir);
          break;

        case "Comment":
          this.comparer = new ComparerDelegate((a, b) => a.Comment.CompareTo(b.Comment) * dir);
          break;

        case "DataSource.Name":
          // When the left tag has no data source, the result is 0, so it counts as equal to any
          // other tag. Otherwise the name is compared with the right tag's name, which may be
          // null.
          this.comparer = new ComparerDelegate((a, b) => (a.DataSource == null ? 0 : a.DataSource.Name.CompareTo(b.DataSource?.Name) * dir));
          break;

        case "DataType":
          // Compares the enum names as text, so the order is alphabetical by name rather than by
          // underlying numeric value.
          this.comparer = new ComparerDelegate((a, b) => a.DataType.ToString().CompareTo(b.DataType.ToString()) * dir);
          break;

        case "OverrideValue":
          this.comparer = new ComparerDelegate((a, b) => a.OverrideValue.CompareTo(b.OverrideValue) * dir);
          break;

        case "OverrideTag":
          this.comparer = new ComparerDelegate((a, b) => a.OverrideTag.CompareTo(b.OverrideTag) * dir);
          break;

        case "UpdateRate":
          this.comparer = new ComparerDelegate((a, b) => a.UpdateRate.CompareTo(b.UpdateRate) * dir);
          break;

        case "SimulateTag":
          this.comparer = new ComparerDelegate((a, b) => a.SimulateTag.CompareTo(b.SimulateTag) * dir);
          break;

        case "IsPrimaryBitWordTag":
          this.comparer = new ComparerDelegate((a, b) => a.IsPrimaryBitWordTag.CompareTo(b.IsPrimaryBitWordTag) * dir);
          break;

        case "IsSecondaryBitWordTag":
          this.comparer = new ComparerDelegate((a, b) => a.IsSecondaryBitWordTag.CompareTo(b.IsSecondaryBitWordTag) * dir);
          break;


        case "EquipmentName":
          // A null EquipmentProperty on either tag, or a null name on either side, yields 0. Such
          // tags count as equal to every other tag. The next three cases follow the same pattern
          // for their own fields.
          this.comparer = new ComparerDelegate((a, b) => a.EquipmentProperty == null ? 0 : b.EquipmentProperty == null ? 0 : a.EquipmentProperty.EquipmentName == null ? 0 : b.EquipmentProperty.EquipmentName == null ? 0 : a.EquipmentProperty.EquipmentName.CompareTo(b.EquipmentProperty.EquipmentName) * dir);
          break;

        case "EquipmentType":
          this.comparer = new ComparerDelegate((a, b) => a.EquipmentProperty == null ? 0 : b.EquipmentProperty == null ? 0 : a.EquipmentProperty.EquipmentType == null ? 0 : b.EquipmentProperty.EquipmentType == null ? 0 : a.EquipmentProperty.EquipmentType.CompareTo(b.EquipmentProperty.EquipmentType) * dir);
          break;

        case "EquipmentPropertyName":
          this.comparer = new ComparerDelegate((a, b) => a.EquipmentProperty == null ? 0 : b.EquipmentProperty == null ? 0 : a.EquipmentProperty.EquipmentPropertyName == null ? 0 : b.EquipmentProperty.EquipmentPropertyName == null ? 0 : a.EquipmentProperty.EquipmentPropertyName.CompareTo(b.EquipmentProperty.EquipmentPropertyName) * dir);
          break;

        case "ScriptHandler":
          this.comparer = new ComparerDelegate((a, b) => a.EquipmentProperty == null ? 0 : b.EquipmentProperty == null ? 0 : a.EquipmentProperty.ScriptHandler == null ? 0 : b.EquipmentProperty.ScriptHandler == null ? 0 : a.EquipmentProperty.ScriptHandler.CompareTo(b.EquipmentProperty.ScriptHandler) * dir);
          break;

        case "EquipmentIOType":
          // Only the EquipmentProperty objects are null-checked here. The IO type enum is compared
          // by its name text, as with DataType.
          this.comparer = new ComparerDelegate((a, b) => a.EquipmentProperty == null ? 0 : b.EquipmentProperty == null ? 0 : a.EquipmentProperty.EquipmentIOType.ToString().CompareTo(b.EquipmentProperty.EquipmentIOType.ToString()) * dir);
          break;

        case "InvertedLogic":
          this.comparer = new ComparerDelegate((a, b) => a.EquipmentProperty == null ? 0 : b.EquipmentProperty == null ? 0 : a.EquipmentProperty.InvertedLogic.CompareTo(b.EquipmentProperty.InvertedLogic) * dir);
          break;

        case "EquipmentProperty.Comment":
          // Unlike the cases above, the two comments are not null-checked before CompareTo is
          // called.
          this.comparer = new ComparerDelegate((a, b) => a.EquipmentProperty == null ? 0 : b.EquipmentProperty == null ? 0 : a.EquipmentProperty.Comment.CompareTo(b.EquipmentProperty.Comment) * dir);
          break;

        default:
          // An unrecognised SortMemberPath makes every pair compare equal, so the sort leaves the
          // relative order unchanged.
          this.comparer = new ComparerDelegate((a, b) => 0);
          break;
      }
    }

    /// <summary>
    /// Both items are cast to ITag, so a grid holding any other item type throws
    /// InvalidCastException here.
    /// </summary>
    int IComparer.Compare(object X, object Y)
    {
      return this.comparer((ITag)X, (ITag)Y);
    }

  }
}
