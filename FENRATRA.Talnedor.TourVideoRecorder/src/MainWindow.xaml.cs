/*
 * Records a selected tour as video from a state player. The constructor reads the command line for
 * the tour, the recording name, the product identifier and the store path, then runs InitPlayer
 * 250 ms later. InitPlayer opens the player, loads tours from tours.xml and enables the controls
 * only if a non-empty tour is selected. During recording, each render request passes
 * OnTourFrameRenderedCallback, which queues work onto the UI thread to advance the tour and update
 * progress. StopTour restores normal rendering and can start encoding. The m_Recording and
 * m_Closing flags decide whether a stop notification ends the recording and whether encoding
 * prompts appear.
 */
using FENRATRA.Talnedor.Interop;
using FENRATRA.Talnedor.TourControl;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Forms.Integration;
using System.Windows.Input;
using System.Windows.Shell;

namespace FENRATRA.Talnedor.TourVideoRecorder
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window, ITourPlayer
    {
        /// <summary>
        /// Passed to the MItemStatePlayer constructor in InitPlayer as its third argument.
        /// </summary>
        public const int MAXRECORDINGTIME = 2880;

        /// <summary>
        /// Null until the delayed InitPlayer runs, and set back to null in Window_Closing, so
        /// handlers that may run outside that window check it first.
        /// </summary>
        MItemStatePlayer m_Player;
        TourManager      m_TourManager;
        string           m_TourNameArg;
        string           m_StorePath;
        string           m_RecordingPath;
        string           m_VideoSettingsFileName;

        /// <summary>
        /// True from a successful Start until StopTour, which clears it first, so a stop
        /// notification raised during StopTour does not call StopTour again.
        /// </summary>
        bool             m_Recording;
        /// <summary>
        /// Set only in Window_Closing, so StopTour returns before any encode prompt or re-enabling
        /// of controls.
        /// </summary>
        bool             m_Closing;

        string           m_RecordingProductIdentifier;
        string           m_RecordingName;

        /// <summary>
        /// All inputs stay disabled until InitPlayer has a renderer and a valid tour.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            progressBar1.Visibility = Visibility.Collapsed;
            btnStartStop.IsEnabled = false;
            videoSettings1.IsEnabled = false;
            tourSelector1.IsEnabled = false;

            // Defaults when no arguments are given: an empty recording name and the operator
            // product under the "Talnedor Operator" folder.
            m_RecordingName = "";
            m_RecordingProductIdentifier = "piOperator";
            string BaseName = "Talnedor Operator";

            string[] args = Environment.GetCommandLineArgs();

            if (args.Length > 1)
            {
                // Index 0 of GetCommandLineArgs is the program itself, so scanning starts at 1,
                // and for repeated arguments the last one wins.
                for (int i = 1; i < args.Length; i++)
                {
                    if (args[i].StartsWith("/tour=") || args[i].StartsWith("tour="))
                    {
                        // IndexOf finds the first '=', so the value keeps any later ones, for
                        // example "/tour=A=B" gives the tour name "A=B"; unlike the recording
                        // name, it is not trimmed.
                        int sep = args[i].IndexOf('=');
                        m_TourNameArg = args[i].Substring(sep + 1);
                    }
                    if (args[i].StartsWith("/recording=") || args[i].StartsWith("recording="))
                    {
                        int sep = args[i].IndexOf('=');
                        m_RecordingName = args[i].Substring(sep + 1).Trim();
                    }
                    else if (args[i] == "piDesigner")
                    {
                        m_RecordingProductIdentifier = args[i];
                        BaseName = "Talnedor Designer";
                    }
                    else if (args[i] == "piIntegrator")
                    {
                        m_RecordingProductIdentifier = args[i];
                        BaseName = "Talnedor Integrator";
                    }
                    else if (args[i].StartsWith("/storePath=") || args[i].StartsWith("storePath="))
                    {
                        int sep = args[i].IndexOf('=');
                        m_StorePath = args[i].Substring(sep + 1);
                        // A trailing quote left in the value is removed, for example
                        // storePath=C:\data" gives C:\data.
                        if (m_StorePath.EndsWith("\""))
                        {
                            m_StorePath = m_StorePath.Remove(m_StorePath.Length - 1, 1);
                        }
                    }
                }
            }
            // Also applies when storePath= is given with an empty value.
            if (string.IsNullOrEmpty(m_StorePath))
            {
                m_StorePath = StorePath.GetFolder();
            }
            // Each product gets its own subfolder, for example a store path C:\data with
            // piDesigner gives C:\data\Talnedor Designer.
            m_StorePath += "\\" + BaseName;

            //Delays executing InitPlayer()
            DelayedExecutionService.DelayedExecute(() =>
            {
                // Until this runs, m_Player and m_TourManager are null and every control is
                // disabled.
                InitPlayer();

            }, 250);
        }

        private string GetToursFileName()
        {
            // Requires m_Player, so it can only be called once InitPlayer has created it.
            return m_Player.GetRecordingPath() + "\\tours.xml";
        }

        private void InitPlayer()
        {
            // The order matters: the player supplies the recording path that holds tours.xml, the
            // tour manager needs the tours, and the frame folder needs m_RecordingPath, which is
            // set before the selection handler is attached.
            m_Player = new MItemStatePlayer(m_StorePath, m_RecordingName, MAXRECORDINGTIME);
            string toursFileName = GetToursFileName();
            string tourXml = null;
            if (File.Exists(toursFileName))
            {
                // A missing or unreadable file leaves tourXml null, and the resulting empty
                // selection ends in ExitOnTourNotFound.
                try { tourXml = File.ReadAllText(toursFileName); }
                catch { }
            }
            m_TourManager = TourManager.FromXmlString(this, tourXml);
            tourSelector1.Init(m_TourManager, m_TourNameArg);
            // A selected tour with no children counts as not found, so the application shuts down
            // before any renderer is created or any control is enabled.
            if(tourSelector1.SelectedTour == null || tourSelector1.SelectedTour.Children.Count == 0)
            {
                ExitOnTourNotFound();
                return;
            }
            CreateRenderer();
            m_RecordingPath = m_Player.GetRecordingPath();
            // Settings live in the product store folder rather than the recording folder;
            // Window_Closing writes back to the same path.
            m_VideoSettingsFileName = m_StorePath + "\\videosettings.xml";
            videoSettings1.LoadConfig(m_VideoSettingsFileName);
            tourSelector1.cbSelectedTour.SelectionChanged += cbSelectedTour_SelectionChanged;
            UpdateSelectedTourSettings();
            btnStartStop.IsEnabled = true;
            videoSettings1.IsEnabled = true;
            tourSelector1.IsEnabled = true;
        }

        /// <summary>
        /// Points the frame folder at the selected tour and shows its first child's view and replay
        /// time without playing. m_RecordingPath is concatenated directly, so a recording path
        /// D:\rec\ and tour Intro give D:\rec\videos\Intro.
        /// </summary>
        private void UpdateSelectedTourSettings()
        {
            Tour t = tourSelector1.SelectedTour;
            if (t == null)
                return;
            videoSettings1.Settings.FrameFolder = m_RecordingPath + "videos\\" + t.Name;
            if (t.Children.Count == 0)
                return;
            OnTourSetCurrentViewPoint(t.Children[0].ViewData);
            OnTourSetCurrentReplayTime(t.Children[0].StartTime, false);
        }

        private void cbSelectedTour_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            UpdateSelectedTourSettings();
        }

        //This routine updates the progress indicator at the bottom of the window
        private void OnTourFrameRenderedCallback()
        {
            // BeginInvoke queues the update on the window's dispatcher, because the tour manager
            // and the progress bar are used from the UI thread.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                OnTourFrameRendered();
            }));
        }

        /// <summary>
        /// Each call advances the tour by one time step and renders. A running tour with 0.25
        /// progress shows 25 on the bar.
        /// </summary>
        private void OnTourFrameRendered()
        {
            if (m_TourManager.TourIsRunning)
            {
                if (m_TourManager.AdvanceTourByTimePeriodAndRender()) // if advance to the next frame again, request another render frame. Else the render is complete.
                {
                    double progress = m_TourManager.GetRunningTourProgress() * 100;
                    progressBar1.Value = progress;
                }
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // m_Closing is set before the tour stops, so a StopTour reached during shutdown skips
            // its dialogs.
            Mouse.OverrideCursor = Cursors.Wait;
            m_Closing = true;
            // Settings are written only when modified; null checks cover a close before InitPlayer
            // has finished.
            if (!string.IsNullOrEmpty(m_StorePath) && videoSettings1.Settings != null && videoSettings1.Settings.IsModified())
            {
                videoSettings1.SaveConfig(m_StorePath + "\\videosettings.xml");
            }
            if (m_TourManager != null)
                m_TourManager.StopTour();
            if (m_Player != null)
            {
                // The UI thread waits one second after stopping the tour before the renderer is
                // destroyed and the player disposed.
                Thread.Sleep(1000);
                m_Player.DestroyRenderer();
                m_Player.Dispose();
                m_Player = null;
            }
        }

        private void ExitOnTourNotFound()
        {
            // Shutdown closes the window, so Window_Closing still runs and disposes the player
            // created in InitPlayer.
            MessageBox.Show("No tours found. Use FENRATRA.Talnedor.StatePlayer to configure tours. Exiting.", Title, MessageBoxButton.OK, MessageBoxImage.Error);
            Application.Current.Shutdown();
        }

        private void Panel_Click(object sender, EventArgs e)
        {
            // Gives keyboard focus to the hosted WinForms control that the renderer draws into.
            windowsFormsHost.Child.Focus();
        }

        private void CreateRenderer()
        {
            // The renderer is bound to the native handle of the hosted control; if creation fails,
            // the player is never opened or configured.
            if(m_Player.CreateRenderer(windowsFormsHost.Child.Handle, PlayerViewType.rvtDefault, m_RecordingProductIdentifier))
            {
                m_Player.Open();
                Thread.Sleep(100);
                // Disables interactive camera moves, and flashing colours follow simulation time
                // rather than wall-clock time.
                m_Player.SetViewManipulationEnabled(false);
                m_Player.SetFlashingColourTiming(PlayerFlashingColourTiming.flashColoursInSimTime);
            }
        }

        public void OnTourStateChange(TourStateChange stateChange)
        {
            // On start, automatic rendering stops and frame capture starts, so frames appear only
            // on explicit render requests; on stop, both are reversed and the view returns to the
            // tour's first point.
            if(stateChange == TourStateChange.tourStartRequested)
            {
                m_Player.SetAutoRenderEnabled(false);
                m_Player.SetFrameCaptureEnabled(true);
            }
            else if (stateChange == TourStateChange.tourStopRequested)
            {
                m_Player.Pause();
                m_Player.SetFrameCaptureEnabled(false);
                m_Player.SetAutoRenderEnabled(true);
                UpdateSelectedTourSettings();
                // Only a recording started with the Start button runs StopTour, which covers a
                // tour that ends by itself.
                if (m_Recording)
                {
                    StopTour();
                }
            }
        }

        public void OnTourRequestRenderFrame()
        {
            // Each request registers the callback that advances the tour once the frame is
            // rendered.
            m_Player.RequestRenderFrameAndNotify(OnTourFrameRenderedCallback);
        }

        public void OnTourChange(string tourXml)
        {
            // Overwrites tours.xml in the recording folder with the tour manager's XML.
            File.WriteAllText(GetToursFileName(), tourXml);
        }

        public DateTime OnTourGetCurrentReplayTime()
        {
            long time = m_Player.GetReplayTime();
            // The player reports replay time as a Windows file time; FromFileTime converts it to
            // local time.
            return DateTime.FromFileTime(time);
        }

        public void OnTourSetCurrentReplayTime(DateTime startTime, bool play)
        {
            // DateTime.MinValue means no start time, so the current position is kept.
            if (startTime == DateTime.MinValue)
                return;
            // Seeks only when the time differs; the player is paused first and resumed only when
            // play is true.
            if(DateTime.FromFileTime(m_Player.GetReplayTime()) != startTime)
            {
                m_Player.Pause();
                m_Player.Seek(startTime.ToFileTime());
                if (play)
                    m_Player.Resume();
            }
        }

        public ViewData OnTourGetCurrentViewPoint()
        {
            // Zero defaults are overwritten by the player through the ref parameters, and it fills
            // both lists.
            double angle = 0;
            double rotateX = 0;
            double rotateY = 0;
            double rotateZ = 0;
            double scaleX = 0;
            double scaleY = 0;
            double scaleZ = 0;
            double translateX = 0;
            double translateY = 0;
            double translateZ = 0;
            double distance = 0;
            int projectionType = 0;
            List<MLayerTransformation> layerTransforms = new List<MLayerTransformation>();
            List<uint> layers = new List<uint>();
            m_Player.GetCurrentViewParameters(ref angle, ref rotateX, ref rotateY, ref rotateZ,
                        ref scaleX, ref scaleY, ref scaleZ,
                        ref translateX, ref translateY, ref translateZ,
                        ref distance, ref projectionType,
                        layerTransforms, layers);
            ViewData vd = new ViewData(angle, rotateX, rotateY, rotateZ,
                                       scaleX, scaleY, scaleZ,
                                       translateX, translateY, translateZ,
                                       distance, projectionType, layerTransforms, layers);
            return vd;
        }

        public void OnTourSetCurrentViewPoint(ViewData vd)
        {
            m_Player.SetCurrentViewParameters(vd.angle, vd.rotateX, vd.rotateY, vd.rotateZ,
                        vd.scaleX, vd.scaleY, vd.scaleZ,
                        vd.translateX, vd.translateY, vd.translateZ,
                        vd.distance, vd.projectionType, vd.layerTransforms, vd.layers);
        }

        private MessageBoxResult ShowOverwriteWarning(string folder)
        {
            return MessageBox.Show("The content of folder\n\n" + folder + "\n\nwill be deleted or may be overwritten. Continue?", Title, MessageBoxButton.YesNo, MessageBoxImage.Warning);
        }

        /// <summary>
        /// Returns true when capture may start. A missing folder is created without a prompt.
        /// Otherwise the user is asked once, at the first .png file found; No returns false before
        /// any file is deleted, and Yes deletes every .png. Other files stay, and the match is
        /// case-sensitive, so .PNG files are kept. A folder without .png files needs no prompt.
        /// </summary>
        bool PrepareFrameCaptureFolder()
        {
            bool initialOverwriteConfirmed = false;
            string framesFolder = videoSettings1.Settings.FrameFolder;
            if(!Directory.Exists(framesFolder))
            {
                Directory.CreateDirectory(framesFolder);
                return true;
            }
            foreach(string filename in Directory.EnumerateFiles(framesFolder))
            {
                if(filename.EndsWith(".png"))
                {
                    if(!initialOverwriteConfirmed)
                    {
                        MessageBoxResult result = ShowOverwriteWarning(framesFolder);
                        initialOverwriteConfirmed = true;
                        if (result != MessageBoxResult.Yes)
                            return false;
                    }
                    File.Delete(filename);
                }
            }
            return true;
        }

        void SetSettingsEnabled(bool enable)
        {
            tourSelector1.IsEnabled = enable;
            videoSettings1.IsEnabled = enable;
        }

        void StopTour()
        {
            m_Recording = false;
            // Read before stopping: a tour still running at this point was cut short rather than
            // completed.
            bool aborted = m_TourManager.TourIsRunning;
            Mouse.OverrideCursor = Cursors.Wait;
            m_Player.SetFrameCaptureEnabled(false);
            m_Player.SetAutoRenderEnabled(true);
            m_TourManager.StopTour();
            btnStartStop.Content = "Start";
            // Returns the renderer to the default view type with zero size after the capture
            // resolution set at Start.
            m_Player.ChangeRenderViewType(PlayerViewType.rvtDefault, 0, 0);
            progressBar1.Value = 0;
            progressBar1.Visibility = Visibility.Collapsed;
            Mouse.OverrideCursor = null;

            // During shutdown the method returns here, leaving the settings controls disabled and
            // showing no dialogs.
            if (m_Closing)
                return;
            // An aborted recording asks before encoding, a completed one encodes at once, and
            // nothing is encoded when FFmpeg encoding is off.
            if (aborted && videoSettings1.Settings.EncodeWithFFmpegEnabled)
            {
                if (MessageBox.Show("The tour recording is incomplete. Encode video anyway?", Title, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    EncodeVideo();
                }
            }
            else if (videoSettings1.Settings.EncodeWithFFmpegEnabled)
            {
                EncodeVideo();
            }
            SetSettingsEnabled(true);
        }

        /// <summary>
        /// Toggles recording. Settings are saved before validation, so invalid settings are
        /// persisted too; CheckSettings returns an empty string when the settings are valid, or a
        /// message to show.
        /// </summary>
        private void btnStartStop_Click(object sender, RoutedEventArgs e)
        {
            if (m_Recording)
            {
                m_Recording = false;
                StopTour();
                return;
            }
            
            videoSettings1.SaveConfig(m_VideoSettingsFileName);
            string checkResult = videoSettings1.Settings.CheckSettings();
            if (string.IsNullOrEmpty(checkResult))
            {
                if (videoSettings1.Settings.IsRenderFramesEnabled)
                {
                    // The recording starts only if the frame folder is ready; the resolution is
                    // applied before the tour starts so the first captured frame uses it.
                    if (PrepareFrameCaptureFolder())
                    {
                        SetSettingsEnabled(false);
                        Mouse.OverrideCursor = Cursors.Wait;
                        m_Recording = true;
                        btnStartStop.Content = "Stop";
                        int width;
                        int height;
                        VideoViewType viewType;
                        videoSettings1.Settings.GetRenderResolution(out viewType, out width, out height);
                        m_Player.ChangeRenderViewType(viewType, width, height);

                        double frameStepMilliseconds = videoSettings1.Settings.GetFrameStepMilliseconds();
                        m_Player.SetFrameCaptureFolder(videoSettings1.Settings.FrameFolder);
                        progressBar1.Value = 0;
                        progressBar1.Visibility = Visibility.Visible;
                        // Progress is reset before the tour starts, so the bar tracks only this
                        // recording.
                        m_TourManager.StartTourAndRender(tourSelector1.SelectedTour, frameStepMilliseconds);
                        Mouse.OverrideCursor = null;
                    }
                }
                else
                {
                    Mouse.OverrideCursor = null;
                    //Encode from existing files
                    if (ShowOverwriteWarning(videoSettings1.Settings.FrameFolder) == MessageBoxResult.Yes)
                    {
                        EncodeVideo();
                    }
                }
            }
            else
                MessageBox.Show(checkResult, Title, MessageBoxButton.OK, MessageBoxImage.Information);
        }

        private void EncodeVideo()
        {
            // Shown modally and centred on this window; the method returns once the encoder window
            // closes.
            VideoEncoder wnd = new VideoEncoder(videoSettings1.Settings);
            wnd.Owner = this;
            wnd.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            wnd.ShowDialog();
        }
    }

    public enum VideoFrameRate
    {
        [System.ComponentModel.Description("24 frames per second")]
        vfr_24,
        [System.ComponentModel.Description("30 frames per second (recommended)")]
        vfr_30,
        [System.ComponentModel.Description("48 frames per second")]
        vfr_48,
        [System.ComponentModel.Description("60 frames per second")]
        vfr_60
    }

    /// <summary>
    /// The vr3D_ members are square omnidirectional stereo sizes; the others are flat 16:9 sizes.
    /// </summary>
    public enum VideoResolution
    {
        [System.ComponentModel.Description("1280 x 720")]
        vr_1280x720,
        [System.ComponentModel.Description("1920 x 1080")]
        vr_1920x1080,
        [System.ComponentModel.Description("3840 x 2160")]
        vr_3840x2160,
        [System.ComponentModel.Description("Omnidirectional Stereo (2048 x 2048)")]
        vr3D_2048x2048,
        [System.ComponentModel.Description("Omnidirectional Stereo (3840 x 3840)")]
        vr3D_3840x3840,
        [System.ComponentModel.Description("Omnidirectional Stereo (4096 x 4096)")]
        vr3D_4096x4096
    }

    /// <summary>
    /// GetRenderResolution picks one of these when recording starts, and it is passed to
    /// ChangeRenderViewType.
    /// </summary>
    public enum VideoViewType
    {
        rvtDefault = 0,
        rvtVirtualReality = 1,
        rvtVideo2D = 2,	// flat screen display
        rvtVideoOmniDirectionalStereo = 3	// 3D omni-directional screen display
    }

    public enum VideoFlashingColourTiming
    {
        flashColoursInRealTime = 0,
        flashColoursInSimTime = 1
    }}
