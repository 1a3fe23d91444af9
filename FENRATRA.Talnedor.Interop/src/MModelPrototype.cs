/*
 * Wraps a native model-prototype interface pointer in a managed object. The constructor stores the
 * pointer, and get returns that same pointer unchanged.
 */
using FENRATRA.Talnedor.Interfaces;

namespace FENRATRA.Talnedor.Interop
{
    public partial class MModelPrototype : IMModelPrototype
    {
        public unsafe MModelPrototype(FENRATRA.Talnedor.SceneGraph.IModelPrototype * proxy)
        {
            m_Proxy = proxy;
        }

        private unsafe FENRATRA.Talnedor.SceneGraph.IModelPrototype* m_Proxy;

        public unsafe FENRATRA.Talnedor.SceneGraph.IModelPrototype* get()
        {
            return m_Proxy;
        }

    }

}
