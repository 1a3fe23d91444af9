// The members of the simulation context's managers that hand on to the native engine.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using FENRATRA.Talnedor.Interfaces;
using NativeEngine;

namespace FENRATRA.Talnedor.Interop
{
    internal unsafe partial class MPLCDeviceManager : IPLCPingReceiver
    {
        private PLCDeviceManagerFront Front => NativeHeap.Of<PLCDeviceManagerFront>(m_Proxy);

        private void __dtor_MPLCDeviceManager()
        {
            NativeMethods.delete(m_Callback, 16uL);
            m_Callback = null;
        }

        /// <summary>The PLC device types the engine holds; none unless set.</summary>
        public virtual IList<string> GetDeviceTypes() => Front.Get("DeviceTypes", new List<string>());

        public virtual void CreatePLC(string GUID) => Front.Devices[GUID] = new Dictionary<int, string>();

        public virtual void UpdatePLC(string GUID, UpdateType type, string data)
        {
            if (Front.Devices.TryGetValue(GUID, out Dictionary<int, string> plc)) plc[(int)type] = data;
        }

        public virtual void DeletePLC(string GUID) => Front.Devices.Remove(GUID);

        /// <summary>The answer comes back through PingComplete and OnPingMessageTestComplete.</summary>
        public virtual void PingPLCWithMessage(string GUID) => Front.Ping(GUID, m_Callback);

        public virtual void SetIODeviceData(ObservableCollection<IBaseObject> data) => Front.Set("IODeviceData", data);
        public virtual void UpdateIODeviceData(ObservableCollection<IBaseObject> data) => Front.Set("IODeviceData", data);
    }

    internal unsafe partial class MRuntimeSetupControl
    {
        private RuntimeSetupFront Front => NativeHeap.Of<RuntimeSetupFront>(m_Proxy);

        public MRuntimeSetupControl(IRuntimeSetupControlFront* p)
        {
            m_Proxy = p;
            m_RuntimeSetupControlCallback = NativeHeap.New<RuntimeSetupControlCallback>((Action<object>)(data => invoke((IList<SpeedTuningData>)data)));
            Front.Callback = m_RuntimeSetupControlCallback;
        }

        private void __dtor_MRuntimeSetupControl()
        {
            if (Front != null) Front.Callback = null;
            NativeHeap.Free(m_RuntimeSetupControlCallback);
            m_RuntimeSetupControlCallback = null;
        }

        public virtual void SaveProject(IList<SpeedTuningData> data) { Front.Data = data; Front.Set("Saved", data); }
        public virtual void StartSpeedTuning() => Front.Start();
        public virtual void StopSpeedTuning() => Front.Tuning = false;
        public virtual void UpdateSpeedTuningData(IList<SpeedTuningData> data) => Front.Data = data;
        public virtual void SetDataDisplay(bool state) => Front.DataDisplay = state;
    }

    public interface IMTagSubscriptionManagerAsyncReceiver
    {
        void invokeBrowseDataSourcesEvent(IList<IMDataSource> dataSources, TagBrowseEventType e);
        void invokeBrowseNodesEvent(IList<IMDataSourceNode> nodes, TagBrowseEventType e);
    }

    public unsafe partial class MTagSubscriptionManager
    {
        private TagSubscriptionFront Front => NativeHeap.Of<TagSubscriptionFront>(m_Proxy);

        internal MTagSubscriptionManager(ITagSubscriptionManagerFront* p) : this()
        {
            m_Proxy = p;
            m_tagValueCallback = NativeHeap.New<TagValueCallback>((Action<int, int, object, ushort, long>)OnTagValue);
            m_browseDataSourceCallback = NativeHeap.New<TagBrowseDataSourceCallback>(this);
            m_browseNodeCallback = NativeHeap.New<TagBrowseNodeCallback>(this);
            Front.ValueCallback = m_tagValueCallback;
        }

        private void OnTagValue(int tagHandle, int subscriptionHandle, object value, ushort quality, long time)
            => TagValueUpdateCallback?.UpdateTagValue(tagHandle, subscriptionHandle, value, quality, time);

        /// <summary>Drops the native tags and frees the native callbacks.</summary>
        private void Clear()
        {
            if (Front != null) { Front.ValueCallback = null; Front.Clear(); }
            NativeHeap.Free(m_tagValueCallback);
            NativeHeap.Free(m_browseDataSourceCallback);
            NativeHeap.Free(m_browseNodeCallback);
            m_tagValueCallback = null; m_browseDataSourceCallback = null; m_browseNodeCallback = null;
        }

        public virtual ITagValueUpdateCallback TagValueUpdateCallback { get; set; }

        public virtual TagSubscriber Subscribe(string tagName, ushort updateRate)
        {
            int[] handles = Front.Subscribe(tagName, updateRate);
            return new TagSubscriber { clientHandle = handles[0], subscriptionHandle = handles[1], tagName = tagName, updateRate = updateRate };
        }

