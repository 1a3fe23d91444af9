// Stand-in for the native simulation engine (not rebuilt): the simulation context and its managers.
// It keeps what the managed side sets and calls back where the managed side waits; it runs no
// physics and draws nothing.
using System;
using System.Collections.Generic;
using FENRATRA.Talnedor.Interfaces;
using FENRATRA.Talnedor.SceneGraph;
using NativeEngine;

/// <summary>The engine's exported functions.</summary>
public static unsafe class Module1
{
    public static ISimulationContext* CreateSimulationContext(int contextType, string config, int productId, string productExtension, string productPath, int useImperial, bool enable3D)
    {
        return NativeHeap.New<ISimulationContext>(new SimulationContextFront(contextType, config, productId, productExtension, productPath, useImperial != 0, enable3D));
    }

    /// <summary>Destroys a simulation context and everything it made.</summary>
    public static void axd(ISimulationContext* context)
    {
        NativeHeap.Of<SimulationContextFront>(context)?.Destroy();
        NativeHeap.Free(context);
    }
}

namespace NativeEngine
{
    public unsafe class SimulationContextFront : NativeObject
    {
        public readonly int ContextType, ProductId;
        public readonly string Config, ProductExtension, ProductPath;
        public bool UseImperial;
        public readonly IObserverFront* Observer;
        public readonly IRenderer* Renderer;
        public readonly IFrameworkSceneGraph* SceneGraph;
        public readonly IPLCDeviceManagerFront* PLCDeviceManager;
        public readonly IDatabaseDeviceManagerFront* DatabaseManager;
        public readonly IDataTypeManagerFront* DataTypeManager;
        public readonly IMessengerFront* Messenger;
        public readonly ITagSubscriptionManagerFront* TagSubscriptionManager;
        public readonly IRuntimeSetupControlFront* RuntimeSetupControl;
        public IServerLiveValueService* LiveValueService;
        public IServerMacroManager* MacroManager;
        readonly List<IntPtr> owned = new List<IntPtr>();
        readonly List<IntPtr> sceneGraphs = new List<IntPtr>();

        public SimulationContextFront(int contextType, string config, int productId, string productExtension, string productPath, bool useImperial, bool enable3D)
        {
            ContextType = contextType; Config = config; ProductId = productId;
            ProductExtension = productExtension; ProductPath = productPath; UseImperial = useImperial;
            ObserverFront observer = new ObserverFront();
            Observer = Own(NativeHeap.New<IObserverFront>(observer));
            if (enable3D)
            {
                SceneGraph = Own(NativeHeap.New<IFrameworkSceneGraph>(new SceneGraphFront()));
                Renderer = Own(NativeHeap.New<IRenderer>(new RendererFront(observer)));
            }
            PLCDeviceManager = Own(NativeHeap.New<IPLCDeviceManagerFront>(new PLCDeviceManagerFront()));
            DatabaseManager = Own(NativeHeap.New<IDatabaseDeviceManagerFront>(new NativeObject()));
            DataTypeManager = Own(NativeHeap.New<IDataTypeManagerFront>(new DataTypeManagerFront()));
            Messenger = Own(NativeHeap.New<IMessengerFront>(new Dictionary<string, object[]>()));
            TagSubscriptionManager = Own(NativeHeap.New<ITagSubscriptionManagerFront>(new TagSubscriptionFront()));
            RuntimeSetupControl = Own(NativeHeap.New<IRuntimeSetupControlFront>(new RuntimeSetupFront()));
        }

        public T* Own<T>(T* p) where T : unmanaged { owned.Add((IntPtr)p); return p; }

        public ObserverFront ObserverState => NativeHeap.Of<ObserverFront>(Observer);

        public IFrameworkSceneGraph* CreateSceneGraph()
        {
            IFrameworkSceneGraph* p = NativeHeap.New<IFrameworkSceneGraph>(new SceneGraphFront());
            sceneGraphs.Add((IntPtr)p);
            return p;
        }

        public void DestroySceneGraph(IFrameworkSceneGraph* p)
        {
            if (sceneGraphs.Remove((IntPtr)p)) NativeHeap.Free(p);
        }

        /// <summary>Going on or off line tells the server-side services, which wait for it.</summary>
        public void SetOnline(bool online)
        {
            Set("Online", online);
            TagSubscriptionFront tags = NativeHeap.Of<TagSubscriptionFront>(TagSubscriptionManager);
            tags.Online = online;
            // The server's services and clients share the context's tags.
            NativeHeap.Of<ServerTagService>(LiveValueService)?.Share(tags);
            NativeHeap.Of<ServerTagService>(MacroManager)?.Share(tags);
            OperatorServerLink.Serve(this, tags, online);
            NativeHeap.Of<ServerTagService>(LiveValueService)?.Online?.Invoke(online);
            NativeHeap.Of<ServerTagService>(MacroManager)?.Online?.Invoke(online);
        }

