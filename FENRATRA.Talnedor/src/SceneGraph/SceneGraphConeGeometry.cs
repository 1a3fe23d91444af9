namespace FENRATRA.Talnedor.SceneGraph
{
    /// <summary>
    /// Wraps a native cone geometry created by the scene graph.
    /// </summary>
    public class SceneGraphConeGeometry
    {
        private IMSceneGraph interopSceneGraph;
        public IMConeGeometry Interop { get; private set; }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="interopSceneGraph"></param>
        public SceneGraphConeGeometry(IMSceneGraph interopSceneGraph)
        {
            this.interopSceneGraph = interopSceneGraph;
            this.Interop = interopSceneGraph.CreateConeGeometry();
        }

        /// <summary>
        /// wrapper for SetPositionOffset
        /// </summary>
        /// <param name="offset"></param>
        public void SetPositionOffset(int offset)
        {
            Interop.SetPositionOffset(offset);
        }

        /// <summary>
        /// wrapper for SetOrientationDeg
        /// </summary>
        /// <param name="direction"></param>
        /// <param name="tilt"></param>
        /// <param name="roll"></param>
        public void SetOrientationDeg(int direction, int tilt, int roll)
        {
            Interop.SetOrientationDeg(direction, tilt, roll);
        }

        /// <summary>
        /// wrapper for SetPosition
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="z"></param>
        public void SetPosition(int x, int y, int z)
        {
            Interop.SetPosition(x, y, z);
        }

        /// <summary>
        /// wrapper for SetDimensions
        /// </summary>
        /// <param name="radius"></param>
        /// <param name="height"></param>
        public void SetDimensions(double radius, double height)
        {
            Interop.SetDimensions(radius, height);
        }
    }
}
