namespace FENRATRA.Talnedor
{
    using FENRATRA.Talnedor.Converters;
    using FENRATRA.Talnedor.Equipment;
    using FENRATRA.Talnedor.Exceptions;
    using FENRATRA.Talnedor.Interop;
    using FENRATRA.Talnedor.SceneGraph;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;
    using Path = System.IO.Path;
    using System.Linq;
    using System.Text;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;

    /// <summary>This is the base project class for the Talnedor Integrator, Designer and Operator.
    /// It provides elements to handle the 3D model, SceneGraph, FEOs and most of what is relative to Talnedor.</summary>
    /// <seealso cref="FENRATRA.Talnedor.ISym3Project" />
    public class Sym3BaseProject : FENRATRA.BaseProject, FENRATRA.Talnedor.ISym3Project
    {
        /// <summary>
        /// Half-width of the tolerance box IsConnected uses to match one equipment's end point to
        /// another's start point, in the same units as the X/Y/Z coordinates. A start at (10, 5, 1)
        /// accepts any end with X in [9.8, 10.2), Y in [4.8, 5.2) and Z in [0.8, 1.2).
        /// </summary>
        public static readonly double DISTANCE_OFFSET = 0.2;

        /// <summary>Version of the talnedor.core.dll. Should be incremented every time parsing is changed.
        /// This will set the Project file version to this value.
        /// Older Integrator is able to open the file with new strcuture
        /// But its not able to read the new information, for example the resource HMI and style properties.</summary>
        public static int PROJECT_WRITE_VERSION = 8;

        /// <summary>The wrapper scene graph</summary>
        protected SceneGraphWrapper wrapperSceneGraph = null;

        /// <summary>The Global Project Settings</summary>
        protected GlobalProjectSettings globalProjectSettings = null;

        /// <summary>The simulation context</summary>
        protected ISimulationContext simulationContext = null;

        /// <summary>The running state of the simulation</summary>
        protected SimulationRunningState m_simulationRunningState = SimulationRunningState.SimulationStopped;

        /// <summary>The view manager</summary>
        protected IViewManager viewManager = null;

        /// <summary>The equipment manager</summary>
        protected IEquipmentManager component3DManager = null;

        /// <summary>The type manager, contain all the component used in 3D file</summary>
        protected ITypeManager typeManager = null;

        /// <summary>The report manager</summary>
        protected IReportManager reportManager;

        /// <summary>The user equipment type manager</summary>
        protected IMyEquipmentTypeManager userEquipmentTypeManager = null;

        /// <summary>The product manager</summary>
        protected IProductShapeManager productShapeManager;

        /// <summary>The system property manager</summary>
        protected ISystemPropertyProjectManager systemPropertyManager = null;

        /// <summary>The property change manager</summary>
        protected IPropertyChangeManager propertyChangeManager = null;

        /// <summary>The color manager</summary>
        protected IResourceColorManager colorManager = null;

        /// <summary>The texts manager</summary>
        protected IResourceTextManager textManager = null;

        /// <summary>The hot key manager</summary>
        protected IHotKeyManager hotKeyManager = null;

        /// <summary>The device manager</summary>
        protected IProgammableLogicControlManager deviceManager = null;

        /// <summary>The database manager</summary>
        protected IDatabaseDeviceManager databaseManager = null;

        /// <summary>The user defined type manager</summary>
        protected IUserDefinedTypeManager userDefinedTypeManager = null;

        /// <summary>The message manager</summary>
        protected IMessageManager messageManager = null;

        /// <summary>The device IO manager</summary>
        protected IDeviceIOManager deviceIOManager = null;

        /// <summary>The action manager</summary>
        protected IActionService actionManager = null;

        /// <summary>The layer manager</summary>
        protected ILayerManager layerManager = null;

        /// <summary>The logical processor manager</summary>
        protected ILogicalProcessorManager logicalProcessorManager = null;

        /// <summary>The web services manager, use with the restfull module</summary>
        protected IServiceManager webServiceManager = null;

        /// <summary>The sub system manager</summary>
        protected ISubSystemManager subSystemManager = null;

        /// <summary>The simulation script manager</summary>
        protected ISimulationScriptManager simulationScriptManager = null;

        /// <summary>The server script manager, used when in Operator mode</summary>
        protected IServerScriptManager serverScriptManager = null;

        /// <summary>The client script manager, used when in Designer mode</summary>
        protected IClientScriptManager clientScriptManager = null;

        /// <summary>The macro manager</summary>
        protected IMacroManager macroManager = null;

        /// <summary>The product manager</summary>
        protected IProductManager productManager = null;

        /// <summary>The dynamic color service manages the autonomous coloring of the equipment based on theire state</summary>
        private DynamicColorService dynamicColorService = null;

        /// <summary>The flashing color service handel & optimise the processing of flashing colours state, in relation with the simultion time</summary>
        protected IFlashingColorService flashingColorService = null;

        /// <summary>The time when the simulation has been started</summary>
        protected DateTime simulationStartedTime;

        /// <summary>The frame manager</summary>
        protected IFrameManager frameManager = null;

        /// <summary>The camera manager</summary>
        protected ICameraManager cameraManager = null;

        /// <summary>
        /// The managers from here down have no summary of their own. They start null and stay null
        /// unless something outside this class assigns them, so every accessor that exposes them
        /// can return null.
        /// </summary>
        protected IWindowManager windowManager = null;

        protected IResourceImageManager resourceImageManager = null;

        protected IResourceAudioManager resourceAudioManager = null;

        protected IResourceMenuManager resourceMenuManager = null;

        protected IUserManager userManager = null;

        protected IRoleManager roleManager = null;

        protected IPermissionManager permissionManager = null;

        protected ITagManager tagManager = null;

        protected IDatalogManager datalogManager = null;

        protected IAlarmManager alarmManager = null;

        protected IAlarmPriorityManager alarmPriorityManager = null;

        protected IDataSourceManager dataSourceManager = null;

        protected IDataSourceIOManager dataSourceIOManager = null;

        protected ITemplateManager templateManager = null;

        protected ILanguageManager languageManager = null;

        /// <summary>The active language</summary>
        private ILanguage _CurrentLanguage;

        /// <summary>The GUI ID of the device</summary>
        private string GUID_PLC_Emulation_CIP = null;

        /// <summary>The internal id of the device</summary>
        private const int Internal_Device_PLC_Emulation_CIP_ID = 99991;

        /// <summary>Indicates whether a simulation context has to be created</summary>
        protected bool m_createSimulationContext = true;

        /// <summary>The configure string</summary>
        protected string configString = "";

        // Subsystems counters

        protected int nbDataSources = 0;
        /// <summary>
        /// The nb* counters are only declared and zeroed in this class. Nothing here reads or
        /// updates them.
        /// </summary>
        protected int nbTags = 0;
        protected int nbDataLogs = 0;
        protected int nbAlarms = 0;

        protected int nbAlarmsPriority = 0;
        protected int nbWindows = 0;
        protected int nbFrames = 0;
        protected int nbCameras = 0;

        protected int nbColors = 0;
        protected int nbImages = 0;
        protected int nbAudios = 0;
        protected int nbMenus = 0;

        protected int nbMaps = 0;
        protected int nbUsers = 0;
        protected int nbPermissions = 0;
        protected int nbStyles = 0;

        protected int nbAnimators = 0;
        protected int nbMessageSource = 0;
        protected int nbMessageDefinitions = 0;

        /// <summary>Type of context depending on the software used</summary>
        internal ContextType contextType;

        /// <summary>Initializes a new instance of the <see cref="Sym3BaseProject"/> class.
        /// </summary>
        /// <param name="units">The distance units</param>
        public Sym3BaseProject(DistanceUnit units) : base(units)
        {
            // A new project starts at the current write version, so saving it without opening a
            // file writes the newest structure.
            m_projectFileVersion = PROJECT_WRITE_VERSION;

            // The exception handler is installed in the constructor, so it is in place before Init
            // creates any manager.
            DebugTools.SetExceptionHandler();

            this.m_name = "New Project";

            // The base class keeps a reference back to this derived instance. It must be set
            // before any manager is created, because managers receive the project.
            this.baseProject = this;

            // Settings exist from construction on, so SaveSolutionFileSpecific and
            // ReadSolutionFileSpecific never see them null on a constructed project.
            this.globalProjectSettings = new GlobalProjectSettings(this);

            // Every project has its version history, off until enabled; saving and opening go
            // through its working directory.
            this.VersionControl = new GitVersionControl(this, false);
        }

        /// <summary>Initializes the specified disable3d.</summary>
        /// <param name="disable3d">if set to <c>true</c> [disable3d].</param>
        /// <param name="experimentalMode"></param>
        public virtual void Init(bool disable3d = false, bool experimentalMode = false)
        {
            // Both flags have private setters and are assigned only here, so they must be decided
            // before Init and cannot change afterwards.
            this.ExperimentalMode = experimentalMode;

            this.Is3dDisable = disable3d;

            // Init resets the current version to the write version even if a file version was read
            // earlier.
            m_currentProjectVersion = Sym3BaseProject.PROJECT_WRITE_VERSION;

            // The type manager is cast to the concrete TypeManager to call Init. This only works
            // while the factory returns that class.
            this.typeManager = Factory.CreateTypeManager();
            ((TypeManager)this.typeManager).Init(this);

            // Each manager is registered with AddManager. Open, SaveAs and SaveSubSystems walk
            // that collection, so a manager that is not added is neither loaded nor saved. The
            // type manager is the exception and is handled separately in those methods.
            this.simulationScriptManager = Factory.CreateSimulationScriptManager(this);
            this.AddManager(this.simulationScriptManager);

            this.layerManager = Factory.CreateLayerManager(this);
            this.AddManager(this.layerManager);

            this.subSystemManager = Factory.CreateSubSystemManager(this);
            this.AddManager(this.subSystemManager);
        }

        /// <summary>Gets a value indicating whether this instance is designer.</summary>
        /// <value><c>true</c> if this instance is designer; otherwise, <c>false</c>.</value>
        public bool IsDesignerProject
        {
            // All three Is*Project flags compare the same Product value, so at most one of them is
            // true.
            get { return this.Product == Sym3SuiteProduct.Sym3Designer; }
        }

        /// <summary>Gets a value indicating whether this instance is integrator.</summary>
        /// <value><c>true</c> if this instance is integrator; otherwise, <c>false</c>.</value>
        public bool IsIntegratorProject
        {
            get { return this.Product == Sym3SuiteProduct.Sym3Integrator; }
        }

        /// <summary>Gets a value indicating whether this instance is operator.</summary>
        /// <value><c>true</c> if this instance is operator; otherwise, <c>false</c>.</value>
        public bool IsOperatorProject
        {
            get { return this.Product == Sym3SuiteProduct.Sym3Operator; }
        }

        /// <summary>Gets the name of the full path.</summary>
        /// <value>The name of the full path.</value>
        public string FullPathName
        {
            get
            {
                return base.FileName;
            }
        }

        /// <summary>Gets or sets a value indicating whether [is3 d disable].</summary>
        /// <value><c>true</c> if [is3 d disable]; otherwise, <c>false</c>.</value>
        public bool Is3dDisable { get; private set; }

        /// <summary>Gets the Talnedor product id.</summary>
        /// <value>The product identifier.</value>
        public virtual int ProductId
        {
            get
            {
                // The numeric value of the Product enum. Renumbering the enum changes this id.
                return (int)base.Product;
            }
        }

        /// <summary>Gets the Project Configure String.
        /// </summary>
        public virtual string ConfigString
        {
            // The base class returns an empty string for ConfigString, ProductExtension and
            // ProductPath. Derived products override them.
            get { return ""; }
        }

        /// <summary>Gets the solution file extension for this type of talnedor project.
        /// </summary>
        public virtual string ProductExtension
        {
            get { return ""; }
        }

        /// <summary>Gets the product path.
        /// </summary>
        public virtual string ProductPath
        {
            get { return ""; }
        }

        /// <summary>Gets the type of the context.</summary>
        /// <value>The type of the context.</value>
        public virtual ContextType ContextType
        {
            get { return this.contextType; }
        }

        #region Events

