/*
 * Keeps client-side records of tag subscriptions made against an IMServerLiveValueService and
 * relays server notifications to each subscription's callback. SubscribeToTag assigns a client id,
 * sends the request and stores the record. OnSubscriptionComplete later attaches the server id,
 * which UnSubscribeToTag needs, and OnUnSubscriptionComplete drops the record. OnTagValueUpdate
 * forwards only non-null values whose value or quality differs from the last forwarded pair.
 * Subscribing and unsubscribing are refused while offline, as set by GoingOnline and GoingOffline;
 * record access happens under lock(this), and callbacks run after the lock is released.
 */
using System.Collections.Generic;
using System.ComponentModel;


namespace FENRATRA.Talnedor
{
    public class ServerLiveValueService : IServerLiveValueService, IServerLiveValueCallback, IServerLiveValueUpdate
    {
        /// <summary>
        /// Record for one client id. ServerId stays InvalidServerId until OnSubscriptionComplete,
        /// and ClientUnSubscribed marks a record whose unsubscription was requested but not yet
        /// confirmed, which also suppresses its value updates.
        /// </summary>
        private class Subscription
        {
            public string Name = "";
            public IServerLiveValueUpdate Callback;
            /// <summary>
            /// Holds the last forwarded value; while it is null nothing has been forwarded yet, so
            /// the first non-null value always passes the change check.
            /// </summary>
            public object CurrentValue;
            public ushort CurrentQuality;
            public int ServerId = InvalidServerId;
            public bool ClientUnSubscribed = false;
            public string PropertyName;
            public int CallbackIndexID;
        }

        ILogger m_Logger = new NullLogger();

        private const int InvalidServerId = -1;
        private IMServerLiveValueService m_mServerLiveValueService;
        private bool m_Online = false;
        /// <summary>
        /// Last client id handed out. It is incremented before use, so valid ids start at 1 and
        /// differ from the 0 that the subscribe methods return on failure.
        /// </summary>
        private int m_TagId = 0;
        private Dictionary<int, Subscription> m_TagSubscriptions = new Dictionary<int, Subscription>();

        public ServerLiveValueService() {}

        /// <summary>
        /// Without Init, subscriptions are still recorded and ids returned, but no request reaches
        /// the server, and SetTag and SetTagOverrideValue return false.
        /// </summary>
        public void Init(IMServerLiveValueService serverLiveValueService)
        {
            m_mServerLiveValueService = serverLiveValueService;
        }

        public void SetLogger(ILogger logger)
        {
            m_Logger = logger;
        }

        /// <summary>
        /// Returns 0 for a null callback or while offline. The stored propertyName and objectIndex
        /// are passed back on every update, whatever values the server reports.
        /// </summary>
        public int SubscribeToTag(string tagName, string propertyName, IServerLiveValueUpdate callback, int objectIndex)
        {
            if (callback == null)
            {
                m_Logger.Warn("ServerLiveValueService.SubscribeToTag: null callback! Tag Name: " + tagName);
                return 0;
            }

            lock (this)
            {
                if (!m_Online)
                {
                    m_Logger.Warn("ServerLiveValueService: can not SubscribeToTag when not online");
                    return 0;
                }

                m_TagId++;
                if (m_mServerLiveValueService != null)
                    m_mServerLiveValueService.SubscribeToTag(tagName, m_TagId, 500);

                m_TagSubscriptions[m_TagId] = new Subscription { Callback = callback, Name = tagName, PropertyName = propertyName, CallbackIndexID = objectIndex };

                return m_TagId;
            }
        }

        /// <summary>
        /// Same as the four-argument overload, but the record has a null PropertyName and
        /// CallbackIndexID 0, and those are what its updates report.
        /// </summary>
        public int SubscribeToTag(string tagName, IServerLiveValueUpdate callback)
        {
          if (callback == null)
          {
              m_Logger.Warn("ServerLiveValueService.SubscribeToTag: null callback! Tag Name: " + tagName);
              return 0;
          }

          lock (this)
          {
              if (!m_Online)
              {
                  m_Logger.Warn("ServerLiveValueService: can not SubscribeToTag when not online");
                  return 0;
              }

              m_TagId++;
              if (m_mServerLiveValueService != null)
                  m_mServerLiveValueService.SubscribeToTag(tagName, m_TagId, 500);

              m_TagSubscriptions[m_TagId] = new Subscription { Callback = callback, Name = tagName};

              return m_TagId;
          }
        }

