/*
 * Tracks script tag subscriptions under client ids it issues itself, forwards subscribe and
 * unsubscribe requests to the interop macro manager, and turns value updates into asynchronous
 * script calls. An entry goes from Subscribe to OnSubscriptionComplete, which stores the server id
 * or drops the entry when the id is -1, then receives updates until UnSubscribe flags it and
 * OnUnSubscriptionComplete removes it. An unsubscribe made before the server id arrives is
 * replayed when OnSubscriptionComplete delivers it. All subscription state is guarded by
 * lock(this), and script calls are made after the lock is left.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using FENRATRA.Talnedor.Interfaces;
using Jint.Native;

namespace FENRATRA.Talnedor.Operator.Server
{
    public class ServerTagService : IServerTagService
    {
        /// <summary>
        /// Marks a subscription with no server id yet, and is the value a completion uses to reject
        /// a tag.
        /// </summary>
        private const int InvalidServerId = -1;

        /// <summary>
        /// ClientUnSubscribed stops further updates once the script unsubscribes; ServerId is
        /// filled in by OnSubscriptionComplete.
        /// </summary>
        private class Subscription : TagSubscription
        {
            public bool ClientUnSubscribed = false;
            public int ServerId = InvalidServerId;

            public Subscription(int id, string tagName, object theObject, JsFunction function) : base(id, tagName, theObject, function) { }
        }

        Sym3OperatorServer _server;

        private Dictionary<int, Subscription> m_TagSubscriptions = new Dictionary<int, Subscription>();

        /// <summary>
        /// Null until Init; while null, subscriptions are recorded locally but no request is sent.
        /// </summary>
        IMServerMacroManager m_mServerMacroManager;
        /// <summary>
        /// Incremented before each accepted subscription, so ids start at 1 and never equal the 0
        /// returned on refusal.
        /// </summary>
        private int m_TagId;

        public ServerTagService(Sym3OperatorServer server)
        {
            _server = server;

        }

        // IServerTagService
        #region ServerTagService
        public int Subscribe(string tagName, object theObject, object function)
        {
            // Only a script function object is accepted; anything else is refused with 0.
            JsFunction jsFunc = function as JsFunction;
            if (jsFunc == null)
            {
                _server.Logger.Warn("ServerMacroManager.SubscribeToTag: function is null! Tag Name: " + tagName);
                return 0;
            }

            lock (this)
            {
                // Refused while offline, and no id is used up.
                if (!_server.Online)
                {
                    _server.Logger.Warn("ServerMacroManager: can not SubscribeToTag when not online");
                    return 0;
                }
                ++m_TagId;

                // The lock is held across this request, so a completion arriving on another thread
                // waits until the entry below is stored.
                if ( m_mServerMacroManager != null )
                    m_mServerMacroManager.SubscribeToTag(tagName, m_TagId, 500);

                m_TagSubscriptions[m_TagId] = new Subscription(m_TagId, tagName, theObject, jsFunc);
                return m_TagId;
            }
        }

        /// <summary>
        /// Sends the request only if the server id is known, but always flags the entry so updates
        /// stop and a later completion replays this call. The entry stays until
        /// OnUnSubscriptionComplete, and nothing happens while offline.
        /// </summary>
        public void UnSubscribe(int id)
        {
            lock (this)
            {
                if (!_server.Online)
                {
                    _server.Logger.Warn("ServerMacroManager: can not UnSubscribeToTag when not online!");
                    return;
                }
                if (m_TagSubscriptions.ContainsKey(id))
                {
                    int serverId = m_TagSubscriptions[id].ServerId;
                    if (serverId != InvalidServerId)
                    {
                        if (m_mServerMacroManager != null)
                            m_mServerMacroManager.UnSubscribeToTag(id, serverId);
                    }
                    else
                    {
                        _server.Logger.Warn($"ServerMacroManager.UnSubscribeToTag: Server id is invalid. Client id: {id} Tag Name: {m_TagSubscriptions[id].TagName}");
                    }
                    m_TagSubscriptions[id].ClientUnSubscribed = true;
                    return;
                }
                _server.Logger.Warn($"ServerMacroManager: Can not unsubscribe tag. Invalid id: {id}");
            }
        }
        #endregion ServerTagService

        /// <summary>
        /// Called by ServerMacroManager.Start before the script runs.
        /// </summary>
        internal void Init(IMServerMacroManager serverMacroManager)
        {
            m_mServerMacroManager = serverMacroManager;
            return;
        }

        /// <summary>
        /// Skips flagged entries and null values, and calls the script only when the value (by
        /// Equals on the stored object) or the quality differs from the last one stored. For
        /// example, stored 5 with quality q, then 5 with q, is skipped, while 6 with q fires; a
        /// boxed int 5 and a boxed double 5.0 are not equal.
        /// </summary>
        internal void OnTagValueUpdate(int id, object value, UInt16 quality)
        {
            JsFunction function = null;
            string tagName = "";
            object theObject = null;
            lock (this)
            {
                if (m_TagSubscriptions.ContainsKey(id))
                {
                    if (m_TagSubscriptions[id].ClientUnSubscribed)
                        return;

                    if (value == null) return;

                    bool valueChanged = false;
                    if (m_TagSubscriptions[id].CurrentValue == null)
                    {
                        valueChanged = true;
                    }
                    else
                    {
                        if (!m_TagSubscriptions[id].CurrentValue.Equals(value) || m_TagSubscriptions[id].CurrentQuality != quality)
                            valueChanged = true;
                    }


                    if (valueChanged)
                    {
                        m_TagSubscriptions[id].CurrentValue = value;
                        m_TagSubscriptions[id].CurrentQuality = quality;
                        function = (JsFunction)m_TagSubscriptions[id].Function;
                        tagName = m_TagSubscriptions[id].TagName;
                        theObject = m_TagSubscriptions[id].TheObject;
                    }
                }
                else _server.Logger.Warn($"ServerMacroManager.OnTagValueUpdate. Invalid id: {id}");
            }

            if (function != null)
            {
                // The script function gets tag name, id, value, quality and the object given at
                // subscribe time, in that order.
                _server.ServerMacroManager.CallFunctionAsync(function, tagName, id, value, quality, theObject);
            }
        }

        /// <summary>
        /// A rejected tag is removed, so its later updates only log warnings. If the script
        /// unsubscribed while waiting, UnSubscribe runs again on a worker thread once this lock is
        /// released and, with ServerId now set, sends the request.
        /// </summary>
        internal void OnSubscriptionComplete(int clientId, int serverId)
        {
            lock (this)
            {
                if (m_TagSubscriptions.ContainsKey(clientId))
                {
                    if (serverId == InvalidServerId)
                    {
                        _server.Logger.Warn($"ServerMacroManager.OnSubscriptionComplete: invalid tag. Id: {clientId} Name: {m_TagSubscriptions[clientId].TagName}");
                        // remove from tag subscriptions
                        m_TagSubscriptions.Remove(clientId);
                        return;
                    }
                    else
                    {
                        m_TagSubscriptions[clientId].ServerId = serverId;
                        if (m_TagSubscriptions[clientId].ClientUnSubscribed)
                        {
                            _server.Logger.Warn($"ServerMacroManager.OnSubscriptionComplete. Client requests unsubscription before subscription is complete. Client id: {clientId} Server id: {serverId} Tag Name: {m_TagSubscriptions[clientId].TagName}");
                            var worker = new BackgroundWorker();
                            worker.DoWork += (s, e) =>
                            {
                                UnSubscribe(clientId);
                            };
                            worker.RunWorkerAsync();
                        }
                    }
                }
                else _server.Logger.Warn($"ServerMacroManager.OnSubscriptionComplete. Invalid client id: {clientId}");
            }
        }

        /// <summary>
        /// Removes the entry whatever server id is reported, ending the subscription's life.
        /// </summary>
        internal void OnUnSubscriptionComplete(int clientId, int serverId)
        {
            lock (this)
            {
                if (m_TagSubscriptions.ContainsKey(clientId))
                {
                    m_TagSubscriptions.Remove(clientId);
                }
                else _server.Logger.Warn($"ServerMacroManager.OnUnSubscriptionComplete. Invalid client id: {clientId}");
            }
        }
    }
}
