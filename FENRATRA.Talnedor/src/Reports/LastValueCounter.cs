/*
 * Records each reported value of a watched property as a new time-stamped sample, so the latest
 * sample matches the property's current value. Init stores the starting value, and PropertyChange
 * appends one sample per change with no filtering or aggregation. The XML overrides only route
 * through the base class, and ToDisplayString builds the label from the watched objects.
 */
using FENRATRA.Attributes;
using FENRATRA.Talnedor.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Linq;

namespace FENRATRA.Talnedor.Reports
{
    [DisplayName("Last value")]
    [Description("The current property value")]
    class LastValueCounter : ReportCounter, ILastValueCounter
    {
        #region constructors
        public LastValueCounter(IBaseProject project, IReport report) : base(project, report)
        {
        }
        #endregion

        #region overrides

        protected override void Init(double value, DateTime time)
        {
            // The start time is converted to file time, so the first key is a long like the times
            // PropertyChange receives.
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
            
            // Every change is appended, even one equal to the previous value.
            AddValueToArray(new KeyValuePair<long, double>(time, val));
        }

        public override object Clone()
        {
            return null;
        }

        public override string ToXmlString()
        {
            ToolXmlFormatterHelper helper = new ToolXmlFormatterHelper();
            // Only the base serialization is written, because this counter has no fields of its
            // own to add.
            helper.AddString(base.ToXmlString());
            return helper.ToString();
        }

        public override void FromXmlString(string xmlText)
        {
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);
            // The string and XElement overloads both build a helper and pass it to the helper
            // overload, which only defers to base.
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
                return "LastValueCounter";
            }
        }
        
        public override string DisplayTypeName
        {
            get { return "Last Value"; }
        }

        public override string ToDisplayString()
        {
            String affectedObject = "";
            String affectedProp = "???";
            // Watched object names are joined with ", " and the property name comes from the last
            // matching entry; "???" stays when no entry matches.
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

            return String.Format("Last Value of {1} for {0}", affectedObject, affectedProp);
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
