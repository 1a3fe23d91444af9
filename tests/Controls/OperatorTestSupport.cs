using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Threading;
using FENRATRA.Talnedor;
using FENRATRA.Talnedor.Controls;
using FENRATRA.Talnedor.Operator.Runtime;

namespace FENRATRA.Tests.Controls
{
    /// <summary>Operator projects, clients and a dispatcher pump for the tests.</summary>
    internal static class Operator
    {
        /// <summary>An operator project with its simulation context (no 3D).</summary>
        public static ISym3Project NewProject(string config = "")
        {
            ISym3Project project = Factory.CreateOperatorProject(true, ContextType.Operator, DistanceUnit.Metric);
            ((Sym3OperatorProject)project).CreateSimulationContext(config);
            return project;
        }

        public static Sym3OperatorClient NewClient(ISym3Project project)
        {
            return new Sym3OperatorClient(project, Dispatcher.CurrentDispatcher);
        }

        /// <summary>Binds the control's property to a tag.</summary>
        public static IBoundProperty Bind(IControlLogic control, string property, string tag)
        {
            IBoundProperty binding = ((Sym3BaseObject)control).NewBoundProperty(property);
            binding.BindingType = BindingType.Tag;
            binding.Expression = tag;
            return binding;
        }

        /// <summary>Runs the dispatcher of this thread until done is true or the time is up (15 s: a busy machine is slow).</summary>
        public static bool Pump(Func<bool> done, int milliseconds = 15000)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!done() && watch.ElapsedMilliseconds < milliseconds)
            {
                DispatcherFrame frame = new DispatcherFrame();
                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background,
                    new DispatcherOperationCallback(f => { ((DispatcherFrame)f).Continue = false; return null; }), frame);
                Dispatcher.PushFrame(frame);
                Thread.Sleep(5);
            }
            return done();
        }

        /// <summary>A port on 127.0.0.1 that is free now.</summary>
        public static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }

    /// <summary>Keeps what is logged, to see what the server scripts did.</summary>
    internal class RecordingLogger : ILogger
    {
        public readonly List<string> Lines = new List<string>();

        private void Add(string level, string text) { lock (Lines) Lines.Add(level + " " + text); }
        public bool Has(string text) { lock (Lines) return Lines.Exists(l => l.Contains(text)); }

        public void Debug(string message) { Add("DEBUG", message); }
        public void Info(string message) { Add("INFO", message); }
        public void Warn(string message) { Add("WARN", message); }
        public void Error(string message) { Add("ERROR", message); }
        public void Fatal(string message) { Add("FATAL", message); }
        public void Info(string format, params object[] args) { Add("INFO", string.Format(format, args)); }
        public void Warn(string format, params object[] args) { Add("WARN", string.Format(format, args)); }
        public void Error(string format, params object[] args) { Add("ERROR", string.Format(format, args)); }
        public void Dispose() { }
    }

    /// <summary>An alarm display with alarms selected, as the acknowledge action's sender.</summary>
    internal class SelectingAlarmDisplay : IControlAlarmDisplayUI
    {
        public SelectingAlarmDisplay(List<IRuntimeAlarm> selected) { SelectedAlarms = selected; }
        public List<IRuntimeAlarm> SelectedAlarms { get; private set; }
        public ISym3Project Project { get; set; }
        public ISym3OperatorClient Client { get; set; }
        public ISym3OperatorEditor Editor { get; set; }
        public Guid? ComponentLogicId { get; set; }
        public IControlLogic ComponentLogic { get; set; }
        public IControlLogic Definition { get { return ComponentLogic; } }
        public string ComponentLogicTypeName { get { return "ControlAlarmDisplay"; } }
        public string FullName { get { return "AlarmDisplay"; } }
        public object Caller { get { return null; } }
        public string Alias { get { return null; } }
        public IRuntimeWindow RuntimeWindow { get { return null; } }
        public void RefreshControl() { }
        public void Run(ControlRunningMode mode, object caller = null) { }
        public void BeforeDispose() { }
    }
}
