using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using FENRATRA.Talnedor.Controls;

namespace FENRATRA.Talnedor.Operator.Runtime
{
    /// <summary>A screen of the machine the client runs on.</summary>
    public class RuntimeMonitor : IMonitor
    {
        public RuntimeMonitor(ISym3OperatorClient client, int monitorId, Screen screen)
        {
            Client = client;
            MonitorId = monitorId;
            Bounds = screen.Bounds;
            WorkingArea = screen.WorkingArea;
            DeviceName = screen.DeviceName;
            Primary = screen.Primary;
        }

        public Guid Id { get; } = Guid.NewGuid();
        public ISym3OperatorClient Client { get; private set; }
        public string Name { get { return DeviceName; } }
        public int MonitorId { get; private set; }
        public Rectangle Bounds { get; private set; }
        public string DeviceName { get; private set; }
        public bool Primary { get; private set; }
        public Rectangle WorkingArea { get; private set; }
    }

    /// <summary>
    /// A project window running in the client: while it is open its controls take the live values
    /// of the tags they are bound to. Its control views (IControlUI) are added by the UI that shows it.
    /// </summary>
    public class RuntimeWindow : IRuntimeWindow
    {
        private readonly List<IControlUI> controls = new List<IControlUI>();

        public RuntimeWindow(IWindow window, int x, int y, bool modal, object caller)
        {
            Window = window;
            X = x; Y = y;
            IsModal = modal;
            Caller = caller;
            Title = window?.Title;
        }

        public IWindow Window { get; private set; }
        public int X { get; set; }
        public int Y { get; set; }
        public string Title { get; set; }
        public bool IsModal { get; private set; }
        public object Caller { get; private set; }
        public bool IsOpen { get; private set; }

        public List<IControlUI> RuntimeControls { get { return new List<IControlUI>(controls); } }
        public IControlUI this[string controlName] { get { return Get(controlName); } }

        public IControlUI Get(string name)
        {
            return controls.FirstOrDefault(c => c.ComponentLogic != null && c.ComponentLogic.Name == name);
        }

        public List<IControlUI> GetRuntimeControls(IControlLogic controlLogic)
        {
            return controls.Where(c => c.ComponentLogic == controlLogic).ToList();
        }

        public void AddRuntimeControl(IControlUI control) { controls.Add(control); }

        /// <summary>Every control of the window, those inside containers too.</summary>
        public IEnumerable<IControlLogic> AllControls()
        {
            return Window == null ? Enumerable.Empty<IControlLogic>() : AllControls(Window);
        }

        private static IEnumerable<IControlLogic> AllControls(IControlContainer container)
        {
            foreach (IControlLogic control in container.Controls)
            {
                yield return control;
                if (control is IControlContainer inner)
                    foreach (IControlLogic c in AllControls(inner)) yield return c;
            }
        }

        /// <summary>Subscribes the window's bound properties (the window's and its controls') to their tags.</summary>
        internal void Open()
        {
            if (IsOpen) return;
            IsOpen = true;
            (Window as IBindingNotification)?.SubscribeLiveValue(Caller);
            foreach (IBindingNotification control in AllControls().OfType<IBindingNotification>())
                control.SubscribeLiveValue(Caller);
        }

        internal void Close()
        {
            if (!IsOpen) return;
            IsOpen = false;
            foreach (IBindingNotification control in AllControls().OfType<IBindingNotification>())
                control.UnsubscribeLiveValue();
            (Window as IBindingNotification)?.UnsubscribeLiveValue();
        }
    }

    /// <summary>
    /// The windows the client shows: one main window per monitor, frames, and popups.
    /// </summary>
    public class LayoutService : RuntimeService, ILayoutService
    {
        private readonly Dictionary<int, RuntimeWindow> monitorWindows = new Dictionary<int, RuntimeWindow>();
        private readonly List<RuntimeWindow> popups = new List<RuntimeWindow>();
        private readonly List<IFrame> frames = new List<IFrame>();
        private List<IMonitor> monitors;

