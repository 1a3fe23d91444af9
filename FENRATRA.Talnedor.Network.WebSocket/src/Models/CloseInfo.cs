/*
 * Describes a closed connection: topic, session id, close code and reason, and whether it closed
 * cleanly.
 */
namespace FENRATRA.Talnedor.Network.WebSocket.Models
{
    public class CloseInfo
    {
        public string Topic { get; set; }
        public string SessionId { get; set; }
        public string CloseReason { get; set; }
        public int CloseCode { get; set; }
        public bool WasClean { get; set; }
    }
}
