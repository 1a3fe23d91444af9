// Stand-in for Infragistics' XamDataGrid (Infragistics.Windows.DataPresenter), the members the operator's
// alarm and event displays call: field layouts made for the data with FieldLayoutInitializing, records
// announced with InitializeRecord, unbound fields, the group-by area, and layout customizations saved to
// and loaded from XML (<fieldLayouts><fieldLayout key="..."> with its fields and its sorted and grouped
// fields), applied to the grid's view as sort and group descriptions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Xml.Linq;

namespace Infragistics.Windows.DataPresenter
{
    public enum GroupByAreaLocation
    {
        None,
        AboveDataArea,
        BelowDataArea,
    }

    public enum ItemContainerGenerationMode
    {
        Virtualize,
        Recycle,
        PreLoad,
        LazyLoad,
        OptimizeForPerformance,
    }

    public enum HeaderPrefixAreaDisplayMode
    {
        None,
        CompactAlways,
        CompactNonInvalid,
        FieldChooserButton,
    }

    public enum AllowFieldMoving
    {
        Default,
        Yes,
        No,
        WithinLogicalRow,
    }

    /// <summary>A yes/no grid setting (deleting or adding records).</summary>
    public enum AllowRecordChange
    {
        Default,
        Yes,
        No,
    }

    public enum CustomizationType
    {
        All,
        FieldLayouts,
    }

    public partial class XamDataGrid
    {
        public event EventHandler<Events.FieldLayoutInitializingEventArgs> FieldLayoutInitializing;

        public event EventHandler<Events.InitializeRecordEventArgs> InitializeRecord;

        public GroupByAreaLocation GroupByAreaLocation { get; set; } = GroupByAreaLocation.AboveDataArea;

        public bool IsGroupByAreaExpanded { get; set; }

        public ItemContainerGenerationMode RecordContainerGenerationMode { get; set; }

        public bool AreAllBandsCollapsable { get; set; }

