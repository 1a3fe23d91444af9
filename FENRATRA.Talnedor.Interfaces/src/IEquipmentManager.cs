using FENRATRA.Talnedor.Equipment;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Central registry and factory for the model's equipment. Each typed list returns every
    /// component of one kind, and the New methods create components, most of them at 0,0,0 with no
    /// rotation. IsLoading and IsPasting are settable flags that the loading and paste code raises
    /// while it runs. PhysicsPESensors uses the same IPESensor type as PESensors, so the two lists
    /// have to be told apart by the property read, not by element type. The bulk creators
    /// (NewBasicShapes, NewPolylines, NewPaths, NewMyEquipments) take a uint count and return
    /// results typed as IBaseEquipment, so callers must cast to the specific interface.
    /// NewFromDefinition creates children by default (createChildren = true) and runs no macro by
    /// default (executeMacro = false). GetByIdentifier and Duplicate take the same long component
    /// identifier that IMComponent3D.ID exposes.
    /// </summary>
    public interface IEquipmentManager : IBaseManagerTable
    {
        /// <summary>The equipment of that type (its type name) and name, or null.</summary>
        IBaseObject GetByType(string typeName, string name);
        /// <summary>New equipment of that type made from its XML (as a Component3D element).</summary>
        IBaseObject NewFromXml(string typeName, string xml);
        /// <summary> List of barcode scanners from the model.</summary>
        List<IATR> BarcodeScanners { get; }
        /// <summary> List of basic shapes from the model.</summary>
        List<IBasicShape> BasicShapes { get; }
        /// <summary> List of camera pushers from the model.</summary>
        List<ICamPusher> CamPushers { get; }
        /// <summary> List of chutes from the model.</summary>
        List<IChute> Chutes { get; }
        /// <summary> List of conveyors from the model.</summary>
        List<IConveyor> Conveyors { get; }
        /// <summary> List of free roller conveyors from the model.</summary>
        List<IFreeRollerConveyor> FreeRollerConveyors { get; }
        /// <summary> List of cross belt sorters from the model.</summary>
        List<ICrossBeltSorter> CrossBeltSorters { get; }
        /// <summary> List of diverges from the model.</summary>
        List<IDiverge> Diverges { get; }
        /// <summary> List of diverters from the model.</summary>
        List<IDiverter> Diverters { get; }
        /// <summary> List of EStops from the model.</summary>
        List<IEStop> EStops { get; }
        /// <summary> List of grids from the model.</summary>
        List<IGrid> Grids { get; }
        /// <summary> List of high speed diverters from the model.</summary>
        List<IHighSpeedDiverter> HighSpeedDiverters { get; }
        /// <summary> List of transfer units from the model.</summary>
        List<IHTRTransfer> TransferUnits { get; }
        /// <summary> List of labels from the model.</summary>
        List<ILabel> Labels { get; }
        /// <summary> List of merges from the model.</summary>
        List<IMerge> Merges { get; }
        /// <summary> List of PE sensors from the model.</summary>
        List<IPESensor> PESensors { get; }
        /// <summary> List of polylines from the model.</summary>
        List<IPolyline> Polylines { get; }
        /// <summary> List of shoe diverters from the model.</summary>
        List<IShoeDiverter> ShoeDiverters { get; }
        /// <summary> List of shoe sorters from the model.</summary>
        List<IShoeSorter> ShoeSorters { get; }
        /// <summary> List of static models from the model.</summary>
        List<IStaticModel> StaticModels { get; }
        /// <summary> List of tilt tray sorters from the model.</summary>
        List<ITiltTraySorter> TiltTraySorters { get; }
        /// <summary> List of vertical sorters from the model.</summary>
        List<IVerticalSorter> VerticalSorters { get; }
        /// <summary> List of x-ray machines from the model.</summary>
        List<IXRayMachine> XRayMachines { get; }
        /// <summary> List of racks from the model.</summary>
        List<IRack> Racks { get; }
        /// <summary> List of Paths from the model.</summary>
        List<IPath> Paths { get; }
        /// <summary> List of Product schedules from the model.</summary>
        List<IProductSchedule> ProductSchedules { get; }
        /// <summary> List of Product generators from the model.</summary>
        List<IProductGenerator> ProductGenerators { get; }
        /// <summary> List of Conveyor controllers from the model.</summary>
        List<IConveyorController> ConveyorControllers { get; }
        /// <summary> List of physics PE sensors from the model.</summary>
        List<IPESensor> PhysicsPESensors { get; }
        /// <summary> List of physics basic shapes from the model.</summary>
        List<IPhysicsBasicShape> PhysicsBasicShapes { get; }
        /// <summary> List of equipments by interface</summary>
        /// <param name="interfaceName">Interface name</param>
        /// <returns>List of IBaseEquipment by interface</returns>
        List<IBaseEquipment> EquipmentByInterface(string interfaceName);
        /// <summary> List of equipments by interfaces</summary>
        /// <param name="interfaceNames">Interface names</param>
        /// <returns>List of IBaseEquipment by interface</returns>
        List<IBaseEquipment> EquipmentByInterfaces(string[] interfaceNames);
        /// <summary> List of equipments by type name</summary>
        /// <param name="typeName">Type name</param>
        /// <returns>List of IBaseEquipment by interface</returns>
        List<IBaseEquipment> EquipmentByTypeName(string typeName);
        /// <summary> Load from xml file. Used in the CLI only.</summary>
        /// <param name="file">File</param>
        /// <returns>1</returns>
        int LoadFromXmlFile(string file);
        /// <summary> Is component loading. Set to true during loading.</summary>
        bool IsLoading { get; set; }
        /// <summary> Is component pasting. Set to true during a paste.</summary>
        bool IsPasting { get; set; }
        /// <summary> Component multi-selection.</summary>
        bool IsMultiSelection { get; set; }
        /// <summary> Create a new equipment from a type name and a parent equipment.</summary>
        /// <param name="typeName">Type name</param>
        /// <param name="parent">Parent equipment</param>
        /// <returns>IBaseEquipment</returns>
        IBaseEquipment New(string typeName, IBaseEquipment parent);
        /// <summary> Create a barcode scanner.</summary>
        /// <returns>Barcode scanner</returns>
        IATR NewBarcodeScanner();
        /// <summary> Create a basic shape at position 0,0,0 with 0 deg rotation.</summary>
        /// <returns>Basic shape</returns>
        IBasicShape NewBasicShape();
        /// <summary> Create a basic shape at desired position.</summary>
        /// <param name="x">X position</param>
        /// <param name="y">Y position</param>
        /// <param name="z">Z position</param>
        /// <returns>Basic shape</returns>
        IBasicShape NewBasicShape(double x, double y, double z);
        /// <summary> Create a camera pusher.</summary>
        /// <returns>Camera pusher</returns>
        ICamPusher NewCamPusher();
        /// <summary> Create a chute.</summary>
        /// <returns>Chute</returns>
        IChute NewChute();
        /// <summary> Create a physics chute.</summary>
        /// <returns>Chute</returns>
        IChute NewPhysicsChute();
        /// <summary> Create a conveyor at 0,0,0 position and no rotation.</summary>
        /// <returns>Conveyor</returns>
        IConveyor NewConveyor();
        /// <summary> Create a conveyor at specified position.</summary>
        /// <param name="x">X position</param>
        /// <param name="y">Y position</param>
        /// <param name="z">Z position</param>
        /// <returns>Conveyor</returns>
        IConveyor NewConveyor(double x, double y, double z);
        /// <summary> Create a physics conveyor at 0,0,0 position and no rotation.</summary>
        /// <returns>Base conveyor</returns>
        IBaseConveyor NewPhysicsConveyor();
        /// <summary> Create a physics conveyor at specified position.</summary>
        /// <param name="x">X position</param>
        /// <param name="y">Y position</param>
        /// <param name="z">Z position</param>
        /// <returns>Base conveyor</returns>
        IBaseConveyor NewPhysicsConveyor(double x, double y, double z);
        /// <summary> Create a free roller conveyor at 0,0,0 with no rotation.</summary>
        /// <returns>Free roller conveyor</returns>
        IFreeRollerConveyor NewFreeRollerConveyor();
        /// <summary> Create a cross belt sorter at 0,0,0 with no rotation.</summary>
        /// <returns>Cross belt sorter</returns>
        ICrossBeltSorter NewCrossBeltSorter();
        /// <summary> Create a diverge at 0,0,0 with no rotation.</summary>
        /// <returns>Diverge</returns>
        IDiverge NewDiverge();
        /// <summary> Create a diverter at 0,0,0 with no rotation.</summary>
        /// <returns>Diverter</returns>
        IDiverter NewDiverter();
        /// <summary> Create an EStop at 0,0,0 with no rotation.</summary>
        /// <returns>EStop</returns>
        IEStop NewEStop();
        /// <summary> Create a grid at 0,0,0.</summary>
        /// <returns>Grid</returns>
        IGrid NewGrid();
        /// <summary> Create a high speed diverter at 0,0,0 with no rotation.</summary>
        /// <returns>High speed diverter</returns>
        IHighSpeedDiverter NewHighSpeedDiverter();
        /// <summary> Create a transfer unit at 0,0,0 with no rotation.</summary>
        /// <returns>Transfer unit</returns>
        IHTRTransfer NewTransferUnit();
        /// <summary> Create a label at 0,0,0.</summary>
        /// <returns>Label</returns>
        ILabel NewLabel();
        /// <summary> Create a merge at 0,0,0.</summary>
        /// <returns>Merge</returns>
        IMerge NewMerge();
        /// <summary> Create a PE sensor. Non physics.</summary>
        /// <param name="parentEquipment">Parent equipment</param>
        /// <returns>PE sensor</returns>
        IPESensor NewPESensor(IBaseEquipment parentEquipment);
        /// <summary> Create a PE sensor. Physics.</summary>
        /// <param name="parentEquipment">Parent equipment</param>
        /// <returns>PE sensor</returns>
        IPESensor NewPhysicsPESensor(IBaseEquipment parentEquipment);
        /// <summary> Create a physics basic shape.</summary>
        /// <returns>>Physics basic shape</returns>
        IPhysicsBasicShape NewPhysicsBasicShape();
        /// <summary> Create a polyline.</summary>
        /// <returns>Polyline</returns>
        IPolyline NewPolyline();
        /// <summary> Create a shoe diverter.</summary>
        /// <returns>Shoe diverter</returns>
        IShoeDiverter NewShoeDiverter();
        /// <summary> Create a shoe sorter at 0,0,0 with no rotation.</summary>
        /// <returns>Shoe sorter</returns>
        IShoeSorter NewShoeSorter();
        /// <summary> Create a static model.</summary>
        /// <returns>Static model</returns>
        IStaticModel NewStaticModel();
        /// <summary> Create a tilt tray sorter at 0,0,0 with no rotation.</summary>
        /// <returns>Tilt tray sorter</returns>
        ITiltTraySorter NewTiltTraySorter();
        /// <summary> Create a vertical sorter at 0,0,0 with no rotation.</summary>
        /// <returns>Vertical sorter</returns>
        IVerticalSorter NewVerticalSorter();
        /// <summary> Create a x-ray machine.</summary>
        /// <returns>X-ray machine</returns>
        IXRayMachine NewXRayMachine();
        /// <summary> Create a rack at 0,0,0 with no rotation.</summary>
        /// <returns>Rack</returns>
        IRack NewRack();
        /// <summary> Create a product generator at 0,0,0 with no rotation.</summary>
        /// <returns>Product generator</returns>
        IProductGenerator NewProductGenerator();
        /// <summary> Create a composite component at 0,0,0 with no rotation.</summary>
        /// <returns>Composite component</returns>
        IComposite NewComposite();
        /// <summary> Create a conveyor controller at 0,0,0 with no rotation.</summary>
        /// <returns>Conveyor controller</returns>
        IConveyorController NewConveyorController();
        /// <summary> Create multiple basic shape</summary>
        /// <param name="total">The total of components to create</param>
        /// <returns>List of Basic shapes</returns>
        List<IBaseEquipment> NewBasicShapes(uint total);
        /// <summary> Create multiple Polyline</summary>
        /// <param name="total">The total of components to create</param>
        /// <returns>List of Polylines</returns>
        List<IBaseEquipment> NewPolylines(uint total);
        /// <summary> Create multiple Paths</summary>
        /// <param name="total">The total of components to create</param>
        /// <returns>List of Paths</returns>
        List<IBaseEquipment> NewPaths(uint total);
        /// <summary> Create multiple components from IEquipmentType Id</summary>
        /// <param name="typeName">The type name</param>
        /// <param name="total">The total of components to create</param>
        /// <returns></returns>
        List<IBaseEquipment> NewMyEquipments(string typeName, uint total);
        /// <summary> Create a new equipment from a type name and parent.</summary>
        /// <param name="typeName">Type name</param>
        /// <param name="parentEquipment">Parent equipment</param>
        /// <returns>IBaseEquipment</returns>
        IBaseEquipment NewFromComponent(string typeName, IBaseEquipment parentEquipment);
        /// <summary> Create a new equipment from definition. Internal use only.</summary>
        /// <param name="userType">IEquipmentType</param>
        /// <param name="x">X position</param>
        /// <param name="y">Y position</param>
        /// <param name="z">Z position</param>
        /// <param name="targetComponent">Target component</param>
        /// <param name="parentEquipment">Parent equipment</param>
        /// <param name="executeMacro">Execute macro</param>
        /// <param name="createChildren">Create children</param>
        /// <param name="loading">Is loading</param>
        /// <returns></returns>
        IBaseEquipment NewFromDefinition(ITypeEquipment userType, double x = 0, double y = 0, double z = 0, IMComponent3D targetComponent = null, IBaseEquipment parentEquipment = null, bool executeMacro = false, bool createChildren = true, bool loading = false);
        /// <summary> Return the IBaseEquipment assigned to a model component. Internal use only.</summary>
        IBaseEquipment GetByIdentifier(long identifier);
        /// <summary> Return a hashlist containing all components from the model that have the propertyName</summary>
        /// <param name="propertyName">Property name</param>
        /// <returns>Hashlist</returns>
        Hashtable GetComponentsThatHoldProperty(string propertyName);
        /// <summary> Duplicate component. Internal use only.</summary>
        /// <param name="sourceComponentId">Source component id</param>
        /// <returns>IBaseEquipment</returns>
        IBaseEquipment Duplicate(long sourceComponentId);
        /// <summary> Selected objects. Internal use only.</summary>
        ICollection SelectedObjects { get; }
        /// <summary> Visually select a component. Internal use only.Internal code</summary>
        /// <param name="equipment">Equipment to select</param>
        void Select(IBaseEquipment equipment);
        /// <summary> Return collection view by equipmnent interface name.</summary>
        /// <param name="interfaceName">Interface name</param>
        /// <param name="useOnce">Use what is your demand</param>
        /// <returns>Collection view</returns>
        ICollectionView GetCollectionViewByInterface(string interfaceName, bool useOnce = false);
        /// <summary> Paste equipment complete.</summary>
        /// <param name="componentId">Id of the component to paste</param>
        void PasteComponentComplete( long  componentId);
    }
}
