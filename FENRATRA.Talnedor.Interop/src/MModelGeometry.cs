/*
 * Wraps a native model-geometry interface pointer in a managed object. The constructor stores the
 * pointer, and get returns that same pointer unchanged.
 */
using FENRATRA.Talnedor.Interfaces;

namespace FENRATRA.Talnedor.Interop
{
    public partial class MModelGeometry : IMModelGeometry
    {
        public unsafe MModelGeometry(FENRATRA.Talnedor.SceneGraph.IModelGeometry * proxy)
        {
            m_Proxy = proxy;
        }

        private unsafe FENRATRA.Talnedor.SceneGraph.IModelGeometry* m_Proxy;

        public unsafe FENRATRA.Talnedor.SceneGraph.IModelGeometry* get()
        {
            return m_Proxy;
        }

    }

}
