/*
 * Holds a native model-part instance interface pointer for managed code. The constructor stores
 * the pointer as passed, and get returns exactly that pointer.
 */
using FENRATRA.Talnedor.Interfaces;

namespace FENRATRA.Talnedor.Interop
{
    public partial class MModelPartInstance : IMModelPartInstance
    {
        public unsafe MModelPartInstance(FENRATRA.Talnedor.SceneGraph.IModelPartInstance * proxy)
        {
            m_Proxy = proxy;
        }

        private unsafe FENRATRA.Talnedor.SceneGraph.IModelPartInstance* m_Proxy;

        public unsafe FENRATRA.Talnedor.SceneGraph.IModelPartInstance* get()
        {
            return m_Proxy;
        }

    }

}
