/*
 * Models a transfer unit built from two child conveyors (straight and transfer) and two sensors,
 * which it finds by id and names after itself. Most properties read and write the native 3D
 * component when MComponent3D exists and otherwise use private fields, so the object also works
 * before a component is attached. Saving writes visual settings in every case, but writes link
 * ids, flags and sizes only when there is no component. Loading applies visuals, removes any
 * equipment named by a StraightLeadConveyor entry and, without a component, replays the rest
 * through CompareFromXmlString. Copying appends both child conveyors' XML after the unit's own
 * children.
 */
using FENRATRA.Attributes;
using FENRATRA.Talnedor;
using FENRATRA.Talnedor.Attributes;
using FENRATRA.Talnedor.Equipment;
using FENRATRA.Talnedor.Properties;
using System.CodeDom;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Linq;

namespace FENRATRA.Talnedor.Equipment
{
    using FENRATRA.Talnedor.Properties; // before the namespace FENRATRA.Resources
    /// <summary>
    /// <para>
    /// A <see cref="HTRTransfer"/> is the 3D representation of the transfer equipment which can access left , right and straight.
    /// </para>
    /// </summary>
    [Sym3Equipment(MODULE_NAME, TYPE_NAME, DISPLAY_NAME, "Icon_Equipment_HTRTransfer")]
    [Sym3Toolbox]
    [SupportsUserProperties(DISPLAY_NAME, TYPE_NAME)]
    [Sym3Templatable]
    public class HTRTransfer : EquipmentBase, IHTRTransfer
    {

        #region Constants
        /// <summary>
        /// These strings feed the class attributes. ModuleName and SubTypeName always return
        /// MODULE_NAME and TYPE_NAME. TypeName and DisplayTypeName return TYPE_NAME and
        /// DISPLAY_NAME only when no TypeEquipment is set.
        /// </summary>
        public const string MODULE_NAME = "HTRTransfer";
        public const string TYPE_NAME = "TransferUnit";
        public const string DISPLAY_NAME = "Transfer Unit(Beta)";
        #endregion

        #region Fields

        /// <summary>
        /// These are fallback values for the transfer flags when no component exists. A new unit
        /// starts with left on and right off.
        /// </summary>
        private bool m_TransferRight = false;
        private bool m_TransferLeft = true;

        /// <summary>
        /// The name cache is refreshed by the StraightConveyor getter and by CompareFromXmlString.
        /// The id is set in the constructor, in CompareFromXmlString and in the StraightConveyorId
        /// getter. An id of 0 means no child was found.
        /// </summary>
        private string m_StraightConveyor = string.Empty;
        private long m_StraightConveyorId = 0;

        private string m_TransferConveyor = string.Empty;
        private long m_TransferConveyorId = 0;

        /// <summary>
        /// Unlike the conveyors, the two sensors are tracked only by id and name. The constructor
        /// never adds them to Children.
        /// </summary>
        private string m_PESensor = string.Empty;
        private long m_PESensorId = 0;

        private string m_StraightPESensor = string.Empty;
        private long m_StraightPESensorId = 0;

        /// <summary>
        /// Holds the text form of the mode, not the integer the component stores. The initial text
        /// matches what the OperationMode getter returns for component value 0.
        /// </summary>
        private string m_OperationMode = "External Control";

        /// <summary>
        /// Connection ids used when no component exists. Each setter stores 0 for a null equipment,
        /// so 0 means "not connected".
        /// </summary>
        private long m_SourceId = 0;

        private long m_StraightDestinationId = 0;


        private long m_RightDestinationId = 0;

        private long m_LeftDestinationId = 0;

        /// <summary>
        /// The rule id behind DivertRule. CompareFromXmlString writes it directly without going
        /// through the property setter.
        /// </summary>
        private long m_DivertRuleId = 0;

        private bool m_TransferUp = false;
        #endregion

        #region Constructors
        /// <summary>
        /// Passes straight to the base. Unlike the identifier constructor, it does not create
        /// Children or look up the composite children here.
        /// </summary>
        public HTRTransfer(IBaseProject project) : base(project)
        {
        }

        /// <summary>
        /// Builds the unit from an XML string through the base constructor. Child ids are resolved
        /// later from stored state or by the getters, not here.
        /// </summary>
        public HTRTransfer(IBaseProject project, string xml) : base(project, xml)
        {
        }

        /// <summary>
        /// Children is replaced with a fresh list before the lookups run. Each call returns the
        /// child's id, read from a named item state on the component. Only the two conveyors are
        /// added as children. The sensors are only looked up, created if missing and renamed, which
        /// is why addChild is false for them.
        /// </summary>
        public HTRTransfer(IBaseProject project, string name, long identifier) : base(project, name, identifier)
        {
            this.Children = new List<IBaseEquipment>();
            m_StraightConveyorId = InitCompositeChildEquipment("straightConveyor", "Straight");
            m_TransferConveyorId = InitCompositeChildEquipment("transferConveyor", "Transfer");
            m_PESensorId = InitCompositeChildEquipment("peSensor", "PE2", addChild: false);
            m_StraightPESensorId = InitCompositeChildEquipment("straightPESensor", "PE1", addChild: false);
        }

        /// <summary>
        /// Looks up the child id stored under childItemStateName. It makes sure the project holds
        /// equipment for that id, optionally attaches the equipment as a child, and renames it to
        /// this unit's name plus namePostfix. It returns the id so the caller can cache it in its
        /// field.
        /// </summary>
        private long InitCompositeChildEquipment(string childItemStateName, string namePostfix, bool addChild = true)
        {
            // Without a component there is no item state to read, so 0 is returned and the cached
            // id stays "not found".
            if (this.MComponent3D == null) return 0;
            // A value of 0 or less skips all the steps below, and that same value is returned
            // unchanged.
            long rs = this.MComponent3D.GetPropertyInt64(childItemStateName);
            if (rs > 0)
            {
                // The native component for the id must already exist in FutureObserver. If it
                // doesn't, the lookup counts as failed and 0 is returned even though the state
                // held a positive id.
                IMComponent3D child3D = this.SimulationContext.FutureObserver.GetComponent(rs);
                if (child3D == null) return 0;
                // If the project has no equipment wrapper for the id yet, one is built from the
                // native component's type, name, id, processor and subsystem, then registered.
                // Later lookups by this id then resolve.
                IBaseEquipment child = this.Sym3Project.Equipment.GetByIdentifier(rs);
                if (child == null)
                {
                    child = BasicComponent3DFactory.Create(child3D.TypeName, child3D.Name, child3D.ID, this.Sym3Project,
                    null, child3D.LogicalProcessorId, child3D.SubSystemId);
                    this.Sym3Project.Equipment.Add(child);
                }
                // Only the conveyors take this branch. The sensors still get registered and
                // renamed above and below.
                if (addChild)
                {
                    AddChild(child);
                }

                // Set Child Name.
                string compositeChildName = this.Name + "_" + namePostfix;
                // The child is renamed only if its name differs. For example, a unit named "T1"
                // with postfix "Straight" gives "T1_Straight".
                if (!child.Name.Equals(compositeChildName))
                {
                    child.Name = compositeChildName;
                }
            }
            return rs;
        }
        #endregion

