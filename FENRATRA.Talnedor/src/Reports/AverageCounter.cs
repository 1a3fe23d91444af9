/*
 * Keeps a running mean of a watched numeric property, taking one sample per simulated second.
 * PropertyChange only adds the values that arrive between ticks into three fields. The one-second
 * handler is subscribed in StartRecording and removed in StopRecording. On each tick it folds the
 * interval's mean into the running mean, records the result and clears the fields. Init has to run
 * first, so that the first sample and the current value exist before any tick reads them.
 */
using FENRATRA.Attributes;
using FENRATRA.Talnedor.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace FENRATRA.Talnedor.Reports
{
    [DisplayName("Average value since simulation start")]
    [Description("Time weighted average of the property since simulation start")]
    public class AverageCounter : ReportCounter, IAverageValueCounter
    {
        /// <summary>
        /// Latest property value. It is kept across ticks, so a second with no changes still
        /// contributes this value.
        /// </summary>
        private double m_CurrentPropertyValue;
        /// <summary>
        /// Sum of every value received since the last tick, including the current one; each tick
        /// resets it to zero.
        /// </summary>
        private double m_ValuesSinceLastCalculation;
        private int m_NumberOfUpdatesSinceLast;

        #region constructors
        public AverageCounter(IBaseProject project, IReport report) : base(project, report)
        {
        }
        #endregion

        #region overrides

        protected override void Init(double value, DateTime time)
        {
            m_ValuesSinceLastCalculation = 0;
            m_NumberOfUpdatesSinceLast = 0;
            m_CurrentPropertyValue = value;
            AddValueToArray(new KeyValuePair<long, double>(time.ToFileTime(), value));
        }

        public override void PropertyChange(int subscriberId, long componentId, object value, long time)
        {
            // A null value means the change carried no payload, so the value is read from the
            // subscription instead; otherwise the object is converted to double.
            double val = 0;
            if (value == null)
            {
                val = GetValueForSubscription(subscriberId);
            }
            else
            {
                val = GetValueAsDouble(value);
            }

            m_CurrentPropertyValue = GetValueAsDouble(val);

            m_ValuesSinceLastCalculation += m_CurrentPropertyValue;
            m_NumberOfUpdatesSinceLast++;
        }

        public override void StartRecording(DateTime time)
        {
            // Subscribed before base recording starts, so the ticks are in place as recording
            // begins; StopRecording removes the same handler and interval.
            Sym3Project.PropertyChangeManager.SubscribeSimTimeChange(PropertyChangeManager_OnOneSecondTimeElapsed, ElapseTimeInterval.OneSecond);
            base.StartRecording(time);
        }

        public override void StopRecording()
        {
            Sym3Project.PropertyChangeManager.UnSubscribeSimTimeChange(PropertyChangeManager_OnOneSecondTimeElapsed, ElapseTimeInterval.OneSecond);
            base.StopRecording();
        }

        public override string ToDisplayString()
        {
            String affectedObject = "";
            String affectedProp = "???";
            // The names of all watched objects are joined with ", ", while the property name comes
            // from the last matching entry. "System Property" takes the place of entries that have
            // no object.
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

            // The placeholders are swapped: watched objects A and B on property Speed give
            // "Average Value of Speed for A, B".
            return String.Format("Average Value of {1} for {0}", affectedObject, affectedProp);
        }
        #endregion

        #region public properties
        public override string TypeName
        {
            get
            {
                return "AverageCounter";
            }
        }

        public override string DisplayTypeName
        {
            get { return "Average Counter"; }
        }
        #endregion

        #region private functions
        private void PropertyChangeManager_OnOneSecondTimeElapsed(long time, ElapseTimeInterval interval)
        {
            // Returns before touching the accumulators, so the values gathered so far carry into
            // the next tick.
            if (Sym3Project == null)
                return;

            // The current value is also the last value added to the sum, so it is taken out here
            // and added back once in the numerator below. For example, changes 4 then 6 leave sum
            // 10 and count 2, and the interval mean is (6 + 4) / (1 + 1) = 5. With no changes the
            // interval mean is just the current value.
            if (m_NumberOfUpdatesSinceLast > 0)
            {
                m_ValuesSinceLastCalculation -= m_CurrentPropertyValue;
                m_NumberOfUpdatesSinceLast--;
            }

            // CurrentValue is treated as the mean of the Values.Count samples so far. With mean 3
            // over 2 samples and an interval mean of 5, the new mean is (6 + 5) / 3, about 3.67.
            double totalSum = CurrentValue.Value * Values.Count;
            double avgExSimInterval = (m_CurrentPropertyValue + m_ValuesSinceLastCalculation) / (1 + m_NumberOfUpdatesSinceLast);
            double newavg = (totalSum + avgExSimInterval) / (Values.Count + 1);
            AddValueToArray(new KeyValuePair<long, double>(time, newavg));
            m_ValuesSinceLastCalculation = 0;
            m_NumberOfUpdatesSinceLast = 0;
        }
        #endregion
    }
}
