/*
 * Read-only integer X and Y pair used by IMouseOperations.
 */
namespace FENRATRA.Talnedor
{
    public interface IMousePoint
    {
        int X { get; }
        int Y { get; }
    }
}
