using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows.Threading;

namespace FENRATRA.Talnedor.Operator.Runtime
{
    /// <summary>
    /// The operator client (ISym3OperatorClient, as the actions, hot keys, live values and text
    /// variables of FENRATRA.Talnedor use it). It opens
    /// an operator project, makes the project's live value service for itself and connects to the
    /// operator server through the project's simulation context.
    /// </summary>
    public class Sym3OperatorClient : ISym3OperatorClient, IDisposable
    {
        private ILanguage currentLanguage;
        private int volume = 100;
        private bool muted;

        /// <summary>
        /// Joins a client to an operator project whose simulation context is made: the project's
        /// live value service is made for this client. UI work goes through the given dispatcher.
        /// </summary>
        public Sym3OperatorClient(ISym3Project project, Dispatcher dispatcher)
        {
            Project = project;
            Dispatcher = dispatcher ?? Dispatcher.CurrentDispatcher;
            UiThreadId = Dispatcher.Thread.ManagedThreadId;
            Logger = LoggerFactory.Instance.Create("Sym3OperatorClient");
            currentLanguage = project.CurrentLanguage;

            Settings = new ClientSettings(this);
            Authentication = new AuthenticationService(this);
            Events = new EventLogService(this);
            Alarms = new AlarmClientService(this);
            Tags = new TagService(this);
            Connections = new ConnectionService(this);
            Scripting = new ScriptingService(this);
            Layout = new LayoutService(this);
            Debug = new DebugService(this);
            Products = new ProductService(this);

            ((Sym3BaseProject)project).LiveValueService = Factory.CreateLiveValueService(this);
        }

        /// <summary>
        /// Opens an operator project file, makes its simulation context with the given engine
        /// configuration (which names the operator server) and starts a client on it.
        /// </summary>
        public static Sym3OperatorClient Open(string projectFile, string config, Dispatcher dispatcher)
        {
            ISym3Project project = Factory.CreateOperatorProject(false, ContextType.Operator, DistanceUnit.Metric);
            ((Sym3OperatorProject)project).CreateSimulationContext(config);
            List<string> errors = new List<string>();
            project.Open(projectFile, null, ref errors);
            Sym3OperatorClient client = new Sym3OperatorClient(project, dispatcher);
            client.Start();
            return client;
        }

        /// <summary>Runs the client scripts, connects to the operator server, then raises ClientStarted.</summary>
        public void Start()
        {
            ((ScriptingService)Scripting).Run();
            Connections.ConnectToOperatorServer();
            ClientStarted?.Invoke();
        }

        public Dispatcher Dispatcher { get; private set; }
        public int MaxNumberOfAlarms { get; set; } = 1000;
        public int MaxNumberOfEvents { get; set; } = 1000;
        public int UiThreadId { get; private set; }

        public IClientSettings Settings { get; private set; }
        public IScriptingService Scripting { get; private set; }
        public ILayoutService Layout { get; private set; }
        public IDebugService Debug { get; private set; }
        public IAuthenticationService Authentication { get; private set; }
        public IAlarmClientService Alarms { get; private set; }
        public IEventLogService Events { get; private set; }
        public ITagService Tags { get; private set; }
        public IConnectionService Connections { get; private set; }
        public IProductService Products { get; private set; }
        public ISym3Project Project { get; private set; }
        public ILogger Logger { get; private set; }
        public string LogFilePath { get; set; }
        public ISym3Tools Tools { get; set; }

        /// <summary>The language of the screens; setting it sets the project's current language.</summary>
        public ILanguage CurrentLanguage
        {
            get { return currentLanguage; }
            set
            {
                currentLanguage = value;
                Project.CurrentLanguage = value;
                NotifyPropertyChanged("CurrentLanguage");
            }
        }

        /// <summary>The volume of the alarm sounds, 0 to 100; 0 while muted.</summary>
        public int Volume { get { return muted ? 0 : volume; } }

        public event ClientStartStopEventHandler ClientStarted;
        public event ClientStartStopEventHandler ClientStopped;
        public event ActivityEventHandler UserActivity;
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Stops the client; with a confirmation asked, ConfirmExit (the UI's question) may keep it
        /// running.
        /// </summary>
        public void Exit(bool displayConfirmationMessage = false)
        {
            if (displayConfirmationMessage && ConfirmExit != null && !ConfirmExit(this))
                return;
            Stop();
        }

        /// <summary>Asked before an exit that wants confirmation; false keeps the client running.</summary>
        public Func<ISym3OperatorClient, bool> ConfirmExit { get; set; }

        public void FireUserActivity(object source, UserActivityType type, params object[] args)
        {
            UserActivity?.Invoke(source, type, args);
        }

        public void Restart()
        {
            Stop();
            Start();
        }

        public void IncreaseVolume() { muted = false; volume = Math.Min(100, volume + 10); NotifyPropertyChanged("Volume"); }
        public void DecreaseVolume() { muted = false; volume = Math.Max(0, volume - 10); NotifyPropertyChanged("Volume"); }
        public void MuteVolume() { muted = !muted; NotifyPropertyChanged("Volume"); }

        /// <summary>Raised when the runtime settings are asked for; the UI shows them.</summary>
        public event EventHandler SettingsRequested;
        public void ShowSettings() { SettingsRequested?.Invoke(this, EventArgs.Empty); }

        private void Stop()
        {
            Layout.CloseAllPopups();
            ((ConnectionService)Connections).Disconnect();
            ClientStopped?.Invoke();
        }

        public void Dispose()
        {
            Stop();
            foreach (IDisposable service in new IDisposable[] { Layout, Tags, Alarms, Events, Authentication, Connections, Scripting, Debug, Products })
                service.Dispose();
        }

        internal void NotifyPropertyChanged(string name)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        /// <summary>Runs the action on the UI thread: at once when already on it.</summary>
        internal void OnUiThread(Action action)
        {
            if (Thread.CurrentThread.ManagedThreadId == UiThreadId) action();
            else Dispatcher.BeginInvoke(DispatcherPriority.Normal, action);
        }
    }
}
