// Stand-in for the Infragistics WinForms status bar (Infragistics.Win.UltraWinStatusBar): a bar
// docked at the bottom that paints its text, or its panels side by side.
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinStatusBar
{
    public enum ViewStyle { Default, Standard, Office2007 }

    public class UltraStatusPanel
    {
        private string text = "";
        internal UltraStatusBar bar;

        public string Key { get; set; }
        public int Width { get; set; } = 100;

        public string Text
        {
            get { return text; }
            set { text = value ?? ""; bar?.Invalidate(); }
        }
    }

    public class UltraStatusPanelsCollection : KeyedCollectionBase<UltraStatusPanel>
    {
        private readonly UltraStatusBar bar;

        internal UltraStatusPanelsCollection(UltraStatusBar bar) : base(p => p.Key)
        {
            this.bar = bar;
            Changed += (s, e) => bar.Invalidate();
        }

        internal override void OnAdding(UltraStatusPanel item)
        {
            item.bar = bar;
        }
    }

    public class UltraStatusBar : Control, System.ComponentModel.ISupportInitialize
    {
        private Appearance appearance = new Appearance();

        public UltraStatusBar()
        {
            Dock = DockStyle.Bottom;
            Height = 23;
            DoubleBuffered = true;
            ResizeRedraw = true;
            Panels = new UltraStatusPanelsCollection(this);
        }

        public UltraStatusPanelsCollection Panels { get; private set; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
        public ViewStyle ViewStyle { get; set; }

        public Appearance Appearance
        {
            get { return appearance; }
            set { appearance = value ?? new Appearance(); Invalidate(); }
        }

        protected override void OnTextChanged(System.EventArgs e)
        {
            base.OnTextChanged(e);
            Invalidate();
        }

        protected override void OnParentChanged(System.EventArgs e)
        {
            base.OnParentChanged(e);
            OuterDocking.Watch(Parent);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            appearance.PaintBackground(e.Graphics, ClientRectangle, Office2007ColorTable.Back);
            Color fore = appearance.ForeColor.IsEmpty ? ForeColor : appearance.ForeColor;
            var flags = TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.Left;
            if (Panels.Count == 0)
            {
                TextRenderer.DrawText(e.Graphics, Text, Font, new Rectangle(4, 0, Width - 8, Height), fore, flags);
                return;
            }
            int x = 0;
            for (int i = 0; i < Panels.Count; i++)
            {
                UltraStatusPanel p = Panels[i];
                int w = i == Panels.Count - 1 ? Width - x : p.Width;
                TextRenderer.DrawText(e.Graphics, p.Text, Font, new Rectangle(x + 4, 0, w - 8, Height), fore, flags);
                x += w;
                e.Graphics.DrawLine(SystemPens.ControlDark, x - 1, 3, x - 1, Height - 3);
            }
        }
    }
}
