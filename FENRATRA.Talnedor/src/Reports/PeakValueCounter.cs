/*
 * Tracks the highest value a watched property has reached since recording began, and adds a sample
 * only when a new peak appears. Init seeds m_LastPeak with the starting value and records it.
 * PropertyChange then compares each incoming value against that peak. Serialization and display
 * follow the other counters and add no state of their own.
 */
using FENRATRA.Attributes;
using FENRATRA.Talnedor.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Linq;

namespace FENRATRA.Talnedor.Reports
{
    [DisplayName("Peak value since simulation start")]
    [Description("Max value of the property since simulation start: the counter value changes to the current value is the current value is more than the counter value.")]
    class PeakValueCounter : ReportCounter, IPeakValueCounter
    {
        /// <summary>
        /// Highest value seen so far. It starts at the Init value, so a property that only falls
        /// keeps that first value as its peak.
        /// </summary>
        private double m_LastPeak;

        #region constructors
        public PeakValueCounter(IBaseProject project, IReport report) : base(project, report)
        {
        }
        #endregion

        #region overrides

        protected override void Init(double value, DateTime time)
        {
            m_LastPeak = value;
            AddValueToArray(new KeyValuePair<long, double>(time.ToFileTime(), m_LastPeak));
        }

        public override void PropertyChange(int subscriberId, long componentId, object value, long time)
        {
            double val = 0;
            if (value == null)
            {
                // A null value means the change carried no payload, so the value is read from the
                // subscription.
                val = GetValueForSubscription(subscriberId);
            }
            else
            {
                val = GetValueAsDouble(value);
            }

            // The test is strictly greater. With start 5 and changes 3, 7, 7, 6, only 5 and 7 are
            // recorded; ties and drops add nothing.
            if (val > m_LastPeak)
            {
                m_LastPeak = val;
                AddValueToArray(new KeyValuePair<long, double>(time, m_LastPeak));
            }
        }

        public override object Clone()
        {
            return null;
        }

        public override string ToXmlString()
        {
            ToolXmlFormatterHelper helper = new ToolXmlFormatterHelper();
            // m_LastPeak is not written, so only the base XML is produced.
            helper.AddString(base.ToXmlString());
            return helper.ToString();
        }

        public override void FromXmlString(string xmlText)
        {
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);
            // Both the string and XElement overloads pass into the helper overload, which only
            // defers to base.
            FromXmlString(helper);
        }

        public override void FromXmlString(XElement rootElement)
        {
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(rootElement);
            FromXmlString(helper);
        }

        public override void FromXmlString(IToolXmlToObjectHelper helper)
        {
            base.FromXmlString(helper);
        }

        public override string TypeName
        {
            get
            {
                return "PeakValueCounter";
            }
        }

        public override string DisplayTypeName
        {
            get
            {
                return "Peak Value Since Start";
            }
        }

        public override string ToDisplayString()
        {
            String affectedObject = "";
            String affectedProp = "???";
            // Watched object names are joined with ", " and the property name comes from the last
            // matching entry; "System Property" takes the place of entries that have no object.
            foreach(IWatchableData watchedObjectPair in m_WatchedDataList)
            {
                if (watchedObjectPair.WatchedObject != null)
                {
                    affectedObject = affectedObject + watchedObjectPair.WatchedObject.Name + ", ";
                    affectedProp = watchedObjectPair.WatchedPropertyName;
                }
                else if(watchedObjectPair.WatchedType == Sym3WatchableType.SystemProperty)
                {
                    affectedObject += "System Property, ";
                    affectedProp = watchedObjectPair.WatchedPropertyName;
                }
            }
            if (String.IsNullOrEmpty(affectedObject))
                affectedObject = "???";
            else
                affectedObject = affectedObject.TrimEnd(new char[] { ' ', ',' });

            // For example, "Peak value of Speed for A, B", with "???" for either part when no
            // entry matches.
            return String.Format("Peak value of {1} for {0}", affectedObject, affectedProp);
        }

        public override bool DuplicateLastValue
        {
            get
            {
                return true;
            }
        }
        #endregion
    }
}
