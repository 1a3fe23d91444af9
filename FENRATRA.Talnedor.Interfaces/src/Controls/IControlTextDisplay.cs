/*
 * Adds a string value and an observable list of text and value pairs, with AddMapping taking one
 * such pair.
 */
using System.Collections.ObjectModel;

namespace FENRATRA.Talnedor.Controls
{
    public interface IControlTextDisplay : IControlTextDisplayBase, ISingleStateControlLogic
    {
        string Value { get; set; }
        ObservableCollection<ITextDisplayMappingItem> Mapping { get; }
        void AddMapping(string text, string value);
    }
}
