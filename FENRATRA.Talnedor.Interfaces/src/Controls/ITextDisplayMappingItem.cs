/*
 * One storable text and value pair in IControlTextDisplay's Mapping list.
 */
namespace FENRATRA.Talnedor.Controls
{
    public interface ITextDisplayMappingItem : IStorable
    {
        string Text { get; set; }
        string Value { get; set; }
    }
}
