namespace FENRATRA.Talnedor.SceneGraph
{
    /// <summary>
    /// Builds a connected polyline in native code; StartAt begins the path and MoveTo and MoveBy
    /// extend it.
    /// </summary>
    public class SceneGraphLineSequenceGeometry
    {
        private IMSceneGraph interopSceneGraph;
        public IMLineSequenceGeometry Interop { get; private set; }

        /// <summary>
        /// constructor.
        /// </summary>
        /// <param name="interopSceneGraph"></param>
        public SceneGraphLineSequenceGeometry(IMSceneGraph interopSceneGraph)
        {
            this.interopSceneGraph = interopSceneGraph;
            this.Interop = interopSceneGraph.CreateLineSequenceGeometry();
        }

        /// <summary>
        /// wrapper for StartAt
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="z"></param>
        public void StartAt(double x, double y, double z)
        {
            Interop.StartAt(x, y, z);
        }

        /// <summary>
        /// wrapper for MoveTo
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="z"></param>
        public void MoveTo(double x, double y, double z)
        {
            Interop.MoveTo(x, y, z);
        }

        /// <summary>
        /// wrapper for MoveBy
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="z"></param>
        public void MoveBy(double x, double y, double z)
        {
            Interop.MoveBy(x, y, z);
        }

        /// <summary>
        /// wrapper for SetLineWidth
        /// </summary>
        /// <param name="units"></param>
        public void SetLineWidth(double units)
        {
            Interop.SetLineWidth(units);
        }

        /// <summary>
        /// wrapper for SetDrawAsQuads
        /// </summary>
        /// <param name="drawAsQuads"></param>
        public void SetDrawAsQuads(bool drawAsQuads)
        {
            Interop.SetDrawAsQuads(drawAsQuads);
        }

    }
}