        /// <summary>Occurs when the import model is completed.</summary>
        public virtual event ImportModelCompletedEventHandler OnImportModelCompleted;

        /// <summary>Occurs when [on simulation state changing].</summary>
        public virtual event SimulationStateChangingEventHandler OnSimulationStateChanging;

        /// <summary>Occurs when [on simulation state changed].</summary>
        public virtual event SimulationStateChangedEventHandler OnSimulationStateChanged;

        /// <summary>Occurs when [on simultion warp speed change].</summary>
        public virtual event SimultionWarpSpeedChange OnSimultionWarpSpeedChange;

        /// <summary>Occurs when [on simulation context changed].</summary>
        public virtual event SimulationContextChanged OnSimulationContextChanged
        {
            // The add and remove accessors are empty, so handlers attached here are dropped and
            // never invoked.
            add { }
            remove { }
        }

        #endregion

        #region Accessors

        /// <summary>Gets the property change manager.</summary>
        /// <value>The property change manager.</value>
        public virtual IPropertyChangeManager PropertyChangeManager
        {
            get { return this.propertyChangeManager; }
        }

        /// <summary>Gets the simulation context.</summary>
        /// <value>The simulation context.</value>
        public virtual ISimulationContext SimulationContext
        {
            get { return this.simulationContext; }
        }

        /// <summary>Gets the renderer.</summary>
        /// <value>The renderer.</value>
        public IRenderer Renderer
        {
            get
            {
                // Returns null while no simulation context exists, for example before one is
                // created or after ReleaseManagedResources.
                if (this.simulationContext == null)
                {
                    return null;
                }

                return this.simulationContext.Renderer;
            }
        }

        /// <summary>Gets the "Scene Graph", wrapper used for rigidbody phisics. </summary>
        public SceneGraphWrapper Engine3D
        {
            get { return this.wrapperSceneGraph; }
        }

        /// <summary>Gets the equipment manager.</summary>
        /// <value>The equipment.</value>
        public virtual IEquipmentManager Equipment
        {
            get { return this.component3DManager; }
        }

        /// <summary>Gets the user equipment types manager.</summary>
        /// <value>The my types.</value>
        public IMyEquipmentTypeManager UserEquipmentTypes
        {
            // Routed through the virtual MyEquipmentTypes, so an override there also changes this
            // accessor.
            get { return this.MyEquipmentTypes; }
        }

        /// <summary>Gets the equipment types manager.</summary>
        /// <value>The my types.</value>
        public virtual IMyEquipmentTypeManager MyEquipmentTypes
        {
            get { return this.userEquipmentTypeManager; }
        }

        /// <summary>Gets the product shapes manager.</summary>
        public virtual IProductShapeManager ProductShapes
        {
            get { return this.productShapeManager; }
        }

        /// <summary>Gets the product shapes manager.</summary>
        /// <value>The my types.</value>
        public virtual IProductShapeManager ProductShapeManager
        {
            get { return this.productShapeManager; }
        }

        /// <summary>Gets the Action service.
        /// </summary>
        public virtual IActionService ActionService
        {
            get { return this.actionManager; }
        }

        /// <summary>Gets the macros.
        /// </summary>
        public virtual IMacroManager Macros
        {
            get { return this.macroManager; }
        }

        /// <summary>Gets the hot keys.
        /// </summary>
        public virtual IHotKeyManager HotKeys
        {
            get { return this.hotKeyManager; }
        }

        /// <summary>Gets the resource colors manager.</summary>
        public virtual IResourceColorManager Colors
        {
            get { return this.colorManager; }
        }

        /// <summary>Gets the resource text manager.</summary>
        public virtual IResourceTextManager Texts
        {
            get { return this.textManager; }
        }

        /// <summary>Gets the SymCos processor manager.
        /// </summary>
        public virtual ILogicalProcessorManager LogicalProcessors
        {
            get { return this.logicalProcessorManager; }
        }

        /// <summary>Gets the programable logic control manager.</summary>
        public virtual IProgammableLogicControlManager Devices
        {
            get { return this.deviceManager; }
        }

        /// <summary>Gets the database devices manager.</summary>
        public virtual IDatabaseDeviceManager Databases
        {
            get { return this.databaseManager; }
        }

        /// <summary>Gets the device IO manager.</summary>
        public virtual IDeviceIOManager DeviceIOs
        {
            get { return this.deviceIOManager; }
        }

        /// <summary>Gets the Web services service default service.
        /// </summary>
        public virtual IServiceManager Services
        {
            get { return this.webServiceManager; }
        }

        /// <summary>Gets the sub systems.
        /// </summary>
        public virtual ISubSystemManager SubSystems
        {
            get { return this.subSystemManager; }
        }

        /// <summary>Gets all the device i os.</summary>
        /// <returns></returns>
        public ObservableCollection<IBaseObject> GetAllDeviceIOs()
        {
            // Returns a new empty collection instead of null, so callers can enumerate the result
            // without a check. Changes to that empty collection are not kept anywhere.
            if (this.DeviceIOs == null)
            {
                return new ObservableCollection<IBaseObject>();
            }

            return this.DeviceIOs.Objects;
        }

        /// <summary>Gets the user defined types.</summary>
        public IUserDefinedTypeManager DataTypes
        {
            get { return this.userDefinedTypeManager; }
        }

        /// <summary>Gets the messages.</summary>
        public IMessageManager Messages
        {
            get { return this.messageManager; }
        }

        /// <summary>Gets the resource images.</summary>
        public IResourceImageManager Images
        {
            get { return this.resourceImageManager; }
        }

        /// <summary>Gets the audios.</summary>
        public IResourceAudioManager Audios
        {
            get { return this.resourceAudioManager; }
        }

        /// <summary>Gets the menus.</summary>
        public IResourceMenuManager Menus
        {
            get { return this.resourceMenuManager; }
        }

        /// <summary>Gets the component manager.</summary>
        public ITypeManager ComponentManager
        {
            get { return this.typeManager; }
        }

        /// <summary>Gets the component manager.</summary>
        public ITypeManager Types
        {
            get { return this.typeManager; }
        }

        /// <summary>Gets the report type manager.</summary>
        /// <value>The component manager.</value>
        public IReportManager Reports
        {
            get { return this.reportManager; }
        }

        /// <summary>Gets the simulation script manager.</summary>
        public virtual ISimulationScriptManager SimulationScripts
        {
            get { return this.simulationScriptManager; }
        }

        /// <summary>Gets the  client script manager.</summary>
        public virtual IClientScriptManager ClientScripts
        {
            get { return this.clientScriptManager; }
        }

        /// <summary>Gets the server script manager.</summary>
        public virtual IServerScriptManager ServerScripts
        {
            get { return this.serverScriptManager; }
        }

        /// <summary>Gets the layer manager.</summary>
        public virtual ILayerManager Layers
        {
            get { return this.layerManager; }
        }

        /// <summary>Gets the view manager.</summary>
        public IViewManager Views
        {
            get { return this.viewManager; }
        }

        /// <summary>Gets or sets the line stopped.</summary>
        /// <value>The line stopped.</value>
        public IResourceColor LineStoppedColor
        {
            get
            {
                // The line colours are stored on the "Conveyor" equipment type, not on the
                // project. If that type is missing, the getter returns null and the setter drops
                // the value but still raises PropertyChanged.
                if (this.ConveyorType == null)
                {
                    return null;
                }

                return this.ConveyorType.LineStoppedColor;
            }

            set
            {
                if (this.ConveyorType != null)
                {
                    this.ConveyorType.LineStoppedColor = value;
                }

                this.NotifyPropertyChanged("LineStoppedColor");
            }
        }

        /// <summary>Gets or sets the line running forward.</summary>
        /// <value>The line running forward.</value>
        public IResourceColor LineRunningForwardColor
        {
            get
            {
                if (this.ConveyorType == null)
                {
                    return null;
                }

                return this.ConveyorType.LineRunningForwardColor;
            }

            set
            {
                if (this.ConveyorType != null)
                {
                    this.ConveyorType.LineRunningForwardColor = value;
                }

                this.NotifyPropertyChanged("LineRunningForwardColor");
            }
        }

        /// <summary>Gets or sets the line running backward.</summary>
        /// <value>The line running backward.</value>
        public IResourceColor LineRunningBackwardColor
        {
            get
            {
                if (this.ConveyorType == null)
                {
                    return null;
                }

                return this.ConveyorType.LineRunningBackwardColor;
            }

            set
            {
                if (this.ConveyorType != null)
                {
                    this.ConveyorType.LineRunningBackwardColor = value;
                }

                this.NotifyPropertyChanged("LineRunningBackwardColor");
            }
        }

        /// <summary>Gets or sets the cleared identified.</summary>
        /// <value>The cleared identified.</value>
        public IResourceColor ClearedIdentifiedColor
        {
            get
            {
                // The product colours, shape and menu are stored on the "Product" equipment type.
                // Like the conveyor colours, a set without that type is dropped and still raises
                // the notification.
                if (this.ProductType == null)
                {
                    return null;
                }

                return this.ProductType.ClearedIdentifiedColor;
            }

            set
            {
                if (this.ProductType != null)
                {
                    this.ProductType.ClearedIdentifiedColor = value;
                }

                this.NotifyPropertyChanged("ClearedIdentifiedColor");
            }
        }

        /// <summary>Gets or sets the rejected identified.</summary>
        /// <value>The rejected identified.</value>
        public IResourceColor RejectedIdentifiedColor
        {
            get
            {
                if (this.ProductType == null)
                {
                    return null;
                }

                return this.ProductType.RejectedIdentifiedColor;
            }

            set
            {
                if (this.ProductType != null)
                {
                    this.ProductType.RejectedIdentifiedColor = value;
                }

                this.NotifyPropertyChanged("RejectedIdentifiedColor");
            }
        }

        /// <summary>Gets or sets the unknow identified.</summary>
        /// <value>The unknown identified.</value>
        public IResourceColor UnknownIdentifiedColor
        {
            get
            {
                if (this.ProductType == null)
                {
                    return null;
                }

                return this.ProductType.UnknownIdentifiedColor;
            }

            set
            {
                if (this.ProductType != null)
                {
                    this.ProductType.UnknownIdentifiedColor = value;
                }

                this.NotifyPropertyChanged("UnknownIdentifiedColor");
            }
        }

        /// <summary>Gets or sets the timeout identified.</summary>
        /// <value>The timeout identified.</value>
        public IResourceColor TimeoutIdentifiedColor
        {
            get
            {
                if (this.ProductType == null)
                {
                    return null;
                }

                return this.ProductType.TimeoutIdentifiedColor;
            }

            set
            {
                if (this.ProductType != null)
                {
                    this.ProductType.TimeoutIdentifiedColor = value;
                }

                this.NotifyPropertyChanged("TimeoutIdentifiedColor");
            }
        }

        /// <summary>Gets or sets the cleared unidentified.</summary>
        /// <value>The cleared unidentified.</value>
        public IResourceColor ClearedUnidentifiedColor
        {
            get
            {
                if (this.ProductType == null)
                {
                    return null;
                }

                return this.ProductType.ClearedUnidentifiedColor;
            }

            set
            {
                if (this.ProductType != null)
                {
                    this.ProductType.ClearedUnidentifiedColor = value;
                }

                this.NotifyPropertyChanged("ClearedUnidentifiedColor");
            }
        }

        /// <summary>Gets or sets the rejected unidentified.</summary>
        /// <value>The rejected unidentified.</value>
        public IResourceColor RejectedUnidentifiedColor
        {
            get
            {
                if (this.ProductType == null)
                {
                    return null;
                }

                return this.ProductType.RejectedUnidentifiedColor;
            }

            set
            {
                if (this.ProductType != null)
                {
                    this.ProductType.RejectedUnidentifiedColor = value;
                }

                this.NotifyPropertyChanged("RejectedUnidentifiedColor");
            }
        }

