// Stand-in for the native 3D simulation engine, renderer and scene graph (SceneGraph.dll).
// The native engine is not rebuilt: this assembly gives the managed wrappers the types they point to.
namespace FENRATRA.Talnedor.SceneGraph
{
}
