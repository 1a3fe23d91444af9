/*
 * Holds the tour model, serialises it to and from XML, and plays a tour back through an
 * ITourPlayer. The model is a root of tours, and each tour holds waypoints that each carry a
 * ViewData and a start time. Playback has two modes, and both share the running state set by
 * InitTourRun. StartTour follows the player's own replay clock, polling every 30 ms through
 * DelayedExecutionService. StartTourAndRender instead moves a private clock forward by a fixed
 * step each time the caller invokes AdvanceTourByTimePeriodAndRender. A waypoint lasts for its
 * dwell time if that is non-zero; otherwise it lasts until the next waypoint starts.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Windows.Threading;
using FENRATRA.Talnedor.Interop;


namespace FENRATRA.Talnedor.TourControl
{
	/// <summary>
	/// Public fields and a parameterless constructor, so XmlSerializer can write and read a
	/// waypoint's view.
	/// </summary>
	public class ViewData
	{
		public double angle;

		public double rotateX;
		public double rotateY;
		public double rotateZ;

		public double scaleX;
		public double scaleY;
		public double scaleZ;

		public double translateX;
		public double translateY;
		public double translateZ;

		public double distance;

		public int projectionType;

		public List<MLayerTransformation> layerTransforms;

		public List<UInt32> layers;

		public ViewData()
		{
		}

		public ViewData(	double angle_, 
						double rotateX_, double rotateY_, double rotateZ_,
						double scaleX_, double scaleY_, double scaleZ_,
						double translateX_, double translateY_, double translateZ_,
						double distance_, int projectionType_,
						List<MLayerTransformation> layerTransforms_,
						List<UInt32> layers_)
		{
			angle = angle_;
			rotateX = rotateX_;
			rotateY = rotateY_;
			rotateZ = rotateZ_;
			scaleX = scaleX_;
			scaleY = scaleY_;
			scaleZ = scaleZ_;
			translateX = translateX_;
			translateY = translateY_;
			translateZ = translateZ_;
			distance = distance_;
			projectionType = projectionType_;
			layerTransforms = layerTransforms_;
			layers = layers_;
		}

		/// <summary>
		/// MemberwiseClone copies field values, so the copy shares the same layerTransforms and
		/// layers list instances.
		/// </summary>
		public ViewData ShallowCopy()
		{
			return this.MemberwiseClone() as ViewData;
		}
	}

	public class TourManager
    {
		#region Private data members

		private ToursRoot m_Root;

        // Running tour management data...
        private Tour m_RunningTour;
        private ITourPlayer m_TourPlayer;
        private DateTime m_RunningTourRealWayPointStartTime;
        private DateTime m_RunningTourTime;
        private DateTime m_RunningTourWayPointStartTime;
        private DateTime m_TourStartTime;
        private TimeSpan m_RunningTourDuration;
        private double m_RunningTourMilliSecondsToAdvance;
        private int m_RunningTourCurrentWayPointIndex;
        private TourWaypoint m_CurrentTourPlayerWayPoint;
        private bool m_TourIsRunning;

        #endregion

        #region Constructors
            
		/// <summary>
		/// Used by XmlSerializer; FromXmlString attaches the player afterwards.
		/// </summary>
		public TourManager() 
        { 
        	m_Root = new ToursRoot();
        }

		public TourManager( ITourPlayer tourPlayer )
		{
			m_Root = new ToursRoot();
			this.SetTourPlayer( tourPlayer );
		}

		private void SetTourPlayer( ITourPlayer tourPlayer )
		{
			m_TourPlayer = tourPlayer;
		}

		#endregion

		#region Public references for serialisation

		/// <summary>
		/// Excluded so the tours are written only once, through Tours.
		/// </summary>
		[XmlIgnore]
		public ToursRoot Root
		{
			get
			{
				return m_Root;
			}
		}

		/// <summary>
		/// Reads and writes the root's own collection, so the serialised tours and the tree's root
		/// node are the same data.
		/// </summary>
		[XmlElement( ElementName = "Tours" )]
		public ObservableCollection<Tour> Tours
		{
			get
			{
				return m_Root.Children;
			}
			set
			{
				m_Root.Children = value;
			}
		}

		#endregion

		#region Interface for editor

		/// <summary>
		/// Linear, case-sensitive comparison against every tour name.
		/// </summary>
		private bool TourNameExists( string name )
		{
			for (int i = 0; i < m_Root.Children.Count; i++)
			{
				if (m_Root.Children[i].Name == name)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Naming starts at the count plus one and counts up until the name is free. For example,
		/// with "Tour1" and "Tour3" the count is 2, so "Tour3" is tried first and "Tour4" is used.
		/// </summary>
		public Tour AddTour( DateTime startTime )
		{
			// Create a new unique default tour name
			int newTourIdx = m_Root.Children.Count + 1;
			for (; TourNameExists("Tour" + newTourIdx); newTourIdx++) ;

			Tour tourToAdd = new Tour("Tour" + newTourIdx, startTime);
			m_Root.Children.Add(tourToAdd);
			return tourToAdd;
		}

		public void RemoveTour( Tour tour )
		{
			m_Root.Children.Remove( tour );
		}

		public Tour FindTour( String tourName )
		{
			foreach ( Tour currentTour in m_Root.Children )
			{
				if (currentTour.Name == tourName)
				{
					return currentTour;
				}
			}
			return null;
		}

		/// <summary>
		/// XmlSerializer writes only public read-write members, so the output holds just the Tours
		/// collection. Root is ignored, and TourIsRunning has no setter.
		/// </summary>
		public String ToXmlString()
		{
			String result = "";
			XmlSerializer mySerializer = new XmlSerializer( typeof(TourManager) );
			using( System.IO.StringWriter writer = new System.IO.StringWriter() )
			{
				using( System.Xml.XmlWriter xmlWriter = System.Xml.XmlWriter.Create( writer ) )
				{
					mySerializer.Serialize( xmlWriter, this );
					result = writer.ToString();
				}
			}

			return result;
		}

		/// <summary>
		/// Empty text, or any exception while reading such as malformed XML, yields an empty
		/// manager bound to the player instead of an exception.
		/// </summary>
		public static TourManager FromXmlString( ITourPlayer tourPlayer, String xmlText)
		{
            if (String.IsNullOrEmpty(xmlText))
            {
                return new TourManager(tourPlayer);
            }

			TourManager result = null;
            try
            {
                XmlSerializer mySerializer = new XmlSerializer(typeof(TourManager));
                using (System.IO.StringReader reader = new System.IO.StringReader(xmlText))
                {
                    using (System.Xml.XmlReader xmlReader = System.Xml.XmlReader.Create(reader))
                    {
                        result = mySerializer.Deserialize(xmlReader) as TourManager;
                        result.SetTourPlayer(tourPlayer);
                    }

                    // Need to patch up parent refs for waypoints and their params too..
                    foreach (Tour tour in result.m_Root.Children)
                    {
                        foreach (TourWaypoint wp in tour.Children)
                        {
                            wp.Parent = tour;
                            foreach (TourWaypointParameter param in wp.Children)
                            {
                                param.Parent = wp;
                            }
                        }
                    }
                }
            }
            catch
            {
                result = new TourManager(tourPlayer);
            }

			return result;
		}

		#endregion

		#region Interface for viewing tours in real time

        /// <summary>
        /// Needs a tour with at least one waypoint. It resets the index and clocks to the first
        /// waypoint's start time and moves the player there. It sets the running flag that both
        /// playback modes check.
        /// </summary>
        bool InitTourRun(Tour tour)
        {
            if (tour == null ||
                (tour.Children.Count == 0))
            {
                return false;
            }

            m_RunningTour = tour;

            m_RunningTourTime = tour.Children[0].StartTime;
            m_RunningTourWayPointStartTime = m_RunningTourTime;
            m_RunningTourRealWayPointStartTime = DateTime.Now;
            m_RunningTourDuration = TourManager.GetTourDuration( tour );            
            m_RunningTourCurrentWayPointIndex = 0;
            m_CurrentTourPlayerWayPoint = null;
            m_TourStartTime = m_RunningTourTime;
            
            m_TourIsRunning = true;
            m_TourPlayer.OnTourSetCurrentReplayTime(m_RunningTourTime, false);

            return true;
        }

        public bool TourIsRunning
        {
            get
            {
                return m_TourIsRunning;
            }
        }

        /// <summary>
        /// The first real-time step runs on the dispatcher about 1 ms later, so the player sees
        /// TourStarted first. Each step then reschedules itself.
        /// </summary>
        public void StartTour(Tour tour)
        {
            if (this.InitTourRun(tour))
            {
				DelayedExecutionService.DelayedExecute( () =>
				{
					this.AdvanceTourInRealTime();
				}, 1 );

				m_TourPlayer.OnTourStateChange(TourStateChange.TourStarted);
			}
		}

        /// <summary>
        /// Clearing the flag ends the real-time loop at its next tick and makes the fixed-step
        /// advance return false. After this, GetCurrentWayPoint must not be called because
        /// m_RunningTour is null.
        /// </summary>
        public void StopTour()
        {
            if (m_TourIsRunning)
            {
                m_TourIsRunning = false;
                m_RunningTour = null;
                m_TourPlayer.OnTourStateChange(TourStateChange.TourFinished);
            }
        }

        /// <summary>
        /// Fixed-step mode: nothing reschedules here. The caller drives each frame by calling
        /// AdvanceTourByTimePeriodAndRender, and this call only requests the first frame.
        /// </summary>
        public void StartTourAndRender(Tour tour, double timeStepInMilliseconds)
        {
            if (this.InitTourRun(tour))
            {
                m_RunningTourMilliSecondsToAdvance = timeStepInMilliseconds;
				m_TourPlayer.OnTourStateChange(TourStateChange.TourStarted);

				// Do a dispatcher call to upate the view...
				DelayedExecutionService.DelayedExecute( () =>
				{
					m_TourPlayer.OnTourRequestRenderFrame();
				}, 1 );
            }
        }

        /// <summary>
        /// The player's replay clock drives this mode. AdvanceTourToTime moves the index, and the
        /// player is updated only when the current waypoint changes.
        /// </summary>
        private void AdvanceTourInRealTime()
        {
            if (!m_TourIsRunning)
            {
                return;
            }

            DateTime currentTime = m_TourPlayer.OnTourGetCurrentReplayTime();
            if (AdvanceTourToTime(currentTime) == false)
            {
                this.StopTour();
                return;
            }

			TourWaypoint wp = this.GetCurrentWayPoint();
			if (m_CurrentTourPlayerWayPoint != wp)
			{
                m_CurrentTourPlayerWayPoint = wp;
                // The replay time jumps to the new waypoint only if it is at least half a second
                // away, so small drift does not cause a visible skip.
                double gap = (wp.StartTime - currentTime).TotalSeconds;
                if (Math.Abs(gap) >= 0.5)
                {
                    m_TourPlayer.OnTourSetCurrentReplayTime(wp.StartTime, true);
                }
				m_TourPlayer.OnTourSetCurrentViewPoint( wp.ViewData );
			}

			// Polls again in 30 ms. The loop continues until the flag is cleared or the tour ends.
			DelayedExecutionService.DelayedExecute( () =>
			{
				this.AdvanceTourInRealTime();
			}, 30);
		}

        /// <summary>
        /// Sums each waypoint's period: its dwell time if non-zero, otherwise the gap to a later
        /// next waypoint, otherwise zero. For example, waypoints at 0 s and 10 s with no dwell and
        /// a last one at 25 s with a 5 s dwell give 10 + 15 + 5 = 30 s.
        /// </summary>
        private static TimeSpan GetTourDuration( Tour tour )
        {
            TimeSpan duration = new TimeSpan(0);
            if (tour == null)
            {
                return duration;
            }

            for ( int i = 0; i < tour.Children.Count; i++ )
            {
                TourWaypoint wp = tour.Children[i];
				TimeSpan period = TimeSpan.Zero;

				if (wp.DwellTimeSeconds == 0)
				{
					if (i < tour.Children.Count - 1)
					{
						DateTime nextWpTime = tour.Children[i + 1].StartTime;
						if (nextWpTime > wp.StartTime)
						{
							period = nextWpTime - wp.StartTime;
						}
					}
				}
				else
				{
					period = TimeSpan.FromSeconds( wp.DwellTimeSeconds );
				}
				duration = duration.Add( period );
			}

            return duration;
        }

		/// <summary>
		/// A waypoint covers its start up to and including the next waypoint's start, so the last
		/// waypoint matches only its exact start time.
		/// </summary>
		private static bool IsTimeInTour( Tour tour, DateTime time )
		{
			if (tour == null)
			{
				return false;
			}

			for (int i = 0; i < tour.Children.Count; i++)
			{
                TourWaypoint wp = tour.Children[i];
                TourWaypoint nextWp = null;
                if (i < tour.Children.Count - 1)
                {
                    nextWp = tour.Children[i + 1];
                }

                DateTime waypointEndTime;
                if (nextWp != null)
                {
                    waypointEndTime = nextWp.StartTime;
                }
                else
                {
                    waypointEndTime = wp.StartTime;
                }

				// Is the time in the period of a waypoint?
				if (time >= wp.StartTime && time <= waypointEndTime)
				{
                    return true;
				}
			}

			return false;
		}

        /// <summary>
        /// Moves the private clock forward by the fixed step, moves to the next waypoint when the
        /// current one ends, and pushes the time and a render request to the player. Returns false
        /// once the tour has stopped.
        /// </summary>
        public bool AdvanceTourByTimePeriodAndRender()
        {
            if (!m_TourIsRunning)
            {
                return false;
            }

            m_RunningTourTime = m_RunningTourTime.AddMilliseconds( m_RunningTourMilliSecondsToAdvance );

            TourWaypoint wp = m_RunningTour.Children[m_RunningTourCurrentWayPointIndex];
            TourWaypoint nextWp = null;
            if (m_RunningTourCurrentWayPointIndex + 1 < m_RunningTour.Children.Count)
            {
                nextWp = m_RunningTour.Children[m_RunningTourCurrentWayPointIndex + 1];
            }

            // When will waypoint finish?
            int dwellTime = wp.DwellTimeSeconds;
            DateTime waypointEndTime;
            if (nextWp == null)
            {
                // This is the last waypoint in the sequence..
                if (dwellTime == 0)
                {
                    this.StopTour();
                    return false;
                }
                waypointEndTime = wp.StartTime.AddSeconds( wp.DwellTimeSeconds );
            }
            else
            {
                if (dwellTime == 0)
                {
                    // Set to next wp start, as long as it doesn't start
                    // before the current wp.
                    if (nextWp.StartTime >= wp.StartTime)
                    {
                        waypointEndTime = nextWp.StartTime;
                    }
                    else
                    {
                        // The next waypoint starts earlier, so the current one ends immediately:
                        // the overtime below is zero.
                        waypointEndTime = m_RunningTourTime;
                    }
                }
                else
                {
                    // Custom dwell time...
                    waypointEndTime = wp.StartTime.AddSeconds( dwellTime );
                }
            }

            // See if the tour needs to advance
            TimeSpan waypointOverTime = m_RunningTourTime - waypointEndTime;
            // Only one waypoint is passed per call, even if the step overshoots several.
            if (waypointOverTime >= TimeSpan.Zero)
            {
                // Waypoint has ended.. Move to next waypoint..
                m_RunningTourCurrentWayPointIndex ++;
                if (m_RunningTourCurrentWayPointIndex >= m_RunningTour.Children.Count)
                {
                    this.StopTour();
                    return false;
                }

                // WayPoint needs new view data and time
                m_CurrentTourPlayerWayPoint = m_RunningTour.Children[m_RunningTourCurrentWayPointIndex];
                m_TourPlayer.OnTourSetCurrentViewPoint( m_CurrentTourPlayerWayPoint.ViewData );

                // Snaps the clock to the new waypoint's start when it is half a second or more
                // away. For example, a clock at 12:00:20 entering a waypoint that starts at
                // 12:05:00 jumps forward.
                double timeGap = (m_RunningTourTime - m_CurrentTourPlayerWayPoint.StartTime).TotalSeconds;
                if (Math.Abs(timeGap) >= 0.5)
                {
                    m_RunningTourTime = m_CurrentTourPlayerWayPoint.StartTime;
                }                
            }

            m_TourPlayer.OnTourSetCurrentReplayTime( m_RunningTourTime, false );
            m_TourPlayer.OnTourRequestRenderFrame();

            return true;
        }

        /// <summary>
        /// Moves to the next waypoint when the given time reaches the current one's end. Unlike the
        /// fixed-step method it never calls StopTour; a false result leaves stopping to the caller.
        /// </summary>
        public bool AdvanceTourToTime( DateTime currentTime )
        {
            if (!m_TourIsRunning)
            {
                return false;
            }

            TourWaypoint wp = m_RunningTour.Children[m_RunningTourCurrentWayPointIndex];

            // When will waypoint finish?
            int dwellTime = wp.DwellTimeSeconds;
            m_RunningTourTime = currentTime;
            TourWaypoint nextWp = null;
            if (m_RunningTourCurrentWayPointIndex + 1 < m_RunningTour.Children.Count)
            {
                nextWp = m_RunningTour.Children[m_RunningTourCurrentWayPointIndex + 1];
            }

            // When will this waypoint finish?
            DateTime waypointEndTime;
            if (nextWp == null)
            {
                // This is the last waypoint in the sequence..
                if (dwellTime == 0)
                {
                    // A last waypoint with no dwell time has no end, so the tour counts as
                    // finished as soon as it is reached.
                    return false;
                }
                else
                {
                    waypointEndTime = wp.StartTime.AddSeconds( dwellTime );
                }
            }
            else
            {
                if (dwellTime == 0)
                {
                    waypointEndTime = nextWp.StartTime;
                }
                else
                {
                    waypointEndTime = wp.StartTime.AddSeconds(dwellTime);
                }
            }

            // See if waypoint has ended
            if (m_RunningTourTime >= waypointEndTime)
            {
                // Waypoint has ended.. Move to next waypoint..
                m_RunningTourCurrentWayPointIndex++;
                // Only one waypoint is passed per call; the 30 ms polling catches up on later
                // calls.
                if (m_RunningTourCurrentWayPointIndex >= m_RunningTour.Children.Count)
                {
                    return false;
                }
            }

            return true;
        }

        public DateTime GetRunningTourTime()
        {
            return m_RunningTourTime;
        }

        /// <summary>
        /// Returns 1.0 when nothing is running or the total duration is zero. Otherwise it returns
        /// the time elapsed through the tour divided by the GetTourDuration total.
        /// </summary>
        public double GetRunningTourProgress()
        {
            if (m_RunningTour == null)
            {
                return 1.0;
            }

            if (m_RunningTourDuration == TimeSpan.Zero)
            {
                return 1.0;
            }

            Tour tour = m_RunningTour;
            TourWaypoint currentWp = tour.Children[m_RunningTourCurrentWayPointIndex];
            TimeSpan currentTime = new TimeSpan(0);
            for (int i = 0; i < tour.Children.Count; i++)
            {
                TourWaypoint wp = tour.Children[i];
                if (wp == currentWp)
                {
                    // Adds the time spent in the current waypoint. With the 30 s example from
                    // GetTourDuration, being 4 s into the second waypoint gives (10 + 4) / 30 ≈
                    // 0.47.
                    currentTime = currentTime.Add(m_RunningTourTime - wp.StartTime);
                    break;
                }

                TimeSpan period = TimeSpan.Zero;
                if (wp.DwellTimeSeconds == 0)
                {
                    if (i < tour.Children.Count - 1)
                    {
                        DateTime nextWpTime = tour.Children[i + 1].StartTime;
                        if (nextWpTime > wp.StartTime)
                        {
                            period = nextWpTime - wp.StartTime;
                        }
                    }
                }
                else
                {
                    period = TimeSpan.FromSeconds(wp.DwellTimeSeconds);
                }
                currentTime = currentTime.Add( period );
            } 

            return currentTime.TotalSeconds / m_RunningTourDuration.TotalSeconds;
        }

        /// <summary>
        /// Valid only while a tour is running, because StopTour clears m_RunningTour.
        /// </summary>
        public TourWaypoint GetCurrentWayPoint()
        {
            return m_RunningTour.Children[m_RunningTourCurrentWayPointIndex];
        }

		#endregion
    }
}
