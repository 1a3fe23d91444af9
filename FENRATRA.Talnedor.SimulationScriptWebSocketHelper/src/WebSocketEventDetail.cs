/*
 * Holds one queued WebSocket message or error, which the helper stores and later returns when
 * asked by session and event id.
 */
using System;

namespace FENRATRA.Talnedor.SimulationScriptWebSocketHelper
{
    public enum EventType
    {
        OnMessage,
        OnError,
    }

    public class WebSocketEventDetail
    {
        public String ClientId;

        public Boolean IsServer {get; set;}

        public UInt32 EventId { get; set; }

        /// <summary>
        /// Set to 0 for received messages and 1 for errors, the same values EventType's members
        /// take.
        /// </summary>
        public Int32 Type { get; set; }

        public int SessionId { get; set; }

        public String Message {get; set;}

        public String Address {get; set;}

        public String Topic {get; set;}

        public Int32 Port {get; set;}

        public Boolean IsSecure {get; set;}

        public WebSocketEventDetail()
        {
            
        }
    }
}
