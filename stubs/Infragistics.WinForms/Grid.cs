// Stand-in for the Infragistics WinForms grid (Infragistics.Win.UltraWinGrid), on a WinForms
// DataGridView: a data source (a list of plain values shows one value per row; other lists bind by
// their properties), its rows and the active row, and the display layout settings the code sets
// (column headers, editing, row selection; the appearance settings are kept only).
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Infragistics.Win
{
    public enum HeaderStyle { Default, Standard, WindowsXPCommand, XPThemed }
}

namespace Infragistics.Win.UltraWinGrid
{
    public enum AutoFitStyle { None, ResizeAllColumns, ExtendLastColumn }
    public enum AllowAddNew { Default, No, Yes, TemplateOnBottom }
    public enum CellClickAction { Default, Edit, EditAndSelectText, RowSelect, CellSelect }
    public enum FixedRowIndicator { Default, None, Button }
    public enum HeaderClickAction { Default, Select, SortSingle, SortMulti }
    public enum RowSizing { Default, Fixed, Free, AutoFixed, AutoFree }
    public enum ScrollBounds { ScrollToLastItem, ScrollToFill }
    public enum ScrollStyle { Deferred, Immediate }
    public enum SelectType { Default, None, Single, Extended }
    public enum SortIndicator { Default, None, Ascending, Descending, Disabled }
    public enum ViewStyle { SingleBand, MultiBand }
    public enum ViewStyleBand { Vertical, Horizontal, OutlookGroupBy }

    public delegate void InitializeLayoutEventHandler(object sender, InitializeLayoutEventArgs e);

    public class InitializeLayoutEventArgs : EventArgs
    {
        public InitializeLayoutEventArgs(UltraGridLayout layout)
        {
            Layout = layout;
        }

        public UltraGridLayout Layout { get; private set; }
    }

    public class ColumnHeader
    {
        public string Caption { get; set; }
        public bool Enabled { get; set; } = true;
        public int VisiblePosition { get; set; }
    }

    public class UltraGridColumn
    {
        public UltraGridColumn(string key)
        {
            Key = key;
            Header = new ColumnHeader { Caption = key };
        }

        public string Key { get; private set; }
        public ColumnHeader Header { get; private set; }
        public SortIndicator SortIndicator { get; set; }
        public int Width { get; set; } = 100;
    }

    public class ColumnsCollection : KeyedCollectionBase<UltraGridColumn>
    {
        internal ColumnsCollection() : base(c => c.Key)
        {
        }

        public void AddRange(object[] columns)
        {
            foreach (object c in columns)
                if (c is UltraGridColumn)
                    AddItem((UltraGridColumn)c);
        }
    }

    public class UltraGridBand
    {
        internal Action Changed;
        private bool colHeadersVisible = true;

        public UltraGridBand(string key, int parentIndex)
        {
            Key = key;
            Columns = new ColumnsCollection();
        }

        public string Key { get; private set; }
        public ColumnsCollection Columns { get; private set; }

        public bool ColHeadersVisible
        {
            get { return colHeadersVisible; }
            set { colHeadersVisible = value; Changed?.Invoke(); }
        }
    }

    public class BandsCollection : KeyedCollectionBase<UltraGridBand>
    {
        private readonly UltraGridLayout layout;

        internal BandsCollection(UltraGridLayout layout) : base(b => b.Key)
        {
            this.layout = layout;
        }

        internal override void OnAdding(UltraGridBand item)
        {
            item.Changed = layout.Apply;
        }

        /// <summary>The band, made when first asked for.</summary>
        public new UltraGridBand this[int index]
        {
            get
            {
                while (Count <= index)
                    AddItem(new UltraGridBand("Band " + Count, Count - 1));
                return base[index];
            }
        }
    }

    public class BandsSerializer
    {
        private readonly BandsCollection bands;

        internal BandsSerializer(BandsCollection bands)
        {
            this.bands = bands;
        }

