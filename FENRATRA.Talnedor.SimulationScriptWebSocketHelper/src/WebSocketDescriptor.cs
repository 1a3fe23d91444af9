/*
 * Plain record for one WebSocket endpoint; the helper fills one per server or client endpoint when
 * listing sockets.
 */
using System;

namespace FENRATRA.Talnedor.SimulationScriptWebSocketHelper
{
    public class WebSocketDescriptor
    {
        public Boolean IsServer {get; set;}
        public Boolean IsSecure {get; set;}
        public String Address;
        public String Topic;
        public Int32 Port;

        public WebSocketDescriptor()
        {
            
        }

    }
}
