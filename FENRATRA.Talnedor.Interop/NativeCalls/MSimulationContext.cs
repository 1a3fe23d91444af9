// MSimulationContext's members that hand on to the native engine.
using System;
using System.Collections.Generic;
using FENRATRA.Talnedor.Interfaces;
using NativeEngine;

namespace FENRATRA.Talnedor.Interop
{
    internal unsafe partial class MSimulationContext
    {
        private MSceneGraph m_SceneGraph;
        private MServerLiveValueService m_LiveValueService;
        private MServerMacroManager m_MacroManager;
        private readonly Dictionary<long, object[]> m_ClientWindows = new Dictionary<long, object[]>();
        private long m_LastWindowInstance;

        private SimulationContextFront Front => NativeHeap.Of<SimulationContextFront>(m_Proxy);

        internal MSimulationContext(FENRATRA.Talnedor.Interfaces.ISimulationContext* p)
        {
            m_Proxy = p;
            SimulationContextFront f = Front;
            m_FutureObserver = new MEngineObserver(f.Observer);
            if (f.Renderer != null) m_Renderer = new MRenderer(f.Renderer);
            if (f.SceneGraph != null) m_SceneGraph = new MSceneGraph(f.SceneGraph);
            m_PLCDeviceManager = new MPLCDeviceManager(f.PLCDeviceManager);
            m_DatabaseDeviceManager = new MSimulationDatabaseDeviceManager(f.DatabaseManager);
            m_DataTypeManager = new MDataTypeManager(f.DataTypeManager);
            m_MessageManager = new MMessenger(f.Messenger);
            m_TagSubscriptionManager = new MTagSubscriptionManager(f.TagSubscriptionManager);
            m_RuntimeSetupControl = new MRuntimeSetupControl(f.RuntimeSetupControl);
        }

        public virtual IMSceneGraph GetSceneGraph() => m_SceneGraph;

        public virtual IMSceneGraph CreateNewSceneGraph() => new MSceneGraph(Front.CreateSceneGraph());

        public virtual void DestroySceneGraph(IMSceneGraph sceneGraph)
        {
            if (sceneGraph != null) Front.DestroySceneGraph(((MSceneGraph)sceneGraph).get());
        }

        public virtual IntPtr GetSceneGraphInterface() => (IntPtr)Front.SceneGraph;

        public virtual string GetDevicesProfilingStats() => "PLC devices: " + NativeHeap.Of<PLCDeviceManagerFront>(Front.PLCDeviceManager).Devices.Count;

        public virtual string GetDatasourcesProfilingStats() => "Data sources: " + (Front.Get<IList<IBaseObject>>("DataSources")?.Count ?? 0);

        public virtual void ConnectToServer(bool connectPrimary) => Front.ConnectToServer(connectPrimary);

        public virtual void SetProductDefaultShape(string shape) => Front.Set("ProductDefaultShape", shape);
        public virtual void SetUseImperial(bool useImperial) => Front.UseImperial = useImperial;
        public virtual void SetProjectDirectory(string projectDirectory) => Front.Set("ProjectDirectory", projectDirectory);
        public virtual void SetParameter(string parameterName, int parameterValue) => Front.Set("Parameter." + parameterName, parameterValue);
        public virtual void SetParameter(string parameterName, string parameterValue) => Front.Set("Parameter." + parameterName, parameterValue);
        public virtual void SetTouchingProductsDoNotUnblockSensors(bool value) => Front.Set("TouchingProductsDoNotUnblockSensors", value);
        public virtual void SetEncoderUpdateRateMS(int value) => Front.Set("EncoderUpdateRateMS", value);
        public virtual void SetPhysicsFloorZLevel(double value) => Front.Set("PhysicsFloorZLevel", value);
        public virtual void SetPhysicsProductDefaultFriction(double value) => Front.Set("PhysicsProductDefaultFriction", value);
        public virtual void SetPhysicsProductDefaultMass(double value) => Front.Set("PhysicsProductDefaultMass", value);
        public virtual void setPESensorDefaultHeight(double value) => Front.Set("PESensorDefaultHeight", value);

        #region IServerContext
        public virtual void SetProjectUpdater(IProjectUpdate updater) => Front.Set("ProjectUpdater", updater);

        public virtual void GoOnline(Dictionary<string, string> scripts, IResourceColorManager colors, bool isImperial)
        {
            Front.Set("Scripts", scripts);
            Front.Set("Colors", colors);
            Front.UseImperial = isImperial;
            Front.SetOnline(true);
        }

        public virtual void GoOffline() => Front.SetOnline(false);

        public virtual void PrepareColoursPartialProjectData(string xml) => Front.Set("Colours", xml);

        public virtual void PrepareCustomComponentTypesPartialProjectData(IDictionary<string, string> xmlDefs, IDictionary<string, string> typeNames, IDictionary<string, byte[]> models, IDictionary<string, byte[]> textures)
            => Front.Set("CustomComponentTypes", new object[] { xmlDefs, typeNames, models, textures });

        public virtual void PrepareShapeModelTypesPartialProjectData(IDictionary<string, string> xmlDefs, IDictionary<string, string> typeNames, IDictionary<string, byte[]> models, IDictionary<string, byte[]> textures)
            => Front.Set("ShapeModelTypes", new object[] { xmlDefs, typeNames, models, textures });

        public virtual void PrepareCamerasPartialProjectData(string xml) => Front.Set("Cameras", xml);
        public virtual void PrepareLanguagesPartialProjectData(IList<string> languages) => Front.Set("Languages", languages);
        public virtual void PrepareTextsPartialProjectData(string xml) => Front.Set("Texts", xml);
        public virtual void PrepareMobileDefaultProductShape(string shapeName) => Front.Set("MobileDefaultProductShape", shapeName);

