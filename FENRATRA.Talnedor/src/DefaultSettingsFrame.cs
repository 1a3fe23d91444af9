namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Default frame settings
    /// </summary>
    public class DefaultSettingsFrame
    {
        /// <summary>
        /// Default width
        /// </summary>
        public static int FrameWidth { get { return 800; } }
        /// <summary>
        /// Default height
        /// </summary>
        public static int FrameHeight { get { return 600; } }
        /// <summary>
        /// Default X position
        /// </summary>
        public static int FramePositionX { get { return 0; } }
        /// <summary>
        /// Default Y position
        /// </summary>
        public static int FramePositionY { get { return 0; } }
    }

}
