/*
 * Wraps a native graphics-context interface pointer. The constructor keeps the pointer without
 * checking it for null, and get returns it unchanged for further native calls.
 */
using FENRATRA.Talnedor.Interfaces;

namespace FENRATRA.Talnedor.Interop
{
    public partial class MGraphicsContext : IMGraphicsContext
    {
        public unsafe MGraphicsContext(FENRATRA.Talnedor.SceneGraph.IGraphicsContext * proxy)
        {
            m_Proxy = proxy;
        }

        private unsafe FENRATRA.Talnedor.SceneGraph.IGraphicsContext* m_Proxy;

        public unsafe FENRATRA.Talnedor.SceneGraph.IGraphicsContext* get()
        {
            return m_Proxy;
        }

    }

}