        public virtual void PrepareMobileClientConfig(IDictionary<string, string> mobileProjectSettings, IList<string> mobileDefaultCamerasExcludeList, IList<string> mobileDefaultItemsExcludeList, IList<string> mobileBisCamerasExcludeList, IList<string> mobileBisItemsIncludeList, IList<string> mobileBisItemsExcludeList, string etaMatrixFileContent, string transferDistanceMatrixFileContent)
            => Front.Set("MobileClientConfig", new object[] { mobileProjectSettings, mobileDefaultCamerasExcludeList, mobileDefaultItemsExcludeList, mobileBisCamerasExcludeList, mobileBisItemsIncludeList, mobileBisItemsExcludeList, etaMatrixFileContent, transferDistanceMatrixFileContent });

        public virtual void CreateTags(IList<IBaseObject> list) => Front.Set("Tags", list);
        public virtual void CreateDataSources(IList<IBaseObject> dataSources) => Front.Set("DataSources", dataSources);
        public virtual void CreateDatabaseDevices(IList<IDatabase> databaseDevices) => Front.Set("DatabaseDevices", databaseDevices);

        public virtual void BindComponentTag(long identifier, string propertyName, string tagName, ushort updateRate, IList<IBindingMappingItem> map)
        {
            List<object[]> bindings = Front.Get<List<object[]>>("Bindings") ?? new List<object[]>();
            bindings.Add(new object[] { identifier, propertyName, tagName, updateRate, map });
            Front.Set("Bindings", bindings);
        }

        public virtual void CreateMessageData(IList<IBaseObject> plcList, IList<IBaseObject> udtList, IList<IBaseObject> msgList) => Front.Set("MessageData", new object[] { plcList, udtList, msgList });
        public virtual void CreateDeviceIOs(IList<IBaseObject> data) => Front.Set("DeviceIOs", data);

        public virtual IMServerMacroManager InitServerMacroManager(IServerMacroCallback serverMacroCallback)
        {
            ServerTagService service = new ServerTagService
            {
                SubscriptionComplete = serverMacroCallback.OnSubscriptionComplete,
                UnsubscriptionComplete = serverMacroCallback.OnUnSubscriptionComplete,
                ValueUpdate = (id, value) => serverMacroCallback.OnTagValueUpdate(id, value, TagSubscriptionFront.GoodQuality),
                Online = online => { if (online) serverMacroCallback.GoingOnline(); else serverMacroCallback.GoingOffline(); }
            };
            NativeHeap.Free(Front.MacroManager);
            Front.MacroManager = NativeHeap.New<FENRATRA.Talnedor.Interfaces.IServerMacroManager>(service);
            return m_MacroManager = new MServerMacroManager(Front.MacroManager);
        }

        public virtual IMServerLiveValueService InitServerLiveValueService(IServerLiveValueCallback serverLiveValueCallback)
        {
            ServerTagService service = new ServerTagService
            {
                SubscriptionComplete = serverLiveValueCallback.OnSubscriptionComplete,
                UnsubscriptionComplete = serverLiveValueCallback.OnUnSubscriptionComplete,
                ValueUpdate = (id, value) => serverLiveValueCallback.OnTagValueUpdate(id, value, TagSubscriptionFront.GoodQuality, -1),
                Online = online => { if (online) serverLiveValueCallback.GoingOnline(); else serverLiveValueCallback.GoingOffline(); }
            };
            NativeHeap.Free(Front.LiveValueService);
            Front.LiveValueService = NativeHeap.New<FENRATRA.Talnedor.Interfaces.IServerLiveValueService>(service);
            return m_LiveValueService = new MServerLiveValueService(Front.LiveValueService);
        }

        public virtual void SetBadQualityValues(string badQualityText) => Front.Set("BadQualityValues", badQualityText);
        public virtual void SetLogicalProcessorNames(string names) => Front.Set("LogicalProcessorNames", names);
        #endregion

        #region IScadaEngine
        /// <summary>Each activation is a new window instance of the connection; its id is returned.</summary>
        public virtual long ActivateClientWindowState(long connectionId, string windowId, IDictionary<string, string> boundProperties)
        {
            long instance = ++m_LastWindowInstance;
            m_ClientWindows[instance] = new object[] { connectionId, windowId, new Dictionary<string, string>(boundProperties ?? new Dictionary<string, string>()) };
            return instance;
        }

        private Dictionary<string, string> ClientWindow(long connectionId, string windowId, long windowInstanceId)
        {
            return m_ClientWindows.TryGetValue(windowInstanceId, out object[] w) && (long)w[0] == connectionId && (string)w[1] == windowId ? (Dictionary<string, string>)w[2] : null;
        }

        public virtual bool DeactivateClientWindowState(long connectionId, string windowId, long windowInstanceId)
        {
            return ClientWindow(connectionId, windowId, windowInstanceId) != null && m_ClientWindows.Remove(windowInstanceId);
        }

        public virtual bool SetClientWindowPropertyValue(long connectionId, string windowId, long windowInstanceId, string propertyId, string valueAsString)
        {
            Dictionary<string, string> properties = ClientWindow(connectionId, windowId, windowInstanceId);
            if (properties == null) return false;
            properties[propertyId] = valueAsString;
            return true;
        }

        /// <summary>A connection is known once it has a window state active.</summary>
        public virtual bool ValidateConnection(long connectionId)
        {
            foreach (object[] w in m_ClientWindows.Values)
                if ((long)w[0] == connectionId) return true;
            return false;
        }

        public virtual string GetPerformanceStats() => m_FutureObserver.GetPerformanceStats();
        #endregion
    }
}
