/*
 * Keeps a rolling mean of a watched property over the last Span one-second slots, 60 by default.
 * Property changes add to a running sum and count. Once per simulated second, the tick handler
 * folds that sum and count into one per-second average and pushes it onto a queue capped at Span
 * entries. It then records the updated mean of the queue. StartRecording subscribes that tick and
 * StopRecording removes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using FENRATRA.Talnedor;

namespace FENRATRA.Talnedor.Reports
{
	/// <summary>
	/// This is a time weighted average of the length of Span.  
	/// 
	/// </summary>
	[System.ComponentModel.DisplayName("Average value during last minute"), 
		System.ComponentModel.Description("Time weighted average of the property between now and one minute ago")]
	public class AverageInLastXCounter : ReportCounter, IAverageInLastXCounter
	{
		/// <summary>
		/// Per-second averages, oldest first; the tick handler trims it to at most Span entries.
		/// </summary>
		Queue<double> m_LastXAverage = new Queue<double>();
		double m_CurrentPropertyValue = 0;

		/// <summary>
		/// Sum and count of the property updates received since the last tick; every tick zeroes
		/// both.
		/// </summary>
		double m_ValuesSinceLastCalculation = 0;
		int m_NumberOfUpdatesSinceLast = 0;


		public AverageInLastXCounter(IBaseProject project, IReport report) : base(project, report)
		{
			// Default window of 60 one-second slots; ToXmlString leaves Span out while it still
			// equals 60.
			Span = 60;
		}

		#region Base Class Overrides

		protected override void Init(double value, DateTime time)
		{
			// Set initial conditions
			m_ValuesSinceLastCalculation = 0;
			m_NumberOfUpdatesSinceLast = 0;
			m_CurrentPropertyValue = value;
			m_LastXAverage.Clear();
			m_LastXAverage.Enqueue(value);
			// The starting value becomes both the first queued entry and the first recorded point.
			AddValueToArray(new KeyValuePair<long, double>(time.ToFileTime(), value));
		}

		public override void PropertyChange(int subscriberId, long componentId, object value, long time)
		{
			//Get new value
			double newValue = 0;
			if (value == null)
			{
				// A null payload means the value is read back through the subscription instead.
				newValue = GetValueForSubscription(subscriberId);
			}
			else
			{
				newValue = GetValueAsDouble(value);
			}
			m_CurrentPropertyValue = newValue;

			//Update accumulated variables
			m_ValuesSinceLastCalculation += m_CurrentPropertyValue;
			m_NumberOfUpdatesSinceLast++;
		}
		#endregion

		#region IObjectModificationAvailable Implementation

		public int Span { get; set; }
		#endregion

		#region I Base Object Implementation		
		public override string ToXmlString()
		{
			ToolXmlFormatterHelper helper = new ToolXmlFormatterHelper();
			helper.AddString(base.ToXmlString());

			if (Span != 60)
				helper.AddElement("Span", Span);

			return helper.ToString();
		}

		/// <summary>
		/// The string and XElement overloads both route to the helper overload, which does the
		/// actual reading.
		/// </summary>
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

			// Span is read only when present, so a file written with the default keeps the 60 set
			// in the constructor.
			if (helper.Exists("Span"))
				Span = helper.GetInteger("Span");
		}

		public override void StartRecording(DateTime time)
		{
			// Clear values for this new time period
			m_LastXAverage.Clear();

			// The queue is cleared just above, so each recording period starts with an empty
			// window before the once-per-second tick is subscribed.
			Sym3Project.PropertyChangeManager.SubscribeSimTimeChange(PropertyChangeManager_OnOneSecondTimeElapsed, ElapseTimeInterval.Seconds);
			base.StartRecording(time);
		}

		public override void StopRecording()
		{
			Sym3Project.PropertyChangeManager.UnSubscribeSimTimeChange(PropertyChangeManager_OnOneSecondTimeElapsed, ElapseTimeInterval.Seconds);
			base.StopRecording();
		}

		public override string TypeName => "AverageInLastXCounter";
		public override string DisplayTypeName => $"Average value in the last {Span} seconds";
		public override string ToDisplayString()
		{
			string name = "";
			string watchedPropertyName = "???";
			// Names of all matching watched entries are joined with commas, while the property
			// name comes from the last match; both fall back to ??? when nothing matched.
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

			return $"Average value in the last {Span} seconds of {watchedPropertyName} for {name}";
		}
		#endregion


		/// <summary>
		/// Called once a second. This calculates the average for lsat Span. 
		/// </summary>
		private void PropertyChangeManager_OnOneSecondTimeElapsed(long time, ElapseTimeInterval interval)
		{
			if (Sym3Project == null) 
				return;

			// Exclude last value from average.  It starts w/ only one value and subtracts each time.
			if (m_NumberOfUpdatesSinceLast > 0)
			{
				// The newest value is taken out of the sum and count because the average below
				// adds it back once. With no updates this second both stay zero, and the
				// per-second average equals the value carried over. Example: updates 2 then 4 give
				// sum 6 and count 2; after this step, sum 2 and count 1, so the average is (4 + 2)
				// / 2 = 3.
				m_ValuesSinceLastCalculation -= m_CurrentPropertyValue;
				m_NumberOfUpdatesSinceLast--;
			}

			// Rebuilds the sum of the queued averages as CurrentValue times the count, which
			// relies on CurrentValue holding the mean recorded on the previous tick. Example: Span
			// 60, a full queue with mean 5 gives a total of 300; dropping an oldest entry of 2 and
			// adding 11 gives (300 - 2 + 11) / 60 = 5.15.
			double totalAccumulated = CurrentValue.Value * m_LastXAverage.Count;

			//Take average since last and add that as one vlaue
			double average = (m_CurrentPropertyValue + m_ValuesSinceLastCalculation) / (1 + m_NumberOfUpdatesSinceLast);

			double lastValue = 0;
			// Once the queue holds Span entries, the oldest leaves before the new one enters;
			// below that, nothing is removed and lastValue stays 0.
			if (m_LastXAverage.Count >= Span)
			{
				lastValue = m_LastXAverage.Dequeue();
			}

			m_LastXAverage.Enqueue(average);

			//Calculate new total avg
			double totalAverage = (totalAccumulated - lastValue + average) / m_LastXAverage.Count;
			AddValueToArray(new KeyValuePair<long, double>(time, totalAverage));

			// Zeroing here makes the next second's average use only updates that arrive after this
			// tick.
			m_ValuesSinceLastCalculation = 0;
			m_NumberOfUpdatesSinceLast = 0;
		}
	}
}
