// Stand-in for Infragistics' XamDataGrid (Infragistics.Windows.DataPresenter): a WPF DataGrid whose rows are
// records over the items of DataSource, with field layouts naming the columns. A Field is a plain object
// describing a column, not a FrameworkElement.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Infragistics.Windows.DataPresenter
{
    public partial class XamDataGrid : DataGrid
    {
        private IEnumerable dataSource;
        private readonly RecordCollection records = new RecordCollection();

        public XamDataGrid()
        {
            FieldLayouts = new FieldLayoutCollection();
            FieldLayouts.CollectionChanged += (s, e) => BuildColumns();
            FieldLayoutSettings = new FieldLayoutSettings();
            FieldSettings = new FieldSettings();
            SelectedItems = new SelectedItemHolder(this);
            IsReadOnly = true;
            ((INotifyCollectionChanged)Items).CollectionChanged += (s, e) => records.Reset(this, Items);
        }

        /// <summary>The items shown, one record each.</summary>
        public IEnumerable DataSource
        {
            get { return dataSource; }
            set
            {
                dataSource = value;
                BuildColumns();
                ItemsSource = value;
            }
        }

        public FieldLayoutCollection FieldLayouts { get; }

        public FieldLayoutSettings FieldLayoutSettings { get; set; }

        public FieldSettings FieldSettings { get; set; }

        /// <summary>One record per item shown, in display order.</summary>
        public RecordCollection Records { get { return records; } }

        /// <summary>The selected records.</summary>
        public new SelectedItemHolder SelectedItems { get; }

        public event EventHandler<Events.SelectedItemsChangedEventArgs> SelectedItemsChanged;

        public void BringRecordIntoView(Record record)
        {
            if (record is DataRecord dataRecord) ScrollIntoView(dataRecord.DataItem);
        }

        internal void SetSelected(DataRecord record, bool selected)
        {
            if (selected && !base.SelectedItems.Contains(record.DataItem)) base.SelectedItems.Add(record.DataItem);
            else if (!selected) base.SelectedItems.Remove(record.DataItem);
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            SelectedItemsChanged?.Invoke(this, new Events.SelectedItemsChangedEventArgs());
        }

        internal bool IsItemSelected(object item)
        {
            return base.SelectedItems.Contains(item);
        }

        /// <summary>
        /// With fields declared and AutoGenerateFields off, the columns are the declared fields of the
        /// first layout; otherwise the grid generates a column per property.
        /// </summary>
        private void BuildColumns()
        {
            var layout = FieldLayouts.FirstOrDefault();
            bool declared = layout != null && layout.Fields.Count > 0;
            AutoGenerateColumns = !declared || FieldLayoutSettings == null || FieldLayoutSettings.AutoGenerateFields;
            if (!declared) return;
            Columns.Clear();
            foreach (var field in layout.Fields)
            {
                Columns.Add(new DataGridTextColumn
                {
                    Header = field.Label ?? field.Name,
                    Binding = field.ColumnBinding(),
                    Visibility = field.Visibility,
                });
            }
        }
    }

    /// <summary>The selection of a XamDataGrid: enumerates the selected records.</summary>
    public class SelectedItemHolder : IEnumerable
    {
        private readonly XamDataGrid grid;

        internal SelectedItemHolder(XamDataGrid grid)
        {
            this.grid = grid;
            Records = new SelectedRecordCollection(grid);
        }

        public SelectedRecordCollection Records { get; }

        public IEnumerator GetEnumerator()
        {
            return Records.GetEnumerator();
        }
    }

    public partial class SelectedRecordCollection : IEnumerable<Record>
    {
        private readonly XamDataGrid grid;

        internal SelectedRecordCollection(XamDataGrid grid)
        {
            this.grid = grid;
        }

        public int Count { get { return this.Count(); } }

        public void Clear()
        {
            grid.UnselectAll();
        }

        public IEnumerator<Record> GetEnumerator()
        {
            return grid.Records.Where(r => r.IsSelected).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public abstract partial class Record
    {
        internal XamDataGrid Grid;

        public abstract bool IsSelected { get; set; }
    }

    public class DataRecord : Record
    {
        internal DataRecord(XamDataGrid grid, object item)
        {
            Grid = grid;
            DataItem = item;
        }

        /// <summary>The item of DataSource this record shows.</summary>
        public object DataItem { get; }

        public override bool IsSelected
        {
            get { return Grid.IsItemSelected(DataItem); }
            set { Grid.SetSelected(this, value); }
        }
    }

    public class RecordCollection : IEnumerable<Record>
    {
        private readonly List<Record> list = new List<Record>();

        internal void Reset(XamDataGrid grid, IEnumerable items)
        {
            // Records of items still shown are kept, so a record the caller holds stays valid.
            var kept = new Dictionary<object, DataRecord>(new ReferenceComparer());
            foreach (DataRecord record in list)
            {
                if (record.DataItem != null) kept[record.DataItem] = record;
            }
            list.Clear();
            foreach (var item in items)
            {
                DataRecord record;
                list.Add(item != null && kept.TryGetValue(item, out record) ? record : new DataRecord(grid, item));
            }
        }

        public int Count { get { return list.Count; } }

        public Record this[int index] { get { return list[index]; } }

        public IEnumerator<Record> GetEnumerator()
        {
            return list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private class ReferenceComparer : IEqualityComparer<object>
        {
            public new bool Equals(object x, object y) { return ReferenceEquals(x, y); }
            public int GetHashCode(object obj) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj); }
        }
    }

    public class FieldLayoutCollection : ObservableCollection<FieldLayout>
    {
    }

    /// <summary>The columns of one kind of record.</summary>
    public partial class FieldLayout
    {
        public FieldCollection Fields { get; } = new FieldCollection();
    }

    public class FieldCollection : ObservableCollection<Field>
    {
        /// <summary>The field of that name, or null.</summary>
        public Field this[string name]
        {
            get { return this.FirstOrDefault(f => f.Name == name); }
        }
    }

    /// <summary>One column: the property it shows (Name) and its header (Label).</summary>
    public partial class Field
    {
        public string Name { get; set; }

        public object Label { get; set; }

        public Visibility Visibility { get; set; } = Visibility.Visible;

        public FieldSettings Settings { get; set; } = new FieldSettings();
    }

    public partial class FieldLayoutSettings
    {
        public bool AutoGenerateFields { get; set; } = true;
    }

    public partial class FieldSettings
    {
        public bool? AllowEdit { get; set; }
    }
}

namespace Infragistics.Windows.DataPresenter.Events
{
    public class SelectedItemsChangedEventArgs : EventArgs
    {
    }
}
