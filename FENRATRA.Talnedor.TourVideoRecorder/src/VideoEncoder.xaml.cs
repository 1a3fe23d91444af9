using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows;

namespace FENRATRA.Talnedor.TourVideoRecorder
{
    /// <summary>
    /// Runs FFmpeg on the rendered frames (frameNNNNNN.png in the frame folder) and shows its
    /// output; Cancel stops it.
    /// </summary>
    public partial class VideoEncoder : Window
    {
        readonly VideoSettings m_Settings;
        Process m_FFmpeg;

        public VideoEncoder(VideoSettings settings)
        {
            InitializeComponent();
            m_Settings = settings;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo(m_Settings.FFmpegPath)
            {
                Arguments = string.Format("-y -framerate {0} -i \"{1}\" -c:v libx264 -pix_fmt yuv420p \"{2}\"",
                    m_Settings.GetFramesPerSecond(), Path.Combine(m_Settings.FrameFolder, "frame%06d.png"), m_Settings.VideoFileName),
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardError = true
            };
            m_FFmpeg = new Process { StartInfo = startInfo, EnableRaisingEvents = true };
            // FFmpeg reports on standard error.
            m_FFmpeg.ErrorDataReceived += (s, args) => Dispatcher.BeginInvoke(new Action(() => AddOutput(args.Data)));
            m_FFmpeg.Exited += (s, args) => Dispatcher.BeginInvoke(new Action(() =>
            {
                AddOutput(m_FFmpeg.ExitCode == 0 ? "Video written to " + m_Settings.VideoFileName : "FFmpeg ended with code " + m_FFmpeg.ExitCode);
                btnClose.Content = "Close";
            }));
            try
            {
                m_FFmpeg.Start();
                m_FFmpeg.BeginErrorReadLine();
            }
            catch (Exception ex)
            {
                AddOutput(ex.Message);
                btnClose.Content = "Close";
            }
        }

        void AddOutput(string line)
        {
            if (line != null)
            {
                tbOutput.AppendText(line + Environment.NewLine);
                tbOutput.ScrollToEnd();
            }
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            try
            {
                if (m_FFmpeg != null && !m_FFmpeg.HasExited)
                {
                    m_FFmpeg.Kill();
                }
            }
            catch (InvalidOperationException)
            {
                // Not started.
            }
        }
    }
}
