using System;
using System.Collections.ObjectModel;

namespace FENRATRA.Talnedor.TourControl
{
	/// <summary>
	/// A named tour: its waypoints in the order they are played.
	/// </summary>
	public class Tour
	{
		private ObservableCollection<TourWaypoint> m_Waypoints = new ObservableCollection<TourWaypoint>();

		public Tour()
		{
		}

		public Tour( string name, DateTime startTime )
		{
			Name = name;
			StartTime = startTime;
		}

		public string Name { get; set; }

		/// <summary>The replay time when the tour was created.</summary>
		public DateTime StartTime { get; set; }

		public ObservableCollection<TourWaypoint> Children
		{
			get { return m_Waypoints; }
			set { m_Waypoints = value; }
		}
	}
}
