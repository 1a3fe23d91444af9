/*
 * Smooth or flat shading; ShadingSmooth, at 0, is the enum's default value.
 */
namespace FENRATRA.Talnedor
{
    public enum ShadingModel
    {
        ShadingSmooth,
        ShadingFlat
    }
}
