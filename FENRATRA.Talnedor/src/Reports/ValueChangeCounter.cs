/*
 * Counts how often a watched value changes and records the running count as a time series. Init
 * resets the count and stores the starting value. Each PropertyChange call increments the count
 * and appends a (time, count) pair through the base ReportCounter. StartRecording resets the count
 * so a recording starts from zero. XML handling is delegated to the base class, while
 * ToDisplayString builds a label from the watched data list.
 */
using FENRATRA.Attributes;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Linq;

namespace FENRATRA.Talnedor.Reports
{
    [DisplayName("Count of value changes since simulation start")]
    [Description("Number of times the value has changed since simulation start. Default value when simulation start is NOT included (start at 0)")]
    internal class ValueChangeCounter : ReportCounter, IValueChangeCounter
    {
        private double m_InitialValue;
        private int m_ValueChange;

        public ValueChangeCounter(IBaseProject project, IReport report)
            : base (project, report)
        {
        }

        protected override void Init(double value, DateTime time)
        {
            m_InitialValue = value;
            m_ValueChange = 0;
        }

        // This is the receive value change call. We count the value changes.

        public override void PropertyChange(int subscriberId, long componentId, object value, long time)
        {
            if (value == null)
            {
                GetValueForSubscription(subscriberId);
            }
            else
            {
                GetValueAsDouble(value);
            }

            // The count goes up once per call whatever the value is, so receiving the same value
            // twice still counts as two changes.
            m_ValueChange++;

            // Each point pairs the event time with the running total; for example, a third call at
            // time 500 stores (500, 3).
            AddValueToArray(new KeyValuePair<long, double>(time, m_ValueChange));
        }

        #region // Recording

        public override void StartRecording(DateTime time)
        {
            // Resetting here makes the recorded series count only changes after recording begins,
            // not those seen since Init.
            m_ValueChange = 0;
            base.StartRecording(time);
        }

        public override void StopRecording()
        {
            base.StopRecording();
        }

        #endregion // Recording
        #region Clone - ToString - XML

        public override Object Clone()
        {
            return null;
        }

        public override string ToXmlString()
        {
            ToolXmlFormatterHelper helper
                = new ToolXmlFormatterHelper();

            helper.AddString(base.ToXmlString());

            // Concatenating with an empty string turns the helper into a string through its
            // ToString.
            return helper + "";
        }

        public override void FromXmlString(string xmlText)
        {
            IToolXmlToObjectHelper helper
                = new ToolXmlToObjectHelper(xmlText);

            FromXmlString(helper);
        }
        public override void FromXmlString(XElement rootElement)
        {
            IToolXmlToObjectHelper helper
                = new ToolXmlToObjectHelper(rootElement);

            FromXmlString(helper);
        }

        public override void FromXmlString(IToolXmlToObjectHelper helper)
        {
            base.FromXmlString(helper);
        }

        #endregion Clone - ToString - XML
        #region Properties

        public override string TypeName
        {
            get { return ("ValueChangeCounter"); }
        }

        public override string DisplayTypeName
        {
            get
            {
                return ("Value changes since start");
            }
        }

        public override string ToDisplayString()
        {
            string watched = "";
            string watchedProp = "???";

            // Names of every watched object are joined with ", ", but the property name shown
            // comes from the last matching entry. Entries with neither an object nor the
            // SystemProperty type are skipped.
            foreach (var c in m_WatchedDataList)
            {
                if (c.WatchedObject != null)
                {
                    watched = watched + c.WatchedObject.Name + ", ";
                    watchedProp = c.WatchedPropertyName;
                }
                else
                if (c.WatchedType == Sym3WatchableType.SystemProperty)
                {
                    watched += "System Property, ";
                    watchedProp = c.WatchedPropertyName;
                }
            }
            if (string.IsNullOrEmpty(watched))
            {
                watched = "???";
            }
            else
            {
                // Removes the trailing separator, so "A, B, " becomes "A, B".
                watched = watched.TrimEnd(new char[] { ' ', ',' });
            }
            // The placeholders put the property first in the text, as in "Value changes of Speed
            // for A, B".
            return string.Format("Value changes of {1} for {0}",
                watched, watchedProp);
        }
        #endregion // Properties

    }
}
