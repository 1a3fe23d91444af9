/*
 * Internal wrapper that holds a native label pointer. It implements the same interface type as the
 * pointer it wraps, and get returns it unchanged.
 */
using FENRATRA.Talnedor.Interfaces;

namespace FENRATRA.Talnedor.Interop
{
    internal partial class MLabel3D : ILabel3D
    {
        public unsafe MLabel3D(FENRATRA.Talnedor.Interfaces.ILabel3D* p)
        {
            m_Proxy = p;
        }

        private unsafe FENRATRA.Talnedor.Interfaces.ILabel3D* m_Proxy;

        public unsafe FENRATRA.Talnedor.Interfaces.ILabel3D* get()
        {
            return m_Proxy;
        }

    }

}