        /// <summary>The stand-in engine is its own server: the connection is made at once.</summary>
        public void ConnectToServer(bool primary)
        {
            Set("ConnectedToPrimary", primary);
            if (OperatorServerLink.Connect(this, NativeHeap.Of<TagSubscriptionFront>(TagSubscriptionManager))) return;
            ObserverState.Raise(r => r.Fire_OnConnectionStateChange(true));
        }

        public void Destroy()
        {
            foreach (IntPtr p in sceneGraphs) NativeHeap.Free((void*)p);
            foreach (IntPtr p in owned) NativeHeap.Free((void*)p);
            NativeHeap.Free(LiveValueService);
            NativeHeap.Free(MacroManager);
            sceneGraphs.Clear(); owned.Clear();
        }
    }

    /// <summary>User defined data types: each is a name and an ordered list of fields.</summary>
    public class DataTypeManagerFront : NativeObject
    {
        public class UserType { public string Name; public readonly List<object> Fields = new List<object>(); }
        public readonly Dictionary<Guid, UserType> Types = new Dictionary<Guid, UserType>();

        /// <summary>modification: 0 name, 1 add field, 2 remove field, 3 modify field, 4 move field (to idx).</summary>
        public void Modify(Guid id, string name, int modification, Guid fieldId, int idx, int fieldType, string fieldName, int size)
        {
            if (!Types.TryGetValue(id, out UserType t)) return;
            object[] field = { fieldId, fieldName, fieldType, size };
            int at = t.Fields.FindIndex(f => (Guid)((object[])f)[0] == fieldId);
            switch (modification)
            {
                case 0: t.Name = name; break;
                case 1: t.Fields.Insert(Math.Min(Math.Max(idx, 0), t.Fields.Count), field); break;
                case 2: if (at >= 0) t.Fields.RemoveAt(at); break;
                case 3: if (at >= 0) t.Fields[at] = field; break;
                case 4: if (at >= 0) { object f = t.Fields[at]; t.Fields.RemoveAt(at); t.Fields.Insert(Math.Min(Math.Max(idx, 0), t.Fields.Count), f); } break;
            }
        }

        public void Swap(Guid id, int a, int b)
        {
            if (!Types.TryGetValue(id, out UserType t) || a < 0 || b < 0 || a >= t.Fields.Count || b >= t.Fields.Count) return;
            object f = t.Fields[a]; t.Fields[a] = t.Fields[b]; t.Fields[b] = f;
        }
    }

    /// <summary>PLC devices by GUID, each with its settings by update type. The stand-in has no PLC drivers.</summary>
    public unsafe class PLCDeviceManagerFront : NativeObject
    {
        public readonly Dictionary<string, Dictionary<int, string>> Devices = new Dictionary<string, Dictionary<int, string>>();

        /// <summary>A ping always reports back; with no driver and no device, it reports failure.</summary>
        public void Ping(string guid, IPLCPingResponse* response)
        {
            string message = Devices.ContainsKey(guid) ? "PLC " + guid + " did not answer: no device driver" : "Unknown PLC " + guid;
            NativeHeap.Of<IPLCPingReceiver>(response)?.PingComplete(message, false);
        }
    }

    /// <summary>Speed tuning: the data last saved or updated, reported back when tuning starts.</summary>
    public unsafe class RuntimeSetupFront : NativeObject
    {
        public object Data;
        public bool Tuning, DataDisplay;
        public RuntimeSetupControlCallback* Callback;

        public void Start()
        {
            Tuning = true;
            if (Data != null) NativeHeap.Of<Action<object>>(Callback)?.Invoke(Data);
        }
    }

    /// <summary>
    /// Memory tags shared by the subscribers of one tag subscription manager: a value set is kept and
    /// reported to every subscription of that tag.
    /// </summary>
    public unsafe class TagSubscriptionFront : NativeObject
    {
        public const ushort GoodQuality = 192, BadQuality = 0;
        class Tag { public int Handle; public string Name; public object Value; public ushort Quality = BadQuality; public long Time; public readonly List<int> Subscriptions = new List<int>(); }
        readonly Dictionary<string, Tag> tags = new Dictionary<string, Tag>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<int, Tag> byHandle = new Dictionary<int, Tag>();
        int lastHandle;
        public bool Online;
        /// <summary>Holds an Action&lt;int, int, object, ushort, long&gt;: tag handle, subscription, value, quality, time.</summary>
        public TagValueCallback* ValueCallback;
        /// <summary>Raised on every value set: tag name, value, quality.</summary>
        public event Action<string, object, ushort> Changed;
        /// <summary>When connected to an operator server, subscriptions and writes go there.</summary>
        public OperatorServerLink.Client Remote;

        Tag Find(string name, bool create)
        {
            if (!tags.TryGetValue(name, out Tag t) && create)
            {
                t = new Tag { Handle = ++lastHandle, Name = name };
                tags[name] = t; byHandle[t.Handle] = t;
            }
            return t;
        }

