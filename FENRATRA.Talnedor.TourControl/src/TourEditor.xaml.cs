/*
 * Lets the user build and edit tours in a tree of tours, waypoints and waypoint parameters. A host
 * ITourPlayer is both the source of the current view and replay time and the receiver of every
 * change. Initialise must run first: it builds or parses the TourManager and puts its root into
 * the tree. Each button edit changes the model and then sends the whole re-serialised XML to the
 * player through OnTourChange. Changing the selection previews the chosen waypoint in the player
 * and refreshes which buttons are enabled. The video button launches an external recorder process
 * for the selected tour.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;
using System.CodeDom;
using System.Text;
using System.Diagnostics;


namespace FENRATRA.Talnedor.TourControl
{
	/// <summary>
	/// Interaction logic for TourEditor.xaml
	/// </summary>
	public partial class TourEditor : UserControl
	{
		/// <summary>
		/// Null until Initialise runs; UpdateTourFocusIndication checks for that case.
		/// </summary>
		private TourManager m_TourManager;
		private ITourPlayer m_TourPlayer;
		/// <summary>
		/// This and m_StorePath are only forwarded on the recorder process's command line.
		/// </summary>
		private String m_ProductId;
		private String m_StorePath;

		public TourEditor()
		{
			this.InitializeComponent();
			this.tbInfo.Foreground = SystemColors.GrayTextBrush;
			// This runs before Initialise, so with no manager and no selection it only clears the
			// info text.
			this.UpdateTourFocusIndication();
		}
        
        /// <summary>
        /// A null or empty tourXml starts an empty set of tours. Otherwise FromXmlString parses it,
        /// and falls back to an empty set if parsing fails.
        /// </summary>
        public void Initialise(ITourPlayer tourPlayer, string tourXml, string productId, 
                               string storePath = "")
        {
            m_TourPlayer = tourPlayer;
            m_ProductId = productId;
            m_StorePath = storePath;

            if (String.IsNullOrEmpty(tourXml))
            {
                m_TourManager = new TourManager(tourPlayer);
            }
            else
            {
                m_TourManager = TourManager.FromXmlString(tourPlayer, tourXml);
            }

            this.DataContext = m_TourManager;
            // The tree has a single top-level node, the root, whose Children are the tours.
            this.treeView1.Items.Add(m_TourManager.Root);	
        }

		/// <summary>
		/// With nothing, the root or a tour selected, this starts a new tour; with a waypoint
		/// selected, it appends to that waypoint's tour. Either way, the new waypoint captures the
		/// player's current view and replay time, and then the whole model is sent again as XML.
		/// </summary>
		private void btnAddTour_Click( object sender, RoutedEventArgs e )
		{
			Tour parentTour = null;
			object selItem = this.treeView1.SelectedItem;
			if (selItem == null || selItem == m_TourManager.Root || selItem is Tour)
			{
				parentTour = m_TourManager.AddTour( m_TourPlayer.OnTourGetCurrentReplayTime() );
			}
			else if (selItem is TourWaypoint)
			{
				parentTour = (selItem as TourWaypoint).Parent;
			}

			ViewData vd = m_TourPlayer.OnTourGetCurrentViewPoint();
			parentTour.Children.Add( new TourWaypoint( parentTour, vd, m_TourPlayer.OnTourGetCurrentReplayTime() ) );
			m_TourPlayer.OnTourChange( m_TourManager.ToXmlString() );
		}

		/// <summary>
		/// Enables buttons by the type of the selected node and by the run state. Adding and
		/// removing need the tour paused, and a selected tour can always be started, stopped or
		/// recorded. tourIsPaused is false when there is no manager yet.
		/// </summary>
		private void UpdateTourFocusIndication()
		{
            object selItem = this.treeView1.SelectedItem;
			bool tourIsRunning = m_TourManager != null && m_TourManager.TourIsRunning;
			bool tourIsPaused = m_TourManager != null && !tourIsRunning;
            if (selItem is TourWaypoint)
			{
				this.lblTourFocus.Content = "→ Waypoint";
				this.btnAddTour.IsEnabled = tourIsPaused;
				this.btnRemoveTour.IsEnabled = tourIsPaused;
				this.btnUpdateTour.IsEnabled = tourIsPaused;
				this.btnRunTour.IsEnabled = m_TourManager.TourIsRunning;
				this.btnTourVideo.IsEnabled = false;
				this.tbInfo.Text = "Select a different view point and time before adding or updating a waypoint.";
			}
			else if (selItem is TourWaypointParameter)
			{
				this.lblTourFocus.Content = "→ DwellTime";
				this.btnAddTour.IsEnabled = false;
				this.btnRemoveTour.IsEnabled = false;
				this.btnUpdateTour.IsEnabled = tourIsPaused;
				this.btnRunTour.IsEnabled = tourIsRunning;
				this.btnTourVideo.IsEnabled = false;
				this.tbInfo.Text = "The default dwell time lasts until the next waypoint. Select a different time to update.";
			}
			else if (selItem is Tour)
			{
				this.lblTourFocus.Content = "→ Tour";
				this.btnAddTour.IsEnabled = tourIsPaused;
				this.btnRemoveTour.IsEnabled = tourIsPaused;
				this.btnUpdateTour.IsEnabled = false;
				this.btnRunTour.IsEnabled = true;
				this.btnTourVideo.IsEnabled = true;
				this.tbInfo.Text = "Select a starting view point and time before adding a new tour.";
			}
			else if (selItem is ToursRoot)
			{
				this.lblTourFocus.Content = "→ Tour";
				this.btnAddTour.IsEnabled = tourIsPaused;
				this.btnRemoveTour.IsEnabled = false;
				this.btnUpdateTour.IsEnabled = false;
				this.btnRunTour.IsEnabled = tourIsRunning;
				this.btnTourVideo.IsEnabled = false;
				this.tbInfo.Text = "Select a starting view point and time before adding a new tour.";
			}
            else
            {
                this.tbInfo.Text = "";
            }

		}

		/// <summary>
		/// Previews the selection in the player. A waypoint moves the player to its own time and
		/// view, a tour moves it to its first waypoint, and a parameter changes nothing. Nothing
		/// moves while a tour is running, so playback is not disturbed.
		/// </summary>
		private void treeView1_SelectedItemChanged( object sender, RoutedPropertyChangedEventArgs<object> e )
		{
            Tour parentTour = null;
			TourWaypoint waypoint = null;

			object selItem = this.treeView1.SelectedItem;
			if (selItem is TourWaypoint)
			{
				waypoint = selItem as TourWaypoint;
				parentTour = waypoint.Parent;
			}
			else if (selItem is TourWaypointParameter)
			{
			}
			else if (selItem is Tour)
			{
				parentTour = selItem as Tour;
			}

			// A selected tour should select the tour and jump to
			// to the first waypoint...
			if ((parentTour != null) && (waypoint == null) && (parentTour.Children.Count > 0)) 
			{
				waypoint = parentTour.Children[0];
			}

			if (waypoint != null && m_TourManager != null && !m_TourManager.TourIsRunning)
			{
				m_TourPlayer.OnTourSetCurrentReplayTime( waypoint.StartTime, false );
				m_TourPlayer.OnTourSetCurrentViewPoint( waypoint.ViewData );
			}

			UpdateTourFocusIndication();
		}

		private void OnItemSelected( object selItem )
		{
		}

		

		/// <summary>
		/// Removing a tour drops all its waypoints. Removing a waypoint may also remove its tour,
		/// as below.
		/// </summary>
		private void btnRemoveTour_Click( object sender, RoutedEventArgs e )
		{
			object selItem = this.treeView1.SelectedItem;
			if (selItem == null || selItem == m_TourManager.Root)
			{
				// Ignore root too.
				return;
			}

			if (selItem is Tour)
			{
				Tour selTour = selItem as Tour;
				m_TourManager.RemoveTour( selTour );
			}
			else if (selItem is TourWaypoint)
			{
				TourWaypoint wp = selItem as TourWaypoint;

				// See if we can remove the waypoint
				Tour parentTour = wp.Parent;
				parentTour.Children.Remove( wp );

				// If the parent tour is now empty, remove it too.
				if (parentTour.Children.Count == 0)
				{
					m_TourManager.RemoveTour( parentTour );
				}
			}
            
            // Reached after either branch, so the player receives the updated model after any
            // removal.
            m_TourPlayer.OnTourChange( m_TourManager.ToXmlString() );
        }

		/// <summary>
		/// A selected waypoint takes the player's current view and replay time. For a
		/// DwellTimeSeconds parameter, the dwell is set from how far the replay time now is past
		/// the waypoint's start.
		/// </summary>
		private void btnUpdateTour_Click(object sender, RoutedEventArgs e)
		{
			object selItem = this.treeView1.SelectedItem;
			if (selItem is TourWaypoint)
			{
				(selItem as TourWaypoint).ViewData = m_TourPlayer.OnTourGetCurrentViewPoint();
				(selItem as TourWaypoint).StartTime = m_TourPlayer.OnTourGetCurrentReplayTime();
				m_TourPlayer.OnTourChange(m_TourManager.ToXmlString());
			}
			else if (selItem is TourWaypointParameter)
			{	
				TourWaypoint parentWayPoint = (selItem as TourWaypointParameter).Parent;
				TourWaypointParameter param = (selItem as TourWaypointParameter);
				if (param.Name == "DwellTimeSeconds")
				{
					string paramVal = param.Value;
					// For example, a waypoint starting at 10:00:00 with the replay at 10:00:12.7
					// gives 12.7 s, stored as "12" because the cast truncates. Anything under one
					// second, including a time before the start, gives "Default".
					TimeSpan paramTimeSpan = m_TourPlayer.OnTourGetCurrentReplayTime() - parentWayPoint.StartTime;
					if (paramTimeSpan.TotalSeconds >= 1)
					{
						paramVal = ((int) paramTimeSpan.TotalSeconds) + "";
					}
					else
					{
						paramVal = "Default";
					}

					// The model is sent again only when the value actually changed.
					if (paramVal != param.Value)
					{
						param.Value = paramVal;
						m_TourPlayer.OnTourChange(m_TourManager.ToXmlString());
					}
				}
			}
		}

		/// <summary>
		/// A Tour node must be selected even to stop. If a tour is already running, the button
		/// stops it rather than starting the selected one.
		/// </summary>
		private void btnRunTour_Click(object sender, RoutedEventArgs e)
		{
			Tour selTour = this.treeView1.SelectedItem as Tour;
			if (selTour == null)
			{
				return;
			}
                
            if (m_TourManager.TourIsRunning)
            {
                m_TourManager.StopTour();
            }
            else
            {
                m_TourManager.StartTour(selTour);
            }        

			this.UpdateTourRunState();            
		}


        /// <summary>
        /// Sets the run button label from the manager's run state, then re-applies the enabled
        /// states. It is public, so the host can call it too.
        /// </summary>
        public void UpdateTourRunState()
        {
            if (m_TourManager.TourIsRunning)
            {
                this.btnRunTour.Content = "Stop Tour";
            }
            else
            {
                this.btnRunTour.Content = "Start Tour";
            }    

			UpdateTourFocusIndication();        
        }


        /// <summary>
        /// CodeBase is a file URI. Unescaping its path turns sequences such as %20 back into
        /// characters before the file name is stripped.
        /// </summary>
        public static String AssemblyDirectory
        {
            get
            {
                UriBuilder uri = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
                string path = Uri.UnescapeDataString(uri.Path);
                return Path.GetDirectoryName(path);
            }
        }

		/// <summary>
		/// Walks up Parent links: from a parameter to its waypoint's tour, from a waypoint to its
		/// tour, or returns the tour itself. Returns null for the root or when nothing is selected.
		/// </summary>
		Tour GetSelectedTour()
		{
			Tour tour = null;
			object selItem = treeView1.SelectedItem;

			if (selItem is TourWaypoint)
			{
				tour = (selItem as TourWaypoint).Parent;
			}
			else if (selItem is TourWaypointParameter)
			{
				tour = (selItem as TourWaypointParameter).Parent.Parent;
			}
			else if (selItem is Tour)
			{
				tour = (selItem as Tour);
			}

			return tour;
		}

		// Escapes a value that is placed between double quotes on a command line.
		private static string EscapeQuotedArgument(string value)
		{
			if (String.IsNullOrEmpty(value))
			{
				return "";
			}

			// Follows the Windows command-line rule that backslashes are literal unless they come
			// before a quote. A run of n backslashes before a quote becomes 2n+1, so the quote
			// stays literal; for example, a\"b becomes a\\\"b. A trailing run is doubled because
			// the caller appends a closing quote, so C:\dir\ becomes C:\dir\\.
			StringBuilder sb = new StringBuilder();
			int backslashes = 0;
			foreach (char c in value)
			{
				if (c == '\\')
				{
					backslashes++;
					continue;
				}

				if (c == '"')
				{
					sb.Append('\\', backslashes * 2 + 1);
				}
				else
				{
					sb.Append('\\', backslashes);
				}
				backslashes = 0;
				sb.Append(c);
			}
			sb.Append('\\', backslashes * 2);

			return sb.ToString();
		}

		/// <summary>
		/// Starts the recorder executable that sits beside this assembly. The arguments are
		/// tour="name", then the product id, then storePath="path". The call then waits until the
		/// new process is idle for input.
		/// </summary>
		private void btnTourVideo_Click(object sender, RoutedEventArgs e)
		{
			Tour tour = GetSelectedTour();
			if (tour == null)
			{
				return;
			}

			Process externalProcess = new Process();
			externalProcess.StartInfo.FileName = AssemblyDirectory + "\\FENRATRA.Talnedor.TourVideoRecorder.exe";
			externalProcess.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
            externalProcess.StartInfo.Arguments = "tour=\"" + EscapeQuotedArgument(tour.Name) + "\" " + m_ProductId + 
                                                  " storePath=\"" + EscapeQuotedArgument(m_StorePath) + "\"";
			externalProcess.Start();
			externalProcess.WaitForInputIdle();
		}

	}
}
