// Stand-in for the Infragistics WinForms toolbars dock area: the control that shows a toolbars
// manager on a form. The top area shows the ribbon (application menu, quick access tools, one tab
// page per shown tab, one box per visible group with a button per visible tool); with no ribbon it
// shows the classic toolbars. Clicks raise the manager's ToolClick.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinToolbars
{
    public class UltraToolbarsDockArea : Control
    {
        private UltraToolbarsManager manager;
        private DockedPosition dockedPosition = DockedPosition.Top;
        private bool refreshPending;
        private readonly System.Collections.Generic.List<Control> hosted = new System.Collections.Generic.List<Control>();

        public UltraToolbarsDockArea()
        {
            Dock = DockStyle.Top;
        }

        public int InitialResizeAreaExtent { get; set; }

        public DockedPosition DockedPosition
        {
            get { return dockedPosition; }
            set
            {
                dockedPosition = value;
                switch (value)
                {
                    case DockedPosition.Left: Dock = DockStyle.Left; break;
                    case DockedPosition.Right: Dock = DockStyle.Right; break;
                    case DockedPosition.Bottom: Dock = DockStyle.Bottom; break;
                    default: Dock = DockStyle.Top; break;
                }
            }
        }

        public UltraToolbarsManager ToolbarsManager
        {
            get { return manager; }
            set
            {
                manager?.Unregister(this);
                manager = value;
                manager?.Register(this);
                Refresh(false);
            }
        }

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            OuterDocking.Watch(Parent);
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            Rebuild();
        }

        /// <summary>Shows the model again: at once when asked or before the handle exists, else once the message queue runs.</summary>
        internal void Refresh(bool now)
        {
            if (now || !IsHandleCreated)
            {
                Rebuild();
                return;
            }
            if (refreshPending)
                return;
            refreshPending = true;
            BeginInvoke((Action)Rebuild);
        }

        private void Rebuild()
        {
            refreshPending = false;
            if (IsDisposed)
                return;
            SuspendLayout();
            // Controls hosted by container tools belong to the caller: take them out before the rest is disposed.
            foreach (Control c in hosted)
                c.Parent?.Controls.Remove(c);
            hosted.Clear();
            foreach (Control c in Controls.Cast())
                c.Dispose();
            Controls.Clear();
            int extent = 0;
            if (manager != null && manager.Visible && dockedPosition == DockedPosition.Top)
            {
                if (manager.Ribbon.Visible)
                {
                    extent = BuildRibbon();
                }
                else
                {
                    foreach (UltraToolbar tb in manager.Toolbars)
                    {
                        ToolStrip strip = BuildToolbar(tb);
                        Controls.Add(strip);
                        strip.BringToFront();
                        extent += strip.PreferredSize.Height;
                    }
                }
            }
            if (Dock == DockStyle.Left || Dock == DockStyle.Right)
                Width = extent;
            else
                Height = extent;
            ResumeLayout(true);
        }

        private int BuildRibbon()
        {
            Ribbon ribbon = manager.Ribbon;
            BackColor = Office2007ColorTable.Back;

            var tabs = new TabControl { Dock = DockStyle.Fill, Name = "RibbonTabs" };
            RibbonTab selected = ribbon.SelectedTab;
            foreach (RibbonTab tab in ribbon.NonInheritedRibbonTabs)
            {
                if (!tab.IsShown)
                    continue;
                var page = new TabPage(tab.Caption ?? tab.Key) { Name = tab.Key, Tag = tab, BackColor = Office2007ColorTable.Light };
                if (!ribbon.IsMinimized)
                {
                    var groups = new FlowLayoutPanel { Dock = DockStyle.Fill, WrapContents = false, AutoScroll = true, Padding = new Padding(2) };
                    foreach (RibbonGroup group in tab.Groups)
                    {
                        if (group.Visible)
                            groups.Controls.Add(BuildGroup(group));
                    }
                    page.Controls.Add(groups);
                }
                tabs.TabPages.Add(page);
                if (tab == selected)
                    tabs.SelectedTab = page;
            }
            tabs.SelectedIndexChanged += (s, e) =>
            {
                if (tabs.SelectedTab != null)
                    ribbon.SelectFromView(tabs.SelectedTab.Tag as RibbonTab);
            };
            Controls.Add(tabs);

            ToolStrip top = BuildApplicationStrip(ribbon);
            Controls.Add(top);
            top.Dock = DockStyle.Top;
            tabs.BringToFront();
            return top.PreferredSize.Height + (ribbon.IsMinimized ? 24 : 122);
        }

        private ToolStrip BuildApplicationStrip(Ribbon ribbon)
        {
            var strip = new ToolStrip { GripStyle = ToolStripGripStyle.Hidden, Name = "ApplicationStrip", BackColor = Office2007ColorTable.Back };
            var menu = new ToolStripDropDownButton(ribbon.ApplicationMenuButtonImage == null ? "Menu" : "")
            {
                Name = "ApplicationMenu",
                Image = ribbon.ApplicationMenuButtonImage,
                ShowDropDownArrow = false,
            };
            AddMenuTools(menu.DropDownItems, ribbon.ApplicationMenu.ToolAreaLeft.NonInheritedTools);
            if (ribbon.ApplicationMenu.ToolAreaRight.NonInheritedTools.Count > 0)
            {
                menu.DropDownItems.Add(new ToolStripSeparator());
                AddMenuTools(menu.DropDownItems, ribbon.ApplicationMenu.ToolAreaRight.NonInheritedTools);
            }
            if (ribbon.ApplicationMenu.FooterToolbar.NonInheritedTools.Count > 0)
            {
                menu.DropDownItems.Add(new ToolStripSeparator());
                AddMenuTools(menu.DropDownItems, ribbon.ApplicationMenu.FooterToolbar.NonInheritedTools);
            }
            strip.Items.Add(menu);
            foreach (ToolBase tool in ribbon.QuickAccessToolbar.Tools)
            {
                if (tool.SharedProps.Visible)
                    strip.Items.Add(BuildStripItem(tool, false));
            }
            return strip;
        }

        private ToolStrip BuildToolbar(UltraToolbar toolbar)
        {
            var strip = new ToolStrip { Dock = DockStyle.Top, Name = toolbar.Key, Text = toolbar.Text };
            if (toolbar.Settings.GrabHandleStyle == GrabHandleStyle.None)
                strip.GripStyle = ToolStripGripStyle.Hidden;
            bool textOnly = toolbar.Settings.ToolDisplayStyle == ToolDisplayStyle.TextOnlyAlways;
            foreach (ToolBase tool in toolbar.NonInheritedTools)
            {
                if (!tool.SharedProps.Visible)
                    continue;
                if (tool.InstanceProps.IsFirstInGroup && strip.Items.Count > 0)
                    strip.Items.Add(new ToolStripSeparator());
                ToolStripItem item = BuildStripItem(tool, manager.UseLargeImagesOnToolbar);
                if (textOnly)
                    item.DisplayStyle = ToolStripItemDisplayStyle.Text;
                strip.Items.Add(item);
            }
            return strip;
        }

        private Control BuildGroup(RibbonGroup group)
        {
            var box = new GroupBox { Text = group.Caption ?? group.Key, Name = group.Key, Height = 90, Padding = new Padding(2), Tag = group };
            var flow = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, WrapContents = true };
            foreach (ToolBase tool in group.Tools)
            {
                if (!tool.SharedProps.Visible)
                    continue;
                Control c = BuildRibbonControl(tool);
                if (c != null)
                    flow.Controls.Add(c);
            }
            box.Controls.Add(flow);
            flow.PerformLayout();
            int right = 40;
            foreach (Control c in flow.Controls)
                right = Math.Max(right, c.Right + c.Margin.Right);
            right = Math.Max(right, TextRenderer.MeasureText(box.Text, box.Font).Width + 12);
            box.Width = right + 8;
            return box;
        }

        /// <summary>The control for one tool on a ribbon group.</summary>
        private Control BuildRibbonControl(ToolBase tool)
        {
            SharedProps p = tool.SharedProps;
            bool large = tool.InstanceProps.MinimumSizeOnRibbon != RibbonToolSize.Normal;
            Control c;
            if (tool is LabelTool)
            {
                c = new Label { Text = p.Caption, AutoSize = true };
            }
            else if (tool is TextBoxTool)
            {
                c = new TextBox { Width = 100 };
            }
            else if (tool is ComboBoxTool)
            {
                c = new ComboBox { Width = 100 };
            }
            else if (tool is ControlContainerTool)
            {
                if (tool.Control == null)
                    return null;
                c = tool.Control;
                if (c.Parent != null)
                    c.Parent.Controls.Remove(c);
                hosted.Add(c);
                return c;
            }
            else if (tool is StateButtonTool)
            {
                var state = (StateButtonTool)tool;
                var check = new CheckBox { Appearance = System.Windows.Forms.Appearance.Button, Checked = state.Checked, AutoCheck = false };
                check.Click += (s, e) => state.Checked = !state.Checked;
                c = check;
                StyleButton(check, tool, large);
            }
            else if (tool is PopupMenuTool)
            {
                var menuTool = (PopupMenuTool)tool;
                var button = new Button();
                StyleButton(button, tool, large);
                button.Click += (s, e) =>
                {
                    var menu = new ContextMenuStrip();
                    AddMenuTools(menu.Items, menuTool.Tools);
                    menu.Show(button, new Point(0, button.Height));
                };
                c = button;
            }
            else
            {
                var button = new Button();
                StyleButton(button, tool, large);
                button.Click += (s, e) => OnClick(tool);
                c = button;
            }
            c.Name = tool.Key;
            c.Tag = tool;
            c.Enabled = p.Enabled;
            return c;
        }

        private static void StyleButton(ButtonBase b, ToolBase tool, bool large)
        {
            Image img = tool.ImageFor(large);
            b.Text = tool.SharedProps.Caption;
            b.Image = img;
            b.FlatStyle = FlatStyle.Flat;
            b.FlatAppearance.BorderSize = 0;
            if (large)
            {
                b.TextImageRelation = TextImageRelation.ImageAboveText;
                b.Size = new Size(Math.Max(56, TextRenderer.MeasureText(b.Text ?? "", b.Font).Width + 10), 60);
            }
            else
            {
                b.TextImageRelation = TextImageRelation.ImageBeforeText;
                b.ImageAlign = ContentAlignment.MiddleLeft;
                b.TextAlign = ContentAlignment.MiddleLeft;
                b.Size = new Size(TextRenderer.MeasureText(b.Text ?? "", b.Font).Width + (img == null ? 10 : img.Width + 14), Math.Max(20, img == null ? 0 : img.Height + 4));
            }
        }

        private ToolStripItem BuildStripItem(ToolBase tool, bool large)
        {
            SharedProps p = tool.SharedProps;
            ToolStripItem item;
            if (tool is PopupMenuTool)
            {
                var dd = new ToolStripDropDownButton(p.Caption, tool.ImageFor(large));
                AddMenuTools(dd.DropDownItems, ((PopupMenuTool)tool).Tools);
                item = dd;
            }
            else if (tool is LabelTool)
            {
                item = new ToolStripLabel(p.Caption);
            }
            else if (tool is PopupColorPickerTool)
            {
                var picker = (PopupColorPickerTool)tool;
                item = new ToolStripButton(p.Caption, tool.ImageFor(large));
                item.Click += (s, e) =>
                {
                    using (var dlg = new ColorDialog { Color = picker.SelectedColor })
                        if (dlg.ShowDialog(this) == DialogResult.OK)
                            picker.SelectedColor = dlg.Color;
                };
            }
            else
            {
                var button = new ToolStripButton(p.Caption, tool.ImageFor(large));
                if (tool is StateButtonTool)
                {
                    var state = (StateButtonTool)tool;
                    button.Checked = state.Checked;
                    button.Click += (s, e) => state.Checked = !state.Checked;
                }
                else
                {
                    button.Click += (s, e) => OnClick(tool);
                }
                item = button;
            }
            item.Name = tool.Key;
            item.Tag = tool;
            item.Enabled = p.Enabled;
            item.ToolTipText = p.ToolTipText;
            return item;
        }

        /// <summary>Menu entries for tools; a list tool gives one entry per list item.</summary>
        private void AddMenuTools(ToolStripItemCollection items, ToolsCollection tools)
        {
            foreach (ToolBase tool in tools)
            {
                if (!tool.SharedProps.Visible)
                    continue;
                if (tool.InstanceProps.IsFirstInGroup && items.Count > 0)
                    items.Add(new ToolStripSeparator());
                if (tool is ListTool)
                {
                    foreach (ListToolItem li in ((ListTool)tool).ListToolItems)
                    {
                        ListToolItem clicked = li;
                        var entry = new ToolStripMenuItem(li.Text) { Name = li.Key, Tag = tool, Enabled = tool.SharedProps.Enabled };
                        entry.Click += (s, e) => manager.OnToolClick(tool, clicked);
                        items.Add(entry);
                    }
                }
                else if (tool is LabelTool)
                {
                    items.Add(new ToolStripLabel(tool.SharedProps.Caption) { Name = tool.Key, Font = new Font(Font, FontStyle.Bold) });
                }
                else if (tool is PopupMenuTool)
                {
                    var sub = new ToolStripMenuItem(tool.SharedProps.Caption, tool.ImageFor(false)) { Name = tool.Key, Enabled = tool.SharedProps.Enabled };
                    AddMenuTools(sub.DropDownItems, ((PopupMenuTool)tool).Tools);
                    items.Add(sub);
                }
                else
                {
                    var entry = new ToolStripMenuItem(tool.SharedProps.Caption, tool.ImageFor(false)) { Name = tool.Key, Tag = tool, Enabled = tool.SharedProps.Enabled };
                    if (tool is StateButtonTool)
                    {
                        var state = (StateButtonTool)tool;
                        entry.Checked = state.Checked;
                        entry.Click += (s, e) => state.Checked = !state.Checked;
                    }
                    else
                    {
                        entry.Click += (s, e) => OnClick(tool);
                    }
                    items.Add(entry);
                }
            }
        }

        private void OnClick(ToolBase tool)
        {
            if (tool.SharedProps.Enabled)
                manager.OnToolClick(tool, null);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                manager?.Unregister(this);
            base.Dispose(disposing);
        }
    }

    internal static class ControlCollectionExtensions
    {
        internal static Control[] Cast(this Control.ControlCollection controls)
        {
            var list = new Control[controls.Count];
            controls.CopyTo(list, 0);
            return list;
        }
    }
}

