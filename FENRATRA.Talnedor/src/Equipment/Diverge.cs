/*
 * Models a diverge composite that pairs a straight conveyor and a diverge conveyor with two PE
 * sensors, and exposes its geometry, kinematic flags, connections and colours as editor
 * properties. When a managed 3D component (MComponent3D) is attached, each property reads and
 * writes that component's named property, and the m_ fields act as fallbacks and caches for when
 * it is absent. Child equipment is found through identifiers stored on the component, and Name,
 * LineWidth and CopyChildren push changes or copies down to those children. Saving writes
 * non-default visual state, and writes the editable state only when no component exists. Loading
 * restores visuals, makes sure a decision sensor exists, runs the base load, and then re-reads the
 * editable state when there is no component.
 */
using FENRATRA.Attributes;
using FENRATRA.Talnedor.Attributes;
using FENRATRA.Talnedor.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Xml.Linq;

namespace FENRATRA.Talnedor.Equipment
{
    using FENRATRA.Talnedor.Properties; // before the namespace FENRATRA.Resources
    /// <summary>
    /// The three names given to the equipment attribute and the display name given to the
    /// user-properties attribute are the same strings as MODULE_NAME, TYPE_NAME and DISPLAY_NAME
    /// declared below, so the two sets are kept in step by hand.
    /// </summary>
    [Sym3TemplatableAttribute]
    [Sym3Equipment("Diverge", "Diverge", "Diverge(Beta)", "Icon_Equipment_Diverge")]
    [Sym3Toolbox]
    [SupportsUserProperties("Diverge(Beta)", "Diverge")]
    public class Diverge : EquipmentBase, IDiverge
    {
        #region Constant declaration

        /// <summary>
        /// The module name.
        /// </summary>
        public const string MODULE_NAME = "Diverge";

        /// <summary>
        /// The type name.
        /// </summary>
        public const string TYPE_NAME = "Diverge";

        /// <summary>
        /// The display name
        /// </summary>
        public const string DISPLAY_NAME = "Diverge(Beta)";

        #endregion

        #region members

        #region editable

        /// <summary>
        /// Fallback for IsLeft when no component is attached; it starts true, so a diverge built
        /// without a component diverts to the left until told otherwise.
        /// </summary>
        private bool m_IsLeft = true;

        /// <summary>
        /// Fallback divert flag; ToXmlString writes it as 1 or 0 and CompareFromXmlString reads it
        /// back as true only for 1.
        /// </summary>
        private bool m_Divert;

        /// <summary>
        /// Cached straight conveyor name; the StraightConveyor getter overwrites it from the
        /// project when a component exists, and CompareFromXmlString fills it from the loaded
        /// identifier.
        /// </summary>
        private string m_StraightConveyor;

        /// <summary>
        /// Identifier of the straight conveyor child, first set by the constructor from the
        /// component's "straightConveyor" property and refreshed by the StraightConveyorId getter;
        /// Name, LineWidth and ToXmlString read this cached value directly.
        /// </summary>
        private long m_StraightConveyorId;

        /// <summary>
        /// Cached diverge conveyor name, refreshed the same way as the straight conveyor name but
        /// through DivergeConveyorId.
        /// </summary>
        private string m_DivergeConveyor;

        /// <summary>
        /// Identifier of the diverge conveyor child; LineWidth's setter and the Name setter look
        /// the conveyor up by this cached value.
        /// </summary>
        private long m_DivergeConveyorId;

        /// <summary>
        /// Starts as "External Control", the text the OperationMode getter maps from component
        /// value 0.
        /// </summary>
        private string m_OperationMode = "External Control";

        /// <summary>
        /// Cached PE sensor name, rewritten by the PESensor getter each time it is read while a
        /// component exists.
        /// </summary>
        private string m_PESensor;

        /// <summary>
        /// Identifier of the PE sensor; the constructor resolves it without adding it to Children.
        /// </summary>
        private long m_PESensorId;

        /// <summary>
        /// Identifier of the source connection when there is no component; 0 stands for no
        /// connection, because the Source setter stores 0 for null.
        /// </summary>
        private long m_SourceId;

        /// <summary>
        /// Identifier of the straight destination connection, with 0 for none as in the setter.
        /// </summary>
        private long m_StraightDestinationId;

        /// <summary>
        /// Identifier of the diverge destination connection, with 0 for none.
        /// </summary>
        private long m_DivergeDestinationId;

        /// <summary>
        /// Identifier of the divert rule; CompareFromXmlString sets it straight from the file's
        /// "Rule" element without touching the component.
        /// </summary>
        private long m_DivertRuleId;

        /// <summary>
        /// Cached decision PE sensor name, filled by the DecisionPESensor getter or by
        /// CompareFromXmlString.
        /// </summary>
        private string m_DecisionPESensor;
        /// <summary>
        /// Identifier of the decision PE sensor; FromXmlString may set it to a freshly created
        /// sensor when the saved data names none.
        /// </summary>
        private long m_DecisionPESensorId;

        /// <summary>
        /// The three section flags start false; their setters also raise a change for the matching
        /// length property.
        /// </summary>
        private bool m_AddSectionAtStart = false;
        private bool m_AddSectionAtEnd = false;
        private bool m_AddSectionAtDivergeEnd = false;

        /// <summary>
        /// Decision distance in metres; the property converts it to and from the current unit.
        /// </summary>
        private double m_DecisionDistance;
        /// <summary>
        /// Height is kept in metres; 0.2 matches the DefaultValue on the Height property.
        /// </summary>
        private double m_Height = 0.2;
        /// <summary>
        /// Width in metres; 1.14 matches the Width DefaultValue.
        /// </summary>
        private double m_Width = 1.14;
        /// <summary>
        /// Section lengths in metres; each 0.44 matches the DefaultValue on its property.
        /// </summary>
        private double m_LengthSectionAtStart = 0.44;
        private double m_LengthSectionAtEnd = 0.44;
        private double m_LengthSectionAtDivergeEnd = 0.44;
        #endregion

        #region visual item state property
        /// <summary>
        /// Visual fallbacks from here down are returned only when no component exists; with a
        /// component the getters read the "visualPart..." properties instead.
        /// </summary>
        bool m_surfaceVisible = true;

        /// <summary>
        /// Null means no colour chosen; ToXmlString writes a colour element only when the colour is
        /// not null.
        /// </summary>
        IResourceColor m_surfaceColor;

        bool m_baseVisible = true;

        IResourceColor m_baseColor;

        /// <summary>
        /// Side panels start hidden, which is why ToXmlString writes their visible flags only when
        /// true.
        /// </summary>
        bool m_leftSidePanelVisible;

        IResourceColor m_leftSidePanelColor;

        bool m_rightSidePanelVisible;

        IResourceColor m_rightSidePanelColor;

        /// <summary>
        /// Line visibility starts true, so only a false value is saved.
        /// </summary>
        bool m_lineVisible = true;

        IResourceColor m_lineColor;

        /// <summary>
        /// Line width in metres; with a component the LineWidth getter ignores this and reads the
        /// straight conveyor instead.
        /// </summary>
        double m_lineWidth = 0.1;
        #endregion

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Diverge" /> class.
        /// </summary>
        /// <param name="project">The project.</param>
        public Diverge(IBaseProject project)
            : base(project)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="Diverge" /> class.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <param name="xml">The XML.</param>
        public Diverge(IBaseProject project, string xml)
            : base(project, xml)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="Diverge" /> class.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <param name="name">The name.</param>
        /// <param name="identifier">The identifier.</param>
        public Diverge(IBaseProject project, string name, long identifier)
            : base(project, name, identifier, 0)
        {
            // Children must exist before InitCompositeChildEquipment calls AddChild for the two
            // conveyors.
            this.Children = new List<IBaseEquipment>();
            // Both conveyors are added as children, so they sit in Children alongside this
            // diverge.
            m_StraightConveyorId = InitCompositeChildEquipment("straightConveyor");
            m_DivergeConveyorId = InitCompositeChildEquipment("divergeConveyor");
            // The two sensors are passed addChild false: they are resolved and registered in the
            // project, but not added to Children.
            m_PESensorId = InitCompositeChildEquipment("peSensor", false);
            m_DecisionPESensorId = InitCompositeChildEquipment("decisionPESensor", false);
        }

