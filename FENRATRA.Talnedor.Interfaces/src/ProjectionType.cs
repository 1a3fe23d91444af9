/*
 * Camera projection choices; Perspective, at 0, is the enum's default value.
 */
namespace FENRATRA.Talnedor
{
    public enum ProjectionType
    {
        Perspective,
        Orthogonal
    }
}
