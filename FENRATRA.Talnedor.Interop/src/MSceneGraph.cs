/*
 * Wraps a native framework scene-graph interface pointer so managed code can pass it around. The
 * constructor stores it unchecked, and get returns that same pointer.
 */
using FENRATRA.Talnedor.Interfaces;
using FENRATRA.Talnedor.SceneGraph;

namespace FENRATRA.Talnedor.Interop
{
    public partial class MSceneGraph : IMSceneGraph
    {
        public unsafe MSceneGraph(FENRATRA.Talnedor.SceneGraph.IFrameworkSceneGraph * p)
        {
            m_Proxy = p;
        }

        private unsafe FENRATRA.Talnedor.SceneGraph.IFrameworkSceneGraph* m_Proxy;

        public unsafe FENRATRA.Talnedor.SceneGraph.IFrameworkSceneGraph* get()
        {
            return m_Proxy;
        }


    }

}
