// MObserver's members that hand on to the native engine's observer.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using FENRATRA.Talnedor.Interfaces;
using NativeEngine;

namespace FENRATRA.Talnedor.Interop
{
    internal unsafe partial class MObserver
    {
        /// <summary>One wrapper per native component, so handlers added on it stay with it.</summary>
        private readonly Dictionary<long, MComponent3D> m_Components = new Dictionary<long, MComponent3D>();

        protected ObserverFront Front => NativeHeap.Of<ObserverFront>(m_Proxy);

        public MObserver(IObserverFront* p)
        {
            m_Proxy = p;
            m_itemStateSubscriberManager = Front.Subscribers;
            m_interopHandle = GCHandle.ToIntPtr(GCHandle.Alloc(this));
            m_receiver = NativeHeap.New<ObserverFrontAsyncReceiver>(this);
            Front.Attach(m_receiver);
        }

        private void __dtor_MObserver()
        {
            if (m_receiver == null) return;
            Front?.Detach(m_receiver);
            NativeHeap.Free(m_receiver);
            m_receiver = null;
            GCHandle.FromIntPtr(m_interopHandle).Free();
        }

        private IMComponent3D Wrap(IComponentFront* p)
        {
            if (p == null) return null;
            long id = NativeHeap.Of<ComponentFront>(p).Id;
            if (!m_Components.TryGetValue(id, out MComponent3D c) || c.get() != p) m_Components[id] = c = new MComponent3D(p);
            return c;
        }

        public virtual IMComponent3D GetComponent(string name) => Wrap(Front.Find(name));
        public virtual IMComponent3D GetComponent(long identifier) => Wrap(Front.Find(identifier));
        public virtual List<IMComponent3D> GetComponents() => Front.All.Select(p => Wrap((IComponentFront*)p)).ToList();

        public virtual List<IMComponent3D> GetComponentsByInterface(string interfaceName)
            => GetComponents().Where(c => c.GetSupportedInterfaceNames().Contains(interfaceName)).ToList();

        public virtual long CreateComponent(bool sync, string type) => Front.Create(type, null, -1, null);
        public virtual long CreateComponent(bool sync, string type, string name, long id, string xml) => Front.Create(type, name, id, xml);

        public virtual long CreateComponent(bool sync, string type, double x, double y, double z, long targetComponentId)
        {
            long id = Front.Create(type, null, -1, null);
            if (id != -1) SetComponentTarget(id, x, y, z, targetComponentId);
            return id;
        }

        public virtual void SetComponentTarget(long id, double x, double y, double z, long targetComponentId)
        {
            ComponentFront c = Front.State(id);
            if (c == null) return;
            c.SetPosition(x, y, z);
            c.TargetId = targetComponentId;
        }

        public virtual void BeginComponentCreation() => Front.Set("Creating", true);
        public virtual void EndComponentCreation() => Front.Set("Creating", false);
        public virtual void ComponentCreationComplete() => Front.Set("CreationComplete", true);
        public virtual void PasteComponentComplete(long componentId) => Front.Set("LastPasted", componentId);

        public virtual void DeleteComponent(long id)
        {
            m_Components.Remove(id);
            Front.Delete(id);
        }

        public virtual void DeleteComponent(string name)
        {
            IComponentFront* p = Front.Find(name);
            if (p != null) DeleteComponent(NativeHeap.Of<ComponentFront>(p).Id);
        }

        public virtual void DeselectTransient() => Front.SelectedTransient = -1;

        public virtual void SetSelectedTransient(long id)
        {
            if (Front.State(id)?.Transient == true) Front.SelectedTransient = id;
        }

        /// <summary>Products are made by the engine, so the engine also reports their removal.</summary>
        public virtual void DeleteSelectedTransient()
        {
            long id = Front.SelectedTransient;
            m_Components.Remove(id);
            if (Front.Delete(id)) Fire_OnComponent3DRemoved(id, true);
        }

        public virtual void ModifySelectedTransientPosition(TransientPositionModification modification)
            => Front.State(Front.SelectedTransient)?.Set("PositionModification", (int)modification);

        public virtual void UpdateCustomType(string typeName, string xmlStateDef, string xmlVisualDef) => Front.CustomTypes[typeName] = new[] { xmlStateDef, xmlVisualDef };
        public virtual void RemoveCustomType(string typeName) => Front.CustomTypes.Remove(typeName);
        public virtual void UpdateShapeType(string typeName, string xmlDef) => Front.ShapeTypes[typeName] = xmlDef;
        public virtual void RemoveShapeType(string typeName) => Front.ShapeTypes.Remove(typeName);