        /// <summary>
        /// to create child item if not exist
        /// </summary>
        /// <param name="childItemStateName"></param>
        /// <param name="addChild"></param>
        private long InitCompositeChildEquipment(string childItemStateName, bool addChild = true)
        {
            // Without a component there is nothing to read, so every child identifier set by the
            // constructor stays 0.
            if (MComponent3D == null)
            {
                return 0;
            }

            // The component names its child by an Int64 property; a value of 0 or less skips the
            // lookup and is returned as it is.
            var childId = MComponent3D.GetPropertyInt64(childItemStateName);

            if (childId > 0)
            {
                // A positive identifier whose managed component FutureObserver cannot find gives
                // 0, so the caller's identifier field is cleared rather than left pointing at
                // nothing.
                var mChild = SimulationContext.FutureObserver.GetComponent(childId);

                if (mChild == null)
                {
                    return 0;
                }

                // Reusing the project's existing wrapper for that identifier keeps the project
                // from holding two equipment objects for one component.
                var child = this.Sym3Project.Equipment.GetByIdentifier(childId);

                if (child == null)
                {
                    // When no wrapper exists, one is built from the managed component's type name,
                    // name, identifier, logical processor and subsystem, then registered in the
                    // project so later GetByIdentifier calls find it.
                    child = BasicComponent3DFactory.Create(mChild.TypeName, mChild.Name, mChild.ID, Sym3Project, null, mChild.LogicalProcessorId, mChild.SubSystemId);

                    Sym3Project.Equipment.Add(child);
                }

                // Only conveyors pass true here; a child already registered in the project is
                // still added to this diverge's Children.
                if (addChild)
                {
                    AddChild(child);
                }
            }

            return childId;
        }

        #endregion

        #region Overridden Properties
        /// <summary>
        /// Gets the name of the module.
        /// </summary>
        /// <value>
        /// The name of the module.
        /// </value>
        public override string ModuleName
        {
            get { return MODULE_NAME; }
        }

        /// <summary>
        /// Gets the name of the type.
        /// </summary>
        /// <value>
        /// The name of the type.
        /// </value>
        public override string TypeName
        {
            get
            {
                // With no type equipment the fixed TYPE_NAME "Diverge" is returned.
                if (TypeEquipment == null)
                {
                    return TYPE_NAME;
                }

                // A user-defined type reports its own Name; any other type equipment is cast to
                // ITypeBase for its component type name, and that cast throws if the type
                // equipment is neither.
                if (TypeEquipment is ITypeMyEquipment)
                {
                    return TypeEquipment.Name;
                }

                return ((ITypeBase)TypeEquipment).ComponentTypeName;
            }
        }

        /// <summary>
        /// Gets the name of the sub type.
        /// </summary>
        /// <value>
        /// The name of the sub type.
        /// </value>
        public override string SubTypeName
        {
            get { return TYPE_NAME; }
        }

        /// <summary>
        /// Gets the name of the display type.
        /// </summary>
        /// <value>
        /// The name of the display type.
        /// </value>
        public override string DisplayTypeName
        {
            // Untyped diverges show "Diverge(Beta)"; typed ones show the type equipment's name.
            get { return TypeEquipment == null ? DISPLAY_NAME : TypeEquipment.Name; }
        }

        /// <summary>
        /// Gets the image 16.
        /// </summary>
        /// <value>
        /// The image 16.
        /// </value>
        public override object Image16
        {
            get { return Resources.Equipment_Diverge_16; }
        }

        /// <summary>
        /// Gets the image 32.
        /// </summary>
        /// <value>
        /// The image 32.
        /// </value>
        public override object Image32
        {
            get { return Resources.Equipment_Diverge_32; }
        }

        /// <summary>
        /// Hidden from the property grid while still passing reads and writes straight to the base
        /// property.
        /// </summary>
        [Browsable(false)]
        public override bool DisplayBackFace
        {
            set
            {
                base.DisplayBackFace = value;
            }
            get
            {
                return base.DisplayBackFace;
            }
        }

        [Browsable(true)]
        [Category("General")]
        [DisplayName("Name")]
        [Sym3MultipleSelectionBehavior(MultipleSelectionBehavior.Ignore)]
        [Sym3ExportImport]
        public override string Name
        {
            get
            {
                return base.Name;
            }
            set
            {
                // if change base project name, sub item name(pe link) need to change at same time
                var baseName = base.Name;
                // The base name is set first, then each child found by its cached identifier is
                // renamed from the new name plus a fixed suffix; for a new name "D1" the children
                // become "D1_Straight", "D1_Diverge", "D1_DecisionPE" and "D1_PE1". A lookup that
                // finds nothing is skipped.
                base.Name = value;

                var storaight = this.Sym3Project.Equipment.GetByIdentifier(m_StraightConveyorId);
                if (storaight != null)
                {
                    storaight.Name = value + "_Straight";
                }

                var diverge = this.Sym3Project.Equipment.GetByIdentifier(m_DivergeConveyorId);
                if (diverge != null)
                {
                    diverge.Name = value + "_Diverge";
                }

                var decisionPESensor = this.Sym3Project.Equipment.GetByIdentifier(m_DecisionPESensorId);
                if (decisionPESensor != null)
                {
                    decisionPESensor.Name = value + "_DecisionPE";
                }

                var pesensor = this.Sym3Project.Equipment.GetByIdentifier(m_PESensorId);
                if (pesensor != null)
                {
                    pesensor.Name = value + "_PE1";
                }
            }
        }

        /// <summary>
        /// Sets/Gets the Height of the Conveyor.
        /// (UNMANAGED)
        /// </summary>
        /// <value>
        /// The height of composite child conveyors (in currently defined system Unit's).
        /// </value>
        /// <cad_support>none</cad_support>
        [Browsable(true)]
        [Category("Geometry")]
        [DisplayName("Height")]
        [Unmanaged("height")]
        [Description("Height of composite child conveyors measured in the currently defined system units.")]
        [Sym3ExportImport]
        [Sym3Templatable(true)]
        [Sym3Bindable]
        [Sym3Overridable(true)]
        [DefaultValue(0.2)]
        public double Height
        {
            get
            {
                if (MComponent3D != null)
                {
                    // The component holds metres and the getter converts to the current unit; if
                    // the current unit were millimetres, a stored 0.2 would read as 200.
                    return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("height"));
                }

                return Sym3DistanceUnit.ConvertToCurrentUnit(m_Height);
            }

            set
            {
                // Zero or negative heights are handed to ThrowExceptionForUI before anything is
                // stored.
                if(value <= 0)
                {
                    ThrowExceptionForUI("Height must > 0");
                }

                // The incoming value is in the current unit and is turned into metres, so the
                // component and m_Height both hold metres.
                var current = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("height", current);
                }

                // The field is updated even when a component exists, so the value is still there
                // if the diverge is used without one.
                m_Height = current;

