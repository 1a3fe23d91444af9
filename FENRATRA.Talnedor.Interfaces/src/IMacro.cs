/*
 * Extends IBaseObject with a readable and writable source code string.
 */
namespace FENRATRA.Talnedor
{
    public interface IMacro : IBaseObject
    {
        string SourceCode { get; set; }
    }
}
