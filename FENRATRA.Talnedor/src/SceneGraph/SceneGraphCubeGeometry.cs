using FENRATRA.Talnedor.Interop;

namespace FENRATRA.Talnedor.SceneGraph
{
    /// <summary>
    /// Wraps a native cube geometry created by the scene graph; Interop is the handle passed to
    /// parts.
    /// </summary>
    public class SceneGraphCubeGeometry
    {
        private IMSceneGraph interopSceneGraph;
        public MCubeGeometry Interop { get; private set; }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="interopSceneGraph"></param>
        public SceneGraphCubeGeometry(IMSceneGraph interopSceneGraph)
        {
            this.interopSceneGraph = interopSceneGraph;
            // The cast fails at construction if the scene graph returns a different geometry type.
            this.Interop = (MCubeGeometry)interopSceneGraph.CreateCubeGeometry();
        }

        /// <summary>
        /// wrapper for SetDimensions
        /// </summary>
        /// <param name="length"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public void SetDimensions(double length, double width, double height)
        {
            this.Interop.SetDimensions(length, width, height);
        }

        /// <summary>
        /// wrapper for SetCurvatureDeg
        /// </summary>
        /// <param name="arcDeg"></param>
        /// <param name="radius"></param>
        public void SetCurvatureDeg(double arcDeg, double radius)
        {
            Interop.SetCurvatureDeg(arcDeg, radius);
        }

        /// <summary>
        /// wrapper for SetPositionOffset
        /// </summary>
        /// <param name="ofsType"></param>
        public void SetPositionOffset(SceneGraphCubePositionOffset ofsType)
        {
            Interop.SetPositionOffset(ofsType);
        }

        /// <summary>
        /// wrapper for SetLeftAngleDeg
        /// </summary>
        /// <param name="angleDeg"></param>
        public void SetLeftAngleDeg(double angleDeg)
        {
            Interop.SetLeftAngleDeg(angleDeg);
        }

        /// <summary>
        /// wrapper for SetRightAngleDeg
        /// </summary>
        /// <param name="angleDeg"></param>
        public void SetRightAngleDeg(double angleDeg)
        {
            Interop.SetRightAngleDeg(angleDeg);
        }

        /// <summary>
        /// wrapper for SetShearAngleDeg
        /// </summary>
        /// <param name="angleDeg"></param>
        public void SetShearAngleDeg(double angleDeg)
        {
            Interop.SetShearAngleDeg(angleDeg);
        }

        /// <summary>
        /// wrapper for SetSpiralHeight
        /// </summary>
        /// <param name="height"></param>
        public void SetSpiralHeight(double height)
        {
            Interop.SetSpiralHeight(height);
        }

        /// <summary>
        /// wrapper for RemoveSide
        /// </summary>
        /// <param name="side"></param>
        public void RemoveSide(ScenGraphCubeSide side)
        {
            Interop.RemoveSide(side);
        }
    }
}
