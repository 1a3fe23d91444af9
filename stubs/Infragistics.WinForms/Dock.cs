// Stand-in for the Infragistics WinForms dock manager (Infragistics.Win.UltraWinDock): dock areas on
// the four edges of a host form and floating windows, each holding control panes (shown as tabs
// when there are several), with a caption and a close button. The layout (which area each pane is
// in, whether it is closed, area sizes) is saved to and loaded from a stream as XML.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;

namespace Infragistics.Win.UltraWinDock
{
    public enum DockedLocation { DockedLeft, DockedRight, DockedTop, DockedBottom, Floating }
    public enum ChildPaneStyle { Default, TabGroup, HorizontalSplit, VerticalSplit, SlidingGroup }
    public enum PaneButton { Close, Pin, Menu, Maximize }
    public enum CaptionStyle { Default, Office2007, VisualStudio2005 }
    public enum WindowStyle { Default, Office2007, VisualStudio2005 }
    public enum DragWindowStyle { Default, Layered, LayeredWithIndicators, Outline }

    public delegate void PaneButtonEventHandler(object sender, PaneButtonEventArgs e);
    public delegate void ControlPaneEventHandler(object sender, ControlPaneEventArgs e);

    public class PaneButtonEventArgs : EventArgs
    {
        public PaneButtonEventArgs(DockablePaneBase pane, PaneButton button)
        {
            Pane = pane;
            Button = button;
        }

        public DockablePaneBase Pane { get; private set; }
        public PaneButton Button { get; private set; }
    }

    public class ControlPaneEventArgs : EventArgs
    {
        public ControlPaneEventArgs(DockableControlPane pane)
        {
            Pane = pane;
        }

        public DockableControlPane Pane { get; private set; }
    }

    public abstract class DockablePaneBase
    {
        private bool closed;
        internal DockableGroupPane parent;
        internal UltraDockManager manager;

        public string Key { get; set; }
        public string Text { get; set; }
        private Size size;

        /// <summary>The size; an edge area shown already takes a new one at once.</summary>
        public Size Size
        {
            get { return size; }
            set { size = value; SizeSet?.Invoke(); }
        }

        internal event Action SizeSet;

        internal UltraDockManager Manager
        {
            get { return manager ?? parent?.Manager; }
        }

        public bool Closed
        {
            get { return closed; }
            set
            {
                if (closed == value)
                    return;
                closed = value;
                Manager?.Refresh();
            }
        }

        /// <summary>Shown when it and every pane holding it are open.</summary>
        public bool IsVisible
        {
            get { return !closed && (parent == null || parent.IsVisible); }
        }

        public void Show()
        {
            Closed = false;
        }

        public void Close()
        {
            Closed = true;
        }

        public virtual void Activate()
        {
            Show();
        }
    }

    public class PaneSettings
    {
        public DefaultableBoolean CanDisplayAsMdiChild { get; set; }
    }

    public class DockableControlPane : DockablePaneBase
    {
        public DockableControlPane()
        {
            Settings = new PaneSettings();
        }

        public Control Control { get; set; }
        public Rectangle OriginalControlBounds { get; set; }
        public PaneSettings Settings { get; private set; }

        /// <summary>Opens the pane and brings it to the front of its area.</summary>
        public override void Activate()
        {
            Closed = false;
            Manager?.Activate(this);
        }
    }

    public class DockablePanesCollection : KeyedCollectionBase<DockablePaneBase>
    {
        private readonly DockableGroupPane owner;

        internal DockablePanesCollection(DockableGroupPane owner) : base(p => p.Key)
        {
            this.owner = owner;
            Changed += (s, e) => owner.Manager?.Refresh();
        }

        internal override void OnAdding(DockablePaneBase item)
        {
            item.parent?.Panes.items.Remove(item);
            item.parent = owner;
        }

        internal override void OnRemoved(DockablePaneBase item)
        {
            if (item.parent == owner)
                item.parent = null;
        }

