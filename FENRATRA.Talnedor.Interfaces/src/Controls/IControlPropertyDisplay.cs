/*
 * Shows a property of a source object, both named as strings.
 */
namespace FENRATRA.Talnedor.Controls
{
    public interface IControlPropertyDisplay : IControlTextDisplayBase, ISingleStateControlLogic
    { 
        string SourceObject { get; set; }
        string Property { get; set; }
    }
}