        #region Properties

        public override string ModuleName => MODULE_NAME;

        /// <summary>
        /// With no TypeEquipment this returns TYPE_NAME. A user-defined type (ITypeMyEquipment)
        /// gives its own Name. Any other type gives its ComponentTypeName.
        /// </summary>
        public override string TypeName
        {
            get
            {
                if (this.TypeEquipment == null)
                {
                    return TYPE_NAME;
                }

                if (this.TypeEquipment is ITypeMyEquipment)
                {
                    return this.TypeEquipment.Name;
                }
                else
                {
                    return this.TypeEquipment.ComponentTypeName;
                }
            }
        }

        public override string SubTypeName => TYPE_NAME;

        /// <summary>
        /// Falls back to DISPLAY_NAME, otherwise shows the type equipment's name, with no split
        /// between user types and other types.
        /// </summary>
        public override string DisplayTypeName
        {
            get
            {
                if (this.TypeEquipment == null)
                {
                    return DISPLAY_NAME;
                }
                return this.TypeEquipment.Name;
            }
        }

        /// <summary>
        /// Both icon sizes use the Diverge resources rather than icons specific to this class.
        /// </summary>
        public override object Image16
        {
            get
            {
                return Resources.Equipment_Diverge_16;
            }
        }
        public override object Image32
        {
            get
            {
                return Resources.Equipment_Diverge_32;
            }
        }


        /// <summary>
        /// Overridden only to hide the base property from the property grid. Reads and writes go
        /// straight to the base.
        /// </summary>
        [Browsable(false)]
        public override bool DisplayBackFace
        {
            get { return base.DisplayBackFace; }
            set { base.DisplayBackFace = value; }
        }

        [Browsable(true)]
        [Category("General")]
        [DisplayName("Name")]
        [Sym3MultipleSelectionBehavior(MultipleSelectionBehavior.RequireUpdate)]
        [Sym3ExportImport]
        public override string Name
        {
            get { return base.Name; }
            // Renaming the unit also renames all four children by the same suffix rule as
            // InitCompositeChildEquipment. For example, "T1" gives T1_Straight, T1_Transfer,
            // T1_PE1 and T1_PE2.
            set
            {
                base.Name = value;
                // The cached ids are used as they stand, so a child whose id is still 0 or unknown
                // is skipped. It is not renamed.
                var conveyor1 = this.Sym3Project.Equipment.GetByIdentifier(m_StraightConveyorId);
                if (conveyor1 != null)
                {
                    conveyor1.Name = value + "_Straight";
                }
                var conveyor2 = this.Sym3Project.Equipment.GetByIdentifier(m_TransferConveyorId);
                if (conveyor2 != null)
                {
                    conveyor2.Name = value + "_Transfer";
                }

                var sensor = this.Sym3Project.Equipment.GetByIdentifier(m_StraightPESensorId);
                if (sensor != null)
                {
                    sensor.Name = value + "_PE1";
                }

                var sensor1 = this.Sym3Project.Equipment.GetByIdentifier(m_PESensorId);
                if (sensor1 != null)
                {
                    sensor1.Name = value + "_PE2";
                }
            }
        }

        [Browsable(true)]
        [Category("Geometry")]
        [DisplayName("Height")]
        [Unmanaged("height")]
        [Description("Height of composite child conveyors measured in the currently defined system units.")]
        [Sym3ExportImport, Sym3Templatable(true), Sym3Bindable, Sym3Overridable(true)]
        [DefaultValue(0.2)]
        public double Height
        {
            // The component value and the field are both stored in metres. Either one is converted
            // to the current unit on the way out.
            get
            {
                if (this.MComponent3D == null)
                {
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_Height);
                }
                return Sym3DistanceUnit.ConvertToCurrentUnit(this.MComponent3D.GetPropertyDouble("height"));
            }
            // Values at or below zero are handed to ThrowExceptionForUI before any conversion. The
            // rest is converted to metres, written to the component if one exists, and cached in
            // m_Height, so the field keeps the last value even while a component is attached.
            set
            {
                if (value <= 0)
                {
                    ThrowExceptionForUI("Height must be greater than zero");
                }
                double height = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
                if (this.MComponent3D != null)
                {
                    this.MComponent3D.SetPropertyDouble("height", height);
                }
                m_Height = height;
                this.NotifyPropertyChanged("Height");
            }
        }

