/*
 * Internal wrapper holding a native renderer pointer. It implements the same interface type it
 * wraps, and get returns the pointer unchanged.
 */
using FENRATRA.Talnedor.Interfaces;

namespace FENRATRA.Talnedor.Interop
{
    internal partial class MRenderer : IRenderer
    {
        public unsafe MRenderer(FENRATRA.Talnedor.Interfaces.IRenderer* p)
        {
            m_Proxy = p;
        }

        private unsafe FENRATRA.Talnedor.Interfaces.IRenderer* m_Proxy;

        public unsafe FENRATRA.Talnedor.Interfaces.IRenderer* get()
        {
            return m_Proxy;
        }

    }

}
