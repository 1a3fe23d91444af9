// Stand-in for the Infragistics WinForms list view (Infragistics.Win.UltraWinListView), on a WinForms
// ListView in details view: keyed items with a value and one sub-item per sub-item column, item
// images, and selection events (a cancelled change is undone).
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Infragistics.Shared
{
    /// <summary>Base of the keyed objects of the list view.</summary>
    public abstract class KeyedSubObjectBase
    {
        public string Key { get; set; }
        public object Tag { get; set; }
    }
}

namespace Infragistics.Win.UltraWinListView
{
    public enum UltraListViewStyle { Details, List, Icons, Tiles, Thumbnails }
    public enum SelectionType { Default, None, Single, Extended }

    public delegate void ItemSelectionChangedEventHandler(object sender, ItemSelectionChangedEventArgs e);
    public delegate void ItemSelectionChangingEventHandler(object sender, ItemSelectionChangingEventArgs e);

    public class ItemSelectionChangedEventArgs : EventArgs
    {
        public ItemSelectionChangedEventArgs(UltraListViewItem[] selected)
        {
            SelectedItems = new List<UltraListViewItem>(selected);
        }

        public List<UltraListViewItem> SelectedItems { get; private set; }
    }

    public class ItemSelectionChangingEventArgs : CancelEventArgs
    {
        public ItemSelectionChangingEventArgs(UltraListViewItem[] selected)
        {
            SelectedItems = new List<UltraListViewItem>(selected);
        }

        public List<UltraListViewItem> SelectedItems { get; private set; }
    }

    public class UltraListViewSubItemColumn : Shared.KeyedSubObjectBase
    {
        public string Text { get; set; }
        public int Width { get; set; } = 100;
    }

    public class UltraListViewMainColumn
    {
        internal Action Changed;
        private string text = "";

        public string Text
        {
            get { return text; }
            set { text = value; Changed?.Invoke(); }
        }
    }

    public class UltraListViewSubItem
    {
        internal Action Changed;
        private object value;

        public object Value
        {
            get { return value; }
            set { this.value = value; Changed?.Invoke(); }
        }
    }

    public class UltraListViewSubItemsCollection
    {
        private readonly Dictionary<string, UltraListViewSubItem> items = new Dictionary<string, UltraListViewSubItem>();
        internal Action Changed;

        public UltraListViewSubItem this[UltraListViewSubItemColumn column]
        {
            get { return this[column.Key ?? ""]; }
        }

        public UltraListViewSubItem this[string key]
        {
            get
            {
                UltraListViewSubItem s;
                if (!items.TryGetValue(key, out s))
                {
                    s = new UltraListViewSubItem { Changed = () => Changed?.Invoke() };
                    items[key] = s;
                }
                return s;
            }
        }
    }

    public class UltraListViewItem : Shared.KeyedSubObjectBase
    {
        private object value;
        internal UltraListView owner;
        internal readonly ListViewItem view = new ListViewItem();

        public UltraListViewItem(string key)
        {
            Key = key;
            Appearance = new Appearance();
            SubItems = new UltraListViewSubItemsCollection { Changed = () => owner?.Sync(this) };
            view.Tag = this;
        }

        public UltraListViewItem(string key, object value) : this(key)
        {
            this.value = value;
        }

        public Appearance Appearance { get; private set; }
        public UltraListViewSubItemsCollection SubItems { get; private set; }

        public object Value
        {
            get { return value; }
            set { this.value = value; owner?.Sync(this); }
        }
    }

    public class UltraListViewItemsCollection : KeyedCollectionBase<UltraListViewItem>
    {
        private readonly UltraListView owner;

        internal UltraListViewItemsCollection(UltraListView owner) : base(i => i.Key)
        {
            this.owner = owner;
        }

        internal override void OnAdding(UltraListViewItem item)
        {
            item.owner = owner;
            owner.AddView(item);
        }

        internal override void OnRemoved(UltraListViewItem item)
        {
            owner.RemoveView(item);
            item.owner = null;
        }

        public UltraListViewItem Add(UltraListViewItem item)
        {
            AddItem(item);
            return item;
        }

        public UltraListViewItem Add(string key, object value)
        {
            return Add(new UltraListViewItem(key, value));
        }
    }

    public class UltraListViewSubItemColumnsCollection : KeyedCollectionBase<UltraListViewSubItemColumn>
    {
        internal UltraListViewSubItemColumnsCollection(UltraListView owner) : base(c => c.Key)
        {
            Changed += (s, e) => owner.SyncColumns();
        }

        public UltraListViewSubItemColumn Add(UltraListViewSubItemColumn column)
        {
            AddItem(column);
            return column;
        }
    }

    public class UltraListViewSelectedItemsCollection : IEnumerable<UltraListViewItem>
    {
        private readonly UltraListView owner;

        internal UltraListViewSelectedItemsCollection(UltraListView owner)
        {
            this.owner = owner;
        }

        private IEnumerable<UltraListViewItem> Selected
        {
            get { return owner.List.SelectedItems.Cast<ListViewItem>().Select(v => (UltraListViewItem)v.Tag); }
        }

        public int Count
        {
            get { return owner.List.SelectedItems.Count; }
        }

        public UltraListViewItem this[int index]
        {
            get { return Selected.ElementAt(index); }
        }

        public void Add(UltraListViewItem item)
        {
            item.view.Selected = true;
            item.view.Focused = true;
            item.view.EnsureVisible();
        }

        public void Clear()
        {
            foreach (ListViewItem v in owner.List.SelectedItems.Cast<ListViewItem>().ToList())
                v.Selected = false;
        }

