namespace FENRATRA.Talnedor.TourControl
{
	/// <summary>
	/// Sent to the player when a tour starts or ends. The tour manager names the events
	/// TourStarted and TourFinished, the video recorder tourStartRequested and tourStopRequested:
	/// both names stand for the same two values.
	/// </summary>
	public enum TourStateChange
	{
		tourStartRequested,
		tourStopRequested,
		TourStarted = tourStartRequested,
		TourFinished = tourStopRequested
	}
}
