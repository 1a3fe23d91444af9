/*
 * Lets a host hand out the 3D view control it holds.
 */
namespace FENRATRA.Talnedor
{
    public interface IView3DHostControl
    {
        IView3DControl View3DControl { get; }
    }
}
