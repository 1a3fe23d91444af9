/*
 * Describes an opened connection by topic and session id.
 */
namespace FENRATRA.Talnedor.Network.WebSocket.Models
{
    public class OpenInfo
    {
        public string Topic { get; set; }
        public string SessionId { get; set; }
    }
}
