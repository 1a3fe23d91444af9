using System.Drawing;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Default window settings
    /// </summary>
    public class DefaultSettingsWindow
    {
        /// <summary>
        /// Default X position
        /// </summary>
        public static int WindowX { get { return 0; } }
        /// <summary>
        /// Default Y position
        /// </summary>
        public static int WindowY { get { return 0; } }
        /// <summary>
        /// Default width
        /// </summary>
        public static int WindowWidth { get { return 800; } }
        /// <summary>
        /// Default height
        /// </summary>
        public static int WindowHeight { get { return 600; } }
        /// <summary>
        /// Default background color
        /// </summary>
        public static Color WindowBackgroundColor { get { return Color.FromArgb(255, 229, 224, 212); } }
        /// <summary>
        /// Show title
        /// </summary>
        public static bool ShowTitle { get { return true; } }
    }
}
