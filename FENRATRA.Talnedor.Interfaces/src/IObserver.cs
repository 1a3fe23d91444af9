using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Forms;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Client view of simulation server state; components are looked up by name or by numeric id.
    /// </summary>
    public interface IObserver
    {
        IMComponent3D GetComponent(string name);
        IMComponent3D GetComponent(long identifier);
        // Gets the list of all components that have been received by the observer.
        // E.g. Those components created and those around the host 3Ds.
        List<IMComponent3D> GetComponents();
        List<IMComponent3D> GetComponentsByInterface(string interfaceName);
        /// <summary>
        /// sync selects a synchronous call; the returned value is the new component identifier.
        /// </summary>
        long CreateComponent(bool sync, string type);
        long CreateComponent(bool sync, string type, string name, long id, string xml);
        /// <summary>
        /// Creates the component at a world point, relative to the target component id.
        /// </summary>
        long CreateComponent(bool sync, string type, double x, double y, double z, long targetComponentId);
        void CreateComponentFromComponent(string type, long id);
        void SetComponentTarget(long id, double x, double y, double z, long targetComponentId);// Method to set the reference target.
        /// <summary>
        /// Brackets a batch of creations; pair every Begin with End.
        /// </summary>
        void BeginComponentCreation();
        void EndComponentCreation();
        /// <summary>
        /// Needed when pasting equipment into the editor runtime scene.
        /// </summary>
        void DuplicateComponent(long id); // Need for pasting of IM-Equipment onto the Editor runtime scene   
        void DeleteComponent(long id);
        void DeleteComponent(string name);
        void DeselectTransient();
        void SetSelectedTransient(long id);
        void DeleteSelectedTransient();
        /// <summary>
        /// Applies only to the transient component chosen through SetSelectedTransient.
        /// </summary>
        void ModifySelectedTransientPosition(TransientPositionModification modification);
        void ComponentCreationComplete();
        void UpdateCustomType(string typeName, string xmlStateDef, string xmlVisualDef); // Notifies server about an update to a component definition
        void RemoveCustomType(string typeName);
        void UpdateShapeType(string typeName, string xmlDef); // Notifies server about an update to a component definition
        void RemoveShapeType(string typeName);
        /// <summary>
        /// Item states named here are excluded from server caching.
        /// </summary>
        List<string> GetNonCachedItemStates(string typeName); // Creates on the server an updates a list of item state names that should not be cached
        void SetNonCachedItemStates(string typeName, List<string> nonCachedItemStates); // Informs server of those item states that should not be cached
        void PasteComponentComplete(long componentId);
        /// <summary>
        /// Imports without raising creation events; completion is reported through
        /// OnImportModelCompleted.
        /// </summary>
        void ImportModel(string modelType, string fileContent, int defaultControlMode, int options); // Imports the model without triggering any events such as creation of components
        
        /// <summary>
        /// Executes saved script function in the context of the specific simulation object
        /// </summary>
        /// <param name="functionName">Function name specified in the object's process logic definition <example>onReset</example></param>
        /// <param name="equipmentIdentifier"></param>
        void CallSimulationScriptFunction(string functionName, long equipmentIdentifier, string parameters);
        string GetPerformanceStats();
        string GetEventProcessorStats();
        void StartProfilingEvents();
        void StopProfilingEvents(string file);
        /// <summary>
        /// Screen rectangle of the component's projection, as two corners.
        /// </summary>
        void GetComponentProjected2DCoordinates(long componentId, out int x1, out int y1, out int x2, out int y2);
        /// <summary>
        /// startFrom is the simulation start point; scripts maps script names to source.
        /// </summary>
        void StartSimulation(long startFrom, Dictionary<string, string> scripts, bool isUsingImperialUnits, IResourceColorManager colors, string projectName, bool enableReplayRecording);
        /// <summary>
        /// saveChanges controls whether runtime changes are kept once the simulation stops.
        /// </summary>
        void StopSimulation(bool saveChanges);
        void PauseSimulation();
        void ResumeSimulation();
        void DeleteAllProduct();
        /// <summary>
        /// Every Subscribe method returns an int id; pass the same id to the matching Unsubscribe
        /// to stop callbacks.
        /// </summary>
        int SubscribeToItemStateUpdate(IItemStateUpdateReceiver callback, long componentId, string componentType, string itemStateValueName);
        void UnsubscribeToItemStateUpdate(int id);
        void ValidateProjectVersion(string projectGuid, bool serverLicense);
        int SubscribeToItemStateApply(IItemStateApplyReceiver callback, long componentId, string componentType, string applicatorName);
        void UnsubscribeToItemStateApply(int id);
        int SubscribeToItemStatUserPropertyUpdate(IUserPropertyUpdateReceiver callback, long componentId, string componentType, string itemStateValueName);
        void UnsubscribeToItemStatUserPropertyUpdate(int id);
        /// <summary>
        /// interval sets how often the receiver is called as simulation time advances.
        /// </summary>
        int SubscribeToSimTimeChange(ISimualtionElapsedReceiver callback, ElapseTimeInterval interval);
        void UnsubscribeToSimTimeChange(int id);
        int SubscribeToSystemPropertyUpdate(ISystemPropertyUpdateReceiver callback, string propertyName);
        void UnsubscribeToSystemPropertyUpdate(int id);
        object GetSystemProperty(string name);
        void SetSystemProperty(string name, object value);
        List<SystemPropertyData> GetPredefinedProperties();
        bool IsPropertySystemDefined(string name);
        void RemoveProperty(string name);
        void AddProperty(string name, object value);
        /// <summary>
        /// Renames the property from oldname to newname and assigns the new value in one call.
        /// </summary>
        void UpdateProperty(string property, string oldname, string newname, object value);
        void SetWarpSpeed(double warpSpeed);
        /// <summary>
        /// Actual speed can fall short of the requested speed when the simulation cannot keep up.
        /// </summary>
        void GetWarpSpeeds(out double actual, out double required);
        void SetLayers(string layers);
        void SetLogicalProcessorNames(string processorNames);

        event UserMessageEventHandler OnUserMessage; // Occurs when the server sends a message to a client.
        event Component3DEventHandler OnComponent3DAdded; // Server notifies client when a component is created.
        event Component3DEventHandler OnComponent3DRemoved; // Server notifies client when a component is deleted.
        event Product3DEventHandler OnProduct3DAdded; // Server notifies client when a component is created.
        event Product3DEventHandler OnProduct3DRemoved; // Server notifies client when a component is deleted.
        event ImportModelCompletedEventHandler OnImportModelCompleted;
        event ClientValidationEventHandler OnClientValidation; // Occurs when server is doing validation a client connection
        event ConnectionStateChangeEventHandler OnConnectionStateChange;
        event SimulationPausedEventHandler OnSimulationPaused;
        double ActualWarpSpeed { get; }
        double WarpSpeed { get; set; }
        /// <summary>
        /// Both times are longs; units are set by the server.
        /// </summary>
        long SimulationTimeElapsed { get; }
        long SimulationTime { get; }
        int EventQueueSize { get; }
        void DumpEventQueue(string file);
    }
}
