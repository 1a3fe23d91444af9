namespace FENRATRA.Talnedor.SceneGraph
{
    /// <summary>
    /// Wraps an existing native part prototype rather than creating one; the caller supplies proto.
    /// </summary>
    public class SceneGraphModelPartPrototype
    {
        private IMSceneGraph interopSceneGrap;
        public IMModelPartPrototype Interop { get; private set; }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="interopSceneGraph"></param>
        /// <param name="proto"></param>
        public SceneGraphModelPartPrototype(IMSceneGraph interopSceneGraph, IMModelPartPrototype proto)
        {
            interopSceneGrap = interopSceneGraph;
            Interop = proto;
        }

        /// <summary>
        /// wrapper for GetName
        /// </summary>
        public string Name
        {
            get
            {
                return this.Interop.GetName();
            }
        }

        /// <summary>
        /// wrapper for SetTexture
        /// </summary>
        /// <param name="texture"></param>
        public void SetTexture(SceneGraphTexture texture)
        {
            Interop.SetTexture(texture.Interop);
        }

        /// <summary>
        /// wrapper for SetColour
        /// </summary>
        /// <param name="r"></param>
        /// <param name="g"></param>
        /// <param name="b"></param>
        /// <param name="a"></param>
        public void SetColour(float r, float g, float b, float a)
        {
            Interop.SetColour(r, g, b, a);
        }

        /// <summary>
        /// wrapper for AddGeometry
        /// </summary>
        /// <param name="geometry"></param>
        public void AddGeometry(SceneGraphLineGeometry geometry)
        {
            Interop.AddGeometry(geometry.Interop);
        }

        /// <summary>
        /// Each overload passes only the wrapped native geometry, so the same geometry can be added
        /// to several parts.
        /// </summary>
        public void AddGeometry(SceneGraphLineSequenceGeometry geometry)
        {
            Interop.AddGeometry(geometry.Interop);
        }

        /// <summary>
        /// wrapper for AddGeometry
        /// </summary>
        /// <param name="geometry"></param>
        public void AddGeometry(SceneGraphCubeGeometry geometry)
        {
            Interop.AddGeometry(geometry.Interop);
        }

        /// <summary>
        /// wrapper for AddGeometry
        /// </summary>
        /// <param name="geometry"></param>
        public void AddGeometry(SceneGraphConeGeometry geometry)
        {
            Interop.AddGeometry(geometry.Interop);
        }
    }
}