        /// <summary>Gets or sets the unknown unidentified.</summary>
        /// <value>The unknown unidentified.</value>
        public IResourceColor UnknownUnidentifiedColor
        {
            get
            {
                if (this.ProductType == null)
                {
                    return null;
                }

                return this.ProductType.UnknownUnidentifiedColor;
            }

            set
            {
                if (this.ProductType != null)
                {
                    this.ProductType.UnknownUnidentifiedColor = value;
                }

                this.NotifyPropertyChanged("UnknownUnidentifiedColor");
            }
        }

        /// <summary>Gets or sets the timeout unidentified.</summary>
        /// <value>The timeout unidentified.</value>
        public IResourceColor TimeoutUnidentifiedColor
        {
            get
            {
                if (this.ProductType == null)
                {
                    return null;
                }

                return this.ProductType.TimeoutUnidentifiedColor;
            }

            set
            {
                if (this.ProductType != null)
                {
                    this.ProductType.TimeoutUnidentifiedColor = value;
                }

                this.NotifyPropertyChanged("TimeoutUnidentifiedColor");
            }
        }

        /// <summary>Gets or sets the product to use.
        /// </summary>
        public IProductShape ProductShape
        {
            get
            {
                if (this.ProductType == null)
                {
                    return null;
                }

                return this.ProductType.DefaultShape;
            }

            set
            {
                if (this.ProductType != null)
                {
                    this.ProductType.DefaultShape = value;
                }

                this.NotifyPropertyChanged("ProductShape");
            }
        }

        /// <summary>Gets or sets the menu to use.
        /// </summary>
        public IResourceMenu ProductMenu
        {
            get
            {
                if (this.ProductType == null)
                {
                    return null;
                }

                return this.ProductType.Menu;
            }

            set
            {
                if (this.ProductType != null)
                {
                    this.ProductType.Menu = value;
                }

                this.NotifyPropertyChanged("ProductMenu");
            }
        }

        /// <summary>Gets the conveyor type defined in the component manager</summary>
        public IEquipmentTypeConveyor ConveyorType
        {
            get
            {
                if (this.Types == null)
                {
                    return null;
                }

                // The type is looked up by name on every access, so repeated reads of the colour
                // properties each repeat the lookup. A type named "Conveyor" that does not
                // implement IEquipmentTypeConveyor yields null.
                return this.Types.GetEquipmentTypeByTypeName("Conveyor") as IEquipmentTypeConveyor;
            }
        }

        /// <summary>Gets the product type defined in the component manager</summary>
        public IEquipmentTypeProduct ProductType
        {
            get
            {
                if (this.Types == null)
                {
                    return null;
                }

                return this.Types.GetEquipmentTypeByTypeName("Product") as IEquipmentTypeProduct;
            }
        }

        /// <summary>Gets the window manager.</summary>
        /// <value>The windows.</value>
        public IWindowManager Windows
        {
            get { return this.windowManager; }
        }

        /// <summary>Gets the frame manager..</summary>
        /// <value>The frames.</value>
        public IFrameManager Frames
        {
            get { return this.frameManager; }
        }

        /// <summary>Gets the camera manager.</summary>
        public ICameraManager Cameras
        {
            get { return this.cameraManager; }
        }

        /// <summary>Gets the User Manager.</summary>
        /// <value>The Users.</value>
        public IUserManager Users
        {
            get { return this.userManager; }
        }

        /// <summary>Gets the Role Manager.</summary>
        /// <value>The Roles.</value>
        public IRoleManager Roles
        {
            get { return this.roleManager; }
        }

        /// <summary>Gets the Permission Manager.</summary>
        /// <value>The Permissions.</value>
        public IPermissionManager Permissions
        {
            get { return this.permissionManager; }
        }

        /// <summary>Gets the tag manager.
        /// </summary>
        public ITagManager Tags
        {
            get { return this.tagManager; }
        }

        /// <summary>Gets the datalog manager.
        /// </summary>
        public IDatalogManager Datalogs
        {
            get { return this.datalogManager; }
        }

        /// <summary>Gets the alarm manager.
        /// </summary>
        public IAlarmManager Alarms
        {
            get { return this.alarmManager; }
        }

        /// <summary>Gets the alarm priority manager.
        /// </summary>
        public IAlarmPriorityManager AlarmPriorities
        {
            get { return this.alarmPriorityManager; }
        }

        /// <summary>Gets the scan data source manager.
        /// </summary>
        public IDataSourceManager DataSources
        {
            get { return this.dataSourceManager; }
        }

        /// <summary>Gets the scan data source IO manager.
        /// </summary>
        public IDataSourceIOManager DataSourceIOs
        {
            get { return this.dataSourceIOManager; }
        }

        /// <summary>Gets the template manager.
        /// </summary>
        public ITemplateManager Templates
        {
            get { return this.templateManager; }
        }

        /// <summary>Gets the Languages manager.
        /// </summary>
        public ILanguageManager Languages
        {
            get { return this.languageManager; }
        }

        /// <summary>Gets or set the current language.
        /// </summary>
        public ILanguage CurrentLanguage
        {
            get
            {
                return this._CurrentLanguage;
            }
            set
            {
                // There is no equality check, so assigning the same language again still raises
                // PropertyChanged.
                this._CurrentLanguage = value;
                this.NotifyPropertyChanged("CurrentLanguage");
            }
        }

        /// <summary>Gets the project global settings.
        /// </summary>
        public IGlobalProjectSettings Settings
        {
            get { return this.globalProjectSettings; }
        }

        /// <summary>Return the translated resources text.
        /// </summary>
        public string ResolveResourceText(ILanguage language, string text)
        {
            // Without a text manager the input text comes back unchanged, and
            // ResolveAllResourceText returns an empty list.
            if (this.textManager == null)
            {
                return text;
            }

            return this.textManager.Resolve(language, text);
        }

        /// <summary>Return all the text from textsource and textkey that match the specified text (formated @[Source::Key]_ up to 5 parameters).
        /// </summary>
        public List<string> ResolveAllResourceText(string text)
        {
            if (this.textManager == null)
            {
                return new List<string>();
            }

            return this.textManager.ResolveAll(text);
        }

        /// <summary>The live value service.  keeps a list of all dataSource IO</summary>
        public ILiveValueService LiveValueService { get; set; }

        #endregion

        /// <summary>Gets the object manager.</summary>
        /// <param name="obj">The object.</param>
        /// <returns></returns>
        public override IBaseManager GetObjectManager(IBaseObject obj)
        {
            // Tests run top to bottom and the first matching interface wins. An object that
            // implements several of these interfaces goes to the earliest one, so reordering
            // changes which manager owns it. Anything not matched falls back to the base class
            // mapping.
            if (obj == null)
            {
                return null;
            }

            // equipement ibase
            if (obj is IBaseEquipment)
            {
                return this.component3DManager;
            }

            // resources
            if (obj is IResourceAudio)
            {
                return this.Audios;
            }

            if (obj is IResourceColor)
            {
                return this.Colors;
            }

            if (obj is IResourceText)
            {
                return this.Texts;
            }

            if (obj is IResourceImage)
            {
                return this.Images;
            }

            if (obj is IResourceMenu)
            {
                return this.Menus;
            }

            // component
            if (obj is ITypeMyEquipmentFromShape)
            {
                return this.MyEquipmentTypes;
            }

            if (obj is ITypeMyEquipmentFromType)
            {
                return this.MyEquipmentTypes;
            }

            return base.GetObjectManager(obj);
        }

        /// <summary>Connects each conveyor to the conveyor or chute that starts where it ends.</summary>
        /// <param name="progressCallback">The progress callback.</param>
        public void ConnectEquipment(Action<int, string> progressCallback = null)
        {
            // Progress counts finished conveyors, not connections made. With 40 conveyors, each
            // one completed adds 2 or 3 percent, up to 100.
            int current = 0;
            int total = this.Equipment.Conveyors.Count;

            // Conveyors are processed in parallel. Each iteration writes to its own first
            // conveyor, but it can also write ConnectionSource on a shared target, so two
            // conveyors ending at the same start race for that field.
            Parallel.ForEach(this.Equipment.Conveyors, (firstEquipment) =>
            {
                try
                {
                    double x, y, z, direction, tilt;
                    // The start pose is in world coordinates, including the parent composed
                    // equipment's offset and rotation when there is one.
                    this.GetEquipmentPosition(firstEquipment, out x, out y, out z, out direction, out tilt);

                    string firstEquipmentName = firstEquipment.Name;
                    if (firstEquipment.ConveyorType == FENRATRA.Talnedor.Equipment.ConveyorType.Sorter)
                    {
                        // Sorter sections are chained. Each GetCurveEndPoint call moves x, y and z
                        // forward by ref, so the final values are the end of the last section.
                        // Direction and tilt are the equipment's values plus each section's own,
                        // not accumulated from one section to the next.
                        foreach (ISorterSection sectionConveyor in firstEquipment.Sections)
                        {
                            double currentDirection = direction + sectionConveyor.Direction;
                            double currentTilt = tilt + sectionConveyor.Tilt;
                            ToolMath.GetCurveEndPoint(ref x, ref y, ref z, sectionConveyor.Arc, sectionConveyor.Length, currentTilt, currentDirection);
                        }
                    }
                    else if (firstEquipment.ConveyorType == FENRATRA.Talnedor.Equipment.ConveyorType.CurvedConveyor)
                    {
                        // Arc length = radius × angle in radians. A radius of 2 with a 90° arc
                        // gives 2 × π/2 ≈ 3.14.
                        double curveLength = firstEquipment.Radius * ToolMath.DegreeToRadian(firstEquipment.Arc);
                        // The curved and straight branches use the parent-adjusted tilt and
                        // direction from GetEquipmentPosition, matching the world start point.
                        ToolMath.GetCurveEndPoint(ref x, ref y, ref z, firstEquipment.Arc, curveLength, tilt, direction);
                    }
                    else
                    {
                        ToolMath.GetStraightEndPoint(ref x, ref y, ref z, firstEquipment.Length, tilt, direction);
                    }

                    // conveyors
                    foreach (IConveyor secondEquipment in this.Equipment.Conveyors)
                    {
                        // This skips only the same instance. A conveyor whose end meets its own
                        // start would otherwise link to itself.
                        if (object.ReferenceEquals(firstEquipment, secondEquipment))
                        {
                            continue;
                        }

                        if (this.IsConnected(firstEquipmentName, x, y, z, secondEquipment))
                        {
                            firstEquipment.ConnectionDestination = secondEquipment;
                            // The destination distance is 0, the start of the target. The source
                            // distance is the full length of this conveyor, its end point.
                            firstEquipment.ConnectionDestinationDistance = 0;
                            secondEquipment.ConnectionSource = firstEquipment;
                            secondEquipment.ConnectionSourceDistance = firstEquipment.Length;
                            // The return leaves only this conveyor's lambda. The first conveyor
                            // match wins, and chutes are tried only when no conveyor matched.
                            return;
                        }
                    }

                    // chutes
                    foreach (IChute chute in this.Equipment.Chutes)
                    {
                        if (this.IsConnected(firstEquipmentName, x, y, z, chute))
                        {
                            firstEquipment.ConnectionDestination = chute;
                            firstEquipment.ConnectionDestinationDistance = 0;
                            chute.ConnectionSource = firstEquipment;
                            chute.ConnectionSourceDistance = firstEquipment.Length;
                            return;
                        }
                    }
                }
                finally
                {
                    // The finally block runs on every path, including the early returns and
                    // exceptions, so the progress reaches 100 when all conveyors are done. It
                    // divides by total, but with no conveyors ForEach never runs the body.
                    Interlocked.Increment(ref current);
                    var progression = current * 100 / total;
                    progressCallback?.Invoke(progression, "Connecting Equipment...");
                }
            });
        }