        /// <summary>Returns { tag handle, subscription handle }; a tag that has a value reports it soon after.</summary>
        public int[] Subscribe(string tagName, ushort updateRate)
        {
            Tag t;
            int subscription;
            lock (tags)
            {
                t = Find(tagName, true);
                subscription = ++lastHandle;
                t.Subscriptions.Add(subscription);
            }
            Remote?.Subscribe(tagName);
            if (t.Time != 0) System.Threading.ThreadPool.QueueUserWorkItem(_ => Report(t, subscription));
            return new[] { t.Handle, subscription };
        }

        public void Unsubscribe(int tagHandle, int subscriptionHandle)
        {
            if (byHandle.TryGetValue(tagHandle, out Tag t)) t.Subscriptions.Remove(subscriptionHandle);
        }

        public bool SetValue(int tagHandle, object value)
        {
            Tag t;
            lock (tags) if (!byHandle.TryGetValue(tagHandle, out t)) return false;
            return Remote != null ? Remote.Set(t.Name, value) : Set(t, value, GoodQuality);
        }

        public bool SetValue(string tagName, object value)
        {
            if (string.IsNullOrEmpty(tagName)) return false;
            if (Remote != null) return Remote.Set(tagName, value);
            Tag t;
            lock (tags) t = Find(tagName, true);
            return Set(t, value, GoodQuality);
        }

        /// <summary>A value the operator server sent.</summary>
        public void Receive(string tagName, object value, ushort quality)
        {
            Tag t;
            lock (tags) t = Find(tagName, true);
            Set(t, value, quality);
        }

        public bool TryGetValue(string tagName, out object value, out ushort quality)
        {
            lock (tags)
            {
                Tag t = Find(tagName, false);
                value = t?.Value; quality = t?.Quality ?? BadQuality;
                return t != null && t.Time != 0;
            }
        }

        bool Set(Tag t, object value, ushort quality)
        {
            int[] subscriptions;
            lock (tags)
            {
                t.Value = value; t.Quality = quality; t.Time = DateTime.UtcNow.ToFileTimeUtc();
                subscriptions = t.Subscriptions.ToArray();
            }
            foreach (int s in subscriptions) Report(t, s);
            Changed?.Invoke(t.Name, value, quality);
            return true;
        }

        void Report(Tag t, int subscription) =>
            NativeHeap.Of<Action<int, int, object, ushort, long>>(ValueCallback)?.Invoke(t.Handle, subscription, t.Value, t.Quality, t.Time);

        public void Clear() { tags.Clear(); byHandle.Clear(); }
    }

    /// <summary>
    /// The server's live value service and macro manager: tag subscriptions by client id, confirmed
    /// through the callbacks the managed side gave, and values set on tags reported to them.
    /// </summary>
    public class ServerTagService : NativeObject
    {
        public Action<int, int> SubscriptionComplete, UnsubscriptionComplete;
        public Action<int, object> ValueUpdate;
        public Action<bool> Online;
        readonly Dictionary<int, string> subscriptions = new Dictionary<int, string>();
        public readonly Dictionary<string, object> Values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase), Overrides = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        int lastServerId;
        TagSubscriptionFront shared;

        /// <summary>Takes the context's tags: their changes reach this service's subscriptions, its writes go to them.</summary>
        public void Share(TagSubscriptionFront tags)
        {
            if (shared == tags) return;
            shared = tags;
            tags.Changed += (name, value, quality) =>
            {
                List<KeyValuePair<int, string>> to;
                lock (subscriptions) to = new List<KeyValuePair<int, string>>(subscriptions);
                foreach (KeyValuePair<int, string> s in to)
                    if (string.Equals(s.Value, name, StringComparison.OrdinalIgnoreCase)) ValueUpdate?.Invoke(s.Key, value);
            };
        }

        public void Subscribe(string tagName, int clientId, int updateRate)
        {
            int serverId;
            lock (subscriptions) { subscriptions[clientId] = tagName; serverId = ++lastServerId; }
            // Like the engine, it answers later on its own thread: the caller stores its subscription after asking.
            System.Threading.ThreadPool.QueueUserWorkItem(_ =>
            {
                SubscriptionComplete?.Invoke(clientId, serverId);
                object v;
                if (shared != null ? shared.TryGetValue(tagName, out v, out ushort _) : Values.TryGetValue(tagName, out v)) ValueUpdate?.Invoke(clientId, v);
            });
        }

        public void Unsubscribe(int clientId, int serverId)
        {
            bool removed;
            lock (subscriptions) removed = subscriptions.Remove(clientId);
            if (removed) UnsubscriptionComplete?.Invoke(clientId, serverId);
        }

        public bool SetTag(string tagName, object value, bool isOverride)
        {
            if (string.IsNullOrEmpty(tagName)) return false;
            if (shared != null && !isOverride) return shared.SetValue(tagName, value);
            (isOverride ? Overrides : Values)[tagName] = value;
            foreach (KeyValuePair<int, string> s in new List<KeyValuePair<int, string>>(subscriptions))
                if (string.Equals(s.Value, tagName, StringComparison.OrdinalIgnoreCase)) ValueUpdate?.Invoke(s.Key, value);
            return true;
        }
    }
}
