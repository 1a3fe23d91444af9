/*
 * Keeps the running Server instances and maps EndPoints onto them, so several topics on the same
 * address, port and security share one server. AddServer reuses a matching server and adds the
 * topic to it, or creates, configures and starts a new one. RemoveServer drops one topic, or stops
 * the server when that topic was its last. Every topic is registered with this manager's private
 * passthroughs, so all sessions on all servers surface through the four public events.
 */
using FENRATRA.Talnedor.Network.WebSocket.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace FENRATRA.Talnedor.Network.WebSocket
{
    public class ServerManager
    {
        private List<Server> _servers;
        public event Server.MessageReceivedEventHandler OnMessageReceivedEvent;
        public event Server.ErrorEventHandler OnErrorEvent;
        public event Server.OpenEventHandler OnSocketOpenEvent;
        public event Server.CloseEventHandler OnSocketCloseEvent;

        public ServerManager()
        {
            _servers = new List<Server>();
        }

        public bool AddServer(EndPoint endPoint)
        {
            try
            {
                var server = GetServer(endPoint);
                if (server != null)
                {
                    // Topics are stored lower-cased, so the check lower-cases too; an existing
                    // topic keeps its callbacks.
                    if (!server.CurrentTopics.Contains(endPoint.Topic.ToLower()))
                    {
                        server.AddTopic(endPoint.Topic, OnMessageReceived, OnError, OnOpen, OnClose);
                    }
                    // Start is called again even when the server is already running.
                    server.Start();
                }
                else
                {
                    // A new server is kept only after its topic is added and it has started; if
                    // either step throws, the server is discarded.
                    server = new Server(endPoint.Host, endPoint.Port, endPoint.IsSecure, endPoint.CertThumbprint);
                    server.AddTopic(endPoint.Topic, OnMessageReceived, OnError, OnOpen, OnClose);
                    server.Start();
                    _servers.Add(server);
                }
                return true;
            }
            catch (Exception ex)
            {
                // TryParse leaves addr null when Host is a name such as "localhost", so the
                // reported address can be null.
                IPAddress.TryParse(endPoint.Host, out IPAddress addr);
                OnErrorEvent?.Invoke(new ServerInfo
                {
                    Address = addr,
                    Port = endPoint.Port,
                    IsSecure = endPoint.IsSecure
                },
                new MessageError
                {
                    Exception = ex,
                    Message = $"Could not create WebSocket: [{ex.Message}]",
                    SessionId = "",
                    Topic = endPoint.Topic
                });
            }
            return false;
        }

        public void RemoveServer(EndPoint endPoint)
        {
            var server = GetServer(endPoint);
            if (server == null)
            {
                return;
            }
            if (!server.CurrentTopics.Contains(endPoint.Topic.ToLower()))
            {
                return;
            }
            // While other topics remain, only this topic's path is removed and the server keeps
            // running.
            if (server.CurrentTopics.Count > 1)
            {
                server.RemoveTopic(endPoint.Topic);
                return;
            }
            // For the last topic, the whole server is stopped and forgotten.
            server.Stop();
            _servers.Remove(server);
        }

        public List<EndPoint> GetEndpoints() 
        {
            var endpoints = new List<EndPoint>();
            foreach(var i in _servers)
            {
                foreach(var topic in i.CurrentTopics)
                {
                    endpoints.Add(new EndPoint(i.Info.Address.ToString(), i.Info.Port, topic, i.Info.IsSecure, ""));
                }
            }
            return endpoints;
        }

        public bool BroadcastMessage(EndPoint endPoint, string data, string topic, Action completed = null)
        {
            var server = GetServer(endPoint);
            if (server == null)
            {
                return false;
            }
            // endPoint only selects the server; the topic argument, not endPoint.Topic, picks the
            // paths, and an empty topic means all of them.
            return server.BroadcastMessage(data, topic, completed);
        }

        public bool SendMessageTo(EndPoint endPoint, string data, string clientId, string topic = "", Action<bool> completed = null)
        {
            var server = GetServer(endPoint);
            if (server == null)
            {
                completed?.Invoke(false);
                return false;
            }
            // endPoint.Topic is not used here; the topic argument narrows the session search.
            return server.SendMessageTo(data, clientId, topic, completed);
        }

        private Server GetServer(EndPoint endpoint)
        {
            return _servers.FirstOrDefault(s => endpoint.Equals(s.Info.Address.ToString(), s.Info.Port, "", s.Info.IsSecure));
        }

        private Server GetServerWithTopic(EndPoint endPoint)
        {
            var server = GetServer(endPoint);
            if (!server.CurrentTopics.Contains(endPoint.Topic.ToLower()))
            {
                return null;
            }
            return server;
        }

        #region event passthroughs

        private void OnClose(ServerInfo server, CloseInfo info)
        {
            OnSocketCloseEvent?.Invoke(server, info);
        }

        private void OnOpen(ServerInfo server, OpenInfo info)
        {
            OnSocketOpenEvent?.Invoke(server, info);
        }

        private void OnError(ServerInfo server, MessageError error)
        {
            OnErrorEvent?.Invoke(server, error);
        }

        private void OnMessageReceived(ServerInfo server, IncomingMessage message)
        {
            OnMessageReceivedEvent?.Invoke(server, message);
        }

        #endregion
    }
}