        /// <summary>
        /// Returns a pose in world coordinates. Only conveyors inside an IComposedEquipment are
        /// adjusted. Other equipment returns its own fields unchanged.
        /// </summary>
        private void GetEquipmentPosition(IBaseEquipment sourceEquipment, out double x, out double y, out double z, out double direction, out double tilt)
        {
            x = sourceEquipment.X;
            y = sourceEquipment.Y;
            z = sourceEquipment.Z;
            direction = sourceEquipment.Direction;
            tilt = sourceEquipment.Tilt;

            if (sourceEquipment is IConveyor)
            {
                IBaseEquipment parent = sourceEquipment.Parent;
                if (parent != null && parent is IComposedEquipment)
                {
                    if (parent is IMerge)
                    {
                        // In some cases the dimentions (X, Y, Z) of the merge are not
                        // zero-based which incurs in the conveyors not being connected.
                        // Taking into account the dimentions of the merges
                        // correctly positions the conveyors.
                        double theta = ToolMath.DegreeToRadian(parent.Direction);

                        // Rotates the local (X, Y) by the merge's direction, then adds the merge
                        // origin. With direction 90° and local (1, 0), this gives (parent.X,
                        // parent.Y + 1). The y on the right-hand side is still the conveyor's
                        // local Y, because y is assigned only on the next line.
                        x = parent.X + ((sourceEquipment.X * System.Math.Cos(theta)) - (y * System.Math.Sin(theta)));
                        y = parent.Y + ((sourceEquipment.X * System.Math.Sin(theta)) + (y * System.Math.Cos(theta)));
                        z = z + parent.Z;
                    }
                    else
                    {
                        // Non-merge parents are a plain translation. The child's offset is not
                        // rotated by the parent's direction.
                        x = x + parent.X;
                        y = y + parent.Y;
                        z = z + parent.Z;
                    }

                    // Direction and tilt add up, so a 30° child in a 90° parent faces 120°.
                    direction = direction + parent.Direction;
                    tilt = tilt + parent.Tilt;
                }
            }
        }

