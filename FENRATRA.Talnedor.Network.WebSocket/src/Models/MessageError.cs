/*
 * Reports a failure with its topic, session id, message text and exception.
 */
using System;

namespace FENRATRA.Talnedor.Network.WebSocket.Models
{
    public class MessageError
    {
        public string Topic { get; set; }
        public string SessionId { get; set; }
        public string Message { get; set; }
        public Exception Exception { get; set; }
    }
}
