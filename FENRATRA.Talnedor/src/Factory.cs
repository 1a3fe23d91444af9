using System;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Reflection;
using FENRATRA.Talnedor.Interfaces;

using FENRATRA.Attributes;
using FENRATRA.Talnedor.Reports;
using FENRATRA.Talnedor.ResourceManager;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Creation of Sym3Core objects
    /// </summary>
    public class Factory
    {
        /// <summary>
        /// Create an instance of ISym3BaseProject interface.
        /// </summary>
        /// <returns>Instance of ISym3BaseProject</returns>
        public static ISym3Project CreateBaseProject(FENRATRA.DistanceUnit units)
        {
            // The base project is returned straight from its constructor. Unlike the other project
            // builders here, no Init call is made on it.
            return new Sym3BaseProject(units);
        }

        /// <summary>
        /// Create an instance of IViewManager, which manages creating, deletion, and changing of
        /// the current view.
        /// 
        /// Should only be called by ISym3Project when CreateViewManager is called.
        /// </summary>
        /// <param name="project">The IBaseProject in which to attach the IViewManager instance to.</param>
        /// <returns></returns>
        public static IViewManager CreateViewManager(ISym3Project project)
        {
            // Every manager built in this class follows the same order: construct with the
            // project, then Initialize, then return. Callers therefore always receive an
            // initialized instance and must not call Initialize again.
            ViewManager viewManager = new ViewManager(project);
            viewManager.Initialize();

            return viewManager;
        }

        /// <summary>
        /// Create an instance of IView3D, which holds the data for a view in Talnedor.
        /// </summary>
        /// <returns>Instance of IView</returns>
        public static IView3D CreateView3D(ISym3Project project)
        {
            // The view is initialized here before it is handed back, so the caller never sees a
            // View that has not run Initialize.
            View view = new View(project);
            view.Initialize();

            return view;
        }

        /// <summary>
        /// Create an empty instance of IBaseEquipment. Mainly used to clear an equipment.
        /// </summary>
        /// <returns></returns>
        public static IBaseEquipment CreateNullEquipment(ISym3Project project, string name)
        {
            // The placeholder still carries the requested name. Code that clears an equipment can
            // then swap it in under the same name.
            IBaseEquipment eq = new Talnedor.Equipment.NullEquipment(project);
            eq.Name = name;
            return eq;
        }

        /// <summary>
        /// A plain object of no project with only a name, e.g. a "(None)" entry of a list.
        /// </summary>
        public static IBaseObject CreateNullObject(string name)
        {
            return new BaseObject(null) { Name = name };
        }

        /// <summary>
        /// Create a physics equipment type
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static IEquipmentTypePhysics CreatePhysicsEquipmentType(ISym3Project project, Type type, Assembly assembly)
        {
            // Matching uses exact type equality. A subclass of one of these four physics types
            // matches no branch and ends in the exception below.
            if (type == typeof(Equipment.PhysicsPESensor))
            {
                return new Equipment.EquipmentTypePhysicsPESensor(project, type, assembly);
            }
            else if (type == typeof(Equipment.PhysicsConveyor))
            {
                return new Equipment.EquipmentTypePhysicsConveyor(project, type, assembly);
            }
            else if (type == typeof(Equipment.PhysicsChute))
            {
                return new Equipment.EquipmentTypePhysicsChute(project, type, assembly);
            }
            else if (type == typeof(Equipment.PhysicsBasicShape))
            {
                return new Equipment.EquipmentTypePhysicsBasicShape(project, type, assembly);
            }
            // Any type other than the four listed physics types is rejected by throwing, never by
            // returning null. This differs from CreateEquipmentType.
            throw new Exception("Factory: tried to create invalid physics equipment type.");
        }

        /// <summary>
        /// Create equipment type, which defines the instance data for an equipment.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static IEquipmentTypeStandard CreateEquipmentType(ISym3Project project, Type type, Assembly assembly)
        {
            // The result stays null when a branch returns early or when construction throws before
            // assignment. Callers must handle a null result.
            IEquipmentTypeStandard equipmentType = null;

            // The attribute is read before the try block, so an exception from this lookup reaches
            // the caller instead of being logged.
            Attributes.Sym3EquipmentAttribute eqAttrib = ToolSym3ReflectionSupport.GetSym3EquipmentAttribute(type);

            try
            {
                // Each branch tests exact type equality. A class derived from one of these types
                // does not match here and falls through to the attribute-driven branch at the end.
                if (type == typeof(Equipment.ATR))
                {
                    equipmentType = new Equipment.EquipmentTypeATR(project, type, assembly);
                }
                else if (type == typeof(Equipment.BasicShape))
                {
                    equipmentType = new Equipment.EquipmentTypeBasicShape(project, type, assembly);
                }
                else if (type == typeof(Equipment.Chute))
                {
                    equipmentType = new Equipment.EquipmentTypeChute(project, type, assembly);
                }
                else if (type == typeof(Equipment.Composite))
                {
                    equipmentType = new Equipment.EquipmentTypeComposite(project, type, assembly);
                }
                else if (type == typeof(Equipment.Conveyor))
                {
                    equipmentType = new Equipment.EquipmentTypeConveyor(project, type, assembly);                
                }
                else if (type == typeof(Equipment.FreeRollerConveyor))
                {
                    equipmentType = new Equipment.EquipmentTypeFreeRollerConveyor(project, type, assembly);                
                }
                else if (type == typeof(Equipment.CrossBeltSorter))
                {
                    equipmentType = new Equipment.EquipmentTypeCrossBeltSorter(project, type, assembly);
                }
                else if (type == typeof(Equipment.Diverter))
                {
                    equipmentType = new Equipment.EquipmentTypeDiverter(project, type, assembly);
                }
                else if (type == typeof(Equipment.EStop))
                {
                    equipmentType = new Equipment.EquipmentTypeEStop(project, type, assembly);
                }
                else if (type == typeof(Equipment.Grid))
                {
                    equipmentType = new Equipment.EquipmentTypeGrid(project, type, assembly);
                }
                else if (type == typeof(Equipment.HighSpeedDiverter))
                {
                    equipmentType = new Equipment.EquipmentTypeHighSpeedDiverter(project, type, assembly);
                }
                else if (type == typeof(Equipment.Label))
                {
                    equipmentType = new Equipment.EquipmentTypeLabel(project, type, assembly);
                }
                else if (type == typeof(Equipment.Path))
                {
                    equipmentType = new Equipment.EquipmentTypePath(project, type, assembly);
                }
                else if (type == typeof(Equipment.PESensor))
                {
                    equipmentType = new Equipment.EquipmentTypePESensor(project, type, assembly);
                }
                else if (type == typeof(Equipment.Polyline))
                {
                    equipmentType = new Equipment.EquipmentTypePolyline(project, type, assembly);
                }
                else if (type == typeof(Equipment.Product))
                {
                    equipmentType = new Equipment.EquipmentTypeProduct(project, type, assembly);
                }
                else if (type == typeof(Equipment.ProductGenerator))
                {
                    equipmentType = new Equipment.EquipmentTypeProductGenerator(project, type, assembly);
                }
                else if (type == typeof(Equipment.CamPusher))
                {
                    equipmentType = new Equipment.EquipmentTypeCamPusher(project, type, assembly);
                }
                else if (type == typeof(Equipment.Rack))
                {
                    equipmentType = new Equipment.EquipmentTypeRack(project, type, assembly);
                }
                else if (type == typeof(Equipment.ShoeSorter))
                {
                    equipmentType = new Equipment.EquipmentTypeShoeSorter(project, type, assembly);
                }
                else if (type == typeof(Equipment.TiltTraySorter))
                {
                    equipmentType = new Equipment.EquipmentTypeTiltTraySorter(project, type, assembly);
                }
				else if (type == typeof(Equipment.MyEquipmentInstanceBase))
				{
					// This base type yields no equipment type at all. Initialize is never reached
					// for it.
					return null;
				}
				else if (type == typeof(Equipment.MyEquipmentInstanceFromShape))
				{
					// This type also returns null without building or initializing anything.
					return null;
				}
				else if (type == typeof(Equipment.VerticalSorter))
                {
                    equipmentType = new Equipment.EquipmentTypeVerticalSorter(project, type, assembly);
                }
                else if (type == typeof(Equipment.XRayMachine))
                {
                    equipmentType = new Equipment.EquipmentTypeXRayMachine(project, type, assembly);
                }
                else if (type == typeof(Equipment.ConveyorController))
                {
                    equipmentType = new Equipment.EquipmentTypeConveyorController(project, type, assembly);
                }
                else if (type == typeof(Equipment.Diverge))
                {
                    equipmentType = new Equipment.EquipmentTypeDiverge(project, type, assembly);
                }
                else if (type == typeof(Equipment.Merge))
                {
                    equipmentType = new Equipment.EquipmentTypeMerge(project, type, assembly);
                }
                else if (type == typeof(Equipment.HTRTransfer))
                {
                    equipmentType = new Equipment.EquipmentTypeHTRTransfer(project, type, assembly);
                }
                else if (type == typeof(Equipment.DivertRule))
                {
                    equipmentType = new Equipment.EquipmentTypeDivertRule(project, type, assembly);
                } else if (type == typeof(Equipment.HandlerGroup))
                {
                    equipmentType = new Equipment.EquipmentTypeHandlerGroup(project, type, assembly);
                }
                else if (type == typeof(Equipment.OperatorGroup))
                {
                    equipmentType = new Equipment.EquipmentTypeOperatorGroup(project, type, assembly);
                }
                else if (type == typeof(Equipment.ProductSchedule))
                {
                    equipmentType = new Equipment.EquipmentTypeProductSchedule(project, type, assembly);
                }
                else if (type == typeof(Equipment.NullEquipment))
                {
                    // The null-equipment placeholder has no equipment type, so the caller gets
                    // null.
                    return null;
                }
                else
                {
                    // This branch handles types not listed above. A type named by the attribute
                    // must have a public constructor taking (project, type, assembly). If the
                    // created object is not an IEquipmentTypeStandard, the 'as' cast gives null.
                    if (eqAttrib != null && eqAttrib.EquipmentType != null)
                    {
                        equipmentType = Activator.CreateInstance(eqAttrib.EquipmentType, new object[] { project, type, assembly }) as IEquipmentTypeStandard;
                    }
                    else
                    {
                        // With no attribute, or an attribute without an EquipmentType, the generic
                        // standard equipment type is used.
                        equipmentType = new EquipmentTypeStandard(project, type, assembly);
                    }
                    
                }

                (equipmentType as BaseObject).Initialize();
            }
            catch (Exception ex)
            {
                // Construction and initialization failures are only written to the console and are
                // not rethrown. If the object was built but Initialize threw, that object is still
                // returned.
                Console.WriteLine(ex.Message);
            }

            // The result can be null, a fully initialized type, or a type whose Initialize failed.
            return equipmentType;
        }

        /// <summary>
        /// Creates an instance of ColorManager, used to manage all
        /// color resource objects in the project
        /// </summary>
        /// <param name="project"></param>
        /// <returns></returns>
        public static IResourceColorManager CreateColorManager(ISym3Project project)
        {
            // Each call builds a new, separate manager. Nothing is cached, so calling twice gives
            // two independent color managers.
            ResourceColorManager manager = new ResourceColorManager(project);

            manager.Initialize();

            return manager;
        }

        /// <summary>
        /// Create an instance of IResourceTextManager interface.
        /// </summary>
        /// <param name="project"></param>
        /// <returns></returns>
        public static IResourceTextManager CreateTextManager(ISym3Project project)
        {
            // A new instance is created per call and initialized before return.
            ResourceTextManager manager = new ResourceTextManager(project);

            manager.Initialize();

            return manager;
        }

        /// <summary>
        /// Create an instance of LanguageManager interface.
        /// </summary>
        /// <param name="project"></param>
        /// <returns></returns>
        public static ILanguageManager CreateLanguageManager(ISym3Project project)
        {
            // A new instance is created per call and initialized before return.
            LanguageManager manager = new LanguageManager(project);

            manager.Initialize();

            return manager;
        }

        /// <summary>
        /// Create an instance of ILogicalProcessorManager interface.
        /// </summary>
        /// <param name="project"></param>
        /// <returns></returns>
        public static ILogicalProcessorManager CreateLogicalProcessor(ISym3Project project)
        {
            // A new instance is created per call and initialized before return.
            LogicalProcessorManager manager = new LogicalProcessorManager(project);

            manager.Initialize();

            return manager;
        }

        /// <summary>
        /// Create an instance of IHotKeyManager interface.
        /// </summary>
        /// <param name="project"></param>
        /// <returns></returns>
        public static IHotKeyManager CreateHotKeyManager(ISym3Project project)
        {
            HotKeyManager manager = new HotKeyManager(project);

            manager.Initialize();

            return manager;
        }

        /// <summary>
        /// Create an instance of UserEquipmentManager interface.
        /// </summary>
        /// <param name="project"></param>
        /// <returns></returns>
        public static IMyEquipmentTypeManager CreateUserEquipmentManager(ISym3Project project)
        {
            // The method is named for user equipment but builds a MyEquipmentManager. The
            // interface it returns is IMyEquipmentTypeManager.
            MyEquipmentManager manager = new MyEquipmentManager(project);

            manager.Initialize();

            return manager;
        }

        /// <summary>
        /// Create an instance of IProductShapeManager interface.
        /// </summary>
        /// <param name="project"></param>
        /// <returns></returns>
        public static IProductShapeManager CreateProductShapeManager(ISym3Project project)
        {
            ProductShapeManager manager = new ProductShapeManager(project);

            manager.Initialize();

            return manager;
        }

        /// <summary>
        /// Create an instance of IReportManager interface.
        /// </summary>
        /// <param name="project"></param>
        /// <returns></returns>
        public static IReportManager CreateReportManager(ISym3Project project)
        {
            ReportManager manager = new ReportManager(project);

            manager.Initialize();

            return manager;
        }

        /// <summary>
        /// Create an instance of ISimulationScriptManager interface.
        /// </summary>
        /// <param name="project"></param>
        /// <returns></returns>
        public static ISimulationScriptManager CreateSimulationScriptManager(ISym3Project project)
        {
            // Simulation, server and client script managers are separate types, each built and
            // initialized on its own.
            SimulationScriptManager manager = new SimulationScriptManager(project);

            manager.Initialize();

            return manager;
        }

        /// <summary>
        /// Create an instance of IServerScriptManager interface.
        /// </summary>
        /// <param name="project"></param>
        /// <returns></returns>
        public static IServerScriptManager CreateServerScriptManager(ISym3Project project)
        {
            ServerScriptManager manager = new ServerScriptManager(project);

            manager.Initialize();

            return manager;
        }

        /// <summary>
        /// Create an instance of IClientScriptManager interface.
        /// </summary>
        /// <param name="project"></param>
        /// <returns></returns>
        public static IClientScriptManager CreateClientScriptManager(ISym3Project project)
        {
            ClientScriptManager manager = new ClientScriptManager(project);

            manager.Initialize();

            return manager;
        }

        /// <summary>
        /// Create an instance of IProgammableLogicControlManager interface.
        /// </summary>
        /// <param name="project"></param>
        /// <returns></returns>
        public static IProgammableLogicControlManager CreatePLCManager(ISym3Project project)
        {
            // The type name is spelled as declared and must match the interface it implements.
            ProgammableLogicControlManager manager = new ProgammableLogicControlManager(project);

            manager.Initialize();

            return manager;
        }

        /// <summary>
        /// Create an instance of IDatabaseDeviceManager interface.
        /// </summary>
        /// <param name="project"></param>
        /// <returns></returns>
        public static IDatabaseDeviceManager CreateDatabaseManager(ISym3Project project)
        {
            DatabaseDeviceManager manager = new DatabaseDeviceManager(project);

            manager.Initialize();

            return manager;
        }

        /// <summary>
        /// Create an instance of IWebServiceManager interface.
        /// </summary>
        /// <param name="project"></param>
        /// <returns></returns>
        public static IServiceManager CreateWebServiceManager(ISym3Project project)
        {
            // The method name refers to a web service, but the object built is the general
            // ServiceManager.
            ServiceManager manager = new ServiceManager(project);

            manager.Initialize();

            return manager;
        }

        /// <summary>
        /// Create an instance of ISubSystemManager interface.
        /// </summary>
        /// <param name="project"></param>
        /// <returns></returns>
        public static ISubSystemManager CreateSubSystemManager(ISym3Project project)
        {
            SubSystemManager manager = new SubSystemManager(project);

            manager.Initialize();

            return manager;
        }

        /// <summary>
        /// Create an instance of IUserDefinedTypeManager interface.
        /// </summary>
        /// <param name="project"></param>
        /// <returns></returns>
        public static IUserDefinedTypeManager CreateUserDefinedTypeManager(ISym3Project project)
        {
            UserDefinedTypeManager manager = new UserDefinedTypeManager(project);

            manager.Initialize();

            return manager;
        }

        /// <summary>
        /// Create an instanceof IMessageManager interface.
        /// </summary>
        /// <param name="project"></param>
        /// <returns></returns>
        public static IMessageManager CreateMessageManager(ISym3Project project)
        {
            // The message manager is initialized before return, like the other managers.
            MessageManager messageManagement = new MessageManager(project);

            messageManagement.Initialize();

            return messageManagement;
        }

        /// <summary>
        /// Create an instanceof IProgammableLogicControlIOManager interface.
        /// </summary>
        /// <param name="project"></param>
        /// <returns>PLC IO Management</returns>
        public static IDeviceIOManager CreatePLCDeviceIOManager(ISym3Project project)
        {
            // The PLC I/O manager is returned through the general IDeviceIOManager interface.
            PLCDeviceIOManager ioManager = new PLCDeviceIOManager(project);

            ioManager.Initialize();

            return ioManager;
        }

        /// <summary>
        /// Create an instance of IUndoManager interface.
        /// </summary>
        /// <param name="project"></param>
        /// <returns>Undo/Redo manager</returns>
        public static IUndoManager CreateUndoManager(ISym3Project project)
        {
            // The undo manager is the one object here that is not initialized through Initialize.
            FENRATRA.Undo.UndoRedo undo = new FENRATRA.Undo.UndoRedo(project);

            // Undo starts disabled, so nothing is recorded until Enabled is set to true elsewhere.
            // Steps taken while building a project therefore cannot be undone.
            undo.Enabled = false;

            return undo;
        }

        /// <summary>
        /// Create an instance of IResourceColorManager interface.
        /// </summary>
        /// <param name="project"></param>
        /// <returns>Color Management</returns>
        public static IResourceColorManager CreateResourceColorManager(ISym3Project project)
        {
            // This builds the same ResourceColorManager type as CreateColorManager, again as a new
            // instance on each call.
            ResourceColorManager manager = new ResourceColorManager(project);

            manager.Initialize();

            return manager;
        }

        /// <summary>
        /// Create an instance of IImageManager interface.
        /// </summary>
        /// <param name="project"></param>
        /// <returns>Image Management</returns>
        public static IResourceImageManager CreateResourceImageManager(ISym3Project project)
        {
            ResourceImageManager manager = new ResourceImageManager(project);

            manager.Initialize();

            return manager;
        }

        /// <summary>
        /// Create an instance of IResourceAudioManager interface.
        /// </summary>
        /// <param name="project"></param>
        /// <returns>Audio Management</returns>
        public static IResourceAudioManager CreateResourceAudioManager(ISym3Project project)
        {
            ResourceAudioManager manager = new ResourceAudioManager(project);

            manager.Initialize();

            return manager;
        }

        /// <summary>
        /// Create an instance of IResourceMenuManager interface.
        /// </summary>
        /// <param name="project"></param>
        /// <returns>Menu Management</returns>
        public static IResourceMenuManager CreateResourceMenuManager(ISym3Project project)
        {
            ResourceMenuManager manager = new ResourceMenuManager(project);

            manager.Initialize();

            return manager;
        }

        /// <summary>
        /// Creation of an empty color for the "default" resource.
        /// </summary>
        /// <param name="project"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static IResourceColor CreateNullResourceColor(ISym3Project project, string name)
        {
            // The object initializer sets Name after the constructor has run, so the constructor
            // never sees the name.
            return new ResourceManager.NullResourceColor(project) { Name = name };
        }

        /// <summary>
        /// Creation of an empty image for the "default" resource.
        /// </summary>
        /// <param name="project"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static IResourceImage CreateNullResourceImage(ISym3Project project, string name)
        {
            // As with the null color, Name is assigned after construction.
            return new ResourceManager.NullResourceImage(project) { Name = name };
        }

        /// <summary>
        /// Create an instance of IScriptEngine interface.
        /// </summary>
        /// <returns></returns>
        public static IScriptEngine CreateScriptEngine()
        {
            // A new Jint engine is created per call, so script state is never shared between
            // engines returned here.
            return new JintScriptEngine();
        }

        /// <summary>
        /// Create an instance of IObjectAction interface.
        /// </summary>
        /// <returns></returns>
        public static IObjectAction CreateObjectAction(Type type, string displayName, Object icon16, Object icon32)
        {
            // The icons are passed through as untyped objects, so any image type the caller uses
            // is accepted unchanged.
            return new ObjectAction(type, displayName, icon16, icon32);
        }

        /// <summary>
        /// Create an instance of IWatchableProperty interface.
        /// </summary>
        /// <param name="propertyInfo"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static IWatchableProperty CreateWatchableProperty(PropertyInfo propertyInfo, Sym3WatchableType type)
        {
            // This overload watches a CLR property through reflection. The overload below watches
            // a user-defined property.
            return new WatchableProperty(propertyInfo, type);
        }

        /// <summary>
        /// Create an instance of IWatchableProperty interface.
        /// </summary>
        /// <param name="userProperty"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public static IWatchableProperty CreateWatchableProperty(IUserProperty userProperty, Sym3WatchableType type)
        {
            return new WatchableProperty(userProperty, type);
        }

        /// <summary>
        /// Create an instance of ISystemPropertyManager interface. 
        /// </summary>
        /// <param name="project"></param>
        /// <returns></returns>
        public static ISystemPropertyProjectManager CreateSystemPropertyManager(ISym3Project project)
        {
            // The system property manager is initialized before return.
            SystemPropertyProjectManager manager = new SystemPropertyProjectManager(project);
            manager.Initialize();

            return manager;
        }

        /// <summary>
        ///  Create an instance of IValueChangeInLastXCounter interface. 
        /// </summary>
        /// <param name="project"></param>
        /// <returns></returns>
        public static IValueChangeInLastXCounter CreateValueChangeInLastXCounter(ISym3Project project, IReport report)
        {
            // The counter is tied to the given report and initialized before return.
            ValueChangeInLastXCounter counter = new ValueChangeInLastXCounter(project, report);
            counter.Initialize();

            return counter; 
        }


        /// <summary>
        ///   Create an instance of IReportCounter interface. 
        /// </summary>
        /// <param name="project"></param>
        /// <returns></returns>
        public static IReportCounter CreateCounter(ISym3Project project, ICounterType type, IReport report)
        {
            // Each branch accepts either the concrete counter class or its interface as the
            // requested type. A type not listed gives null rather than throwing.
            if (type.Type == typeof(ValueChangeCounter) || type.Type == typeof(IValueChangeCounter))
            {
                return CreateValueChangeCounter(project, report);
            }
            else if (type.Type == typeof(ValueChangeInLastXCounter) || type.Type == typeof(IValueChangeInLastXCounter))
            {
                return CreateValueChangeInLastXCounter(project, report);
            }
            else if (type.Type == typeof(PeakInLastXCounter) || type.Type == typeof(IPeakInLastXCounter))
            {
                return CreatePeakInLastXCounter(project, report);
            }
            else if (type.Type == typeof(PeakValueCounter) || type.Type == typeof(IPeakValueCounter))
            {
                return CreatePeakValueCounter(project, report);
            }
            else if (type.Type == typeof(LastValueCounter) || type.Type == typeof(ILastValueCounter))
            {
                return CreateLastValueCounter(project, report);
            }
            else if (type.Type == typeof(AverageInLastXCounter) || type.Type == typeof(IAverageInLastXCounter))
            {
                // The interface is IAverageInLastXCounter, while the builder method is named
                // CreateAverageInLastXValueCounter.
                return CreateAverageInLastXValueCounter(project, report);
            }
            else if (type.Type == typeof(AverageCounter) || type.Type == typeof(IAverageValueCounter))
            {
                // The concrete class AverageCounter pairs with the interface IAverageValueCounter;
                // the two names differ.
                return CreateAverageValueCounter(project, report);
            }
            else if (type.Type == typeof(SumAllValues) || type.Type == typeof(ISumAllValues))
            {
                return CreateSumAllValuesCounter(project, report);
            }
            else if (type.Type == typeof(DifferenceSinceX) || type.Type == typeof(IDifferenceSinceX))
            {
                return CreateDifferenceSinceXCounter(project, report);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        ///   Create an instance of IValueChangeCounter interface. 
        /// </summary>
        /// <param name="project"></param>
        /// <returns></returns>
        public static IValueChangeCounter CreateValueChangeCounter(ISym3Project project, IReport report)
        {
            // Every counter builder creates a new counter bound to the given project and report,
            // then initializes it.
            ValueChangeCounter counter = new ValueChangeCounter(project,report);
            counter.Initialize();

            return counter;
        }

        /// <summary>
        ///   Create an instance of IPeakInLastXCounter interface. 
        /// </summary>
        /// <param name="project"></param>
        /// <returns></returns>
        public static IPeakInLastXCounter CreatePeakInLastXCounter(ISym3Project project, IReport report)
        {
            PeakInLastXCounter counter = new PeakInLastXCounter(project, report);
            counter.Initialize();

            return counter;
        }

        /// <summary>
        ///   Create an instance of IPeakValueCounter interface. 
        /// </summary>
        /// <param name="project"></param>
        /// <returns></returns>
        public static IPeakValueCounter CreatePeakValueCounter(ISym3Project project, IReport report)
        {
            PeakValueCounter counter = new PeakValueCounter(project, report);
            counter.Initialize();

            return counter;
        }

        /// <summary>
        ///   Create an instance of ILastValueCounter interface. 
        /// </summary>
        /// <param name="project"></param>
        /// <returns></returns>
        public static ILastValueCounter CreateLastValueCounter(ISym3Project project, IReport report)
        {
            LastValueCounter counter = new LastValueCounter(project, report);
            counter.Initialize();

            return counter;
        }

        /// <summary>
        /// Creates an instance of <see cref="IAverageInLastXCounter"/> interface!
        /// </summary>
        /// <param name="project"></param>
        /// <param name="report"></param>
        /// <returns></returns>
        public static IAverageInLastXCounter CreateAverageInLastXValueCounter(ISym3Project project, IReport report)
        {
            AverageInLastXCounter counter = new AverageInLastXCounter(project, report);
            counter.Initialize();

            return counter;
        }

        /// <summary>
        ///   Create an instance of ISumAllValues interface. 
        /// </summary>
        /// <param name="project"></param>
        /// <returns></returns>
        public static ISumAllValues CreateSumAllValuesCounter(ISym3Project project, IReport report)
        {
            SumAllValues counter = new SumAllValues(project, report);
            counter.Initialize();

            return counter;
        }

        /// <summary>
        ///   Create an instance of IDifferenceSinceX interface. 
        /// </summary>
        /// <param name="project"></param>
        /// <returns></returns>
        public static IDifferenceSinceX CreateDifferenceSinceXCounter(ISym3Project project, IReport report)
        {
            DifferenceSinceX counter = new DifferenceSinceX(project, report);
            counter.Initialize();

            return counter;
        }
        /// <summary>
        /// Creates an instance of <see cref="IAverageValueCounter"/> interface!
        /// </summary>
        /// <param name="project"></param>
        /// <param name="report"></param>
        /// <returns></returns>
        public static IAverageValueCounter CreateAverageValueCounter(ISym3Project project, IReport report)
        {
            AverageCounter counter = new AverageCounter(project, report);
            counter.Initialize();

            return counter;
        }
        /// <summary>
        /// Creates an instance of <see cref="IPropertyChangeManager"/> interface!
        /// </summary>
        /// <param name="project"></param>
        /// <returns></returns>
        public static IPropertyChangeManager CreatePropertyChangeManager(ISym3Project project)
        {
            // The property change manager is returned without an Initialize call.
            return new FENRATRA.Talnedor.Reports.PropertyChangeManager(project);
        }

        /// <summary>
        /// Creates an instance of IWatchableData Obejct!
        /// </summary>
        /// <param name="project"></param>
        /// <returns></returns>
        public static IWatchableData CreateWatchableDataObject(IBaseProject project)
        {
            // This takes an IBaseProject rather than ISym3Project, so it accepts any base project.
            return new WatchableData(project);
        }

        /// <summary>
        /// Create an instance of IProductManager interface.
        /// </summary>
        /// <param name="project"></param>
        /// <returns></returns>
        public static IProductManager CreateProductManager(ISym3Project project)
        {
            // The product manager is returned without an Initialize call.
            return new ProductManager(project);
        }

        /// <summary>
        /// Create an instance of ITypeManager interface.
        /// </summary>
        /// <returns></returns>
        public static ITypeManager CreateTypeManager()
        {
            // The type manager is the only manager built with no project.
            return new TypeManager();
        }

        /// <summary>
        /// Instantiation of the component manager.
        /// </summary>
        /// <param name="project">Context used to create this manager in.</param>
        public static IEquipmentManager CreateComponent3DManager(ISym3Project project)
        {
            // The 3D component manager is exposed through IEquipmentManager and initialized before
            // return.
            Component3DManager component3DManager = new Component3DManager(project);
            component3DManager.Initialize();
            return component3DManager;
        }

        /// <summary>
        /// Instantiation of a 3D component; always returns null.
        /// </summary>
        /// <param name="typeName">Name of the equipment type.</param>
        public static IBaseEquipment CreateComponent3D(string typeName)
        {
            // The type name is ignored and the result is always null.
            return null;
        }

        /// <summary>
        /// Creates an instance of <see cref="IFlashingColorService"/> which has a service thread that
        /// changes all objects in a project for a status watchable of  <see cref="WatchableStatus.Flashing"/>
        /// to alternate between their primary color and <see cref="FlashingColorService.FlashColorName"/>
        /// </summary>
        /// <param name="project">Context used to create this object in.</param>
        /// <returns>An instance of IFlashingColorService</returns>
        public static IFlashingColorService CreateFlashingColorService(ISym3Project project)
        {
            // The flashing color service is returned without initialization. Starting its service
            // thread is left to the service itself.
            return new FlashingColorService(project);
        }

        /// <summary>
        /// Creates an instance of ISymSimulationContext which generates and holds all of the data for
        /// a simulation as a system in the Sym3DT product. This includes instatiantiating all devices, 
        /// event handlers, managers and readers that need to function as part of a full system. 
        /// </summary>
        /// <param name="project">The project object used to create and share with all devices, event handlers, managers and readers that need to function as part of a system </param>
        /// <returns>A context for a simulation</returns>
        public static ISimulationContext CreateSimulationContext(ISym3Project project, bool disable3D)
        {
            // These project values are read up front and passed by value to the interop factory,
            // which receives plain ints and strings.
            int contextType = (int)project.ContextType;
            int id = project.ProductId;
            string config = project.ConfigString;
            string productExtention = project.ProductExtension;
            string productPath = project.ProductPath;

            ISimulationContext context = null;
            // The interop call takes the unit setting as an int: 1 for imperial, 0 otherwise. The
            // value comes from a global setting, not from the project.
            int useImperial = FENRATRA.Sym3DistanceUnit.UseImperialMeasurements ? 1 : 0;

            try
            {
                // The last argument enables 3D, so it is the inverse of disable3D. For example,
                // disable3D = true passes false.
                context = Talnedor.Interop.EngineFactory.CreateSimulationContext(contextType, config, id, productExtention, productPath, useImperial, !disable3D);
            }
            catch (Exception)
            {
                // The bare throw rethrows with the original stack trace intact.
                throw;
            }

            return context;
        }

        /// <summary>
        /// Creates an instance of ILayerManager
        /// </summary>
        /// <param name="project"></param>
        /// <returns></returns>
        public static ILayerManager CreateLayerManager(ISym3Project project)
        {
            LayerManager manager = new LayerManager(project);

            manager.Initialize();

            return manager;
        }

        /// <summary>
        /// A new label is created for the given equipment on every call.
        /// </summary>
        public static IAttachedLabel CreateAttachedLabel(IBaseEquipment equipment)
        {
            return new AttachedLabel(equipment);
        }

        /// <summary>
        /// Instantiation of the Talnedor designer project.
        /// </summary>
        public static ISym3Project CreateDesignerProject(DistanceUnit units, bool createSimulationContext = true)
        {
            // This overload does not call Init. The caller must do that before using the project.
            Sym3DesignerProject innerProject = new Sym3DesignerProject(units, createSimulationContext);

            return innerProject;
        }

        /// <summary>
        /// Instantiation of the Talnedor designer project.
        /// </summary>
        public static ISym3Project CreateDesignerProject(bool disable3d, DistanceUnit units, bool createSimulationContext = true)
        {
            // The project is created first and then initialized with experimental mode always off.
            Sym3DesignerProject innerProject = new Sym3DesignerProject(units, createSimulationContext);

            if (innerProject == null)
            {
                return null;
            }

            // Init runs after construction. The disable3d flag only reaches the project here.
            innerProject.Init(disable3d, false);

            return innerProject;
        }
        /// <summary>
        /// Instantiation of the Talnedor Integrator project.
        /// </summary>
        public static ISym3Project CreateIntegratorProject(bool disable3d, DistanceUnit units, bool experimentalMode, bool createSimulationContext = true)
        {
            bool isLicensed = false;

            try
            {
                // CheckLicense returns true or throws. A failed licence check therefore comes out
                // of this method as an exception.
                isLicensed = Factory.CheckLicense();
            }
            catch(Exception ex)
            {
                throw ex;
            }
            
            if (isLicensed)
            {
                Sym3IntegratorProject innerProject = new Sym3IntegratorProject(units, createSimulationContext);

                if (innerProject == null)
                {
                    return null;
                }

                // The licence state is set before Init, so Init runs with IsLicensed already true.
                innerProject.IsLicensed = isLicensed;

                // Experimental mode is forwarded only for integrator and compare projects.
                innerProject.Init(disable3d, experimentalMode);

                return innerProject;
            }
            else
            {
                return null;
            }
        }

        public static ISym3Project CreateCompareProject(bool isLicensed, bool disable3d, DistanceUnit units, bool experimentalMode, bool createSimulationContext = false)
        {
            // By default a compare project is created without a simulation context, unlike the
            // other project kinds.
            Sym3CompareProject innerProject = new Sym3CompareProject(units, createSimulationContext);

            if (innerProject == null)
            {
                return null;
            }

            innerProject.Init(disable3d, experimentalMode);

            return innerProject;
        }

        /// <summary>
        /// Instantiation of the Talnedor Operator project.
        /// </summary>
        public static ISym3Project CreateOperatorProject(ContextType type, DistanceUnit units, bool createSimulationContext = true)
        {
            // This overload does not call Init. The context type decides the kind of operator
            // project.
            Sym3OperatorProject innerProject = new Sym3OperatorProject(type, units, createSimulationContext);

            return innerProject;
        }

        /// <summary>
        /// Instantiation of the Talnedor operator project.
        /// </summary>
        public static ISym3Project CreateOperatorProject(bool disable3d, ContextType type, DistanceUnit units, bool createSimulationContext = true)
        {
            Sym3OperatorProject innerProject = new Sym3OperatorProject(type, units, createSimulationContext);

            if (innerProject == null)
            {
                return null;
            }

            // The operator project is initialized with experimental mode off.
            innerProject.Init(disable3d, false);

            return innerProject;
        }

        /// <summary>
        /// Create an instance of ITemplateManager interface.
        /// </summary>
        /// <param name="project"></param>
        /// <returns></returns>
        public static ITemplateManager CreateTemplateManager(ISym3Project project)
        {
            // The template manager is initialized before return.
            TemplateManager manager = new TemplateManager(project);

            manager.Initialize();

            return manager;
        }

        /// <summary>
        /// Create an instance of IDataSourceManager interface.
        /// </summary>
        /// <param name="project"></param>
        /// <returns></returns>
        public static IDataSourceManager CreateDataSourceManager(ISym3Project project)
        {
            DataSourceManager manager = new DataSourceManager(project);

            manager.Initialize();

            return manager;
        }

        /// <summary>
        /// Create an instance of IDataSourceIOManager interface.
        /// </summary>
        /// <param name="project"></param>
        /// <returns></returns>
        public static IDataSourceIOManager CreateDataSourceIOManager(ISym3Project project)
        {
            // The data source I/O manager is separate from the data source manager and is
            // initialized on its own.
            DataSourceIOManager manager = new DataSourceIOManager(project);

            manager.Initialize();

            return manager;
        }

        /// <summary>
        /// Create an instance of IAlarmManager interface.
        /// </summary>
        /// <param name="project"></param>
        /// <returns></returns>
        public static IAlarmManager CreateAlarmManager(ISym3Project project)
        {
            // The alarm manager is initialized before return.
            AlarmManager manager = new AlarmManager(project);

            manager.Initialize();

            return manager;
        }

        /// <summary>
        /// Create an instance of IAlarmPriorityManager interface.
        /// </summary>
        /// <param name="project"></param>
        /// <returns></returns>
        public static IAlarmPriorityManager CreateAlarmPriorityManager(ISym3Project project)
        {
            // The alarm priority manager is initialized before return.
            AlarmPriorityManager manager = new AlarmPriorityManager(project);

            manager.Initialize();

            return manager;
        }

        /// <summary>
        /// Create an instance of ITagManager interface.
        /// </summary>
        /// <param name="project"></param>
        /// <returns></returns>
        public static ITagManager CreateTagManager(ISym3Project project)
        {
            TagManager manager = new TagManager(project);

            manager.Initialize();

            return manager;
        }

        /// <summary>
        /// Create an instance of IDatalogManager interface.
        /// </summary>
        /// <param name="project"></param>
        /// <returns></returns>
        public static IDatalogManager CreateDatalogManager(ISym3Project project)
        {
            DatalogManager manager = new DatalogManager(project);

            manager.Initialize();

            return manager;
        }

        /// <summary>
        /// User, role and permission managers are each built and initialized independently, with no
        /// links made between them here.
        /// </summary>
        public static IUserManager CreateUserManager(ISym3Project project)
        {
            UserManager manager = new UserManager(project);

            manager.Initialize();

            return manager;
        }

        public static IRoleManager CreateRoleManager(ISym3Project project)
        {
            RoleManager manager = new RoleManager(project);

            manager.Initialize();

            return manager;
        }

        public static IPermissionManager CreatePermissionManager(ISym3Project project)
        {
            PermissionManager manager = new PermissionManager(project);

            manager.Initialize();

            return manager;
        }

        /// <summary>
        /// Create an instance of IWindowManager interface.
        /// </summary>
        /// <param name="project"></param>
        /// <returns></returns>
        public static IWindowManager CreateWindowManager(ISym3Project project)
        {
            WindowManager manager = new WindowManager(project);

            manager.Initialize();

            return manager;
        }

        /// <summary>
        /// Create an instance of IFrameManager interface.
        /// </summary>
        /// <param name="project"></param>
        /// <returns></returns>
        public static IFrameManager CreateFrameManager(ISym3Project project)
        {
            FrameManager manager = new FrameManager(project);

            manager.Initialize();

            return manager;
        }

        /// <summary>
        /// Create an instance of ICameraManager interface.
        /// </summary>
        /// <param name="project"></param>
        /// <returns></returns>
        public static ICameraManager CreateCameraManager(ISym3Project project)
        {
            CameraManager manager = new CameraManager(project);

            manager.Initialize();

            return manager;
        }

        /// <summary>
        /// Create an instance of IActionService interface.
        /// </summary>
        /// <param name="project"></param>
        /// <returns></returns>
        public static IActionService CreateActionManager(ISym3Project project)
        {
            // The method name refers to a manager, but it returns an ActionService without
            // initializing it.
            return new ActionService(project);
        }

        /// <summary>
        /// creates and instance of the Live Values Service class which is responsible
        /// for monitoring a service that provides "socket connection" to watchables
        /// and their live values
        /// </summary>
        /// <returns></returns>
        public static ILiveValueService CreateLiveValueService(Operator.Runtime.ISym3OperatorClient client)
        {
            // The live value service is built from an operator client, not from a project.
            return new LiveValueService(client);
        }

        public static ISym3Project CreateLibraryProject(DistanceUnit units)
        {
            // The library project always gets a simulation context. It is marked licensed without
            // calling CheckLicense.
            Sym3LibraryProject innerProject = new Sym3LibraryProject(units, true);

            if (innerProject == null)
            {
                return null;
            }

            innerProject.IsLicensed = true;

            // 3D stays enabled and experimental mode stays off for library projects.
            innerProject.Init(false, false);

            return innerProject;
        }

        /// <summary>
        /// does nothing - it is just here to make sure the assembly is include
        /// when using a setting a breakpoint in a debugger. It can be used for
        /// any reason required
        /// </summary>
        public static void DoNothing() { }

        /// <summary>
        /// Create the container a project file is read from and written to (one stream per manager).
        /// </summary>
        public static ICompoundFile CreateCompoundFile()
        {
            return new CompoundFile();
        }
        /// <summary>
        /// Verify that access to the Talnedor system is authorized thru the purchase of a Sym 3 license.
        /// </summary>
        /// <returns>True if authorized.</returns>
        public static bool CheckLicense()
        {
            bool verify = false;
            string errors;
            
            try
            {
                // The wrapper is a shared singleton instance, not created per check.
                Bcsl46Wrapper licenseManager = Bcsl46Wrapper.Instance;

                // The first check passes only if the audit succeeds and flag 1 is also accepted.
                verify = licenseManager.Audit_License(out errors);
                
                if (verify)
                {
                    long flags = 1;
                    if (!licenseManager.Check_Flags(flags)) verify = false;
                }
            }
            catch (Exception)
            {
                // Any exception from the first check counts as not licensed, so the second check
                // still runs.
                verify = false;
            }
            
            try
            {
                // The second check runs only when the first one did not succeed.
                if (verify == false)
                {
                
                    ToolProductActivation toolProd = new ToolProductActivation();

                    verify = toolProd.Audit_Licence(out errors);


                    if (verify)
                    {
                        long flags = 2;

                        // Both flag 2 and flag 1 must give a non-zero result for the second check
                        // to pass.
                        if (toolProd.Check_Flags(flags) == 0) 
                            verify = false;
                        else
                        {
                            flags = 1;
 
                            if (toolProd.Check_Flags(flags) == 0) verify = false;
 
                        }

                    }
                  
                }
            }
            catch (Exception)
            {
                // An exception during the second check also counts as not licensed.
                verify = false;
            }

            // This method never returns false. A failed check always ends in this exception.
            if (verify == false)
            {
                throw new Exception("Talnedor Integrator is not licensed. For more information, please contact Talnedor support.");
            }

            return verify;
        }
    }
}
