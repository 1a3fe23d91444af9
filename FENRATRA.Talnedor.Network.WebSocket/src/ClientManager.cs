using System;
using System.Collections.Generic;
using System.Linq;
using FENRATRA.Talnedor.Network.WebSocket.Models;

namespace FENRATRA.Talnedor.Network.WebSocket
{
    public class ClientManager
    {
        public delegate void CloseEvent(Uri socketUri, CloseInfo info);
        public delegate void ErrorEvent(Uri socketUri, MessageError error);
        public delegate void MessageReceivedEvent(Uri socketUri, ClientMessage message);
        public delegate void OpenEvent(Uri socketUri, OpenInfo info);

        public event MessageReceivedEvent OnMessage;
        public event ErrorEvent OnError;
        public event OpenEvent OnOpen;
        public event CloseEvent OnClose;

        private List<Client> _clients;

        public ClientManager()
        {
            _clients = new List<Client>();
        }

        public bool AddClient(EndPoint endPoint, int reconnectInterval = 2000)
        {
            try
            {
                // An existing match counts as success, and its interval and reconnect setting stay
                // unchanged.
                var client = GetClient(endPoint);
                if (client == null)
                {
                    client = new Client(endPoint.ConnectionString, reconnectInterval);
                    // Handlers are attached before Start so that events raised while connecting
                    // are forwarded.
                    client.OnMessageReceived += Client_OnMessageReceived;
                    client.OnError += Client_OnError;
                    client.OnOpen += Client_OnOpen;
                    client.OnClose += Client_OnClose;
                    // An interval of 0 or less starts the client with auto-reconnect off.
                    client.Start(reconnectInterval > 0);
                    // Added only after Start returns, so a client whose Start throws is not kept.
                    _clients.Add(client);
                }
                return true;
            }
            catch (Exception ex)
            {
                // The failure is reported through the manager's own error event with the
                // endpoint's URL, and the method returns false.
                OnError?.Invoke(new Uri(endPoint.ConnectionString), new MessageError
                {
                    Exception = ex,
                    Message = "Could not create new WebSocket",
                    SessionId = "",
                    Topic = endPoint.Topic
                });
            }
            return false;
        }

        public Client GetClient(EndPoint endPoint)
        {
            // EndPoint.Equals(Uri) treats a client URL with an empty path as matching any topic;
            // the first match in insertion order wins.
            return _clients.FirstOrDefault(c => endPoint.Equals(c.Uri));
        }

        public void RemoveClient(EndPoint endPoint, string reason = "")
        {
            var client = GetClient(endPoint);
            if (client != null)
            {
                // Stop turns reconnection off before closing, so the removed client does not start
                // retrying.
                client.Stop(reason);
                client.OnMessageReceived -= Client_OnMessageReceived;
                client.OnOpen -= Client_OnOpen;
                client.OnClose -= Client_OnClose;
                client.OnError -= Client_OnError;
                _clients.Remove(client);
            }
        }

        public List<EndPoint> GetEndpoints()
        {
            var endpoints = new List<EndPoint>();
            foreach (var c in _clients)
            {
                // Rebuilt from each client's URL, so CertThumbprint comes back empty and the topic
                // is the client's lower-cased path.
                endpoints.Add(new EndPoint(c.Uri));
            }
            return endpoints;
        }

        public bool SendMessage(EndPoint endPoint, string message, Action<bool> completed = null)
        {
            var client = GetClient(endPoint);
            if (client == null)
            {
                // completed still receives false, so it gets an answer on every failure path.
                completed?.Invoke(false);
                return false;
            }
            try
            {
                client.SendMessage(message, completed);
                // True means the send was queued, not delivered; the outcome arrives through
                // completed.
                return true;
            }
            catch (Exception ex)
            {
                completed?.Invoke(false);
                // A send that throws is reported both to the callback and as an error event.
                OnError?.Invoke(client.Uri, new MessageError 
                { 
                    Exception = ex,
                    Message = "Error sending message",
                    SessionId = "",
                    Topic = endPoint.Topic
                });
                return false;
            }
        }

        #region event handlers

        private void Client_OnClose(Uri socketUri, CloseInfo info)
        {
            OnClose?.Invoke(socketUri, info);
        }

        private void Client_OnOpen(Uri socketUri, OpenInfo info)
        {
            OnOpen?.Invoke(socketUri, info);
        }

        private void Client_OnError(Uri socketUri, MessageError error)
        {
            OnError?.Invoke(socketUri, error);
        }

        private void Client_OnMessageReceived(Uri socketUri, ClientMessage message)
        {
            OnMessage?.Invoke(socketUri, message);
        }

        #endregion
    }
}
