/*
 * Exposes a read-only Caller reference, typed as object.
 */
namespace FENRATRA.Talnedor
{
    public interface ICallerHolder
    {
        object Caller { get; }
    }
}