        [Browsable(true)]
        [Category("Geometry")]
        [DisplayName("Width")]
        [Unmanaged("width")]
        [Description("Width of composite child conveyors measured in the currently defined system units.")]
        [Sym3ExportImport, Sym3Templatable(true), Sym3Bindable, Sym3Overridable(true)]
        [DefaultValue(1.14)]
        public double Width
        {
            // Same fallback-and-convert pattern as Height. The stored value is in metres and is
            // converted to the current unit.
            get
            {
                if (this.MComponent3D == null)
                {
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_Width);
                }

                return Sym3DistanceUnit.ConvertToCurrentUnit(this.MComponent3D.GetPropertyDouble("width"));
            }
            // Checks, converts to metres, then updates the component and the field. The cached
            // field lets ToXmlString and the no-component getter return the last width set.
            set
            {

                if (value <= 0)
                {
                    ThrowExceptionForUI("Width must be greater than zero");
                }

                double width = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

                if (this.MComponent3D != null)
                {
                    this.MComponent3D.SetPropertyDouble("width", width);
                }

                m_Width = width;
                this.NotifyPropertyChanged("Width");
            }
        }

        [Browsable(true)]
        [Category("Geometry")]
        [DisplayName("Length")]
        [Unmanaged("length")]
        [Description("Combined length of composite child conveyors measured in the currently defined system units.")]
        [Sym3ExportImport, Sym3Templatable(true), Sym3Bindable, Sym3Overridable(true)]
        [DefaultValue(3.0)]
        public double Length
        {
            // Reads the component's "length" state when present, otherwise the cached field. Both
            // are converted from metres.
            get
            {
                if (this.MComponent3D == null)
                {
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_Length);
                }
                return Sym3DistanceUnit.ConvertToCurrentUnit(this.MComponent3D.GetPropertyDouble("length"));
            }
            // Unlike Height and Width, the field is updated before the component is written. Both
            // end up holding the same metre value.
            set
            {

                if (value <= 0)
                {
                    ThrowExceptionForUI("Length must be greater than zero");
                }

                double length = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
                m_Length = length;
                if (this.MComponent3D != null)
                {
                    this.MComponent3D.SetPropertyDouble("length", length);
                }

                this.NotifyPropertyChanged("Length");
            }
        }

        [Browsable(true)]
        [Category("Kinematic")]
        [DisplayName("TransferRight")]
        [Sym3Watchable]
        [Unmanaged("transferRight")]
        [Description("Transfer Product to right destination if available")]
        [Sym3ExportImport, Sym3Bindable]
        public bool TransferRight
        {
            // With a component, the component's boolean wins over m_TransferRight, so a value
            // changed in the component shows here even though the field is stale.
            get
            {
                if (this.MComponent3D == null)
                {
                    return m_TransferRight;
                }
                return this.MComponent3D.GetPropertyBoolean("transferRight");
            }
            // Besides TransferRight, this also raises a change notification for TransferLeft so
            // listeners re-read both flags. It does not change TransferLeft's value.
            set
            {
                m_TransferRight = value;
                if (this.MComponent3D != null)
                {
                    this.MComponent3D.SetPropertyBoolean("transferRight", value);
                }
                this.NotifyPropertyChanged("TransferRight");
                this.NotifyPropertyChanged("TransferLeft");
            }
        }

        [Browsable(true)]
        [Category("Kinematic")]
        [DisplayName("TransferUp")]
        [Sym3Watchable]
        [Unmanaged("transferUp")]
        [Description("Transfer conveyor is Up")]
        [Sym3ExportImport, Sym3Bindable]
        public bool TransferUp
        {
            // Reads the component's "transferUp" state, or the field when no component is
            // attached.
            get
            {
                if (this.MComponent3D == null)
                {
                    return m_TransferUp;
                }
                return this.MComponent3D.GetPropertyBoolean("transferUp");
            }
            // Caches the flag, writes it to the component when one exists, and notifies only
            // TransferUp.
            set
            {
                m_TransferUp = value;
                if (this.MComponent3D != null)
                {
                    this.MComponent3D.SetPropertyBoolean("transferUp", value);
                }
                this.NotifyPropertyChanged("TransferUp");
            }
        }


        [Browsable(true)]
        [Category("Kinematic")]
        [DisplayName("TransferLeft")]
        [Description("Transfer Product to left destination if available")]  
        [Sym3ExportImport, Sym3Bindable]
        public bool TransferLeft
        {
            // Returns the component's "transferLeft" boolean when a component exists, otherwise
            // the cached flag.
            get
            {
                if (this.MComponent3D == null)
                {
                    return m_TransferLeft;
                }
                return this.MComponent3D.GetPropertyBoolean("transferLeft");
            }
            // The component is written from m_TransferLeft after it is updated, so both hold the
            // same value. As with TransferRight, both flags are then announced.
            set
            {
                m_TransferLeft = value;

                if (this.MComponent3D != null)
                {
                    this.MComponent3D.SetPropertyBoolean("transferLeft", m_TransferLeft);
                }
                this.NotifyPropertyChanged("TransferLeft");
                this.NotifyPropertyChanged("TransferRight");
            }
        }

        /// <summary>
        /// Reading this re-syncs m_StraightConveyorId from the component's "straightConveyor"
        /// state. The Name and LineWidth members use the field directly, so they see the id as of
        /// the last read or constructor call.
        /// </summary>
        private long StraightConveyorId
        {
            get
            {
                if (MComponent3D == null) return m_StraightConveyorId;
                m_StraightConveyorId = MComponent3D.GetPropertyInt64("straightConveyor");
                return m_StraightConveyorId;
            }
        }

        /// <summary>
        /// Same re-sync as StraightConveyorId, using the "transferConveyor" state.
        /// </summary>
        private long TransferConveyorId
        {
            get
            {
                if (MComponent3D == null) return m_TransferConveyorId;
                m_TransferConveyorId = MComponent3D.GetPropertyInt64("transferConveyor");
                return m_TransferConveyorId;
            }
        }


        [Browsable(true)]
        [Category("General")]
        [DisplayName("Straight Trail Conveyor")]
        [DescriptionAttribute("Straight trailing conveyor name")]
        [Sym3ExportImport(ExportImportFlag.ExcludeContent)]
        [Sym3AlwaysRevert]
        public string StraightConveyor
        {
            // Read-only. With a component, the name is looked up from the current id and cached.
            // An id with no matching equipment gives null through the null-conditional.
            get
            {
                if (this.MComponent3D == null)
                {
                    return m_StraightConveyor;
                }
                m_StraightConveyor = this.Sym3Project.Equipment.GetByIdentifier(this.StraightConveyorId)?.Name;
                return m_StraightConveyor;
            }
        }

        [Browsable(true)]
        [Category("General")]
        [DisplayName("Transfer Conveyor")]
        [DescriptionAttribute("Transfer conveyor name")]
        [Sym3ExportImport(ExportImportFlag.ExcludeContent)]
        [Sym3AlwaysRevert]
        public string TransferConveyor
        {
            // Resolves the transfer conveyor's current name through TransferConveyorId and caches
            // it. An unmatched id gives null.
            get
            {
                if (this.MComponent3D == null)
                {
                    return m_TransferConveyor;
                }
                m_TransferConveyor = this.Sym3Project.Equipment.GetByIdentifier(this.TransferConveyorId)?.Name;
                return m_TransferConveyor;
            }
        }

        [Browsable(true)]
        [Category("General")]
        [DisplayName("PE Sensor")]
        [DescriptionAttribute("PE Sensor name")]
        [Sym3ExportImport(ExportImportFlag.ExcludeContent)]
        [Sym3AlwaysRevert]
        public string PESensor
        {
            // Reads the id straight from the "peSensor" state instead of through a private id
            // property. It refreshes both the id and name caches, and returns null when no
            // equipment matches.
            get
            {
                if (this.MComponent3D == null)
                {
                    return m_PESensor;
                }
                m_PESensorId = this.MComponent3D.GetPropertyInt64("peSensor");
                m_PESensor = this.Sym3Project.Equipment.GetByIdentifier(m_PESensorId)?.Name;
                return m_PESensor;
            }
        }

        [Browsable(true)]
        [Category("General")]
        [DisplayName("Straight PE Sensor")]
        [DescriptionAttribute("Straight PE Sensor name")]
        [Sym3ExportImport(ExportImportFlag.ExcludeContent)]
        [Sym3AlwaysRevert]
        public string StraightPESensor
        {
            // Same pattern as PESensor, using the "straightPESensor" state and the cached pair for
            // the straight sensor.
            get
            {
                if (this.MComponent3D == null)
                {
                    return m_StraightPESensor;
                }
                m_StraightPESensorId = this.MComponent3D.GetPropertyInt64("straightPESensor");
                m_StraightPESensor = this.Sym3Project.Equipment.GetByIdentifier(m_StraightPESensorId)?.Name;
                return m_StraightPESensor;
            }
        }

        [Browsable(true)]
        [Category("General")]
        [DisplayName("Source")]
        [Unmanaged("sourceConnection")]
        [Sym3Editor("Component3DEditor", "Transport Interface")]
        [Sym3ExportImport(ExportImportFlag.ExcludeContent)]
        public IBaseEquipment Source
        {
            // Both branches turn a stored id into equipment through the project. The id comes from
            // the component's "sourceConnection" state when a component exists, otherwise from
            // m_SourceId.
            get
            {
                if (MComponent3D == null)
                {
                    return this.Sym3Project.Equipment.GetByIdentifier(m_SourceId);
                }
                long sourceId = this.MComponent3D.GetPropertyInt64("sourceConnection");
                return this.Sym3Project.Equipment.GetByIdentifier(sourceId);
            }

            // A null value is stored as id 0 in both the component and the field, so the next read
            // looks up id 0.
            set
            {
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyInt64("sourceConnection", value == null ? 0 : value.Identifier);
                }
                m_SourceId = value == null ? 0 : value.Identifier;
                this.NotifyPropertyChanged("Source");
            }
        }

        [Browsable(true)]
        [Category("General")]
        [DisplayName("Straight Destination")]
        [Unmanaged("straightDestinationConnection")]
        [Sym3Editor("Component3DEditor", "Transport Interface")]
        [Sym3ExportImport(ExportImportFlag.ExcludeContent)]
        public IBaseEquipment StraightDestination
        {
            // Starts from the cached id and replaces it with the component's state when a
            // component exists. The result is the same as the early-return form used by the other
            // connection getters.
            get
            {
                long straightDestinationId = m_StraightDestinationId;
                if (MComponent3D != null)
                {
                    straightDestinationId = this.MComponent3D.GetPropertyInt64("straightDestinationConnection");
                }
                return this.Sym3Project.Equipment.GetByIdentifier(straightDestinationId);
            }

            // Writes the destination's identifier, or 0 for null, to the component and the field,
            // then notifies.
            set
            {
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyInt64("straightDestinationConnection", value == null ? 0 : value.Identifier);
                }

                m_StraightDestinationId = value == null ? 0 : value.Identifier;
                this.NotifyPropertyChanged("StraightDestination");
            }
        }

        [Browsable(true)]
        [Category("General")]
        [DisplayName("Right Destination")]
        [Unmanaged("rightDestinationConnection")]
        [Sym3Editor("Component3DEditor", "Transport Interface")]
        [Sym3ExportImport(ExportImportFlag.ExcludeContent)]
        public IBaseEquipment RightDestination
        {
            // Looks up the equipment from the component's "rightDestinationConnection" id, or from
            // the cached id without a component.
            get
            {
                if (MComponent3D == null)
                {
                    return this.Sym3Project.Equipment.GetByIdentifier(m_RightDestinationId);
                }
                long rightDestinationId = this.MComponent3D.GetPropertyInt64("rightDestinationConnection");
                return this.Sym3Project.Equipment.GetByIdentifier(rightDestinationId);
            }

            // Same null-to-0 rule as the other connection setters.
            set
            {
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyInt64("rightDestinationConnection", value == null ? 0 : value.Identifier);
                }
                m_RightDestinationId = value == null ? 0 : value.Identifier;
                this.NotifyPropertyChanged("RightDestination");
            }
        }

        [Browsable(true)]
        [Category("General")]
        [DisplayName("Left Destination")]
        [Unmanaged("leftDestinationConnection")]
        [Sym3Editor("Component3DEditor", "Transport Interface")]
        [Sym3ExportImport(ExportImportFlag.ExcludeContent)]
        public IBaseEquipment LeftDestination
        {
            // Same lookup pattern as RightDestination, using the "leftDestinationConnection"
            // state.
            get
            {
                if (MComponent3D == null)
                {
                    return this.Sym3Project.Equipment.GetByIdentifier(m_LeftDestinationId);
                }
                long leftDestinationId = this.MComponent3D.GetPropertyInt64("leftDestinationConnection");
                return this.Sym3Project.Equipment.GetByIdentifier(leftDestinationId);
            }

            // Stores the identifier, or 0 for null, in both places before notifying.
            set
            {
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyInt64("leftDestinationConnection", value == null ? 0 : value.Identifier);
                }
                m_LeftDestinationId = value == null ? 0 : value.Identifier;
                this.NotifyPropertyChanged("LeftDestination");
            }
        }

        [Browsable(true)]
        [Category("General")]
        [DisplayName("Rule")]
        [Unmanaged("ruleId")]
        [Sym3Editor("Component3DEditor", "FENRATRA.IRule.1")]
        [Sym3ExportImport]
        public IBaseEquipment DivertRule
        {
            // The rule is resolved through the project's equipment list by its id, taken from the
            // component's "ruleId" state when present.
            get
            {
                if (MComponent3D == null)
                {
                    return this.Sym3Project.Equipment.GetByIdentifier(m_DivertRuleId);
                }
                long divertRuleId = this.MComponent3D.GetPropertyInt64("ruleId");
                return this.Sym3Project.Equipment.GetByIdentifier(divertRuleId);
            }

            // Writes the rule's identifier, or 0 for null, to the component and the field.
            set
            {
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyInt64("ruleId", value == null ? 0 : value.Identifier);
                }
                m_DivertRuleId = value == null ? 0 : value.Identifier;
                this.NotifyPropertyChanged("DivertRule");
            }
        }

        [Browsable(true)]
        [Category("Operation")]
        [DisplayName("Operation Mode")]
        [Unmanaged("operationMode")]
        public override string OperationMode
        {
            // Without a component, the stored text is returned as it was set, even if it is
            // neither known mode.
            get
            {
                if (MComponent3D == null)
                {
                    return m_OperationMode;
                }

                // Any non-zero integer reads as "Simulation". For example, 0 gives "External
                // Control", while 1 or 2 both give "Simulation".
                int operationMode = this.MComponent3D.GetPropertyInteger("operationMode");

                if (operationMode == 0)
                {
                    return "External Control";
                }
                else
                {
                    return "Simulation";
                }
            }

            // Only the two exact, case-sensitive strings change the component's integer.
            set
            {
                if (MComponent3D != null)
                {
                    // A null value is ignored entirely when a component exists. Without one, null
                    // passes through and is stored in m_OperationMode.
                    if (value == null) return;

                    if (value == "Simulation")
                    {
                        this.MComponent3D.SetPropertyInteger("operationMode", 1);
                    }
                    if (value == "External Control")
                    {
                        this.MComponent3D.SetPropertyInteger("operationMode", 0);
                    }
                }
                // Any other text, such as "Manual", leaves the component unchanged but is still
                // cached and announced. With a component, the getter keeps returning the mapped
                // old mode.
                m_OperationMode = value;
                this.NotifyPropertyChanged("OperationMode");
            }
        }
        #endregion

        #region Visual Properties

		/// <summary>
		/// These visual fields are fallbacks used only while no component exists. Each setter
		/// writes its field before checking for a component.
		/// </summary>
		private IResourceColor m_surfaceColor = null;
		private IResourceColor m_baseColor = null;
		private IResourceColor m_leftSidePanelColor = null;
		private bool m_leftSidePanelVisible = false;
		private IResourceColor m_rightSidePanelColor = null;
		private bool m_rightSidePanelVisible = false;
		private IResourceColor m_lineColor = null;

        /// <summary>
        /// These hold metres, with the same numbers as the DefaultValue attributes on Length,
        /// Height and Width. They are protected, so derived types can reach them.
        /// </summary>
        protected double m_Length = 3.0;
        protected double m_Height = 0.2;
        protected double m_Width = 1.14;

		/// <summary>
		/// Visible flags default to true, which is why ToXmlString writes these only when they are
		/// false.
		/// </summary>
		private bool m_surfaceVisible = true;
		private bool m_baseVisible = true;
		private bool m_lineVisible = true;
		private double m_lineWidth = 0.1;

		[Sym3Bindable]
		[DisplayName("Surface Color")]
		[Sym3MergeIgnore]
		[VisualItemState("visualPartSurfaceColourResourceId")]
		[Sym3Templatable(true)]
		public IResourceColor SurfaceColor
		{
			// With a component, the colour is fetched from the resource id stored under the visual
			// item state. Without one, the cached colour is returned.
			get
			{
				if ( MComponent3D == null ) { return m_surfaceColor; }
				return GetColor( "visualPartSurfaceColourResourceId" );
			}

			// The field is always updated. Without a component nothing else happens, and when
			// SetColor reports false no change is announced.
			set
			{
				m_surfaceColor = value;
				if ( MComponent3D == null ) { return; }
				if ( !SetColor( "visualPartSurfaceColourResourceId", value ) ) { return; }
				NotifyPropertyChanged( "SurfaceColor" );
			}
		}

		[Sym3Bindable]
		[DisplayName( "Surface Visible" )]
		[Sym3MergeIgnore]
		[VisualItemState( "visualPartSurfaceVisible" )]
		[Sym3Templatable( true )]
		public bool SurfaceVisible
		{
			// Reads the component's "visualPartSurfaceVisible" boolean, or the field without a
			// component.
			get { return MComponent3D == null ? m_surfaceVisible : MComponent3D.GetPropertyBoolean( "visualPartSurfaceVisible" ); }

			// Caches the flag. Notification is raised only after the component has been written,
			// so setting it with no component raises nothing.
			set
			{
				m_surfaceVisible = value;
				if ( MComponent3D == null ) return;
				MComponent3D.SetPropertyBoolean( "visualPartSurfaceVisible", value );
				NotifyPropertyChanged( "SurfaceVisible" );
			}
		}

		[Sym3Bindable]
		[DisplayName("Base Color")]
		[Sym3MergeIgnore]
		[VisualItemState("visualPartBaseColourResourceId")]
		[Sym3Templatable(true)]
		public IResourceColor BaseColor
		{
			// Resolves the colour from "visualPartBaseColourResourceId" through GetColor, or
			// returns the cached colour.
			get
			{
				if ( MComponent3D == null ) { return m_baseColor; }
				return GetColor( "visualPartBaseColourResourceId" );
			}

			// Same order as SurfaceColor: cache first, then apply, and notify only on a successful
			// SetColor.
			set
			{
				m_baseColor = value;
				if ( MComponent3D == null ) { return; }
				if ( !SetColor( "visualPartBaseColourResourceId", value ) ) { return; }
				NotifyPropertyChanged( "BaseColor" );
			}
		}

		[Sym3Bindable]
		[DisplayName( "Base Visible" )]
		[Sym3MergeIgnore]
		[VisualItemState( "visualPartBaseVisible" )]
		[Sym3Templatable( true )]
		public bool BaseVisible
		{
			get { return MComponent3D == null ? m_baseVisible : MComponent3D.GetPropertyBoolean( "visualPartBaseVisible" ); }

			// Caches the flag, then writes it and notifies only if a component exists.
			set
			{
				m_baseVisible = value;
				if ( MComponent3D == null ) return;
				MComponent3D.SetPropertyBoolean( "visualPartBaseVisible", value );
				NotifyPropertyChanged( "BaseVisible" );
			}
		}

        /// <summary>
        /// Hidden from the property grid by Browsable(false), but still readable and writable in
        /// code.
        /// </summary>
        [Browsable(false)]
        [Category("Visual")]
        [DisplayName("Left Side Panel Color")]
        [Sym3Bindable]
        [VisualItemState("visualPartLeftPanelColourResourceId")]
        public IResourceColor LeftSidePanelColor
        {
            get
            {
                if (this.MComponent3D == null)
                {
                    return this.m_leftSidePanelColor;
                }

                return this.GetColor("visualPartLeftPanelColourResourceId");
            }
            // Stores the colour even without a component. The change is announced only when
            // SetColor succeeds.
            set
            {
                this.m_leftSidePanelColor = value;
                if (this.MComponent3D == null)
                {
                    return;
                }
                if (!this.SetColor("visualPartLeftPanelColourResourceId", value))
                {
                    return;
                }
                this.NotifyPropertyChanged("LeftSidePanelColor");
            }
        }

        
        [Browsable(false)]
        [Category("Visual")]
        [DisplayName("Left Side Panel Visible")]
        [Sym3Bindable]
        [VisualItemState("visualPartLeftPanelVisible")]
        [DefaultValue(false)]
        public bool LeftSidePanelVisible
        {
            get
            {

                if (this.MComponent3D == null)
                {
                    return m_leftSidePanelVisible;
                }
                return this.MComponent3D.GetPropertyBoolean("visualPartLeftPanelVisible");
            }
            // Without a component the new value is only cached, and no change notification is
            // raised.
            set
            {
                this.m_leftSidePanelVisible = value;
                if (this.MComponent3D == null)
                {
                    return;
                }
                this.MComponent3D.SetPropertyBoolean("visualPartLeftPanelVisible", value);
                this.NotifyPropertyChanged("LeftSidePanelVisible");
            }
        }

        /// <summary>
        /// Same pattern as LeftSidePanelColor, using the right-panel resource id state.
        /// </summary>
        [Browsable(false)]
        [Category("Visual")]
        [DisplayName("Right Side Panel Color")]
        [Sym3Bindable]
        [VisualItemState("visualPartRightPanelColourResourceId")]
        public IResourceColor RightSidePanelColor
        {
            get
            {
                if (this.MComponent3D == null)
                {
                    return m_rightSidePanelColor;
                }

                return this.GetColor("visualPartRightPanelColourResourceId");
            }
            // Caches, applies through SetColor, and notifies only when SetColor returns true.
            set
            {
                this.m_rightSidePanelColor = value;
                if (this.MComponent3D == null)
                {
                    return;
                }
                if (!this.SetColor("visualPartRightPanelColourResourceId", value))
                {
                    return;
                }
                this.NotifyPropertyChanged("RightSidePanelColor");
            }
        }

        [Browsable(false)]
        [Category("Visual")]
        [DisplayName("Right Side Panel Visible")]
        [Sym3Bindable]
        [VisualItemState("visualPartRightPanelVisible")]
        [DefaultValue(false)]
        public bool RightSidePanelVisible
        {
            get
            {

                if (this.MComponent3D == null)
                {
                    return m_rightSidePanelVisible;
                }
                return this.MComponent3D.GetPropertyBoolean("visualPartRightPanelVisible");
            }
            // Writes the flag to "visualPartRightPanelVisible" and notifies only when a component
            // exists.
            set
            {
                this.m_rightSidePanelVisible = value;
                if (this.MComponent3D == null)
                {
                    return;
                }
                this.MComponent3D.SetPropertyBoolean("visualPartRightPanelVisible", value);
                this.NotifyPropertyChanged("RightSidePanelVisible");
            }
        }

        [Sym3Bindable]
        [DisplayName("Line Color")]
        [Sym3MergeIgnore]
        [VisualItemState("visualPartLineColourResourceId")]
        [Sym3Templatable(true)]
        public IResourceColor LineColor
        {
            // Returns the cached colour without a component, otherwise the colour behind
            // "visualPartLineColourResourceId".
            get
            {
                if (this.MComponent3D == null)
                {
                    return this.m_lineColor;
                }

                return this.GetColor("visualPartLineColourResourceId");
            }
            // Same cache-apply-notify sequence as the other colour setters.
            set
            {
                this.m_lineColor = value;
                if (this.MComponent3D == null)
                {
                    return;
                }
                if (!this.SetColor("visualPartLineColourResourceId", value))
                {
                    return;
                }
                this.NotifyPropertyChanged("LineColor");
            }
        }

        [Sym3Bindable]
        [DisplayName("Line Visible")]
        [Sym3MergeIgnore]
        [VisualItemState("visualPartLineVisible")]
        [Sym3Templatable(true)]
        public bool LineVisible
        {
            get
            {

                if (this.MComponent3D == null)
                {
                    return m_lineVisible;
                }
                return this.MComponent3D.GetPropertyBoolean("visualPartLineVisible");
            }
            // Caches the flag. The component write and notification happen only when a component
            // exists.
            set
            {
                this.m_lineVisible = value;
                if (this.MComponent3D == null)
                {
                    return;
                }
                this.MComponent3D.SetPropertyBoolean("visualPartLineVisible", value);
                this.NotifyPropertyChanged("LineVisible");
            }
        }

        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Line Width")]
        [Sym3ExportImport]
        [Sym3Templatable(true), Sym3Overridable(true)]
        [DefaultValue(0.1)]
        public double LineWidth
        {
            // The line width is not kept on this unit's component. With a component, it is read
            // from the straight child conveyor's "lineWidth" state using the cached id.
            get
            {
                if (this.MComponent3D == null)
                {
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_lineWidth);
                }
                IMComponent3D conveyor = this.Sym3Project.Equipment.GetByIdentifier(m_StraightConveyorId).ManagedComponent3D;

                return Sym3DistanceUnit.ConvertToCurrentUnit(conveyor.GetPropertyDouble("lineWidth"));

            }

            // Values at or below zero go to ThrowExceptionForUI. The metre value is then pushed to
            // both child conveyors, skipping any that is missing or has no managed component.
            set
            {

                if (value <= 0)
                {
                    ThrowExceptionForUI("Line Width must > 0");
                }

                double width = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

                IBaseEquipment conveyor1 = this.Sym3Project.Equipment.GetByIdentifier(m_StraightConveyorId);

                IBaseEquipment conveyor2 = this.Sym3Project.Equipment.GetByIdentifier(m_TransferConveyorId);

                if ((conveyor1 != null) && (conveyor1.ManagedComponent3D != null))
                {
                    conveyor1.ManagedComponent3D.SetPropertyDouble("lineWidth", width);
                }

                if ((conveyor2 != null) && (conveyor2.ManagedComponent3D != null))
                {
                    conveyor2.ManagedComponent3D.SetPropertyDouble("lineWidth", width);
                }
                // The cached metre value is what the no-component getter returns.
                m_lineWidth = width;
                this.NotifyPropertyChanged("LineWidth");

            }
        }
        #endregion

        #region Methods
        public override string ToXmlString()
        {
            // The name is escaped so characters such as & or quotes don't break the attribute. The
            // body is wrapped in this Component3D element.
            string rs = $"<Component3D type=\"{this.TypeName}\" name=\"{System.Security.SecurityElement.Escape(this.Name)}\" version=\"{this.Sym3Project.CurrentProjectVersion}\">\n";
            ToolXmlFormatterHelper formatter = new ToolXmlFormatterHelper();
            formatter.AddString(base.ToXmlString());
            // Visual settings are written whether or not a component exists, but only when they
            // differ from the defaults: a colour that is set, or a visibility that is false.
            if ( this.SurfaceColor != null ) { formatter.AddElement( "SurfaceColor", this.SurfaceColor.Id ); }
            if ( !this.SurfaceVisible ) { formatter.AddElement( "SurfaceVisible", this.SurfaceVisible ); }
            if ( this.BaseColor != null ) { formatter.AddElement( "BaseColor", this.BaseColor.Id ); }
            if ( !this.BaseVisible ) { formatter.AddElement( "BaseVisible", this.BaseVisible ); }
            if ( this.LineColor != null ) { formatter.AddElement( "LineColor", this.LineColor.Id ); }
            if ( !this.LineVisible ) { formatter.AddElement( "LineVisible", this.LineVisible ); }

            // Link ids, flags, mode, rule and sizes are written only when no component exists.
            // With a component, none of these elements are produced here.
            if ( this.MComponent3D == null )
            {
                formatter.AddElement( "Source", m_SourceId );
                formatter.AddElement( "StraightDestination", m_StraightDestinationId );
                formatter.AddElement( "RightDestination", m_RightDestinationId );
                formatter.AddElement( "LeftDestination", m_LeftDestinationId );
                formatter.AddElement( "StraightConveyor", m_StraightConveyorId );
                formatter.AddElement( "TransferConveyor", m_TransferConveyorId );
                formatter.AddElement( "PESensor", m_PESensorId );
                formatter.AddElement( "StraightPESensor", m_StraightPESensorId );
                formatter.AddElement( "OperationMode", this.OperationMode );
                formatter.AddElement( "TransferLeft", this.TransferLeft );
                formatter.AddElement( "TransferRight", this.TransferRight );
                formatter.AddElement( "Rule", m_DivertRuleId );
                // The getters return current units, so each size is converted back to metres
                // before it is written. CompareFromXmlString reverses this when loading.
                formatter.AddElement( "Width", Sym3DistanceUnit.ConvertCurrentUnitToMetres( this.Width ) );
                formatter.AddElement( "Height", Sym3DistanceUnit.ConvertCurrentUnitToMetres( this.Height ) );
                formatter.AddElement( "Length", Sym3DistanceUnit.ConvertCurrentUnitToMetres( this.Length ) );
            }

            return rs + formatter.ToString() + "</Component3D>\n";
        }
        #endregion

        #region Methods: ISym3Storable Implementation
        /// <summary>
        /// Both overloads wrap their input in a ToolXmlToObjectHelper and share the helper-based
        /// loader.
        /// </summary>
        public override void FromXmlString(string xmlText)
        {
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);
            FromXmlString(helper);
        }

        /// <summary>
        /// Wraps an already-parsed element instead of raw text, then takes the same path as the
        /// string overload.
        /// </summary>
        public override void FromXmlString(XElement rootElement)
        {
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(rootElement);
            FromXmlString(helper);
        }

        /// <summary>
        /// Base state loads first, then the visual settings through their setters, which also push
        /// them to any existing component. Everything else is replayed through CompareFromXmlString
        /// only when no component exists.
        /// </summary>
        public override void FromXmlString(IToolXmlToObjectHelper helper)
        {
            base.FromXmlString(helper);
            if ( helper.Exists( "SurfaceVisible" ) ) { this.SurfaceVisible = helper.GetBoolean( "SurfaceVisible" ); }
            if ( helper.Exists( "BaseVisible" ) ) { this.BaseVisible = helper.GetBoolean( "BaseVisible" ); }
            if ( helper.Exists( "LineVisible" ) ) { this.LineVisible = helper.GetBoolean( "LineVisible" ); }
            // A present element whose value yields no Guid clears the colour. An id the project
            // doesn't know produces null through the "as" cast.
            if ( helper.Exists( "SurfaceColor" ) ) { var id = helper.GetGuid( "SurfaceColor" ); this.SurfaceColor = id.HasValue ? this.Sym3Project.Colors.GetById( id.Value ) as IResourceColor : null; }
            if ( helper.Exists( "BaseColor" ) ) { var id = helper.GetGuid( "BaseColor" ); this.BaseColor = id.HasValue ? this.Sym3Project.Colors.GetById( id.Value ) as IResourceColor : null; }
            if ( helper.Exists( "LineColor" ) ) { var id = helper.GetGuid( "LineColor" ); this.LineColor = id.HasValue ? this.Sym3Project.Colors.GetById( id.Value ) as IResourceColor : null; }
            // An entry named StraightLeadConveyor is not kept. The project equipment with that id
            // is looked up and removed.
            if (helper.Exists("StraightLeadConveyor"))
            {
                var straightLeadConveyor = helper.GetLong("StraightLeadConveyor");
                if (this.Sym3Project.Equipment != null)
                {
                    this.Sym3Project.Equipment.Remove(this.Sym3Project.Equipment.GetByIdentifier(straightLeadConveyor));
                }
            }
            if (this.MComponent3D == null)
            {
                this.CompareFromXmlString(helper);
            }
        }
        #endregion
        #region Methods: ISym3Storable Implementation
        /// <summary>
        /// Parses the text into a helper and hands it to the helper-based overload.
        /// </summary>
        public override void CompareFromXmlString(string xmlText)
        {
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);
            CompareFromXmlString(helper);
        }

        /// <summary>
        /// Child ids are copied into fields and their names resolved where the project has an
        /// equipment list. StraightTrailConveyor is read only when StraightConveyor is absent.
        /// </summary>
        public override void CompareFromXmlString(IToolXmlToObjectHelper helper)
        {
            if (helper.Exists("StraightConveyor"))
            {
                m_StraightConveyorId = helper.GetLong("StraightConveyor");
                if (this.Sym3Project.Equipment != null)
                {
                    m_StraightConveyor = this.Sym3Project.Equipment.GetByIdentifier(m_StraightConveyorId)?.Name;
                }
            }
            else if (helper.Exists("StraightTrailConveyor"))
            {
                m_StraightConveyorId = helper.GetLong("StraightTrailConveyor");
                if (this.Sym3Project.Equipment != null)
                {
                    m_StraightConveyor = this.Sym3Project.Equipment.GetByIdentifier(m_StraightConveyorId)?.Name;
                }
            }
            if (helper.Exists("TransferConveyor"))
            {
                m_TransferConveyorId = helper.GetLong("TransferConveyor");
                if (this.Sym3Project.Equipment != null)
                {
                    m_TransferConveyor = this.Sym3Project.Equipment.GetByIdentifier(m_TransferConveyorId)?.Name;
                }
            }
            if (helper.Exists("PESensor"))
            {
                m_PESensorId = helper.GetLong("PESensor");
                if (this.Sym3Project.Equipment != null)
                {
                    m_PESensor = this.Sym3Project.Equipment.GetByIdentifier(m_PESensorId)?.Name;
                }
            }
            if (helper.Exists("StraightPESensor"))
            {
                m_StraightPESensorId = helper.GetLong("StraightPESensor");
                if (this.Sym3Project.Equipment != null)
                {
                    m_StraightPESensor = this.Sym3Project.Equipment.GetByIdentifier(m_StraightPESensorId)?.Name;
                }
            }

            // Connections go through their property setters, which write any component and then
            // reset the id field from the resolved equipment. If the lookup yields null, the field
            // set just above becomes 0.
            if (helper.Exists("Source"))
            {
                m_SourceId = helper.GetLong("Source");
                if (this.Sym3Project.Equipment != null)
                {
                    this.Source = this.Sym3Project.Equipment.GetByIdentifier(m_SourceId);
                }
            }
            if (helper.Exists("StraightDestination"))
            {
                m_StraightDestinationId = helper.GetLong("StraightDestination");
                if (this.Sym3Project.Equipment != null)
                {
                    this.StraightDestination = this.Sym3Project.Equipment.GetByIdentifier(m_StraightDestinationId);
                }
            }
            if (helper.Exists("RightDestination"))
            {
                m_RightDestinationId = helper.GetLong("RightDestination");
                if (this.Sym3Project.Equipment != null)
                {
                    this.RightDestination = this.Sym3Project.Equipment.GetByIdentifier(m_RightDestinationId);
                }
            }
            if (helper.Exists("LeftDestination"))
            {
                m_LeftDestinationId = helper.GetLong("LeftDestination");
                if (this.Sym3Project.Equipment != null)
                {
                    this.LeftDestination = this.Sym3Project.Equipment.GetByIdentifier(m_LeftDestinationId);
                }
            }
            // The two flags are applied independently, so a file may set both true.
            if (helper.Exists("TransferRight"))
            {
                this.TransferRight = helper.GetBoolean("TransferRight");
            }
            if (helper.Exists("TransferLeft"))
            {
                this.TransferLeft = helper.GetBoolean("TransferLeft");
            }
            // Goes through the setter, so only "Simulation" and "External Control" change a
            // component's integer. Any other text is just cached.
            if (helper.Exists("OperationMode"))
            {
                this.OperationMode = helper.GetString("OperationMode");
            }
            // Only the id field is set here. DivertRule's setter is not called, so no component
            // state is written or notification raised.
            if (helper.Exists("Rule"))
            {
                m_DivertRuleId = helper.GetLong("Rule");
            }
            // The file holds metres. Converting to the current unit first makes the setter's own
            // conversion back to metres restore the stored value.
            if (helper.Exists("Width"))
            {
                this.Width = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("Width"));
            }
            if (helper.Exists("Height"))
            {
                this.Height = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("Height"));
            }
            if (helper.Exists("Length"))
            {
                this.Length = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("Length"));
            }
            // The base is applied after this class's own values.
            base.CompareFromXmlString(helper);
        }
        #endregion

        /// <summary>
        /// After the base copy, both child conveyors are found by their current names. Each one's
        /// XML is appended once, guarded by copiedObjects, which also records them so repeated
        /// calls don't duplicate them.
        /// </summary>
        public override void CopyChildren(ref System.Text.StringBuilder builder, List<IBaseObject> copiedObjects)
        {
            base.CopyChildren(ref builder, copiedObjects);
            // Assumes BaseProject is an ISym3Project. The cast result is used without a check.
            var project = this.BaseProject as ISym3Project;
            ////child straight conveyor 
            var straightConveyor = project.Equipment.Get(this.StraightConveyor) as IBaseEquipment;
            if (straightConveyor != null && !copiedObjects.Contains(straightConveyor))
            {
                builder.Append(straightConveyor.ToXmlString());
                copiedObjects.Add(straightConveyor);
            }
            // Recursion runs even when the conveyor was already copied, so its own children are
            // still offered. Their additions are guarded by the same copiedObjects list.
            straightConveyor?.CopyChildren(ref builder, copiedObjects);

            ////child transfer conveyor 
            var transderConveyor = project.Equipment.Get(this.TransferConveyor) as IBaseEquipment;
            if (transderConveyor != null && !copiedObjects.Contains(transderConveyor))
            {
                builder.Append(transderConveyor.ToXmlString());
                copiedObjects.Add(transderConveyor);
            }
            transderConveyor?.CopyChildren(ref builder, copiedObjects);
        }
    }
}
