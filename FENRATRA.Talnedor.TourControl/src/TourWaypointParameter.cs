using System.Xml.Serialization;

namespace FENRATRA.Talnedor.TourControl
{
	/// <summary>
	/// A named setting of a waypoint, shown under it in the tour tree (e.g. DwellTimeSeconds).
	/// </summary>
	public class TourWaypointParameter
	{
		public TourWaypointParameter()
		{
		}

		public TourWaypointParameter( TourWaypoint parent, string name, string value )
		{
			Parent = parent;
			Name = name;
			Value = value;
		}

		/// <summary>The waypoint holding this parameter; set again after reading XML.</summary>
		[XmlIgnore]
		public TourWaypoint Parent { get; set; }

		public string Name { get; set; }

		public string Value { get; set; }
	}
}
