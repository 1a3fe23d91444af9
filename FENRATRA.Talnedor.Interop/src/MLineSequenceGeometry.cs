/*
 * Holds a native line-sequence geometry interface pointer so it can travel through managed code.
 * The constructor stores it without checks, and get returns it as given.
 */
using FENRATRA.Talnedor.Interfaces;

namespace FENRATRA.Talnedor.Interop
{
    public partial class MLineSequenceGeometry : IMLineSequenceGeometry
    {
        public unsafe MLineSequenceGeometry(FENRATRA.Talnedor.SceneGraph.ILineSequenceGeometry * proxy)
        {
            m_Proxy = proxy;
        }

        private unsafe FENRATRA.Talnedor.SceneGraph.ILineSequenceGeometry* m_Proxy;

        public unsafe FENRATRA.Talnedor.SceneGraph.ILineSequenceGeometry* get()
        {
            return m_Proxy;
        }

    }
}
