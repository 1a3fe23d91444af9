/*
 * Hosts one websocket-sharp server on an address and port, with one service path per topic, and
 * routes each session's events to the callbacks registered for that topic. AddTopic registers a
 * GenericService at "/topic", whose per-session initializer points it at this server's four
 * handlers. AddTopic also stores the topic's callbacks in a dictionary keyed by the lower-cased
 * topic. The handlers look the callbacks up by topic and pass them model objects plus the shared
 * ServerInfo. Topics, paths and lookups are all lower-cased, so "Chat" and "chat" are one topic.
 */
using FENRATRA.Talnedor.Network.WebSocket.Models;
using FENRATRA.Talnedor.Network.WebSocket.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using WebSocketSharp;
using WebSocketSharp.Server;

namespace FENRATRA.Talnedor.Network.WebSocket
{
    public class Server : IDisposable
    {
        private WebSocketServer _webSocketServer;
        private readonly ServerInfo _myInfo;
        /// <summary>
        /// Keyed by lower-cased topic; the key set is what CurrentTopics reports and what the
        /// handlers index into.
        /// </summary>
        private Dictionary<string, ServerEvents> _topicDelegates = new Dictionary<string, ServerEvents>();

        public delegate void CloseEventHandler(ServerInfo server, CloseInfo info);
        public delegate void ErrorEventHandler(ServerInfo server, MessageError error);
        public delegate void MessageReceivedEventHandler(ServerInfo server, IncomingMessage message);
        public delegate void OpenEventHandler(ServerInfo server, OpenInfo info);

        public Server(string listenIp, int port, bool isSecure, string certThumbprint = "")
        {
            _webSocketServer = new WebSocketServer($"ws{(isSecure ? "s" : "")}://{listenIp}:{port}");
            if (isSecure)
            {
                var store = new X509Store(StoreName.My, StoreLocation.LocalMachine);
                store.Open(OpenFlags.ReadOnly);
                // The search runs in the local machine's personal store, and the final true keeps
                // only certificates that pass validation.
                var certs = store.Certificates.Find(X509FindType.FindByThumbprint, certThumbprint, true);
                store.Close();

                // The certificate is assigned only when exactly one match is found; zero or
                // several matches leave it unset.
                if (certs.Count == 1)
                {
                    _webSocketServer.SslConfiguration.ServerCertificate = certs[0];
                }
            }
            // Built once from the address and port the server parsed from its URL, and passed to
            // every callback.
            _myInfo = new ServerInfo
            {
                Address = _webSocketServer.Address,
                Port = _webSocketServer.Port,
                IsSecure = isSecure
            };
        }

        public ServerInfo Info { get => _myInfo; }

        public void Start()
        {
            _webSocketServer.Start();
        }

        public void Stop()
        {
            _webSocketServer.Stop();
        }

        public void AddTopic(string topic, MessageReceivedEventHandler messageReceivedDelegate = null, ErrorEventHandler errorDelegate = null,
            OpenEventHandler openDelegate = null, CloseEventHandler closeDelegate = null)
        {
            if (_topicDelegates.ContainsKey(topic.ToLower()))
            {
                // Adding a topic again in any letter case throws rather than replacing its
                // callbacks.
                throw new Exception($"Topic already exists. [{topic}]");
            }
            // The initializer runs for each new session, giving that session's service the topic
            // and this server's handlers.
            _webSocketServer.WebSocketServices.AddService<GenericService>($"/{topic.ToLower()}", (g) =>
            {
                g.Topic = topic.ToLower();
                g.OnMessageEvent = OnMessageHandler;
                g.OnErrorEvent = OnErrorHandler;
                g.OnOpenEvent = OnOpenHandler;
                g.OnCloseEvent = OnCloseHandler;
            });
            // Registered after the service, so a failure in AddService leaves no callbacks behind.
            _topicDelegates.Add(topic.ToLower(), new ServerEvents
            {
                MessageReceived = messageReceivedDelegate,
                Error = errorDelegate,
                Open = openDelegate,
                Close = closeDelegate
            });
        }