        public LayoutService(Sym3OperatorClient client) : base(client) { }

        public bool IsTopMost { get; set; }
        public Color BackgroundColor { get; set; } = Color.Black;
        public LayoutMode Mode { get; set; }
        /// <summary>The form the UI shows the client in; none until the UI sets it.</summary>
        public Form MainForm { get; set; }
        public bool IsShown { get; private set; }
        public List<IFrame> Frames { get { return new List<IFrame>(frames); } }

        /// <summary>Raised when the speed tuning dialog is asked for; the UI shows it.</summary>
        public event EventHandler SpeedTuningRequested;

        public List<IMonitor> Monitors
        {
            get
            {
                if (monitors == null)
                    monitors = Screen.AllScreens.Select((s, i) => (IMonitor)new RuntimeMonitor(Client, i, s)).ToList();
                return monitors;
            }
        }

        /// <summary>The main windows, then the popups.</summary>
        public List<IRuntimeWindow> Windows
        {
            get
            {
                lock (popups)
                    return monitorWindows.OrderBy(w => w.Key).Select(w => (IRuntimeWindow)w.Value).Concat(popups).ToList();
            }
        }

        /// <summary>Opens the windows set on the monitors.</summary>
        public void Show()
        {
            IsShown = true;
            foreach (RuntimeWindow window in monitorWindows.Values) window.Open();
            MainForm?.Show();
        }

        public List<IControlUI> GetControls(IControlLogic controlLogic)
        {
            return Windows.SelectMany(w => w.GetRuntimeControls(controlLogic)).ToList();
        }

        public IRuntimeWindow SetMonitorWindow(IWindow window, IMonitor monitor)
        {
            return SetMonitorWindow(window, monitor.MonitorId);
        }

        /// <summary>Puts the window on the monitor in place of the one there; it opens at once when the layout is shown.</summary>
        public IRuntimeWindow SetMonitorWindow(IWindow window, int monitorId)
        {
            RuntimeWindow old;
            if (monitorWindows.TryGetValue(monitorId, out old)) old.Close();
            RuntimeWindow runtimeWindow = new RuntimeWindow(window, 0, 0, false, null);
            monitorWindows[monitorId] = runtimeWindow;
            if (IsShown) runtimeWindow.Open();
            return runtimeWindow;
        }

        public void AddFrame(IFrame frame)
        {
            if (frame != null && !frames.Contains(frame)) frames.Add(frame);
        }

        /// <summary>Opens the window as a popup at x, y (-1, -1: at the mouse, placed by the UI).</summary>
        public IRuntimeWindow NewPopup(IWindow view, int x, int y, bool modal, object caller)
        {
            if (view == null) return null;
            RuntimeWindow popup = new RuntimeWindow(view, x, y, modal, caller);
            lock (popups) popups.Add(popup);
            popup.Open();
            NotifyPropertyChanged("Windows");
            return popup;
        }

        public void DeletePopup(IRuntimeWindow window)
        {
            ClosePopup(window);
        }

        public void ClosePopup(IRuntimeWindow window)
        {
            RuntimeWindow popup = window as RuntimeWindow;
            bool removed;
            lock (popups) removed = popup != null && popups.Remove(popup);
            if (!removed) return;
            popup.Close();
            NotifyPropertyChanged("Windows");
        }

        public void CloseAllPopups()
        {
            foreach (IRuntimeWindow popup in Windows.Where(w => popups.Contains(w)).ToList()) ClosePopup(popup);
        }

        public void DisplaySpeedTuningDialog()
        {
            SpeedTuningRequested?.Invoke(this, EventArgs.Empty);
        }

        public override void Dispose()
        {
            CloseAllPopups();
            foreach (RuntimeWindow window in monitorWindows.Values) window.Close();
        }
    }
}
