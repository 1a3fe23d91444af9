/*
 * Wraps a native line-geometry interface pointer in a managed object. The constructor stores the
 * pointer, and get returns that same pointer unchanged.
 */
using FENRATRA.Talnedor.Interfaces;

namespace FENRATRA.Talnedor.Interop
{
    public partial class MLineGeometry : IMLineGeometry
    {
        public unsafe MLineGeometry(FENRATRA.Talnedor.SceneGraph.ILineGeometry * proxy)
        {
            m_Proxy = proxy;
        }

        private unsafe FENRATRA.Talnedor.SceneGraph.ILineGeometry* m_Proxy;

        public unsafe FENRATRA.Talnedor.SceneGraph.ILineGeometry* get()
        {
            return m_Proxy;
        }

    }
}