        /// <summary>Return true if the source/end match the destination/start</summary>
        /// <param name="sourceName">The source name.</param>
        /// <param name="sourceEndX">The end x.</param>
        /// <param name="sourceEndY">The end y.</param>
        /// <param name="sourceEndZ">The end z.</param>
        /// <param name="destEquipment">The dest equipment.</param>
        /// <returns></returns>
        private bool IsConnected(string sourceName, double sourceEndX, double sourceEndY, double sourceEndZ, IBaseEquipment destEquipment)
        {
            double x, y, z, direction, tilt;
            this.GetEquipmentPosition(destEquipment, out x, out y, out z, out direction, out tilt);

            // Each axis is a half-open interval [c - 0.2, c + 0.2). An end lying exactly 0.2 above
            // the start coordinate does not match. The source name is not used in the test.
            if ((sourceEndX >= x - Sym3BaseProject.DISTANCE_OFFSET) && (sourceEndX < x + Sym3BaseProject.DISTANCE_OFFSET))
            {
                if ((sourceEndY >= y - Sym3BaseProject.DISTANCE_OFFSET) && (sourceEndY < y + Sym3BaseProject.DISTANCE_OFFSET))
                {
                    if ((sourceEndZ >= z - Sym3BaseProject.DISTANCE_OFFSET) && (sourceEndZ < z + Sym3BaseProject.DISTANCE_OFFSET))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        #region Import/Export

        /// <summary>Import the properties from a CSV file .</summary>
        /// <param name="fileName">CSV file .</param>
        /// <param name="errorList">The error list.</param>
        public void ImportProperties(string fileName, ref List<string> errorList)
        {
            // Failures are reported by appending to errorList, not by throwing. The caller must
            // pass a non-null list.
            if (this.SimulationIsRunning)
            {
                errorList.Add("Cannot open file, simulation is running.");
                return;
            }

            if (!System.IO.File.Exists(fileName))
            {
                errorList.Add("Cannot open file, file doesn't exist.");
                return;
            }

            System.IO.StreamReader reader = null;
            try
            {
                reader = new System.IO.StreamReader(fileName);
            }
            catch (Exception ex)
            {
                errorList.Add("Cannot open file. Reason: " + ex.Message);
                return;
            }

            // An empty file has no header line, and ReadLine returns null.
            string line = reader.ReadLine();
            if (line == null)
            {
                errorList.Add("Cannot read file, incorrect format");
                reader.Close();
                return;
            }

            // Split always returns at least one element, even for an empty line, so this length
            // check never fires. An empty header then fails the "Id" test below.
            string[] headers = line.Split(',');
            if (headers.Length == 0)
            {
                errorList.Add("Cannot read file, incorrect format");
                reader.Close();
                return;
            }

            // The comparison is exact and case-sensitive, with no trimming. A header starting "id"
            // or " Id" is rejected.
            if (headers[0] != "Id")
            {
                errorList.Add("Cannot read file, incorrect format, first column should be 'Id'");
                reader.Close();
                return;
            }

            // The names are the header columns after Id, in file order. FromCSV receives them
            // together with the whole line, including the Id column.
            List<string> propertiyDisplayName = new List<string>();
            for (int i = 1; i < headers.Length; i++)
            {
                propertiyDisplayName.Add(headers[i]);
            }

            // Numbering starts at 1 for the first data row, so the header is row 0 in the
            // messages.
            int indexLine = 1;

            // A failing line is recorded and skipped, and the import goes on. Objects updated by
            // earlier lines keep their new values.
            while ((line = reader.ReadLine()) != null)
            {
                try
                {
                    this.ImportPropertiesLine(ref propertiyDisplayName, line, indexLine, ref errorList);
                }
                catch (Exception)
                {
                    errorList.Add("Cannot read line " + indexLine);
                }
                indexLine++;
            }

            // The reader is closed only on paths that reach here. An exception outside the
            // per-line try leaves it open.
            reader.Close();
        }

        /// <summary>Import the properties from a line of a CSV file.</summary>
        /// <param name="propertyDisplayNames">The property display names.</param>
        /// <param name="line">The line.</param>
        /// <param name="lineIndex">Index of the line.</param>
        /// <param name="errorList">The error list.</param>
        public void ImportPropertiesLine(ref List<string> propertyDisplayNames, string line, int lineIndex, ref List<string> errorList)
        {
            // Blank and whitespace-only lines are skipped without an error entry.
            if (string.IsNullOrWhiteSpace(line))
            {
                return;
            }

            // get the list of string
            string[] values = line.Split(',');
            if (values.Length == 0)
            {
                return;
            }

            // find the device
            Guid id;
            // The first column must parse as a Guid. Any other value adds one error and ignores
            // the rest of the line.
            if (Guid.TryParse(values[0], out id) == false)
            {
                errorList.Add(string.Format("Line {0}: ID is incorrect", lineIndex));
                return;
            }

            IBaseObject baseObject = this.GetObjectById(id);
            if (baseObject == null)
            {
                errorList.Add(string.Format("Line {0}: object with ID ='{1}' not found", lineIndex, id.ToString()));
                return;
            }

            baseObject.FromCSV(ref propertyDisplayNames, line, lineIndex, ref errorList, ',');
        }

        #endregion

        /// <summary>Open the Project</summary>
        /// <param name="fileName">The file name.</param>
        /// <param name="callBack">The call back.</param>
        /// <param name="errorList">The error list.</param>
        /// <exception cref="System.ApplicationException">
        /// Cannot open project file, file doesn't exist.
        /// </exception>
        /// <exception cref="System.Exception">Cannot open project file, file is not valid.</exception>
        public override void Open(string fileName, ObjectReadCallback callBack, ref List<string> errorList)
        {
            // A missing file throws instead of filling errorList. Errors inside the managers do go
            // into errorList.
            if (!File.Exists(fileName))
            {
                throw new ApplicationException("Cannot open project file, file doesn't exist.");
            }

            // IsLoading stays true if anything below throws, because no finally resets it.
            this.IsLoading = true;

            ICompoundFile compoundFile = Factory.CreateCompoundFile();
            bool bret = compoundFile.Open(fileName);
            if (bret == false)
            {
                throw new Exception("Cannot open project file, file is not valid.");
            }

            // The solution section is read first, because it supplies the file version and the
            // settings pushed to the simulation context just below.
            this.ReadSolutionFile(ref compoundFile);

            // SET Integrator settings
            if (this.simulationContext != null)
            {
                this.simulationContext.SetUseImperial(Sym3DistanceUnit.UseImperialMeasurements);
                this.simulationContext.SetTouchingProductsDoNotUnblockSensors(this.m_TouchingProductsDoNotUnblockSensors);
                this.simulationContext.SetEncoderUpdateRateMS(this.m_EncoderUpdateRateMS);
                this.simulationContext.SetPhysicsFloorZLevel(this.m_PhysicsFloorZLevel);
                this.simulationContext.SetPhysicsProductDefaultFriction(this.m_PhysicsProductDefaultFriction);
                this.simulationContext.SetPhysicsProductDefaultMass(this.m_PhysicsProductDefaultMass);
                this.simulationContext.setPESensorDefaultHeight( this.m_PESensorDefaultHeight);
            }

            // Load all the managers
            ToolExecutingTime.Instance.Start(90);

            // Files of version 0 or 1 need the compatibility font data before any manager loads.
            if (this.m_projectFileVersion <= 1)
            {
                CompatibilityFonts.Instance.Load(ref compoundFile);
            }

            int executionKey = 100;

            string elapsed;
            List<string> mem = new List<string>();
            // Managers load in the order of the managers collection. ChangeDuplicateDeviceIDs runs
            // right after "Devices", so managers later in the order see the corrected ids.
            foreach (IBaseManager manager in this.managers.Values)
            {
                ToolExecutingTime.Instance.Start(executionKey);

                // The skips match on the display name strings, so renaming a manager's DisplayName
                // turns them off.
                if (manager.DisplayName == "Tags" && this.DoNotLoadTags)
                    continue;
                if (manager.DisplayName == "Alarms" && this.DoNotLoadAlarms)
                    continue;

                // This measures the change in private memory of the whole process around each
                // load, in KB. Other threads and the garbage collector affect the figure, so it is
                // only a rough indication.
                long beforeMem = (Process.GetCurrentProcess().PrivateMemorySize64 / 1024);
                int ret = manager.Load(ref compoundFile, callBack, ref errorList);
                long diffMem = (Process.GetCurrentProcess().PrivateMemorySize64 / 1024)-beforeMem;
                mem.Add("LOAD "+manager.DisplayName+" :"+diffMem+"kb");

                // executionKey starts at 100 and goes up by one per manager. The timers at 90 and
                // 91 are kept separate by never reaching those values.
                elapsed = ToolExecutingTime.Instance.Stop(executionKey++, "", false);
                this.TraceConsole(string.Format("Info - [{0}]: {1} objects loaded in {2}", manager.DisplayName, ret, elapsed));

                if (manager.DisplayName == "Devices")
                {
                    this.ChangeDuplicateDeviceIDs(ref errorList);
                }
            }

            foreach (var m in mem) {
                System.Console.WriteLine(m);
            }

            ToolExecutingTime.Instance.Start(91);

            // The type manager is not in the managers collection and loads after all of them.
            if (this.typeManager != null)
            {
                this.typeManager.Load(ref compoundFile, callBack, ref errorList);
            }

            elapsed = ToolExecutingTime.Instance.Stop(91, "", false);
            this.TraceConsole(string.Format("Info - Component Manager loaded in {0}", elapsed));

            // Old files keep styles as animators. Compatibility_Styles reads them only to trace
            // their names.
            if (base.ProjectFileVersion <= 1)
            {
                // Compatibility with last V1
                this.Compatibility_Styles(ref compoundFile, callBack, ref errorList);
            }

            elapsed = ToolExecutingTime.Instance.Stop(90, "", false);
            this.TraceConsole(string.Format("Info - TOTAL LOADING MANAGERS = {0}", elapsed));

            // Timer 90 is restarted to time the rest of the open after the managers have loaded.
            ToolExecutingTime.Instance.Start(90);

            // Reset the file name to avoid problem of overwriting of an existing solution when executing 
            // the 'SavewAs' command
            // This happen when creating a new project, then 'SaveAs' on the same project but with a different name
            this.FileName = fileName;

            // The incremental save name is set only on the first open. A later open of another
            // file keeps the earlier name.
            if (string.IsNullOrEmpty(this.incrementalSaveFileName))
            {
                this.incrementalSaveFileName = Path.GetFileNameWithoutExtension(fileName);
            }

            this.m_name = Path.GetFileNameWithoutExtension(fileName);

            // The working-copy check must run before Close. VersionControl.Refresh below uses the
            // same result once the file is closed.
            bool result = compoundFile.IsVCRepoExist();
            if (result)
            {
                if (this.ContextType == ContextType.Operator || this.Product == Sym3SuiteProduct.Sym3Designer || this.Product == Sym3SuiteProduct.Sym3Integrator)
                {
                    compoundFile.ExtractAll(this.VersionControl.WorkingDirectory, true);
                }
            }

            // Close comes before ApplyDefaultShape and EndSerialization, so those steps must not
            // read from the compound file.
            compoundFile.Close();

            if (this.typeManager != null)
            {
                IEquipmentTypeProduct product = this.typeManager.GetEquipmentTypeByTypeName("Product") as IEquipmentTypeProduct;
                if (product != null)
                {
                    product.ApplyDefaultShape();
                }
            }

            // The state is marked unmodified before EndSerialization. Any property change raised
            // inside EndSerialization can mark the project modified again.
            this.ModificationState = ProjectModificationState.Unmodified;

            foreach (IBaseManager manager in this.managers.Values)
            {
                manager.EndSerialization();
            }

            this.IsLoading = false;

            if (result)
            {
                if (this.ContextType == ContextType.Operator || this.Product == Sym3SuiteProduct.Sym3Designer || this.Product == Sym3SuiteProduct.Sym3Integrator)
                {
                    this.VersionControl.Refresh();
                }
            }
            elapsed = ToolExecutingTime.Instance.Stop(90, "", false);
            // The RSLinx check runs only in a 64-bit process. CheckForRSLinxDevices resets those
            // device types to "(None)", and the open still succeeds with a message in errorList.
            if (Environment.Is64BitProcess && this.CheckForRSLinxDevices()) {
                errorList.Add("RSLinx devices are not supported in 64-bit Integrator.");
            }
            // A full collection is forced to release the loading buffers before the project is
            // used.
            GC.Collect();
        }
        /// <summary>
        /// Returns true if at least one device was changed. All RSLinx devices are reset, not only
        /// the first. The match ignores case and accepts the text anywhere in the type name.
        /// </summary>
        private bool CheckForRSLinxDevices() {
            bool remove = false;

            if (this.Devices != null) {
                foreach (Device device in this.Devices) {
                    if (device != null && device.DeviceType.ToLower().Contains("rslinx")) {
                        remove = true;
                        device.DeviceType = "(None)";
                    }
                }
            }

            return remove;
        }

        /// <summary>
        /// Walks from the last device to the first. A device gets a new id when another device with
        /// a different name shares its id, so of a clashing pair both can be renumbered unless the
        /// first change already removes the clash. Devices with the same name and id are left as
        /// they are.
        /// </summary>
        private void ChangeDuplicateDeviceIDs(ref List<string> errorList)
        {
            var duplicateDevice = this.Devices.Objects.Count()-1;

            for (int i = duplicateDevice; i >= 0; i--)
            {
                var device = this.Devices.Objects[i] as IDevice;

                var duplicateDevices = this.Devices.Objects.Any(x => (x as IDevice).DeviceID == device.DeviceID && x.Name != device.Name);


                if (duplicateDevices)
                {
                    device.DeviceID = this.Devices.GenerateNewDeviceID();
                    errorList.Add(string.Format("Duplicate device id found for device {0}. Updated id to {1}", device.Name, device.DeviceID));
                }
            }
        }


        /// <summary>
        /// A temporary manager is used only to read old style data. Nothing from it is kept on the
        /// project.
        /// </summary>
        private void Compatibility_Styles(ref ICompoundFile compoundFile, ObjectReadCallback callBack, ref List<string> errorList)
        {
            AnimatorManager stylemgr = new AnimatorManager(this);
            stylemgr.Load(ref compoundFile, callBack, ref errorList);
            foreach (Animator style in stylemgr.Objects)
            {
                style.Name.Trace();
            }
        }

        #region Save

        /// <summary>Save this solution.
        /// </summary>
        /// <param name="builder"></param>
        protected override void SaveSolutionFileSpecific(ref StringBuilder builder)
        {
            // The base section is written first, then the settings element.
            // ReadSolutionFileSpecific looks for it by the element name "GlobalSettings".
            base.SaveSolutionFileSpecific(ref builder);

            // save global simulation 
            if (this.globalProjectSettings != null)
            {
                builder.Append(this.globalProjectSettings.ToXmlString());
            }
        }

        protected override void ReadSolutionFileSpecific(ref System.Xml.Linq.XElement root)
        {
            base.ReadSolutionFileSpecific(ref root);

            // read global simulation settings
            if (this.globalProjectSettings != null)
            {
                // A file without a GlobalSettings element keeps the settings already in memory.
                System.Xml.Linq.XElement global = root.Element("GlobalSettings");
                if (global != null)
                {
                    this.globalProjectSettings.FromXmlString(global.ToString());
                }
            }
        }

        /// <summary>Save the current project under its own file name.</summary>
        public void Save()
        {
            this.SaveAs(this.FileName);
        }

        /// <summary>Save the current project under a new name.</summary>
        /// <param name="fileName">The file name.</param>
        public override void SaveAs(string fileName)
        {
            // Only a Full-level project may save. Other levels throw ProjectAccessException before
            // any file is created.
            if (this.Level != ProjectLevel.Full)
            {
                throw new ProjectAccessException(this.Level);
            }

            if (this.SimulationIsRunning)
            {
                throw new Exception("Cannot save when simulation is running");
            }

            // This is an ordinal, case-sensitive comparison, so the same path with different
            // casing counts as a new name for the commit message.
            bool isSameFileName = fileName.Equals(this.FileName);

            ICompoundFile compoundFile = Factory.CreateCompoundFile();
            // Create runs before any manager saves. A manager that throws leaves a partly written
            // file, and the project name and state are not updated.
            compoundFile.Create(fileName);

            foreach (IBaseManager manager in this.managers.Values)
            {
                // The type manager and the solution section are written after all managers,
                // matching the order Open reads them back in.
                manager.Save(ref compoundFile, null);
            }

            // add the type element to the compound file
            this.typeManager.Save(ref compoundFile);

            // write the solution file section
            this.SaveSolutionFile(ref compoundFile);

            // The incremental save name is set only when the project has never had a file name,
            // which is the first save of a new project.
            if (string.IsNullOrEmpty(this.FileName))
            {
                this.incrementalSaveFileName = Path.GetFileNameWithoutExtension(fileName);
            }

            if (this.VersionControl.Enabled)
            {
                // The SaveAs note is added only when renaming a project that already had a file.
                // The commit message is cleared after every commit.
                if (!string.IsNullOrEmpty(this.FileName) && !isSameFileName)
                {
                    this.VersionControl.CommitMessage += " (SaveAs: [" + Path.GetFileNameWithoutExtension(this.FileName) + "] -> [" + Path.GetFileNameWithoutExtension(fileName) + "])";
                }

                compoundFile.CommitAndClose(this.VersionControl.CommitMessage, this.VersionControl.WorkingDirectory);
                this.VersionControl.CommitMessage = string.Empty;
            }
            else
            {
                compoundFile.ExtractAndClose(this.VersionControl.WorkingDirectory);
            }

            // Name and FileName change only after the file is closed, so a failed save keeps the
            // old ones.
            this.m_name = Path.GetFileNameWithoutExtension(fileName);
            this.FileName = fileName;
            this.ModificationState = ProjectModificationState.Unmodified;

            this.VersionControl.Refresh();

            GC.Collect();
        }

        /// <summary>Saves the sub systems.</summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="subSystemName">Name of the sub system.</param>
        /// <exception cref="ProjectAccessException"></exception>
        /// <exception cref="System.Exception">Cannot save when simulation is running</exception>
        public override void SaveSubSystems(string fileName, List<string> subSystemName)
        {
            if (this.Level != ProjectLevel.Full)
            {
                throw new ProjectAccessException(this.Level);
            }

            if (this.SimulationIsRunning)
            {
                throw new Exception("Cannot save when simulation is running");
            }

            ICompoundFile compoundFile = Factory.CreateCompoundFile();
            compoundFile.Create(fileName);

            foreach (IBaseManager manager in this.managers.Values)
            {
                // Each manager writes only the objects of the named sub systems. The type manager
                // and solution section are still written in full.
                manager.SaveSubSystems(ref compoundFile, subSystemName);
            }

            // add the type element to the compound file
            this.typeManager.Save(ref compoundFile);

            // write the solution file section
            this.SaveSolutionFile(ref compoundFile);

            // Unlike SaveAs, there is no version control commit and the project's name, file name
            // and state are unchanged.
            compoundFile.Close();

            GC.Collect();
        }

        #endregion

        /// <summary>Import a FEO Model</summary>
        /// <param name="fileName">The file name.</param>
        /// <param name="modelType">Type of the model.</param>
        /// <param name="defaultControlMode">Mode when importing the model</param>
        /// <exception cref="System.ApplicationException">Cannot import model file, simulation is running.</exception>
        public void ImportModel(string fileName, string modelType, int defaultControlMode, int options)
        {
            // Without a simulation context the call does nothing and does not throw.
            if (this.SimulationContext == null)
            {
                return;
            }

            if (this.SimulationIsRunning)
            {
                throw new ApplicationException("Cannot import model file, simulation is running.");
            }
            // Rendering is turned off here and turned on again only by
            // FutureObserver_OnImportModelCompleted. If the import never completes, rendering
            // stays off.
            this.IsRenderingEnabled = false;
            FileStream fStream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
            StreamReader sReader = new StreamReader(fStream);
            StringBuilder builder = new StringBuilder();
            // The file is read line by line and rejoined with AppendLine, so the line endings are
            // normalised to Environment.NewLine.
            while (!sReader.EndOfStream)
            {
                builder.AppendLine(sReader.ReadLine());
            }

            // If ReadLine throws, the stream is not closed, because there is no using or finally.
            fStream.Close();
            this.SimulationContext.FutureObserver.ImportModel(modelType, builder.ToString(), defaultControlMode, options);
            builder = null;
        }

        /// <summary>Tell the renderer to start building the SceneGraph from the model file imported
        /// by the call to engine SetupScenegraph</summary>
        public bool IsRenderingEnabled
        {
            // Reports false whenever the context or the renderer is missing, and a set is then
            // ignored.
            get
            {
                if (this.SimulationContext == null)
                {
                    return false;
                }

                if (this.SimulationContext.Renderer == null)
                {
                    return false;
                }

                return this.SimulationContext.Renderer.IsRenderingEnabled;
            }

            set
            {
                if (this.SimulationContext != null && this.SimulationContext.Renderer != null)
                {
                    this.SimulationContext.Renderer.IsRenderingEnabled = value;
                }
            }
        }

        #region Simulation

        /// <summary>Gets or sets the state of the simulation.</summary>
        /// <value>The state of the simulation.</value>
        public SimulationRunningState SimulationState
        {
            get
            {
                return this.m_simulationRunningState;
            }
            set
            {
                // There is no equality check, so both notifications fire even when the state does
                // not change.
                this.m_simulationRunningState = value;
                this.NotifyPropertyChanged("SimulationStateToString");
                this.NotifyPropertyChanged("SimulationIsRunning");
            }
        }

        protected override void SetProjectModifiedAfterPropertyChanged(string propertyName)
        {
            // Changes to the status text do not mark the project modified. SimulationIsRunning
            // gets no such exemption here.
            if (propertyName == "SimulationStateToString")
            {
                return;
            }

            base.SetProjectModifiedAfterPropertyChanged(propertyName);
        }

        /// <summary>Gets a value indicating whether [simulation is running].</summary>
        /// <value><c>true</c> if [simulation is running]; otherwise, <c>false</c>.</value>
        public bool SimulationIsRunning
        {
            get
            {
                // Paused counts as running, so saving and importing are refused while the
                // simulation is paused.
                return (this.m_simulationRunningState != SimulationRunningState.SimulationStopped);
            }
        }

        /// <summary>Sets the frame rate cap.</summary>
        /// <param name="cap">The cap.</param>
        public void SetFrameRateCap(int cap)
        {
            if (this.SimulationContext == null)
            {
                return;
            }

            if (this.SimulationContext.Renderer == null)
            {
                return;
            }

            this.SimulationContext.Renderer.SetFrameRateCap(cap);
        }

        /// <summary>Gets the compound file compatible XML stringOut.</summary>
        /// <param name="compoundFileMainNode">The compound file main node.</param>
        /// <param name="items">The items.</param>
        /// <returns></returns>
        private string GetCompoundFileCompatibleXmlString(string compoundFileMainNode, IBaseManagerCollection items)
        {
            // Disposing the writer also disposes the MemoryStream, but ToArray still works on a
            // disposed MemoryStream. It must be called after the using block so the writer has
            // flushed.
            MemoryStream stringOut = new MemoryStream();
            using (StreamWriter writer = new StreamWriter(stringOut))
            {
                // WriteLine adds a newline after the explicit \r\n, so a blank line follows the
                // declaration. The writer's UTF-8 encoding puts a BOM at the start, and GetString
                // keeps it as U+FEFF in the returned text.
                writer.WriteLine("<?xml version='1.0' encoding='utf-8'?>\r\n");
                writer.WriteLine("<" + compoundFileMainNode + ">");

                foreach (IBaseObject item in items)
                {
                    item.Store(writer);
                }

                writer.WriteLine("</" + compoundFileMainNode + ">");
            }

            return System.Text.Encoding.UTF8.GetString(stringOut.ToArray());
        }

        /// <summary>Loads the model.</summary>
        /// <param name="id">The identifier.</param>
        /// <param name="modelFileName">Name of the model file.</param>
        /// <param name="models">The models.</param>
        private void LoadModel(Guid id, string modelFileName, Dictionary<string, byte[]> models)
        {
            if (string.IsNullOrEmpty(modelFileName))
            {
                return;
            }

            // A path that does not exist is skipped silently, and the id then has no model entry.
            if (System.IO.File.Exists(modelFileName))
            {
                var modelBytes = System.IO.File.ReadAllBytes(modelFileName);
                // Dictionary.Add throws if the id is already present. The caller must add each
                // entity once.
                models.Add(id.ToString(), modelBytes);
            }
        }

        /// <summary>Loads the texture.</summary>
        /// <param name="id">The identifier.</param>
        /// <param name="textureFileName">Name of the texture file.</param>
        /// <param name="textures">The textures.</param>
        private void LoadTexture(Guid id, string textureFileName, Dictionary<string, byte[]> textures)
        {
            if (string.IsNullOrEmpty(textureFileName))
            {
                return;
            }

            if (System.IO.File.Exists(textureFileName))
            {
                var textureBytes = System.IO.File.ReadAllBytes(textureFileName);
                textures.Add(id.ToString(), textureBytes);
            }
        }

        /// <summary>Loads the models textures.</summary>
        /// <param name="entity">The entity.</param>
        /// <param name="models">The models.</param>
        /// <param name="textures">The textures.</param>
        private void LoadModelsTextures(MyEquipmentTypeFromShape entity, Dictionary<string, byte[]> models, Dictionary<string, byte[]> textures)
        {
            if (entity == null)
            {
                return;
            }

            this.LoadModel(entity.Id, entity.ModelFile, models);
            this.LoadTexture(entity.Id, entity.TextureFile, textures);
        }

        /// <summary>Loads the model and texture.</summary>
        /// <param name="entity">The entity.</param>
        /// <param name="models">The models.</param>
        /// <param name="textures">The textures.</param>
        private void LoadModelAndTexture(ProductShape entity, Dictionary<string, byte[]> models, Dictionary<string, byte[]> textures)
        {
            if (entity == null)
            {
                return;
            }
            this.LoadModel(entity.Id, entity.ModelFile, models);
            this.LoadTexture(entity.Id, entity.TextureFile, textures);
        }

        /// <summary>Prepares the myEquipment partialProject data.</summary>
        /// <param name="xml">The XML.</param>
        /// <param name="typeNames">The type names.</param>
        /// <param name="xmlDefs">The XML defs.</param>
        /// <param name="models">The models.</param>
        /// <param name="textures">The textures.</param>
        private void PrepareMyEquipmentPartialProjectData(string xml, Dictionary<string, string> typeNames, Dictionary<string, string> xmlDefs, Dictionary<string, byte[]> models, Dictionary<string, byte[]> textures)
        {
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            doc.LoadXml(xml);

            System.Xml.XmlNode parentNode = doc.SelectSingleNode("MyEquipmentTypes");

            // Throws NullReferenceException if the XML has no top-level MyEquipmentTypes node.
            foreach (System.Xml.XmlNode node in parentNode.ChildNodes)
            {
                if (node.Name == "MyEquipmentTypeFromShape")
                {
                    System.Xml.XmlNode idNode = node.SelectSingleNode("Id");
                    if (idNode != null)
                    {
                        string idString = idNode.InnerText;

                        Guid id;
                        if (Guid.TryParse(idString, out id))
                        {
                            var entity = this.userEquipmentTypeManager.GetById(id) as MyEquipmentTypeFromShape;
                            if (entity != null)
                            {
                                // The ContainsKey check makes the first occurrence of an id win.
                                // Later duplicates are ignored, so the Add calls and model loading
                                // run once per id.
                                if (!typeNames.ContainsKey(idString))
                                {
                                    typeNames.Add(idString, entity.DisplayTypeName);
                                    this.LoadModelsTextures(entity, models, textures);

                                    // The XML TypeName is overwritten with the display name, so
                                    // the data passed on matches typeNames. A node without a
                                    // TypeName child throws here.
                                    node.SelectSingleNode("TypeName").InnerText = entity.DisplayTypeName;
                                    xmlDefs.Add(idString, node.InnerXml);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>Prepares the models partial project data.</summary>
        /// <param name="xml">The XML.</param>
        /// <param name="typeNames">The type names.</param>
        /// <param name="xmlDefs">The XML defs.</param>
        /// <param name="models">The models.</param>
        /// <param name="textures">The textures.</param>
        private void PrepareModelsPartialProjectData(string xml, Dictionary<string, string> typeNames, Dictionary<string, string> xmlDefs, Dictionary<string, byte[]> models, Dictionary<string, byte[]> textures)
        {
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            doc.LoadXml(xml);

            System.Xml.XmlNode parentNode = doc.SelectSingleNode("Models");

            foreach (System.Xml.XmlNode node in parentNode.ChildNodes)
            {
                if (node.Name == "ProductShape")
                {
                    System.Xml.XmlNode idNode = node.SelectSingleNode("Id");
                    if (idNode != null)
                    {
                        string idString = idNode.InnerText;

                        Guid id;
                        if (Guid.TryParse(idString, out id))
                        {
                            var entity = this.productShapeManager.GetById(id) as ProductShape;
                            if (entity != null)
                            {
                                // There is no ContainsKey check, so a duplicate ProductShape id in
                                // the XML makes Add throw.
                                typeNames.Add(idString, entity.Name);
                                this.LoadModelAndTexture(entity, models, textures);
                                node.SelectSingleNode("TypeName").InnerText = entity.Name;
                                xmlDefs.Add(idString, node.InnerXml);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>Prepares the partial project data.</summary>
        private void PreparePartialProjectData()
        {
            var coloursStrings = string.Empty;
            var camerasStrings = string.Empty;
            var myEquipmentString = string.Empty;

            if (this.Colors != null)
            {
                coloursStrings = this.GetCompoundFileCompatibleXmlString(Colors.CompoundFileMainNode, this.Colors);
            }
            // If there is a camera manager, only it is used. The first view's camera is the
            // fallback only when the manager is null, and then Views must not be null.
            if (this.Cameras != null)
            {
                camerasStrings = this.GetCompoundFileCompatibleXmlString(Cameras.CompoundFileMainNode, this.Cameras);
            }
            else if (this.Views.Count > 0)
            {
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                doc.LoadXml(this.Views[0].ToXmlString());

                System.Xml.XmlNode viewNode = doc.SelectSingleNode("View");
                if (viewNode != null)
                {
                    System.Xml.XmlNode cameraNode = viewNode.SelectSingleNode("Camera");
                    if (cameraNode != null)
                    {
                        var name = cameraNode.SelectSingleNode("Name");
                        if (name != null && name.InnerText == "")
                        {
                            // An unnamed camera gets the name "(Default)" in this data only. The
                            // view itself is not changed.
                            name.InnerText = "(Default)";
                        }
                        camerasStrings = "<Cameras>" + cameraNode.OuterXml + "</Cameras>";
                    }
                }
            }

            // The context is cast to IServerContext. A context that does not implement it throws
            // InvalidCastException once there is data to send.
            if (!string.IsNullOrEmpty(coloursStrings))
            {
                ((IServerContext)this.simulationContext).PrepareColoursPartialProjectData(coloursStrings);
            }

            if (!string.IsNullOrEmpty(camerasStrings))
            {
                ((IServerContext)this.simulationContext).PrepareCamerasPartialProjectData(camerasStrings);
            }

            if (this.MyEquipmentTypes != null)
            {
                Dictionary<string, string> myEquipTypeNames = new Dictionary<string, string>();
                Dictionary<string, byte[]> models = new Dictionary<string, byte[]>();
                Dictionary<string, byte[]> textures = new Dictionary<string, byte[]>();
                Dictionary<string, string> myEquipTypes = new Dictionary<string, string>();

                myEquipmentString = this.GetCompoundFileCompatibleXmlString("MyEquipmentTypes", this.MyEquipmentTypes);
                if (!string.IsNullOrEmpty(myEquipmentString))
                {
                    this.PrepareMyEquipmentPartialProjectData(myEquipmentString, myEquipTypeNames, myEquipTypes, models, textures);

                    ((IServerContext)this.simulationContext).PrepareCustomComponentTypesPartialProjectData(myEquipTypes, myEquipTypeNames, models, textures);
                }
            }

            if (this.ProductShapes != null)
            {
                Dictionary<string, string> modelTypeNames = new Dictionary<string, string>();
                Dictionary<string, byte[]> models = new Dictionary<string, byte[]>();
                Dictionary<string, byte[]> textures = new Dictionary<string, byte[]>();
                Dictionary<string, string> modelTypes = new Dictionary<string, string>();

                string modelString = this.GetCompoundFileCompatibleXmlString("Models", this.ProductShapes);
                if (!string.IsNullOrEmpty(modelString))
                {
                    this.PrepareModelsPartialProjectData(modelString, modelTypeNames, modelTypes, models, textures);

                    ((IServerContext)this.simulationContext).PrepareShapeModelTypesPartialProjectData(modelTypes, modelTypeNames, models, textures);
                }
            }
        }

        /// <summary>Starts the simulation.
        /// </summary>
        /// <param name="enableReplayRecording">Start replay recording for this simulation run</param>
        public void StartSimulation(bool enableReplayRecording)
        {
            // DateTime.MinValue marks "no start time", and the overload below then uses the
            // current time.
            this.StartSimulation(DateTime.MinValue, enableReplayRecording);
        }

        /// <summary>Starts the simulation.</summary>
        public void StartSimulation(DateTime startTime, bool enableReplayRecording)
        {
            if (this.simulationContext == null)
            {
                return;
            }

            if (this.simulationContext.FutureObserver == null)
            {
                return;
            }

            // Only a running simulation makes this return early. A paused one passes, so calling
            // Start while paused goes on to start again.
            if (this.m_simulationRunningState == SimulationRunningState.SimulationStarted)
            {
                return;
            }

            // If recording, setup the save location
            if(enableReplayRecording)
            {
                // The folder path is fixed under ProgramData and depends on DisplayTypeName. A
                // failure to create it is ignored, and recording setup continues.
                var recorderParentFolder = @"C:\ProgramData\Talnedor\Talnedor State Recorder\" + this.DisplayTypeName + @"\";
                var recorderFolder = recorderParentFolder + @"recording.0";
                if (!Directory.Exists(recorderFolder))
                {
                    try
                    {
                        Directory.CreateDirectory(recorderFolder);
                    }
                    catch (Exception)
                    {
                    }
                }
                // The partial project data is prepared before the cancellable event. If a handler
                // cancels, the data has already been sent to the context.
                this.PreparePartialProjectData();
            }

            // raisevent
            if (this.OnSimulationStateChanging != null)
            {
                CancelEventArgs e = new CancelEventArgs();
                this.OnSimulationStateChanging(this, e);
                if (e.Cancel == true)
                {
                    return;
                }
            }

            SimulationRunningState old = this.m_simulationRunningState;

            string layers = string.Empty;
            // The layers are flattened to "id,name,id,name,…", so a layer name that contains a
            // comma shifts the pairs.
            foreach (ILayer layer in this.Layers.Objects)
            {
                if (layers != string.Empty)
                {
                    layers += ",";
                }

                layers += layer.LayerId + "," + layer.Name;
            }

            this.simulationContext.FutureObserver.SetLayers(layers);

            if (this.LogicalProcessors != null)
            {
                this.simulationContext.FutureObserver.SetLogicalProcessorNames(this.LogicalProcessors.GetLogicalProcessorNamesCSV());
            }

            // The emulation device is created before the start. When StopSimulation returns early
            // because the simulation is already stopped, this device is not deleted.
            this.Init_PLC_Emulation_Devices();

            // With no start time the engine gets 0 and the wall clock is recorded. Otherwise it
            // gets the time as a Windows file time, which SimulationDateTime reads back with
            // FromFileTime.
            if (startTime == DateTime.MinValue)
            {
                startTime = DateTime.Now;
                this.simulationContext.FutureObserver.StartSimulation(0, this.SimulationScripts.GetAllScripts(), this.DistanceUnit == DistanceUnit.Imperial, this.Colors, this.Name, enableReplayRecording);
                this.simulationStartedTime = startTime;
            }
            else
            {
                this.simulationContext.FutureObserver.StartSimulation(startTime.ToFileTime(), this.SimulationScripts.GetAllScripts(), this.DistanceUnit == DistanceUnit.Imperial, this.Colors, this.Name, enableReplayRecording);
                this.simulationStartedTime = startTime;
            }

            // The state is set before OnSimulationStateChanged fires, so handlers see Started
            // together with the old state.
            this.SimulationState = SimulationRunningState.SimulationStarted;

            // raisevents
            if (this.OnSimulationStateChanged != null)
            {
                this.OnSimulationStateChanged(this, old, startTime);
            }

            // A new colour service replaces the previous one on every start.
            this.dynamicColorService?.Dispose();
            this.dynamicColorService = new DynamicColorService(this);
            this.dynamicColorService.StartService();
        }

        /// <summary>Pause or rusume simulation.</summary>
        public void PauseResumeSimulation()
        {
            if (this.simulationContext == null)
            {
                return;
            }

            if (this.simulationContext.FutureObserver == null)
            {
                return;
            }

            // Has no effect when stopped. Otherwise it toggles between paused and started.
            if (this.m_simulationRunningState == SimulationRunningState.SimulationStopped)
            {
                return;
            }

            SimulationRunningState old = this.m_simulationRunningState;

            if (this.m_simulationRunningState == SimulationRunningState.SimulationPaused)
            {
                this.simulationContext.FutureObserver.ResumeSimulation();
                this.SimulationState = SimulationRunningState.SimulationStarted;
            }
            else
            {
                this.simulationContext.FutureObserver.PauseSimulation();
                this.SimulationState = SimulationRunningState.SimulationPaused;
            }

            // raisevents
            if (this.OnSimulationStateChanged != null)
            {
                // DateTime.MinValue tells handlers that no start time is attached to this change.
                this.OnSimulationStateChanged(this, old, DateTime.MinValue);
            }
        }

        /// <summary>Stops the simulation.
        /// </summary>
        public void StopSimulation()
        {
            this.StopSimulation(false);
        }

        /// <summary>Stops the simulation.</summary>
        /// <param name="silent">Stop this engine silently ie without the event bound to the engine 
        /// like showing a windows of parameters (only used when stopping a simulation in a
        /// process chain)</param>
        public void StopSimulation(bool silent)
        {
            if (this.simulationContext == null)
            {
                return;
            }

            if (this.simulationContext.FutureObserver == null)
            {
                return;
            }

            if (this.m_simulationRunningState == SimulationRunningState.SimulationStopped)
            {
                return;
            }

            // The emulation device is removed before the cancellable event. If a handler cancels,
            // the simulation keeps running without that device.
            this.Delete_PLC_Emulation_Devices();

            // The color service is handled before the simulation stops, few data in the colors object are already cleared afterwards.
            if (this.dynamicColorService != null)
            {
                this.dynamicColorService.StopService();
            }

            // raisevent
            if (!silent)
            {
                if (this.OnSimulationStateChanging != null)
                {
                    CancelEventArgs e = new CancelEventArgs();
                    this.OnSimulationStateChanging(this, e);

                    if (e.Cancel == true)
                    {
                        return;
                    }
                }
            }

            // The state changes only after the engine has been asked to stop.
            this.simulationContext.FutureObserver.StopSimulation(true);

            SimulationRunningState old = this.m_simulationRunningState;
            this.SimulationState = SimulationRunningState.SimulationStopped;

            // raisevents
            if (this.OnSimulationStateChanged != null)
            {
                this.OnSimulationStateChanged(this, old, DateTime.MinValue);
            }

            
            GC.Collect();
        }

        /// <summary>Gets or sets the warp speed.</summary>
        /// <value>The warp speed.</value>
        public double WarpSpeed
        {
            get
            {
                // WarpSpeed, GetWarpSpeeds, EventQueueSize and DumpEventQueue do not check for
                // null and throw when there is no context or no observer, unlike SimulationTime.
                return this.simulationContext.FutureObserver.WarpSpeed;
            }

            set
            {
                this.simulationContext.FutureObserver.WarpSpeed = value;
                // Handlers are notified after the engine has received the value, with the value
                // that was requested, not one read back.
                if (this.OnSimultionWarpSpeedChange != null)
                {
                    this.OnSimultionWarpSpeedChange(this, value);
                }
            }
        }

        /// <summary>Gets the simulation time.</summary>
        /// <value>The simulation time.</value>
        public long SimulationTime
        {
            get
            {
                if (this.simulationContext == null)
                {
                    return 0;
                }

                if (this.simulationContext.FutureObserver == null)
                {
                    return 0;
                }

                return this.simulationContext.FutureObserver.SimulationTime;
            }
        }

        /// <summary>Gets the simulation date time.</summary>
        /// <value>The date time.</value>
        public DateTime SimulationDateTime
        {
            get
            {
                // With no context SimulationTime is 0, which FromFileTime turns into 1 January
                // 1601 (UTC, converted to local time).
                return DateTime.FromFileTime(this.SimulationTime);
            }
        }

        /// <summary>Gets the time when the simulation has been started</summary>
        /// <value>The date time.</value>
        public DateTime SimulationStartedDateTime
        {
            get
            {
                return this.simulationStartedTime;
            }
        }

        /// <summary>Gets the warp speed.</summary>
        /// <param name="actual">The actual.</param>
        /// <param name="required">The required.</param>
        public void GetWarpSpeeds(out double actual, out double required)
        {
            this.simulationContext.FutureObserver.GetWarpSpeeds(out actual, out required);
        }

        /// <summary>Gets the size of the event queue.</summary>
        /// <value>The size of the event queue.</value>
        public int EventQueueSize
        {
            get { return this.simulationContext.FutureObserver.EventQueueSize; }
        }

        /// <summary>Dump the event queue to the file</summary>
        /// <param name="file">The file.</param>
        public void DumpEventQueue(string file)
        {
            this.simulationContext.FutureObserver.DumpEventQueue(file);
        }

        #endregion

        /// <summary>Gets the system properties manager.</summary>
        /// <value>The system properties.</value>
        public virtual ISystemPropertyManager SystemProperties
        {
            get { return this.systemPropertyManager; }
        }

        /// <summary>Gets the flashing color service.</summary>
        public virtual IFlashingColorService FlashingColorService
        {
            get { return this.flashingColorService; }
        }

        /// <summary>Gets the state of the simulation.
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [DisplayName("Status")]
        [ReadOnly(true)]
        public string SimulationStateToString
        {
            get
            {
                string stateString = "";

                switch (this.SimulationState)
                {
                    case SimulationRunningState.SimulationStopped:
                        stateString = "Simulation stopped";
                        break;
                    case SimulationRunningState.SimulationStarted:
                        stateString = "Simulation is running";
                        break;
                    case SimulationRunningState.SimulationPaused:
                        stateString = "Simulation is paused";
                        break;
                }

                return stateString;
            }
        }

        /// <summary>Gets the products manager.
        /// </summary>
        public IProductManager Products
        {
            get { return this.productManager; }
        }

        /// <summary>Free the manager</summary>
        protected override void ReleaseManagedResources()
        {
            // These are cast to IDisposable without a check. The concrete types must implement it,
            // or InvalidCastException is thrown during release.
            if (this.flashingColorService != null)
            {
                ((IDisposable)this.flashingColorService).Dispose();
            }

            if (this.Types != null)
            {
                ((IDisposable)this.Types).Dispose();
            }

            // The managers are released before the context is destroyed, and observer events are
            // removed first, so no callback reaches a half-released project.
            base.ReleaseManagedResources();

            if (this.SimulationContext != null)
            {
                this.UnSubscribeObserverEvent();
                EngineFactory.DestroySimulationContext(this.SimulationContext);
                // After this the simulation accessors report no context, and the simulation
                // methods return early.
                this.simulationContext = null;
            }
        }

        #region observer

        /// <summary>Subscribes the observer event.</summary>
        protected virtual void SubscribeObserverEvent()
        {
            if (this.SimulationContext == null)
            {
                return;
            }

            // SubscribeObserverEvent assumes FutureObserver is not null once the context exists.
            // Each call adds the handlers again, so it must be paired with
            // UnSubscribeObserverEvent.
            this.SimulationContext.FutureObserver.OnImportModelCompleted += this.FutureObserver_OnImportModelCompleted;
            this.SimulationContext.FutureObserver.OnSimulationPaused += this.FutureObserver_OnSimulationPaused;
        }

        /// <summary>Uns the subscribe observer event.</summary>
        protected virtual void UnSubscribeObserverEvent()
        {
            if (this.SimulationContext == null)
            {
                return;
            }

            this.SimulationContext.FutureObserver.OnImportModelCompleted -= this.FutureObserver_OnImportModelCompleted;
            this.SimulationContext.FutureObserver.OnSimulationPaused -= this.FutureObserver_OnSimulationPaused;
        }

        /// <summary>Futures the observer_ on import model completed.</summary>
        /// <param name="success">if set to <c>true</c> [success].</param>
        private void FutureObserver_OnImportModelCompleted(bool success)
        {
            // Re-enables the rendering that ImportModel turned off, whether or not the import
            // succeeded.
            this.IsRenderingEnabled = true;

            if (this.OnImportModelCompleted != null)
            {
                this.OnImportModelCompleted(success);
            }
        }

        /// <summary>Futures the observer_ on simulation paused.</summary>
        /// <param name="paused">if set to <c>true</c> [paused].</param>
        private void FutureObserver_OnSimulationPaused(bool paused)
        {
            // Pause notifications from the engine are ignored once stopped, so a late callback
            // cannot bring the state back from Stopped.
            if (this.m_simulationRunningState == SimulationRunningState.SimulationStopped)
            {
                return;
            }

            SimulationRunningState old = this.m_simulationRunningState;

            if (paused == true)
            {
                this.SimulationState = SimulationRunningState.SimulationPaused;
            }
            else
            {
                this.SimulationState = SimulationRunningState.SimulationStarted;
            }

            // raisevents
            if (this.OnSimulationStateChanged != null)
            {
                this.OnSimulationStateChanged(this, old, DateTime.MinValue);
            }
        }

        #endregion

        /// <summary>Gets the throughput in parts / minute.
        /// </summary>
        [Browsable(false)]
        [DisplayName("System Throughput")]
        [Description("Get throughput value for the all system")]
        [FENRATRA.Attributes.Sym3Watchable(true, FENRATRA.Attributes.Sym3WatchableType.Decimal)]
        public decimal Throughput
        {
            // The value is fixed at 3 and does not depend on the simulation.
            get { return 3; }
        }

        /// <summary>Creates to the OpenGLView.</summary>
        /// <param name="handle">The handle.</param>
        /// <param name="viewType">Type of the view.</param>
        /// <param name="name">The name.</param>
        /// <param name="withAxis">if set to <c>true</c> to add the the axis widget.</param>
        /// <returns></returns>
        public IMView3D CreateOpenGLView(IntPtr handle, View3DType viewType, string name, bool withAxis)
        {
            // Returns null, not an exception, when any part is missing or 3D is disabled. Callers
            // must check the result.
            if (this.SimulationContext == null)
            {
                return null;
            }

            if (this.SimulationContext.Renderer == null)
            {
                return null;
            }

            if (this.SimulationContext.FutureObserver == null)
            {
                return null;
            }

            if (this.Is3dDisable)
            {
                return null;
            }

            return this.SimulationContext.Renderer.AddView(this.SimulationContext.FutureObserver, handle, viewType, name, withAxis);
        }

        /// <summary>Start simulation, used in the desinger Client interface only</summary>
        public void StartClientSimulation()
        {
            // A new property change manager replaces any earlier one on each call, before the
            // start. A start that is cancelled or skipped still keeps the new manager.
            this.propertyChangeManager = Factory.CreatePropertyChangeManager(this);
            this.StartSimulation(false);
        }


        /// <summary>Temporary do not load tags from file (used for validation optimisation).
        /// </summary>
        public bool DoNotLoadTags { get; set; }

        /// <summary>Temporary do not load alarms from file (used for validation optimisation).
        /// </summary>
        public bool DoNotLoadAlarms { get; set; }

        /// <summary>Gets a value indicating whether [experimental mode].</summary>
        /// <value>
        /// <c>true</c> if [experimental mode]; otherwise, <c>false</c>.</value>
        public bool ExperimentalMode { get; private set; }


        /// <summary>Calls a simulation script function with no parameters.</summary>
        /// <param name="functionName">Name of the function.</param>
        public void CallSimulationScriptFunction(string functionName)
        {
            this.CallSimulationScriptFunction(functionName, null, "");
        }

        /// <summary>Calls a simulation script function with parameters.</summary>
        /// <param name="functionName">Name of the function.</param>
        /// <param name="caller">The object that is calling the function.</param>
        /// <param name="parameters">A comma separated list of parameters.</param>
        public void CallSimulationScriptFunction(string functionName, IBaseEquipment caller, string parameters)
        {
            if (this.SimulationContext == null)
            {
                return;
            }

            if (this.SimulationContext.FutureObserver == null)
            {
                return;
            }

            // If running the operator it is possible to run simple simulation scripts even when the simulation is not running
            if (this.Product != Sym3SuiteProduct.Sym3Operator && !this.SimulationIsRunning)
            {
                return;
            }

            // Identifier 0 means no caller object.
            long objectId = 0;
            if (caller != null)
            {
                objectId = caller.Identifier;
            }

            // Null is changed to an empty string, so the engine never receives null parameters.
            if (string.IsNullOrEmpty(parameters))
            {
                parameters = "";
            }

            this.SimulationContext.FutureObserver.CallSimulationScriptFunction(functionName, objectId, parameters);

        }


        /// <summary>Gets the performance stats, may cause a performance drop.</summary>
        public string GetPerformanceStats()
        {
            if (this.SimulationContext == null)
            {
                return null;
            }

            if (this.SimulationContext.FutureObserver == null)
            {
                return null;
            }

            if (!this.SimulationIsRunning)
            {
                return null;
            }

            // Stats and profiling are available only to Integrator projects, only while running or
            // paused, and give null or no-op otherwise.
            if (!IsIntegratorProject)
            {
                return null;
            }

            return this.SimulationContext.FutureObserver.GetPerformanceStats();
        }

        /// <summary>Gets stats for the event processor.</summary>
        public string GetEventProcessorStats()
        {
            if (this.SimulationContext == null)
            {
                return null;
            }

            if (this.SimulationContext.FutureObserver == null)
            {
                return null;
            }

            if (!this.SimulationIsRunning)
            {
                return null;
            }

            if (!IsIntegratorProject)
            {
                return null;
            }

            return this.SimulationContext.FutureObserver.GetEventProcessorStats();
        }

        /// <summary>Starts profiling events for performance measuring.</summary>
        public void StartProfilingEvents()
        {
            if (this.SimulationContext == null)
            {
                return;
            }

            if (this.SimulationContext.FutureObserver == null)
            {
                return;
            }

            if (!this.SimulationIsRunning)
            {
                return;
            }

            if (!IsIntegratorProject)
            {
                return;
            }

            this.SimulationContext.FutureObserver.StartProfilingEvents();
        }

        /// <summary>Stop profiling events and logs the profiling data to a supplied file.</summary>
        /// <param name="file">The file.</param>
        public void StopProfilingEvents(string file)
        {
            if (this.SimulationContext == null)
            {
                return;
            }

            if (this.SimulationContext.FutureObserver == null)
            {
                return;
            }

            if (!this.SimulationIsRunning)
            {
                return;
            }

            if (!IsIntegratorProject)
            {
                return;
            }

            this.SimulationContext.FutureObserver.StopProfilingEvents(file);
        }

        #region PLC EMULATION

        /// <summary>Inits the PLC emulati devicese.</summary>
        private void Init_PLC_Emulation_Devices()
        {
            if (this.SimulationContext == null)
            {
                return;
            }

            if (this.SimulationContext.PLCDeviceManager == null)
            {
                return;
            }

            if (this.DataSources == null)
            {
                return;
            }

            // check cip  = correct port&path
            if (this.DataSources.GetPLCEmulationCIP() != null)
            {
                // A new GUID is made on every start. It is kept only in this field so that
                // Delete_PLC_Emulation_Devices can remove the same device.
                this.GUID_PLC_Emulation_CIP = Guid.NewGuid().ToString();
                StringBuilder comms_CIP = new StringBuilder();
                // The communication string is one key=value pair per line. The fixed ID matches
                // the PLC_ID sent below.
                comms_CIP.AppendLine("autoconnect=true");
                comms_CIP.AppendLine("Name=TALNEDOR_CIP");
                comms_CIP.AppendLine("ID=" + Internal_Device_PLC_Emulation_CIP_ID);
                comms_CIP.AppendLine("NetworkByteOrder=0");
                comms_CIP.AppendLine("ABCIPIPAddress=127.0.0.1");
                comms_CIP.AppendLine("ABCIPPath=1.0");
                comms_CIP.AppendLine("UseTrailer=0");

                comms_CIP.AppendLine("UDT1=_HLCHeader:SINT,SINT,INT,INT,INT");
                comms_CIP.AppendLine("RequestType1=150");
                comms_CIP.AppendLine("ResponseSymbol1=Ping:_HLCHeader");

                // The PLC must be created before the UpdatePLC calls, which address it by the same
                // GUID.
                this.SimulationContext.PLCDeviceManager.CreatePLC(this.GUID_PLC_Emulation_CIP);
                this.SimulationContext.PLCDeviceManager.UpdatePLC(this.GUID_PLC_Emulation_CIP, UpdateType.PLC_NAME, "Internal_Device_PLC_Emulation_CIP");
                this.SimulationContext.PLCDeviceManager.UpdatePLC(this.GUID_PLC_Emulation_CIP, UpdateType.PLC_TYPE, "CIP ControlLogix");
                this.SimulationContext.PLCDeviceManager.UpdatePLC(this.GUID_PLC_Emulation_CIP, UpdateType.PLC_COMM_STR, comms_CIP.ToString());
                this.SimulationContext.PLCDeviceManager.UpdatePLC(this.GUID_PLC_Emulation_CIP, UpdateType.PLC_ID, Internal_Device_PLC_Emulation_CIP_ID.ToString());
            }
        }

        /// <summary>Deletes the plc emulation devices.</summary>
        private void Delete_PLC_Emulation_Devices()
        {
            if (this.SimulationContext == null)
            {
                return;
            }

            if (this.SimulationContext.PLCDeviceManager == null)
            {
                return;
            }

            // The null check keeps a stop with no emulation device from deleting anything, and
            // clearing the field keeps a second stop from deleting twice.
            if (this.GUID_PLC_Emulation_CIP != null)
            {
                this.SimulationContext.PLCDeviceManager.DeletePLC(this.GUID_PLC_Emulation_CIP);
                this.GUID_PLC_Emulation_CIP = null;
            }
        }

        #endregion

        protected override void UpdateProjectDirectoryBackEnd()
        {
            if (this.simulationContext != null)
            {
                // The directory is passed with a trailing separator. With an empty FileName,
                // GetDirectoryName returns null and the result is just the separator.
                this.simulationContext.SetProjectDirectory(Path.GetDirectoryName(this.FileName) + Path.DirectorySeparatorChar);
            }
        }




        [Browsable(true)]
        [Category("Simulation")]
        [DisplayName("Touching Products Do Not Unblock Sensors")]
        public bool TouchingProductsDoNotUnblockSensors
        {
            get
            {
                return this.m_TouchingProductsDoNotUnblockSensors;
            }
            set
            {
                // Each physics or sensor setter stores the value, raises the notification and then
                // pushes the value to the context if one exists. Open pushes the stored values
                // again after reading the file.
                this.m_TouchingProductsDoNotUnblockSensors = value;
                this.NotifyPropertyChanged("TouchingProductsDoNotUnblockSensors");
                if (this.simulationContext != null)
                {
                    this.simulationContext.SetTouchingProductsDoNotUnblockSensors(value);
                }
            }
        }

        [Browsable(true)]
        [Category("Simulation")]
        [DisplayName("Encode Update Rate (ms)")]
        public int EncoderUpdateRateMS
        {
            get
            {
                return this.m_EncoderUpdateRateMS;
            }
            set
            {
                this.m_EncoderUpdateRateMS = value;
                this.NotifyPropertyChanged("EncoderUpdateRateMS");
                if (this.simulationContext != null)
                {
                    this.simulationContext.SetEncoderUpdateRateMS(value);
                }
            }
        }

        [Browsable(true)]
        [Category("Physics")]
        public double PhysicsFloorZLevel
        {
            get
            {
                return this.m_PhysicsFloorZLevel;
            }
            set
            {
                this.m_PhysicsFloorZLevel = value;
                this.NotifyPropertyChanged("PhysicsFloorZLevel");
                if (this.simulationContext != null)
                {
                    this.simulationContext.SetPhysicsFloorZLevel(value);
                }
            }
        }

        [Browsable(true)]
        [Category("Physics")]
        public double PhysicsProductDefaultFriction
        {
            get
            {
                return this.m_PhysicsProductDefaultFriction;
            }
            set
            {
                this.m_PhysicsProductDefaultFriction = value;
                this.NotifyPropertyChanged("PhysicsProductDefaultFriction");
                if (this.simulationContext != null)
                {
                    this.simulationContext.SetPhysicsProductDefaultFriction(value);
                }
            }
        }

        [Browsable(true)]
        [Category("Physics")]
        public double PhysicsProductDefaultMass
        {
            get
            {
                return this.m_PhysicsProductDefaultMass;
            }
            set
            {
                this.m_PhysicsProductDefaultMass = value;
                this.NotifyPropertyChanged("PhysicsProductDefaultMass");
                if (this.simulationContext != null)
                {
                    this.simulationContext.SetPhysicsProductDefaultMass(value);
                }
            }
        }

        [Browsable(true)]
        [Category("Default Values")]
        public double PESensorDefaultHeight
        {
            get
            {
                // The value is stored in metres and converted on each read. In imperial mode a
                // stored 0.5 m reads back as about 1.64 ft.
                return Sym3DistanceUnit.ConvertToCurrentUnit(this.m_PESensorDefaultHeight);
            }
            set
            {
                // The value is converted to metres before it is stored, and the context always
                // receives metres.
                this.m_PESensorDefaultHeight = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
                this.NotifyPropertyChanged("PESensorDefaultHeight");
                if (this.simulationContext != null)
                {
                    this.simulationContext.setPESensorDefaultHeight(this.m_PESensorDefaultHeight);
                }
            }
        }
    }
}