        /// <summary>The panes directly held.</summary>
        public object[] All
        {
            get { return items.Cast<object>().ToArray(); }
        }
    }

    public class DockableGroupPane : DockablePaneBase
    {
        public DockableGroupPane()
        {
            Panes = new DockablePanesCollection(this);
        }

        public DockablePanesCollection Panes { get; private set; }
        public ChildPaneStyle ChildPaneStyle { get; set; }

        internal IEnumerable<DockableControlPane> ControlPanes()
        {
            foreach (DockablePaneBase p in Panes)
            {
                if (p is DockableControlPane)
                    yield return (DockableControlPane)p;
                else if (p is DockableGroupPane)
                    foreach (DockableControlPane c in ((DockableGroupPane)p).ControlPanes())
                        yield return c;
            }
        }
    }

    public class DockAreaPane : DockableGroupPane, IDisposable
    {
        public DockAreaPane(DockedLocation location, Guid id)
        {
            DockedLocation = location;
            Key = id.ToString();
        }

        public DockedLocation DockedLocation { get; private set; }
        public Point FloatingLocation { get; set; }

        public void Dispose()
        {
            Manager?.RemoveArea(this);
        }
    }

    public class DockAreasCollection : KeyedCollectionBase<DockAreaPane>
    {
        private readonly UltraDockManager manager;

        internal DockAreasCollection(UltraDockManager manager) : base(a => a.Key)
        {
            this.manager = manager;
            Changed += (s, e) => manager.Refresh();
        }

        internal override void OnAdding(DockAreaPane item)
        {
            item.manager = manager;
        }

        internal override void OnRemoved(DockAreaPane item)
        {
            manager.DropView(item);
            item.manager = null;
        }
    }

    public class DockableControlPanesCollection : KeyedCollectionBase<DockableControlPane>
    {
        internal DockableControlPanesCollection(IEnumerable<DockableControlPane> panes) : base(p => p.Key)
        {
            items.AddRange(panes);
        }
    }

    public class UnpinnedTabArea : ManagedContainerControlBase
    {
    }

    public class AutoHideControl : ManagedContainerControlBase
    {
    }

    public class UltraDockManager : Component, ISupportInitialize
    {
        private readonly Dictionary<DockAreaPane, DockAreaView> views = new Dictionary<DockAreaPane, DockAreaView>();
        private readonly Dictionary<DockableControlPane, PaneView> paneViews = new Dictionary<DockableControlPane, PaneView>();
        private Control hostControl;
        private int suspended;
        private DockableControlPane activePane;

        public UltraDockManager(IContainer container)
        {
            container?.Add(this);
            DockAreas = new DockAreasCollection(this);
        }

        public event PaneButtonEventHandler AfterPaneButtonClick;
        public event ControlPaneEventHandler PaneDeactivate;

        public DockAreasCollection DockAreas { get; private set; }
        public CaptionStyle CaptionStyle { get; set; }
        public bool CompressUnpinnedTabs { get; set; }
        public DragWindowStyle DragWindowStyle { get; set; }
        public DefaultableBoolean ShowMenuButton { get; set; }
        public Appearance SplitterBarAppearance { get; set; }
        public int SplitterBarWidth { get; set; }
        public WindowStyle WindowStyle { get; set; }

        public Control HostControl
        {
            get { return hostControl; }
            set { hostControl = value; Refresh(); }
        }

        /// <summary>Every control pane in every area.</summary>
        public DockableControlPanesCollection ControlPanes
        {
            get { return new DockableControlPanesCollection(DockAreas.SelectMany(a => a.ControlPanes())); }
        }

        public DockablePaneBase PaneFromKey(string key)
        {
            foreach (DockAreaPane area in DockAreas)
            {
                if (area.Key == key)
                    return area;
                foreach (DockableControlPane p in area.ControlPanes())
                    if (p.Key == key)
                        return p;
            }
            return null;
        }

        public void BeginInit()
        {
            SuspendLayout();
        }

