using System;

namespace FENRATRA.Talnedor.SceneGraph
{
    /// <summary>
    /// Owns a native graphics context bound to a window handle; Dispose must be called to release
    /// it through the scene graph that created it.
    /// </summary>
    public class SceneGraphGraphicsContext
    {
        private IMSceneGraph interopSceneGraph;
        public IMGraphicsContext Interop { get; private set; }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="wndHandle"></param>
        public SceneGraphGraphicsContext(IMSceneGraph interopSceneGraph, IntPtr wndHandle)
        {
            this.interopSceneGraph = interopSceneGraph;
            this.Interop = interopSceneGraph.CreateGraphicsContext(wndHandle);
        }

        /// <summary>
        /// Not IDisposable, so a using statement will not call this.
        /// </summary>
        public void Dispose()
        {
            interopSceneGraph.DeleteGraphicsContext(Interop);
        }

        /// <summary>
        /// wrapper for ZoomToPicked
        /// </summary>
        public void ZoomToPicked()
        {
            this.Interop.ZoomToPicked();
        }

        /// <summary>
        /// wrapper for ZoomToExtent
        /// </summary>
        public void ZoomToExtent()
        {
            this.Interop.ZoomToExtent();
        }

        /// <summary>
        /// wrapper for SetBackgroundColor
        /// </summary>
        /// <param name="r"></param>
        /// <param name="g"></param>
        /// <param name="b"></param>
        public void SetBackgroundColor(int r, int g, int b)
        {
            this.Interop.SetBackgroundColor(r, g, b);
        }

        /// <summary>
        /// wrapper for SetAxesModelInstance
        /// </summary>
        /// <param name="axes"></param>
        public void SetAxesModelInstance(SceneGraphModelInstance axes)
        {
            this.Interop.SetAxesModelInstance(axes.Interop);
        }
    }
}