        public virtual List<string> GetNonCachedItemStates(string typeName)
            => Front.NonCachedItemStates.TryGetValue(typeName, out List<string> list) ? new List<string>(list) : new List<string>();

        public virtual void SetNonCachedItemStates(string typeName, List<string> nonCachedItemStates) => Front.NonCachedItemStates[typeName] = new List<string>(nonCachedItemStates);

        public virtual void ValidateProjectVersion(string projectGuid, bool serverLicense) => Front.ValidateProjectVersion(projectGuid, serverLicense);

        public virtual void ImportModel(string modelType, string fileContent, int defaultControlMode, int options) => Front.ImportModel(modelType, fileContent, defaultControlMode, options);

        /// <summary>Records the call in the engine (LastScriptCall); no script runs.</summary>
        public virtual void CallSimulationScriptFunction(string functionName, long equipmentIdentifier, string parameters)
            => Front.Set("LastScriptCall", new object[] { functionName, equipmentIdentifier, parameters });

        public virtual string GetPerformanceStats() => "Components: " + Front.All.Count + ", simulation " + (Front.Running ? (Front.Paused ? "paused" : "running") : "stopped");
        public virtual string GetEventProcessorStats() => "Events queued: " + EventQueueSize;
        public virtual void StartProfilingEvents() => Front.Set("Profiling", true);

        public virtual void StopProfilingEvents(string file)
        {
            Front.Set("Profiling", false);
            File.WriteAllText(file, GetEventProcessorStats());
        }

        /// <summary>Nothing is drawn, so a component has no projection: both corners are 0.</summary>
        public virtual void GetComponentProjected2DCoordinates(long componentId, out int x1, out int y1, out int x2, out int y2)
        {
            x1 = y1 = x2 = y2 = 0;
        }

        public virtual void StartSimulation(long startFrom, Dictionary<string, string> scripts, bool isUsingImperialUnits, IResourceColorManager colors, string projectName, bool enableReplayRecording)
        {
            Front.Set("Scripts", scripts);
            Front.Set("ProjectName", projectName);
            Front.Set("ReplayRecording", enableReplayRecording);
            Front.Start(startFrom);
        }

        public virtual void StopSimulation(bool saveChanges) => Front.Stop();
        public virtual void PauseSimulation() => Front.Pause(true);
        public virtual void ResumeSimulation() => Front.Pause(false);
        public virtual void DeleteAllProduct() => Front.DeleteTransients();

        public virtual object GetSystemProperty(string name) => Front.SystemProperties.TryGetValue(name, out object v) ? v : null;
        public virtual void SetSystemProperty(string name, object value) => Front.SystemProperties[name] = value;

        /// <summary>None: the engine publishes no predefined system properties.</summary>
        public virtual List<SystemPropertyData> GetPredefinedProperties() => new List<SystemPropertyData>();
        public virtual bool IsPropertySystemDefined(string name) => false;
        public virtual void RemoveProperty(string name) => Front.SystemProperties.Remove(name);
        public virtual void AddProperty(string name, object value) => Front.SystemProperties[name] = value;

        public virtual void UpdateProperty(string property, string oldname, string newname, object value)
        {
            Front.SystemProperties.Remove(oldname);
            Front.SystemProperties[newname] = value;
        }

        public virtual void SetWarpSpeed(double warpSpeed) => Front.WarpSpeed = warpSpeed;

        public virtual void GetWarpSpeeds(out double actual, out double required)
        {
            actual = ActualWarpSpeed;
            required = Front.WarpSpeed;
        }

        public virtual void SetLayers(string layers) => Front.Set("Layers", layers);
        public virtual void SetLogicalProcessorNames(string processorNames) => Front.Set("LogicalProcessorNames", processorNames);

        public virtual double ActualWarpSpeed => Front.Running && !Front.Paused ? Front.WarpSpeed : 0;
        public virtual double WarpSpeed { get => Front.WarpSpeed; set => Front.WarpSpeed = value; }
        public virtual long SimulationTimeElapsed => 0;
        public virtual long SimulationTime => Front.SimulationTime;
        public virtual int EventQueueSize => 0;
        public virtual void DumpEventQueue(string file) => File.WriteAllText(file, "");
    }

    /// <summary>The observer the simulation context hands out: the engine makes a component's copies.</summary>
    internal unsafe class MEngineObserver : MObserver
    {
        public MEngineObserver(IObserverFront* p) : base(p) { }

        public override void DuplicateComponent(long sourceComponentId) => Front.Duplicate(sourceComponentId);
    }
}