        public virtual List<TagSubscriber> Subscribe(List<string> tagNames, List<ushort> updateRates) => tagNames.Select((t, i) => Subscribe(t, updateRates[i])).ToList();
        public virtual void Unsubscribe(int tagHandle, int subscriptionHandle) => Front.Unsubscribe(tagHandle, subscriptionHandle);
        public virtual void Unsubscribe(List<TagSubscriber> tagSubscriptions) => tagSubscriptions.ForEach(s => Unsubscribe(s.clientHandle, s.subscriptionHandle));
        public virtual bool SetTagValue(int tagHandle, int subscriptionHandle, object value) => Front.SetValue(tagHandle, value);
        public virtual bool SetTagValue(string tagName, object value) => Front.SetValue(tagName, value);
        public virtual void GoingOnline(bool online) => Front.Online = online;
        public virtual void disconnectBrowser() => Front.Set("Browsing", false);

        /// <summary>Finds this computer only.</summary>
        public virtual void browseComputersOnNetwork() => raise_OnBrowseComputersOnNetworkEvent(new List<string> { Environment.MachineName }, TagBrowseEventType.Complete);

        /// <summary>Finds no OPC servers: the browse completes empty.</summary>
        public virtual void browseDataSources(TagDataSourceBrowseType dataSourceTypeMask, String host) => invokeBrowseDataSourcesEvent(new List<IMDataSource>(), TagBrowseEventType.Complete);
        public virtual void browseNodes(TagDataSourceBrowseType dataSourceTypeMask, TagNodeBrowseType browseType, IDataSource dataSource, String path) => invokeBrowseNodesEvent(new List<IMDataSourceNode>(), TagBrowseEventType.Complete);
    }

    internal unsafe partial class MDataTypeManager
    {
        private DataTypeManagerFront Front => NativeHeap.Of<DataTypeManagerFront>(m_Proxy);

        public virtual void AddType(Guid id, string name, IList<IUserDefinedTypeField> fields)
        {
            DataTypeManagerFront.UserType type = new DataTypeManagerFront.UserType { Name = name };
            foreach (IUserDefinedTypeField f in fields ?? new List<IUserDefinedTypeField>())
                type.Fields.Add(new object[] { f.ID ?? Guid.Empty, f.Name, (int)f.FieldDataType, (int)f.FieldSize });
            Front.Types[id] = type;
        }

        public virtual void RemoveType(Guid id) => Front.Types.Remove(id);

        public virtual void ModifyType(Guid id, string name, ModificationType modificationType, Guid fieldId, int idx, FieldType type, string fileName, int size)
            => Front.Modify(id, name, (int)modificationType, fieldId, idx, (int)type, fileName, size);

        public virtual void SwapIndices(Guid id, int oldIdx, int newIdx) => Front.Swap(id, oldIdx, newIdx);
    }

    public unsafe partial class MMessenger
    {
        private Dictionary<string, object[]> Front => NativeHeap.Of<Dictionary<string, object[]>>(m_Proxy);
        public virtual void Remove(string id) => Front.Remove(id);
        public virtual void Update(string id, string name, int messageID, string dataTypeId, string handlerFunction, bool input) => Front[id] = new object[] { name, messageID, dataTypeId, handlerFunction, input };
    }

    internal unsafe partial class MSimulationDatabaseDeviceManager
    {
        private NativeObject Front => NativeHeap.Of<NativeObject>(m_Proxy);
        public virtual void SetSimulationDatabaseDevices(List<IDatabase> databaseDevices) => Front.Set("Devices", new List<IDatabase>(databaseDevices));
        public virtual void ClearDatabaseDevices() => Front.Set("Devices", new List<IDatabase>());
    }

    public unsafe partial class MServerLiveValueService
    {
        private ServerTagService Front => NativeHeap.Of<ServerTagService>(m_ServerLiveValueService);
        public virtual void SubscribeToTag(string tagName, int clientId, int updatRate) => Front.Subscribe(tagName, clientId, updatRate);
        public virtual void UnSubscribeToTag(int clientId, int serverId) => Front.Unsubscribe(clientId, serverId);
        public virtual bool SetTag(string tagName, object newValue) => Front.SetTag(tagName, newValue, false);
        public virtual bool SetTagOverrideValue(string tagName, object newValue) => Front.SetTag(tagName, newValue, true);
    }

    public unsafe partial class MServerMacroManager
    {
        private ServerTagService Front => NativeHeap.Of<ServerTagService>(m_ServerMacroManager);
        public virtual void SubscribeToTag(string tagName, int clientId, int updatRate) => Front.Subscribe(tagName, clientId, updatRate);
        public virtual void UnSubscribeToTag(int clientId, int serverId) => Front.Unsubscribe(clientId, serverId);
    }
}
