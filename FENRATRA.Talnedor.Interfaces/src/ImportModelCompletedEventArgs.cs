/*
 * Signals the end of a model import and whether it succeeded.
 */
namespace FENRATRA.Talnedor
{
    public delegate void ImportModelCompletedEventHandler(bool success);
}