        public void EndInit()
        {
            ResumeLayout();
        }

        public void SuspendLayout()
        {
            suspended++;
        }

        public void ResumeLayout()
        {
            if (suspended > 0)
                suspended--;
            Refresh();
        }

        #region layout persistence
        /// <summary>Writes, per area, its place and size, and per control pane, its area, order and whether it is closed.</summary>
        public void SaveAsXML(Stream stream)
        {
            var root = new XElement("DockLayout");
            foreach (DockAreaPane area in DockAreas)
            {
                root.Add(new XElement("Area",
                    new XAttribute("key", area.Key),
                    new XAttribute("location", area.DockedLocation),
                    new XAttribute("closed", area.Closed),
                    new XAttribute("width", area.Size.Width),
                    new XAttribute("height", area.Size.Height),
                    new XAttribute("x", area.FloatingLocation.X),
                    new XAttribute("y", area.FloatingLocation.Y)));
                foreach (DockableControlPane pane in area.ControlPanes())
                {
                    if (string.IsNullOrEmpty(pane.Key))
                        continue;
                    root.Add(new XElement("Pane",
                        new XAttribute("key", pane.Key),
                        new XAttribute("area", area.Key),
                        new XAttribute("closed", pane.Closed)));
                }
            }
            new XDocument(root).Save(stream);
        }

        /// <summary>
        /// Puts each known pane back in an area at the saved place (matched by key, else by docked
        /// location), closed or open as saved, and gives the areas their saved sizes. Unknown panes
        /// in the stream are skipped; a stream that is not a layout throws.
        /// </summary>
        public void LoadFromXML(Stream stream)
        {
            XElement root = XDocument.Load(stream).Root;
            if (root == null || root.Name != "DockLayout")
                throw new InvalidDataException("The stream does not hold a dock layout.");
            var savedAreas = new Dictionary<string, XElement>();
            foreach (XElement a in root.Elements("Area"))
                savedAreas[(string)a.Attribute("key")] = a;

            SuspendLayout();
            try
            {
                var targets = new Dictionary<string, DockAreaPane>();
                foreach (XElement a in savedAreas.Values)
                {
                    DockAreaPane area = FindArea(a);
                    if (area == null)
                        continue;
                    targets[(string)a.Attribute("key")] = area;
                    area.Size = new Size((int)a.Attribute("width"), (int)a.Attribute("height"));
                    area.FloatingLocation = new Point((int)a.Attribute("x"), (int)a.Attribute("y"));
                    area.Closed = (bool)a.Attribute("closed");
                }
                foreach (XElement p in root.Elements("Pane"))
                {
                    DockableControlPane pane = PaneFromKey((string)p.Attribute("key")) as DockableControlPane;
                    DockAreaPane area;
                    if (pane == null || !targets.TryGetValue((string)p.Attribute("area"), out area))
                        continue;
                    if (pane.parent != area)
                        area.Panes.AddRange(new DockablePaneBase[] { pane });
                    pane.Closed = (bool)p.Attribute("closed");
                }
            }
            finally
            {
                ResumeLayout();
            }
        }

        private DockAreaPane FindArea(XElement saved)
        {
            DockAreaPane area = DockAreas[(string)saved.Attribute("key")];
            if (area != null)
                return area;
            DockedLocation location = (DockedLocation)Enum.Parse(typeof(DockedLocation), (string)saved.Attribute("location"));
            return DockAreas.FirstOrDefault(a => a.DockedLocation == location);
        }

        public void SaveAsBinary(Stream stream)
        {
            SaveAsXML(stream);
        }

        public void LoadFromBinary(Stream stream)
        {
            LoadFromXML(stream);
        }
        #endregion

        internal void OnPaneButton(DockablePaneBase pane, PaneButton button)
        {
            if (button == PaneButton.Close)
                pane.Close();
            AfterPaneButtonClick?.Invoke(this, new PaneButtonEventArgs(pane, button));
        }

