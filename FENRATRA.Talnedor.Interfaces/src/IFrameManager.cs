namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Preview is not refreshed automatically when frames share a display area, such as a parent
    /// and child frame.
    /// </summary>
    public interface IFrameManager : IBaseManagerCollection
    {
        /// <summary>
        /// Returns the image of the frame.
        /// If the frames share the same display area (parent/child ...), this has to be refreshed manually.
        /// </summary>
        System.Drawing.Image Preview { get; }
    }
}
