/*
 * Four cube placement choices numbered 0 to 3; CubePosOfsCentered, at 0, is the enum's default
 * value.
 */
namespace FENRATRA.Talnedor
{
    public enum SceneGraphCubePositionOffset
    {
        CubePosOfsCentered = 0,
        CubePosOfsCenteredTopOnSurface = 1,
        CubePosOfsRightHandedBottomOnSurface = 2,
        CubePosOfsRightHandedTopOnSurface = 3
    }
}