        internal void Activate(DockableControlPane pane)
        {
            DockableControlPane previous = activePane;
            activePane = pane;
            Refresh();
            PaneView view;
            if (paneViews.TryGetValue(pane, out view))
                view.BringToTop();
            if (previous != null && previous != pane)
                PaneDeactivate?.Invoke(this, new ControlPaneEventArgs(previous));
        }

        internal void RemoveArea(DockAreaPane area)
        {
            DockAreas.Remove(area);
        }

        internal void DropView(DockAreaPane area)
        {
            DockAreaView view;
            if (views.TryGetValue(area, out view))
            {
                views.Remove(area);
                view.Release();
            }
        }

        internal PaneView ViewOf(DockableControlPane pane)
        {
            PaneView view;
            if (!paneViews.TryGetValue(pane, out view))
            {
                view = new PaneView(this, pane);
                paneViews[pane] = view;
            }
            return view;
        }

        /// <summary>Brings the controls on the host in line with the model.</summary>
        internal void Refresh()
        {
            if (suspended > 0 || hostControl == null || hostControl.IsDisposed)
                return;
            foreach (DockAreaPane area in DockAreas)
            {
                DockAreaView view;
                if (!views.TryGetValue(area, out view))
                {
                    view = DockAreaView.Create(this, area, hostControl);
                    views[area] = view;
                }
                view.Update(area.ControlPanes().Where(p => p.IsVisible).Select(ViewOf).ToList());
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                foreach (DockAreaView v in views.Values.ToList())
                    v.Release();
                views.Clear();
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>A control pane as shown: a caption with the title and a close button, over the pane's control.</summary>
    internal sealed class PaneView : Panel
    {
        private readonly DockableControlPane pane;
        private readonly CaptionBar caption;

        internal PaneView(UltraDockManager manager, DockableControlPane pane)
        {
            this.pane = pane;
            Dock = DockStyle.Fill;
            caption = new CaptionBar(() => manager.OnPaneButton(pane, PaneButton.Close)) { Dock = DockStyle.Top, Height = 20 };
            Controls.Add(caption);
            Name = pane.Key;
        }

        /// <summary>The caption of a pane: its title, and a close glyph on the right that closes it.</summary>
        private sealed class CaptionBar : Control
        {
            private readonly Action close;

            internal CaptionBar(Action close)
            {
                this.close = close;
                DoubleBuffered = true;
                ResizeRedraw = true;
            }

            private Rectangle CloseBox
            {
                get { return new Rectangle(Width - 18, 2, 16, Height - 4); }
            }

            protected override void OnMouseClick(MouseEventArgs e)
            {
                base.OnMouseClick(e);
                if (CloseBox.Contains(e.Location))
                    close();
            }

            protected override void OnTextChanged(EventArgs e)
            {
                base.OnTextChanged(e);
                Invalidate();
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                using (var back = new SolidBrush(Office2007ColorTable.Back))
                    e.Graphics.FillRectangle(back, ClientRectangle);
                using (var bold = new Font(Font, FontStyle.Bold))
                    TextRenderer.DrawText(e.Graphics, Text, bold, new Rectangle(4, 0, Width - 26, Height), ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
                Rectangle r = CloseBox;
                using (var pen = new Pen(ForeColor, 2))
                {
                    e.Graphics.DrawLine(pen, r.Left + 4, r.Top + 4, r.Right - 4, r.Bottom - 4);
                    e.Graphics.DrawLine(pen, r.Left + 4, r.Bottom - 4, r.Right - 4, r.Top + 4);
                }
            }
        }

        internal DockableControlPane Pane
        {
            get { return pane; }
        }

        internal void Sync()
        {
            caption.Text = pane.Text;
            Name = pane.Key ?? "";
            Control c = pane.Control;
            if (c != null && c.Parent != this)
            {
                c.Parent?.Controls.Remove(c);
                c.Dock = DockStyle.Fill;
                Controls.Add(c);
                c.BringToFront();
                c.Visible = true;
            }
        }

        internal void BringToTop()
        {
            var page = Parent as TabPage;
            if (page != null && page.Parent is TabControl)
                ((TabControl)page.Parent).SelectedTab = page;
            pane.Control?.Focus();
        }

        /// <summary>Gives the pane's control back before this view goes.</summary>
        internal void ReleaseControl()
        {
            if (pane.Control != null && pane.Control.Parent == this)
                Controls.Remove(pane.Control);
        }
    }

    /// <summary>Where an area's panes are shown: a panel on an edge of the host, or a floating window.</summary>
    internal abstract class DockAreaView
    {
        protected readonly DockAreaPane area;
        private readonly TabControl tabs = new TabControl { Dock = DockStyle.Fill, Alignment = TabAlignment.Bottom };
        private readonly List<PaneView> shown = new List<PaneView>();

        protected DockAreaView(DockAreaPane area)
        {
            this.area = area;
        }

        internal static DockAreaView Create(UltraDockManager manager, DockAreaPane area, Control host)
        {
            if (area.DockedLocation == DockedLocation.Floating)
                return new FloatingAreaView(area, host);
            return new EdgeAreaView(area, host);
        }

        protected abstract Control Content { get; }

        protected abstract void SetShown(bool shown);

        internal void Update(List<PaneView> visible)
        {
            Control content = Content;
            if (!visible.SequenceEqual(shown))
            {
                content.SuspendLayout();
                foreach (TabPage page in tabs.TabPages.Cast<TabPage>().ToList())
                    page.Controls.Clear();
                tabs.TabPages.Clear();
                content.Controls.Remove(tabs);
                foreach (PaneView v in shown)
                {
                    if (v.Parent == content)
                        content.Controls.Remove(v);
                    v.Visible = false;
                }
                shown.Clear();
                shown.AddRange(visible);
                if (visible.Count == 1)
                {
                    content.Controls.Add(visible[0]);
                    visible[0].BringToFront();
                }
                else if (visible.Count > 1)
                {
                    foreach (PaneView v in visible)
                    {
                        var page = new TabPage(v.Pane.Text) { Name = v.Pane.Key };
                        // Shown before it goes on the page: when Mono makes the page's window, it moves only
                        // the shown child windows into it.
                        v.Visible = true;
                        page.Controls.Add(v);
                        tabs.TabPages.Add(page);
                    }
                    content.Controls.Add(tabs);
                    tabs.BringToFront();
                }
                content.ResumeLayout(true);
            }
            foreach (PaneView v in visible)
            {
                v.Visible = true;
                v.Sync();
            }
            SetShown(visible.Count > 0 && !area.Closed);
        }

        internal virtual void Release()
        {
            foreach (PaneView v in shown)
            {
                v.ReleaseControl();
                v.Parent?.Controls.Remove(v);
            }
            shown.Clear();
        }
    }

    /// <summary>An area docked to an edge of the host, with a bar on its inner edge to resize it.</summary>
    internal sealed class EdgeAreaView : DockAreaView
    {
        private readonly DockAreaHost panel;

        internal EdgeAreaView(DockAreaPane area, Control host) : base(area)
        {
            panel = new DockAreaHost(area) { Visible = false };
            host.Controls.Add(panel);
            OuterDocking.Watch(host);
            OuterDocking.Arrange(host);
        }

        protected override Control Content
        {
            get { return panel.Content; }
        }

        protected override void SetShown(bool shown)
        {
            panel.Visible = shown;
        }

        internal override void Release()
        {
            base.Release();
            panel.Parent?.Controls.Remove(panel);
            panel.Dispose();
        }
    }

    /// <summary>The panel of an edge area on the host form.</summary>
    internal sealed class DockAreaHost : Panel
    {
        private readonly DockAreaPane area;
        private Point dragStart;
        private Size sizeAtStart;

        internal DockAreaHost(DockAreaPane area)
        {
            this.area = area;
            Name = "DockArea" + area.DockedLocation;
            Content = new Panel { Dock = DockStyle.Fill };
            var bar = new Control { BackColor = SystemColors.ControlDark };
            switch (area.DockedLocation)
            {
                case DockedLocation.DockedLeft: Dock = DockStyle.Left; bar.Dock = DockStyle.Right; bar.Width = 4; bar.Cursor = Cursors.VSplit; break;
                case DockedLocation.DockedRight: Dock = DockStyle.Right; bar.Dock = DockStyle.Left; bar.Width = 4; bar.Cursor = Cursors.VSplit; break;
                case DockedLocation.DockedTop: Dock = DockStyle.Top; bar.Dock = DockStyle.Bottom; bar.Height = 4; bar.Cursor = Cursors.HSplit; break;
                default: Dock = DockStyle.Bottom; bar.Dock = DockStyle.Top; bar.Height = 4; bar.Cursor = Cursors.HSplit; break;
            }
            Size = area.Size.IsEmpty ? new Size(200, 150) : area.Size;
            bar.MouseDown += (s, e) => { dragStart = Control.MousePosition; sizeAtStart = Size; bar.Capture = true; };
            bar.MouseMove += (s, e) => { if (bar.Capture) Drag(); };
            bar.MouseUp += (s, e) => bar.Capture = false;
            Controls.Add(Content);
            Controls.Add(bar);
            Resize += (s, e) => area.Size = Size;
            area.SizeSet += () => { if (Size != area.Size) Size = area.Size; };
        }

        internal Panel Content { get; private set; }

        private void Drag()
        {
            Point p = Control.MousePosition;
            int dx = p.X - dragStart.X, dy = p.Y - dragStart.Y;
            switch (area.DockedLocation)
            {
                case DockedLocation.DockedLeft: Width = Math.Max(20, sizeAtStart.Width + dx); break;
                case DockedLocation.DockedRight: Width = Math.Max(20, sizeAtStart.Width - dx); break;
                case DockedLocation.DockedTop: Height = Math.Max(20, sizeAtStart.Height + dy); break;
                default: Height = Math.Max(20, sizeAtStart.Height - dy); break;
            }
        }
    }

    /// <summary>A floating area: a tool window owned by the host's form.</summary>
    internal sealed class FloatingAreaView : DockAreaView
    {
        private readonly Form window;
        private readonly Control host;

        internal FloatingAreaView(DockAreaPane area, Control host) : base(area)
        {
            this.host = host;
            window = new Form
            {
                FormBorderStyle = FormBorderStyle.SizableToolWindow,
                ShowInTaskbar = false,
                StartPosition = FormStartPosition.Manual,
                Location = area.FloatingLocation,
                Size = area.Size.IsEmpty ? new Size(200, 300) : area.Size,
                Name = "FloatingArea",
            };
            window.FormClosing += (s, e) =>
            {
                if (e.CloseReason != CloseReason.UserClosing)
                    return;
                e.Cancel = true;
                foreach (DockableControlPane p in area.ControlPanes().Where(p => p.IsVisible).ToList())
                    area.Manager?.OnPaneButton(p, PaneButton.Close);
            };
            window.Resize += (s, e) => area.Size = window.Size;
            window.Move += (s, e) => area.FloatingLocation = window.Location;
        }

        protected override Control Content
        {
            get { return window; }
        }

        protected override void SetShown(bool shown)
        {
            if (shown == window.Visible)
                return;
            if (shown)
            {
                Form owner = host.FindForm();
                if (owner != null && owner.Visible)
                    window.Show(owner);
                else if (owner == null || owner.Visible)
                    window.Show();
                else
                    owner.Shown += (s, e) => { if (area.ControlPanes().Any(p => p.IsVisible)) window.Show(owner); };
            }
            else
            {
                window.Hide();
            }
        }

        internal override void Release()
        {
            base.Release();
            window.Dispose();
        }
    }
}
