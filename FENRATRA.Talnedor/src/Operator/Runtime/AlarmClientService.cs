using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using FENRATRA.Talnedor.Controls;

namespace FENRATRA.Talnedor.Operator.Runtime
{
    /// <summary>The observable list the alarm service keeps its alarms in.</summary>
    public class ObservableCollectionEx<T> : ObservableCollection<T>, IObservableCollectionEx<T>
    {
    }

    /// <summary>
    /// An alarm that stands raised, as the alarm display and the alarm actions read it
    /// (IRuntimeAlarm). Its texts come from its definition; acknowledging and clearing set the
    /// times its state is read from.
    /// </summary>
    public class RuntimeAlarm : IRuntimeAlarm, System.ComponentModel.INotifyPropertyChanged
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();
        private DateTime? acknowledgedTime, endTime;

        public RuntimeAlarm(int id, IAlarmDefinition definition, DateTime startTime)
        {
            Id = id;
            AlarmDefinition = definition;
            StartTime = startTime;
            TagValues = new Dictionary<string, string>();
        }

        public int Id { get; set; }
        public DateTime StartTime { get; set; }
        /// <summary>Setting it tells the alarm display that Acknowledged changed (its live filters re-run).</summary>
        public DateTime? AcknowledgedTime
        {
            get { return acknowledgedTime; }
            set { acknowledgedTime = value; Changed("AcknowledgedTime", "Acknowledged", "AlarmState"); }
        }
        public string AcknowledgementNode { get; set; }
        public string AcknowledgementUser { get; set; }
        /// <summary>Setting it tells the alarm display that Status changed (its live filters re-run).</summary>
        public DateTime? EndTime
        {
            get { return endTime; }
            set { endTime = value; Changed("EndTime", "Status", "Duration", "AlarmState"); }
        }
        public IAlarmDefinition AlarmDefinition { get; private set; }
        public Dictionary<string, string> TagValues { get; set; }
        /// <summary>The message in the client's language, when it has one.</summary>
        public string TranslatedMessage { get; set; }

        public string Status { get { return (EndTime == null ? AlarmStatus.On : AlarmStatus.Off).ToString(); } }
        // "Yes"/"No" and "TRUE"/"FALSE" are the texts the alarm display's prefilters compare with.
        public string Acknowledged { get { return AcknowledgedTime != null ? "Yes" : "No"; } }
        public string Duration { get { return ((EndTime ?? DateTime.Now) - StartTime).ToString(@"hh\:mm\:ss"); } }
        public string AlarmName { get { return AlarmDefinition?.Name; } }
        public string Message { get { return AlarmDefinition?.Message; } }
        public string Priority { get { return AlarmDefinition?.Priority?.Name; } }
        public string Equipment { get { return AlarmDefinition?.EquipmentName; } }
        public string Enabled { get { return AlarmDefinition?.Enabled.ToString(); } }
        public string Displayed { get { return AlarmDefinition != null && AlarmDefinition.Displayed ? "TRUE" : "FALSE"; } }
        public string Audio { get; set; }
        public string Condition { get; set; }

        public AlarmState AlarmState
        {
            get
            {
                if (EndTime == null) return AcknowledgedTime != null ? AlarmState.OnAcknowledged : AlarmState.OnUnacknowledged;
                return AcknowledgedTime != null ? AlarmState.OffAcknowledged : AlarmState.OffUnacknowledged;
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        private void Changed(params string[] names)
        {
            foreach (string name in names) PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(name));
        }

        /// <summary>The alarm's user property values, by name.</summary>
        public object this[string name]
        {
            get { object v; return values.TryGetValue(name, out v) ? v : null; }
            set { values[name] = value; }
        }
    }

    /// <summary>
    /// The alarms the client shows. The alarm servers report them; acknowledging and disabling
    /// are done here and kept with the alarms.
    /// </summary>
    public class AlarmClientService : RuntimeService, IAlarmClientService
    {
        private readonly List<IAlarmServerConnectionSettings> servers = new List<IAlarmServerConnectionSettings>();
        private readonly List<IAlarmDefinition> disabled = new List<IAlarmDefinition>();

        public AlarmClientService(Sym3OperatorClient client) : base(client)
        {
            RuntimeAlarms = new ObservableCollectionEx<IRuntimeAlarm>();
        }

        public event EventHandler DataModified;
        public event EventHandler OnRefresh;

        /// <summary>Raised to show the alarms' equipment in a 3D view, to edit their user properties or to list the disabled ones; the UI does it.</summary>
        public event EventHandler<AlarmViewRequest> ViewRequested;

        public bool IsConnected { get; private set; }
        public IObservableCollectionEx<IRuntimeAlarm> RuntimeAlarms { get; private set; }
        public ControlRunningMode RunningMode { get; set; }
        public List<IAlarmDefinition> Disabled { get { return new List<IAlarmDefinition>(disabled); } }

