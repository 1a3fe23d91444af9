// Stand-in for the Infragistics WinForms "Misc" controls (UltraPanel, UltraButton, UltraLabel),
// built on Panel, Button and Label.
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.Misc
{
    /// <summary>A panel whose children live in ClientArea, painted with its Appearance.</summary>
    public class UltraPanel : Control
    {
        private Appearance appearance = new Appearance();
        private readonly ClientAreaPanel clientArea;
        private UIElementBorderStyle borderStyle;

        public UltraPanel()
        {
            clientArea = new ClientAreaPanel(this) { Dock = DockStyle.Fill };
            Controls.Add(clientArea);
        }

        public Panel ClientArea
        {
            get { return clientArea; }
        }

        public Appearance Appearance
        {
            get { return appearance; }
            set { appearance = value ?? new Appearance(); clientArea.Invalidate(); }
        }

        public Color BackColorInternal
        {
            get { return BackColor; }
            set { BackColor = value; clientArea.Invalidate(); }
        }

        public UIElementBorderStyle BorderStyle
        {
            get { return borderStyle; }
            set { borderStyle = value; Padding = value == UIElementBorderStyle.Solid ? new Padding(1) : Padding.Empty; Invalidate(); }
        }

        public bool AutoScroll
        {
            get { return clientArea.AutoScroll; }
            set { clientArea.AutoScroll = value; }
        }

        public Size AutoScrollMinSize
        {
            get { return clientArea.AutoScrollMinSize; }
            set { clientArea.AutoScrollMinSize = value; }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (borderStyle == UIElementBorderStyle.Solid)
                ControlPaint.DrawBorder(e.Graphics, ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
        }

        private sealed class ClientAreaPanel : Panel
        {
            private readonly UltraPanel owner;

            internal ClientAreaPanel(UltraPanel owner)
            {
                this.owner = owner;
                DoubleBuffered = true;
                ResizeRedraw = true;
            }

            protected override void OnPaintBackground(PaintEventArgs e)
            {
                owner.appearance.PaintBackground(e.Graphics, ClientRectangle, owner.BackColor);
            }
        }
    }

    public class UltraButton : Button
    {
        private Appearance appearance = new Appearance();

        public Appearance Appearance
        {
            get { return appearance; }
            set
            {
                appearance = value ?? new Appearance();
                if (!appearance.BackColor.IsEmpty) BackColor = appearance.BackColor;
                if (!appearance.ForeColor.IsEmpty) ForeColor = appearance.ForeColor;
                if (appearance.ImageAsImage != null) Image = appearance.ImageAsImage;
            }
        }

        public UIElementButtonStyle ButtonStyle
        {
            get { return FlatStyle == FlatStyle.Flat ? UIElementButtonStyle.FlatBorderless : UIElementButtonStyle.Default; }
            set
            {
                FlatStyle = value == UIElementButtonStyle.Default || value == UIElementButtonStyle.Button ? FlatStyle.Standard : FlatStyle.Flat;
                if (value == UIElementButtonStyle.FlatBorderless || value == UIElementButtonStyle.Borderless)
                    FlatAppearance.BorderSize = 0;
            }
        }

        public bool ShowFocusRect { get; set; }
        public bool ShowOutline { get; set; }
        public DefaultableBoolean UseOsThemes { get; set; }

        protected override bool ShowFocusCues
        {
            get { return ShowFocusRect && base.ShowFocusCues; }
        }
    }

    public class UltraLabel : Label
    {
        public Color BackColorInternal
        {
            get { return BackColor; }
            set { BackColor = value; }
        }
    }
}
