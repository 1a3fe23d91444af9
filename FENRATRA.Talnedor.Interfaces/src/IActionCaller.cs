/*
 * Exposes one read-write Caller reference, typed as object, for an implementer to hold.
 */
namespace FENRATRA.Talnedor
{
    public interface IActionCaller
    {
        object Caller { get; set; }    
    }
}
