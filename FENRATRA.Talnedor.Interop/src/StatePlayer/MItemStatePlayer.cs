// The state player (it replays a state recording in the 3D renderer), with no native player
// behind it: it keeps what the managed side sets (replay time, view, render settings) and runs
// the replay time by the clock. A captured frame is a blank image of the frame size.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Threading;

namespace FENRATRA.Talnedor.Interop
{
    public delegate void OnFrameRenderedDelegate();

    public class MItemStatePlayer : IDisposable
    {
        readonly string m_RecordingPath;
        readonly int m_MaxRecordingTime;

        IntPtr m_Window;
        PlayerViewType m_ViewType;
        int m_FrameWidth, m_FrameHeight;
        bool m_Open, m_Playing, m_AutoRender = true, m_FrameCapture, m_ViewManipulation = true;
        string m_FrameFolder, m_ProductIdentifier;
        int m_FrameNumber;
        PlayerFlashingColourTiming m_FlashingColourTiming;

        // The replay time (a file time) at the last seek, pause or resume, and when that was.
        long m_ReplayTime;
        DateTime m_ReplayTimeSetAt;

        double[] m_View = new double[11];
        int m_ProjectionType;
        List<MLayerTransformation> m_LayerTransforms = new List<MLayerTransformation>();
        List<uint> m_Layers = new List<uint>();

        /// <summary>
        /// The recording is storePath\recordingName; with no name, the one the state recorder
        /// writes (recording.0). Replay starts when the recording folder was made.
        /// </summary>
        public MItemStatePlayer(string storePath, string recordingName, int maxRecordingTime)
        {
            m_RecordingPath = storePath + "\\" + (string.IsNullOrEmpty(recordingName) ? "recording.0" : recordingName) + "\\";
            m_MaxRecordingTime = maxRecordingTime;
            DateTime start = Directory.Exists(m_RecordingPath) ? Directory.GetCreationTime(m_RecordingPath) : DateTime.Now;
            m_ReplayTime = start.ToFileTime();
            m_ReplayTimeSetAt = DateTime.Now;
        }

        /// <summary>The recording folder, ending in a backslash.</summary>
        public string GetRecordingPath()
        {
            return m_RecordingPath;
        }

        /// <summary>A renderer needs a window to draw in.</summary>
        public bool CreateRenderer(IntPtr window, PlayerViewType viewType, string productIdentifier)
        {
            m_Window = window;
            m_ViewType = viewType;
            m_ProductIdentifier = productIdentifier;
            return window != IntPtr.Zero;
        }

        public void DestroyRenderer()
        {
            m_Window = IntPtr.Zero;
        }

        public void Open()
        {
            m_Open = true;
        }

        public long GetReplayTime()
        {
            lock (this)
            {
                if (!m_Playing)
                {
                    return m_ReplayTime;
                }
                return m_ReplayTime + (DateTime.Now - m_ReplayTimeSetAt).Ticks;
            }
        }

        public void Seek(long time)
        {
            lock (this)
            {
                m_ReplayTime = time;
                m_ReplayTimeSetAt = DateTime.Now;
            }
        }

        public void Pause()
        {
            lock (this)
            {
                m_ReplayTime = GetReplayTime();
                m_ReplayTimeSetAt = DateTime.Now;
                m_Playing = false;
            }
        }

        public void Resume()
        {
            lock (this)
            {
                m_ReplayTimeSetAt = DateTime.Now;
                m_Playing = m_Open;
            }
        }

        public void SetViewManipulationEnabled(bool enabled)
        {
            m_ViewManipulation = enabled;
        }

        public void SetFlashingColourTiming(PlayerFlashingColourTiming timing)
        {
            m_FlashingColourTiming = timing;
        }

        public void SetAutoRenderEnabled(bool enabled)
        {
            m_AutoRender = enabled;
        }

        public void SetFrameCaptureEnabled(bool enabled)
        {
            m_FrameCapture = enabled;
        }

        /// <summary>Frames are numbered from 0 in each folder set.</summary>
        public void SetFrameCaptureFolder(string folder)
        {
            m_FrameFolder = folder;
            m_FrameNumber = 0;
        }

        /// <summary>
        /// viewType is a PlayerViewType or an enum with the same values; a size of 0 x 0 draws at
        /// the window's size.
        /// </summary>
        public void ChangeRenderViewType(Enum viewType, int width, int height)
        {
            m_ViewType = (PlayerViewType)Convert.ToInt32(viewType);
            m_FrameWidth = width;
            m_FrameHeight = height;
        }

        /// <summary>
        /// Renders one frame (capturing it as frameNNNNNN.png when capture is on) and calls back
        /// from the render thread.
        /// </summary>
        public void RequestRenderFrameAndNotify(OnFrameRenderedDelegate onFrameRendered)
        {
            ThreadPool.QueueUserWorkItem(state =>
            {
                if (m_FrameCapture && !string.IsNullOrEmpty(m_FrameFolder))
                {
                    string file = Path.Combine(m_FrameFolder, string.Format("frame{0:D6}.png", m_FrameNumber++));
                    using (Bitmap frame = new Bitmap(Math.Max(m_FrameWidth, 16), Math.Max(m_FrameHeight, 16)))
                    {
                        frame.Save(file, ImageFormat.Png);
                    }
                }
                if (onFrameRendered != null)
                {
                    onFrameRendered();
                }
            });
        }

        public void GetCurrentViewParameters(ref double angle, ref double rotateX, ref double rotateY, ref double rotateZ,
                                             ref double scaleX, ref double scaleY, ref double scaleZ,
                                             ref double translateX, ref double translateY, ref double translateZ,
                                             ref double distance, ref int projectionType,
                                             List<MLayerTransformation> layerTransforms, List<uint> layers)
        {
            angle = m_View[0]; rotateX = m_View[1]; rotateY = m_View[2]; rotateZ = m_View[3];
            scaleX = m_View[4]; scaleY = m_View[5]; scaleZ = m_View[6];
            translateX = m_View[7]; translateY = m_View[8]; translateZ = m_View[9];
            distance = m_View[10];
            projectionType = m_ProjectionType;
            layerTransforms.AddRange(m_LayerTransforms);
            layers.AddRange(m_Layers);
        }

        public void SetCurrentViewParameters(double angle, double rotateX, double rotateY, double rotateZ,
                                             double scaleX, double scaleY, double scaleZ,
                                             double translateX, double translateY, double translateZ,
                                             double distance, int projectionType,
                                             List<MLayerTransformation> layerTransforms, List<uint> layers)
        {
            m_View = new[] { angle, rotateX, rotateY, rotateZ, scaleX, scaleY, scaleZ, translateX, translateY, translateZ, distance };
            m_ProjectionType = projectionType;
            m_LayerTransforms = new List<MLayerTransformation>(layerTransforms ?? new List<MLayerTransformation>());
            m_Layers = new List<uint>(layers ?? new List<uint>());
        }

        public void Dispose()
        {
            DestroyRenderer();
            m_Open = false;
            m_Playing = false;
        }
    }
}
