using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Jint;
using Jint.Native;

namespace FENRATRA.Talnedor.Operator.Runtime
{
    // The services of the operator client, which FENRATRA.Talnedor and the WPF views use.

    /// <summary>What every client service shares: its client and property change notices.</summary>
    public abstract class RuntimeService : IBaseService
    {
        protected RuntimeService(Sym3OperatorClient client) { Owner = client; }

        protected Sym3OperatorClient Owner { get; private set; }
        public ISym3OperatorClient Client { get { return Owner; } }

        public event PropertyChangedEventHandler PropertyChanged;
        protected void NotifyPropertyChanged(string name) { PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name)); }

        public virtual void Dispose() { }
    }

    /// <summary>Display settings of the client, passed on to the project's 3D engine.</summary>
    public class ClientSettings : IClientSettings
    {
        private readonly Sym3OperatorClient client;
        public ClientSettings(Sym3OperatorClient client) { this.client = client; }

        public bool Is3DRenderingEnabled { get; set; } = true;
        public bool Is3DRenderingLocked { get; set; }
        public bool Is3DStereoRenderingEnabled { get; set; }
        public ShadingModel ShadingModel { get; private set; }
        public bool OutlineEnabled { get; private set; }

        public void Set3DFrameRate(int rate) { ((Sym3BaseProject)client.Project).SetFrameRateCap(rate); }
        public void SetShadingModel(ShadingModel shadingModel) { ShadingModel = shadingModel; }
        public void SetOutlineEnabled(bool enable) { OutlineEnabled = enable; }
    }

    /// <summary>
    /// Who is logged on, checked against the project's users, roles and permissions.
    /// </summary>
    public class AuthenticationService : RuntimeService, IAuthenticationService
    {
        private string currentUserName;

        public AuthenticationService(Sym3OperatorClient client) : base(client) { }

        public event EventHandler UserChanged;

        /// <summary>Shows the login dialog (the UI sets it); true when someone logged on.</summary>
        public ShowLogonDialogHandler ShowLogonDialog { get; set; }

        public string CurrentUserName
        {
            get { return currentUserName; }
            set
            {
                if (currentUserName == value) return;
                currentUserName = value;
                NotifyPropertyChanged("CurrentUserName");
                UserChanged?.Invoke(this, EventArgs.Empty);
                Owner.FireUserActivity(this, UserActivityType.CurrentUserChanged, value);
            }
        }

        /// <summary>The project's user of that name whose password matches; null when none.</summary>
        public IUser Logon(string userName, string password)
        {
            User user = Owner.Project.Users?.Get(userName) as User;
            if (user == null || !Encriptor.IsMatch(password, user.EncriptedPassword)) return null;
            CurrentUserName = user.Name;
            return user;
        }

        public bool DisplayLoginDialog()
        {
            return DisplayLoginDialog(false, 0, 0);
        }

        public bool DisplayLoginDialog(bool atMousePosition, uint x, uint y)
        {
            return ShowLogonDialog != null && ShowLogonDialog(this);
        }

        public void Logoff()
        {
            CurrentUserName = null;
        }

        /// <summary>
        /// A set without permissions lets anyone through; otherwise the logged-on user's role must
        /// hold one of the set's permissions.
        /// </summary>
        public bool IsAuthorized(IPermissionSet _ps)
        {
            if (_ps == null || _ps.Permissions == null || _ps.Permissions.Count == 0) return true;
            if (string.IsNullOrEmpty(CurrentUserName)) return false;
            IRole role = (Owner.Project.Users?.Get(CurrentUserName) as IUser)?.Role;
            return role != null && _ps.Permissions.Any(role.HasPermission);
        }
    }

    /// <summary>One entry of the client's event log.</summary>
    public class EventLogEntry
    {
        public DateTime Time { get; set; }
        public string User { get; set; }
        public string Node { get; set; }
        public string Text { get; set; }
        public override string ToString() { return Time.ToString("s") + " " + User + "@" + Node + ": " + Text; }
    }

    /// <summary>The client's event log, newest last, at most MaxNumberOfEvents entries.</summary>
    public class EventLogService : RuntimeService, IEventLogService
    {
        public EventLogService(Sym3OperatorClient client) : base(client) { Logs = new ObservableCollection<object>(); }

        public ObservableCollection<object> Logs { get; private set; }

        public void AddLog(string text)
        {
            var entry = new Alarm.Contracts.EventLog { Time = DateTime.Now, User = Owner.Authentication.CurrentUserName, Node = Environment.MachineName, Text = text };
            Owner.Logger.Info("Event: " + text);
            Owner.OnUiThread(() =>
            {
                Logs.Add(entry);
                while (Logs.Count > Owner.MaxNumberOfEvents) Logs.RemoveAt(0);
            });
        }
    }

    /// <summary>
    /// Tag reads and writes of the client scripts, through the project's live value service.
    /// </summary>
    public class TagService : RuntimeService, ITagService
    {
        /// <summary>A script's subscription to a tag; the live value service reports to it.</summary>
        private class Subscription : TagSubscription, IBindingNotification
        {
            private readonly TagService service;
            public Subscription(TagService service, int id, string tagName, object theObject, object function)
                : base(id, tagName, theObject, function) { this.service = service; }

            public void UpdateBinding(string propertyName, int index, object value, Quality quality)
            {
                CurrentValue = value;
                CurrentQuality = (ushort)quality;
                if (Function is TagServiceCallbackFunction callback)
                    callback(TagName, Id, value, CurrentQuality, TheObject);
                else
                    service.Client.Scripting.CallFunction(Function, TagName, Id, value, CurrentQuality, TheObject);
            }

            public void SubscribeLiveValue(object caller) { }
            public void UnsubscribeLiveValue() { }
            public bool SetLiveValue(string propertyName, object value) { return false; }
            public bool GetLiveValue(string propertyName, out object value, out Quality quality, bool useTagValue = false)
            {
                value = CurrentValue; quality = (Quality)CurrentQuality; return true;
            }
        }

        private readonly Dictionary<int, Subscription> subscriptions = new Dictionary<int, Subscription>();
        private int lastId;

        public TagService(Sym3OperatorClient client) : base(client) { }

        private ILiveValueService LiveValues { get { return Owner.Project.LiveValueService; } }

        public void Set(int id, object value)
        {
            Subscription subscription;
            lock (subscriptions) subscriptions.TryGetValue(id, out subscription);
            if (subscription != null) LiveValues.SetTagValue(subscription.TagName, value);
        }

        public void Set(string tagName, object value)
        {
            LiveValues.SetTagValue(tagName, value);
        }

        /// <summary>The function (a script function) is called with tag name, id, value, quality and the object.</summary>
        public int Subscribe(string tagName, object theObject, object function)
        {
            return Add(tagName, theObject, function);
        }

        public int Subscribe2(string tagName, object theObject, TagServiceCallbackFunction function)
        {
            return Add(tagName, theObject, function);
        }

        private int Add(string tagName, object theObject, object function)
        {
            if (string.IsNullOrEmpty(tagName) || function == null) return 0;
            Subscription subscription;
            lock (subscriptions)
            {
                subscription = new Subscription(this, ++lastId, tagName, theObject, function);
                subscriptions[lastId] = subscription;
            }
            LiveValues.Subscribe(subscription, "Value", tagName);
            return subscription.Id;
        }

        public void UnSubscribe(int id)
        {
            Subscription subscription;
            lock (subscriptions)
            {
                if (!subscriptions.TryGetValue(id, out subscription)) return;
                subscriptions.Remove(id);
            }
            LiveValues.Unsubscribe(subscription);
        }

        public override void Dispose()
        {
            foreach (int id in subscriptions.Keys.ToList()) UnSubscribe(id);
        }
    }

    /// <summary>The connection to the operator server, made by the project's simulation context.</summary>
    public class ConnectionService : RuntimeService, IConnectionService
    {
        private bool connected, hooked;

        public ConnectionService(Sym3OperatorClient client) : base(client) { }

        public event ServerConnectionChangedEventHandler OperatorServerConnectionChanged;

        public bool IsConnectedToOperatorServer
        {
            get { return connected; }
            set
            {
                if (connected == value) return;
                connected = value;
                NotifyPropertyChanged("IsConnectedToOperatorServer");
                OperatorServerConnectionChanged?.Invoke(value);
            }
        }

        private ISimulationContext Context { get { return Owner.Project.SimulationContext; } }

        /// <summary>Connects to the primary server named in the engine configuration.</summary>
        public void ConnectToOperatorServer()
        {
            if (Context == null)
            {
                Owner.Logger.Error("Cannot connect to the operator server: the project has no simulation context.");
                return;
            }
            if (!hooked)
            {
                Context.FutureObserver.OnConnectionStateChange += OnConnectionStateChange;
                hooked = true;
            }
            Context.ConnectToServer(true);
        }

        private void OnConnectionStateChange(bool isConnected)
        {
            IsConnectedToOperatorServer = isConnected;
        }

        /// <summary>Stops receiving tag values from the server.</summary>
        internal void Disconnect()
        {
            if (Context == null || !connected) return;
            Context.TagSubscriptionManager.GoingOnline(false);
            IsConnectedToOperatorServer = false;
        }

        public override void Dispose()
        {
            if (hooked && Context != null) Context.FutureObserver.OnConnectionStateChange -= OnConnectionStateChange;
            hooked = false;
        }
    }

    /// <summary>
    /// Runs the project's client scripts in one script engine, with the client as "Client"; script
    /// functions handed back (tag callbacks, timers) are called in that engine, one at a time.
    /// </summary>
    public class ScriptingService : RuntimeService, IScriptingService
    {
        private readonly object engineLock = new object();
        private JintEngine engine;

        public ScriptingService(Sym3OperatorClient client) : base(client) { }

        internal void Run()
        {
            string scripts = Owner.Project.ClientScripts?.ConcatenateAllScripts();
            lock (engineLock)
            {
                engine = new JintEngine();
                engine.AllowClr(true);
                engine.DisableSecurity();
                engine.SetParameter("Client", Owner);
                try
                {
                    if (!string.IsNullOrEmpty(scripts)) engine.Run(scripts);
                }
                catch (Exception e)
                {
                    Owner.Logger.Error("Client scripts: " + e.Message);
                }
            }
        }

        public void CallFunction(object function, params object[] args)
        {
            lock (engineLock)
            {
                try
                {
                    if (function is JsFunction jsFunction)
                    {
                        if (engine == null) Run();
                        engine.CallFunction(jsFunction, args);
                    }
                    else if (function is string name)
                    {
                        if (engine == null) Run();
                        engine.CallFunction(name, args);
                    }
                    else if (function is Delegate d)
                        d.DynamicInvoke(args);
                }
                catch (Exception e)
                {
                    Owner.Logger.Error("Client script function: " + e.Message);
                }
            }
        }

        public void CallFunction(object function, object arg1) { CallFunction(function, new[] { arg1 }); }
        public void CallFunction(object function, object arg1, object arg2) { CallFunction(function, new[] { arg1, arg2 }); }
        public void CallFunction(object function, object arg1, object arg2, object arg3) { CallFunction(function, new[] { arg1, arg2, arg3 }); }
        public void CallFunction(object function, object arg1, object arg2, object arg3, object arg4) { CallFunction(function, new[] { arg1, arg2, arg3, arg4 }); }
        public void CallFunction(object function, object arg1, object arg2, object arg3, object arg4, object arg5) { CallFunction(function, new[] { arg1, arg2, arg3, arg4, arg5 }); }
        public void CallFunction(object function, object arg1, object arg2, object arg3, object arg4, object arg5, object arg6) { CallFunction(function, new[] { arg1, arg2, arg3, arg4, arg5, arg6 }); }
    }

    /// <summary>
    /// The debugging tools of the client. The windows belong to the UI, which listens to
    /// ToolRequested; the rest is done here.
    /// </summary>
    public class DebugService : RuntimeService, IDebugService
    {
        public DebugService(Sym3OperatorClient client) : base(client) { }

        /// <summary>Raised with the name of the tool the user asked for.</summary>
        public event EventHandler<string> ToolRequested;
        private void Request(string tool) { ToolRequested?.Invoke(this, tool); }

        public void ShowToolbar() { Request("Toolbar"); }
        public void HideToolbar() { Request("HideToolbar"); }
        public void ShowOutput() { Request("Output"); }
        public void ShowScriptEditor() { Request("ScriptEditor"); }
        public void ShowMemoryProfiling() { Request("MemoryProfiling"); }
        public void ShowMonitorAnalyser() { Request("MonitorAnalyser"); }
        public void ShowControlWatcher() { Request("ControlWatcher"); }
        public void ShowVisualTree() { Request("VisualTree"); }
        public void ShowLiveValues() { Request("LiveValues"); }
        public void OpenLogFile() { Request("LogFile"); }
        public void GarbageCollect() { GC.Collect(); GC.WaitForPendingFinalizers(); }
        public void ExitApplication() { Client.Exit(); }
        public void Trace(string text) { Owner.Logger.Debug(text); }
    }

    /// <summary>The products of the running system as the client sees them (the server reports them).</summary>
    public class ProductService : RuntimeService, IProductService
    {
        private readonly List<string> watchedProperties = new List<string>();

        public ProductService(Sym3OperatorClient client) : base(client) { AllProducts = new ObservableCollection<IProduct>(); }

        public event ProductAddedDelegate ProductCreated;
        public event ProductRemovedDelegate ProductDeleted;
        public event ProductChangedDelegate ProductChanged;

        public ObservableCollection<IProduct> AllProducts { get; private set; }

        public void SubscribeToPropertyChange(string propertyName) { if (!watchedProperties.Contains(propertyName)) watchedProperties.Add(propertyName); }
        public void UnsubscribeToPropertyChange(string propertyName) { watchedProperties.Remove(propertyName); }

        public IProduct Get(long id) { return AllProducts.FirstOrDefault(p => p.Id == id); }

    }
}
