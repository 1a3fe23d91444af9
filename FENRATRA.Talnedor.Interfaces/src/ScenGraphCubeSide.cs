/*
 * Names the six faces of a cube, numbered 0 for top to 5 for right.
 */
namespace FENRATRA.Talnedor
{
    public enum ScenGraphCubeSide
    {
        CubeTop = 0,
        CubeBottom = 1,
        CubeFront = 2,
        CubeBack = 3,
        CubeLeft = 4,
        CubeRight = 5
    }
}
