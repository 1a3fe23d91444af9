/*
 * Central operator client contract: it exposes the UI dispatcher and thread id, alarm and event
 * limits, each runtime service (settings, scripting, layout, debug, authentication, alarms,
 * events, tags, connections, products), the project, logging and language, plus start, stop and
 * user activity events and calls to exit, restart, adjust volume and show settings.
 */
using System.ComponentModel;


namespace FENRATRA.Talnedor.Operator.Runtime
{
    public interface ISym3OperatorClient : INotifyPropertyChanged
    {
        System.Windows.Threading.Dispatcher Dispatcher { get; }
        int MaxNumberOfAlarms { get; }
        int MaxNumberOfEvents { get; }
        int UiThreadId { get; }

        IClientSettings Settings { get; }
        IScriptingService Scripting { get; }
        ILayoutService Layout { get; }
        IDebugService Debug { get; }
        IAuthenticationService Authentication { get; }
        IAlarmClientService Alarms { get; }
        IEventLogService Events { get; }
        ITagService Tags { get; }
        IConnectionService Connections { get; }
        IProductService Products { get; }
        ISym3Project Project { get; }
        ILogger Logger { get; }
        string LogFilePath { get; }
        ILanguage CurrentLanguage { get; set; }
        ISym3Tools Tools { get; }

        event ClientStartStopEventHandler ClientStarted;

        event ClientStartStopEventHandler ClientStopped;

        event ActivityEventHandler UserActivity;

        /// <summary>
        /// The confirmation message is shown only when asked for; the parameter defaults to false.
        /// </summary>
        void Exit(bool displayConfirmationMessage = false);

        /// <summary>
        /// Takes the same arguments as the ActivityEventHandler delegate behind UserActivity.
        /// </summary>
        void FireUserActivity(object source, UserActivityType type, params object[] args);

        void Restart();

        /// <summary>
        /// Increase runtime oplevel volume
        /// </summary>
        void IncreaseVolume();

        /// <summary>
        /// Decrease runtime volume
        /// </summary>
        void DecreaseVolume();

        /// <summary>
        /// Mute runtime volume
        /// </summary>
        void MuteVolume();

        /// <summary>
        /// Open Runtime settings
        /// </summary>
        void ShowSettings();

    }
}
