/*
 * Carries one message a Server received from a session, with its topic and session id, stamped
 * with the UTC time it was built.
 */
using System;

namespace FENRATRA.Talnedor.Network.WebSocket.Models
{
    public class IncomingMessage
    {
        public DateTimeOffset ReceivedTimeUTC { get; set; }
        public byte[] RawData { get; set; }
        public string MessageString { get; set; }
        public string ClientId { get; set; }
        public string Topic { get; set; }

        public IncomingMessage()
        {
            ReceivedTimeUTC = DateTimeOffset.UtcNow;
        }
    }
}