        public void RemoveTopic(string topic)
        {
            if (!_topicDelegates.ContainsKey(topic.ToLower()))
            {
                return;
            }
            _webSocketServer?.WebSocketServices.RemoveService($"/{topic.ToLower()}");
            _topicDelegates.Remove(topic.ToLower());
        }

        /// <summary>
        /// Builds a new list of lower-cased topics on each read, so changing the list does not
        /// change the dictionary.
        /// </summary>
        public List<string> CurrentTopics { get => _topicDelegates.Keys.ToList(); }

        public bool BroadcastMessage(string data, string topic, Action completed = null)
        {
            if (string.IsNullOrEmpty(topic))
            {
                // With no topic, every hosted path broadcasts and each one is given completed, so
                // completed can run once per topic.
                _webSocketServer.WebSocketServices.Hosts.ToList().ForEach(h =>
                {
                    h.Sessions.BroadcastAsync(data, completed);
                });
            }
            else
            {
                // Paths are compared as "/" plus the lower-cased topic; when no path matches, the
                // method returns false without calling completed.
                var host = _webSocketServer.WebSocketServices.Hosts.FirstOrDefault(h => h.Path.Equals($"/{topic.ToLower()}"));
                if (host == null)
                {
                    return false;
                }
                host.Sessions.BroadcastAsync(data, completed);
            }
            // True means the broadcast was started; completion is signalled asynchronously through
            // completed.
            return true;
        }

        public bool SendMessageTo(string data, string clientId, string topic = "", Action<bool> completed = null)
        {
            if (string.IsNullOrEmpty(clientId))
            {
                completed?.Invoke(false);
                return false;
            }
            foreach (var i in _webSocketServer.WebSocketServices.Hosts)
            {
                // The session id is searched in every topic's sessions, and when a topic is given
                // the path must match it too.
                if (i.Sessions.ActiveIDs.Contains(clientId))
                {
                    if (string.IsNullOrEmpty(topic) || i.Path.Equals($"/{topic.ToLower()}"))
                    {
                        // Only the first matching session gets the message.
                        i.Sessions.SendToAsync(data, clientId, completed);
                        return true;
                    }
                }
            }
            // When no session is found under the given topic, false is reported through both the
            // callback and the return value.
            completed?.Invoke(false);
            return false;
        }

        public void Dispose()
        {
            // Stops only a server that is still listening, so Dispose after Stop does nothing.
            if (_webSocketServer != null && _webSocketServer.IsListening)
            {
                _webSocketServer.Stop();
            }
        }

        private void OnMessageHandler(string topic, string id, MessageEventArgs eventArgs)
        {
            // The topic is the lower-cased key set on the session in AddTopic, so it indexes the
            // dictionary directly; the session id becomes ClientId.
            _topicDelegates[topic]?.MessageReceived?.Invoke(_myInfo, new IncomingMessage
            {
                ClientId = id,
                MessageString = eventArgs.Data,
                RawData = eventArgs.RawData,
                Topic = topic
            });
        }

        private void OnErrorHandler(string topic, string id, ErrorEventArgs eventArgs)
        {
            _topicDelegates[topic]?.Error?.Invoke(_myInfo, new MessageError
            {
                Topic = topic,
                SessionId = id,
                Exception = eventArgs.Exception,
                Message = eventArgs.Message
            });
        }

        private void OnOpenHandler(string topic, string id)
        {
            _topicDelegates[topic]?.Open?.Invoke(_myInfo, new OpenInfo
            {
                Topic = topic,
                SessionId = id
            });
        }

        private void OnCloseHandler(string topic, string id, CloseEventArgs eventArgs)
        {
            // The close code, reason and clean flag are copied from websocket-sharp's close event.
            _topicDelegates[topic]?.Close?.Invoke(_myInfo, new CloseInfo()
            {
                Topic = topic,
                SessionId = id,
                CloseReason = eventArgs.Reason,
                CloseCode = eventArgs.Code,
                WasClean = eventArgs.WasClean
            });
        }
    }
}
