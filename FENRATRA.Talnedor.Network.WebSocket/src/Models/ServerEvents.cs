/*
 * Holds the four callbacks registered for one server topic; any of them may be null, since
 * AddTopic defaults each to null.
 */
namespace FENRATRA.Talnedor.Network.WebSocket.Models
{
    public class ServerEvents
    {
        public Server.MessageReceivedEventHandler MessageReceived { get; set; }
        public Server.ErrorEventHandler Error { get; set; }
        public Server.OpenEventHandler Open { get; set; }
        public Server.CloseEventHandler Close { get; set; }
    }
}
