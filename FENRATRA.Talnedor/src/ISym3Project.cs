namespace FENRATRA.Talnedor
{
    using FENRATRA.Talnedor.Equipment;
    using FENRATRA.Talnedor.SceneGraph;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;

    /// <summary>External interface to be sure that only public method/property will be usable.
    /// </summary>
    public interface ISym3Project : IBaseProject, IDisposable, INotifyPropertyChanged, IStorable
    {
        #region Events

        /// <summary>Occurs when the import model is completed.</summary>
        event ImportModelCompletedEventHandler OnImportModelCompleted;

        /// <summary>Occurs when [on simulation state changing].</summary>
        event SimulationStateChangingEventHandler OnSimulationStateChanging;

        /// <summary>Occurs when [on simulation state changed].</summary>
        event SimulationStateChangedEventHandler OnSimulationStateChanged;

        /// <summary>Occurs when [on simultion warp speed change].</summary>
        event SimultionWarpSpeedChange OnSimultionWarpSpeedChange;

        /// <summary>Occurs when [on simulation context changed].</summary>
        event SimulationContextChanged OnSimulationContextChanged;

        #endregion Events

        /// <summary>Gets the property change manager.</summary>
        /// <value>The property change manager.</value>
        IPropertyChangeManager PropertyChangeManager { get; }

        /// <summary>
        /// Null when the project has no simulation context, as in the implementation in
        /// Sym3BaseProject.
        /// </summary>
        IRenderer Renderer { get; }

        /// <summary>Gets the project file version.</summary>
        /// <value>The project file version.</value>
        byte ProjectFileVersion { get; }

        /// <summary>Gets the current project version.</summary>
        /// <value>The current project version.</value>
        byte CurrentProjectVersion { get; }

        /// <summary>Gets the simulation context.</summary>
        /// <value>The simulation context.</value>
        ISimulationContext SimulationContext { get; }

        /// <summary>Gets the "Scene Graph", wrapper used for rigidbody phisics. </summary>
        SceneGraphWrapper Engine3D { get; }

        /// <summary>Gets a value indicating whether this instance is designer.</summary>
        /// <value><c>true</c> if this instance is designer; otherwise, <c>false</c>.</value>
        bool IsDesignerProject { get; }

        /// <summary>Gets a value indicating whether this instance is integrator.</summary>
        /// <value><c>true</c> if this instance is integrator; otherwise, <c>false</c>.</value>
        bool IsIntegratorProject { get; }

        /// <summary>Gets a value indicating whether this instance is operator.</summary>
        /// <value><c>true</c> if this instance is operator; otherwise, <c>false</c>.</value>
        bool IsOperatorProject { get; }

        /// <summary>Gets or sets a value indicating whether [is3 d disable].</summary>
        /// <value><c>true</c> if [is3 d disable]; otherwise, <c>false</c>.</value>
        bool Is3dDisable { get; }

        /// <summary>Gets the product id.
        /// The c# enum / equipement type correspond to this id. (cf talnedor.equipement.type.def)
        /// </summary>
        int ProductId { get; }

        /// <summary>Gets the equipment manager.</summary>
        /// <value>The equipment.</value>
        IEquipmentManager Equipment { get; }

        /// <summary>Gets the user equipment types manager.</summary>
        /// <value>The my types.</value>
        IMyEquipmentTypeManager UserEquipmentTypes { get; }

        /// <summary>Gets the equipment types manager.</summary>
        /// <value>The my types.</value>
        IMyEquipmentTypeManager MyEquipmentTypes { get; }

        /// <summary>Gets the product shapes manager.</summary>
        IProductShapeManager ProductShapes { get; }

        /// <summary>Gets the product shapes manager.</summary>
        /// <value>The my types.</value>
        IProductShapeManager ProductShapeManager { get; }

        /// <summary>Gets the Action service.
        /// </summary>
        IActionService ActionService { get; }

        /// <summary>Gets the macros.
        /// </summary>
        IMacroManager Macros { get; }

        /// <summary>Gets the hot keys.
        /// </summary>
        IHotKeyManager HotKeys { get; }

        /// <summary>Gets the resource colors manager.</summary>
        IResourceColorManager Colors { get; }

        /// <summary>Gets the resource text manager.</summary>
        IResourceTextManager Texts { get; }

        /// <summary>Gets the SymCos processor manager.
        /// </summary>
        ILogicalProcessorManager LogicalProcessors { get; }

        /// <summary>Gets the programmable logic control manager.</summary>
        IProgammableLogicControlManager Devices { get; }

        /// <summary>Gets the database devices manager.</summary>
        IDatabaseDeviceManager Databases { get; }

        /// <summary>Gets the device IO manager.</summary>
        IDeviceIOManager DeviceIOs { get; }

        /// <summary>Gets the Web services service default service.
        /// </summary>
        IServiceManager Services { get; }

        /// <summary>Gets the sub systems.
        /// </summary>
        ISubSystemManager SubSystems { get; }

        /// <summary>Gets the user defined types.</summary>
        IUserDefinedTypeManager DataTypes { get; }

        /// <summary>Gets the messages.</summary>
        IMessageManager Messages { get; }

        /// <summary>Gets the resource images.</summary>
        IResourceImageManager Images { get; }

        /// <summary>Gets the audios.</summary>
        IResourceAudioManager Audios { get; }

        /// <summary>Gets the menus.</summary>
        IResourceMenuManager Menus { get; }

        /// <summary>Gets the component manager.</summary>
        ITypeManager ComponentManager { get; }

        /// <summary>Gets the component manager.</summary>
        ITypeManager Types { get; }

        /// <summary>Gets the report type manager.</summary>
        /// <value>The component manager.</value>
        IReportManager Reports { get; }

        /// <summary>Gets the layer manager.</summary>
        ILayerManager Layers { get; }

        /// <summary>Gets the view manager.</summary>
        IViewManager Views { get; }

        /// <summary>Gets the Tag manager.
        /// </summary>
        ITagManager Tags { get; }

        /// <summary>Gets the Datalog manager.
        /// </summary>
        IDatalogManager Datalogs { get; }

        /// <summary>Gets the Alarm manager.
        /// </summary>
        IAlarmManager Alarms { get; }

        /// <summary>Gets the Alarm Priority manager.
        /// </summary>
        IAlarmPriorityManager AlarmPriorities { get; }

        /// <summary>Gets the scan data source manager.
        /// </summary>
        IDataSourceManager DataSources { get; }

        /// <summary>Gets the scan data source IO manager.
        /// </summary>
        IDataSourceIOManager DataSourceIOs { get; }

        /// <summary>Gets the template manager.
        /// </summary>
        ITemplateManager Templates { get; }

        /// <summary>Gets the Languages manager.
        /// </summary>
        ILanguageManager Languages { get; }

        /// <summary>Gets or set the current language.
        /// </summary>
        ILanguage CurrentLanguage { get; set; }

        /// <summary>Gets the project Global Settings.
        /// </summary>
        IGlobalProjectSettings Settings { get; }

        /// <summary>Gets or sets the line stopped.</summary>
        /// <value>The line stopped.</value>
        IResourceColor LineStoppedColor { get; set; }

        /// <summary>Gets or sets the line running forward.</summary>
        /// <value>The line running forward.</value>
        IResourceColor LineRunningForwardColor { get; set; }

        /// <summary>Gets or sets the line running backward.</summary>
        /// <value>The line running backward.</value>
        IResourceColor LineRunningBackwardColor { get; set; }

        /// <summary>Gets or sets the cleared identified.</summary>
        /// <value>The cleared identified.</value>
        IResourceColor ClearedIdentifiedColor { get; set; }

        /// <summary>Gets or sets the rejected identified.</summary>
        /// <value>The rejected identified.</value>
        IResourceColor RejectedIdentifiedColor { get; set; }

        /// <summary>Gets or sets the unknow identified.</summary>
        /// <value>The unknown identified.</value>
        IResourceColor UnknownIdentifiedColor { get; set; }

        /// <summary>Gets or sets the timeout identified.</summary>
        /// <value>The timeout identified.</value>
        IResourceColor TimeoutIdentifiedColor { get; set; }

        /// <summary>Gets or sets the cleared unidentified.</summary>
        /// <value>The cleared unidentified.</value>
        IResourceColor ClearedUnidentifiedColor { get; set; }

        /// <summary>Gets or sets the rejected unidentified.</summary>
        /// <value>The rejected unidentified.</value>
        IResourceColor RejectedUnidentifiedColor { get; set; }

        /// <summary>Gets or sets the unknown unidentified.</summary>
        /// <value>The unknown unidentified.</value>
        IResourceColor UnknownUnidentifiedColor { get; set; }

        /// <summary>Gets or sets the timeout unidentified.</summary>
        /// <value>The timeout unidentified.</value>
        IResourceColor TimeoutUnidentifiedColor { get; set; }

        /// <summary>Gets or sets the product to use.
        /// </summary>
        IProductShape ProductShape { get; set; }

        /// <summary>Gets or sets the menu to use.
        /// </summary>
        IResourceMenu ProductMenu { get; set; }

        /// <summary>Gets the conveyor type defined in the component manager</summary>
        IEquipmentTypeConveyor ConveyorType { get; }

        /// <summary>Gets the product type defined in the component manager</summary>
        IEquipmentTypeProduct ProductType { get; }

        /// <summary>Gets the SimulationRunningState.
        /// </summary>
        SimulationRunningState SimulationState { get; }

        /// <summary>Gets the simulation running state as string.
        /// </summary>
        string SimulationStateToString { get; }

        /// <summary>Gets the simulation is running state.
        /// </summary>
        bool SimulationIsRunning { get; }

        /// <summary>Tell the renderer to start building the SceneGraph from the model file imported
        /// by the call to engine SetupScenegraph</summary>
        bool IsRenderingEnabled { get; set; }

        /// <summary>Gets the product manager.
        /// </summary>
        IProductManager Products { get; }

        /// <summary>Gets the Full path file name of the solution.
        /// </summary>
        string FullPathName { get; }

        /// <summary>Gets the Configure string.</summary>
        /// <value>The configure string.</value>
        string ConfigString { get; }

        /// <summary>Gets the type of the context.</summary>
        /// <value>The type of the context.</value>
        ContextType ContextType { get; }

        /// <summary>Gets the window manager.</summary>
        /// <value>The windows.</value>
        IWindowManager Windows { get; }

        /// <summary>Gets the frame manager.
        /// </summary>
        /// <value>The Native container.</value>
        IFrameManager Frames { get; }

        /// <summary>Gets the camera manager.
        /// </summary>
        /// <value>The camera.</value>
        ICameraManager Cameras { get; }

        /// <summary>Gets the User Manager.
        /// </summary>
        /// <value>The Users.</value>
        IUserManager Users { get; }

        /// <summary>Gets the Role Manager.
        /// </summary>
        /// <value>The Roles.</value>
        IRoleManager Roles { get; }

        /// <summary>Gets the Permission Manager.
        /// </summary>
        /// <value>The Permissions.</value>
        IPermissionManager Permissions { get; }

        /// <summary>Gets the system properties manager.</summary>
        /// <value>The system properties.</value>
        ISystemPropertyManager SystemProperties { get; }

        /// <summary>Gets the flashing color service handel and optimise the processing of flashing colours state, in relation with the simultion time.</summary>
        IFlashingColorService FlashingColorService { get; }

        /// <summary>Gets the project file extension.
        /// </summary>
        string ProductExtension { get; }

        /// <summary>Gets the Product Path.
        /// </summary>
        string ProductPath { get; }

        /// <summary>Temporary do not load tags from file (used for validation optimisation).
        /// </summary>
        bool DoNotLoadTags { get; set; }

        /// <summary>Temporary do not load alarms from file (used for validation optimisation).
        /// </summary>
        bool DoNotLoadAlarms { get; set; }

        /// <summary>Provides access to the Talnedor Live Value API
        /// </summary>
        ILiveValueService LiveValueService { get; set; }

        /// <summary>Gets the Throughput of the system.
        /// </summary>
        decimal Throughput { get; }

        /// <summary>Gets a value indicating whether [experimental mode].</summary>
        /// <value><c>true</c> if [experimental mode]; otherwise, <c>false</c>.</value>
        bool ExperimentalMode { get; }

        /// <summary>Start simulation, used in the desinger Client interface only</summary>
        void StartClientSimulation();
        /// <summary>Import the properties from a CSV file .</summary>
        /// <param name="fileName">CSV file .</param>
        /// <param name="errorList">The error list.</param>
        void ImportProperties(string fileName, ref List<string> errorList);

        /// <summary>Import the properties from a line of a CSV file.</summary>
        /// <param name="propertyDisplayNames">The property display names.</param>
        /// <param name="line">The line.</param>
        /// <param name="lineIndex">Index of the line.</param>
        /// <param name="errorList">The error list.</param>
        void ImportPropertiesLine(ref List<string> propertyDisplayNames, string line, int lineIndex, ref List<string> errorList);

        /// <summary>Import a FEO Model
        /// </summary>
        /// <param name="fileName">The file name.</param>
        /// <param name="modelType">The default control mode.</param>
        /// <param name="defaultControlMode">Mode when importing the model</param>
        /// <param name="options">ImportOption Enum
        ///     IsStatic  = 0d, Lets the renderer know which part of the model it is importing
        ///     ControlMode  = 1, Mode when importing the model</param>
        void ImportModel(string fileName, string modelType, int defaultControlMode, int options);

        /// <summary>Return the translated resources text.
        /// </summary>
        string ResolveResourceText(ILanguage language, string text);

        /// <summary>Return all the text from textsource and textkey that match the specified text (formated @[Source::Key]_ up to 5 parameters).
        /// </summary>
        List<string> ResolveAllResourceText(string text);

        /// <summary>Gets the object manager.</summary>
        /// <param name="obj">The object.</param>
        /// <returns></returns>
        IBaseManager GetObjectManager(IBaseObject obj);

        /// <summary>Connects each conveyor to the conveyor or chute that starts where it ends.</summary>
        /// <param name="progressCallback">The progress callback.</param>
        void ConnectEquipment(Action<int, string> progressCallback = null);

        /// <summary>Creates the open GL view.</summary>
        /// <param name="handle">The handle.</param>
        /// <param name="viewType">Type of the view.</param>
        /// <param name="name">The name.</param>
        /// <param name="withAxis">if set to <c>true</c> to add the the axis widget.</param>
        /// <returns></returns>
        IMView3D CreateOpenGLView(IntPtr handle, View3DType viewType, string name, bool withAxis);

        #region Simulation run methods

        /// <summary>Starts the simulation
        /// </summary>
        /// <param name="enableReplayRecording">select to record the simulation playback</param>
        void StartSimulation(bool enableReplayRecording = false);

        /// <summary>Starts the simulation.</summary>
        void StartSimulation(DateTime startTime, bool enableReplayRecording = false);

        /// <summary>Pause or rusume simulation.</summary>
        void PauseResumeSimulation();

        /// <summary>Stops the simulation.
        /// </summary>
        void StopSimulation();

        /// <summary>Stops the simulation.</summary>
        /// <param name="silent">Stop this engine silently ie without the event bound to the engine
        /// like showing a windows of parameters (only used when stopping a simulation in a
        /// process chain)</param>
        void StopSimulation(bool silent);

        /// <summary>Gets or sets the warp speed.</summary>
        /// <value>The warp speed.</value>
        double WarpSpeed { get; set; }

        /// <summary>Gets the simulation time.</summary>
        /// <value>The simulation time.</value>
        long SimulationTime { get; }

        /// <summary>Gets the simulation date time.</summary>
        /// <value>The date time.</value>
        DateTime SimulationDateTime { get; }

        /// <summary>Gets the time when the simulation has been started</summary>
        /// <value>The date time.</value>
        DateTime SimulationStartedDateTime { get; }

        /// <summary>Gets the warp speed.</summary>
        /// <param name="actual">The actual.</param>
        /// <param name="required">The required.</param>
        void GetWarpSpeeds(out double actual, out double required);

        /// <summary>The desire refresh frame rate.
        /// </summary>
        /// <param name="cap">The cap.</param>
        void SetFrameRateCap(int cap);

        /// <summary>Gets the size of the event queue.</summary>
        /// <value>The size of the event queue.</value>
        int EventQueueSize { get; }

        /// <summary>Dump the event queue to the file.</summary>
        /// <param name="file">The file.</param>
        void DumpEventQueue(string file);

        #endregion Simulation run methods

        /// <summary>Calls a simulation script function with no parameters.</summary>
        /// <param name="functionName">Name of the function.</param>
        void CallSimulationScriptFunction(string functionName);

        /// <summary>Calls a simulation script function with parameters.</summary>
        /// <param name="functionName">Name of the function.</param>
        /// <param name="caller">The object that is calling the function.</param>
        /// <param name="parameters">A comma separated list of parameters.</param>
        void CallSimulationScriptFunction(string functionName, IBaseEquipment caller, string parameters);

        /// <summary>Gets the performance stats, may cause a performance drop.</summary>
        string GetPerformanceStats();

        /// <summary>Gets stats for the event processor.</summary>
        string GetEventProcessorStats();

        /// <summary>Starts profiling events for performance measuring.</summary>
        void StartProfilingEvents();

        /// <summary>Stop profiling events and logs the profiling data to a supplied file.</summary>
        /// <param name="file">The file.</param>
        void StopProfilingEvents(string file);
    }
}
