// Stand-in for the Infragistics WinForms tooltip manager (Infragistics.Win.UltraWinToolTip), on a
// WinForms ToolTip: each control gets a tooltip info whose text the ToolTip shows.
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinToolTip
{
    public class UltraToolTipInfo
    {
        private string toolTipText;
        internal System.Action Changed;

        public UltraToolTipInfo()
        {
        }

        public UltraToolTipInfo(string toolTipText, ToolTipImage image, string title, DefaultableBoolean enabled)
        {
            this.toolTipText = toolTipText;
            ToolTipImage = image;
            Enabled = enabled;
        }

        public ToolTipImage ToolTipImage { get; set; }
        public DefaultableBoolean Enabled { get; set; }

        public string ToolTipText
        {
            get { return toolTipText; }
            set { toolTipText = value; Changed?.Invoke(); }
        }
    }

    public class UltraToolTipManager : Component
    {
        private readonly ToolTip toolTip = new ToolTip();
        private readonly Dictionary<Control, UltraToolTipInfo> infos = new Dictionary<Control, UltraToolTipInfo>();

        public UltraToolTipManager(IContainer container)
        {
            container?.Add(this);
        }

        public Control ContainingControl { get; set; }

        /// <summary>The tooltip info of a control, made empty on first use.</summary>
        public UltraToolTipInfo GetUltraToolTip(Control control)
        {
            UltraToolTipInfo info;
            if (!infos.TryGetValue(control, out info))
            {
                info = new UltraToolTipInfo();
                SetUltraToolTip(control, info);
            }
            return info;
        }

        public void SetUltraToolTip(Control control, UltraToolTipInfo info)
        {
            infos[control] = info;
            info.Changed = () => toolTip.SetToolTip(control, info.ToolTipText);
            toolTip.SetToolTip(control, info.ToolTipText);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                toolTip.Dispose();
            base.Dispose(disposing);
        }
    }
}