        /// <summary>
        /// The server request is sent only once the server id is known; either way the record is
        /// marked ClientUnSubscribed and kept until OnUnSubscriptionComplete. If the id is still
        /// pending, OnSubscriptionComplete repeats this call when it arrives.
        /// </summary>
        public void UnSubscribeToTag(int id)
        {
            lock (this)
            {
                if (!m_Online)
                {
                    m_Logger.Warn("ServerLiveValueService: can not UnSubscribeToTag when not online!");
                    return;
                }

                if (m_TagSubscriptions.ContainsKey(id))
                {
                    int serverId = m_TagSubscriptions[id].ServerId;
                    if (serverId != InvalidServerId)
                    {
                        if (m_mServerLiveValueService != null)
                            m_mServerLiveValueService.UnSubscribeToTag(id, serverId);
                    }
                    else
                    {
                        m_Logger.Warn("ServerLiveValueService.UnSubscribeToTag: Server id is invalid. Client id: " + id + " Tag Name: " + m_TagSubscriptions[id].Name);
                    }

                    m_TagSubscriptions[id].ClientUnSubscribed = true;
                }
                else
                {
                    m_Logger.Warn("ServerLiveValueService: Can not unsubscribe tag. Invalid id: " + id);
                }
            }
        }

        /// <summary>
        /// Unlike subscribing, this is not checked against the online flag.
        /// </summary>
        public bool SetTag(string tagName, object newValue)
        {
            if (m_mServerLiveValueService != null)
                return m_mServerLiveValueService.SetTag(tagName, newValue);
            return false;
        }

        public bool SetTagOverrideValue(string tagName, object newValue)
        {
            if (m_mServerLiveValueService != null)
                return m_mServerLiveValueService.SetTagOverrideValue(tagName, newValue);
            return false;
        }

        public event System.EventHandler Online;
        /// <summary>
        /// The event is raised inside the lock after the flag is set, so handlers can subscribe
        /// straight away.
        /// </summary>
        public void GoingOnline()
        {
            lock (this)
            {
                m_Online = true;
                if (Online != null)
                    Online(this, new ServerLiveValueServiceEventArgs(ServerLiveValueServiceEventType.GoneOnline));
            }
        }

        /// <summary>
        /// The event is raised before the flag is cleared, so handlers can still unsubscribe while
        /// it runs.
        /// </summary>
        public void GoingOffline()
        {
            lock (this)
            {
                if (Online != null)
                    Online(this, new ServerLiveValueServiceEventArgs(ServerLiveValueServiceEventType.GoingOffline));
                m_Online = false;
            }
        }

        /// <summary>
        /// Drops updates for unknown or unsubscribed ids, null values and unchanged pairs. With 5
        /// and quality 0 stored, another 5 with quality 0 is dropped, while 5 with quality 1, or 6
        /// with quality 0, is stored and forwarded. The propertyName and objectIndex arguments are
        /// ignored in favour of the stored ones.
        /// </summary>
        public void OnTagValueUpdate(int id, string propertyName, object value, ushort quality, int objectIndex)
        {
            IServerLiveValueUpdate callback = null;
            string callbackPropertyName = null;
            int callbackIndexID = 0;
            lock (this)
            {
                if (m_TagSubscriptions.ContainsKey(id))
                {
                    if (m_TagSubscriptions[id].ClientUnSubscribed)
                    {
                        return;
                    }

                    if (value == null)
                        return;

                    bool changed = false;
                    if (m_TagSubscriptions[id].CurrentValue == null)
                    {
                        changed = true;
                    }
                    else
                    {
                        // Equals uses the stored value's type, so a boxed int 5 followed by a
                        // boxed long 5 counts as a change.
                        if (!m_TagSubscriptions[id].CurrentValue.Equals(value) ||
                            m_TagSubscriptions[id].CurrentQuality != quality)
                        {
                          changed = true;
                        }
                    }

                    if (!changed)
                        return;

                    m_TagSubscriptions[id].CurrentValue = value;
                    m_TagSubscriptions[id].CurrentQuality = quality;
                    callback = m_TagSubscriptions[id].Callback;
                    callbackPropertyName = m_TagSubscriptions[id].PropertyName;
                    callbackIndexID = m_TagSubscriptions[id].CallbackIndexID;
                }
                else
                {
                    m_Logger.Warn("ServerLiveValueService.OnTagValueUpdate. Invalid id: " + id);
                    return;
                }
            }
            if (callback != null)
            {
                // Uses the property name and index read while the lock was held.
                callback.OnTagValueUpdate(id, callbackPropertyName, value, quality, callbackIndexID);
            }
        }