        public void Add(UltraGridBand band)
        {
            bands.AddRange(new[] { band });
        }
    }

    public class GroupByBox
    {
        public Appearance Appearance { get; set; }
        public Appearance BandLabelAppearance { get; set; }
        public UIElementBorderStyle BorderStyle { get; set; }
        public bool Hidden { get; set; }
        public Appearance PromptAppearance { get; set; }
    }

    public class UltraGridOverride
    {
        internal Action Changed;
        private DefaultableBoolean allowUpdate;
        private CellClickAction cellClickAction;
        private SelectType selectTypeRow;

        public Appearance ActiveCellAppearance { get; set; }
        public Appearance ActiveRowAppearance { get; set; }
        public AllowAddNew AllowAddNew { get; set; }
        public DefaultableBoolean AllowDelete { get; set; }
        public UIElementBorderStyle BorderStyleCell { get; set; }
        public UIElementBorderStyle BorderStyleRow { get; set; }
        public Appearance CardAreaAppearance { get; set; }
        public Appearance CellAppearance { get; set; }
        public DefaultableBoolean CellMultiLine { get; set; }
        public int CellPadding { get; set; }
        public FixedRowIndicator FixedRowIndicator { get; set; }
        public Appearance GroupByRowAppearance { get; set; }
        public Appearance HeaderAppearance { get; set; }
        public HeaderClickAction HeaderClickAction { get; set; }
        public HeaderStyle HeaderStyle { get; set; }
        public Appearance RowAppearance { get; set; }
        public DefaultableBoolean RowSelectors { get; set; }
        public RowSizing RowSizing { get; set; }
        public SelectType SelectTypeCell { get; set; }
        public SelectType SelectTypeCol { get; set; }
        public Appearance TemplateAddRowAppearance { get; set; }

        public DefaultableBoolean AllowUpdate
        {
            get { return allowUpdate; }
            set { allowUpdate = value; Changed?.Invoke(); }
        }

        public CellClickAction CellClickAction
        {
            get { return cellClickAction; }
            set { cellClickAction = value; Changed?.Invoke(); }
        }

        public SelectType SelectTypeRow
        {
            get { return selectTypeRow; }
            set { selectTypeRow = value; Changed?.Invoke(); }
        }
    }

    public class UltraGridLayout
    {
        private readonly UltraGrid grid;

        internal UltraGridLayout(UltraGrid grid)
        {
            this.grid = grid;
            Bands = new BandsCollection(this);
            BandsSerializer = new BandsSerializer(Bands);
            GroupByBox = new GroupByBox();
            Override = new UltraGridOverride { Changed = Apply };
        }

        public BandsCollection Bands { get; private set; }
        public BandsSerializer BandsSerializer { get; private set; }
        public GroupByBox GroupByBox { get; private set; }
        public UltraGridOverride Override { get; private set; }
        public Appearance Appearance { get; set; }
        public AutoFitStyle AutoFitStyle { get; set; }
        public UIElementBorderStyle BorderStyle { get; set; }
        public DefaultableBoolean CaptionVisible { get; set; }
        public int MaxColScrollRegions { get; set; }
        public int MaxRowScrollRegions { get; set; }
        public ScrollBounds ScrollBounds { get; set; }
        public ScrollStyle ScrollStyle { get; set; }
        public ViewStyle ViewStyle { get; set; }
        public ViewStyleBand ViewStyleBand { get; set; }

        internal void Apply()
        {
            grid.ApplyLayout();
        }
    }

    public class UltraGridRow
    {
        internal UltraGridRow(int index)
        {
            Index = index;
        }

        public int Index { get; private set; }
    }

    public class RowsCollection : IEnumerable<UltraGridRow>
    {
        private readonly UltraGrid grid;

        internal RowsCollection(UltraGrid grid)
        {
            this.grid = grid;
        }

        public int Count
        {
            get { return grid.View.Rows.Count; }
        }

        public UltraGridRow this[int index]
        {
            get
            {
                if (index < 0 || index >= Count)
                    throw new ArgumentOutOfRangeException("index");
                return new UltraGridRow(index);
            }
        }

