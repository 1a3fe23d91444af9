using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace FENRATRA.Talnedor.Operator.Server
{
    /// <summary>One recorded value of a datalog.</summary>
    public class DatalogRecord
    {
        public DateTime Time { get; set; }
        public object Value { get; set; }
        public ushort Quality { get; set; }
    }

    /// <summary>
    /// The HMI datalogger (its context type in Sym3OperatorProject is HMIDatalogger): connected
    /// to the operator server, it records each value of each datalog's
    /// expression tag, converted to the datalog's store type, with its time and quality, in a file
    /// per datalog ("name.csv" in the given folder).
    /// </summary>
    public class DatalogRecorder : ITagValueUpdateCallback, IDisposable
    {
        private readonly Dictionary<int, IDatalog> bySubscription = new Dictionary<int, IDatalog>();
        private readonly string directory;
        private bool hooked;

        public DatalogRecorder(ISym3Project project, string directory)
        {
            Project = project;
            this.directory = directory;
            Directory.CreateDirectory(directory);
        }

        /// <summary>A recorder for the datalogs of the operator project in the file, on an HMIDatalogger context.</summary>
        public static DatalogRecorder Open(string projectFile, string config, string directory)
        {
            ISym3Project project = Factory.CreateOperatorProject(true, ContextType.HMIDatalogger, DistanceUnit.Metric);
            ((Sym3OperatorProject)project).CreateSimulationContext(config);
            List<string> errors = new List<string>();
            project.Open(projectFile, null, ref errors);
            return new DatalogRecorder(project, directory);
        }

        public ISym3Project Project { get; private set; }

        private IMTagSubscriptionManager Tags { get { return Project.SimulationContext.TagSubscriptionManager; } }

        /// <summary>Connects to the operator server; the datalogs are subscribed once connected.</summary>
        public void Start()
        {
            if (!hooked)
            {
                Project.SimulationContext.FutureObserver.OnConnectionStateChange += OnConnectionStateChange;
                hooked = true;
            }
            Project.SimulationContext.ConnectToServer(true);
        }

        private void OnConnectionStateChange(bool connected)
        {
            Tags.GoingOnline(connected);
            if (!connected) return;
            Tags.TagValueUpdateCallback = this;
            lock (bySubscription)
            {
                bySubscription.Clear();
                foreach (IDatalog datalog in Project.Datalogs.Objects.OfType<IDatalog>().Where(d => !string.IsNullOrEmpty(d.Expression)))
                {
                    ushort rate = (ushort)(datalog.SamplingPeriod > 0 && datalog.SamplingPeriod <= ushort.MaxValue ? datalog.SamplingPeriod : 500);
                    bySubscription[Tags.Subscribe(datalog.Expression, rate).subscriptionHandle] = datalog;
                }
            }
        }

        public void UpdateTagValue(int clientHandle, int subscribtionHandle, object value, ushort quality, long time)
        {
            IDatalog datalog;
            lock (bySubscription)
                if (!bySubscription.TryGetValue(subscribtionHandle, out datalog)) return;
            object stored = Store(value, datalog.StoreDataType);
            string line = DateTime.FromFileTimeUtc(time).ToString("o", CultureInfo.InvariantCulture) + ";" + quality + ";" +
                Convert.ToString(stored, CultureInfo.InvariantCulture);
            lock (this) File.AppendAllText(FileOf(datalog), line + Environment.NewLine);
        }

        /// <summary>The values recorded for the datalog, oldest first.</summary>
        public List<DatalogRecord> Read(IDatalog datalog)
        {
            string file = FileOf(datalog);
            List<DatalogRecord> records = new List<DatalogRecord>();
            if (!File.Exists(file)) return records;
            string[] lines;
            lock (this) lines = File.ReadAllLines(file);
            foreach (string[] field in lines.Select(l => l.Split(new[] { ';' }, 3)).Where(f => f.Length == 3))
                records.Add(new DatalogRecord
                {
                    Time = DateTime.Parse(field[0], CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind),
                    Quality = ushort.Parse(field[1], CultureInfo.InvariantCulture),
                    Value = Store(field[2], datalog.StoreDataType)
                });
            return records;
        }

        private string FileOf(IDatalog datalog)
        {
            return Path.Combine(directory, datalog.Name + ".csv");
        }

        /// <summary>The value as the store type keeps it; a value that does not convert is kept as text.</summary>
        private static object Store(object value, StoreDataType type)
        {
            if (value == null) return null;
            Type to;
            switch (type)
            {
                case StoreDataType.Boolean: to = typeof(bool); break;
                case StoreDataType.Byte: to = typeof(byte); break;
                case StoreDataType.Short: to = typeof(short); break;
                case StoreDataType.Long: to = typeof(int); break;
                case StoreDataType.Int64: to = typeof(long); break;
                case StoreDataType.Double: to = typeof(double); break;
                case StoreDataType.Date: to = typeof(DateTime); break;
                case StoreDataType.Decimal: to = typeof(decimal); break;
                default: to = typeof(string); break;
            }
            try { return Convert.ChangeType(value, to, CultureInfo.InvariantCulture); }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException) { return Convert.ToString(value, CultureInfo.InvariantCulture); }
        }

        public void Dispose()
        {
            if (hooked) Project.SimulationContext.FutureObserver.OnConnectionStateChange -= OnConnectionStateChange;
            hooked = false;
            Tags.GoingOnline(false);
        }
    }
}
