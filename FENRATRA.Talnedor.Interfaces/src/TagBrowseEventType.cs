/*
 * Complete, at 1, is the only member, so zero names no event type.
 */
namespace FENRATRA.Talnedor
{
    public enum TagBrowseEventType
    {
        Complete = 1
    }
}