        public IEnumerator<UltraGridRow> GetEnumerator()
        {
            for (int i = 0; i < Count; i++)
                yield return new UltraGridRow(i);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class UltraGrid : Control, ISupportInitialize
    {
        private object dataSource;
        private int activeIndex = -1;

        public UltraGrid()
        {
            View = new DataGridView
            {
                Dock = DockStyle.Fill,
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                RowHeadersVisible = false,
                SelectionMode = DataGridViewSelectionMode.FullRowSelect,
                MultiSelect = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
            };
            Controls.Add(View);
            DisplayLayout = new UltraGridLayout(this);
            Rows = new RowsCollection(this);
            View.CurrentCellChanged += (s, e) => OnCurrentRowChanged();
        }

        public event InitializeLayoutEventHandler InitializeLayout;
        public event EventHandler AfterRowActivate;

        internal DataGridView View { get; private set; }

        public UltraGridLayout DisplayLayout { get; private set; }
        public RowsCollection Rows { get; private set; }

        /// <summary>A list of plain values (strings, numbers) gives one row per value; anything else binds as a DataGridView does.</summary>
        public object DataSource
        {
            get { return dataSource; }
            set
            {
                dataSource = value;
                View.DataSource = null;
                View.Columns.Clear();
                View.Rows.Clear();
                activeIndex = -1;
                IList list = value as IList;
                if (list != null && IsPlainList(list))
                {
                    UltraGridColumn first = DisplayLayout.Bands.Count > 0 && DisplayLayout.Bands[0].Columns.Count > 0 ? DisplayLayout.Bands[0].Columns[0] : null;
                    View.Columns.Add("Value", first == null ? "Value" : first.Header.Caption);
                    foreach (object item in list)
                        View.Rows.Add(item);
                }
                else if (value != null)
                {
                    View.DataSource = value;
                }
                InitializeLayout?.Invoke(this, new InitializeLayoutEventArgs(DisplayLayout));
                ApplyLayout();
            }
        }

        /// <summary>The row with the focus, or null.</summary>
        public UltraGridRow ActiveRow
        {
            get
            {
                int i = View.CurrentCell == null ? -1 : View.CurrentCell.RowIndex;
                return i < 0 ? null : new UltraGridRow(i);
            }
            set
            {
                if (value == null || value.Index >= View.Rows.Count)
                {
                    View.ClearSelection();
                    return;
                }
                DataGridViewRow row = View.Rows[value.Index];
                if (row.Cells.Count > 0)
                    View.CurrentCell = row.Cells[0];
                row.Selected = true;
            }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
            ApplyLayout();
        }

        internal void ApplyLayout()
        {
            UltraGridOverride o = DisplayLayout.Override;
            View.ReadOnly = o.AllowUpdate == DefaultableBoolean.False || o.CellClickAction == CellClickAction.RowSelect;
            View.SelectionMode = o.CellClickAction == CellClickAction.RowSelect || o.SelectTypeRow == SelectType.Single ? DataGridViewSelectionMode.FullRowSelect : DataGridViewSelectionMode.CellSelect;
            if (DisplayLayout.Bands.Count > 0)
                View.ColumnHeadersVisible = DisplayLayout.Bands[0].ColHeadersVisible;
        }

        private void OnCurrentRowChanged()
        {
            int i = View.CurrentCell == null ? -1 : View.CurrentCell.RowIndex;
            if (i == activeIndex)
                return;
            activeIndex = i;
            if (i >= 0)
                AfterRowActivate?.Invoke(this, EventArgs.Empty);
        }

        private static bool IsPlainList(IList list)
        {
            Type t = list.GetType();
            Type item = t.IsArray ? t.GetElementType() : (t.IsGenericType ? t.GetGenericArguments()[0] : null);
            return item != null && (item.IsPrimitive || item == typeof(string) || item == typeof(decimal));
        }
    }
}
