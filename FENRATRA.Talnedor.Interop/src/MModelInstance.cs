/*
 * Wraps a native model-instance interface pointer. The constructor stores it without checking for
 * null, and get returns the same pointer for native calls.
 */
using FENRATRA.Talnedor.Interfaces;

namespace FENRATRA.Talnedor.Interop
{
    public partial class MModelInstance : IMModelInstance
    {
        public unsafe MModelInstance(FENRATRA.Talnedor.SceneGraph.IModelInstance * proxy)
        {
            m_Proxy = proxy;
        }

        private unsafe FENRATRA.Talnedor.SceneGraph.IModelInstance* m_Proxy;

        public unsafe FENRATRA.Talnedor.SceneGraph.IModelInstance* get()
        {
            return m_Proxy;
        }

    }
}
