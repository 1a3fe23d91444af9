/*
 * Wraps a native model-part prototype interface pointer. The constructor keeps the given address,
 * and get returns it unchanged, including null if null was passed.
 */
using FENRATRA.Talnedor.Interfaces;

namespace FENRATRA.Talnedor.Interop
{
    public partial class MModelPartPrototype : IMModelPartPrototype
    {
        public unsafe MModelPartPrototype(FENRATRA.Talnedor.SceneGraph.IModelPartPrototype * proxy)
        {
            m_Proxy = proxy;
        }

        private unsafe FENRATRA.Talnedor.SceneGraph.IModelPartPrototype* m_Proxy;

        public unsafe FENRATRA.Talnedor.SceneGraph.IModelPartPrototype* get()
        {
            return m_Proxy;
        }

    }

}
