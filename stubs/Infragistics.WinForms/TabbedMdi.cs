// Stand-in for the Infragistics WinForms tabbed MDI manager (Infragistics.Win.UltraWinTabbedMdi):
// it follows the MDI children of its parent form, reports the active one and asks TabClosing
// before a child is closed by the user.
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinTabbedMdi
{
    public enum ViewStyle { Default, Standard, Office2007, VisualStudio2005 }
    public enum MdiClientBorderStyle { Default, None, Etched, Inset }

    public delegate void CancelableMdiTabEventHandler(object sender, CancelableMdiTabEventArgs e);

    public class MdiTab
    {
        internal MdiTab(Form form)
        {
            Form = form;
        }

        public Form Form { get; private set; }
    }

    public class CancelableMdiTabEventArgs : CancelEventArgs
    {
        public CancelableMdiTabEventArgs(MdiTab tab)
        {
            Tab = tab;
        }

        public MdiTab Tab { get; private set; }
    }

    public class MdiTabSettings
    {
        public DefaultableBoolean DisplayFormIcon { get; set; }
    }

    public class UltraTabbedMdiManager : Component, ISupportInitialize
    {
        private Form mdiParent;
        private readonly Dictionary<Form, MdiTab> tabs = new Dictionary<Form, MdiTab>();

        public UltraTabbedMdiManager(IContainer container)
        {
            container?.Add(this);
            TabSettings = new MdiTabSettings();
        }

        public event CancelableMdiTabEventHandler TabClosing;

        public MdiClientBorderStyle BorderStyle { get; set; }
        public int SplitterWidth { get; set; }
        public MdiTabSettings TabSettings { get; private set; }
        public ViewStyle ViewStyle { get; set; }

        public Form MdiParent
        {
            get { return mdiParent; }
            set
            {
                if (mdiParent != null)
                    mdiParent.MdiChildActivate -= OnChildActivate;
                mdiParent = value;
                if (mdiParent != null)
                    mdiParent.MdiChildActivate += OnChildActivate;
            }
        }

        /// <summary>The tab of the active MDI child, or null.</summary>
        public MdiTab ActiveTab
        {
            get
            {
                Form child = mdiParent == null ? null : mdiParent.ActiveMdiChild;
                return child == null ? null : TabOf(child);
            }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        private MdiTab TabOf(Form child)
        {
            MdiTab tab;
            if (!tabs.TryGetValue(child, out tab))
            {
                tab = new MdiTab(child);
                tabs[child] = tab;
                child.FormClosing += OnChildClosing;
                child.FormClosed += (s, e) => tabs.Remove(child);
            }
            return tab;
        }

        private void OnChildActivate(object sender, System.EventArgs e)
        {
            if (mdiParent.ActiveMdiChild != null)
                TabOf(mdiParent.ActiveMdiChild);
        }

        private void OnChildClosing(object sender, FormClosingEventArgs e)
        {
            if (e.CloseReason != CloseReason.UserClosing)
                return;
            var args = new CancelableMdiTabEventArgs(TabOf((Form)sender));
            TabClosing?.Invoke(this, args);
            e.Cancel = args.Cancel;
        }
    }
}