        /// <summary>Adds an alarm that a server raised, keeping at most MaxNumberOfAlarms.</summary>
        public void Raise(IRuntimeAlarm alarm)
        {
            if (alarm.AlarmDefinition != null && disabled.Contains(alarm.AlarmDefinition)) return;
            RuntimeAlarms.Add(alarm);
            while (RuntimeAlarms.Count > Owner.MaxNumberOfAlarms) RuntimeAlarms.RemoveAt(0);
            Modified();
        }

        /// <summary>There is no alarm server client in the operator runtime: each server set reports an error.</summary>
        public List<string> Connect()
        {
            List<string> errors = new List<string>();
            SubscribeAlarmServer(ref errors);
            return errors;
        }

        public void Disconnect() { UnsubscribeAlarmServer(); }

        public void SetServers(List<IAlarmServerConnectionSettings> servers)
        {
            this.servers.Clear();
            if (servers != null) this.servers.AddRange(servers);
        }

        public void SubscribeAlarmServer(ref List<string> errors)
        {
            if (servers.Count == 0) errors.Add("No alarm server is set.");
            foreach (var server in servers)
                errors.Add("Alarm server " + server.Address + " cannot be reached.");
            IsConnected = false;
        }

        public void UnsubscribeAlarmServer() { IsConnected = false; }

        public void Acknowledge(int id) { Acknowledge(new[] { id }); }

        public void Acknowledge(int[] arrayIds)
        {
            Acknowledge(RuntimeAlarms.Where(a => arrayIds.Contains(a.Id)).ToList());
        }

        /// <summary>Marks the alarms acknowledged now, by the current user on this machine.</summary>
        public void Acknowledge(List<IRuntimeAlarm> alarms)
        {
            if (alarms == null) return;
            foreach (IRuntimeAlarm alarm in alarms.Where(a => a.AcknowledgedTime == null))
            {
                alarm.AcknowledgedTime = DateTime.Now;
                alarm.AcknowledgementUser = Owner.Authentication.CurrentUserName;
                alarm.AcknowledgementNode = Environment.MachineName;
            }
            Modified();
        }

        public void AcknowledgeAll() { Acknowledge(RuntimeAlarms.ToList()); }

        public bool OpenUDPEditor(List<IRuntimeAlarm> alarms, bool displayAtMousePosition, uint defaultX, uint defaultY)
        {
            if (alarms == null || alarms.Count == 0 || ViewRequested == null) return false;
            ViewRequested(this, new AlarmViewRequest { Kind = "UserProperties", Alarms = alarms, AtMousePosition = displayAtMousePosition, X = defaultX, Y = defaultY });
            return true;
        }

        public void Enable(bool enabled, IAlarmDefinition alarm)
        {
            if (alarm == null) return;
            if (enabled) disabled.Remove(alarm);
            else if (!disabled.Contains(alarm)) disabled.Add(alarm);
            NotifyPropertyChanged("Disabled");
        }

        public void Enable(bool enabled, ICollection alarms)
        {
            foreach (IAlarmDefinition alarm in alarms.OfType<IAlarmDefinition>()) Enable(enabled, alarm);
        }

        public void ShowDisabled()
        {
            ViewRequested?.Invoke(this, new AlarmViewRequest { Kind = "Disabled" });
        }

        /// <summary>Disables the alarms' definitions and takes the alarms off the list.</summary>
        public void Disable(List<IRuntimeAlarm> alarms)
        {
            if (alarms == null) return;
            foreach (IRuntimeAlarm alarm in alarms)
            {
                Enable(false, alarm.AlarmDefinition);
                RuntimeAlarms.Remove(alarm);
            }
            Modified();
        }

        public bool RefreshAlarms()
        {
            OnRefresh?.Invoke(this, EventArgs.Empty);
            return IsConnected;
        }

        public void ShowEquipment(List<IRuntimeAlarm> alarms, IControlView3D view3D)
        {
            ViewRequested?.Invoke(this, new AlarmViewRequest { Kind = "Equipment", Alarms = alarms, View3D = view3D });
        }

        /// <summary>Writes the user property values to the alarms they belong to.</summary>
        public void UpdateUserProperties(List<IUserPropertyDto> userPropertyInstances)
        {
            foreach (IUserPropertyDto dto in userPropertyInstances ?? new List<IUserPropertyDto>())
            {
                IRuntimeAlarm alarm = RuntimeAlarms.FirstOrDefault(a => a.Id == dto.AlarmId);
                if (alarm != null) alarm[dto.Name] = dto.Value;
            }
            Modified();
        }

        private void Modified()
        {
            NotifyPropertyChanged("RuntimeAlarms");
            DataModified?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>What the alarm service asks the UI to show.</summary>
    public class AlarmViewRequest : EventArgs
    {
        public string Kind { get; set; }
        public List<IRuntimeAlarm> Alarms { get; set; }
        public IControlView3D View3D { get; set; }
        public bool AtMousePosition { get; set; }
        public uint X { get; set; }
        public uint Y { get; set; }
    }
}
