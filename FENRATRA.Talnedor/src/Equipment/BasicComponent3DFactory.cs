/*
 * Builds one piece of equipment for a project from a type name, matched case-insensitively. A
 * fixed table of built-in names picks the concrete class; other names fall back to the project's
 * own equipment types and then to its registered system types. Non-blank xml selects each class's
 * xml constructor, otherwise the name and identifier constructor is used. The two shorter Create
 * overloads fill in defaults and forward to the longest one. The result is then initialized, given
 * the project's first logical processor if it has none, added to its parent, renamed as a copy
 * when built from xml, and attached to the project.
 */
using System;
namespace FENRATRA.Talnedor.Equipment
{
    /// <summary>
    /// Holds no fields; every Create call constructs and returns a new object.
    /// </summary>
    public class BasicComponent3DFactory
    {
       
        /// <summary>
        /// Creates a Basic Component 3D as Talnedor model
        /// </summary>
        /// <param name="typeName">Type Name of Equipment</param>
        /// <param name="project">Parent Talnedor project</param>
        /// <param name="xml">Xml of the object</param>
        /// <returns>returns IBaseEquipment</returns>
        public static IBaseEquipment Create( string typeName, ISym3Project project, string xml, uint logicalProcessorId = 0, uint subSystemId = 0 )
        {
            // Passes a null name and identifier 0, so with blank xml the name constructor receives
            // a null name; with non-blank xml most types take their data from the xml instead.
            return Create(typeName, null, 0, project, xml, logicalProcessorId, subSystemId);
        }
        public static IBaseEquipment Create( string typeName, string name, long identifier, ISym3Project project, string xml, uint logicalProcessorId = 0, uint subSystemId = 0 )
        {
            // Forwards with all three coordinates set to 0.
            return Create(typeName, name, identifier, project, xml, 0, 0, 0, logicalProcessorId, subSystemId);
        }
        public static IBaseEquipment Create( string typeName, string name, long identifier, ISym3Project project, string xml, 
            double x, double y, double z, uint logicalProcessorId = 0, uint subSystemId = 0 )
        {
            // A null project gives null before typeName is read, so a null typeName only throws (a
            // NullReferenceException from ToLower) when a project is supplied.
            if (project == null) return null;
            IBaseEquipment bce = null;

            // Matching uses the lower-cased name, so "Curve Conveyor" and "CURVE CONVEYOR" both
            // hit the "curve conveyor" case; each case lists the spaced and unspaced spellings it
            // accepts, and any unlisted spelling falls to the default lookup.
            switch (typeName.ToLower())
            {
                case "conveyor":
                case "curveconveyor":
                case "curve conveyor":
                case "straightconveyor":
                case "straight conveyor":
                case "freeform":
                case "spiralconveyor":
                case"spiral conveyor":
                case "skewconveyor":
                    // Most entries follow this pattern: IsNullOrWhiteSpace treats null, empty and
                    // whitespace-only xml alike and picks the (project, name, identifier)
                    // constructor, while any other xml picks the (project, xml) constructor.
                    if (string.IsNullOrWhiteSpace(xml))
                        bce = new Conveyor(project, name, identifier);
                    else
                        bce = new Conveyor(project, xml);
                    break;
                case "chute":
                case "spiralchute":
                case "spiral chute":
                    if (string.IsNullOrWhiteSpace(xml))
                        bce = new Chute(project,name,identifier);
                    else
                        bce = new Chute(project, xml);
                    break;
                case "cbs":
                case "crossbeltsorter":
                case "cross belt sorter":
                    if (string.IsNullOrWhiteSpace(xml))
                        bce = new CrossBeltSorter(project,name,identifier);
                    else
                        bce = new CrossBeltSorter(project, xml);
                    break;
                case "diverter":
                    if (string.IsNullOrWhiteSpace(xml))
                        bce = new Diverter(project,name,identifier);
                    else
                        bce = new Diverter(project, xml);
                    break;
                case "high speed diverter":
                case "highspeeddiverter":
                    if (string.IsNullOrWhiteSpace(xml))
                        bce = new HighSpeedDiverter(project,name,identifier);
                    else
                        bce = new HighSpeedDiverter(project, xml);
                    break;
                case "grid":
                    if (string.IsNullOrWhiteSpace(xml))
                        bce = new Grid(project,name,identifier);
                    else
                        bce = new Grid(project, xml);
                    break;
                case "basic shape":
                case "basicshape":
                    if (string.IsNullOrWhiteSpace(xml))
                        bce = new BasicShape(project,name,identifier);
                    else
                        bce = new BasicShape(project, xml);
                    break;
                case "estop":
                    if (string.IsNullOrWhiteSpace(xml))
                        bce = new EStop(project,name,identifier);
                    else
                        bce = new EStop(project, xml);
                    break;
                case "polyline":
                    if (string.IsNullOrWhiteSpace(xml))
                        bce = new Polyline(project,name,identifier);
                    else
                        bce = new Polyline(project, xml);
                    break;
                case "3d text":
                case "3dtext":
                case "label":
                    if (string.IsNullOrWhiteSpace(xml))
                        bce = new Label(project,name,identifier);
                    else
                        bce = new Label(project, xml);
                    break;
                case "pesensor":
                case "pe sensor":
                case "photo eye sensor":
                case "photoeyesensor":
                    if (string.IsNullOrWhiteSpace(xml))
                        bce = new PESensor(project,name,identifier);
                    else
                        bce = new PESensor(project, xml);
                    break;
                case "cam pusher":
                case "campusher":
                    if (string.IsNullOrWhiteSpace(xml))
                        bce = new CamPusher(project,name,identifier);
                    else
                        bce = new CamPusher(project, xml);
                    break;
                case "tts":
                case "tilt tray sorter":
                case "tilttraysorter":
                    if (string.IsNullOrWhiteSpace(xml))
                        bce = new TiltTraySorter(project,name,identifier);
                    else
                        bce = new TiltTraySorter(project, xml);
                    break;
                case "shoe sorter":
                case "shoesorter":
                    if (string.IsNullOrWhiteSpace(xml))
                        bce = new ShoeSorter(project,name,identifier);
                    else
                        bce = new ShoeSorter(project, xml);
                    break;
                case "vertical sorter":
                case "verticalsorter":
                    // Vertical sorters are built from name and identifier even when xml is given,
                    // yet that xml still causes the "Copy of" rename below.
                    bce = new VerticalSorter(project,name,identifier);
                    break;
                case "x-ray machine":
                case "x-raymachine":
                case "xraymachine":
                case "x ray machine":
                    if (string.IsNullOrWhiteSpace(xml))
                        bce = new XRayMachine(project,name,identifier);
                    else
                        bce = new XRayMachine(project, xml);
                    break;
                case "barcode scanner":
                case "barcodescanner":
                case "atr":
                    if (string.IsNullOrWhiteSpace(xml))
                        bce = new ATR(project,name,identifier);
                    else
                        bce = new ATR(project, xml);
                    break;
                case "generic composite":
                case "genericcomposite":
                case "composite":
                    if (string.IsNullOrWhiteSpace(xml))
                        bce = new Composite(project,name,identifier);
                    else
                        bce = new Composite(project, xml);
                    break;
                case "divertrule":
                    if (string.IsNullOrWhiteSpace(xml))
                        bce = new DivertRule(project,name,identifier);
                    else
                        bce = new DivertRule(project, xml);
                    break;
                case "handlergroup":
                    if (string.IsNullOrWhiteSpace(xml))
                        bce = new HandlerGroup(project,name,identifier);
                    else
                        bce = new HandlerGroup(project, xml);
                    break;
                case "screeningoperatorgroup":
                case "operatorgroup":
                    if (string.IsNullOrWhiteSpace(xml))
                        bce = new OperatorGroup(project,name,identifier);
                    else
                        bce = new OperatorGroup(project, xml);
                    break;
                case "itemschedule":
                case "productschedule":
                    // Only this entry passes logicalProcessorId to a constructor, and only on the
                    // name path; the xml constructor does not receive it.
                    if (string.IsNullOrWhiteSpace(xml))
                        bce = new ProductSchedule(project,name,identifier, logicalProcessorId );
                    else
                        bce = new ProductSchedule(project, xml);
                    break;
                case "rack":
                    if (string.IsNullOrWhiteSpace(xml))
                        bce = new Rack(project,name,identifier);
                    else
                        bce = new Rack(project, xml);
                    break;
                
                case "path":
                    if (string.IsNullOrWhiteSpace(xml))
                        bce = new Path(project,name,identifier);
                    else
                        bce = new Path(project, xml);
                    break;
                case "conveyorcontroller":
                    if (string.IsNullOrWhiteSpace(xml))
                        bce = new ConveyorController(project,name,identifier);
                    else
                        bce = new ConveyorController(project, xml);
                    break;
                #region Physics
                case "physics pe sensor":
                case "physicspesensor":
                    if (string.IsNullOrWhiteSpace(xml))
                        bce = new PhysicsPESensor(project, name, identifier);
                    else
                        bce = new PhysicsPESensor(project, xml);
                    break;
                case "physics conveyor":
                case "physicsconveyor":
                    if (string.IsNullOrWhiteSpace(xml))
                        bce = new PhysicsConveyor(project, name, identifier);
                    else
                        bce = new PhysicsConveyor(project, xml);
                    break;
                case "physics basic shape":
                case "physicsbasicshape":
                    if (string.IsNullOrWhiteSpace(xml))
                        bce = new PhysicsBasicShape(project, name, identifier);
                    else
                        bce = new PhysicsBasicShape(project, xml);
                    break;
                // Diverge, merge and transfer units, like vertical sorters, ignore xml here and
                // always use the name constructor.
                case "diverge":
                    bce = new Diverge(project, name, identifier);
                    break;
                case "merge":
                    bce = new Merge(project, name, identifier);
                    break;
                case "htrtransfer":
                case "transferunit":
                    bce = new HTRTransfer(project, name, identifier);
                    break;
                case "physics chute":
                case "physicschute":
                    if (string.IsNullOrWhiteSpace(xml))
                        bce = new PhysicsChute(project, name, identifier);
                    else
                        bce = new PhysicsChute(project, xml);
                    break;

                #endregion
                default:
                                      
                    // Names matching no table entry are looked up first among the project's own
                    // equipment types; the as-cast turns a result of another kind into null, so
                    // the search moves on to system types.
                    var myEquipType = project.MyEquipmentTypes.Get(typeName) as ITypeEquipment;
                    if (myEquipType != null)
                    {
                        // The type is registered with UserEquipmentFactory on every such call,
                        // before either instance call below.
                        UserEquipmentFactory.AddType(myEquipType);
                        if (string.IsNullOrWhiteSpace(xml))
                            bce = UserEquipmentFactory.CreateUserEquipmentInstance(myEquipType, project, name, identifier);
                        else
                            bce = UserEquipmentFactory.CreateUserEquipmentInstance(myEquipType, project, xml);
                    }
                    else
                    {
                        // Second fallback: the project's registered type table, searched by the
                        // original, not lower-cased, type name.
                        var systemEquipType = project.Types.GetEquipmentTypeByTypeName(typeName) as ITypeEquipment;
                        // A system type without a ComponentClassType cannot be instantiated here
                        // and is handled like an unknown name.
                        if (systemEquipType?.ComponentClassType != null)
                        {
                            if (string.IsNullOrWhiteSpace(xml))
                            {
                                // Reflection needs a constructor accepting (project, name,
                                // identifier), with identifier passed as a boxed long; without one
                                // Activator throws MissingMethodException, and a created object
                                // that is not IBaseEquipment becomes null through the as-cast.
                                bce = Activator.CreateInstance(
                                systemEquipType.ComponentClassType,
                                new object[] {project, name, identifier}) as IBaseEquipment;
                            }
                            else
                            {
                                // Same rules apply, but the class needs a (project, xml)
                                // constructor.
                                bce = Activator.CreateInstance(
                                    systemEquipType.ComponentClassType,
                                    new object[] { project, xml}) as IBaseEquipment;
                            }
                        }
                        else
                        {
                            // A name found in neither type list fails with a plain Exception
                            // naming the requested type rather than returning null.
                            throw new Exception(string.Format("Failed to create equipment. MyEquipment of type {0} not found in the project",typeName ));
                        }
                    }
                    break;

            }

            // A null result, for example a reflected object that is not IBaseEquipment, is
            // returned unchanged; otherwise Initialize runs before every later step, and it needs
            // the object to derive from EquipmentBase, because the as-cast would give null and the
            // call would throw.
            if (bce == null) return bce;

            (bce as EquipmentBase).Initialize();

            // The default processor is applied after Initialize and only when none is set, so one
            // set by construction or Initialize is kept; a project with no logical processors
            // leaves it unset, and a first entry that is not a LogicalProcessor is assigned as
            // null by the as-cast.
            if (project.LogicalProcessors != null && project.LogicalProcessors.Count > 0 && bce.LogicalProcessor == null)
            {
                bce.LogicalProcessor = project.LogicalProcessors[0] as LogicalProcessor;
            }


            // Parent is whatever construction and Initialize set on the object; the factory only
            // adds the new child to that parent here.
            if (bce.Parent != null)
            {
                bce.Parent.AddChild(bce);
            }

            // Every object built from non-blank xml is renamed, including the types that ignored
            // the xml.
            if (!string.IsNullOrWhiteSpace(xml))
            {
                // A component named "Belt 1" becomes "Copy of Belt 1"; a null name becomes just
                // "Copy of ", since string concatenation treats null as empty.
                bce.Name = "Copy of " + bce.Name;
            }


            (bce as FENRATRA.IProjectable)?.AttachProject(project);

            // AttachProject ran just before this return, after renaming, and only for objects
            // implementing IProjectable; other objects are returned without it.
            return bce;
        }
    }
}
