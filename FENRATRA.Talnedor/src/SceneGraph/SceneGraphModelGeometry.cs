using System.Collections.Generic;

namespace FENRATRA.Talnedor.SceneGraph
{
    /// <summary>
    /// Unlike the other wrappers, the constructor creates no native object, so Interop stays null
    /// until it is assigned elsewhere.
    /// </summary>
    public class SceneGraphModelGeometry
    {
        private IMSceneGraph interopSceneGraph;
        public IMModelGeometry Interop { get; private set; }

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="interopSceneGraph"></param>
        public SceneGraphModelGeometry(IMSceneGraph interopSceneGraph)
        {
            this.interopSceneGraph = interopSceneGraph;
        }

        /// <summary>
        /// wrapper for LoadFromFile
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public bool LoadFromFile(string fileName)
        {
            return Interop.LoadFromFile(fileName);
        }

        /// <summary>
        /// wrapper for ExploreParts
        /// </summary>
        /// <param name="partNames"></param>
        public void ExploreParts(List<string> partNames)
        {
            Interop.ExploreParts(partNames);
        }
    }
}
