using FENRATRA.Talnedor.Interfaces;

namespace FENRATRA.Talnedor.Interop
{
    /// <summary>
    /// Wraps a native texture pointer without taking ownership or releasing it.
    /// </summary>
    public partial class MTexture : IMTexture
    {
        public unsafe MTexture(FENRATRA.Talnedor.SceneGraph.ITexture * proxy)
        {
            m_Proxy = proxy;
        }

        private unsafe FENRATRA.Talnedor.SceneGraph.ITexture* m_Proxy;

        /// <summary>
        /// Returns the pointer given at construction, possibly null.
        /// </summary>
        public unsafe FENRATRA.Talnedor.SceneGraph.ITexture* get()
        {
            return m_Proxy;
        }

    }
}