        /// <summary>A field layout for the items shown is made (and announced) when the first data arrives.</summary>
        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);
            if (newValue != null && FieldLayouts.Count == 0)
                AddLayout(NewLayout(ItemTypeName(newValue)));
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new DataRecordPresenter();
        }

        protected override void OnLoadingRow(DataGridRowEventArgs e)
        {
            base.OnLoadingRow(e);
            Record record = Records.FirstOrDefault(r => r is DataRecord d && ReferenceEquals(d.DataItem, e.Row.Item));
            if (e.Row is DataRecordPresenter presenter) presenter.Record = record;
            if (record != null) InitializeRecord?.Invoke(this, new Events.InitializeRecordEventArgs(record));
        }

        /// <summary>The layout of the first field layout (its fields, sorting and grouping) as XML.</summary>
        public string SaveCustomizations()
        {
            return SaveCustomizations(true);
        }

        /// <summary>The layout as XML; with includeSorting false the sorted and grouped fields are left out.</summary>
        public string SaveCustomizations(bool includeSorting)
        {
            var layouts = new XElement("fieldLayouts");
            foreach (FieldLayout layout in FieldLayouts)
            {
                var fields = new XElement("fields", layout.Fields.Select(f => new XElement("field",
                    new XAttribute("name", f.Name ?? ""),
                    new XAttribute("visibility", f.Visibility.ToString()))));
                var element = new XElement("fieldLayout", new XAttribute("key", layout.Key ?? ""), fields);
                if (includeSorting)
                {
                    var sorted = new XElement("sortedFields");
                    foreach (var group in Items.GroupDescriptions.OfType<PropertyGroupDescription>())
                        sorted.Add(new XElement("sortedField", new XAttribute("name", group.PropertyName), new XAttribute("isGroupBy", "true")));
                    foreach (var sort in Items.SortDescriptions)
                        sorted.Add(new XElement("sortedField", new XAttribute("name", sort.PropertyName), new XAttribute("direction", sort.Direction.ToString())));
                    element.Add(sorted);
                }
                layouts.Add(element);
            }
            return new XElement("xamDataPresenter", layouts).ToString(SaveOptions.DisableFormatting);
        }

        public void LoadCustomizations(string xml)
        {
            LoadCustomizations(xml, CustomizationType.All);
        }

        /// <summary>
        /// Applies a saved layout: each fieldLayout's fields (made when the layout lacks them) and its
        /// sorted and grouped fields, which become the sort and group descriptions of the grid's items.
        /// </summary>
        public void LoadCustomizations(string xml, CustomizationType type)
        {
            XElement root = XElement.Parse(xml);
            foreach (XElement element in root.Descendants("fieldLayout"))
            {
                string key = (string)element.Attribute("key") ?? "";
                FieldLayout layout = FieldLayouts.FirstOrDefault(l => l.Key == key);
                bool isNew = layout == null;
                if (isNew) layout = NewLayout(key);
                foreach (XElement f in element.Descendants("field"))
                {
                    string name = (string)f.Attribute("name");
                    if (string.IsNullOrEmpty(name)) continue;
                    Field field = layout.Fields[name];
                    if (field == null) layout.Fields.Add(field = new Field { Name = name });
                    Visibility visibility;
                    if (Enum.TryParse((string)f.Attribute("visibility"), out visibility)) field.Visibility = visibility;
                }
                XElement sorted = element.Element("sortedFields");
                if (sorted != null)
                {
                    Items.SortDescriptions.Clear();
                    Items.GroupDescriptions.Clear();
                    foreach (XElement s in sorted.Elements("sortedField"))
                    {
                        string name = (string)s.Attribute("name");
                        if ((string)s.Attribute("isGroupBy") == "true")
                            Items.GroupDescriptions.Add(new PropertyGroupDescription(name));
                        else
                            Items.SortDescriptions.Add(new SortDescription(name, (string)s.Attribute("direction") == "Descending" ? ListSortDirection.Descending : ListSortDirection.Ascending));
                    }
                }
                // Re-adding the layout rebuilds the columns from its fields.
                if (!isNew) FieldLayouts.Remove(layout);
                AddLayout(layout);
            }
        }

        private FieldLayout NewLayout(string key)
        {
            var layout = new FieldLayout { Key = key };
            FieldLayoutInitializing?.Invoke(this, new Events.FieldLayoutInitializingEventArgs(layout));
            return layout;
        }

        private void AddLayout(FieldLayout layout)
        {
            FieldLayouts.Add(layout);
        }

        /// <summary>The name of the items' type: the element type of a typed collection, else the first item's type.</summary>
        private static string ItemTypeName(IEnumerable items)
        {
            IEnumerable source = items is ICollectionView view && view.SourceCollection != null ? view.SourceCollection : items;
            Type enumerable = source.GetType().GetInterfaces().Concat(new[] { source.GetType() })
                .FirstOrDefault(t => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(IEnumerable<>));
            if (enumerable != null && enumerable.GetGenericArguments()[0] != typeof(object)) return enumerable.GetGenericArguments()[0].Name;
            object first = source.Cast<object>().FirstOrDefault();
            return first != null ? first.GetType().Name : "";
        }
    }

    /// <summary>The row showing one data record.</summary>
    public class DataRecordPresenter : DataGridRow
    {
        public Record Record { get; internal set; }
    }

    /// <summary>The row heading a group of records.</summary>
    public class GroupByRecordPresenter : GroupItem
    {
    }

    public abstract partial class Record
    {
        /// <summary>Moves the record to where the grid's sorting and grouping put it now.</summary>
        public void RefreshSortPosition()
        {
            var data = this as DataRecord;
            if (data == null || Grid == null) return;
            var view = CollectionViewSource.GetDefaultView(Grid.ItemsSource) as IEditableCollectionView;
            if (view == null || view.IsAddingNew || view.IsEditingItem) return;
            view.EditItem(data.DataItem);
            view.CommitEdit();
        }
    }

    public partial class FieldLayout
    {
        /// <summary>Which records the layout is for (the name of their type).</summary>
        public object Key { get; set; }
    }

    public partial class Field
    {
        public object Tag { get; set; }

        /// <summary>The binding of the column showing this field, formatted as its editor style says.</summary>
        internal virtual BindingBase ColumnBinding()
        {
            return new Binding(Name) { Mode = BindingMode.OneWay, Converter = new FieldFormatConverter(this) };
        }
    }

    /// <summary>A field whose value comes from its Binding (or its BindingPath) rather than from a property of its name.</summary>
    public class UnboundField : Field
    {
        public BindingBase Binding { get; set; }

        public PropertyPath BindingPath { get; set; }

        internal override BindingBase ColumnBinding()
        {
            if (Binding != null) return Binding;
            if (BindingPath != null) return new Binding { Path = BindingPath, Mode = BindingMode.OneWay };
            return base.ColumnBinding();
        }
    }

    /// <summary>The selected records, also as a collection (copied into arrays, counted).</summary>
    public partial class SelectedRecordCollection : ICollection
    {
        bool ICollection.IsSynchronized { get { return false; } }

        object ICollection.SyncRoot { get { return this; } }

        void ICollection.CopyTo(Array array, int index)
        {
            foreach (Record record in this) array.SetValue(record, index++);
        }
    }

    /// <summary>Formats a cell with the Format its field's editor style sets (read when the cell is shown).</summary>
    internal class FieldFormatConverter : IValueConverter
    {
        private readonly Field field;

        public FieldFormatConverter(Field field)
        {
            this.field = field;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Style style = field.Settings != null ? field.Settings.EditorStyle : null;
            string format = style == null ? null : style.Setters.OfType<Setter>()
                .Where(s => s.Property == Editors.ValueEditor.FormatProperty).Select(s => s.Value as string).FirstOrDefault();
            if (string.IsNullOrEmpty(format) || !(value is IFormattable formattable)) return value;
            return formattable.ToString(format, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }
    }

    public partial class FieldLayoutSettings
    {
        public HeaderPrefixAreaDisplayMode HeaderPrefixAreaDisplayMode { get; set; }

        public AllowFieldMoving AllowFieldMoving { get; set; }

        public AllowRecordChange AllowDelete { get; set; }

        public AllowRecordChange AllowAddNew { get; set; }

        // Set on a grid in XAML, these set the grid's own field layout settings.
        public static void SetAutoGenerateFields(XamDataGrid grid, bool value) { grid.FieldLayoutSettings.AutoGenerateFields = value; }
        public static bool GetAutoGenerateFields(XamDataGrid grid) { return grid.FieldLayoutSettings.AutoGenerateFields; }
        public static void SetAllowFieldMoving(XamDataGrid grid, AllowFieldMoving value) { grid.FieldLayoutSettings.AllowFieldMoving = value; }
        public static AllowFieldMoving GetAllowFieldMoving(XamDataGrid grid) { return grid.FieldLayoutSettings.AllowFieldMoving; }
        public static void SetAllowDelete(XamDataGrid grid, AllowRecordChange value) { grid.FieldLayoutSettings.AllowDelete = value; }
        public static AllowRecordChange GetAllowDelete(XamDataGrid grid) { return grid.FieldLayoutSettings.AllowDelete; }
        public static void SetAllowAddNew(XamDataGrid grid, AllowRecordChange value) { grid.FieldLayoutSettings.AllowAddNew = value; }
        public static AllowRecordChange GetAllowAddNew(XamDataGrid grid) { return grid.FieldLayoutSettings.AllowAddNew; }
    }

    public partial class FieldSettings
    {
        public bool? AllowRecordFiltering { get; set; }

        /// <summary>The style of the field's cell editor; its Format setter formats the cells.</summary>
        public Style EditorStyle { get; set; }
    }
}

namespace Infragistics.Windows.DataPresenter.Events
{
    public class FieldLayoutInitializingEventArgs : EventArgs
    {
        public FieldLayoutInitializingEventArgs(FieldLayout fieldLayout)
        {
            FieldLayout = fieldLayout;
        }

        public FieldLayout FieldLayout { get; }
    }

    public class InitializeRecordEventArgs : EventArgs
    {
        public InitializeRecordEventArgs(Record record)
        {
            Record = record;
        }

        public Record Record { get; }
    }
}