namespace Infragistics.Win
{
    /// <summary>
    /// Keeps the edge controls of a form (toolbar dock areas, dock panes, status bar) outside the
    /// controls that fill the rest, whatever order the form added them in.
    /// </summary>
    internal static class OuterDocking
    {
        private static readonly System.Collections.Generic.HashSet<Control> watched = new System.Collections.Generic.HashSet<Control>();

        internal static void Watch(Control parent)
        {
            if (parent == null || !watched.Add(parent))
                return;
            parent.ControlAdded += (s, e) => Arrange(parent);
            parent.Disposed += (s, e) => watched.Remove(parent);
            Arrange(parent);
        }

        /// <summary>Controls sent to the back are laid out first, so the last one sent is the outermost.</summary>
        internal static void Arrange(Control parent)
        {
            Control[] children = UltraWinToolbars.ControlCollectionExtensions.Cast(parent.Controls);
            foreach (Control c in children)
                if (c is UltraWinDock.DockAreaHost)
                    c.SendToBack();
            foreach (Control c in children)
                if (c is UltraWinToolbars.UltraToolbarsDockArea && c.Dock != DockStyle.Top)
                    c.SendToBack();
            foreach (Control c in children)
                if (c is UltraWinToolbars.UltraToolbarsDockArea && c.Dock == DockStyle.Top)
                    c.SendToBack();
            foreach (Control c in children)
                if (c is UltraWinStatusBar.UltraStatusBar)
                    c.SendToBack();
        }
    }
}
