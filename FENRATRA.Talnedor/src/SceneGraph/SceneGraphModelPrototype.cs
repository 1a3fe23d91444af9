/*
 * Wraps an interop model prototype that is created from the scene graph as soon as the wrapper is
 * constructed. It hands out instance and part wrappers bound to the same scene graph.
 */
namespace FENRATRA.Talnedor.SceneGraph
{
    public class SceneGraphModelPrototype
    {
        IMSceneGraph interopSceneGraph;

		internal IMModelPrototype Interop { get; private set; }

        public SceneGraphModelPrototype(IMSceneGraph interopSceneGraph)
        {
            this.interopSceneGraph = interopSceneGraph;
            Interop = interopSceneGraph.CreateModelPrototype();
        }

        /// <summary>
        /// A null parent creates a top-level instance; otherwise the parent's interop instance
        /// becomes the parent.
        /// </summary>
        public SceneGraphModelInstance CreateModelInstance(string name, SceneGraphModelInstance parent)
        {
            if (parent != null)
            {
                return new SceneGraphModelInstance(interopSceneGraph, Interop.CreateModelInstance(name, parent.Interop));
            }
            else
            {
                return new SceneGraphModelInstance(interopSceneGraph, Interop.CreateModelInstance(name, null));
            }
        }
		/// <summary>
		/// The new part is created inside this prototype and returned in a fresh wrapper.
		/// </summary>
		public SceneGraphModelPartPrototype CreateModelPart(string partName)
		{
			return new SceneGraphModelPartPrototype(interopSceneGraph,Interop.CreateModelPart(partName));
		}
		public uint GetNumModelParts()
		{
			return Interop.GetNumModelParts();
		}
		/// <summary>
		/// Each call returns a new wrapper around the part, so two calls with the same idx give two
		/// different wrapper objects.
		/// </summary>
		public SceneGraphModelPartPrototype GetModelPartPrototype(int idx)
		{
			return new SceneGraphModelPartPrototype(interopSceneGraph,Interop.GetModelPartPrototype(idx));
		}
		public void DeleteModelPart(int partIdx)
		{
			Interop.DeleteModelPart(partIdx);
		}

        public void Destroy()
        {
            Interop.Destroy();
        }

        public void SetRenderingHint(int p)
        {
            Interop.SetRenderingHint(p);
        }
    }
}
