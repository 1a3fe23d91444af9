/*
 * Exposes a native SceneGraph.dll export that returns the OpenGL version as a double.
 */
using System.Runtime.InteropServices;

namespace FENRATRA.Talnedor
{
  public class InteropSceneGraph
  {
    [DllImport("SceneGraph.dll")]
    public static extern double getOpenGLVersion();
  }
}
