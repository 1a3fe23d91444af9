/*
 * Wraps a native cone-geometry interface pointer in a managed object: the constructor stores the
 * pointer, and get returns that same pointer unchanged.
 */
using FENRATRA.Talnedor.Interfaces;

namespace FENRATRA.Talnedor.Interop
{
    public partial class MConeGeometry : IMConeGeometry
    {
        public unsafe MConeGeometry(FENRATRA.Talnedor.SceneGraph.IConeGeometry * proxy)
        {
            m_Proxy = proxy;
        }

        private unsafe FENRATRA.Talnedor.SceneGraph.IConeGeometry* m_Proxy;

        public unsafe FENRATRA.Talnedor.SceneGraph.IConeGeometry* get()
        {
            return m_Proxy;
        }

    }
}
