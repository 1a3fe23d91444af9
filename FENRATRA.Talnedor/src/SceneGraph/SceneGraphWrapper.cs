/*
 * Front for one interop scene graph. The factory methods wrap new geometries, textures and model
 * prototypes around it, the delete methods pass back the wrapped interop handle, and RenderFrame
 * draws it. The project constructor takes the graph from the project's simulation context. The
 * parameterless one leaves the graph unset until CreateGraphicsContext creates a new one, so that
 * call must come first.
 */
using System;
using System.Runtime.CompilerServices;

namespace FENRATRA.Talnedor.SceneGraph
{
    public class SceneGraphWrapper
    {
        Sym3BaseProject project;
        IMSceneGraph interopSceneGraph;

        public SceneGraphWrapper(ISym3Project project)
        {
            // The project must be a Sym3BaseProject; any other ISym3Project implementation throws
            // InvalidCastException here.
            this.project = (Sym3BaseProject)project;

            this.interopSceneGraph = this.project.SimulationContext.GetSceneGraph();
        }

        public SceneGraphWrapper()
        {

        }

        public SceneGraphGraphicsContext CreateGraphicsContext(ISimulationContext simuContext, IntPtr wndHandle)
        {
            // Replaces any scene graph held so far, so objects this wrapper creates afterwards
            // belong to the new graph.
            this.interopSceneGraph = simuContext.CreateNewSceneGraph();
            return new SceneGraphGraphicsContext(this.interopSceneGraph, wndHandle);
        }

        public SceneGraphModelPrototype CreateModelPrototype()
        {
            return new SceneGraphModelPrototype(interopSceneGraph);
        }

        public SceneGraphCubeGeometry CreateCubeGeometry()
        {
            return new SceneGraphCubeGeometry(interopSceneGraph);
        }
        
        public SceneGraphLineGeometry CreateLineGeometry()
        {
            return new SceneGraphLineGeometry(interopSceneGraph);
        }
        public SceneGraphLineSequenceGeometry CreateLineSequenceGeometry()
        {
            return new SceneGraphLineSequenceGeometry(interopSceneGraph);
        }
        public SceneGraphConeGeometry CreateConeGeometry()
        {
            return new SceneGraphConeGeometry(interopSceneGraph);
        }

        public SceneGraphTexture CreateTexture()
        {
            return new SceneGraphTexture(interopSceneGraph);
        }

        public void DeleteTexture(SceneGraphTexture t)
        {
            interopSceneGraph.DeleteTexture(t.Interop);
        }

		public void DeleteGeometry(SceneGraphModelGeometry geo)
		{
			interopSceneGraph.DeleteGeometry(geo.Interop);
		}



        public void RenderFrame() 
        {
            interopSceneGraph.RenderFrame();
        }
    }
}
