namespace FENRATRA.Talnedor.SceneGraph
{
    /// <summary>
    /// Wraps a native single line segment between two points.
    /// </summary>
    public class SceneGraphLineGeometry
    {
        private IMSceneGraph interopSceneGraph;
        public IMLineGeometry Interop { get; private set; }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="interopSceneGraph"></param>
        public SceneGraphLineGeometry(IMSceneGraph interopSceneGraph)
        {
            this.interopSceneGraph = interopSceneGraph;
            this.Interop = interopSceneGraph.CreateLineGeometry();
        }

        /// <summary>
        /// wrapper for SetCoordinates
        /// </summary>
        /// <param name="x0"></param>
        /// <param name="y0"></param>
        /// <param name="z0"></param>
        /// <param name="x1"></param>
        /// <param name="y1"></param>
        /// <param name="z1"></param>
        public void SetCoordinates(double x0, double y0, double z0, double x1, double y1, double z1)
        {
            Interop.SetCoordinates(x0, y0, z0, x1, y1, z1);
        }

        /// <summary>
        /// wrapper for SetLineWidth
        /// </summary>
        /// <param name="units"></param>
        public void SetLineWidth(double units)
        {
            Interop.SetLineWidth(units);
        }
    }
}
