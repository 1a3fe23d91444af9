/*
 * Keeps the project's 3D equipment objects grouped by type name in the inherited Table, and keeps
 * them in step with the components held by the simulation context's FutureObserver. Creation goes
 * through New, NewFromDefinition and the NewFromStandardType and NewFromMyEquipment helpers. These
 * get an identifier from the observer, or a local one when there is no context, build the managed
 * object through BasicComponent3DFactory, and add it to the table. Load and SaveToCompoundFile
 * move each type's objects to and from one XML item per type in a compound file. Removal clears
 * children first, deletes the observer's component and, once a MyEquipment type has no instances
 * left, removes that type's simulation script. The m_loading flag, together with the observer's
 * BeginComponentCreation and EndComponentCreation, brackets bulk work; while the flag is set the
 * observer's added and removed events are ignored.
 */
using System;
using FENRATRA;
using FENRATRA.Attributes;
using FENRATRA.Talnedor.Equipment;
using Jint;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Data;
using System.Xml;
using System.Xml.Linq;

using T = FENRATRA.Talnedor.Equipment.Conveyor;
using FENRATRA.Talnedor.Interop;
using System.Threading;


namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Table maps a type name to an ObservableCollection&lt;IBaseObject&gt;, and nearly every query
    /// here casts each value to that collection and each element to IBaseEquipment. An element that
    /// does not implement IBaseEquipment therefore makes those foreach loops and Cast calls throw
    /// InvalidCastException.
    /// </summary>
    [Sym3Explorable(true)]
    public class Component3DManager : Sym3BaseManagerTable, IEquipmentManager
    {
        #region Fields

        /// <summary>
        /// Set directly by Load and LoadFromXmlFile, or through the IsLoading setter. While it is
        /// true, FutureObserver_OnComponent3DAdded and FutureObserver_OnComponent3DRemoved return
        /// without doing anything.
        /// </summary>
        protected bool m_loading;
        /// <summary>
        /// Written only through IsPasting. It makes IsLoading read true, but unlike m_loading it
        /// neither starts component creation on the observer nor blocks the observer's events.
        /// </summary>
        protected bool m_pasting;
        /// <summary>
        /// Maps an identifier to its equipment. GetByIdentifier fills it lazily after a linear
        /// search, and Remove and RemoveMultipleEquipments drop entries. Being a
        /// ConcurrentDictionary, it accepts reads and writes from several threads at once.
        /// </summary>
        private ConcurrentDictionary<long, IBaseEquipment> m_IdentifierCache;

        #endregion

        #region Constructor

        public Component3DManager(IBaseProject project) : base(project)
        {
            // The cache starts empty; it has no entries until GetByIdentifier first finds
            // something.
            m_IdentifierCache = new ConcurrentDictionary<long, IBaseEquipment>();
        }

        #endregion

        #region SelectionManagment

        /// <summary>
        /// Gives the project a single selection. Every currently selected equipment is cleared
        /// first, then the observer's transient objects, then the argument is flagged. Passing null
        /// therefore leaves nothing selected.
        /// </summary>
        public void Select(IBaseEquipment equipment)
        {
            //First we deselect all the other objects in the project.
            foreach (IBaseEquipment selectedEquipment in SelectedObjects)
            {
                // SelectedObjects builds a new list on each call, so changing Selected here does
                // not disturb the loop.
                selectedEquipment.Selected = false;
            }

            //We deselect transient objects as a workaround, so they don't stay "selected" forever...
            if (SimulationContext != null && SimulationContext.FutureObserver != null)
            {
                SimulationContext.FutureObserver.DeselectTransient();
            }

            //Lastly, we set the new selection
            if (equipment != null)
            {
                equipment.Selected = true;
            }
        }
        #endregion

        #region Equipments
        /// <summary>
        /// Forwards a paste-finished notice for one component id to the observer. It does nothing
        /// when there is no simulation context or observer.
        /// </summary>
        public void PasteComponentComplete(long componentId)
        {
            if (SimulationContext == null) return;

            if (SimulationContext.FutureObserver == null) return;

            SimulationContext.FutureObserver.PasteComponentComplete(componentId);
        }
        /// <summary>
        /// Scans every object of every type each time it is read and returns a new list of those
        /// whose Selected flag is set. The cost grows with the whole equipment count, not with the
        /// number selected.
        /// </summary>
        public System.Collections.ICollection SelectedObjects
        {
            get
            {
                List<IBaseEquipment> colSelection = new List<IBaseEquipment>();

                foreach (ObservableCollection<IBaseObject> col in Table.Values)
                {
                    foreach (IBaseEquipment equipment in col)
                    {
                        if (equipment.Selected)
                        {
                            colSelection.Add(equipment);
                        }
                    }
                }

                return colSelection;
            }
        }

        /// <summary>
        /// Returns every object whose type collection supports the named interface. For example, if
        /// the Conveyor collection's first element lists "Transport Interface", every conveyor is
        /// added in one AddRange call.
        /// </summary>
        public List<IBaseEquipment> EquipmentByInterface(string interfaceName)
        {
            List<IBaseEquipment> returnList = new List<IBaseEquipment>();
            foreach (ObservableCollection<IBaseObject> colEquipments in Table.Values)
            {
                if (colEquipments != null && colEquipments.Count > 0)
                {
                    // Only the first element is asked for its interfaces, so all elements of a
                    // type collection are taken to share them. Empty or null collections are
                    // skipped, and a first element that is not IBaseEquipment skips the whole
                    // type.
                    IBaseEquipment equipment = colEquipments[0] as IBaseEquipment;
                    if (equipment == null) continue;
                    var interfaces = equipment.GetSupportedInterfaceNames();
                    if (interfaces.Contains(interfaceName))
                    {
                        returnList.AddRange(colEquipments.Cast<IBaseEquipment>());
                    }
                }
            }
            return returnList;
        }

        /// <summary>
        /// Same as EquipmentByInterface, but a type matches when it supports any of the given
        /// names. The break stops a type that supports two listed names from being added twice. An
        /// empty names array returns an empty list.
        /// </summary>
        public List<IBaseEquipment> EquipmentByInterfaces(string[] interfaceNames)
        {
            List<IBaseEquipment> returnList = new List<IBaseEquipment>();
            foreach (ObservableCollection<IBaseObject> colEquipments in Table.Values)
            {
                if (colEquipments != null && colEquipments.Count > 0)
                {
                    IBaseEquipment equipment = colEquipments[0] as IBaseEquipment;
                    if (equipment != null)
                    {
                        var interfaces = equipment.GetSupportedInterfaceNames();

                        foreach (string name in interfaceNames)
                        {
                            if (interfaces.Contains(name))
                            {
                                returnList.AddRange(colEquipments.Cast<IBaseEquipment>());
                                break;
                            }
                        }
                    }
                }
            }
            return returnList;
        }

        /// <summary>
        /// Returns null when the type name is not a key in Table. It returns an empty list when the
        /// key exists with an empty collection, so callers must handle both cases.
        /// </summary>
        public List<IBaseEquipment> EquipmentByTypeName(string typeName)
        {
            if (!Table.ContainsKey(typeName))
            {
                return null;
            }

            // If the stored value is not an ObservableCollection<IBaseObject>, col is null and the
            // foreach below throws NullReferenceException.
            var col = Table[typeName] as ObservableCollection<IBaseObject>;

            List<IBaseEquipment> ret = new List<IBaseEquipment>();
            foreach (IBaseEquipment eq in col)
            {
                ret.Add(eq);
            }

            return ret;
        }
        /// <summary>
        /// Creates under the name "BarcodeScanner", whereas the BarcodeScanners property reads the
        /// "ATR" key and GetTypeName maps "BarcodeScanner" to "ATR" when names come from XML.
        /// </summary>
        public IATR NewBarcodeScanner()
        {
            return New("BarcodeScanner") as IATR;
        }

        public IBasicShape NewBasicShape()
        {
            return New("BasicShape") as IBasicShape;
        }
        /// <summary>
        /// Passes the coordinates to the New overload that takes x, y and z, which forwards them to
        /// NewFromDefinition instead of the zero origin.
        /// </summary>
        public IBasicShape NewBasicShape(double x, double y, double z)
        {
            return New("BasicShape", x, y, z) as IBasicShape;
        }

        public ICamPusher NewCamPusher()
        {
            return New("CamPusher") as ICamPusher;
        }

        public IChute NewChute()
        {
            return New("Chute") as IChute;
        }
        public IChute NewPhysicsChute()
        {
            return New("PhysicsChute") as IChute;
        }
        public IConveyor NewConveyor()
        {
            return New("Conveyor") as IConveyor;
        }
        public IConveyor NewConveyor(double x, double y, double z)
        {
            return New("Conveyor", x, y, z) as IConveyor;
        }
        public IBaseConveyor NewPhysicsConveyor()
        {
            return New("PhysicsConveyor") as IBaseConveyor;
        }
        public IBaseConveyor NewPhysicsConveyor(double x, double y, double z)
        {
            return New("PhysicsConveyor", x, y, z) as IBaseConveyor;
        }
        public IPhysicsBasicShape NewPhysicsBasicShape()
        {
            return New("PhysicsBasicShape") as IPhysicsBasicShape;
        }
        public IFreeRollerConveyor NewFreeRollerConveyor()
        {
            return New("FreeRollerConveyor") as IFreeRollerConveyor;
        }

        public ICrossBeltSorter NewCrossBeltSorter()
        {
            return New("CrossBeltSorter") as ICrossBeltSorter;
        }

        public IDiverge NewDiverge()
        {
            return New("Diverge") as IDiverge;
        }

        public IDiverter NewDiverter()
        {
            return New("Diverter") as IDiverter;
        }

        public IEStop NewEStop()
        {
            return New("EStop") as IEStop;
        }
        public IGrid NewGrid()
        {
            return New("Grid") as IGrid;
        }
        public IHighSpeedDiverter NewHighSpeedDiverter()
        {
            return New("HighSpeedDiverter") as IHighSpeedDiverter;
        }

        public IHTRTransfer NewTransferUnit()
        {
            return New("TransferUnit") as IHTRTransfer;
        }

        public ILabel NewLabel()
        {
            return New("Label") as ILabel;
        }

        public IMerge NewMerge()
        {
            return New("Merge") as IMerge;
        }

        /// <summary>
        /// Uses New(string, IBaseEquipment), so the parent's managed 3D component becomes the
        /// observer's target component. No managed parent link is set by this path.
        /// </summary>
        public IPESensor NewPESensor(IBaseEquipment parentEquipment)
        {
            return New("PESensor", parentEquipment) as IPESensor;
        }
        /// <summary>
        /// Same as NewPESensor but for the "PhysicsPESensor" type, which is read back through the
        /// PhysicsPESensors property.
        /// </summary>
        public IPESensor NewPhysicsPESensor(IBaseEquipment parentEquipment)
        {
            return New("PhysicsPESensor", parentEquipment) as IPESensor;
        }

        public IPolyline NewPolyline()
        {
            return New("Polyline") as IPolyline;
        }

        public IShoeDiverter NewShoeDiverter()
        {
            return New("ShoeDiverter") as IShoeDiverter;
        }

        public IShoeSorter NewShoeSorter()
        {
            return New("ShoeSorter") as IShoeSorter;
        }

        public IStaticModel NewStaticModel()
        {
            return New("StaticModel") as IStaticModel;
        }
        public ITiltTraySorter NewTiltTraySorter()
        {
            return New("TiltTraySorter") as ITiltTraySorter;
        }

        public IVerticalSorter NewVerticalSorter()
        {
            return New("VerticalSorter") as IVerticalSorter;
        }

        public IXRayMachine NewXRayMachine()
        {
            return New("XRayMachine") as IXRayMachine;
        }

        public IRack NewRack()
        {
            return New("Rack") as IRack;
        }

        public IComposite NewComposite()
        {
            return New("Composite") as IComposite;
        }

        public IConveyorController NewConveyorController()
        {
            return New("ConveyorController") as IConveyorController;
        }
        public IProductGenerator NewProductGenerator()
        {
            return New("ProductGenerator") as IProductGenerator;
        }

        /// <summary>
        /// Passes loading as true, so NewFromStandardType_Managed skips per-item naming and adding.
        /// NewBatch then adds all the items with one AddMultiple call.
        /// </summary>
        public List<IBaseEquipment> NewBasicShapes(uint total)
        {
            return NewBatch("BasicShape", total, true);
        }

        public List<IBaseEquipment> NewPolylines(uint total)
        {
            return NewBatch("Polyline", total, true);
        }

        public List<IBaseEquipment> NewPaths(uint total)
        {
            return NewBatch("Path", total, true);
        }

        /// <summary>
        /// Passes loading as false, so each item gets a generated name and is added as it is
        /// created, before NewBatch's AddMultiple runs over the same list.
        /// </summary>
        public List<IBaseEquipment> NewMyEquipments(string typeName, uint total)
        {
            return NewBatch(typeName, total, false);
        }

        /// <summary>
        /// Creates total objects of one type with rendering turned off and IsLoading set. Setting
        /// IsLoading also calls BeginComponentCreation and EndComponentCreation on the observer. A
        /// total of zero still toggles both flags and returns an empty list. A type name that New
        /// cannot resolve adds null entries to the list.
        /// </summary>
        private List<IBaseEquipment> NewBatch(string typeName, uint total, bool loading)
        {
            List<IBaseEquipment> returnList = new List<IBaseEquipment>();

            Sym3Project.IsRenderingEnabled = false;
            IsLoading = true;

            for (int i = 0; i < total; i++)
            {
                returnList.Add(New(typeName, loading) as IBaseEquipment);
            }

            // Adds the whole batch to the table in one call. The second argument is passed as
            // true.
            base.AddMultiple(returnList, true);

            // Rendering and IsLoading are restored only after the add. The order matters because
            // setting IsLoading to false is what calls EndComponentCreation.
            Sym3Project.IsRenderingEnabled = true;
            IsLoading = false;

            return returnList;
        }

        /// <summary>
        /// Asks the observer to create a component of the given type from an existing component's
        /// identifier, and always returns null. A managed object for that component only appears
        /// when the observer raises OnComponent3DAdded and NewFromId handles it. A null component
        /// returns before the observer is touched.
        /// </summary>
        public IBaseEquipment NewFromComponent(string typeName, IBaseEquipment component)
        {
            if (component == null) return null;

            SimulationContext.FutureObserver.CreateComponentFromComponent(typeName, component.Identifier);

            return null;
        }
        #endregion

        #region Get
        /// <summary>
        /// The equipment of that type name and name, or null.
        /// </summary>
        public IBaseObject GetByType(string typeName, string name)
        {
            // Does a linear search of all objects and returns the first match. Duplicate names
            // within one type resolve to whichever comes first in Objects.
            return Objects.FirstOrDefault(o => o.TypeName == typeName && o.Name == name);
        }

        /// <summary>
        /// Looks up equipment by identifier, first in m_IdentifierCache, then by scanning Objects.
        /// A hit from the scan is stored in the cache, so later lookups of the same id skip the
        /// scan.
        /// </summary>
        public IBaseEquipment GetByIdentifier(long identifier)
        {
            // Zero is treated as "no identifier". CopyFromXml falls back to zero when the
            // Identifier text does not parse, and such ids never resolve here.
            if (identifier == 0)
                return null;

            // Check the cache first
            IBaseEquipment cached;
            // A cached entry is returned without checking that the object is still in Objects.
            // Keeping it current depends on Remove and RemoveMultipleEquipments evicting entries.
            if (m_IdentifierCache.TryGetValue(identifier, out cached))
                return cached;

            // If not found in cache, find the equipment and cache it
            foreach (IBaseEquipment equipment in this.Objects)
            {
                if (equipment.Identifier == identifier)
                {
                    m_IdentifierCache[identifier] = equipment;
                    return equipment;
                }
            }

            return null;
        }

        /// <summary>
        /// THis will allow to get all the components that at least on instance (a component with that type)
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public Hashtable GetComponentsThatHoldProperty(string propertyName)
        {
            // validate that it is connected to the Project
            if (baseProject == null) return null;

            // Builds a Hashtable keyed by each type definition that declares the property, with a
            // list of that type's current instances as the value. It returns null when the manager
            // has no project.
            Hashtable ret = new Hashtable();

            // fill the temporal list for types
            foreach (ITypeEquipment tc in Sym3Project.Types.GetComponentTypesThatHoldProperty(propertyName))
            {
                List<IBaseEquipment> tempList = new List<IBaseEquipment>();

                // A declaring type with no collection in the table is left out of the result,
                // rather than mapped to an empty list.
                var col = m_table[tc.ComponentTypeName] as ObservableCollection<IBaseObject>;
                if (col != null)
                {
                    foreach (IBaseEquipment qc in col)
                    {
                        tempList.Add(qc);
                    }

                    ret.Add(tc, tempList);
                }
            }

            return ret;
        }

        /// <summary>
        /// Asks the observer to duplicate the component and always returns null. The copy reaches
        /// the table only through the OnComponent3DAdded handler. There is no null check on
        /// SimulationContext or its observer here.
        /// </summary>
        public IBaseEquipment Duplicate(long sourceComponentId)
        {
            SimulationContext.FutureObserver.DuplicateComponent(sourceComponentId);
            return null;
        }

        #endregion

        #region Properties
        /// <summary>
        /// Like every typed list property in this region, this builds a new list from one Table key
        /// and returns an empty list when Table yields no collection for that key. Cast throws
        /// InvalidCastException if an element does not implement the requested interface. This
        /// property reads the "ATR" key.
        /// </summary>
        public List<IATR> BarcodeScanners
        {
            get
            {
                var col = Table["ATR"] as ObservableCollection<IBaseObject>;
                if (col == null) return new List<IATR>();
                return col.Cast<IATR>().ToList();
            }
        }

        public List<IBasicShape> BasicShapes
        {
            get
            {
                var col = Table["BasicShape"] as ObservableCollection<IBaseObject>;
                if (col == null) return new List<IBasicShape>();
                return col.Cast<IBasicShape>().ToList();
            }
        }

        public List<ICamPusher> CamPushers
        {
            get
            {
                var col = Table["CamPusher"] as ObservableCollection<IBaseObject>;
                if (col == null) return new List<ICamPusher>();
                return col.Cast<ICamPusher>().ToList();
            }
        }

        public List<IChute> Chutes
        {
            get
            {
                var col = Table["Chute"] as ObservableCollection<IBaseObject>;
                if (col == null) return new List<IChute>();
                return col.Cast<IChute>().ToList();
            }
        }

        public List<IConveyor> Conveyors
        {
            get
            {
                var col = Table["Conveyor"] as ObservableCollection<IBaseObject>;
                if (col == null) return new List<IConveyor>();
                return col.Cast<IConveyor>().ToList();
            }
        }

        public List<IFreeRollerConveyor> FreeRollerConveyors
        {
            get
            {
                var col = Table["FreeRollerConveyor"] as ObservableCollection<IBaseObject>;
                if (col == null) return new List<IFreeRollerConveyor>();
                return col.Cast<IFreeRollerConveyor>().ToList();
            }
        }

        public List<ICrossBeltSorter> CrossBeltSorters
        {
            get
            {
                var col = Table["CrossBeltSorter"] as ObservableCollection<IBaseObject>;
                if (col == null) return new List<ICrossBeltSorter>();
                return col.Cast<ICrossBeltSorter>().ToList();
            }
        }

        public List<IDiverge> Diverges
        {
            get
            {
                var col = Table["Diverge"] as ObservableCollection<IBaseObject>;
                if (col == null) return new List<IDiverge>();
                return col.Cast<IDiverge>().ToList();
            }
        }

        public List<IMerge> Merges
        {
            get
            {
                var col = Table["Merge"] as ObservableCollection<IBaseObject>;
                if (col == null) return new List<IMerge>();
                return col.Cast<IMerge>().ToList();
            }
        }

        public List<IDiverter> Diverters
        {
            get
            {
                var col = Table["Diverter"] as ObservableCollection<IBaseObject>;
                if (col == null) return new List<IDiverter>();
                return col.Cast<IDiverter>().ToList();
            }
        }

        public List<IEStop> EStops
        {
            get
            {
                var col = Table["EStop"] as ObservableCollection<IBaseObject>;
                if (col == null) return new List<IEStop>();
                return col.Cast<IEStop>().ToList();
            }
        }

        public List<IGrid> Grids
        {
            get
            {
                var col = Table["Grid"] as ObservableCollection<IBaseObject>;
                if (col == null) return new List<IGrid>();
                return col.Cast<IGrid>().ToList();
            }
        }

        public List<IHighSpeedDiverter> HighSpeedDiverters
        {
            get
            {
                var col = Table["HighSpeedDiverter"] as ObservableCollection<IBaseObject>;
                if (col == null) return new List<IHighSpeedDiverter>();
                return col.Cast<IHighSpeedDiverter>().ToList();
            }
        }

        public List<IHTRTransfer> TransferUnits
        {
            get
            {
                var col = Table["TransferUnit"] as ObservableCollection<IBaseObject>;
                if (col == null) return new List<IHTRTransfer>();
                return col.Cast<IHTRTransfer>().ToList();
            }
        }

        public List<ILabel> Labels
        {
            get
            {
                var col = Table["Label"] as ObservableCollection<IBaseObject>;
                if (col == null) return new List<ILabel>();
                return col.Cast<ILabel>().ToList();
            }
        }

        public List<IPESensor> PESensors
        {
            get
            {
                var col = Table["PESensor"] as ObservableCollection<IBaseObject>;
                if (col == null) return new List<IPESensor>();
                return col.Cast<IPESensor>().ToList();
            }
        }

        /// <summary>
        /// Shares the IPESensor element type with PESensors but reads the separate
        /// "PhysicsPESensor" key, so the two lists never overlap.
        /// </summary>
        public List<IPESensor> PhysicsPESensors
        {
            get
            {
                var col = Table["PhysicsPESensor"] as ObservableCollection<IBaseObject>;
                if (col == null) return new List<IPESensor>();
                return col.Cast<IPESensor>().ToList();
            }
        }

        public List<IPhysicsBasicShape> PhysicsBasicShapes
        {
            get
            {
                var col = Table["PhysicsBasicShape"] as ObservableCollection<IBaseObject>;
                if (col == null) return new List<IPhysicsBasicShape>();
                return col.Cast<IPhysicsBasicShape>().ToList();
            }
        }

        public List<IPolyline> Polylines
        {
            get
            {
                var col = Table["Polyline"] as ObservableCollection<IBaseObject>;
                if (col == null) return new List<IPolyline>();
                return col.Cast<IPolyline>().ToList();
            }
        }

        public List<IShoeDiverter> ShoeDiverters
        {
            get
            {
                var col = Table["ShoeDiverter"] as ObservableCollection<IBaseObject>;
                if (col == null) return new List<IShoeDiverter>();
                return col.Cast<IShoeDiverter>().ToList();
            }
        }

        public List<IShoeSorter> ShoeSorters
        {
            get
            {
                var col = Table["ShoeSorter"] as ObservableCollection<IBaseObject>;
                if (col == null) return new List<IShoeSorter>();
                return col.Cast<IShoeSorter>().ToList();
            }
        }

        public List<IStaticModel> StaticModels
        {
            get
            {
                var col = Table["StaticModel"] as ObservableCollection<IBaseObject>;
                if (col == null) return new List<IStaticModel>();
                return col.Cast<IStaticModel>().ToList();
            }
        }

        public List<ITiltTraySorter> TiltTraySorters
        {
            get
            {
                var col = Table["TiltTraySorter"] as ObservableCollection<IBaseObject>;
                if (col == null) return new List<ITiltTraySorter>();
                return col.Cast<ITiltTraySorter>().ToList();
            }
        }

        public List<IVerticalSorter> VerticalSorters
        {
            get
            {
                var col = Table["VerticalSorter"] as ObservableCollection<IBaseObject>;
                if (col == null) return new List<IVerticalSorter>();
                return col.Cast<IVerticalSorter>().ToList();
            }
        }

        public List<IXRayMachine> XRayMachines
        {
            get
            {
                var col = Table["XRayMachine"] as ObservableCollection<IBaseObject>;
                if (col == null) return new List<IXRayMachine>();
                return col.Cast<IXRayMachine>().ToList();
            }
        }

        public List<IRack> Racks
        {
            get
            {
                var col = Table["Rack"] as ObservableCollection<IBaseObject>;
                if (col == null) return new List<IRack>();
                return col.Cast<IRack>().ToList();
            }
        }

        /// <summary>
        /// Reads the "Path" key, the same name NewPaths passes to NewBatch.
        /// </summary>
        public List<IPath> Paths
        {
            get
            {
                var col = Table["Path"] as ObservableCollection<IBaseObject>;
                if (col == null) return new List<IPath>();
                return col.Cast<IPath>().ToList();
            }
        }

        public List<IProductSchedule> ProductSchedules
        {
            get
            {
                var col = Table["ProductSchedule"] as ObservableCollection<IBaseObject>;
                if (col == null) return new List<IProductSchedule>();
                return col.Cast<IProductSchedule>().ToList();
            }
        }

        public List<IProductGenerator> ProductGenerators
        {
            get
            {
                var col = Table["ProductGenerator"] as ObservableCollection<IBaseObject>;
                if (col == null) return new List<IProductGenerator>();
                return col.Cast<IProductGenerator>().ToList();
            }
        }

        public List<IConveyorController> ConveyorControllers
        {
            get
            {
                var col = Table["ConveyorController"] as ObservableCollection<IBaseObject>;
                if (col == null) return new List<IConveyorController>();
                return col.Cast<IConveyorController>().ToList();
            }
        }

        #endregion

        #region State Properties

        /// <summary>
        /// Reads true while loading or pasting. Writing it sets only m_loading and also brackets
        /// component creation on the observer, so setting it to true twice calls
        /// BeginComponentCreation twice.
        /// </summary>
        public bool IsLoading
        {
            get
            {
                return m_loading || m_pasting;
            }
            set
            {
                m_loading = value;

                if (m_loading)
                {
                    BeginComponentCreation();
                }
                else
                {
                    EndComponentCreation();
                }
            }
        }

        /// <summary>
        /// Changes only m_pasting. Nothing is sent to the observer, and observer events are not
        /// blocked.
        /// </summary>
        public bool IsPasting
        {
            get
            {
                return m_pasting;
            }
            set
            {
                m_pasting = value;
            }
        }

        public bool IsMultiSelection { get; set; }

        #endregion

        #region UserProperties

        /// <summary>
        /// Undoes what Initialize set up, with observer events first and then the user-property
        /// handler, before the base class releases its own resources.
        /// </summary>
        protected override void ReleaseManagedResources()
        {
            UnsubscribeObserverEvents();
            if (this.baseProject != null)
            {
                this.baseProject.UserProperties.OnUserPropertyEvent -= UserPropertyChanged;
            }
            base.ReleaseManagedResources();
        }

        #endregion
        /// <summary>
        /// Keeps user-property instances on equipment in step with the project's user-property
        /// definitions. Insert adds an instance and Delete removes one; any other event type is
        /// ignored.
        /// </summary>
        protected override void UserPropertyChanged(object sender, UserPropertyEvent args)
        {
            // A type collection is chosen when its first element's TypeName or InheritedTypeName
            // equals the property's owner type. So a property owned by a base type also reaches
            // collections of types derived from it. Empty collections are skipped.
            foreach (ObservableCollection<IBaseObject> entity in Table.Values.Cast<ObservableCollection<IBaseObject>>().Where(entity => entity.Count > 0 && (entity[0].TypeName == args.UserProperty.OwnerTypeName || (entity[0] as EquipmentBase).InheritedTypeName == args.UserProperty.OwnerTypeName)))
            {
                foreach (var element in entity)
                {
                    if (args.EventType == UserPropertyEventType.Insert)
                        (element as EquipmentBase).AddUserPropertyInstance(args.UserProperty, false);
                    else if (args.EventType == UserPropertyEventType.Delete)
                        (element as EquipmentBase).RemoveUserPropertyInstance(args.UserProperty);
                }
            }
        }

        #region Serializing

        /// <summary>
        /// Saves every type, or only objectsTosave, with no subsystem filter.
        /// </summary>
        public override void Save(ref ICompoundFile compoundFile, IList objectsTosave = null)
        {
            this.SaveToCompoundFile(ref compoundFile, null, objectsTosave);
        }

        /// <summary>
        /// Saves every type, but each object is kept only if its subsystem is in the list or it has
        /// no subsystem.
        /// </summary>
        public override void SaveSubSystems(ref ICompoundFile compoundFile, List<string> subSystemNames)
        {
            this.SaveToCompoundFile(ref compoundFile, subSystemNames, null);
        }

        /// <summary>
        /// Writes one XML item per type key into the compound file. Each type's XML is first
        /// written to a temporary file, which AddDiskFile takes in before the temporary file is
        /// deleted. A null compound file or null table makes this return without writing.
        /// </summary>
        private void SaveToCompoundFile(ref ICompoundFile compoundFile, List<string> subSystemNames = null, IList objectsTosave = null)
        {
            //Components3D/ActiveRollerConveyor.equ
            if (compoundFile == null) return;
            if (Table == null) return;

            foreach (string typeName in Table.Keys)
            {
                // For example, typeName "Conveyor" with ObjectBaseExtension ".equ" gives the item
                // path "Components3D/Conveyor.equ". Load looks items up by the same extension.
                string path = $"Components3D/{typeName}{ObjectBaseExtension}";
                // Adding a new GUID keeps temporary names distinct between types and between
                // saves.
                string temppath = System.IO.Path.GetTempPath() + "S3O_" + System.Guid.NewGuid().ToString() + ".xml";
                bool AddToFile = false;
                using (System.IO.StreamWriter writer = System.IO.File.CreateText(temppath))
                {
                    writer.WriteLine("<?xml version='1.0' encoding='utf-8'?>\r\n");
                    // The root element carries a type attribute, which Load reads back through
                    // xml.Attribute("type") in place of the item's file name.
                    writer.WriteLine($"<Components3D type=\"{typeName}\" >\n");
                    var list = m_table[typeName] as ObservableCollection<IBaseObject>;
                    foreach (IBaseObject obj in list)
                    {
                        // Validations to save equipment to container:
                        // The object cannot be null.
                        // The object type must match the one in the Table
                        if (obj == null) continue;
                        // The collection stored under a key can hold objects whose TypeName
                        // differs from that key. Such objects are written only under their own
                        // key, never here.
                        if (obj.TypeName != typeName) continue;

                        #region SubSystem Validation
                        // If there are subsystems and saving Subsystems, we need to be sure the object to save
                        // belongs to one of the subsytem.
                        if (subSystemNames != null)
                        {
                            var me = (EquipmentBase)obj;
                            // Objects with no subsystem are always kept. For example, with
                            // subSystemNames {"A"}, an object in subsystem "B" is skipped while
                            // one with no subsystem is written.
                            if (me.SubSystem != null && !subSystemNames.Contains(me.SubSystem.Name)) continue;
                        } 
                        #endregion

                        if (obj != null)
                        {
                            string str = obj.ToXmlString();
                            // Every type except Label has its braces doubled, so text such as
                            // "{x}" is written as "{{x}}". Label XML is written exactly as
                            // ToXmlString returns it.
                            if (obj.TypeName != "Label")
                            {
                                str = str.Replace("{", "{{");
                                str = str.Replace("}", "}}");
                            }
                            writer.WriteLine(str);
                        }
                        
                        // Set only after an object passes every filter, so a type whose objects
                        // are all skipped adds no item, not even an empty Components3D root.
                        AddToFile = true;
                    }
                    writer.WriteLine("</Components3D>");
                }
                if (AddToFile)
                {
                    // The temporary file must be added while it still exists, which is why the
                    // deletion comes after this call.
                    compoundFile.AddDiskFile(path, temppath);
                }

                // A failure to delete the temporary file is ignored, so the save continues with
                // the next type.
                try
                {
                    System.IO.File.Delete(temppath);
                }
                catch { }
            }
        }

        #endregion

        #region Component Creation
        /// <summary>
        /// Both this and EndComponentCreation do nothing without a simulation context and observer,
        /// which keeps the offline path, where identifiers come from NumericIdentifier, working.
        /// </summary>
        private void BeginComponentCreation()
        {
            if (SimulationContext == null) return;

            if (SimulationContext.FutureObserver == null) return;

            SimulationContext.FutureObserver.BeginComponentCreation();
        }
        private void EndComponentCreation()
        {
            if (SimulationContext == null) return;

            if (SimulationContext.FutureObserver == null) return;

            SimulationContext.FutureObserver.EndComponentCreation();
        }
        /// <summary>
        /// Does the same per-item reading as Load, but across items in parallel. It does not set
        /// m_loading, does not call BeginComponentCreation and does not run Reconstruct. It returns
        /// the number of objects created.
        /// </summary>
        private int LoadParallel(ref ICompoundFile compoundFile, ObjectReadCallback callBack, ref List<string> errorList)
        {
            List<string> components3dFiles = compoundFile.GetItemsByExtension(ObjectBaseExtension).ToList();
            // A lambda cannot capture ref parameters, so the compound file and the error list are
            // copied into locals that Parallel.ForEach can use.
            var compoundFileCopy = compoundFile;
            var errorListCopy = errorList;
            int count = 0;
            // Each item runs on a pool thread, so NewFromXml and callBack can be called from
            // several threads at once.
            Parallel.ForEach(components3dFiles, currentPath =>
            {
                string typeName = System.IO.Path.GetFileNameWithoutExtension(currentPath);

                try
                {
                    var xml = XElement.Parse(compoundFileCopy.GetFileContent(currentPath));
                    typeName = xml.Attribute("type").Value;
                    typeName = GetTypeName(typeName);

                    var iterator = from n in xml.Elements()
                                   where true
                                   select n;

                    foreach (XElement root in iterator)
                    {
                        if (root.Element("Name") != null)
                        {
                            string name = root.Element("Name").Value;
                            long id = Convert.ToInt64(root.Element("Identifier").Value);
                            NewFromXml(typeName, name, id, root);
                            callBack?.Invoke();
                            // Interlocked makes the shared counter add up correctly across
                            // threads; a plain count++ could lose increments.
                            Interlocked.Increment(ref count);
                        }
                    }
                }
                catch (Exception e)
                {
                    string error = $"Error reading component3D type '{typeName}'. Error: {e.Message}";
                    // The error list is a plain List, so additions from parallel items are
                    // serialized with a lock.
                    lock (errorListCopy)
                    {
                        errorListCopy.Add(error);
                    }
                }
            });

            return count;
        }

        /// <summary>
        /// Rebuilds the table from every ".equ" item in the compound file and returns the number of
        /// objects created, or -1 when there is no project. m_loading and BeginComponentCreation
        /// are set first, so observer events raised during creation are ignored.
        /// </summary>
        public override int Load(ref ICompoundFile compoundFile, ObjectReadCallback callBack, ref List<string> errorList)
        {
            if (baseProject == null) return -1;

            m_loading = true;
            int count = 0;
            BeginComponentCreation();
            // Each item is handled in its own try block, so a bad item adds one message to
            // errorList while the other items still load.
            foreach (string path in compoundFile.GetItemsByExtension(ObjectBaseExtension))
            {
                // The file name is only a fallback for the error message. The type attribute read
                // below decides the actual type.
                string typeName = System.IO.Path.GetFileNameWithoutExtension(path);
                try
                {
                    var xml = XElement.Parse(compoundFile.GetFileContent(path));
                    typeName = xml.Attribute("type").Value;
                    // Alternative names are normalised here, so an item whose type attribute is
                    // "SpiralChute" fills the "Chute" collection.
                    typeName = GetTypeName(typeName);

                    var iterator = from n in xml.Elements()
                                   where true
                                   select n;

                    foreach (XElement root in iterator)
                    {
                        // Child elements without a Name element are skipped and are not counted.
                        if (root.Element("Name") != null)
                        {
                            string name = root.Element("Name").Value;
                            // Convert.ToInt64 throws on a missing or non-numeric Identifier. That
                            // abandons the rest of this item's elements, though objects already
                            // created from it stay.
                            long id = Convert.ToInt64(root.Element("Identifier").Value);
                            NewFromXml(typeName, name, id, root);
                            callBack?.Invoke();
                            // callBack runs once for each created object, so a caller can show
                            // progress against the count.
                            count++;
                        }
                    }
                }
                catch (Exception e)
                {
                    string error = $"Error reading component3D type '{typeName}'. Error: {e.Message}";
                    errorList.Add(error);
                }
            }

            //THis has to be here until the problem in the loading is solved.
            Reconstruct();

            // m_loading is cleared and EndComponentCreation is called only after Reconstruct, so
            // parent and child links are rebuilt while observer events are still being ignored.
            m_loading = false;
            EndComponentCreation();

            return count;
        }
        #endregion

        public override string DisplayName => "Equipment";
        public override string ObjectBaseName => "Component3D";
        /// <summary>
        /// The same extension names items on save and selects them on load, so changing it hides
        /// existing ".equ" items from Load.
        /// </summary>
        public override string ObjectBaseExtension => ".equ";


        /// <summary>
        /// Calls EndSerialization on every equipment in every type collection. It relies on each
        /// value being an ObservableCollection&lt;IBaseObject&gt; of IBaseEquipment elements.
        /// </summary>
        public override void EndSerialization()
        {
            foreach (var type in Table.Values)
            {
                foreach (var equ in (type as ObservableCollection<IBaseObject>))
                {
                    (equ as IBaseEquipment).EndSerialization();
                }
            }
        }

        #region New Methods

        /// <summary>
        /// Generate a new instance based on a type name
        /// </summary>
        /// <param name="typeName">Type name for the base Equipment type</param>
        /// <returns>IBaseEquipment interface of the instance</returns>
        public override IBaseObject New(string typeName)
        {
            // Delegates with loading false, so the new object is named, added to the table and
            // recorded for undo.
            return New(typeName, false);
        }

        /// <summary>
        /// Generate a new instance based on a type name
        /// </summary>
        /// <param name="typeName">Type name for the base Equipment type</param>
        /// <param name="loading">Indicator if the loading process is new</param>
        /// <returns>IBaseEquipment interface of the instance</returns>
        public override IBaseObject New(string typeName, bool loading = false)
        {
            // A type name unknown to Sym3Project.Types returns null, without reaching
            // NewFromDefinition's exception.
            ITypeEquipment eqType = Sym3Project.Types.GetEquipmentTypeByTypeName(typeName) as ITypeEquipment;
            if (eqType == null) return null;

            // Creates at the origin with the OnBeforeCreate and OnCreate macros enabled and
            // children created, and with no target component or parent.
            return NewFromDefinition(eqType, 0.0f, 0.0f, 0.0f, null, null, true, true, loading);
        }

        /// <summary>
        /// Generate a new instance based on a type definition
        /// </summary>
        /// <param name="typeName">Type name for the base Equipment type</param>
        /// <param name="x">X axis start position for the new instance</param>
        /// <param name="y">Y axis start position for the new instance</param>
        /// <param name="z">Z axis start position for the new instance</param>
        /// <param name="loading">Indicator if the loading process is new</param>
        /// <returns>IBaseEquipment interface of the instance</returns>
        public override IBaseObject New(string typeName, double x, double y, double z, bool loading = false)
        {
            ITypeEquipment eqType = Sym3Project.Types.GetEquipmentTypeByTypeName(typeName) as ITypeEquipment;
            if (eqType == null) return null;

            // Same as the overload without coordinates, except that x, y and z are passed through
            // as the start position.
            return NewFromDefinition(eqType, x, y, z, null, null, true, true, loading);
        }

        /// <summary>
        /// Generate a new instance based on a type definition and creates it inside an existing Equipment instance
        /// </summary>
        /// <param name="equipmentType">Equipment type definition from which to create a new Equipment instance</param>
        /// <param name="targetEquipment">Equipment instance to use as parent to the new Equipment instance</param>
        /// <returns>IBaseEquipment intreface of the instance</returns>
        public IBaseEquipment NewOnExisting(ITypeEquipment equipmentType, IBaseEquipment targetEquipment = null)
        {
            // A null type throws with a sample call in the message, instead of returning null as
            // the name-based New overloads do.
            if (equipmentType == null)
            {
                throw new Exception(
                    "Please specify an 'equipmentType'. Example -> var eqType = Project.Types.GetEquipmentTypeByTypeName('Conveyor')");
            }

            IMComponent3D targetComp = null;
            if (targetEquipment != null)
            {
                // The target must be an EquipmentBase, since only that class's ManagedComponent3D
                // is read. Any other implementation makes this cast yield null and then throw
                // NullReferenceException.
                targetComp = (targetEquipment as EquipmentBase).ManagedComponent3D;
            }

            // Macros are not run on this path. Passing false for executeMacro also stops
            // CallMacro_OnCreate from running for any children created.
            return NewFromDefinition(equipmentType, 0.0f, 0.0f, 0.0f, targetComp, null, false);
        }

        /// <summary>
        /// Generate a new instance based on a type definition and creates it inside an existing Equipment instance
        /// </summary>
        /// <param name="equipmentType">Equipment type definition from which to create a new Equipment instance</param>
        /// <param name="x">X axis start position for the new instance</param>
        /// <param name="y">Y axis start position for the new instance</param>
        /// <param name="z">Z axis start position for the new instance</param>
        /// <param name="targetComponent">Equipment instance to use as parent to the new Equipment instance</param>
        /// <param name="parentEquipment">Equipment instance to use as parent to the new Equipment instance</param>
        /// <param name="executeMacro">Indicator if an macro instance must be executed</param>
        /// <param name="createChildren"> Indicator if children equipment items must be created</param>
        /// <param name="loading">Indicator if the loading process is new</param>
        /// <returns>IBaseEquipment intreface of the instance</returns>
        public IBaseEquipment NewFromDefinition(ITypeEquipment equipmentType, double x = 0.0f, double y = 0.0f, double z = 0.0f, IMComponent3D targetComponent = null, IBaseEquipment parentEquipment = null, bool executeMacro = false, bool createChildren = true, bool loading = false)
        {
            // Chooses how to build equipment from its type definition. Types built from a shape or
            // from another equipment type go through the MyEquipment helpers. When those yield
            // nothing, the standard factory path runs with the type's ComponentTypeName. For
            // example, a plain Conveyor type matches neither MyEquipment interface, so result
            // stays null and NewFromStandardType builds it.
            if (equipmentType == null)
            {
                throw new Exception("Unknown equipment type, please specify a correct equipment type");
            }

            IBaseEquipment result = null;

            if (executeMacro)
            {
                // Runs before any object exists, so the macro's OnBeforeCreate sees only the type.
                // A type that is not ITypeMyEquipment arrives as null and is ignored.
                CallMacro_OnBeforeCreate(equipmentType as ITypeMyEquipment);
            }

            if (equipmentType is ITypeMyEquipmentFromShape)
            {
                result = NewFromMyEquipmentShape(equipmentType, x, y, z, parentEquipment, executeMacro, createChildren, loading);
            }
            else if (equipmentType is ITypeMyEquipmentFromType)
            {
                result = NewFromMyEquipmentStandard(equipmentType, x, y, z, targetComponent, parentEquipment, executeMacro, createChildren, loading);

                // With loading set, NewFromStandardType_Managed does not add the object to the
                // table, so it is added here instead. The shape path always adds its own result.
                if (loading)
                {
                    base.Add(result);
                }
            }

            if (result != null)
            {
                // Only the master object of a MyEquipment gets child renaming, the OnCreate macro
                // and the simulation-script update. Children created through the recursive calls
                // skip this block.
                if (result.IsMyEquipmentMaster)
                {
                    (result as EquipmentBase).UpdateChildrenNames(result.Name, result.Name);
                    if (executeMacro)
                    {
                        CallMacro_OnCreate(equipmentType as ITypeMyEquipment, result);
                    }

                    // Runs whether or not executeMacro is set, so every new master instance adds
                    // its line to the simulation-start script.
                    Update_SimulationScript(equipmentType as ITypeMyEquipment, result);
                }

                // A child takes its parent's logical processor and subsystem, so children always
                // follow the master's assignment.
                if (result.Parent != null)
                {
                    result.LogicalProcessor = result.Parent.LogicalProcessor;
                    result.SubSystem = result.Parent.SubSystem;
                }

                return result;
            }
            else
            {
                // The fallback passes the target component and parent through, which is how plain
                // types honour the target passed to NewOnExisting.
                return NewFromStandardType(equipmentType, equipmentType.ComponentTypeName, x, y, z, targetComponent, parentEquipment, loading);
            }
        }

        /// <summary>
        /// Runs the type's create macro source in a new Jint engine with the project exposed as
        /// "Project", then calls its OnBeforeCreate function with the type. Types without a create
        /// macro return at once.
        /// </summary>
        private void CallMacro_OnBeforeCreate(ITypeMyEquipment type)
        {
            if (type == null) return;
            if (!type.HasMacroOnCreate) return;

            JintEngine engine = new JintEngine(Options.Strict);
            engine.AllowClr();
            engine.DisableSecurity();
            engine.SetParameter("Project", Sym3Project);

            // Any exception from the script or the function call is swallowed, so creation
            // continues even when the macro fails or does not define OnBeforeCreate.
            try
            {
                engine.Run(type.MacroOnCreate);
                engine.CallFunction("OnBeforeCreate", new object[] { type });
            }
            catch (Exception)
            {
                // Catch exception in events, to avoid blue screens
            }
        }

        /// <summary>
        /// Same engine setup as CallMacro_OnBeforeCreate, but calls OnCreate with the new component
        /// followed by the type. A new engine per call means no script state carries over from
        /// OnBeforeCreate.
        /// </summary>
        private void CallMacro_OnCreate(ITypeMyEquipment type, IBaseEquipment newComp)
        {
            if (type == null) return;
            if (newComp == null) return;
            if (!type.HasMacroOnCreate) return;

            JintEngine engine = new JintEngine(Options.Strict);
            engine.AllowClr();
            engine.DisableSecurity();
            engine.SetParameter("Project", Sym3Project);

            try
            {
                engine.Run(type.MacroOnCreate);
                engine.CallFunction("OnCreate", new object[] { newComp, type });
            }
            catch (Exception)
            {
                // Catch exception in events, to avoid blue screens
            }
        }

        /// <summary>
        /// Builds the constructor-call text used in the simulation-start script, and returns null
        /// when the equipment has no type definition. Remove and RemoveMultipleEquipments pass this
        /// same text to DeleteFromOnSimulationStart, so it must match what
        /// GetMyEquipmentInstantiateString adds.
        /// </summary>
        private string GetMyEquipmentInstantiateStringRightPart(IBaseEquipment newComp)
        {
            if (newComp.TypeEquipment == null)
                return null;

            ITypeEquipment et = newComp.TypeEquipment as ITypeEquipment;

            string equipmentName = et.Name;

            // For a type based on another equipment type, the third argument is the base type's
            // display name instead of the type's own name.
            if (et is ITypeMyEquipmentFromType) equipmentName = (et as ITypeMyEquipmentFromType).BasedOnEquipmentType.ComponentDisplayName;

            StringBuilder sb = new StringBuilder();
            // For example, name "Unit1" and type "MyUnit" with no base type give the text  new
            // MyUnit("Unit1", "MyUnit"); followed by a newline. The leading space is kept.
            sb.AppendFormat(" new {1}(\"{0}\", \"{2}\");\n", newComp.Name, et.Name, equipmentName);

            return sb.ToString();
        }

        private string GetMyEquipmentInstantiateString(IBaseEquipment newComp)
        {
            string s = GetMyEquipmentInstantiateStringRightPart(newComp);
            if (s == null)
                return null;

            StringBuilder sb = new StringBuilder();
            // With the right part above this becomes "    var _Unit1 = new MyUnit("Unit1",
            // "MyUnit");". The variable name is the equipment name prefixed with an underscore.
            sb.AppendFormat("    var _{0} ={1}", newComp.Name, s);
            return sb.ToString();
        }

        /// <summary>
        /// Makes sure a MyEquipment type with a simulation script has a matching script in the
        /// project, then adds the new instance's constructor line to the simulation-start code.
        /// Types without a script, or with an empty one, return early.
        /// </summary>
        private void Update_SimulationScript(ITypeMyEquipment type, IBaseEquipment newComp)
        {
            if (type == null) return;
            if (newComp == null) return;
            if (!type.HasSimulationScript) return;
            if (string.IsNullOrEmpty(type.SimulationScript)) return;

            ISimulationScript simulationScript = Sym3Project.SimulationScripts.Get(type.Name) as ISimulationScript;
            // The script is created only once per type name. Later instances reuse it and only add
            // their own start line.
            if (simulationScript == null)
            {
                IBaseScript script = (IBaseScript)(Sym3Project.SimulationScripts.New(type.Name) as ISimulationScript);
                script.SourceCode += "\n";
                // Every "{{NAME}}" in the type's script text is replaced with the type name. For
                // example, "class {{NAME}}" for type "MyUnit" becomes "class MyUnit".
                script.SourceCode += type.SimulationScript.Replace("{{NAME}}", type.Name);
            }

            // We are not validating the insertion vs deletion. Insertion will replace if already existing, and Remove will not remove
            // if there are others instances
            Sym3Project.SimulationScripts.AddToOnSimulationStart(GetMyEquipmentInstantiateString(newComp));
        }

        /// <summary>
        /// Creates a plain type at the origin, with the given equipment's managed 3D component as
        /// the observer target. No parent link, macros or MyEquipment handling are involved.
        /// </summary>
        public IBaseEquipment New(string typeName, IBaseEquipment targetComponent)
        {
            IMComponent3D targetComp = null;

            if (targetComponent != null)
            {
                targetComp = targetComponent.ManagedComponent3D;
            }

            ITypeEquipment eqType = Sym3Project.Types.GetEquipmentTypeByTypeName(typeName) as ITypeEquipment;
            return NewFromStandardType(eqType, typeName, 0.0f, 0.0f, 0.0f, targetComp);
        }

        /// <summary>
        /// Gets a component id for a new object at a position, then builds it through
        /// NewFromStandardType_Managed. An empty type name throws, and an id of -1 from the
        /// observer returns null.
        /// </summary>
        private IBaseEquipment NewFromStandardType(ITypeEquipment type, string typeName, double x, double y, double z, IMComponent3D targetComponent, IBaseEquipment parent = null, bool loading = false)
        {
            if (string.IsNullOrEmpty(typeName))
            {
                throw new Exception("'typeName' is unknown. Please use an existing equipment type name");
            }

            long compId = -1;
            long targetCompId = -1;

            if (targetComponent != null)
            {
                targetCompId = targetComponent.ID;
            }
            if (SimulationContext != null)
            {
                // The observer receives the position and target id, with -1 when there is no
                // target, and returns the new component's id.
                compId = SimulationContext.FutureObserver.CreateComponent(true, typeName, x, y, z, targetCompId);
            }
            else
            {
                // Without a simulation context there is no native component, so the id comes from
                // NumericIdentifier.
                compId = NumericIdentifier.GetNew();
            }

            if (compId == -1) return null;

            var res = NewFromStandardType_Managed(type, typeName, compId, null, parent, loading);
            // The position is set on the managed object only offline. With a context it was
            // already passed to CreateComponent.
            if (SimulationContext == null) { res.X = x; res.Y = y; res.Z = z; }
            return res;
        }

        /// <summary>
        /// Builds an object from XML text, or with no XML, under a known id. The observer, when
        /// present, creates the native component from the same XML and may return a different id,
        /// which is the one used. An empty type name throws.
        /// </summary>
        private IBaseEquipment NewFromStandardType(ITypeEquipment type, string typeName, long id, string xml, IBaseEquipment parent = null, bool loading = false, string name = "")
        {
            if (string.IsNullOrEmpty(typeName))
            {
                throw new Exception("'typeName' is unknown. Please use an existing equipment type name");
            }

            // xml must be non-null for master types, since XElement.Parse throws on null.
            if (type is ITypeMyEquipment && (type as ITypeMyEquipment).IsMaster)
            {
                var sd = XElement.Parse(xml);

                // Before anything else sees the XML, the first descendant element called Name gets
                // a new GUID string, so each master instance starts with a distinct name.
                sd.Descendants().Where(x => x.Name == "Name").ToList().First().SetValue(Guid.NewGuid().ToString());

                xml = sd.ToString();
            }

            long compId = id;
            if (SimulationContext != null)
            {
                compId = SimulationContext.FutureObserver.CreateComponent(true, typeName, "", id, xml);
            }

            return NewFromStandardType_Managed(type, typeName, compId, xml, parent, loading, name);
        }

        /// <summary>
        /// Wraps the component id in a managed object and sets it up. A parent link keeps the
        /// factory pose. PE sensor geometry is kept, conveyor Running is kept, product defaults are
        /// applied, the type definition is attached, and XML values are applied last so they
        /// override the defaults. When loading is false the object is then named, given a new id,
        /// added to the table and recorded for undo.
        /// </summary>
        private IBaseEquipment NewFromStandardType_Managed(ITypeEquipment type, string typeName, long newId, string xml, IBaseEquipment parent = null, bool loading = false, string compName = "")
        {
            if (newId == -1) return null;

            string name = compName;

            if (SimulationContext != null)
            {
                IMComponent3D comp = SimulationContext.FutureObserver.GetComponent(newId) as IMComponent3D;
                if (comp == null) return null;
                // With an observer, the native component's name takes the place of compName, so
                // the caller's name only counts offline.
                name = comp.Name;
            }

            EquipmentBase newComp = CreateManagedComponent(typeName, name, newId) as EquipmentBase;

            bool IsRunning = false;
            var conveyor = newComp as T;
            IPESensor pesensor = newComp as IPESensor;
            bool FreePositioning = false;
            // The Running value set by the factory is kept and written back after parenting and
            // type changes, so those steps cannot leave it changed.
            if (conveyor != null)
                IsRunning = conveyor.Running;

            // AddChild may move the component. Its position, direction, tilt and roll are captured
            // before the call and restored afterwards, so a child keeps the pose it had.
            if (parent != null)
            {
                var x = newComp.X;
                var y = newComp.Y;
                var z = newComp.Z;
                var dir = newComp.Direction;
                var tilt = newComp.Tilt;
                var roll = newComp.Roll;

                double pesLength = 0;
                double pesPathDistance = 0;
                if (pesensor != null)
                {
                    FreePositioning = pesensor.FreePositioning;
                    pesLength = pesensor.Length;
                    pesPathDistance = pesensor.PathDistance;
                }

                if (parent != null)
                {
                    parent.AddChild(newComp);
                }
                else
                {
                    ((EquipmentBase)newComp).Parent = null;
                }

                // The sensor's FreePositioning, Length and PathDistance are also restored after
                // parenting, because AddChild could otherwise change the sensor's geometry.
                if (pesensor != null)
                {
                    pesensor.FreePositioning = FreePositioning;
                    pesensor.Length = pesLength;
                    pesensor.PathDistance = pesPathDistance;
                }
                newComp.X = x;
                newComp.Y = y;
                newComp.Z = z;
                newComp.Direction = dir;
                newComp.Tilt = tilt;
                newComp.Roll = roll;
            }

            // A sensor that is not freely positioned is put at the project's default PE sensor
            // height. The exception is a sensor whose parent is a vertical conveyor, which keeps
            // its Z.
            if (pesensor != null && pesensor.FreePositioning == false)
            {
                bool isVertical = false;
                var conv = pesensor.Parent as IBaseConveyor;
                if (conv != null)
                {
                    if (conv.ConveyorType == ConveyorType.Vertical)
                        isVertical = true;
                }
                if (!isVertical)
                    newComp.Z = Sym3Project.PESensorDefaultHeight;
            }

            if (conveyor != null)
            {
                conveyor.Running = IsRunning;
            }
            else if (newComp.SubTypeName.Contains("Product"))
            {
                ApplyProductDefaults(ref newComp);
            }

            // The type definition is attached before XML is applied, so FromXmlString runs against
            // the final type.
            newComp.ChangeTypeEquipment(type);

            if (newComp.Parent != null)
            {
                newComp.LogicalProcessor = newComp.Parent.LogicalProcessor;
                newComp.SubSystem = newComp.Parent.SubSystem;
            }

            if (xml != null)
            {
                // XML runs after the pose, height and product defaults, so any value saved in the
                // XML takes precedence over them.
                newComp.FromXmlString(xml);
                newComp.UpdatePartsVisibilityAndColor();
            }

            // When loading, naming and adding are left to the caller. This is how NewBatch and
            // NewFromDefinition add objects themselves.
            if (!loading)
            {
                string generalName = type.ComponentTypeName;
                if (type is ITypeMyEquipment)
                {
                    generalName = (type as ITypeMyEquipment).Name;
                }

                // The name comes from the MyEquipment type's Name when there is one, otherwise
                // from the component type name.
                var newName = GenerateNewName(generalName);
                newComp.Name = newName;
                newComp.GenerateNewId();
                base.Add(newComp);
                // The undo manager is told only after the add, and only when an instance exists.
                FENRATRA.Undo.UndoManager.Instance?.ObjectAdded(newComp);
            }

            return newComp;
        }

        /// <summary>
        /// Gives friction and mass from the project defaults to the first of ProductSchedule,
        /// ProductGenerator or Product that the object is. The checks run in that order and stop at
        /// the first match. An object that is none of the three is left unchanged.
        /// </summary>
        private void ApplyProductDefaults(ref EquipmentBase equipment)
        {
            var potentialProductSchedule = equipment as ProductSchedule;
            if (potentialProductSchedule != null)
            {
                potentialProductSchedule.Friction = Sym3Project.PhysicsProductDefaultFriction;
                potentialProductSchedule.Mass = Sym3Project.PhysicsProductDefaultMass;
                return;
            }
            var potentialGenerator = equipment as ProductGenerator;
            if (potentialGenerator != null)
            {
                potentialGenerator.Friction = Sym3Project.PhysicsProductDefaultFriction;
                potentialGenerator.Mass = Sym3Project.PhysicsProductDefaultMass;
                return;
            }
            var potentialProduct = equipment as Product;
            if (potentialProduct != null)
            {
                potentialProduct.Friction = Sym3Project.PhysicsProductDefaultFriction;
                potentialProduct.Mass = Sym3Project.PhysicsProductDefaultMass;
                return;
            }
        }
        /// <summary>
        /// Builds the master object of a shape-based MyEquipment under the type's own Name, adds it
        /// to the table, then creates each child type recursively through NewFromDefinition with
        /// the master as parent. It returns null if the type is not shape-based or the observer
        /// cannot create or find the component.
        /// </summary>
        private IBaseEquipment NewFromMyEquipmentShape(ITypeEquipment type, double x, double y, double z, IBaseEquipment parentEquipment = null, bool executeMacro = false, bool createChildren = true, bool loading = false)
        {
            IBaseEquipment result = null;

            ITypeMyEquipmentFromShape myType = type as ITypeMyEquipmentFromShape;
            if (myType == null) return null;

            long compId;
            string compName;

            if (SimulationContext != null)
            {
                // The observer creates the component with no target (-1), so a target component is
                // never applied to shape-based types.
                compId = SimulationContext.FutureObserver.CreateComponent(true
                    , myType.Name
                    , x
                    , y
                    , z
                    , -1);

                if (compId == -1) return null;

                IMComponent3D comp = SimulationContext.FutureObserver.GetComponent(compId) as IMComponent3D;

                if (comp == null) return null;

                compName = comp.Name;
            }
            else
            {
                compId = NumericIdentifier.GetNew();
                // Offline, the name comes from GenerateNewComponentName. For example, type "Box"
                // gives "Box1" the first time.
                compName = GenerateNewComponentName(myType.Name);
            }

            result = CreateManagedComponent(type.Name, compName, compId);
            if (result == null) return null;

            if (SimulationContext == null)
            {
                result.X = x;
                result.Y = y;
                result.Z = z;
            }

            if (parentEquipment != null)
            {
                parentEquipment.AddChild(result);
            }
            else
            {
                result.Parent = null;
            }

            // The master is added here whatever loading is, which is why NewFromDefinition adds
            // only on the type-based path.
            base.Add(result);

            if (createChildren)
            {
                foreach (ITypeEquipment childEquipmentType in myType.Children)
                {
                    // Children start at the master's coordinates and take the same macro, children
                    // and loading flags. A nested MyEquipment child repeats this process for its
                    // own children.
                    IBaseEquipment child = NewFromDefinition(childEquipmentType, x, y, z, null, result, executeMacro,
                        createChildren, loading);
                    result.AddChild(child);
                }
            }

            return result;
        }

        /// <summary>
        /// Builds a MyEquipment based on another equipment type, and returns null when no base type
        /// is set. Without InstanceXML it builds the base type at the given position. With
        /// InstanceXML it builds from that XML and, for masters, sets the position and target
        /// afterwards. Children are then created recursively as on the shape path.
        /// </summary>
        private IBaseEquipment NewFromMyEquipmentStandard(ITypeEquipment type, double x, double y, double z,
            IMComponent3D targetComponent = null, IBaseEquipment parentEquipment = null, bool executeMacro = false,
            bool createChildren = true, bool loading = false)
        {
            IBaseEquipment result = null;

            ITypeMyEquipmentFromType myType = type as ITypeMyEquipmentFromType;
            if (myType.BasedOnEquipmentType == null)
            {
                return null;
            }

            bool isMaster = myType.IsMaster;
            if (myType.InstanceXML == null)
            {
                result = NewFromStandardType(myType, myType.BasedOnEquipmentType.ComponentTypeName, x, y, z, null, parentEquipment, loading);

                if (parentEquipment != null)
                {
                    parentEquipment.AddChild(result);
                }
                else
                {
                    parentEquipment = null;
                }
            }
            else
            {
                // An id of 0 is passed, so offline the id comes from the XML handling, while with
                // an observer it comes from CreateComponent.
                result = NewFromStandardType(myType, myType.BasedOnEquipmentType.ComponentTypeName, 0, myType.InstanceXML, parentEquipment, loading);

                if (myType.IsMaster)
                {
                    //We always need to transform the units that are being passed as parameter.
                    //The property 'x' already gets converted in the x set setter, but the other value types do not, so it is done manually.
                    result.X = Sym3DistanceUnit.ConvertToCurrentUnit(x);
                    result.Y = Sym3DistanceUnit.ConvertToCurrentUnit(y);
                    result.Z = Sym3DistanceUnit.ConvertToCurrentUnit(z);

                    // The target is sent to the observer with the original, unconverted x, y and
                    // z, while the managed object gets the converted values.
                    long targetComponentId = -1;
                    if (targetComponent != null)
                    {
                        targetComponentId = targetComponent.ID;

                        if (SimulationContext != null)
                        {
                            SimulationContext.FutureObserver.SetComponentTarget(result.Identifier, x, y, z, targetComponentId);
                        }
                    }
                }
            }

            if (createChildren)
            {
                foreach (ITypeEquipment childEquipmentType in myType.Children)
                {
                    IBaseEquipment child = NewFromDefinition(childEquipmentType, x, y, z, null, result, executeMacro,
                        createChildren, loading);
                    result.AddChild(child);
                }
            }

            return result;
        }

        /// <summary>
        /// Normalises the type name, then creates with an empty name and id 0. That means the name
        /// and identifier come from the XML itself through FromXmlString.
        /// </summary>
        public override IBaseObject NewFromXml(string typeName, string xml)
        {
            typeName = GetTypeName(typeName);
            XElement xelement = XElement.Parse(xml);
            return NewFromXml(typeName, "", 0, xelement);
        }

        public override IBaseObject NewFromXml(string typeName, XElement root)
        {
            typeName = GetTypeName(typeName);
            return NewFromXml(typeName, "", 0, root);
        }

        /// <summary>
        /// Creates a copy from another object's XML. If the name is already taken, the copy gets a
        /// new name from GenerateNewCopyName, and the edited XML is what gets loaded.
        /// EndSerialization is called on the result when one was created.
        /// </summary>
        public override IBaseObject CopyFromXml(string typeName, string xml)
        {
            XmlDocument doc = new XmlDocument();
            // With XmlResolver set to null, XmlDocument does not resolve external entities or DTDs
            // while parsing.
            doc.XmlResolver = null;
            doc.LoadXml(xml);
            XmlNode nameNode = doc.DocumentElement["Name"];
            // An empty Name element gives an empty name, which skips the clash check below.
            string name = nameNode.FirstChild != null ? nameNode.FirstChild.InnerText : "";
            string cloneName = name;

            if (!string.IsNullOrEmpty(name) && Get(name) != null)
            {
                cloneName = this.GenerateNewCopyName(name);
                nameNode.FirstChild.InnerText = cloneName;
            }

            // An Identifier that does not parse as a long becomes 0. The Identifier element itself
            // must exist, or this line throws NullReferenceException.
            long id = long.TryParse(doc.DocumentElement["Identifier"].FirstChild.InnerText, out long id2) ? id2 : 0;
            XElement xelement = XElement.Parse(doc.OuterXml);

            typeName = GetTypeName(typeName);
            var result = NewFromXml(typeName, cloneName, id, xelement);

            var obj = (IBaseObject)result;
            if (obj == null) return result;

            obj.EndSerialization();
            return result;
        }

        /// <summary>
        /// Maps alternative type names to the collection key used in the table. For example,
        /// "BarcodeScanner" becomes "ATR" and "SpiralChute" becomes "Chute". Any other name is
        /// returned unchanged.
        /// </summary>
        private string GetTypeName(string typeName)
        {
            if (typeName == "BarcodeScanner")
            {
                typeName = "ATR";
            }
            else if (typeName == "SpiralChute")
            {
                typeName = "Chute";
            }
            else if (typeName == "GenericComposite")
            {
                typeName = "Composite";
            }
            else if (typeName == "ScreeningOperatorGroup")
            {
                typeName = "OperatorGroup";
            }
            return typeName;
        }
        #endregion

        #region IBaseManagerTable Members
        /// <summary>
        /// Rebuilds parent and child links after bulk changes in two parallel passes. First every
        /// equipment that is not a MyEquipment child refreshes its parent. Then, for each user
        /// equipment type, every MyEquipment child with a parent is added back to that parent.
        /// </summary>
        private void Reconstruct()
        {
            Parallel.ForEach(Sym3Project.Equipment.Objects, obj =>
            {
                var eq = obj as IBaseEquipment;

                // Every object in the project's equipment is assumed to be IBaseEquipment; any
                // other object makes eq null and this line throws NullReferenceException.
                if (!eq.IsMyEquipmentChild)
                    eq.UpdateParent();
            });

            Parallel.ForEach(Sym3Project.UserEquipmentTypes.Objects, type =>
            {
                ObservableCollection<IBaseObject> collection = null;
                ObjectsByType(type.Name, ref collection);
                // The inner Parallel.ForEach runs inside the outer one, so AddChild may be called
                // on several threads at once.
                if (collection != null)
                    Parallel.ForEach(collection, obj =>
                    {
                        var eq = obj as IBaseEquipment;
                        if (eq.Parent != null && eq.IsMyEquipmentChild)
                        {
                            eq.Parent.AddChild(eq);
                        }
                    });
            });
        }

        /// <summary>
        /// Removes one equipment. Its cache entry goes first. For a MyEquipment, the links are
        /// rebuilt when it is a master, its children are removed, and a master's start-script line
        /// is deleted. Then the native component and the table entry are removed, and a master
        /// type's script is dropped once no instance of the type is left.
        /// </summary>
        public override void Remove(IBaseObject value)
        {
            var component = value as IBaseEquipment;
            if (component == null) return;

            // Remove from cache
            m_IdentifierCache.TryRemove(component.Identifier, out _);

            string typeName = string.Empty;
            if (component.IsMyEquipment)
            {
                // Reconstruct runs before the children are read, so component.Children reflects
                // rebuilt links.
                if (component.IsMyEquipmentMaster)
                    Reconstruct();

                // this will be executed recursively, as the RemoveMultipleEquipments calls this Remove (because of the interface) and the entire doule linked list to tree conversion gets sorted out in two steps
                RemoveMultiple(component.Children);

                if (component.IsMyEquipmentMaster)
                {
                    typeName = component.TypeName;
                    Sym3Project.SimulationScripts.DeleteFromOnSimulationStart(GetMyEquipmentInstantiateStringRightPart(component));
                }
            }

            // The native component is deleted before base.Remove, so the managed entry goes away
            // only after the observer side.
            RemoveUnmanagedComponent(component);

            base.Remove(value);

            // typeName is set only for masters, so removing a non-master never deletes a script.
            if (!string.IsNullOrEmpty(typeName))
            {
                if (Sym3Project != null)
                {
                    if (Sym3Project.MyEquipmentTypes.HasInstance(typeName) == false)
                    {
                        var script = Sym3Project.SimulationScripts.Get(typeName);
                        if (script != null)
                        {
                            Sym3Project.SimulationScripts.Remove(script);
                        }
                    }
                }
            }
        }

        public override void RemoveMultiple(ICollection value)
        {
            // Exclude null or 0-count collections.
            if (value == null || value.Count == 0) return;

            // The provided node enumerable may be lazily evaluated tied to structures that may be
            // modified depending on updates to equipment children, parents, or other properties. Sadly, 
            // materializing the value to use the method is the simple solution that incurs overhead in this 
            // method. However, this method is eagerly materializing the MyEquipment Children prior to passing to the
            // helper method. This means that the overhead is only incurred by the "slow path" of Reconstruct,
            // and is amortized over all nodes. 
            RemoveMultipleEquipments(value);
        }

        /// <summary>
        /// Removes a batch from the inside out: each component's children are removed recursively
        /// before the component itself. Parent links are cut with child-parent updates paused, and
        /// each native component is deleted. After the table removal, the simulation script of any
        /// master type with no instances left is deleted.
        /// </summary>
        private void RemoveMultipleEquipments(ICollection equipmentList, bool reconstructed = false)
        {
            HashSet<string> typeNamesThatNeedSimulationScriptRemoval = new HashSet<string>();
            // The input is copied into a list first, so changes to Children during removal cannot
            // disturb the loop.
            var collection = new List<IBaseEquipment>(equipmentList.Count);
            foreach (var equipment in equipmentList)
                collection.Add(equipment as IBaseEquipment);

            // Remove inside out
            foreach (var component in collection)
            {
                if(component != null)
                {
                    // The reconstructed flag makes Reconstruct run at most once for this call and
                    // its recursive calls. For example, a batch of three masters reconstructs only
                    // for the first.
                    if (component.IsMyEquipmentMaster && !reconstructed)
                    {
                        Reconstruct();
                        reconstructed = true;
                    }
                    // this will be executed recursively, as the RemoveMultipleEquipments calls this Remove (because of the interface) and the entire doule linked list to tree conversion gets sorted out in two steps
                    if (component.Children.Count() > 0)
                        RemoveMultipleEquipments(component.Children.ToList(), reconstructed);

                    m_IdentifierCache.TryRemove(component.Identifier, out _);

                    // Each master's type name is collected once in the HashSet, and its
                    // start-script line is deleted right away.
                    if (component.IsMyEquipmentMaster)
                    {

                        typeNamesThatNeedSimulationScriptRemoval.Add(component.TypeName);
                        Sym3Project.SimulationScripts.DeleteFromOnSimulationStart(GetMyEquipmentInstantiateStringRightPart(component));
                    }

                    // The component is taken out of its parent's Children directly, with
                    // child-parent updates paused by SetEnableChildParentUpdate. The finally block
                    // turns them back on even if removal throws.
                    if (component.Parent != null)
                    {
                        // THis try and finally is just to set to true the SetEnableChildParentUpdate so further calls that currently are disabled
                        // will start being executed again
                        component.Parent.SetEnableChildParentUpdate(false);
                        try
                        {
                            component.Parent.Children.Remove(component);
                        }
                        finally
                        {
                            component.Parent.SetEnableChildParentUpdate(true);
                        }
                    }

                    RemoveUnmanagedComponent(component);
                }
            }

            // The base removal receives the original collection, not the copied list.
            base.RemoveMultiple(equipmentList);

            if (Sym3Project != null)
            {
                // The query is lazy, so HasInstance is checked only when the loop runs, after
                // base.RemoveMultiple. A type therefore counts as unused only when none of its
                // instances remain.
                var simulationScriptsToRemove = typeNamesThatNeedSimulationScriptRemoval.Where(typeName => Sym3Project.MyEquipmentTypes.HasInstance(typeName) == false).Select(typeName => Sym3Project.SimulationScripts.Get(typeName)).Where(scriptToRemove => scriptToRemove != null);
                foreach (var simulationScriptToRemove in simulationScriptsToRemove)
                {
                    Sym3Project.SimulationScripts.Remove(simulationScriptToRemove);
                }
            }
        }

        /// <summary>
        /// Deletes the observer's native component for this equipment's identifier, and does
        /// nothing without a project, context or observer.
        /// </summary>
        private void RemoveUnmanagedComponent(IBaseEquipment component)
        {
            if (Sym3Project == null) return;
            if (SimulationContext == null) return;
            if (SimulationContext.FutureObserver == null) return;

            SimulationContext.FutureObserver.DeleteComponent(component.Identifier);
        }

        #endregion

        #region Initialize

        /// <summary>
        /// Runs the base setup, then subscribes to observer events and user-property changes.
        /// ReleaseManagedResources undoes both of these.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            SubscribeObserverEvents();
            this.baseProject.UserProperties.OnUserPropertyEvent += UserPropertyChanged;
        }

        #endregion

        #region Create

        protected IBaseEquipment CreateManagedComponentFromXml(string typeName, string xml)
        {
            return BasicComponent3DFactory.Create(typeName, Sym3Project, xml);
        }

        /// <summary>
        /// Returns null when no project is attached, without calling the factory. Callers along the
        /// creation paths check this null before using the result.
        /// </summary>
        protected IBaseEquipment CreateManagedComponent(string typeName, string name, long identifier, uint logicalProcessorId = 0, uint subSystemId = 0)
        {
            if (baseProject == null) return null;
            return BasicComponent3DFactory.Create(typeName, name, identifier, Sym3Project, null, logicalProcessorId, subSystemId);
        }

        #endregion

        private void CustomProperties_OnObjectsAdded(ICollection value)
        {
        }

        private void CustomProperties_OnObjectsRemoving(ICollection value, CancelEventArgs args)
        {
        }

        #region Observer managment

        /// <summary>
        /// Makes sure the observer's component has a managed object and returns it. An object
        /// already found by GetByIdentifier is reused, so a component raised for something this
        /// manager created is not wrapped twice.
        /// </summary>
        private IBaseEquipment NewFromId(long componentId)
        {
            IBaseEquipment result = this.GetByIdentifier(componentId);
            if (result != null)
            {
                return result;
            }

            IMComponent3D comp = SimulationContext.FutureObserver.GetComponent(componentId) as IMComponent3D;
            if (comp == null) return null;

            // The new object takes the native component's type, name, logical processor and
            // subsystem ids.
            IBaseEquipment newComp = CreateManagedComponent(comp.TypeName, comp.Name, componentId, comp.LogicalProcessorId, comp.SubSystemId);
            if (newComp == null) return null;

            base.Add(newComp);

            return newComp;
        }

        /// <summary>
        /// Subscribes to the observer's component events. Without a project, context or observer
        /// nothing is subscribed, and UnsubscribeObserverEvents then also has nothing to remove.
        /// </summary>
        private void SubscribeObserverEvents()
        {
            if (Sym3Project == null) return;

            if (SimulationContext == null) return;

            if (SimulationContext.FutureObserver == null) return;

            SimulationContext.FutureObserver.OnComponent3DAdded += FutureObserver_OnComponent3DAdded;
            SimulationContext.FutureObserver.OnComponent3DRemoved += FutureObserver_OnComponent3DRemoved;
        }


        private void UnsubscribeObserverEvents()
        {
            if (Sym3Project == null) return;

            if (SimulationContext == null) return;

            if (SimulationContext.FutureObserver == null) return;

            SimulationContext.FutureObserver.OnComponent3DAdded -= FutureObserver_OnComponent3DAdded;
            SimulationContext.FutureObserver.OnComponent3DRemoved -= FutureObserver_OnComponent3DRemoved;
        }

        /// <summary>
        /// Ignored while m_loading is set, so components created by Load, LoadFromXmlFile or
        /// NewBatch get managed objects only from those paths.
        /// </summary>
        private void FutureObserver_OnComponent3DAdded(long componentId)
        {
            if (m_loading) return;
            this.NewFromId(componentId);
        }

        /// <summary>
        /// Removes the managed object for a component the observer removed. Ignored while loading,
        /// and ignored when no object has that identifier.
        /// </summary>
        private void FutureObserver_OnComponent3DRemoved(long componentId)
        {
            if (m_loading) return;

            IBaseEquipment component = this.GetByIdentifier(componentId);
            if (component != null)
            {
                this.Remove(component);
            }
        }
        #endregion

        #region New from/copy from XML

        /// <summary>
        /// Builds one object from a saved XML element and adds it to the table. A MyEquipment based
        /// on another type goes through NewFromStandardType with loading set. Any other type gets
        /// its native component from the observer, or is built offline under the saved id and name.
        /// The element is then applied with FromXmlString.
        /// </summary>
        protected IBaseEquipment NewFromXml(string typeName, string name, long id, XElement root)
        {
            long compId = -1;

            // The type is looked up only among MyEquipment types, so a standard type name gives
            // null here and falls to the else branch.
            var type = Sym3Project.MyEquipmentTypes.Get(typeName) as ITypeEquipment;
            IBaseEquipment newComp = null;

            if (type is ITypeMyEquipmentFromType)
            {
                var myType = type as ITypeMyEquipmentFromType;

                newComp = NewFromStandardType(myType, myType.BasedOnEquipmentType.ComponentTypeName, id, root.ToString(), null, true, name);
            }
            else
            {
                if (SimulationContext != null && SimulationContext.FutureObserver != null)
                {
                    string evaluatedTypeName = typeName;
                    if (type is ITypeMyEquipmentFromType)
                    {
                        var eqType = (type as ITypeMyEquipmentFromType).BasedOnEquipmentType;
                        if (eqType != null) evaluatedTypeName = eqType.ComponentTypeName;
                    }

                    // The saved name, id and full XML go to the observer, which returns the id of
                    // the component it created.
                    compId = SimulationContext.FutureObserver.CreateComponent(true, evaluatedTypeName, name, id, root.ToString());
                }

                if (compId != -1)
                {
                    IMComponent3D comp = (IMComponent3D)SimulationContext.FutureObserver.GetComponent(compId);
                    if (comp == null) return null;

                    newComp = CreateManagedComponent(typeName, comp.Name, compId);
                }
                else
                {
                    // Offline, the saved name and identifier are used as they are.
                    newComp = CreateManagedComponent(typeName, name, id);
                }
            }

            if (newComp != null)
            {
                (newComp as IStorable).FromXmlString(root);
                base.Add((IBaseObject)newComp);
            }

            return newComp;
        }

        protected IBaseEquipment CopyFromXml(string typeName, string name, long id, string xml)
        {
            return null;
        }

        #endregion

        #region Test

        /// <summary>
        /// Loads equipment from one XML file whose child elements each carry a type attribute, and
        /// returns how many were created, or -1 without a project. Elements without a type
        /// attribute or a Name element are skipped.
        /// </summary>
        public int LoadFromXmlFile(string file)
        {

            if (baseProject == null) return -1;

            m_loading = true;
            int count = 0;
            BeginComponentCreation();
            try
            {
                // The whole read is in one try block that swallows exceptions. The first failure
                // ends the loop, and the count up to that point is returned.
                var xml = XElement.Parse(System.IO.File.ReadAllText(file));
                var iterator = from n in xml.Elements()
                               where true
                               select n;

                foreach (XElement root in iterator)
                {
                    var attribute = root.Attribute("type");
                    if (attribute != null)
                    {
                        string typeName = attribute.Value;
                        typeName = GetTypeName(typeName);

                        if (root.Element("Name") != null)
                        {
                            string name = root.Element("Name").Value;
                            long id = Convert.ToInt64(root.Element("Identifier").Value);
                            NewFromXml(typeName, name, id, root);
                            count++;
                        }
                    }
                }
            }
            catch (Exception)
            {

            }

            // m_loading is cleared and creation ended even after a failure, since the catch block
            // lets execution reach these lines.
            m_loading = false;
            EndComponentCreation();

            return count;
        }
        #endregion

        #region ICollectionViews
        /// <summary>
        /// Cached views, created lazily, one per supported interface constant plus one for all
        /// objects. Each is created at most once and then refreshed on every request.
        /// </summary>
        private ICollectionView m_CollectionViewTransportInterface;
        private ICollectionView m_CollectionViewAll;
        private ICollectionView m_CollectionViewPESensors;
        private ICollectionView m_CollectionViewDivertRules;
        private ICollectionView m_CollectionViewConveyorControllers;
        private ICollectionView m_CollectionViewAccelerationTransports;

        /// <summary>
        /// Only INTERFACE_XRAY_MACHINE and INTERFACE_ITEMSCHEDULE have no branch in
        /// GetCollectionViewByInterface; any name without a branch there returns null.
        /// </summary>
        public const string INTERFACE_DIVERT_RULES = "FENRATRA.IRule.1";
        public const string INTERFACE_TRIGGER_POINT = "FENRATRA.ITriggerPoint.1";
        public const string INTERFACE_XRAY_MACHINE = "FENRATRA.Talnedor.IXRayMachine.1";
        public const string INTERFACE_TRANSPORT = "Transport Interface";
        public const string INTERFACE_ITEMSCHEDULE = "FENRATRA.Talnedor.IItemSchedule";
        public const string INTERFACE_CONVEYOR_CONTROLLER = "FENRATRA.Talnedor.IConveyorController.1";
        public const string INTERFACE_ACCELERATION_TRANSPORT = "ACCELERATION TRANSPORT INTERFACE";
        /// <summary>
        /// Returns a view of all objects sorted by Name, filtered to one interface, or unfiltered
        /// for a null or empty name. With useOnce, a new view is built and returned without being
        /// stored. Otherwise the cached view for that interface is reused, and all callers share it
        /// and its Refresh.
        /// </summary>
        public ICollectionView GetCollectionViewByInterface(string interfaceName, bool useOnce = false)
        {
            if (string.IsNullOrEmpty(interfaceName))
            {
                if (useOnce)
                {
                    var collectionView = new CollectionViewSource { Source = this.Objects }.View;
                    var sd = new SortDescription("Name", ListSortDirection.Ascending);
                    collectionView.SortDescriptions.Add(sd);
                    collectionView.Refresh();
                    return collectionView;
                }
                else
                {
                    if (m_CollectionViewAll == null)
                    {
                        m_CollectionViewAll = new CollectionViewSource { Source = this.Objects }.View;
                        var sd = new SortDescription("Name", ListSortDirection.Ascending);
                        m_CollectionViewAll.SortDescriptions.Add(sd);
                    }
                    // Refresh runs on every request, so a cached view picks up objects added since
                    // it was created.
                    m_CollectionViewAll.Refresh();
                    return m_CollectionViewAll;
                }
            }
            else if (interfaceName == INTERFACE_TRANSPORT)
            {
                if (useOnce)
                {
                    var collectionView = new CollectionViewSource { Source = this.Objects }.View;
                    collectionView.Filter = FilteringTransportInterface;
                    var sd = new SortDescription("Name", ListSortDirection.Ascending);
                    collectionView.SortDescriptions.Add(sd);
                    collectionView.Refresh();
                    return collectionView;
                }
                else
                {
                    if (m_CollectionViewTransportInterface == null)
                    {
                        m_CollectionViewTransportInterface = new CollectionViewSource { Source = this.Objects }.View;
                        m_CollectionViewTransportInterface.Filter = FilteringTransportInterface;
                        var sd = new SortDescription("Name", ListSortDirection.Ascending);
                        m_CollectionViewTransportInterface.SortDescriptions.Add(sd);
                    }
                    m_CollectionViewTransportInterface.Refresh();
                    return m_CollectionViewTransportInterface;
                }
            }
            else if (interfaceName == INTERFACE_TRIGGER_POINT)
            {
                if (useOnce)
                {
                    var collectionView = new CollectionViewSource { Source = this.Objects }.View;
                    collectionView.Filter = FilteringPESensor;
                    var sd = new SortDescription("Name", ListSortDirection.Ascending);
                    collectionView.SortDescriptions.Add(sd);
                    collectionView.Refresh();
                    return collectionView;
                }
                else
                {
                    if (m_CollectionViewPESensors == null)
                    {
                        m_CollectionViewPESensors = null;
                        m_CollectionViewPESensors = new CollectionViewSource { Source = this.Objects }.View;
                        m_CollectionViewPESensors.Filter = FilteringPESensor;
                        var sd = new SortDescription("Name", ListSortDirection.Ascending);
                        m_CollectionViewPESensors.SortDescriptions.Add(sd);
                    }
                    m_CollectionViewPESensors.Refresh();
                    return m_CollectionViewPESensors;
                }
            }
            else if (interfaceName == INTERFACE_DIVERT_RULES)
            {
                if (useOnce)
                {
                    var collectionView = new CollectionViewSource { Source = this.Objects }.View;
                    collectionView.Filter = FilteringDivertRule;
                    var sd = new SortDescription("Name", ListSortDirection.Ascending);
                    collectionView.SortDescriptions.Add(sd);
                    collectionView.Refresh();
                    return collectionView;
                }
                else
                {
                    if (m_CollectionViewDivertRules == null)
                    {
                        m_CollectionViewDivertRules = new CollectionViewSource { Source = this.Objects }.View;
                        m_CollectionViewDivertRules.Filter = FilteringDivertRule;
                        var sd = new SortDescription("Name", ListSortDirection.Ascending);
                        m_CollectionViewDivertRules.SortDescriptions.Add(sd);
                    }
                    m_CollectionViewDivertRules.Refresh();
                    return m_CollectionViewDivertRules;
                }
            }
            else if (interfaceName == INTERFACE_CONVEYOR_CONTROLLER)
            {
                if (useOnce)
                {
                    var collectionView = new CollectionViewSource { Source = this.Objects }.View;
                    collectionView.Filter = FilteringConveyorController;
                    var sd = new SortDescription("Name", ListSortDirection.Ascending);
                    collectionView.SortDescriptions.Add(sd);
                    collectionView.Refresh();
                    return collectionView;
                }
                else
                {
                    if (m_CollectionViewConveyorControllers == null)
                    {
                        m_CollectionViewConveyorControllers = new CollectionViewSource { Source = this.Objects }.View;
                        m_CollectionViewConveyorControllers.Filter = FilteringConveyorController;
                        var sd = new SortDescription("Name", ListSortDirection.Ascending);
                        m_CollectionViewConveyorControllers.SortDescriptions.Add(sd);
                    }
                    m_CollectionViewConveyorControllers.Refresh();
                    return m_CollectionViewConveyorControllers;
                }
            }
            else if (interfaceName == INTERFACE_ACCELERATION_TRANSPORT)
            {
                if (useOnce)
                {
                    var collectionView = new CollectionViewSource { Source = this.Objects }.View;
                    collectionView.Filter = FilteringAccelerationTransport;
                    var sd = new SortDescription("Name", ListSortDirection.Ascending);
                    collectionView.SortDescriptions.Add(sd);
                    collectionView.Refresh();
                    return collectionView;
                }
                else
                {
                    if (m_CollectionViewAccelerationTransports == null)
                    {
                        m_CollectionViewAccelerationTransports = new CollectionViewSource { Source = this.Objects }.View;
                        m_CollectionViewAccelerationTransports.Filter = FilteringAccelerationTransport;
                        var sd = new SortDescription("Name", ListSortDirection.Ascending);
                        m_CollectionViewAccelerationTransports.SortDescriptions.Add(sd);
                    }
                    m_CollectionViewAccelerationTransports.Refresh();
                    return m_CollectionViewAccelerationTransports;
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Each filter treats the item as IBaseEquipment and keeps it when it supports the matching
        /// interface constant. For example, FilteringPESensor keeps items supporting
        /// INTERFACE_TRIGGER_POINT.
        /// </summary>
        private bool FilteringTransportInterface(object item)
        {
            IBaseEquipment candidate = item as IBaseEquipment;
            return candidate.SupportsInterface(INTERFACE_TRANSPORT);
        }


        private bool FilteringPESensor(object item)
        {
            IBaseEquipment candidate = item as IBaseEquipment;
            return candidate.SupportsInterface(INTERFACE_TRIGGER_POINT);
        }


        private bool FilteringDivertRule(object item)
        {
            IBaseEquipment candidate = item as IBaseEquipment;
            return candidate.SupportsInterface(INTERFACE_DIVERT_RULES);
        }

        private bool FilteringConveyorController(object item)
        {
            IBaseEquipment candidate = item as IBaseEquipment;
            return candidate.SupportsInterface(INTERFACE_CONVEYOR_CONTROLLER);
        }

        private bool FilteringAccelerationTransport(object item)
        {
            IBaseEquipment candidate = item as IBaseEquipment;
            return candidate.SupportsInterface(INTERFACE_ACCELERATION_TRANSPORT);
        }

        #endregion


        #region Code Merge

        /// <summary>
        /// This dictionary is meant to hold the more recent new numerial N for each base name.
        ///  
        /// i.e.    BasicShape    -> 3
        ///         PESensor      -> 2
        ///         
        ///  
        /// </summary>
        Dictionary<string, int> m_BaseNameToLastN = new Dictionary<string, int>();


        /// <summary>
        /// Returns the first free name made of baseName and a number, starting from the number
        /// stored for that base name, or 1, and remembers where to start next time. Names freed
        /// later are not reused, because the stored number only moves forward.
        /// </summary>
        private string GenerateNewComponentName(string baseName)
        {
            int initialN;

            if (!m_BaseNameToLastN.ContainsKey(baseName))
            {
                initialN = 1;
            }
            else
            {
                initialN = m_BaseNameToLastN[baseName];
            }

            string ret;
            do
            {
                // For example, for baseName "Box" with "Box1" taken: "Box1" is tried and initialN
                // becomes 2, then "Box2" is free and initialN becomes 3.
                ret = $"{baseName}{initialN++}";

            } while (Get(ret) != null);

            // The stored value is the number after the one returned, so the next call for "Box"
            // starts at "Box3".
            m_BaseNameToLastN[baseName] = initialN;
            return ret;
        }

        #endregion
    }
}
