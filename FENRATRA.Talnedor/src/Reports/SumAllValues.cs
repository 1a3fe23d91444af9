/*
 * Keeps a running total of a watched property. The total starts at the Init value, and every
 * reported change adds that change's value. Each new total builds on the last recorded sample,
 * CurrentValue, so the class needs no fields of its own. Serialization and display follow the
 * other counters.
 */
using FENRATRA.Attributes;
using FENRATRA.Talnedor.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Linq;

namespace FENRATRA.Talnedor.Reports
{
    [DisplayName("Sum all values since simulation start")]
    [Description("Sum of all the values since simulation start: start value is the default property value, then each time the value is changed, Talnedor adds this value to the counter.")]
    class SumAllValues : ReportCounter, ISumAllValues
    {
        #region constructors
        public SumAllValues(IBaseProject project, IReport report) : base(project, report)
        {
        }
        #endregion

        #region overrides

        protected override void Init(double value, DateTime time)
        {
            // The start value is the first total. With start 10 and changes 2 then 3, the samples
            // are 10, 12 and 15.
            AddValueToArray(new KeyValuePair<long, double>(time.ToFileTime(), value));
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

            // Adds to the last recorded total instead of replacing it, so a change reporting the
            // same value twice is counted twice.
            val += CurrentValue.Value;

            AddValueToArray(new KeyValuePair<long, double>(time, val));
        }

        public override object Clone()
        {
            return null;
        }

        public override string ToXmlString()
        {
            ToolXmlFormatterHelper helper = new ToolXmlFormatterHelper();
            // Only the base serialization is written, because the running total is carried in the
            // samples rather than in a field.
            helper.AddString(base.ToXmlString());
            return helper.ToString();
        }

        public override void FromXmlString(string xmlText)
        {
            // Both the string and XElement overloads pass into the helper overload, which only
            // defers to base.
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);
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
                return "SumAllValues";
            }
        }
        
        public override string DisplayTypeName
        {
            get
            {
                return "Sum of all the values since simulation start";
            }
        }

        public override string ToDisplayString()
        {
            String affectedObject = "";
            String affectedProp = "???";
            // Watched object names are joined with ", " and the property name comes from the last
            // matching entry; "System Property" takes the place of entries that have no object.
            foreach (IWatchableData watchedObjectPair in m_WatchedDataList)
            {
                if (watchedObjectPair.WatchedObject != null)
                {
                    affectedObject = affectedObject + watchedObjectPair.WatchedObject.Name + ", ";
                    affectedProp = watchedObjectPair.WatchedPropertyName;
                }
                else if (watchedObjectPair.WatchedType == Sym3WatchableType.SystemProperty)
                {
                    affectedObject += "System Property, ";
                    affectedProp = watchedObjectPair.WatchedPropertyName;
                }
            }
            if (String.IsNullOrEmpty(affectedObject))
                affectedObject = "???";
            else
                affectedObject = affectedObject.TrimEnd(new char[] { ' ', ',' });

            // For example, "Sum of the values of Speed for A, B", with "???" for either part when
            // no entry matches.
            return String.Format("Sum of the values of {1} for {0}", affectedObject, affectedProp);
        }
        #endregion
    }
}
