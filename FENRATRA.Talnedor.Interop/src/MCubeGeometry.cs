/*
 * Holds a native cube-geometry interface pointer for managed callers. The constructor stores it as
 * given, and get returns the same address.
 */
using FENRATRA.Talnedor.Interfaces;

namespace FENRATRA.Talnedor.Interop
{
    public partial class MCubeGeometry : IMCubeGeometry
    {
        public unsafe MCubeGeometry(FENRATRA.Talnedor.SceneGraph.ICubeGeometry * proxy)
        {
            m_Proxy = proxy;
        }

        private unsafe FENRATRA.Talnedor.SceneGraph.ICubeGeometry* m_Proxy;

        public unsafe FENRATRA.Talnedor.SceneGraph.ICubeGeometry* get()
        {
            return m_Proxy;
        }

    }

}
