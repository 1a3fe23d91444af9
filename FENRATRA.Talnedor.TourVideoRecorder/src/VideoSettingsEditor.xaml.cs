using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;

namespace FENRATRA.Talnedor.TourVideoRecorder
{
    /// <summary>
    /// Edits the video settings; the combo boxes list the descriptions of the frame rates and
    /// resolutions in enum order.
    /// </summary>
    public partial class VideoSettingsEditor : UserControl
    {
        VideoSettings m_Settings;

        public VideoSettingsEditor()
        {
            InitializeComponent();
            cbFrameRate.ItemsSource = Describe(typeof(VideoFrameRate));
            cbResolution.ItemsSource = Describe(typeof(VideoResolution));
        }

        static string[] Describe(Type enumType)
        {
            return Enum.GetNames(enumType).Select(name =>
                ((DescriptionAttribute)enumType.GetField(name).GetCustomAttributes(typeof(DescriptionAttribute), false)[0]).Description).ToArray();
        }

        public VideoSettings Settings
        {
            get { return m_Settings; }
        }

        public void LoadConfig(string fileName)
        {
            m_Settings = VideoSettings.Load(fileName);
            cbFrameRate.SelectedIndex = (int)m_Settings.FrameRate;
            cbResolution.SelectedIndex = (int)m_Settings.Resolution;
            DataContext = m_Settings;
        }

        public void SaveConfig(string fileName)
        {
            m_Settings.Save(fileName);
        }

        private void cbFrameRate_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (m_Settings != null && (int)m_Settings.FrameRate != cbFrameRate.SelectedIndex)
            {
                m_Settings.FrameRate = (VideoFrameRate)cbFrameRate.SelectedIndex;
            }
        }

        private void cbResolution_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (m_Settings != null && (int)m_Settings.Resolution != cbResolution.SelectedIndex)
            {
                m_Settings.Resolution = (VideoResolution)cbResolution.SelectedIndex;
            }
        }
    }
}
