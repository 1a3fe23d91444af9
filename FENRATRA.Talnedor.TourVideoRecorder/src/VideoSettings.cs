using System;
using System.IO;
using System.Xml.Serialization;

namespace FENRATRA.Talnedor.TourVideoRecorder
{
    /// <summary>
    /// How a tour video is made: frame rate and resolution of the rendered frames, whether frames
    /// are rendered and whether FFmpeg encodes them into a video. Kept in videosettings.xml.
    /// </summary>
    public class VideoSettings
    {
        VideoFrameRate m_FrameRate = VideoFrameRate.vfr_30;
        VideoResolution m_Resolution = VideoResolution.vr_1920x1080;
        bool m_RenderFrames = true;
        bool m_EncodeWithFFmpeg = true;
        string m_FFmpegPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ffmpeg.exe");
        bool m_Modified;

        public VideoFrameRate FrameRate { get { return m_FrameRate; } set { m_FrameRate = value; m_Modified = true; } }

        public VideoResolution Resolution { get { return m_Resolution; } set { m_Resolution = value; m_Modified = true; } }

        public bool IsRenderFramesEnabled { get { return m_RenderFrames; } set { m_RenderFrames = value; m_Modified = true; } }

        public bool EncodeWithFFmpegEnabled { get { return m_EncodeWithFFmpeg; } set { m_EncodeWithFFmpeg = value; m_Modified = true; } }

        public string FFmpegPath { get { return m_FFmpegPath; } set { m_FFmpegPath = value; m_Modified = true; } }

        /// <summary>The folder the frames of the selected tour go to; set for each tour, not saved.</summary>
        [XmlIgnore]
        public string FrameFolder { get; set; }

        /// <summary>The video FFmpeg writes: the frame folder's name with .mp4, inside that folder.</summary>
        [XmlIgnore]
        public string VideoFileName
        {
            get { return Path.Combine(FrameFolder, Path.GetFileName(FrameFolder) + ".mp4"); }
        }

        public bool IsModified()
        {
            return m_Modified;
        }

        /// <summary>An empty string when the settings can be used, else what is wrong.</summary>
        public string CheckSettings()
        {
            if (!m_RenderFrames && !m_EncodeWithFFmpeg)
            {
                return "Neither rendering frames nor encoding a video is selected.";
            }
            if (m_EncodeWithFFmpeg && !File.Exists(m_FFmpegPath))
            {
                return "FFmpeg was not found at " + m_FFmpegPath + ".";
            }
            return "";
        }

        public void GetRenderResolution(out VideoViewType viewType, out int width, out int height)
        {
            // The names carry the size, e.g. vr_1920x1080 or vr3D_2048x2048.
            string name = m_Resolution.ToString();
            string[] size = name.Substring(name.IndexOf('_') + 1).Split('x');
            width = int.Parse(size[0]);
            height = int.Parse(size[1]);
            viewType = name.StartsWith("vr3D") ? VideoViewType.rvtVideoOmniDirectionalStereo : VideoViewType.rvtVideo2D;
        }

        public int GetFramesPerSecond()
        {
            return int.Parse(m_FrameRate.ToString().Substring(4));
        }

        public double GetFrameStepMilliseconds()
        {
            return 1000.0 / GetFramesPerSecond();
        }

        /// <summary>Default settings when the file is missing or unreadable.</summary>
        public static VideoSettings Load(string fileName)
        {
            VideoSettings settings = new VideoSettings();
            try
            {
                using (FileStream stream = File.OpenRead(fileName))
                {
                    settings = (VideoSettings)new XmlSerializer(typeof(VideoSettings)).Deserialize(stream);
                }
            }
            catch
            {
            }
            settings.m_Modified = false;
            return settings;
        }

        public void Save(string fileName)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(fileName));
            using (FileStream stream = File.Create(fileName))
            {
                new XmlSerializer(typeof(VideoSettings)).Serialize(stream, this);
            }
            m_Modified = false;
        }
    }
}
