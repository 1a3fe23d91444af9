/*
 * Action contract holding the message text, a title and a message type.
 */
namespace FENRATRA.Talnedor
{
    public interface IActionDisplayMessage : IBaseAction
    {
        string Text { get; set; }
        string Title { get; set; }
        ActionDisplayMessageType MessageType { get; set; }
    }
}
