namespace FENRATRA.Talnedor
{
    /// <summary>
    /// A graphics context is created per window handle through IMSceneGraph. Background colour
    /// channels are ints.
    /// </summary>
    public interface IMGraphicsContext
    {
        /// <summary> Zoom to the picked object.</summary>
        void ZoomToPicked();
        /// <summary> Perform a zoom all operation.</summary>
        void ZoomToExtent();
        /// <summary> Sets the background color.</summary>
        /// <param name="r">Red component</param>
        /// <param name="g">Green component</param>
        /// <param name="b">Blue component</param>
        void SetBackgroundColor(int r, int g, int b);
        /// <summary> Sets the axes.</summary>
        /// <param name="axes">Axes</param>
        void SetAxesModelInstance(IMModelInstance axes);
    }
}
