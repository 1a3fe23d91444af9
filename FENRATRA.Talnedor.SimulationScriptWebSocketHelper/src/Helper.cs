using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace FENRATRA.Talnedor.SimulationScriptWebSocketHelper
{
    /// <summary>
    /// This class will aggregated WebSocket calls from the Simulation engine into one
    /// class. The key to this is the use of a Thread Messaging queue to notify the
    /// simulation of event.
    /// </summary>
    public class Helper
    {
        /// <summary>
        /// This message is sent to the _threadId every time an event occurs in the
        /// WebSocketService.
        /// </summary>
        const UInt32 WM_WEBSOCKETOPERATION_EVENT = 0x0400 + 5;

        /// <summary>
        /// This is the Session ID of the Simulation object that is using the helper
        /// </summary>
        Int32 _sessionId;

        /// <summary>
        /// This is the Thread ID of the Simulation object that is using the helper
        /// </summary>
        UInt32 _threadId;

        /// <summary>
        /// List of all events that have occurred and pending resolution
        /// </summary>
        List<WebSocketEventDetail> _events;
        /// <summary>
        /// Static, so every Helper instance shares this lock even though each has its own list.
        /// </summary>
        static Object _eventsLock = new Object();

        /// <summary>
        /// List of the results for Send Methods
        /// </summary>
        Dictionary<UInt32, Boolean> _results;
        static Object _resultsLock = new Object();

        /// <summary>
        /// The last generated Event ID.
        /// </summary>
        UInt32 _eventId;

        /// <summary>
        /// Posts to a thread's message queue without waiting, so handlers on network threads never
        /// block on the simulation thread.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool PostThreadMessage(uint threadId, uint msg, UIntPtr wParam, IntPtr lParam);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern uint GetCurrentThreadId();

    
        public Helper()
        {
            // Setup the event collection
            _events = new List<WebSocketEventDetail>();
            _results = new Dictionary<UInt32, Boolean>();

            // Setup the listeners for Server Events
            Talnedor.Network.WebSocket.WebSocketService.Servers.OnErrorEvent += WebSocketServers_OnErrorEvent;
            Talnedor.Network.WebSocket.WebSocketService.Servers.OnMessageReceivedEvent += WebSocketServers_OnMessageReceivedEvent;

            // Setup the listeners for Client Events
            Talnedor.Network.WebSocket.WebSocketService.Clients.OnError += WebSocketClients_OnError;
            Talnedor.Network.WebSocket.WebSocketService.Clients.OnMessage += WebSocketClients_OnMessage;
        }

        private void WebSocketServers_OnMessageReceivedEvent(Network.WebSocket.Models.ServerInfo server, Network.WebSocket.Models.IncomingMessage message)
        {
            // The counter is shared by events and send results, so an id names either an event
            // detail or a send result, never both. The increment is not locked, so handlers
            // running on different threads could hand out the same id.
            UInt32 eventId = ++this._eventId;

            lock (_eventsLock)
            {
                _events.Add(new WebSocketEventDetail()
                {
                    IsServer = true,
                    ClientId = message.ClientId,
                    EventId = eventId,
                    SessionId = this._sessionId,
                    Type = 0,
                    Address = server.Address.ToString(),
                    Port = server.Port,
                    Topic = message.Topic,
                    IsSecure = server.IsSecure,
                    Message = message.MessageString
                });
            }
            // Posted only after the detail is in the list, so a script reacting to the message can
            // already find it.
            SendNotification(eventId);

        }

        private void WebSocketServers_OnErrorEvent(Network.WebSocket.Models.ServerInfo server, Network.WebSocket.Models.MessageError error)
        {
            HandleErrorEvent(error, server.Address.ToString(), server.Port, server.IsSecure, true);
        }

        /// <summary>
        /// Stores a send outcome under its id and notifies the simulation. A repeated id overwrites
        /// the earlier result.
        /// </summary>
        private void AddResultEvent(UInt32 eventId, Boolean result)
        {
            lock (_resultsLock)
            {
                _results[eventId] = result;
            }
            SendNotification(eventId);
        }



        private void WebSocketClients_OnMessage(Uri socketUri, Network.WebSocket.Models.ClientMessage message)
        {
            UInt32 eventId = ++this._eventId;

            lock (_eventsLock)
            {
                _events.Add(new WebSocketEventDetail()
                {
                    IsServer = false,
                    ClientId = "",
                    EventId = eventId,
                    SessionId = this._sessionId,
                    Type = 0,
                    Address = socketUri.Host,
                    Port = socketUri.Port,
                    Topic = socketUri.AbsolutePath.Trim('/'),
                    IsSecure = socketUri.Scheme.ToLower() == "wss",
                    Message = message.MessageString
                });
            }
            SendNotification(eventId);
        }

        private void WebSocketClients_OnError(Uri socketUri, Network.WebSocket.Models.MessageError error)
        {
            HandleErrorEvent(error, socketUri.Host, socketUri.Port, socketUri.Scheme.ToLower() == "wss", false);
        }


        /// <summary>
        /// Queues an error from either side as event type 1, using the error's own session id as
        /// the client id.
        /// </summary>
        private void HandleErrorEvent(Network.WebSocket.Models.MessageError error, String address, Int32 port, Boolean isSecure, Boolean isServer)
        {
            UInt32 eventId = ++this._eventId;

            lock (_eventsLock)
            {
                _events.Add(new WebSocketEventDetail()
                {
                    IsServer = isServer,
                    ClientId = error.SessionId,
                    EventId = eventId,
                    SessionId = this._sessionId,
                    Type = 1,
                    Address = address,
                    Port = port,
                    Topic = error.Topic,
                    IsSecure = isSecure,
                    Message = error.Message
                });
            }
            SendNotification(eventId);
        }

        /// <summary>
        /// wParam carries the simulation session id and lParam the event id, so the receiver can
        /// call GetEventDetail or GetSendEventResult with them. The return value is ignored, so a
        /// failed post loses the notification while the event stays queued.
        /// </summary>
        private void SendNotification(UInt32 eventId, UInt32 threadMessage = WM_WEBSOCKETOPERATION_EVENT)
        {
            // Posts to the thread recorded by SetSessionId. Until that is called, the thread id is
            // zero and the session id is zero.
            // user32 is Windows-only; elsewhere the event stays queued without a notification.
            if (Environment.OSVersion.Platform == PlatformID.Win32NT) PostThreadMessage(this._threadId, threadMessage, new UIntPtr((UInt32)_sessionId), new IntPtr(eventId));
        }

        #region Public Methods

        /// <summary>
        /// This will initialize the Thread and Session data.
        /// </summary>
        /// <param name="sessionId">Id of the simulation session.</param>        
        public void SetSessionId(Int32 sessionId)
        {
            this._sessionId = sessionId;
            // Must be called on the simulation thread that will read the notifications, because
            // the id of the calling thread is stored.
            if (Environment.OSVersion.Platform == PlatformID.Win32NT) this._threadId = GetCurrentThreadId();
        }

        /// <summary>
        /// This method will add a WebSocket server or client
        /// </summary>
        public Boolean AddWebSocket(String address, Int32 port, String topic, Boolean isSecure, Boolean isServer, String certThumbprint)
        {
            if (isServer)
            {
                return Talnedor.Network.WebSocket.WebSocketService.Servers.AddServer(new Network.WebSocket.EndPoint(address, port, topic, isSecure, certThumbprint));
            }
            else
            {
                // Clients get 2000 as an extra argument and no certificate thumbprint. Only
                // servers use the thumbprint.
                return Talnedor.Network.WebSocket.WebSocketService.Clients.AddClient(new Network.WebSocket.EndPoint(address, port, topic, isSecure), 2000);
            }
        }

        public void RemoveWebSocket(String address, Int32 port, String topic, Boolean isSecure, Boolean isServer)
        {
            if (isServer)
            {
                Talnedor.Network.WebSocket.WebSocketService.Servers.RemoveServer(new Network.WebSocket.EndPoint(address, port, topic, isSecure));
            }
            else
            {
                // Clients are removed with an empty reason string. ResetWebSockets passes a reason
                // text instead.
                Talnedor.Network.WebSocket.WebSocketService.Clients.RemoveClient(new Network.WebSocket.EndPoint(address, port, topic, isSecure), "");
            }
        }

        /// <summary>
        /// This message will retrieve and optionally remove the event details from the collection. 
        /// You can then use the details to respond as you see fit. Not that the remove is required 
        /// as if the detail is not removed when done.
        /// </summary>
        public WebSocketEventDetail GetEventDetail(Int32 sessionId, Int32 eventId, Boolean remove)
        {
            lock (_eventsLock)
            {
                // Matches both the session id and the event id. Events are never removed unless
                // remove is true or ResetWebSockets runs, so unremoved details keep accumulating.
                WebSocketEventDetail eventDetail = _events.FirstOrDefault(e => e.SessionId==sessionId && e.EventId == eventId);
                if (eventDetail!=null && remove)
                {
                    _events.Remove(eventDetail);
                }
                // Returns null when no event matches.
                return eventDetail;
            }
        }

        /// <summary>
        /// This will check if the event Id has a result result. If the Id does not exists, this will return false.
        /// </summary>
        public Boolean GetSendEventResult(UInt32 eventId)
        {
            lock (_resultsLock)
            {
                if (this._results.ContainsKey(eventId))
                {
                    // Results stay stored after being read, so asking again gives the same answer.
                    return this._results[eventId];
                }
                else
                {
                    // False also covers a send still in progress, so "pending" and "failed" cannot
                    // be told apart.
                    return false;
                }
            }
        }

        /// <summary>
        /// Get List of all web sockets
        /// </summary>
        public List<WebSocketDescriptor> GetWebSockets()
        {
            List<WebSocketDescriptor> webSockets = new List<WebSocketDescriptor>();

            // Servers come first in the list, followed by clients.
            webSockets.AddRange(this.GetServerWebSockets());
            webSockets.AddRange(this.GetClientWebSockets());

            return webSockets;
        }

        /// <summary>
        /// This returns a list off all Web Server sockets
        /// </summary>
        public List<WebSocketDescriptor> GetServerWebSockets()
        {
            List<Network.WebSocket.EndPoint> endPoints = Talnedor.Network.WebSocket.WebSocketService.Servers.GetEndpoints();

            List<WebSocketDescriptor> webSockets = new List<WebSocketDescriptor>();
            endPoints.ForEach(s =>
            {
                webSockets.Add(new WebSocketDescriptor()
                {
                    IsServer = true,
                    Address = s.Host,
                    Port = s.Port,
                    Topic = s.Topic,
                    IsSecure = s.IsSecure
                });
            });

            return webSockets;
        }

        /// <summary>
        /// This returns a list off all Web Client sockets
        /// </summary>
        public List<WebSocketDescriptor> GetClientWebSockets()
        {
            List<Network.WebSocket.EndPoint> endPoints = Talnedor.Network.WebSocket.WebSocketService.Clients.GetEndpoints();

            List<WebSocketDescriptor> webSockets = new List<WebSocketDescriptor>();
            endPoints.ForEach(s =>
            {
                webSockets.Add(new WebSocketDescriptor()
                {
                    IsServer = false,
                    Address = s.Host,
                    Port = s.Port,
                    Topic = s.Topic,
                    IsSecure = s.IsSecure
                });
            });

            return webSockets;
        }

        /// <summary>
        /// This method will send a message through a Client
        /// </summary>
        public UInt32 SendMessage(String address, Int32 port, String topic, Boolean isSecure, String message)
        {
            // The id is taken before the send starts so it can be returned at once. The result
            // arrives later through the callback and a thread message.
            UInt32 eventId = ++this._eventId;

            if (String.IsNullOrEmpty(address))
            {
                // An empty or null address means the local loopback address. SendMessageTo and
                // SendBroadcast do not apply this default.
                address = "127.0.0.1";
            }
            Talnedor.Network.WebSocket.WebSocketService.Clients.SendMessage(new Network.WebSocket.EndPoint(address, port, topic, isSecure),
                message, (result) =>
                {
                    this.AddResultEvent(eventId, result);
                });

            return eventId;
        }

        /// <summary>
        /// This method will send a message to single client of a Server
        /// </summary>
        public UInt32 SendMessageTo(String address, Int32 port, String topic, Boolean isSecure, String clientId, String message)
        {
            UInt32 eventId = ++this._eventId;
            // The topic is passed both in the endpoint and as its own argument.
            Talnedor.Network.WebSocket.WebSocketService.Servers.SendMessageTo(new Network.WebSocket.EndPoint(address, port, topic, isSecure), 
                message, clientId, topic, (result) =>
            {
                this.AddResultEvent(eventId, result);
            });

            return eventId;
        }

        /// <summary>
        /// This method will send a message to all clients of a Server
        /// </summary>
        public UInt32 SendBroadcast(String address, Int32 port, String topic, Boolean isSecure, String message)
        {
            UInt32 eventId = ++this._eventId;

            // The broadcast completes synchronously, so its result is stored and its notification
            // is posted before the id is returned to the caller.
            Boolean result = Talnedor.Network.WebSocket.WebSocketService.Servers.BroadcastMessage(new Network.WebSocket.EndPoint(address, port, topic, isSecure),
                message, topic);
            this.AddResultEvent(eventId, result);


            return eventId;
        }

        /// <summary>
        /// This will reset and stop all connects. This should be done when the simulation is reset in case donot use 
        /// different details for the web sockets.
        /// </summary>
        public void ResetWebSockets()
        {
            // Clients are removed first, then servers.
            Talnedor.Network.WebSocket.WebSocketService.Clients.GetEndpoints().ForEach(c =>
            {
                Talnedor.Network.WebSocket.WebSocketService.Clients.RemoveClient(c, "ResetWebSockets Called");
            });

            Talnedor.Network.WebSocket.WebSocketService.Servers.GetEndpoints().ForEach(s =>
            {
                Talnedor.Network.WebSocket.WebSocketService.Servers.RemoveServer(s);
            });

            // The stored events and results are cleared only after every socket has been removed.
            lock (_eventsLock)
            {
                _events.Clear();
            }

            lock (_resultsLock)
            {
                this._results.Clear();
            }
        }
        #endregion
    }

}
