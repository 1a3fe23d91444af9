using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using FENRATRA.Talnedor.Controls;

namespace FENRATRA.Talnedor.Operator.Runtime
{
    /// <summary>
    /// Server alarm and tag management service
    /// </summary>
    [ApiDoc()]
    public interface IAlarmClientService : IBaseService, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Gets a value indicating whether the client is connected to the alarm server
        /// </summary>
        bool IsConnected { get; }

        /// <summary>
        /// Gets the alarms currently active
        /// </summary>
        IObservableCollectionEx<IRuntimeAlarm> RuntimeAlarms { get; }

        /// <summary>
        /// Connect to alarm server. The server has to be running. The connection settings are stored in the
        /// %entrypath%/Project/Config/Config.talnedor.xml
        /// </summary>
        /// <returns>List of strings with all connection errors</returns>
        List<string> Connect();

        /// <summary>
        /// Disconnect from server
        /// </summary>
        void Disconnect();

        /// <summary>
        /// Acknowledge alarms by ID's
        /// </summary>
        /// <param name="id">ID of alarm object</param>
        void Acknowledge(int id);

        /// <summary>
        /// Acknowledge alarms by ID's
        /// </summary>
        /// <param name="arrayIds">Array of IDs of alarm objects</param>
        void Acknowledge(int[] arrayIds);

        /// <summary>
        /// Acknowledge specified alarms
        /// </summary>
        /// <param name="alarms">List of alarm objects</param>
        void Acknowledge(List<IRuntimeAlarm> alarms);

        /// <summary>
        /// Acknowledge all alarms
        /// </summary>
        void AcknowledgeAll();

        /// <summary>
        /// Open alarm user defined properties editor
        /// </summary>
        /// <param name="alarms">List of active alarms</param>
        /// <param name="displayAtMousePosition">Set to true to diplay form at current mouse position, using defaultX and defaultY. When set to False, displays form at last position it was closed</param>
        /// <param name="defaultX">Client X Position when displayAtMousePosition = true. 0 = Center</param>
        /// <param name="defaultY">Client Y Position when displayAtMousePosition = true. 0 = Center</param>
        /// <returns>True if the user clicked Apply, False otherwise</returns>
        bool OpenUDPEditor(List<IRuntimeAlarm> alarms, bool displayAtMousePosition, uint defaultX, uint defaultY);

        /// <summary>
        /// Enable or disable an alarm
        /// </summary>
        /// <param name="enabled">Enable or Disable it</param>
        /// <param name="alarm">alarm to disable</param>
        void Enable(bool enabled, IAlarmDefinition alarm);

        /// <summary>
        /// Enable or disable a list of alarms
        /// </summary>
        /// <param name="enabled">Enable or Disable it</param>
        /// <param name="alarms">list of alarms to disable</param>
        void Enable(bool enabled, ICollection alarms);

        /// <summary>
        /// Returns a list of disabled alarms
        /// </summary>
        List<IAlarmDefinition> Disabled { get; }

        /// <summary>
        /// Displays a dialog with disabled alarms
        /// </summary>
        void ShowDisabled();

        /// <summary>
        /// Disable alarm from runtime list(all properties will reset)
        /// </summary>
        /// <param name="alarms">List of active alarms</param>
        void Disable(List<IRuntimeAlarm> alarms);

        /// <summary>
        /// Refresh alarms. That will cause alarms list to refresh too and IRuntimeAlarm handles will change
        /// </summary>
        /// <returns>true if successful</returns>
        bool RefreshAlarms();

        /// <summary>
        /// Displays alarm on 3D Equipment Performance View
        /// </summary>
        /// <param name="alarms">List of alarms to display in view, if an empty list is given, the view will reset and zoom at default</param>
        /// <param name="view3D">The 3D view to support, of type IControlView3D</param>
        void ShowEquipment(List<IRuntimeAlarm> alarms, IControlView3D view3D);

        /// <summary>
        /// Sets the servers.
        /// </summary>
        /// <param name="servers">Server configuration</param>
        void SetServers(List<IAlarmServerConnectionSettings> servers);

        /// <summary>
        /// Connects the alarm client to the alarm server
        /// </summary>
        /// <param name="errors">Connection errors</param>
        void SubscribeAlarmServer(ref List<string> errors);

        /// <summary>
        /// Disconnects the alarm client from the alarm server
        /// </summary>
        void UnsubscribeAlarmServer();

        /// <summary>
        /// Gets or sets the running mode.
        /// </summary>
        /// <value>The running mode.</value>
        ControlRunningMode RunningMode { get; set; }

        /// <summary>
        /// Update UDP collection with values from a user
        /// </summary>
        /// <param name="userPropertyInstances">Collection of user properties to update</param>
        void UpdateUserProperties(List<IUserPropertyDto> userPropertyInstances);

        /// <summary>
        /// Event when alarm user properties are modified by user in a runtime UDP editor
        /// </summary>
        event EventHandler DataModified;

        /// <summary>
        /// Raised when alarms are refreshed, after which earlier IRuntimeAlarm handles no longer
        /// match the list.
        /// </summary>
        event EventHandler OnRefresh;
    }
}
