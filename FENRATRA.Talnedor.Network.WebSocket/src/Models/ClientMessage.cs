/*
 * Carries one message received by a Client, with its text, raw bytes and frame-kind flags, stamped
 * with the UTC time the object was built.
 */
using System;

namespace FENRATRA.Talnedor.Network.WebSocket.Models
{
    public class ClientMessage
    {
        public DateTimeOffset ReceivedTimeUTC { get; set; }
        public byte[] RawData { get; set; }
        public string MessageString { get; set; }
        public bool IsPing { get; set; }
        public bool IsText { get; set; }
        public bool IsBinary { get; set; }

        public ClientMessage()
        {
            ReceivedTimeUTC = DateTimeOffset.UtcNow;
        }
    }
}
