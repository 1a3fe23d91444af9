/*
 * Project and simulation contracts. ISym3Project gathers the managers for equipment, devices,
 * scripts, resources, operator objects and subsystems. It also holds the simulation controls
 * (start, pause, stop, warp speed and time) with their state events, plus display colors and
 * physics constants. ISimulationContext is the engine side, reached through SimulationContext,
 * with scene graphs, device and database managers, a server connection and Set methods for
 * parameters and physics values. ISimualtionElapsedReceiver and ISimulationDatabaseDeviceManager
 * are small callback and setup contracts, and ISym3Tools offers mouse access and reading a color
 * at an x, y position.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using FENRATRA.Talnedor.Operator.Runtime;
using FENRATRA.SAF;
using FENRATRA.Talnedor.Equipment;
using System.Linq;

namespace FENRATRA.Talnedor
{

    // Interface used to receive real time updates
    public interface ISimualtionElapsedReceiver
    {
        /// <summary>
        /// Receives the time as a long together with an ElapseTimeInterval;
        /// ISym3Project.SimulationTime is also a long.
        /// </summary>
        void OnSimTimeElapsed(long time, ElapseTimeInterval interval);
    }

    /// <summary>
    /// Extends IBaseProject. The three Is...Project flags are separate bools, so the signatures
    /// alone do not rule out more than one being true.
    /// </summary>
    public interface ISym3Project : IBaseProject
    {
        bool IsDesignerProject { get; }
        bool IsIntegratorProject { get; }
        bool IsOperatorProject { get; }
        /// <summary>Closes the project, releasing what it holds.</summary>
        void Close();

        /// <summary>
        /// Five events cover context change, model import completion, state changing, state changed
        /// and warp speed change.
        /// </summary>
        event SimulationContextChanged OnSimulationContextChanged;
        event ImportModelCompletedEventHandler OnImportModelCompleted;
        event SimulationStateChangedEventHandler OnSimulationStateChanged;
        event SimulationStateChangingEventHandler OnSimulationStateChanging;
        event SimultionWarpSpeedChange OnSimultionWarpSpeedChange; 

        IPropertyChangeManager PropertyChangeManager { get; }

        /// <summary>
        /// UserEquipmentTypes and MyEquipmentTypes share the type IMyEquipmentTypeManager, just as
        /// ProductShapes and ProductShapeManager share IProductShapeManager. The contract does not
        /// say whether each pair returns the same instance.
        /// </summary>
        IMyEquipmentTypeManager UserEquipmentTypes { get;}
        IMyEquipmentTypeManager MyEquipmentTypes { get; }
        IProductShapeManager ProductShapes { get;  }
        IProductShapeManager ProductShapeManager { get; }
        ILiveValueService LiveValueService { get; }
        IResourceColorManager Colors { get; }
        IResourceTextManager Texts { get; } 
        IHotKeyManager HotKeys { get; } 
        IResourceImageManager Images { get;  }
        IResourceAudioManager Audios { get; }
        IResourceMenuManager Menus { get; }


        // Script Managers
        ITypeManager ComponentManager { get; }
        /// <summary>
        /// Because of new, the member a caller reaches depends on the static type it holds: through
        /// ISym3Project it gets this ITypeManager-typed one.
        /// </summary>
        new ITypeManager Types { get; }     // use new since the ITypeManager Type is derived from IBaseManagerCollection
        IEquipmentManager Equipment { get; }
        IProgammableLogicControlManager Devices { get; }
        IDatabaseDeviceManager Databases { get; }
        IDeviceIOManager DeviceIOs { get; }
        /// <summary>
        /// Besides the DeviceIOs manager, device IOs are also offered through a method that returns
        /// an ObservableCollection&lt;IBaseObject&gt;.
        /// </summary>
        ObservableCollection<IBaseObject> GetAllDeviceIOs();
        IUserDefinedTypeManager DataTypes { get; }
        IReportManager Reports { get; }
        ITemplateManager Templates { get; }
        ISimulationScriptManager SimulationScripts { get; }
        IServerScriptManager ServerScripts { get; }
        IClientScriptManager ClientScripts { get; }
        IMacroManager Macros { get; }
        ISystemPropertyManager SystemProperties { get; }
        IMessageManager Messages { get; }
        IActionService ActionService { get; }
        ILayerManager Layers { get; }
        ILogicalProcessorManager LogicalProcessors { get; }
        IFlashingColorService FlashingColorService { get; }
        /// <summary>
        /// Declared with new like Types, so through ISym3Project it is reached as
        /// IEquipmentTypeConveyor.
        /// </summary>
        new IEquipmentTypeConveyor ConveyorType { get; }
        IEquipmentTypeProduct ProductType { get; }
        IServiceManager Services { get; }


        /// <summary>
        /// Takes the model type as a string, and the control mode and options as plain ints.
        /// </summary>
        void ImportModel(string fileName, string modelType, int defaultControlMode, int options);
        /// <summary>
        /// errorList is passed by ref, so the implementation can add to or replace the caller's
        /// list. ImportPropertiesLine below takes its errors the same way, for a single line with
        /// its index.
        /// </summary>
        void ImportProperties(string fileName, ref List<string> errorList);

        bool IsRenderingEnabled { get; set; }
        string FullPathName { get; }
        IRenderer Renderer { get; }
        /// <summary>
        /// Can be set directly as well as through the Start, PauseResume and Stop methods below.
        /// SimulationStateToString returns a string for it.
        /// </summary>
        SimulationRunningState SimulationState { get; set; }
        string SimulationStateToString { get; }
        bool SimulationIsRunning { get; }
        /// <summary>
        /// enableReplayRecording must be given on every start. The overload on the next line also
        /// takes a DateTime.
        /// </summary>
        void StartSimulation(bool enableReplayRecording);
        void StartSimulation(DateTime time, bool enableReplayRecording);
        void PauseResumeSimulation();
        void StopSimulation();
        /// <summary>
        /// The silent overload takes a bool; the parameterless form leaves that value to the
        /// implementation.
        /// </summary>
        void StopSimulation(bool silent);
        double WarpSpeed { get; set; }
        /// <summary>
        /// Simulation time comes both as a long and as a DateTime, with SimulationStartedDateTime
        /// kept separate.
        /// </summary>
        long SimulationTime { get; }
        DateTime SimulationDateTime { get; }
        DateTime SimulationStartedDateTime { get; }
        /// <summary>
        /// Both speeds come back through out parameters, which C# requires the implementation to
        /// assign. The settable WarpSpeed sits alongside them.
        /// </summary>
        void GetWarpSpeeds(out double actual, out double required);
        int EventQueueSize { get; }
        /// <summary>
        /// Takes a file name; EventQueueSize returns an int.
        /// </summary>
        void DumpEventQueue(string file);
        int ProductId { get; }
        string ConfigString { get; }
        string ProductExtension { get; }
        string ProductPath { get; }
        ContextType ContextType { get; }
        bool Is3dDisable { get; }

        IProductManager Products { get; }
        IViewManager Views { get; }

        /// <summary>
        /// Eleven display colors: three for line state, then eight covering Cleared, Rejected,
        /// Unknown and Timeout, each in an identified and an unidentified form.
        /// </summary>
        IResourceColor LineStoppedColor { get; set; }
        IResourceColor LineRunningForwardColor { get; set; }
        IResourceColor LineRunningBackwardColor { get; set; }
        IResourceColor ClearedIdentifiedColor { get; set; }
        IResourceColor RejectedIdentifiedColor { get; set; }
        IResourceColor UnknownIdentifiedColor { get; set; }
        IResourceColor TimeoutIdentifiedColor { get; set; }
        IResourceColor ClearedUnidentifiedColor { get; set; }
        IResourceColor RejectedUnidentifiedColor { get; set; }
        IResourceColor UnknownUnidentifiedColor { get; set; }
        IResourceColor TimeoutUnidentifiedColor { get; set; }
        IProductShape ProductShape { get; set; }
        IResourceMenu ProductMenu { get; set; }

        // Operator Managers
        IAlarmManager Alarms { get; }
        /// <summary>
        /// Operator-side managers, all getter-only, next to Settings and Languages.
        /// </summary>
        IAlarmPriorityManager AlarmPriorities { get; }
        ITagManager Tags { get;  }
        IDatalogManager Datalogs { get; }
        IDataSourceManager DataSources { get; }
        IDataSourceIOManager DataSourceIOs { get; }
        IWindowManager Windows { get; }
        IFrameManager Frames { get; }
        ICameraManager Cameras { get; }
        IUserManager Users { get; }
        IRoleManager Roles { get; }
        IPermissionManager Permissions { get; }
        IGlobalProjectSettings Settings { get; }
        ILanguageManager Languages { get; }
        /// <summary>
        /// Takes a language and a text. ResolveAllResourceText on the next line takes only the text
        /// and returns a list of strings.
        /// </summary>
        string ResolveResourceText(ILanguage language, string text);
        List<string> ResolveAllResourceText(string text);

        bool ExperimentalMode { get; }

        /// <summary>
        /// Two overloads: a function name alone, or a name with the calling equipment and a
        /// parameters string.
        /// </summary>
        void CallSimulationScriptFunction(string functionName);
        void CallSimulationScriptFunction(string functionName, IBaseEquipment caller, string parameters);
        string GetPerformanceStats();

        /// <summary>
        /// progressCallback is optional and defaults to null, so an implementation must check it
        /// before invoking it, or the call throws. It receives an int and a string.
        /// </summary>
        void ConnectEquipment(Action<int, string> progressCallback = null);

        ISubSystemManager SubSystems { get; }

        // Simulation Constants
        double PhysicsFloorZLevel { get;  set;  }
        /// <summary>
        /// Friction, mass and sensor height sit beside PhysicsFloorZLevel. ISimulationContext has
        /// Set methods with matching names, one of them written setPESensorDefaultHeight.
        /// </summary>
        double PhysicsProductDefaultFriction { get; set; }
        double PhysicsProductDefaultMass { get;  set; }
        double PESensorDefaultHeight { get; set; }

        // Members of the fuller copy in FENRATRA.Talnedor (ISym3Project.cs, left out of the build there), which the
        // core's callers use; Engine3D stays on Sym3BaseProject (its type is the core's).
        ISimulationContext SimulationContext { get; }
        /// <summary>
        /// Settable; ResolveResourceText also takes an ILanguage argument.
        /// </summary>
        ILanguage CurrentLanguage { get; set; }
        bool DoNotLoadTags { get; set; }
        bool DoNotLoadAlarms { get; set; }
        decimal Throughput { get; }
        void StartClientSimulation();
        /// <summary>
        /// Takes the property display names and the error list by ref, and the line and its index
        /// as plain values.
        /// </summary>
        void ImportPropertiesLine(ref List<string> propertyDisplayNames, string line, int lineIndex, ref List<string> errorList);
        /// <summary>
        /// Takes an IntPtr handle plus a view type, a name and an axis flag, and returns an
        /// IMView3D.
        /// </summary>
        IMView3D CreateOpenGLView(IntPtr handle, View3DType viewType, string name, bool withAxis);
        void SetFrameRateCap(int cap);
        string GetEventProcessorStats();
        /// <summary>
        /// StartProfilingEvents takes nothing, while StopProfilingEvents takes a file name.
        /// </summary>
        void StartProfilingEvents();
        void StopProfilingEvents(string file);
    }

    /// <summary>
    /// Extends IServerContext and IScadaEngine, so a simulation context can be passed wherever
    /// either is expected.
    /// </summary>
    public interface ISimulationContext : IServerContext, IScadaEngine
    {
        IObserver FutureObserver { get; }
        IRenderer Renderer { get; }
        IDeviceManager PLCDeviceManager { get; }
        ISimulationDatabaseDeviceManager DatabaseManager { get; }
        IDataTypeManager DataTypeManager { get; }
        IMessenger MessageManager { get; }
        IMTagSubscriptionManager TagSubscriptionManager { get; }
        IRuntimeSetupControl RuntimeSetupControl { get;  }
        /// <summary>
        /// GetSceneGraph returns a scene graph, CreateNewSceneGraph returns a new one, and
        /// DestroySceneGraph takes one back. GetSceneGraphInterface returns a raw IntPtr.
        /// </summary>
        IMSceneGraph GetSceneGraph();
        IMSceneGraph CreateNewSceneGraph();
        void DestroySceneGraph(IMSceneGraph sceneGraph);
        IntPtr GetSceneGraphInterface();
        string GetDevicesProfilingStats();
        string GetDatasourcesProfilingStats();
        /// <summary>
        /// Takes a single bool, connectPrimary.
        /// </summary>
        void ConnectToServer(bool connectPrimary);

        /// <summary>
        /// Setters for engine options; SetParameter is overloaded for int and string values under a
        /// parameter name.
        /// </summary>
        void SetProductDefaultShape(string shape);
        void SetUseImperial(bool useImperial);
        void SetProjectDirectory(string projectDirectory);
        void SetParameter(string parameterName, int parameterValue);
        void SetParameter(string parameterName, string parameterValue);
        void SetTouchingProductsDoNotUnblockSensors(bool value);
        void SetEncoderUpdateRateMS(int value);
        /// <summary>
        /// These physics setters take doubles, like the matching ISym3Project properties.
        /// </summary>
        void SetPhysicsFloorZLevel(double value);
        void SetPhysicsProductDefaultFriction(double value);
        void SetPhysicsProductDefaultMass(double value);
        void setPESensorDefaultHeight(double value);
    }

    public interface ISimulationDatabaseDeviceManager
    {
        /// <summary>
        /// Sets the database devices from a List&lt;IDatabase&gt; in one call; ClearDatabaseDevices
        /// removes them with another.
        /// </summary>
        void SetSimulationDatabaseDevices(List<IDatabase> databaseDevices);
        void ClearDatabaseDevices();
    }


    /// <summary>
    /// Tool access: a mouse operations object, and GetColorAt, which returns a System.Drawing.Color
    /// for int x and y.
    /// </summary>
    public interface ISym3Tools
    {
        IMouseOperations Mouse { get; }
        Color GetColorAt(int x, int y);
    }
}
