using FENRATRA.Attributes;
using FENRATRA.Talnedor;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace FENRATRA.Talnedor.Reports
{
    /// <summary>
    /// IReportCounter for counting the number of value changes during the last Span seconds
    /// </summary>
    [System.ComponentModel.DisplayName("Count of value changes during last minute")]
    [System.ComponentModel.Description("Number of times the value has changed since x minute(s) ago. Default value when simulation start is NOT included (start at 0)")]
    internal class ValueChangeInLastXCounter : ReportCounter, IValueChangeInLastXCounter
    {
        private int m_ValueChange = 0;
        /// <summary>
        /// Holds one entry per elapsed simulated second, each the number of changes seen during
        /// that second, oldest at the head. With Span 60 the queue never grows past 60 entries once
        /// full.
        /// </summary>
        private Queue<double> m_LastXValueChange = new Queue<double>();
        Stopwatch watch = new Stopwatch();
        /// <summary>
        /// Default constructor
        /// </summary>
        public ValueChangeInLastXCounter(IBaseProject project, IReport report)
            : base(project, report)
        {
            // Sixty seconds is the default window, and ToXmlString writes Span only when it
            // differs from this value, so the two must be changed together.
            Span = 60;
        }

        protected override void Init(double value, DateTime time)
        {
            m_ValueChange = 0;
            m_LastXValueChange.Clear();
        }
        /// <summary>
        /// Number of seconds covered by the count.
        /// </summary>
        public int Span { get; set; }

        /// <summary>
        /// Valuie have changed
        /// </summary>
        /// <param name="subscriberId"></param>
        /// <param name="componentId"></param>
        /// <param name="value"></param>
        /// <param name="time"></param>
        public override void PropertyChange(int subscriberId, long componentId, object value, long time)
        {
            double doubleValue = 0;
            if (value == null)
            {
                doubleValue = GetValueForSubscription(subscriberId);
            }
            else
            {
                doubleValue = GetValueAsDouble(value);
            }
            Console.WriteLine($"{doubleValue}");
            // Every notification counts as one change, whatever the value and even if it equals
            // the previous one; the converted value is only printed.
            ++m_ValueChange;
        }

        /// <summary>
        /// Convert this object to its xml representation
        /// </summary>
        /// <returns></returns>
        public override string ToXmlString()
        {
            ToolXmlFormatterHelper formatter = new ToolXmlFormatterHelper();
            formatter.AddString(base.ToXmlString());
            // Omitting the default keeps the saved XML short; FromXmlString leaves Span at 60 when
            // the element is absent, so the round trip still restores it.
            if (Span != 60)
            {
                formatter.AddElement("Span", Span);
            }
            return formatter.ToString();
        }

        /// <summary>
        /// Restore this object from its xml representation
        /// </summary>
        /// <param name="xmlText"></param>
        public override void FromXmlString(string xmlText)
        {
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);
            FromXmlString(helper);
        }

        /// <summary>
        /// Restore this object from its xml representation
        /// </summary>
        /// <param name="rootElement"></param>
        public override void FromXmlString(System.Xml.Linq.XElement rootElement)
        {
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(rootElement);
            FromXmlString(helper);
        }

        public override void FromXmlString(IToolXmlToObjectHelper helper)
        {
            base.FromXmlString(helper);
            if (helper.Exists("Span"))
            {
                Span = helper.GetInteger("Span");
            }
        }
        /// <summary>
        /// Create a copy of this object
        /// </summary>
        /// <returns>Object created</returns>
        public override object Clone()
        {
            return (null);
        }

        /// <summary>
        /// Get the name of the watcher Type
        /// </summary>
        public override string TypeName
        {
            get { return ("ValueChangeInLastXCounter"); }
        }

        /// <summary>
        /// Get the name of the watcher Type
        /// </summary>
        public override string DisplayTypeName
        {
            get { return ($"Value changes in the last {Span} seconds"); }
        }
        /// <summary>
        /// Convert this object to a user readable string
        /// </summary>
        /// <returns></returns>
        public override string ToDisplayString()
        {
            string watchedName = "";
            string watchedProperty = "???";
            foreach (IWatchableData watchaleData in m_WatchedDataList)
            {
                if (watchaleData.WatchedObject != null)
                {
                    watchedName += watchaleData.WatchedObject.Name + ", ";
                    watchedProperty = watchaleData.WatchedPropertyName;
                }
                else if (watchaleData.WatchedType == Sym3WatchableType.SystemProperty)
                {
                    watchedName += "System Property, ";
                    watchedProperty = watchaleData.WatchedPropertyName;
                }
            }
            if (string.IsNullOrEmpty(watchedName))
            {
                watchedName = "???";
            }
            else
            {
                // Strips the trailing ", " left by the loop, so "A, B, " becomes "A, B".
                watchedName = watchedName.TrimEnd(new char[] { ' ', ',' });
            }
            return ($"Value changes in the last {Span} seconds of {watchedProperty} for {watchedName}");
        }

        /// <summary>
        /// Start recording report
        /// </summary>
        /// <param name="time"></param>
        public override void StartRecording(DateTime time)
        {
            m_ValueChange = 0;
            // The one-second callback closes each per-second bucket; without it m_ValueChange
            // would only ever grow and nothing would be reported.
            Sym3Project.PropertyChangeManager.SubscribeSimTimeChange(PropertyChangeManager_OnOneSecondTimeElapsed, ElapseTimeInterval.OneSeconde);
            base.StartRecording(time);
            watch.Restart();
        }

        /// <summary>
        /// Stop recording property
        /// </summary>
        public override void StopRecording()
        {
            base.StopRecording();
            // Must match the subscribe call exactly, since the manager drops its observer
            // subscription only when no callback is left for the interval.
            Sym3Project.PropertyChangeManager.UnSubscribeSimTimeChange(PropertyChangeManager_OnOneSecondTimeElapsed, ElapseTimeInterval.OneSeconde);
        }

        /// <summary>
        /// One second in simulation time has elapse
        /// </summary>
        private void PropertyChangeManager_OnOneSecondTimeElapsed(long time, ElapseTimeInterval interval)
        {
            if (Sym3Project == null)
            {
                return;
            }
            // Drops the oldest second before adding the new one, so the window covers at most Span
            // seconds. This drops a single entry, so if Span is lowered while recording the queue
            // stays longer than Span until recording restarts.
            if(m_LastXValueChange.Count >= Span)
            {
                m_LastXValueChange.Dequeue();
            }
            m_LastXValueChange.Enqueue(m_ValueChange);
            // Window total, e.g. entries 3, 0 and 2 in the last three seconds report 5 at this
            // tick.
            var sum = 0.0;
            foreach (var value in m_LastXValueChange.ToList())
            {
                sum += value;
            }
            AddValueToArray(new KeyValuePair<long, double>(time, sum));
            // Resets the bucket so the next second counts only its own changes.
            m_ValueChange = 0;
            System.Console.WriteLine("Elapse = {0}", watch.ElapsedMilliseconds);
            watch.Restart();
        }
    }
}
