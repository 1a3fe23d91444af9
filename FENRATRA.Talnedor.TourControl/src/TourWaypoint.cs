using System;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace FENRATRA.Talnedor.TourControl
{
	/// <summary>
	/// One stop of a tour: a view point shown from a replay time on, for its dwell time. The dwell
	/// time is the "DwellTimeSeconds" parameter, a number of seconds or "Default" (until the next
	/// waypoint).
	/// </summary>
	public class TourWaypoint
	{
		private ObservableCollection<TourWaypointParameter> m_Parameters = new ObservableCollection<TourWaypointParameter>();

		/// <summary>For XmlSerializer: the parameters are read from the XML.</summary>
		public TourWaypoint()
		{
		}

		public TourWaypoint( Tour parent, ViewData viewData, DateTime startTime )
		{
			Parent = parent;
			ViewData = viewData;
			StartTime = startTime;
			m_Parameters.Add( new TourWaypointParameter( this, "DwellTimeSeconds", "Default" ) );
		}

		/// <summary>The tour holding this waypoint; set again after reading XML.</summary>
		[XmlIgnore]
		public Tour Parent { get; set; }

		public ViewData ViewData { get; set; }

		public DateTime StartTime { get; set; }

		/// <summary>The label in the tour tree.</summary>
		[XmlIgnore]
		public string Name
		{
			get { return StartTime.ToString( "G" ); }
		}

		/// <summary>
		/// 0 for "Default" (dwell until the next waypoint) or a value that is not a number.
		/// </summary>
		[XmlIgnore]
		public int DwellTimeSeconds
		{
			get
			{
				foreach (TourWaypointParameter param in m_Parameters)
				{
					int seconds;
					if (param.Name == "DwellTimeSeconds" && int.TryParse( param.Value, out seconds ))
					{
						return seconds;
					}
				}
				return 0;
			}
		}

		public ObservableCollection<TourWaypointParameter> Children
		{
			get { return m_Parameters; }
			set { m_Parameters = value; }
		}
	}
}
