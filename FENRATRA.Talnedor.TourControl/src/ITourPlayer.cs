using System;

namespace FENRATRA.Talnedor.TourControl
{
	/// <summary>
	/// What plays a tour: the replay (time, view point, frame rendering) the tour editor and the
	/// tour manager drive, and where edited tours are stored as XML.
	/// </summary>
	public interface ITourPlayer
	{
		void OnTourChange( string tourXml );

		DateTime OnTourGetCurrentReplayTime();

		void OnTourSetCurrentReplayTime( DateTime startTime, bool play );

		ViewData OnTourGetCurrentViewPoint();

		void OnTourSetCurrentViewPoint( ViewData vd );

		void OnTourStateChange( TourStateChange stateChange );

		void OnTourRequestRenderFrame();
	}
}
