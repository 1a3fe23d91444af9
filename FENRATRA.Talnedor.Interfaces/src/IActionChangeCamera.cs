/*
 * Action contract that carries a camera and a 3D view control reference.
 */
namespace FENRATRA.Talnedor
{
    public interface IActionChangeCamera : IBaseAction
    {
        ICamera Camera { get; set; }
        Controls.IControlView3D View3D { get; set; }
    }
}
