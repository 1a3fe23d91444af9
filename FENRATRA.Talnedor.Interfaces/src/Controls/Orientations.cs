/*
 * Two layout orientations, with Vertical as 0, the enum's default value.
 */
namespace FENRATRA.Talnedor.Controls
{
    public enum Orientations
    {
        Vertical = 0,
        Horizontal = 1,
    }
}
