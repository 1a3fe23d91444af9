using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using FENRATRA.Talnedor;

namespace FENRATRA.Talnedor.Reports
{
	/// <summary>
	/// Current Value of selected property minus the value X seconds ago, where X is 60 seconds
	/// </summary>
	[System.ComponentModel.DisplayName("Difference since one minute ago"), 
		System.ComponentModel.Description("Current value minus value one minute ago.")]
	internal class DifferenceSinceX : ReportCounter, IDifferenceSinceX
	{
		double m_LastRemovedValue = 0;
		/// <summary>
		/// Times arrive as file-time ticks of 100 ns, so this converts Span seconds to ticks: 60 s
		/// becomes 600,000,000.
		/// </summary>
		int I100NanoToSecFactor = 10000000;

		/// <summary>
		/// m_ValuesLastX holds a dictonary of X seconds of property values with the time stamp as they key.
		/// </summary>
		Dictionary<long, double> m_ValuesLastX = new Dictionary<long, double>();
		double m_CurrentPropertyValue = 0;

		public DifferenceSinceX(IBaseProject project, IReport report) : base(project, report)
		{
			Span = 60;
		}

		#region Base Class Overrides
		protected override void Init(double value, DateTime time)
		{
			// Set initial conditions
			m_CurrentPropertyValue = value;
			m_LastRemovedValue = m_CurrentPropertyValue;
			m_ValuesLastX.Clear();
			m_ValuesLastX[time.ToFileTime()] = m_CurrentPropertyValue;
		}
		/// <summary>
		/// Pre-parse the property changed value and store off for calculation later
		/// </summary>
		public override void PropertyChange(int subscriberId, long componentId, object value, long time)
		{			
			//Get new value
			if (value == null)
			{
				m_CurrentPropertyValue = GetValueForSubscription(subscriberId);
			}
			else
			{
				m_CurrentPropertyValue = GetValueAsDouble(value);
			}
			// A second change at the same timestamp overwrites the first, so only the last value
			// per tick is kept.
			m_ValuesLastX[time] = m_CurrentPropertyValue;
			double diff = GetValueDiff();
			AddValueToArray(new KeyValuePair<long, double>(time, diff));
		}

		#endregion
		#region Internal Methods

		/// <summary>
		/// Remove any time values that are older than Span.  Other store them for the difference calculation later.
		/// </summary>
		void PurgeData(long time)
		{
			//Time is 100 nano sec, not sec
			long removeValue = time - (long)Span * I100NanoToSecFactor;
			// Sorted newest first so that the newest value falling out of the window becomes the
			// reference value in m_LastRemovedValue.
			var remove = m_ValuesLastX
				.Where(a => a.Key < removeValue)
				.OrderByDescending(a => a.Key)
				.ToArray();
			if (remove.Count() > 0)
				m_LastRemovedValue = remove[0].Value;

			foreach (var item in remove)
			{
				m_ValuesLastX.Remove(item.Key);
			}
		}
		/// <summary>
		/// The Absolute Value Diff of the last value in the time range with the value we removed off the end of time range
		/// </summary>
		double GetValueDiff()
		{
			// Returns 0 when every stored value has been purged, as happens after Span seconds
			// with no property changes.
			if (m_ValuesLastX.Count == 0)
				return 0;
			// The result is the newest stored value minus the reference value, taken as an
			// absolute value, so a drop and a rise of the same size chart the same.
			return Math.Abs(m_ValuesLastX.OrderByDescending(a => a.Key).First().Value - m_LastRemovedValue);
		}

		#endregion

		#region IObjectModificationAvailable Implementation

		public int Span { get; set; }
		#endregion

		public override object Clone()
		{
			return null;
		}

		public override void StartRecording(DateTime time)
		{
			Sym3Project.PropertyChangeManager.SubscribeSimTimeChange(PropertyChangeManager_OnOneSecondTimeElapsed, ElapseTimeInterval.Seconds);
			base.StartRecording(time);
		}

		public override void StopRecording()
		{
			Sym3Project.PropertyChangeManager.UnSubscribeSimTimeChange(PropertyChangeManager_OnOneSecondTimeElapsed, ElapseTimeInterval.Seconds);
			base.StopRecording();
		}
		#region I Base Object Implementation		
		public override string ToXmlString()
		{
			ToolXmlFormatterHelper helper = new ToolXmlFormatterHelper();
			helper.AddString(base.ToXmlString());

			if(Span != 60)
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
			if (helper.Exists("Span"))
				Span = helper.GetInteger("Span");
		}
		

		public override string TypeName => "DifferenceSinceX";
		public override string DisplayTypeName => "Difference between current value and the value X seconds ago";
		public override string ToDisplayString()
		{
			string name = "";
			string watchedPropertyName = "???";
			foreach(var d in this.m_WatchedDataList)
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

			return $"Difference {watchedPropertyName} for {name} between current value and {Span} seconds ago";
		}
		/// <summary>
		/// Called once a second. Removes values older than Span and records the difference.
		/// </summary>
		private void PropertyChangeManager_OnOneSecondTimeElapsed(long time, ElapseTimeInterval interval)
		{
			if (Sym3Project == null) //This is to correct some issues with tests not unsubscribing properly
				return;
			// Purging must come before the difference so the reference value reflects the window
			// ending at this tick.
			PurgeData(time);
			double diff = GetValueDiff();
			AddValueToArray(new KeyValuePair<long, double>(time, diff));
		}
		#endregion
	}
}