        public IEnumerator<UltraListViewItem> GetEnumerator()
        {
            return Selected.ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class UltraListViewItemSettings
    {
        internal Action Changed;
        private bool hideSelection = true;
        private SelectionType selectionType;

        public bool HideSelection
        {
            get { return hideSelection; }
            set { hideSelection = value; Changed?.Invoke(); }
        }

        public SelectionType SelectionType
        {
            get { return selectionType; }
            set { selectionType = value; Changed?.Invoke(); }
        }
    }

    public class UltraListViewDetailsSettings
    {
        internal Action Changed;
        private bool fullRowSelect;
        private Size imageSize = new Size(16, 16);

        public bool FullRowSelect
        {
            get { return fullRowSelect; }
            set { fullRowSelect = value; Changed?.Invoke(); }
        }

        public Size ImageSize
        {
            get { return imageSize; }
            set { imageSize = value; Changed?.Invoke(); }
        }
    }

    public class UltraListView : Control, ISupportInitialize
    {
        private readonly ImageList images = new ImageList();
        private UltraListViewItem[] lastSelection = new UltraListViewItem[0];
        private bool reverting;
        private UltraListViewStyle view;

        public UltraListView()
        {
            List = new ListView { Dock = DockStyle.Fill, View = System.Windows.Forms.View.Details, HideSelection = true, MultiSelect = true };
            List.SmallImageList = images;
            Controls.Add(List);
            Items = new UltraListViewItemsCollection(this);
            SubItemColumns = new UltraListViewSubItemColumnsCollection(this);
            SelectedItems = new UltraListViewSelectedItemsCollection(this);
            MainColumn = new UltraListViewMainColumn { Changed = SyncColumns };
            ItemSettings = new UltraListViewItemSettings { Changed = SyncSettings };
            ViewSettingsDetails = new UltraListViewDetailsSettings { Changed = SyncSettings };
            List.SelectedIndexChanged += (s, e) => OnListSelectionChanged();
            SyncColumns();
        }

        public event ItemSelectionChangedEventHandler ItemSelectionChanged;
        public event ItemSelectionChangingEventHandler ItemSelectionChanging;

        internal ListView List { get; private set; }

        public UltraListViewItemsCollection Items { get; private set; }
        public UltraListViewSubItemColumnsCollection SubItemColumns { get; private set; }
        public UltraListViewSelectedItemsCollection SelectedItems { get; private set; }
        public UltraListViewMainColumn MainColumn { get; private set; }
        public UltraListViewItemSettings ItemSettings { get; private set; }
        public UltraListViewDetailsSettings ViewSettingsDetails { get; private set; }

        public UltraListViewStyle View
        {
            get { return view; }
            set
            {
                view = value;
                List.View = value == UltraListViewStyle.List ? System.Windows.Forms.View.List : value == UltraListViewStyle.Details ? System.Windows.Forms.View.Details : System.Windows.Forms.View.LargeIcon;
            }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        /// <summary>Shows every item's value, sub-items and image again.</summary>
        public override void Refresh()
        {
            foreach (UltraListViewItem item in Items)
                Sync(item);
            base.Refresh();
        }

        internal void AddView(UltraListViewItem item)
        {
            Sync(item);
            List.Items.Add(item.view);
        }

        internal void RemoveView(UltraListViewItem item)
        {
            List.Items.Remove(item.view);
        }

        internal void Sync(UltraListViewItem item)
        {
            ListViewItem v = item.view;
            v.Text = item.Value == null ? "" : item.Value.ToString();
            while (v.SubItems.Count < SubItemColumns.Count + 1)
                v.SubItems.Add("");
            for (int i = 0; i < SubItemColumns.Count; i++)
            {
                object value = item.SubItems[SubItemColumns[i]].Value;
                v.SubItems[i + 1].Text = value == null ? "" : value.ToString();
            }
            Image image = item.Appearance.ImageAsImage;
            if (image != null && ViewSettingsDetails.ImageSize.Width > 0)
            {
                string key = image.GetHashCode().ToString();
                if (!images.Images.ContainsKey(key))
                    images.Images.Add(key, image);
                v.ImageKey = key;
            }
        }

        internal void SyncColumns()
        {
            List.Columns.Clear();
            List.Columns.Add(MainColumn.Text, 150);
            foreach (UltraListViewSubItemColumn c in SubItemColumns)
                List.Columns.Add(c.Key, c.Text, c.Width);
            foreach (UltraListViewItem item in Items)
                Sync(item);
        }

        private void SyncSettings()
        {
            List.HideSelection = ItemSettings.HideSelection;
            List.MultiSelect = ItemSettings.SelectionType != SelectionType.Single;
            List.FullRowSelect = ViewSettingsDetails.FullRowSelect;
            Size size = ViewSettingsDetails.ImageSize;
            if (size.Width > 0 && size.Height > 0)
                images.ImageSize = size;
        }

        /// <summary>Asks Changing first; a cancelled change puts the earlier selection back.</summary>
        private void OnListSelectionChanged()
        {
            if (reverting)
                return;
            UltraListViewItem[] now = SelectedItems.ToArray();
            if (now.SequenceEqual(lastSelection))
                return;
            var changing = new ItemSelectionChangingEventArgs(now);
            ItemSelectionChanging?.Invoke(this, changing);
            if (changing.Cancel)
            {
                reverting = true;
                try
                {
                    SelectedItems.Clear();
                    foreach (UltraListViewItem item in lastSelection)
                        if (Items.Contains(item))
                            item.view.Selected = true;
                }
                finally
                {
                    reverting = false;
                }
                return;
            }
            lastSelection = now;
            ItemSelectionChanged?.Invoke(this, new ItemSelectionChangedEventArgs(now));
        }
    }
}