                NotifyPropertyChanged("Height");
            }
        }

        /// <summary>
        /// Sets/Gets the Width.
        /// (UNMANAGED)
        /// </summary>
        /// <value>
        /// The width of composite child conveyors (in currently defined system Unit's).
        /// </value>
        /// <cad_support>none</cad_support>
        [Browsable(true)]
        [Category("Geometry")]
        [DisplayName("Width")]
        [Unmanaged("width")]
        [Description("Width of composite child conveyors measured in the currently defined system units.")]
        [Sym3ExportImport]
        [Sym3Templatable(true)]
        [Sym3Bindable]
        [Sym3Overridable(true)]
        [DefaultValue(1.14)]
        public double Width
        {
            get
            {
                if (MComponent3D != null)
                {
                    // Reads metres from the component's "width" property and converts to the
                    // current unit, the same way Height does.
                    return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("width"));
                }

                return Sym3DistanceUnit.ConvertToCurrentUnit(m_Width);
            }

            set
            {
                // Zero or negative widths go to ThrowExceptionForUI, as with Height.
                if(value <= 0)
                {
                    ThrowExceptionForUI("Width must > 0");
                }

                // Converted to metres once and written to both the component and m_Width.
                var current = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("width", current);
                }

                m_Width = current;

                NotifyPropertyChanged("Width");
            }
        }

        /// <summary>
        /// Gets or sets the divert flag that to Diverge product.
        /// </summary>
        [Browsable(true)]
        [Category("Kinematic")]
        [DisplayName("Divert")]
        [Sym3Watchable(true, Sym3WatchableType.Input)]
        [Unmanaged("divert")]
        [Description("flag to Diverge  product to the curved conveyor")]
        [Sym3ExportImport]
        [Sym3Bindable]
        public bool Divert
        {
            get
            {
                if (MComponent3D != null)
                {
                    // With a component, the component's flag is the value reported; the field is
                    // only a fallback.
                    return MComponent3D.GetPropertyBoolean("divert");
                }

                return m_Divert;
            }

            set
            {
                // The field is written before the component, so both hold the new flag by the time
                // listeners are notified.
                m_Divert = value;

                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyBoolean("divert", value);
                }

                NotifyPropertyChanged("Divert");
            }
        }

        /// <summary>
        /// Gets or sets the divert flag that IsLeft
        /// </summary>
        [Browsable(true)]
        [Category("Kinematic")]
        [DisplayName("IsLeft")]
        [Description("Direction of diverge conveyor is left")]
        [Sym3ExportImport]
        [Sym3Bindable]
        public bool IsLeft
        {
            get
            {
                if (MComponent3D != null)
                {
                    // Same component-first read as Divert, through the "isLeft" property.
                    return MComponent3D.GetPropertyBoolean("isLeft");
                }

                return m_IsLeft;
            }

            set
            {
                // Stored locally and, when present, on the component, then announced.
                m_IsLeft = value;

                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyBoolean("isLeft", m_IsLeft);
                }

                NotifyPropertyChanged("IsLeft");
            }
        }

        /// <summary>
        /// if add a section at straight conveyor start.get/Set flag.
        /// </summary>
        /// <value>
        /// if add a section at straight conveyor start, set true
        /// </value>
        /// <cad_support>none</cad_support>
        [Browsable(true)]
        [Category("Kinematic")]
        [DisplayName("AddSectionAtStart")]
        [Description("flag to Add freeform Section At Straight Start")]
        [Sym3ExportImport]
        [Sym3Bindable]
        public bool AddSectionAtStart
        {
            get
            {
                if (MComponent3D != null)
                {
                    // The component's flag wins when present.
                    return MComponent3D.GetPropertyBoolean("addSectionAtStart");
                }

                return m_AddSectionAtStart;
            }

            set
            {
                m_AddSectionAtStart = value;

                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyBoolean("addSectionAtStart", m_AddSectionAtStart);
                }
                // Each section flag setter also raises a change for its length property, so
                // anything bound to the length re-reads it when the flag flips.
                NotifyPropertyChanged("AddSectionAtStart");
                NotifyPropertyChanged("LengthSectionAtStart");
            }
        }

        /// <summary>
        /// if add a section at straight conveyor End.get/Set flag.
        /// </summary>
        /// <value>
        /// if add a section at straight conveyor End, set true
        /// </value>
        /// <cad_support>none</cad_support>
        [Browsable(true)]
        [Category("Kinematic")]
        [DisplayName("AddSectionAtEnd")]
        [Description("flag to Add freeform Section At Straight End")]
        [Sym3ExportImport]
        [Sym3Bindable]
        public bool AddSectionAtEnd
        {
            get
            {
                if (MComponent3D != null)
                {
                    // Same pattern as AddSectionAtStart for the straight conveyor's end.
                    return MComponent3D.GetPropertyBoolean("addSectionAtEnd");
                }

                return m_AddSectionAtEnd;
            }

            set
            {
                m_AddSectionAtEnd = value;

                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyBoolean("addSectionAtEnd", m_AddSectionAtEnd);
                }
                // The end flag is paired with LengthSectionAtEnd in the notification.
                NotifyPropertyChanged("AddSectionAtEnd");
                NotifyPropertyChanged("LengthSectionAtEnd");
            }
        }

        /// <summary>
        /// if add a section at Diverge conveyor End.get/Set flag.
        /// </summary>
        /// <value>
        /// if add a section at Diverge conveyor End, set true
        /// </value>
        /// <cad_support>none</cad_support>
        [Browsable(true)]
        [Category("Kinematic")]
        [DisplayName("AddSectionAtDivergeEnd")]
        [Description("flag to Add freeform Section At Diverge End")]
        [Sym3ExportImport]
        [Sym3Bindable]
        public bool AddSectionAtDivergeEnd
        {
            get
            {
                if (MComponent3D != null)
                {
                    // Same pattern for the end of the diverge conveyor.
                    return MComponent3D.GetPropertyBoolean("addSectionAtDivergeEnd");
                }

                return m_AddSectionAtDivergeEnd;
            }

            set
            {
                m_AddSectionAtDivergeEnd = value;

                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyBoolean("addSectionAtDivergeEnd", m_AddSectionAtDivergeEnd);
                }
                // Paired with LengthSectionAtDivergeEnd.
                NotifyPropertyChanged("AddSectionAtDivergeEnd");
                NotifyPropertyChanged("LengthSectionAtDivergeEnd");
            }
        }

        /// <summary>
        /// Sets/Gets the LengthSectionAtStart of the Conveyor.
        /// (UNMANAGED)
        /// </summary>
        /// <value>
        /// The lengthSectionAtStart of composite child conveyors (in currently defined system Unit's).
        /// </value>
        /// <cad_support>none</cad_support>
        [Browsable(true)]
        [Category("Geometry")]
        [DisplayName("LengthSectionAtStart")]
        [Unmanaged("lengthSectionAtStart")]
        [Description("length of freeform Section At Straight Start measured in the currently defined system units.")]
        [Sym3ExportImport]
        [Sym3Templatable(true)]
        [Sym3Bindable]
        [Sym3Overridable(true)]
        [DefaultValue(0.44)]
        public double LengthSectionAtStart
        {
            get
            {
                if (MComponent3D != null)
                {
                    // Stored in metres and converted to the current unit on read.
                    return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("lengthSectionAtStart"));
                }

                return Sym3DistanceUnit.ConvertToCurrentUnit(m_LengthSectionAtStart);
            }

            set
            {
                // Unlike Height and Width this setter does no range check, so zero or negative
                // lengths are stored as given, after conversion to metres.
                var current = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("lengthSectionAtStart", current);
                }

                m_LengthSectionAtStart = current;

                NotifyPropertyChanged("LengthSectionAtStart");
            }
        }

        /// <summary>
        /// Sets/Gets the LengthSectionAtEnd of the Conveyor.
        /// (UNMANAGED)
        /// </summary>
        /// <value>
        /// The lengthSectionAtEnd of composite child conveyors (in currently defined system Unit's).
        /// </value>
        /// <cad_support>none</cad_support>
        [Browsable(true)]
        [Category("Geometry")]
        [DisplayName("LengthSectionAtEnd")]
        [Unmanaged("lengthSectionAtEnd")]
        [Description("length of freeform Section At Straight End measured in the currently defined system units.")]
        [Sym3ExportImport]
        [Sym3Templatable(true)]
        [Sym3Bindable]
        [Sym3Overridable(true)]
        [DefaultValue(0.44)]
        public double LengthSectionAtEnd
        {
            get
            {
                if (MComponent3D != null)
                {
                    // Metres from the component, converted for display.
                    return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("lengthSectionAtEnd"));
                }

                return Sym3DistanceUnit.ConvertToCurrentUnit(m_LengthSectionAtEnd);
            }

            set
            {
                // No range check; the value goes to metres and then to both stores.
                var current = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("lengthSectionAtEnd", current);
                }

                m_LengthSectionAtEnd = current;

                NotifyPropertyChanged("LengthSectionAtEnd");
            }
        }

        /// <summary>
        /// Sets/Gets the LengthSectionAtDivergeEnd of the Conveyor.
        /// (UNMANAGED)
        /// </summary>
        /// <value>
        /// The lengthSectionAtDivergeEnd of composite child conveyors (in currently defined system Unit's).
        /// </value>
        /// <cad_support>none</cad_support>
        [Browsable(true)]
        [Category("Geometry")]
        [DisplayName("LengthSectionAtDivergeEnd")]
        [Unmanaged("lengthSectionAtDivergeEnd")]
        [Description("length of freeform Section At Diverge End measured in the currently defined system units.")]
        [Sym3ExportImport]
        [Sym3Templatable(true)]
        [Sym3Bindable]
        [Sym3Overridable(true)]
        [DefaultValue(0.44)]
        public double LengthSectionAtDivergeEnd
        {
            get
            {
                if (MComponent3D != null)
                {
                    // Metres from the component, converted for display.
                    return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("lengthSectionAtDivergeEnd"));
                }

                return Sym3DistanceUnit.ConvertToCurrentUnit(m_LengthSectionAtDivergeEnd);
            }

            set
            {
                // No range check; converted and stored in both places.
                var current = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("lengthSectionAtDivergeEnd", current);
                }
                
                m_LengthSectionAtDivergeEnd = current;

                NotifyPropertyChanged("LengthSectionAtDivergeEnd");
            }
        }

        /// <summary>
        /// Gets controller straight conveyor
        /// </summary>
        private long StraightConveyorId
        {
            get
            {
                // Without a component the cached identifier is returned, which is 0 unless
                // CompareFromXmlString or the constructor set it.
                if (MComponent3D == null)
                {
                    return m_StraightConveyorId;
                }

                // Reading the property also rewrites m_StraightConveyorId, so later code that uses
                // the field directly sees the component's current value.
                m_StraightConveyorId = MComponent3D.GetPropertyInt64("straightConveyor");
                return m_StraightConveyorId;
            }
        }

        /// <summary>
        /// Gets the controller divert conveyor
        /// </summary>
        private long DivergeConveyorId
        {
            get
            {
                // Same fallback and refresh pattern as StraightConveyorId, through
                // "divergeConveyor".
                if (MComponent3D == null)
                {
                    return m_DivergeConveyorId;
                }

                // Keeps m_DivergeConveyorId in step with the component.
                m_DivergeConveyorId = MComponent3D.GetPropertyInt64("divergeConveyor");
                return m_DivergeConveyorId;
            }
        }

        /// <summary>
        /// Gets the controller straight conveyor name
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [DisplayName("Straight Conveyor")]
        [Sym3AlwaysRevert]
        [Description("Straight conveyor name")]
        [Sym3ExportImport(ExportImportFlag.IGNORE)]
        public string StraightConveyor
        {
            get
            {
                if (MComponent3D == null)
                {
                    // Without a component the cached name from loading is shown.
                    return this.m_StraightConveyor;
                }

                // The name is looked up through the refreshing identifier getter; the
                // null-conditional gives null when the project holds no equipment with that
                // identifier.
                m_StraightConveyor = this.Sym3Project.Equipment.GetByIdentifier(this.StraightConveyorId)?.Name;
                return m_StraightConveyor;
            }
        }

        /// <summary>
        /// Gets the controller divert conveyor name
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [DisplayName("Diverge Conveyor")]
        [Sym3AlwaysRevert]
        [Description("Diverge conveyor name")]
        [Sym3ExportImport(ExportImportFlag.IGNORE)]
        public string DivergeConveyor
        {
            get
            {
                if (MComponent3D == null)
                {
                    return this.m_DivergeConveyor;
                }

                m_DivergeConveyor = this.Sym3Project.Equipment.GetByIdentifier(this.DivergeConveyorId)?.Name;
                return m_DivergeConveyor;
            }
        }

        /// <summary>
        /// Gets the pe sensor name
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [DisplayName("PE Sensor")]
        [Sym3AlwaysRevert]
        [Description("PE Sensor name")]
        [Sym3ExportImport(ExportImportFlag.IGNORE)]
        public string PESensor
        {
            get
            {
                if (MComponent3D == null)
                {
                    // Without a component the cached name is shown.
                    return this.m_PESensor;
                }

                // This getter reads the sensor identifier straight from the component rather than
                // through a private property, and caches both identifier and name.
                m_PESensorId = MComponent3D.GetPropertyInt64("peSensor");
                m_PESensor = this.Sym3Project.Equipment.GetByIdentifier(this.m_PESensorId)?.Name;
                return m_PESensor;
            }
        }

        /// <summary>
        /// Gets or sets the PESensor source connection of the conveyor
        /// (UNMANAGED)
        /// </summary>
        /// <value>The of the equipment attached to the PESensor.</value>
        [Browsable(true)]
        [Category("General")]
        [DisplayName("Source")]
        [Unmanaged("sourceConnection")]
        [Sym3ExportImport(ExportImportFlag.IGNORE)]
        [Sym3Editor("Component3DEditor", new string[] { "Transport Interface"})]
        public IBaseEquipment Source
        {
            get
            {
                if (MComponent3D == null)
                {
                    // Without a component the stored m_SourceId is resolved against the project
                    // each time.
                    return this.Sym3Project.Equipment.GetByIdentifier(this.m_SourceId);
                }

                // With a component its "sourceConnection" identifier is resolved instead, ignoring
                // m_SourceId.
                long equipIdent = MComponent3D.GetPropertyInt64("sourceConnection");
                return this.Sym3Project.Equipment.GetByIdentifier(equipIdent);
            }
            set
            {
                if (MComponent3D != null)
                {
                    // Null is written as identifier 0, which the getters resolve back through
                    // GetByIdentifier.
                    MComponent3D.SetPropertyInt64("sourceConnection", value == null ? 0 : value.Identifier);
                }

                // The field is kept in step so ToXmlString, which reads m_SourceId when there is
                // no component, saves the same connection.
                m_SourceId = value == null ? 0 : value.Identifier;

                NotifyPropertyChanged("Source");
            }
        }

        /// <summary>
        /// Gets or sets the equipment attached to the straightDestinationConnection
        /// (UNMANAGED)
        /// </summary>
        /// <value>The of the equipment attached to the straightDestinationConnection.</value>
        [Browsable(true)]
        [Category("General")]
        [DisplayName("Straight Destination")]
        [Unmanaged("straightDestinationConnection")]
        [Sym3ExportImport(ExportImportFlag.IGNORE)]
        [Sym3Editor("Component3DEditor", new string[] { "Transport Interface" })]
        public IBaseEquipment StraightDestination
        {
            get
            {
                // Starts from the stored identifier and replaces it with the component's when one
                // exists, giving the same result as the if/return form used by Source.
                var ident = this.m_StraightDestinationId;
                if (MComponent3D != null)
                {
                    ident = MComponent3D.GetPropertyInt64("straightDestinationConnection");
                }

                return this.Sym3Project.Equipment.GetByIdentifier(ident);
            }
            set
            {
                if (MComponent3D != null)
                {
                    // Null becomes 0 in both the component and the field.
                    MComponent3D.SetPropertyInt64("straightDestinationConnection", value == null ? 0 : value.Identifier);
                }

                m_StraightDestinationId = value == null ? 0 : value.Identifier;

                NotifyPropertyChanged("StraightDestination");
            }
        }

        /// <summary>
        /// Gets or sets the DivergeDestination Connection
        /// (UNMANAGED)
        /// </summary>
        /// <value>The of the equipment attached to the DivergeDestination.</value>
        [Browsable(true)]
        [Category("General")]
        [DisplayName("Diverge Destination")]
        [Unmanaged("divergeDestinationConnection")]
        [Sym3ExportImport(ExportImportFlag.IGNORE)]
        [Sym3Editor("Component3DEditor", new string[] { "Transport Interface" })]
        public IBaseEquipment DivergeDestination
        {
            get
            {
                if (MComponent3D == null)
                {
                    // Without a component the stored identifier is resolved.
                    return this.Sym3Project.Equipment.GetByIdentifier(this.m_DivergeDestinationId);
                }

                // The component's "divergeDestinationConnection" identifier takes precedence when
                // present.
                long equipIdent = MComponent3D.GetPropertyInt64("divergeDestinationConnection");
                return this.Sym3Project.Equipment.GetByIdentifier(equipIdent);
            }
            set
            {
                if (MComponent3D != null)
                {
                    // Null is written as 0.
                    MComponent3D.SetPropertyInt64("divergeDestinationConnection", value == null ? 0 : value.Identifier);
                }

                m_DivergeDestinationId = value == null ? 0 : value.Identifier;

                NotifyPropertyChanged("DivergeDestination");
            }
        }


        /// <summary>
        /// Gets or sets the DivertRule
        /// (UNMANAGED)
        /// </summary>
        /// <value>The of the equipment attached to the Diverge.</value>
        [Browsable(true)]
        [Category("General")]
        [DisplayName("Rule")]
        [Unmanaged("ruleId")]
        [Sym3ExportImport]
        [Sym3Editor("Component3DEditor", new string[] { "FENRATRA.IRule.1" })]
        public IBaseEquipment DivertRule
        {
            get
            {
                if (MComponent3D == null)
                {
                    // Without a component the stored rule identifier is resolved.
                    return this.Sym3Project.Equipment.GetByIdentifier(this.m_DivertRuleId);
                }

                // With a component the rule comes from its "ruleId" property.
                long equipIdent = MComponent3D.GetPropertyInt64("ruleId");
                return this.Sym3Project.Equipment.GetByIdentifier(equipIdent);
            }
            set
            {
                if (MComponent3D != null)
                {
                    // Null clears the rule by writing 0.
                    MComponent3D.SetPropertyInt64("ruleId", value == null ? 0 : value.Identifier);
                }

                m_DivertRuleId = value == null ? 0 : value.Identifier;

                NotifyPropertyChanged("DivertRule");
            }
        }

        /// <summary>
        /// Sets/Gets the Operation mode of the Conveyor.
        /// </summary>
        /// <value>
        /// The operation mode.
        /// </value>
        /// <cad_support>none</cad_support>
        [Browsable(true)]
        [Category("Operation")]
        [DisplayName("Operation Mode")]
        [Unmanaged("operationMode")]
        public override string OperationMode
        {
            get
            {
                if (MComponent3D == null)
                {
                    return this.m_OperationMode;
                }

                // Only integer 0 maps to "External Control"; every other value, for example 2,
                // reads as "Simulation".
                if (MComponent3D.GetPropertyInteger("operationMode") == 0)
                {
                    return "External Control";
                }

                return "Simulation";
            }
            set
            {
                if (MComponent3D != null)
                {
                    // With a component, a null value returns at once: neither the field nor
                    // listeners are touched.
                    if (value == null)
                    {
                        return;
                    }

                    // Only the two known strings change the component; any other text leaves the
                    // component's integer as it was, and the getter keeps reporting that integer's
                    // mode while m_OperationMode still takes the new text.
                    if (value == "Simulation")
                    {
                        MComponent3D.SetPropertyInteger("operationMode", 1);
                    }

                    if (value == "External Control")
                    {
                        MComponent3D.SetPropertyInteger("operationMode", 0);
                    }
                }

                // Without a component any string, null included, is stored and later returned as
                // given.
                m_OperationMode = value;

                NotifyPropertyChanged("OperationMode");
            }
        }

        /// <summary>
        /// Gets the Diverge pe sensor name
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [DisplayName("Decision PE Sensor")]
        [Sym3AlwaysRevert]
        [Description("Decision PE Sensor is hidden pe and used to divert product when product blocks it and divert flag is true ")]
        [Sym3ExportImport(ExportImportFlag.IGNORE)]
        public string DecisionPESensor
        {
            get
            {
                if (MComponent3D == null)
                {
                    return this.m_DecisionPESensor;
                }

                // The identifier is read from the component's "decisionPESensor" property each
                // time and cached before its name is looked up.
                m_DecisionPESensorId = MComponent3D.GetPropertyInt64("decisionPESensor");
                m_DecisionPESensor = this.Sym3Project.Equipment.GetByIdentifier(this.m_DecisionPESensorId).Name;
                return m_DecisionPESensor;
            }
        }
        /// <summary>
        /// Sets/Gets the DecisionDistance of the Conveyor.
        /// (UNMANAGED)
        /// </summary>
        /// <value>
        /// The decisionDistance of composite child conveyors (in currently defined system Unit's).
        /// </value>
        /// <cad_support>none</cad_support>
        [Browsable(true)]
        [Category("Geometry")]
        [DisplayName("DecisionDistance")]
        [Unmanaged("decisionDistance")]
        [Description("distance from the start at which product is diverted, measured in the currently defined system units.")]
        [Sym3ExportImport]
        [Sym3Templatable(true)]
        [Sym3Bindable]
        [Sym3Overridable(true)]
        [DefaultValue(0.5)]
        public double DecisionDistance
        {
            get
            {
                if (MComponent3D != null)
                {
                    // Metres on the component converted to the current unit.
                    return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("decisionDistance"));
                }

                return Sym3DistanceUnit.ConvertToCurrentUnit(m_DecisionDistance);
            }

            set
            {
                // Converted to metres and stored in both places with no range check.
                var current = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("decisionDistance", current);
                }

                m_DecisionDistance = current;

                NotifyPropertyChanged("DecisionDistance");
            }
        }

        #endregion

        #region visual items state property visible and color
        /// <summary>
        /// surfacecolor
        /// </summary>
        [Sym3Bindable]
        [DisplayName("Surface Color")]
        [Sym3MergeIgnore]
        [VisualItemState("visualPartSurfaceColourResourceId")]
        [Sym3Templatable(true)]
        public IResourceColor SurfaceColor
        {
            get
            {
                if (MComponent3D == null)
                {
                    return m_surfaceColor;
                }

                // With a component the colour is resolved from its resource-identifier property
                // through GetColor.
                return GetColor("visualPartSurfaceColourResourceId");
            }

            set
            {
                // The field is written first in every case; the component is set only when one
                // exists.
                m_surfaceColor = value;

                // The && short-circuits, so SetColor is not called without a component, and the
                // change is announced only when SetColor returns true.
                if (MComponent3D != null && SetColor("visualPartSurfaceColourResourceId", value))
                {
                    NotifyPropertyChanged("SurfaceColor");
                }
            }
        }

        /// <summary>
        /// SurfaceVisible
        /// </summary>
        [Sym3Bindable]
        [DisplayName("Surface Visible")]
        [Sym3MergeIgnore]
        [VisualItemState("visualPartSurfaceVisible")]
        [Sym3Templatable(true)]
        public bool SurfaceVisible
        {
            get
            {
                if (MComponent3D == null)
                {
                    return m_surfaceVisible;
                }

                // With a component its visibility flag is the one reported.
                return MComponent3D.GetPropertyBoolean("visualPartSurfaceVisible");
            }

            set
            {
                m_surfaceVisible = value;

                // Without a component the value is only stored, and no change notification is
                // raised.
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyBoolean("visualPartSurfaceVisible", value);

                    NotifyPropertyChanged("SurfaceVisible");
                }
            }
        }


        /// <summary>
        /// basecolor
        /// </summary>
        [Sym3Bindable]
        [DisplayName("Base Color")]
        [Sym3MergeIgnore]
        [VisualItemState("visualPartBaseColourResourceId")]
        [Sym3Templatable(true)]
        public IResourceColor BaseColor
        {
            get
            {
                if (MComponent3D == null)
                {
                    return m_baseColor;
                }

                // Same resource-identifier lookup as SurfaceColor.
                return GetColor("visualPartBaseColourResourceId");
            }

            set
            {
                m_baseColor = value;

                // Notified only when a component exists and SetColor reports success.
                if (MComponent3D != null && SetColor("visualPartBaseColourResourceId", value))
                {
                    NotifyPropertyChanged("BaseColor");
                }
            }
        }

        /// <summary>
        /// basevisible
        /// </summary>
        [Sym3Bindable]
        [DisplayName("Base Visible")]
        [Sym3MergeIgnore]
        [VisualItemState("visualPartBaseVisible")]
        [Sym3Templatable(true)]
        public bool BaseVisible
        {
            get
            {
                if (MComponent3D == null)
                {
                    return m_baseVisible;
                }

                // The component's flag wins when present.
                return MComponent3D.GetPropertyBoolean("visualPartBaseVisible");
            }

            set
            {
                m_baseVisible = value;

                // Notification only follows a write to the component.
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyBoolean("visualPartBaseVisible", value);

                    NotifyPropertyChanged("BaseVisible");
                }
            }
        }

        /// <summary>
        /// LeftSidePanelColor
        /// </summary>
        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Left Side Panel Color")]
        [Sym3Bindable]
        [Sym3Templatable(true)]
        [VisualItemState("visualPartLeftPanelColourResourceId")]
        public IResourceColor LeftSidePanelColor
        {
            get
            {
                if (MComponent3D == null)
                {
                    return m_leftSidePanelColor;
                }

                // Left panel colour from the component's resource identifier.
                return GetColor("visualPartLeftPanelColourResourceId");
            }

            set
            {
                m_leftSidePanelColor = value;

                // Same guarded write and notification as the other colours.
                if (MComponent3D != null && SetColor("visualPartLeftPanelColourResourceId", value))
                {
                    NotifyPropertyChanged("LeftSidePanelColor");
                }
            }
        }

        /// <summary>
        /// LeftSidePanelVisible
        /// </summary>
        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Left Side Panel Visible")]
        [Sym3ExportImport]
        [Sym3Bindable]
        [Sym3Templatable(true)]
        [VisualItemState("visualPartLeftPanelVisible")]
        [Sym3Overridable(true)]
        [DefaultValue(false)]
        public bool LeftSidePanelVisible
        {
            get
            {
                if (MComponent3D == null)
                {
                    return m_leftSidePanelVisible;
                }

                // Read from the component when present.
                return MComponent3D.GetPropertyBoolean("visualPartLeftPanelVisible");
            }

            set
            {
                m_leftSidePanelVisible = value;

                if (MComponent3D != null)
                {
                    // Written to the component and announced; without one the field alone is
                    // updated.
                    MComponent3D.SetPropertyBoolean("visualPartLeftPanelVisible", value);
                    NotifyPropertyChanged("LeftSidePanelVisible");
                }
            }
        }

        /// <summary>
        /// RightSidePanelColor
        /// </summary>
        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Right Side Panel Color")]
        [Sym3Bindable]
        [Sym3Templatable(true)]
        [VisualItemState("visualPartRightPanelColourResourceId")]
        public IResourceColor RightSidePanelColor
        {
            get
            {
                if (MComponent3D == null)
                {
                    return m_rightSidePanelColor;
                }

                // Right panel colour from the component's resource identifier.
                return GetColor("visualPartRightPanelColourResourceId");
            }

            set
            {
                m_rightSidePanelColor = value;

                // Guarded write; the change is raised only when SetColor returns true.
                if (MComponent3D != null && SetColor("visualPartRightPanelColourResourceId", value))
                {
                    NotifyPropertyChanged("RightSidePanelColor");
                }
            }
        }

        /// <summary>
        /// RightSidePanelVisible
        /// </summary>
        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Right Side Panel Visible")]
        [Sym3ExportImport]
        [Sym3Bindable]
        [Sym3Templatable(true)]
        [VisualItemState("visualPartRightPanelVisible")]
        [Sym3Overridable(true)]
        [DefaultValue(false)]
        public bool RightSidePanelVisible
        {
            get
            {
                if (MComponent3D == null)
                {
                    return m_rightSidePanelVisible;
                }

                // Read from the component when present.
                return MComponent3D.GetPropertyBoolean("visualPartRightPanelVisible");
            }

            set
            {
                m_rightSidePanelVisible = value;

                if (MComponent3D != null)
                {
                    // Written and announced only with a component.
                    MComponent3D.SetPropertyBoolean("visualPartRightPanelVisible", value);
                    NotifyPropertyChanged("RightSidePanelVisible");
                }
            }
        }

        /// <summary>
        /// linecolor
        /// </summary>
        [Sym3Bindable]
        [DisplayName("Line Color")]
        [Sym3MergeIgnore]
        [VisualItemState("visualPartLineColourResourceId")]
        [Sym3Templatable(true)]
        public IResourceColor LineColor
        {
            get
            {
                if (MComponent3D == null)
                {
                    return m_lineColor;
                }

                // Line colour from the component's resource identifier.
                return GetColor("visualPartLineColourResourceId");
            }

            set
            {
                m_lineColor = value;

                // The notification needs both a component and a successful SetColor.
                if (MComponent3D != null
                    &&
                    SetColor("visualPartLineColourResourceId", value))
                {
                    NotifyPropertyChanged("LineColor");
                }
            }
        }

        /// <summary>
        /// linevisible
        /// </summary>
        [Sym3Bindable]
        [DisplayName("Line Visible")]
        [Sym3MergeIgnore]
        [VisualItemState("visualPartLineVisible")]
        [Sym3Templatable(true)]
        public bool LineVisible
        {
            get
            {
                if (MComponent3D == null)
                {
                    return m_lineVisible;
                }

                // Read from the component when present.
                return MComponent3D.GetPropertyBoolean("visualPartLineVisible");
            }

            set
            {
                m_lineVisible = value;

                if (MComponent3D != null)
                {
                    // Written and announced only with a component.
                    MComponent3D.SetPropertyBoolean("visualPartLineVisible", value);
                    NotifyPropertyChanged("LineVisible");
                }
            }

        }
        #endregion

        #region Linked Items

        /// <summary>
        /// Sets/Gets the LineWidth Visual Item
        /// </summary>
        /// <value>
        /// The linewidth.
        /// </value>
        /// <cad_support>none</cad_support>
        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Line Width")]
        [Sym3ExportImport]
        [Sym3Templatable(true)]
        [Sym3Overridable(true)]
        [DefaultValue(0.1)]
        public double LineWidth
        {
            get
            {
                var current = this.Children;

                if (MComponent3D == null)
                {
                    // Without a component the stored metres are converted for display.
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_lineWidth);
                }

                // With a component the width is read from the straight conveyor child's managed
                // component, found through the cached m_StraightConveyorId, not from this
                // diverge's own component.
                return Sym3DistanceUnit.ConvertToCurrentUnit(this.Sym3Project.Equipment.GetByIdentifier(m_StraightConveyorId).ManagedComponent3D.GetPropertyDouble("lineWidth"));
            }

            set
            {
                if (value <= 0)
                {
                    // Zero or negative widths go to ThrowExceptionForUI.
                    ThrowExceptionForUI("Line Width must > 0");
                }

                // Converted to metres once, so a value of 0.1 in a metre unit reaches both
                // conveyors as 0.1.
                var waterValue = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

                var storaightConv = this.Sym3Project.Equipment.GetByIdentifier(m_StraightConveyorId);
                var divertConv = this.Sym3Project.Equipment.GetByIdentifier(m_DivergeConveyorId);

                // Each conveyor is updated only when it is found and has a managed component; a
                // missing child is skipped without error.
                if (storaightConv != null && storaightConv.ManagedComponent3D != null)
                {
                    storaightConv.ManagedComponent3D.SetPropertyDouble("lineWidth", waterValue);
                }

                if (divertConv != null && divertConv.ManagedComponent3D != null)
                {
                    divertConv.ManagedComponent3D.SetPropertyDouble("lineWidth", waterValue);
                }

                // The field keeps the width for the no-component path of the getter and for
                // saving.
                this.m_lineWidth = waterValue;
                NotifyPropertyChanged("LineWidth");
            }
        }
        #endregion

        #region Overridden Methods

        /// <summary>
        /// Gets the XML string.
        /// </summary>
        /// <returns></returns>
        public override string ToXmlString()
        {
            // Opens the element with the type name, the name passed through SecurityElement.Escape
            // so quotes, angle brackets and ampersands stay valid XML, and the project's current
            // version.
            string xmlString = string.Format("<Component3D type=\"{0}\" name=\"{1}\" version=\"{2}\">\n",
                TypeName, System.Security.SecurityElement.Escape(Name), this.Sym3Project.CurrentProjectVersion);

            var xmlFomatter = new ToolXmlFormatterHelper();

            // The base class's XML goes first, so base elements come before this diverge's own.
            xmlFomatter.AddString(base.ToXmlString());

            // Colours are saved by resource Id, and only when one is set; FromXmlString turns the
            // Id back into a colour through the project's colour list.
            if (this.SurfaceColor != null)
            {
                xmlFomatter.AddElement("SurfaceColor", this.SurfaceColor.Id);
            }

            // True is the default for surface visibility, so only false is written.
            if (!this.SurfaceVisible)
            {
                xmlFomatter.AddElement("SurfaceVisible", SurfaceVisible);
            }

            if (this.BaseColor != null)
            {
                xmlFomatter.AddElement("BaseColor", this.BaseColor.Id);
            }

            if (!this.BaseVisible)
            {
                xmlFomatter.AddElement("BaseVisible", this.BaseVisible);
            }

            if (this.LeftSidePanelColor != null)
            {
                xmlFomatter.AddElement("LeftSidePanelColor", this.LeftSidePanelColor.Id);
            }

            // Side panels default to hidden, so only true is written.
            if (this.LeftSidePanelVisible)
            {
                xmlFomatter.AddElement("LeftSidePanelVisible", this.LeftSidePanelVisible);
            }

            if (this.RightSidePanelColor != null)
            {
                xmlFomatter.AddElement("RightSidePanelColor", this.RightSidePanelColor.Id);
            }

            if (this.RightSidePanelVisible)
            {
                xmlFomatter.AddElement("RightSidePanelVisible", this.RightSidePanelVisible);
            }

            if (this.LineColor != null)
            {
                xmlFomatter.AddElement("LineColor", this.LineColor.Id);
            }

            // Line visibility defaults to true, so only false is written.
            if (!this.LineVisible)
            {
                xmlFomatter.AddElement("LineVisible", this.LineVisible);
            }

            // The editable state is written only without a component.
            if (MComponent3D == null)
            {
                // Connection and child identifiers are written from the fields, which is the
                // no-component path these getters also use.
                xmlFomatter.AddElement("Source", this.m_SourceId);
                xmlFomatter.AddElement("StraightDestination", this.m_StraightDestinationId);
                xmlFomatter.AddElement("DivergeDestination", this.m_DivergeDestinationId);
                xmlFomatter.AddElement("StraightConveyor", this.m_StraightConveyorId);
                xmlFomatter.AddElement("DivergeConveyor", this.m_DivergeConveyorId);
                xmlFomatter.AddElement("PESensor", this.m_PESensorId);
                xmlFomatter.AddElement("IsLeft", this.IsLeft);
                xmlFomatter.AddElement("OperationMode", this.OperationMode);
                // The getters return current-unit values, so converting back to metres makes the
                // file hold metres; a width of 1.14 m is saved as 1.14 whatever the display unit.
                xmlFomatter.AddElement("Width", Sym3DistanceUnit.ConvertCurrentUnitToMetres(this.Width));
                xmlFomatter.AddElement("Height", Sym3DistanceUnit.ConvertCurrentUnitToMetres(this.Height));
                // Saved as 1 or 0 to match CompareFromXmlString, which treats only 1 as true.
                xmlFomatter.AddElement("Divert", this.Divert ? 1 : 0);
                xmlFomatter.AddElement("Rule", m_DivertRuleId);
                xmlFomatter.AddElement("AddSectionAtStart", AddSectionAtStart);
                xmlFomatter.AddElement("AddSectionAtEnd", AddSectionAtEnd);
                xmlFomatter.AddElement("AddSectionAtDivergeEnd", AddSectionAtDivergeEnd);
                xmlFomatter.AddElement("LengthSectionAtStart", Sym3DistanceUnit.ConvertCurrentUnitToMetres(LengthSectionAtStart));
                xmlFomatter.AddElement("LengthSectionAtEnd", Sym3DistanceUnit.ConvertCurrentUnitToMetres(LengthSectionAtEnd));
                xmlFomatter.AddElement("LengthSectionAtDivergeEnd", Sym3DistanceUnit.ConvertCurrentUnitToMetres(LengthSectionAtDivergeEnd));

                //divert
                xmlFomatter.AddElement("DecisionPESensor", m_DecisionPESensorId);
                // Also saved in metres, through the same round trip as the other lengths.
                xmlFomatter.AddElement("DecisionDistance", Sym3DistanceUnit.ConvertCurrentUnitToMetres(DecisionDistance));
            }

            // The header, the formatter's body and the closing tag are joined into one string.
            return xmlString + xmlFomatter.ToString() + "</Component3D>\n";
        }

        /// <summary>
        /// Initialises from XML.
        /// </summary>
        /// <param name="xmlText">The XML text.</param>
        public override void FromXmlString(string xmlText)
        {
            // The text and XElement overloads only wrap their input in a helper and pass it to the
            // helper overload, so both follow one load path.
            var helper = new ToolXmlToObjectHelper(xmlText);

            this.FromXmlString(helper);
        }

        /// <summary>
        /// Initializes the object from an XML string where the elements are child elements of the root equipment element
        /// </summary>
        /// <param name="rootElement">Root equipment element that contains the listed child item states as left overs from a partial save of the vis graph.</param>
        public override void FromXmlString(XElement rootElement)
        {
            var helper = new ToolXmlToObjectHelper(rootElement);

            this.FromXmlString(helper);
        }

        /// <summary>
        /// Initialises from XML.
        /// </summary>
        /// <param name="helper">The XML helper.</param>
        public override void FromXmlString(IToolXmlToObjectHelper helper)
        {
            // Each visual flag is applied only when its element exists, so absent elements leave
            // the current value, which for saved files means the default that caused the element
            // to be left out.
            if (helper.Exists("SurfaceVisible"))
            {
                SurfaceVisible = helper.GetBoolean("SurfaceVisible");
            }

            if (helper.Exists("BaseVisible"))
            {
                BaseVisible = helper.GetBoolean("BaseVisible");
            }

            if (helper.Exists("LeftSidePanelVisible"))
            {
                LeftSidePanelVisible = helper.GetBoolean("LeftSidePanelVisible");
            }

            if (helper.Exists("RightSidePanelVisible"))
            {
                RightSidePanelVisible = helper.GetBoolean("RightSidePanelVisible");
            }

            if (helper.Exists("LineVisible"))
            {
                LineVisible = helper.GetBoolean("LineVisible");
            }

            if (helper.Exists("SurfaceColor"))
            {
                var guid = helper.GetGuid("SurfaceColor");
                // A missing or unreadable Guid gives a null colour; otherwise the project's colour
                // with that Id is cast to IResourceColor.
                SurfaceColor = guid.HasValue ? (IResourceColor)this.Sym3Project.Colors.GetById(guid.Value) : null;
            }

            if (helper.Exists("BaseColor"))
            {
                var guid = helper.GetGuid("BaseColor");
                BaseColor = guid.HasValue ? (IResourceColor)this.Sym3Project.Colors.GetById(guid.Value) : null;
            }

            if (helper.Exists("LeftSidePanelColor"))
            {
                var guid = helper.GetGuid("LeftSidePanelColor");
                LeftSidePanelColor = guid.HasValue ? (IResourceColor)this.Sym3Project.Colors.GetById(guid.Value) : null;
            }

            if (helper.Exists("RightSidePanelColor"))
            {
                var guid = helper.GetGuid("RightSidePanelColor");
                RightSidePanelColor = guid.HasValue ? (IResourceColor)this.Sym3Project.Colors.GetById(guid.Value) : null;
            }

            if (helper.Exists("LineColor"))
            {
                var guid = helper.GetGuid("LineColor");
                LineColor = guid.HasValue ? (IResourceColor)this.Sym3Project.Colors.GetById(guid.Value) : null;
            }

            // A save with neither a DecisionPESensor element nor a decision sensor named by its
            // component gets a new PESensor named after this diverge with the "_DecisionPE"
            // suffix. Its identifier is stored before base.FromXmlString runs, so the later load
            // steps see a decision sensor. When the element exists, its identifier comes from
            // CompareFromXmlString instead; a sensor the component names loads from its own file.
            if (!helper.Exists("DecisionPESensor") && (MComponent3D == null || MComponent3D.GetPropertyInt64("decisionPESensor") <= 0))
            {
                // The new sensor is created through the project's equipment collection and named
                // from this diverge's current name, so the base load below must not have run yet
                // for Name to give the intended prefix.
                var pe2 = this.Sym3Project.Equipment.New("PESensor") as IBaseEquipment;
                pe2.Name = Name + "_DecisionPE";
                m_DecisionPESensorId = pe2.Identifier;

                if (MComponent3D != null)
                {
                    // The component, when present, is told about the new sensor so its
                    // "decisionPESensor" property is positive from now on.
                    MComponent3D.SetPropertyInt64("decisionPESensor", m_DecisionPESensorId);
                }
            }

            // The base load runs after the visuals and the decision sensor are settled.
            base.FromXmlString(helper);

            if (MComponent3D == null)
            {
                // Only a diverge without a component re-reads the editable elements, matching
                // ToXmlString, which writes them only in that case.
                this.CompareFromXmlString(helper);
            }
        }

        /// <summary>
        /// Initialises from XML.
        /// </summary>
        /// <param name="xmlText">The XML text.</param>
        public override void CompareFromXmlString(string xmlText)
        {
            var helper = new ToolXmlToObjectHelper(xmlText);

            this.CompareFromXmlString(helper);
        }

        /// <summary>
        /// Initialises from XML.
        /// </summary>
        /// <param name="helper">The XML helper.</param>
        public override void CompareFromXmlString(IToolXmlToObjectHelper helper)
        {
            // Connection identifiers are copied as raw numbers; they are resolved against the
            // project only when the properties are read.
            if (helper.Exists("Source"))
            {
                this.m_SourceId = helper.GetLong("Source");
            }

            if (helper.Exists("StraightDestination"))
            {
                this.m_StraightDestinationId = helper.GetLong("StraightDestination");
            }

            if (helper.Exists("DivergeDestination"))
            {
                this.m_DivergeDestinationId = helper.GetLong("DivergeDestination");
            }

            if (helper.Exists("StraightConveyor"))
            {
                this.m_StraightConveyorId = helper.GetLong("StraightConveyor");
                // Each cached child name is refreshed only when the project's equipment collection
                // exists.
                if (Sym3Project.Equipment != null)
                {
                    this.m_StraightConveyor = this.Sym3Project.Equipment.GetByIdentifier(this.m_StraightConveyorId).Name;
                }

            }

            if (helper.Exists("DivergeConveyor"))
            {
                this.m_DivergeConveyorId = helper.GetLong("DivergeConveyor");
                if (Sym3Project.Equipment != null)
                {
                    this.m_DivergeConveyor = this.Sym3Project.Equipment.GetByIdentifier(this.m_DivergeConveyorId).Name;
                }
            }

            if (helper.Exists("PESensor"))
            {
                this.m_PESensorId = helper.GetLong("PESensor");
                if (Sym3Project.Equipment != null)
                {
                    this.m_PESensor = this.Sym3Project.Equipment.GetByIdentifier(this.m_PESensorId).Name;
                }
            }

            if (helper.Exists("Divert"))
            {
                // Only the integer 1 sets the flag, matching the 1 or 0 that ToXmlString writes.
                this.Divert = helper.GetInteger("Divert") == 1;
            }

            if (helper.Exists("IsLeft"))
            {
                this.IsLeft = helper.GetBoolean("IsLeft");
            }

            if (helper.Exists("OperationMode"))
            {
                // Goes through the setter, so with no component any saved text is stored as it is.
                this.OperationMode = helper.GetString("OperationMode");
            }

            if (helper.Exists("Rule"))
            {
                // The rule identifier is set on the field only, which is what the DivertRule
                // getter uses without a component.
                this.m_DivertRuleId = helper.GetLong("Rule");
            }

            if (helper.Exists("Width"))
            {
                // The file holds metres and the setter expects the current unit, so the value is
                // converted first; a saved 1.14 becomes the current-unit width and the setter
                // turns it back into 1.14 m.
                this.Width = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("Width"));
            }

            if (helper.Exists("Height"))
            {
                // Same conversion round trip as Width, so the positive-value check in the Height
                // setter also applies to loaded data.
                this.Height = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("Height"));
            }

            if (helper.Exists("AddSectionAtStart"))
            {
                // Section flags go through their setters, which also raise the paired length
                // notifications.
                this.AddSectionAtStart = helper.GetBoolean("AddSectionAtStart");
            }

            if (helper.Exists("AddSectionAtEnd"))
            {
                this.AddSectionAtEnd = helper.GetBoolean("AddSectionAtEnd");
            }

            if (helper.Exists("AddSectionAtDivergeEnd"))
            {
                this.AddSectionAtDivergeEnd = helper.GetBoolean("AddSectionAtDivergeEnd");
            }

            if (helper.Exists("LengthSectionAtStart"))
            {
                // Lengths are converted from metres to the current unit before the setter converts
                // them back.
                this.LengthSectionAtStart = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("LengthSectionAtStart"));
            }

            if (helper.Exists("LengthSectionAtEnd"))
            {
                this.LengthSectionAtEnd = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("LengthSectionAtEnd"));
            }

            if (helper.Exists("LengthSectionAtDivergeEnd"))
            {
                this.LengthSectionAtDivergeEnd = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("LengthSectionAtDivergeEnd"));
            }


            if (helper.Exists("DecisionPESensor"))
            {
                // A saved decision sensor identifier takes precedence over the one FromXmlString
                // may have just created, because this runs after that step.
                this.m_DecisionPESensorId = helper.GetLong("DecisionPESensor");
                if (Sym3Project.Equipment != null)
                {
                    this.m_DecisionPESensor = this.Sym3Project.Equipment.GetByIdentifier(this.m_DecisionPESensorId).Name;
                }
            }
            if (helper.Exists("DecisionDistance"))
            {
                // Same metre round trip as the section lengths.
                this.DecisionDistance = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("DecisionDistance"));
            }

            // The base comparison load runs last, after this diverge's own elements.
            base.CompareFromXmlString(helper);
        }


        /// <summary>
        /// to copy children, Diverge need copy the straight and diverge conveyors
        /// </summary>
        /// <param name="builder"></param>
        /// <param name="copiedObjects"></param>
        public override void CopyChildren(ref StringBuilder builder, List<IBaseObject> copiedObjects)
        {
            // The base children are copied first, then the two conveyors found by name.
            base.CopyChildren(ref builder, copiedObjects);
            // The project is cast to ISym3Project so equipment can be looked up by name through
            // Equipment.Get.
            var project = this.BaseProject as ISym3Project;

            //storaight conveyor
            var storaight = project.Equipment.Get(this.StraightConveyor) as IBaseEquipment;

            // No XML is appended when the conveyor name does not resolve.
            if (storaight != null)
            {
                // copiedObjects holds each object once, so a conveyor already copied elsewhere is
                // not written twice.
                if (!copiedObjects.Contains(storaight))
                {
                    builder.Append(storaight.ToXmlString());

                    copiedObjects.Add(storaight);
                }

                // The conveyor's own children are still visited even when the conveyor itself was
                // copied earlier; the shared copiedObjects list is what stops them being written
                // twice.
                storaight.CopyChildren(ref builder, copiedObjects);
            }

            //diverge conveyor
            var diverge = project.Equipment.Get(this.DivergeConveyor) as IBaseEquipment;

            // Handled the same way as the straight conveyor; the PE sensors are not looked up in
            // this method.
            if (diverge != null)
            {
                if (!copiedObjects.Contains(diverge))
                {
                    builder.Append(diverge.ToXmlString());

                    copiedObjects.Add(diverge);
                }

                // Recurses into the diverge conveyor's children using the same copiedObjects list.
                diverge.CopyChildren(ref builder, copiedObjects);
            }
        }

        #endregion
    }
}
