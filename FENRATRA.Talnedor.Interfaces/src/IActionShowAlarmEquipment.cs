/*
 * Action contract that carries only a reference to a 3D view control.
 */
namespace FENRATRA.Talnedor
{
    public interface IActionShowAlarmEquipment : IBaseAction
    {
        Controls.IControlView3D View3D { get; set; }
    }
}
