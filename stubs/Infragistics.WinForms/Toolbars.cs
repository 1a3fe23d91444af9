// Stand-in for the Infragistics WinForms toolbars manager (Infragistics.Win.UltraWinToolbars): the
// model of tools, ribbon tabs and groups, contextual tabs, application menu, quick access toolbar and
// classic toolbars. Tools with the same key share one set of properties with the root tool in
// UltraToolbarsManager.Tools, as the code expects. The UltraToolbarsDockArea (ToolbarsView.cs) shows
// the model as WinForms controls and raises ToolClick.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinToolbars
{
    public enum DockedPosition { Top, Bottom, Left, Right, Floating }
    public enum ToolbarStyle { Default, Office2003, Office2007, Office2010 }
    public enum FormDisplayStyle { Default, Standard, RoundedFixed, RoundedSizable }
    public enum ToolDisplayStyle { DefaultForToolType, ImageOnlyOnToolbars, TextOnlyAlways, TextOnlyInMenus, ImageAndText }
    public enum RibbonToolSize { Default, ImageOnly, Normal, Large }
    public enum StateButtonMenuDisplayStyle { DisplayCheckmark, DisplayToolImage }
    public enum StateButtonToolbarDisplayStyle { Default, StateButton, Glyph }
    public enum GrabHandleStyle { Default, None, Standard }

    public delegate void ToolClickEventHandler(object sender, ToolClickEventArgs e);
    public delegate void ToolEventHandler(object sender, ToolEventArgs e);

    public class ToolEventArgs : EventArgs
    {
        public ToolEventArgs(ToolBase tool)
        {
            Tool = tool;
        }

        public ToolBase Tool { get; private set; }
    }

    public class ToolClickEventArgs : ToolEventArgs
    {
        public ToolClickEventArgs(ToolBase tool, ListToolItem listToolItem) : base(tool)
        {
            ListToolItem = listToolItem;
        }

        public ListToolItem ListToolItem { get; private set; }
    }

    /// <summary>Anything that holds tools and can say which manager it belongs to.</summary>
    internal interface IToolOwner
    {
        UltraToolbarsManager Manager { get; }
    }

    public class ToolAppearances
    {
        private Appearance appearance;

        internal Action Changed;

        public Appearance Appearance
        {
            get { return appearance ?? (appearance = new Appearance()); }
            set { appearance = value; Changed?.Invoke(); }
        }

        internal Image Image
        {
            get { return appearance == null ? null : appearance.ImageAsImage; }
        }
    }

    public class ToolPropsBase
    {
        private string caption = "";
        internal Action Changed;

        public string Caption
        {
            get { return caption; }
            set { caption = value; Changed?.Invoke(); }
        }
    }

    /// <summary>Properties shared by every instance of a tool key.</summary>
    public class SharedProps : ToolPropsBase
    {
        private bool enabled = true;
        private bool visible = true;
        private bool isChecked;

        internal SharedProps()
        {
            AppearancesLarge = new ToolAppearances { Changed = () => Changed?.Invoke() };
            AppearancesSmall = new ToolAppearances { Changed = () => Changed?.Invoke() };
        }

        public bool Enabled
        {
            get { return enabled; }
            set { if (enabled != value) { enabled = value; Changed?.Invoke(); } }
        }

        public bool Visible
        {
            get { return visible; }
            set { if (visible != value) { visible = value; Changed?.Invoke(); } }
        }

        public string Category { get; set; }
        public ToolDisplayStyle DisplayStyle { get; set; }
        public Shortcut Shortcut { get; set; }
        public string ToolTipText { get; set; }
        public ToolAppearances AppearancesLarge { get; private set; }
        public ToolAppearances AppearancesSmall { get; private set; }

        internal bool Checked
        {
            get { return isChecked; }
            set { isChecked = value; Changed?.Invoke(); }
        }
    }

    /// <summary>Properties of one placement of a tool.</summary>
    public class InstanceProps
    {
        public bool IsFirstInGroup { get; set; }
        public RibbonToolSize MinimumSizeOnRibbon { get; set; }
    }

    public abstract class ToolBase
    {
        private readonly SharedProps ownShared = new SharedProps();
        internal IToolOwner owner;
        private Control control;

        protected ToolBase(string key)
        {
            Key = key;
            InstanceProps = new InstanceProps();
            ownShared.Changed = () => Manager?.NotifyChanged();
        }

        public string Key { get; set; }

        public InstanceProps InstanceProps { get; private set; }

        /// <summary>The shared properties of the root tool with this key, or this tool's own when there is none.</summary>
        public SharedProps SharedProps
        {
            get
            {
                UltraToolbarsManager m = Manager;
                if (m != null)
                {
                    ToolBase root = m.Tools[Key];
                    if (root != null && root != this)
                        return root.ownShared;
                }
                return ownShared;
            }
        }

        public SharedProps SharedPropsInternal
        {
            get { return SharedProps; }
        }

        /// <summary>The control a container tool hosts.</summary>
        public Control Control
        {
            get { return control; }
            set { control = value; Manager?.NotifyChanged(); }
        }

        internal UltraToolbarsManager Manager
        {
            get { return owner == null ? null : owner.Manager; }
        }

        /// <summary>A new tool of the same kind and key, to place elsewhere.</summary>
        internal ToolBase CreateInstance()
        {
            return (ToolBase)Activator.CreateInstance(GetType(), Key);
        }

        internal Image ImageFor(bool large)
        {
            SharedProps p = SharedProps;
            Image img = large ? (p.AppearancesLarge.Image ?? p.AppearancesSmall.Image) : (p.AppearancesSmall.Image ?? p.AppearancesLarge.Image);
            return img;
        }
    }

    public class ButtonTool : ToolBase
    {
        public ButtonTool(string key) : base(key)
        {
        }
    }

    public class StateButtonTool : ToolBase
    {
        public StateButtonTool(string key) : base(key)
        {
        }

        public StateButtonTool(string key, string optionSetKey) : base(key)
        {
        }

        public StateButtonMenuDisplayStyle MenuDisplayStyle { get; set; }

        public StateButtonToolbarDisplayStyle ToolbarDisplayStyle { get; set; }

        /// <summary>Changing the state raises the manager's ToolClick, as a click on the button does.</summary>
        public bool Checked
        {
            get { return SharedProps.Checked; }
            set
            {
                if (SharedProps.Checked == value)
                    return;
                SharedProps.Checked = value;
                Manager?.OnToolClick(this, null);
            }
        }
    }

    public class LabelTool : ToolBase
    {
        public LabelTool(string key) : base(key)
        {
        }
    }

    public class TextBoxTool : ToolBase
    {
        public TextBoxTool(string key) : base(key)
        {
        }

        public string Text { get; set; }
    }

    public class ComboBoxTool : ToolBase
    {
        public ComboBoxTool(string key) : base(key)
        {
        }
    }

    public class ControlContainerTool : ToolBase
    {
        public ControlContainerTool(string key) : base(key)
        {
        }
    }

    public class ListToolItem
    {
        public ListToolItem(string key, string text)
        {
            Key = key;
            Text = text;
        }

        public string Key { get; private set; }
        public string Text { get; set; }
    }

    public class ListToolItemsCollection : KeyedCollectionBase<ListToolItem>
    {
        internal ListToolItemsCollection() : base(i => i.Key)
        {
        }

        public ListToolItem Add(string key, string text)
        {
            var item = new ListToolItem(key, text);
            AddItem(item);
            return item;
        }
    }

    public class ListTool : ToolBase
    {
        public ListTool(string key) : base(key)
        {
            ListToolItems = new ListToolItemsCollection();
            ListToolItems.Changed += (s, e) => Manager?.NotifyChanged();
        }

        public bool DisplayCheckmark { get; set; }

        /// <summary>The items of the root tool with this key, so every placement lists the same.</summary>
        public ListToolItemsCollection ListToolItems
        {
            get
            {
                ListTool root = Manager == null ? null : Manager.Tools[Key] as ListTool;
                return root != null && root != this ? root.ListToolItems : ownItems;
            }
            private set { ownItems = value; }
        }

        private ListToolItemsCollection ownItems;
    }

    public class PopupMenuSettings
    {
        public Appearance Appearance { get; set; }
        public ToolDisplayStyle ToolDisplayStyle { get; set; }
    }

    public class PopupMenuTool : ToolBase, IToolOwner
    {
        public PopupMenuTool(string key) : base(key)
        {
            Tools = new ToolsCollection(this);
            Settings = new PopupMenuSettings();
        }

        public ToolsCollection Tools { get; private set; }

        public PopupMenuSettings Settings { get; private set; }

        UltraToolbarsManager IToolOwner.Manager
        {
            get { return Manager; }
        }
    }

    public class PopupColorPickerTool : ToolBase
    {
        private Color selectedColor;

        public PopupColorPickerTool(string key) : base(key)
        {
        }

        public event ToolEventHandler ToolValueChanged;

        public Color SelectedColor
        {
            get { return selectedColor; }
            set
            {
                if (selectedColor == value)
                    return;
                selectedColor = value;
                ToolValueChanged?.Invoke(this, new ToolEventArgs(this));
            }
        }
    }

    /// <summary>A list of tools placed somewhere (a group, a toolbar, a menu area, or the manager's root tools).</summary>
    public class ToolsCollection : KeyedCollectionBase<ToolBase>
    {
        private readonly IToolOwner owner;

        internal ToolsCollection(IToolOwner owner) : base(t => t.Key)
        {
            this.owner = owner;
            Changed += (s, e) => owner.Manager?.NotifyChanged();
        }

        internal override void OnAdding(ToolBase item)
        {
            item.owner = owner;
        }

        public void Add(ToolBase tool)
        {
            AddItem(tool);
        }
    }

    public class QuickAccessToolsCollection : ToolsCollection
    {
        private readonly IToolOwner owner;

        internal QuickAccessToolsCollection(IToolOwner owner) : base(owner)
        {
            this.owner = owner;
        }

        /// <summary>Places an instance of the root tool with this key; an unknown key throws.</summary>
        public ToolBase AddTool(string key)
        {
            UltraToolbarsManager m = owner.Manager;
            ToolBase root = m == null ? null : m.Tools[key];
            if (root == null)
                throw new ArgumentException("No tool with the key '" + key + "' exists.", "key");
            ToolBase instance = root.CreateInstance();
            Add(instance);
            return instance;
        }
    }

    public class RibbonGroup : IToolOwner
    {
        private string caption;
        private bool visible = true;
        internal RibbonTab tab;

        public RibbonGroup(string key)
        {
            Key = key;
            Tools = new ToolsCollection(this);
        }

        public string Key { get; private set; }

        public string Caption
        {
            get { return caption; }
            set { caption = value; Manager?.NotifyChanged(); }
        }

        public bool Visible
        {
            get { return visible; }
            set { visible = value; Manager?.NotifyChanged(); }
        }

        public ToolsCollection Tools { get; private set; }

        public UltraToolbarsManager Manager
        {
            get { return tab == null || tab.ribbon == null ? null : tab.ribbon.Manager; }
        }
    }

    public class RibbonGroupCollection : KeyedCollectionBase<RibbonGroup>
    {
        private readonly RibbonTab tab;

        internal RibbonGroupCollection(RibbonTab tab) : base(g => g.Key)
        {
            this.tab = tab;
            Changed += (s, e) => tab.ribbon?.Manager?.NotifyChanged();
        }

        internal override void OnAdding(RibbonGroup item)
        {
            item.tab = tab;
        }

        public RibbonGroup Add(RibbonGroup group)
        {
            AddItem(group);
            return group;
        }
    }

    public class RibbonTab
    {
        private string caption;
        internal Ribbon ribbon;
        internal ContextualTabGroup contextualTabGroup;

        public RibbonTab(string key)
        {
            Key = key;
            Groups = new RibbonGroupCollection(this);
        }

        public string Key { get; private set; }

        public string Caption
        {
            get { return caption; }
            set { caption = value; ribbon?.Manager?.NotifyChanged(); }
        }

        public RibbonGroupCollection Groups { get; private set; }

        /// <summary>A tab shows unless it belongs to a hidden contextual group.</summary>
        internal bool IsShown
        {
            get { return contextualTabGroup == null || contextualTabGroup.Visible; }
        }
    }

    public class RibbonTabCollection : KeyedCollectionBase<RibbonTab>
    {
        private readonly Ribbon ribbon;
        private readonly ContextualTabGroup group;

        internal RibbonTabCollection(Ribbon ribbon, ContextualTabGroup group) : base(t => t.Key)
        {
            this.ribbon = ribbon;
            this.group = group;
            Changed += (s, e) => Ribbon?.Manager?.NotifyChanged();
        }

        private Ribbon Ribbon
        {
            get { return ribbon ?? group?.ribbon; }
        }

        internal override void OnAdding(RibbonTab item)
        {
            if (ribbon != null)
                item.ribbon = ribbon;
            if (group != null)
                item.contextualTabGroup = group;
        }
    }

    public class ContextualTabGroup
    {
        private bool visible = true;
        internal Ribbon ribbon;

        public ContextualTabGroup(string key, string caption)
        {
            Key = key;
            Caption = caption;
            Tabs = new RibbonTabCollection(null, this);
        }

        public string Key { get; private set; }
        public string Caption { get; set; }
        public RibbonTabCollection Tabs { get; private set; }

        public bool Visible
        {
            get { return visible; }
            set { visible = value; ribbon?.Manager?.NotifyChanged(); }
        }
    }

    public class ContextualTabGroupCollection : KeyedCollectionBase<ContextualTabGroup>
    {
        private readonly Ribbon ribbon;

        internal ContextualTabGroupCollection(Ribbon ribbon) : base(g => g.Key)
        {
            this.ribbon = ribbon;
        }

        internal override void OnAdding(ContextualTabGroup item)
        {
            item.ribbon = ribbon;
        }

        public ContextualTabGroup Add(ContextualTabGroup group)
        {
            AddItem(group);
            return group;
        }
    }

    public class ApplicationMenuArea : IToolOwner
    {
        private readonly Ribbon ribbon;

        internal ApplicationMenuArea(Ribbon ribbon)
        {
            this.ribbon = ribbon;
            NonInheritedTools = new ToolsCollection(this);
        }

        public ToolsCollection NonInheritedTools { get; private set; }

        public UltraToolbarsManager Manager
        {
            get { return ribbon.Manager; }
        }
    }

    public class ApplicationMenu
    {
        internal ApplicationMenu(Ribbon ribbon)
        {
            ToolAreaLeft = new ApplicationMenuArea(ribbon);
            ToolAreaRight = new ApplicationMenuArea(ribbon);
            FooterToolbar = new ApplicationMenuArea(ribbon);
        }

        public ApplicationMenuArea ToolAreaLeft { get; private set; }
        public ApplicationMenuArea ToolAreaRight { get; private set; }
        public ApplicationMenuArea FooterToolbar { get; private set; }
    }

    public class QuickAccessToolbar : IToolOwner
    {
        private readonly Ribbon ribbon;

        internal QuickAccessToolbar(Ribbon ribbon)
        {
            this.ribbon = ribbon;
            Tools = new QuickAccessToolsCollection(this);
        }

        public QuickAccessToolsCollection Tools { get; private set; }

        public UltraToolbarsManager Manager
        {
            get { return ribbon.Manager; }
        }
    }

    public class Ribbon
    {
        private bool visible;
        private bool isMinimized;
        private RibbonTab selectedTab;
        private Image applicationMenuButtonImage;

        internal Ribbon(UltraToolbarsManager manager)
        {
            Manager = manager;
            ApplicationMenu = new ApplicationMenu(this);
            QuickAccessToolbar = new QuickAccessToolbar(this);
            NonInheritedRibbonTabs = new RibbonTabCollection(this, null);
            ContextualTabGroups = new ContextualTabGroupCollection(this);
        }

        internal UltraToolbarsManager Manager { get; private set; }

        public ApplicationMenu ApplicationMenu { get; private set; }
        public QuickAccessToolbar QuickAccessToolbar { get; private set; }
        public RibbonTabCollection NonInheritedRibbonTabs { get; private set; }
        public ContextualTabGroupCollection ContextualTabGroups { get; private set; }

        public Image ApplicationMenuButtonImage
        {
            get { return applicationMenuButtonImage; }
            set { applicationMenuButtonImage = value; Manager.NotifyChanged(); }
        }

        public bool Visible
        {
            get { return visible; }
            set { visible = value; Manager.NotifyChanged(); }
        }

        public bool IsMinimized
        {
            get { return isMinimized; }
            set { isMinimized = value; Manager.NotifyChanged(); }
        }

        /// <summary>The selected tab; by default the first tab that shows.</summary>
        public RibbonTab SelectedTab
        {
            get
            {
                if (selectedTab != null && NonInheritedRibbonTabs.Contains(selectedTab) && selectedTab.IsShown)
                    return selectedTab;
                foreach (RibbonTab t in NonInheritedRibbonTabs)
                    if (t.IsShown)
                        return t;
                return null;
            }
            set { selectedTab = value; Manager.NotifyChanged(); }
        }

        /// <summary>Records the user's choice without rebuilding the view that made it.</summary>
        internal void SelectFromView(RibbonTab tab)
        {
            selectedTab = tab;
        }
    }

    public class UltraToolbarSettings
    {
        public DefaultableBoolean AllowCustomize { get; set; }
        public DefaultableBoolean AllowDockBottom { get; set; }
        public DefaultableBoolean AllowDockLeft { get; set; }
        public DefaultableBoolean AllowDockRight { get; set; }
        public DefaultableBoolean AllowDockTop { get; set; }
        public DefaultableBoolean AllowFloating { get; set; }
        public DefaultableBoolean AllowHiding { get; set; }
        public UIElementBorderStyle BorderStyleDocked { get; set; }
        public DefaultableBoolean FillEntireRow { get; set; }
        public GrabHandleStyle GrabHandleStyle { get; set; }
        public DefaultableBoolean ShowToolTips { get; set; }
        public ToolDisplayStyle ToolDisplayStyle { get; set; }
        public Appearance Appearance { get; set; }
    }

    /// <summary>A classic toolbar, shown docked at the top when the ribbon is not visible.</summary>
    public class UltraToolbar : IToolOwner
    {
        internal UltraToolbarsManager manager;

        public UltraToolbar(string key)
        {
            Key = key;
            NonInheritedTools = new ToolsCollection(this);
            Settings = new UltraToolbarSettings();
        }

        public string Key { get; private set; }
        public string Text { get; set; }
        public int DockedColumn { get; set; }
        public int DockedRow { get; set; }
        public bool IsMainMenuBar { get; set; }
        public ToolsCollection NonInheritedTools { get; private set; }
        public UltraToolbarSettings Settings { get; private set; }

        public UltraToolbarsManager Manager
        {
            get { return manager; }
        }
    }

    public class UltraToolbarsCollection : KeyedCollectionBase<UltraToolbar>
    {
        private readonly UltraToolbarsManager manager;

        internal UltraToolbarsCollection(UltraToolbarsManager manager) : base(t => t.Key)
        {
            this.manager = manager;
            Changed += (s, e) => manager.NotifyChanged();
        }

        internal override void OnAdding(UltraToolbar item)
        {
            item.manager = manager;
        }
    }

    public class UltraToolbarsManager : Component, ISupportInitialize, IToolOwner
    {
        private readonly List<UltraToolbarsDockArea> dockAreas = new List<UltraToolbarsDockArea>();
        private int initLevel;

        public UltraToolbarsManager(IContainer container)
        {
            container?.Add(this);
            Ribbon = new Ribbon(this);
            Tools = new ToolsCollection(this);
            Toolbars = new UltraToolbarsCollection(this);
            Appearance = new Appearance();
        }

        public event ToolClickEventHandler ToolClick;

        public Ribbon Ribbon { get; private set; }
        public ToolsCollection Tools { get; private set; }
        public UltraToolbarsCollection Toolbars { get; private set; }
        public Appearance Appearance { get; set; }
        public DefaultableBoolean AlwaysShowMenusExpanded { get; set; }
        public int DesignerFlags { get; set; }
        public Control DockWithinContainer { get; set; }
        public Type DockWithinContainerBaseType { get; set; }
        public FormDisplayStyle FormDisplayStyle { get; set; }
        public int ShowFullMenusDelay { get; set; }
        public ToolbarStyle Style { get; set; }
        public DefaultableBoolean UseFlatMode { get; set; }
        public bool UseLargeImagesOnMenu { get; set; }
        public bool UseLargeImagesOnToolbar { get; set; }
        public bool Visible { get; set; } = true;

        UltraToolbarsManager IToolOwner.Manager
        {
            get { return this; }
        }

        public void BeginInit()
        {
            initLevel++;
        }

        public void EndInit()
        {
            if (initLevel > 0)
                initLevel--;
            NotifyChanged();
        }

        internal void Register(UltraToolbarsDockArea area)
        {
            if (!dockAreas.Contains(area))
                dockAreas.Add(area);
        }

        internal void Unregister(UltraToolbarsDockArea area)
        {
            dockAreas.Remove(area);
        }

        /// <summary>Tells the dock areas to show the model again.</summary>
        internal void NotifyChanged()
        {
            if (initLevel > 0)
                return;
            foreach (UltraToolbarsDockArea area in dockAreas.ToArray())
                area.Refresh(false);
        }

        /// <summary>Raises ToolClick; listItem is the clicked entry of a list tool.</summary>
        internal void OnToolClick(ToolBase tool, ListToolItem listItem)
        {
            ToolClick?.Invoke(this, new ToolClickEventArgs(tool, listItem));
        }

        protected override void Dispose(bool disposing)
        {
            dockAreas.Clear();
            base.Dispose(disposing);
        }
    }
}
