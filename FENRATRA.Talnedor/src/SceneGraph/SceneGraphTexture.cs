/*
 * Creates a texture through the scene graph as soon as it is constructed and exposes it as
 * Interop, which model part prototypes take in SetTexture. LoadFromFile passes the file name
 * straight to it and returns its result.
 */
namespace FENRATRA.Talnedor.SceneGraph
{
    public class SceneGraphTexture
    {
        private IMSceneGraph interopSceneGraph;
        public IMTexture Interop { get; private set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="interopSceneGraph"></param>
        public SceneGraphTexture(IMSceneGraph interopSceneGraph)
        {
            this.interopSceneGraph = interopSceneGraph;
            this.Interop = interopSceneGraph.CreateTexture();
        }

        /// <summary>
        /// wrapper for LoadFromFile
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public bool LoadFromFile(string fileName)
        {
            return this.Interop.LoadFromFile(fileName);
        }
    }
}
