/*
 * Tracks the highest value of a watched property across the last Span one-second slots, 60 by
 * default. Each property change raises the peak for the current second, and records a point at
 * once when it beats every queued peak. Once per simulated second, the tick handler pushes that
 * per-second peak onto a queue capped at Span entries and records the queue's maximum. Starting a
 * recording subscribes the tick; stopping removes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using FENRATRA.Talnedor;

namespace FENRATRA.Talnedor.Reports
{
	/// <summary>
	/// Peak value during last minute
	/// This is not a time weighted average at all. Just tracks the peak coming in and stores the peak over x time.
	/// </summary>
	[System.ComponentModel.DisplayName("Peak value during last minute"),
		System.ComponentModel.Description("Max value of the property between now and one minute ago")]
	internal class PeakInLastXCounter : ReportCounter, IPeakInLastXCounter
	{

		/// <summary>
		/// Per-second peaks, oldest first; each tick records the maximum of this queue.
		/// </summary>
		Queue<double> m_LastXPeak = new Queue<double>();

		/// <summary>
		/// Highest value seen in the current second; double.MinValue marks a second with no updates
		/// yet.
		/// </summary>
		double m_LastPeak = 0;
		/// <summary>
		/// Most recent property value, used as the peak of a second that had no updates.
		/// </summary>
		double m_LastValue = 0;

		public PeakInLastXCounter(IBaseProject project, IReport report) : base(project, report)
		{
			Span = 60;
		}
		#region Base Class Overrides
		protected override void Init(double value, DateTime time)
		{
			// Set initial conditions
			m_LastValue = value;
			m_LastPeak = double.MinValue;
			m_LastXPeak.Clear();
			// The queue starts holding the initial value, so the Max() call in PropertyChange has
			// an entry to read.
			m_LastXPeak.Enqueue(m_LastValue);
		}

		public int Span { get; set; }

		public override void PropertyChange(int subscriberId, long componentId, object value, long time)
		{
			//Get new value
			double newValue = 0;
			if (value == null)
			{
				newValue = GetValueForSubscription(subscriberId);
			}
			else
			{
				newValue = GetValueAsDouble(value);
			}
			m_LastValue = newValue;
			// Only a value above the current second's peak counts. It is recorded straight away
			// only if it also beats every queued peak, so rises show before the next tick.
			if (m_LastPeak < m_LastValue)
			{
				m_LastPeak = m_LastValue;
				if (m_LastPeak > m_LastXPeak.Max())
				{
					AddValueToArray(new KeyValuePair<long, double>(time, m_LastPeak));
				}
			}
		}
		#endregion

		#region I Base Object Implementation		
		public override string ToXmlString()
		{
			ToolXmlFormatterHelper helper = new ToolXmlFormatterHelper();
			helper.AddString(base.ToXmlString());

			// Span is written only when it differs from the default of 60.
			if (Span != 60)
				helper.AddElement("Span", Span);

			return helper.ToString();
		}

		public override void FromXmlString(string xmlText)
		{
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
			// An absent Span element leaves the 60 set in the constructor.
			if (helper.Exists("Span"))
				Span = helper.GetInteger("Span");
		}
		#endregion

		public override object Clone()
		{
			return null;
		}

		public override string TypeName => "PeakInLastXCounter";
		public override string DisplayTypeName => $"Peak value in the last {Span} seconds";
		public override string ToDisplayString()
		{
			string name = "";
			string watchedPropertyName = "???";
			// Names of matching watched entries are joined with commas; the property name comes
			// from the last match.
			foreach (var d in this.m_WatchedDataList)
			{
				if (d.WatchedObject != null)
				{
					name += d.WatchedObject.Name + ", ";
					watchedPropertyName = d.WatchedPropertyName;
				}
				else if (d.WatchedType == FENRATRA.Attributes.Sym3WatchableType.Simulation)
				{
					name += "System Property, ";
					watchedPropertyName = d.WatchedPropertyName;
				}
			}
			if (string.IsNullOrEmpty(name))
				name = "???";
			else
				name = name.TrimEnd(' ', ',');

			return $"Peak value in the last {Span} seconds of {watchedPropertyName} for {name}";
		}

		#region Recording
		public override void StartRecording(DateTime time)
		{
			// The in-progress peak starts at 0 here, not at the double.MinValue marker used by
			// Init and the tick.
			m_LastPeak = 0;
			Sym3Project.PropertyChangeManager.SubscribeSimTimeChange(PropertyChangeManager_OnOneSecondTimeElapsed, ElapseTimeInterval.Seconds);
			base.StartRecording(time);
		}

		public override void StopRecording()
		{
			Sym3Project.PropertyChangeManager.UnSubscribeSimTimeChange(PropertyChangeManager_OnOneSecondTimeElapsed, ElapseTimeInterval.Seconds);
			base.StopRecording();
		}

		#endregion

		// Last value doesn't really matter for charts in the middle of updates.
		public override bool DuplicateLastValue => true;

		private void PropertyChangeManager_OnOneSecondTimeElapsed(long time, ElapseTimeInterval interval)
		{
			if (Sym3Project == null) //This is to correct some issues with tests not unsubscribing properly
				return;

			//Add one to queue & remove the oldest one on the stack, with count = span
			if(m_LastXPeak.Count >= Span)
				m_LastXPeak.Dequeue();
			// A quiet second reuses the latest value, so a steady property keeps its level in the
			// window. Example with Span 3 and queue [5, 9, 4]: updates 2 and 6 give peak 6, 5 is
			// dropped, the queue becomes [9, 4, 6] and 9 is recorded. A following quiet second
			// with last value 6 drops 9, giving [4, 6, 6] and recording 6.
			if (m_LastPeak == double.MinValue)
				m_LastPeak = m_LastValue;
			m_LastXPeak.Enqueue(m_LastPeak);
			// Resetting to the marker starts the next second with no peak.
			m_LastPeak = double.MinValue;
			AddValueToArray(new KeyValuePair<long, double>(time, m_LastXPeak.Max()));
		}
	}
}