        /// <summary>
        /// Filters and forwards exactly like the overload above, for server calls that carry no
        /// property name.
        /// </summary>
        public void OnTagValueUpdate(int id, object value, ushort quality, int objectIndex)
        {
            IServerLiveValueUpdate callback = null;
            string callbackPropertyName = null;
            int callbackIndexID = 0;
            lock (this)
            {
                if (m_TagSubscriptions.ContainsKey(id))
                {
                    if (m_TagSubscriptions[id].ClientUnSubscribed)
                    {
                        return;
                    }

                    if (value == null)
                        return;

                    bool changed = false;
                    if (m_TagSubscriptions[id].CurrentValue == null)
                    {
                        changed = true;
                    }
                    else
                    {
                        if (!m_TagSubscriptions[id].CurrentValue.Equals(value) ||
                            m_TagSubscriptions[id].CurrentQuality != quality)
                        {
                            changed = true;
                        }
                    }

                    if (!changed)
                        return;

                    m_TagSubscriptions[id].CurrentValue = value;
                    m_TagSubscriptions[id].CurrentQuality = quality;
                    callback = m_TagSubscriptions[id].Callback;
                    callbackPropertyName = m_TagSubscriptions[id].PropertyName;
                    callbackIndexID = m_TagSubscriptions[id].CallbackIndexID;
                }
                else
                {
                    m_Logger.Warn("ServerLiveValueService.OnTagValueUpdate. Invalid id: " + id);
                    return;
                }
            }
            if (callback != null)
            {
                callback.OnTagValueUpdate(id, callbackPropertyName, value, quality, callbackIndexID);
            }
        }

        /// <summary>
        /// A server id equal to InvalidServerId means the tag was rejected, so the record is
        /// removed and the callback is not told. Otherwise the server id is stored before the
        /// ClientUnSubscribed check so the deferred UnSubscribeToTag can use it.
        /// </summary>
        public void OnSubscriptionComplete(int clientId, int serverId)
        {
            IServerLiveValueUpdate callback = null;
            lock (this)
            {
                if (m_TagSubscriptions.ContainsKey(clientId))
                {
                    if (serverId == InvalidServerId)
                    {
                        m_Logger.Warn("ServerLiveValueService.OnSubscriptionComplete: invalid tag. Id: " + clientId + " Name: " + m_TagSubscriptions[clientId].Name);
                        m_TagSubscriptions.Remove(clientId);
                        return;
                    }

                    m_TagSubscriptions[clientId].ServerId = serverId;
                    callback = m_TagSubscriptions[clientId].Callback;
                    if (m_TagSubscriptions[clientId].ClientUnSubscribed)
                    {
                        m_Logger.Warn("ServerLiveValueService.OnSubscriptionComplete. Client requests unsubscription before subscription is complete. Client id: " + clientId + " Server id: " + serverId + " Tag Name: " + m_TagSubscriptions[clientId].Name);
                        // UnSubscribeToTag runs on a BackgroundWorker thread and gets the lock
                        // only after this method releases it; in this case the callback is not
                        // told of completion.
                        BackgroundWorker worker = new BackgroundWorker();
                        worker.DoWork += (s, e) => { UnSubscribeToTag(clientId); };
                        worker.RunWorkerAsync();
                        return;
                    }
                }
                else
                {
                    m_Logger.Warn("ServerLiveValueService.OnSubscriptionComplete. Invalid client id: " + clientId);
                    return;
                }
            }
            if (callback != null)
            {
                callback.OnSubscriptionComplete(clientId, serverId);
            }
        }


        /// <summary>
        /// Once the record is removed, later updates or completions for this client id are logged
        /// as invalid.
        /// </summary>
        public void OnUnSubscriptionComplete(int clientId, int serverId)
        {
            IServerLiveValueUpdate callback = null;
            lock (this)
            {
                if (m_TagSubscriptions.ContainsKey(clientId))
                {
                    callback = m_TagSubscriptions[clientId].Callback;
                    m_TagSubscriptions.Remove(clientId);
                }
                else
                {
                    m_Logger.Warn("ServerLiveValueService.OnUnSubscriptionComplete. Invalid client id: " + clientId);
                    return;
                }
            }
            if (callback != null)
            {
                callback.OnUnSubscriptionComplete(clientId, serverId);
            }
        }
    }
}
