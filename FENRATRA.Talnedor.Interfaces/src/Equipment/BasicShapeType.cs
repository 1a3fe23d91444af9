/*
 * Lists the primitive solids that IBasicShape's Model can take, and each Description attribute
 * gives a display text equal to the member name.
 */
using System.ComponentModel;

namespace FENRATRA.Talnedor.Equipment
{
    public enum BasicShapeType
    {
        [Description("Cube")]
        Cube = 0,
        [Description("Sphere")]
        Sphere = 1,
        [Description("Cylinder")]
        Cylinder = 2,
        [Description("Cone")]
        Cone = 3,
        [Description("Pyramid")]
        Pyramid = 4,
    }
}
