/*
 * Models a vertical sorter as equipment that keeps its settings either in its own private fields
 * or, when a backing 3D component (MComponent3D) is attached, in that component's named
 * properties. Most property getters read from the component when there is one and fall back to the
 * field otherwise, while setters write the field, push the value to the component if present, and
 * raise a change notification. The three-argument constructor finds or creates the leading and
 * trailing conveyor children from identifiers stored on the component, and the Name setter,
 * CopyChildren and the two select actions later reach those conveyors through the stored
 * identifiers or names. XML saving and loading handle the sorter's own fields only while no
 * component is attached, and otherwise leave everything to the base class. A small type object for
 * an X-ray machine supplies a fixed type name and its icons.
 */
using FENRATRA.Attributes;
using FENRATRA.Talnedor.Attributes;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Xml.Linq;

namespace FENRATRA.Talnedor.Equipment
{

    /// <summary>
    /// Composite equipment whose leading and trailing conveyors are child equipment; the string and
    /// resource names in these attributes match the constants and icons used below.
    /// </summary>
    [Sym3Equipment("VerticalSorter", "VerticalSorter", "Vertical Sorter", "Icon_Equipment_VerticalSorter")]
    [Sym3Toolbox()]
    [SupportsUserProperties("Vertical Sorter", "VerticalSorter")]
    [Sym3Templatable()]
    public class VerticalSorter: EquipmentBase, IVerticalSorter, IComposedEquipment
    {

        #region Definitions

        /// <summary>
        /// These three constants are the fallbacks returned by TypeName, SubTypeName and
        /// DisplayTypeName when no type equipment is assigned.
        /// </summary>
        public const string MODULE_NAME = "VerticalSorter";
        public const string TYPE_NAME = "VerticalSorter";
        public const string DISPLAY_NAME = "Vertical Sorter";
        /// <summary>
        /// The fields below hold values for a sorter with no attached component; the identifier
        /// fields use 0 for "none", which is what every reference setter stores when given null.
        /// </summary>
        private bool m_Deployed;
        private int m_LoadSharing;
        private double m_DeploymentAngle;
        private double m_RotationSpeed;
        /// <summary>
        /// Cached name; it is refreshed by the LeadingConveyor getter when a component exists, and
        /// by CompareFromXmlString on load.
        /// </summary>
        private string m_LeadingConveyor;
        /// <summary>
        /// Set by the three-argument constructor and refreshed by the LeadingConveyor getter; the
        /// Name setter and SelectLeadingConveyor read it without refreshing.
        /// </summary>
        private long m_LeadingConveyorId;
        private string m_TrailingConveyor;
        private long m_TrailingConveyorId;
        private long m_SourceId;
        private long m_UpperDestinationId;
        private long m_LowerDestinationId;
        private long m_DivertRuleId;

        #endregion Definitions

        #region Properties

        #region Overridden

        /// <summary>
        /// Gets the module name.
        /// </summary>
        public override string ModuleName
        {
            get => MODULE_NAME;
        }

        /// <summary>
        /// Gets the type name.
        /// </summary>
        public override string TypeName
        {
            get
            {
                // Three cases: no type equipment gives "VerticalSorter", a type that is an
                // ITypeMyEquipment gives its Name, and any other type gives its ComponentTypeName.
                if (TypeEquipment == null)
                {
                    return TYPE_NAME;
                }

                if (TypeEquipment is ITypeMyEquipment)
                {
                    return TypeEquipment.Name;
                }
                else
                {
                    return TypeEquipment.ComponentTypeName;
                }
            }
        }

        /// <summary>
        /// Gets the type name.
        /// </summary>
        public override string SubTypeName
        {
            get => TYPE_NAME;
        }

        /// <summary>
        /// Gets the display name.
        /// </summary>
        public override string DisplayTypeName
        {
            get
            {
                // With no type equipment this returns "Vertical Sorter"; otherwise the type's
                // Name, whatever kind of type it is.
                if (TypeEquipment == null)
                {
                    return DISPLAY_NAME;
                }
                else
                {
                    return TypeEquipment.Name;
                }
            }
        }

        /// <summary>
        /// Gets the 16x16 image.
        /// </summary>
        public override object Image16
        {
            get => Properties.Resources.Equipment_VerticalSorter_16;
        }

        /// <summary>
        /// Gets the 32x32 image.
        /// </summary>
        public override object Image32
        {
            get => Properties.Resources.Equipment_VerticalSorter_32;
        }

        /// <summary>
        /// Gets the back-face flag of this object.
        /// </summary>
        [Browsable(false)]
        public override bool DisplayBackFace
        {
            // Only overridden to hide the back-face flag from the property browser; behaviour
            // stays that of the base class.
            get => base.DisplayBackFace;
            set => base.DisplayBackFace = value;
        }

        /// <summary>
        /// Name
        /// </summary>
        [Browsable(true),
         Category("General"),
         DisplayName("Name"),
         Sym3MultipleSelectionBehaviorAttribute(),
         Sym3ExportImport]
        public override string Name
        {
            get => base.Name;
            set
            {
                // Renaming also renames both conveyor children after the sorter, e.g. "VS1" makes
                // them "VS1_Lead" and "VS1_Trail"; a conveyor whose stored identifier finds
                // nothing is skipped.
                base.Name = value;

                var leadingConveyor = Sym3Project.Equipment.GetByIdentifier(m_LeadingConveyorId);
                if (leadingConveyor != null)
                {
                    leadingConveyor.Name = value + "_Lead";
                }

                var trailingConveyor = Sym3Project.Equipment.GetByIdentifier(m_TrailingConveyorId);
                if (trailingConveyor != null)
                {
                    trailingConveyor.Name = value + "_Trail";
                }
            }
        }

        /// <summary>
        /// OperationMode
        /// </summary>
        [Browsable(false)]
        public override string OperationMode
        {
            // Overridden only so the property is hidden from the browser; storage remains in the
            // base class.
            get => base.OperationMode;
            set => base.OperationMode = value;
        }
        #endregion Overridden

        #region Not Available For the FENRATRA Equipment Type

        /// <summary>
        /// Create child for the composed equipment. Like JetStamp.
        /// </summary>
        /// <param name="childItemStateName">Child item state name.</param>
        /// <returns>If the property exist or the child create successfully, return child's id. Or return 0.</returns>
        private long InitCompositeChildEquipment(string childItemStateName, bool addChild = true)
        {
            // A detached sorter has no component to read child identifiers from, so 0 is returned.
            if (MComponent3D == null)
            {
                return 0;
            }
            // A positive identifier means a child is recorded; any other value is returned
            // unchanged without attaching anything.
            long childId = MComponent3D.GetPropertyInt64(childItemStateName);
            if (childId > 0)
            {
                var com3D = SimulationContext.FutureObserver.GetComponent(childId);
                // If the observer has no such component, 0 is returned instead of the identifier,
                // so the caller records no child.
                if (com3D == null)
                {
                    return 0;
                }

                var child = Sym3Project.Equipment.GetByIdentifier(childId);
                // Equipment not yet in the project is built from the component's type, name, ID,
                // logical processor and subsystem and registered, so later GetByIdentifier calls
                // with this ID find it.
                if (child == null)
                {
                    child = BasicComponent3DFactory.Create(com3D.TypeName, com3D.Name, com3D.ID, Sym3Project, null, logicalProcessorId: com3D.LogicalProcessorId, subSystemId: com3D.SubSystemId);
                    Sym3Project.Equipment.Add(child);
                }
                // Attaching is optional; the constructor relies on the default true.
                if (addChild)
                {
                    AddChild(child);
                }

            }
            return childId;
        }

        /// <summary>
        /// Gets or sets the assigned logical processor.
        /// </summary>
        public override ILogicalProcessor LogicalProcessor
        {
            // Plain pass-through to the base logical processor.
            get => base.LogicalProcessor;
            set => base.LogicalProcessor = value;
        }

        #endregion Not Available For the FENRATRA Equipment Type

        #region Equipment Properties



        /// <summary>
        /// Gets or sets the load sharing which
        /// toggles the state of the sorter after set number of
        /// product items pass through the sorter
        /// </summary>
        [Browsable(true),
         Category("Kinematic"),
         DisplayName("Load Sharing"),
         Sym3Watchable(Watchable = true),
         Unmanaged("loadSharing"),
         Description("Toggles the state of the sorter after set number of product items pass through the sorter")]
        public int LoadSharing
        {
            get
            {
                // Without a component the field is the only store; with one, the component value
                // wins even if the field differs.
                if (MComponent3D == null)
                {
                    return m_LoadSharing;
                }
                return MComponent3D.GetPropertyInteger("loadSharing");
            }
            set
            {
                // The field is written first even with a component attached, so the last value set
                // survives in the field; the notification goes out after both stores are updated.
                m_LoadSharing = value;

                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyInteger("loadSharing", value);
                }

                NotifyPropertyChanged("LoadSharing");
            }
        }


        /// <summary>
        /// Gets or sets the status flag of the conveyor (deployed or retracted).
        /// </summary>
        [Browsable(true),
         Category("Kinematic"),
         DisplayName("Deployed"),
         Sym3Watchable(Watchable = true),
         Unmanaged("deployed"),
         Description("Deploys the vertical sorter so product is routed to the lower output path"),
         Sym3ExportImport,
         Sym3Bindable]
        public bool Deployed
        {
            get
            {
                // Same read rule as LoadSharing: field while detached, component "deployed"
                // property otherwise.
                if (MComponent3D == null)
                {
                    return m_Deployed;
                }

                return MComponent3D.GetPropertyBoolean("deployed");
            }
            set
            {
                // Setting this also runs during XML load, so loading raises a Deployed change
                // notification.
                m_Deployed = value;

                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyBoolean("deployed", value);
                }

                NotifyPropertyChanged("Deployed");
            }
        }


        /// <summary>
        /// Gets or sets the max deployment angle relative to horizontal.
        /// </summary>
        [Browsable(true),
         Category("Kinematic"),
         DisplayName("Max Deployment Angle"),
         Unmanaged("deploymentAngle"),
         Description("Angle at which the conveyors will move to when deployed"),
         Sym3ExportImport]
        public double DeploymentAngle
        {
            get
            {
                // Reads the field only while detached; the component's "deploymentAngle"
                // otherwise.
                if (MComponent3D == null)
                {
                    return m_DeploymentAngle;
                }

                return MComponent3D.GetPropertyDouble("deploymentAngle");
            }
            set
            {
                // Both ends are accepted: 0 and 90 pass, while -1 or 95 are handed to
                // ThrowExceptionForUI.
                if (value < 0 || value > 90)
                {
                    ThrowExceptionForUI("Deployment angle must be in the the range 0-90");
                }

                m_DeploymentAngle = value;

                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("deploymentAngle", value);
                }

                NotifyPropertyChanged("DeploymentAngle");
            }
        }


        /// <summary>
        /// Gets or sets the rotation speed of the conveyor.
        /// </summary>
        [Browsable(false),
         Category("Kinematic"),
         DisplayName("Deployment Speed"),
         Unmanaged("rotationSpeed"),
         Sym3AlwaysRevert,
         Description("Speed at which the sorter changes state (degrees per second)"),
         Sym3ExportImport]
        public double RotationSpeed
        {
            get
            {
                // Field while detached, the component's "rotationSpeed" otherwise.
                if (MComponent3D == null)
                {
                    return m_RotationSpeed;
                }
                return MComponent3D.GetPropertyDouble("rotationSpeed");
            }
            set
            {
                // Zero passes this check; only negative speeds are handed to ThrowExceptionForUI.
                if (value < 0)
                {
                    ThrowExceptionForUI("Speed must a positive value");
                }

                m_RotationSpeed = value;

                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("rotationSpeed", value);
                }

                NotifyPropertyChanged("RotationSpeed");
            }
        }




        /// <summary>
        /// Gets the leading conveyor name.
        /// </summary>
        [Browsable(true),
         Category("General"),
         DisplayName("Leading Conveyor"),
         Sym3AlwaysRevert,
         Description("Leading conveyor name"),
         Sym3ExportImport(Flag = ExportImportFlag.AlwaysView)]
        public string LeadingConveyor
        {
            get
            {
                // While detached this returns only the cached name, which is set by XML loading.
                if (MComponent3D == null)
                {
                    return m_LeadingConveyor;
                }

                // Reading the name also refreshes the stored identifier from the component, so
                // later uses of m_LeadingConveyorId see the current child; the name is null when
                // no equipment has that identifier.
                m_LeadingConveyorId = MComponent3D.GetPropertyInt64("leadingConveyor");
                m_LeadingConveyor = Sym3Project.Equipment.GetByIdentifier(m_LeadingConveyorId)?.Name;
                return m_LeadingConveyor;
            }
        }

        /// <summary>
        /// Gets the trailing conveyor name.
        /// </summary>
        [Browsable(true),
         Category("General"),
         DisplayName("Trailing Conveyor"),
         Sym3AlwaysRevert,
         Description("Trailing conveyor name"),
         Sym3ExportImport(Flag = ExportImportFlag.AlwaysView)]
        public string TrailingConveyor
        {
            get
            {
                // Mirrors LeadingConveyor for the trailing child.
                if (MComponent3D == null)
                {
                    return m_TrailingConveyor;
                }

                // Refreshes the trailing identifier as a side effect, which the Name setter and
                // SelectTrailingConveyor then use.
                m_TrailingConveyorId = MComponent3D.GetPropertyInt64("trailingConveyor");
                m_TrailingConveyor = Sym3Project.Equipment.GetByIdentifier(m_TrailingConveyorId)?.Name;
                return m_TrailingConveyor;
            }
        }

        /// <summary>
        /// Gets or sets the source component.
        /// </summary>
        [Browsable(true),
         Category("General"),
         DisplayName("Source"),
         Unmanaged("sourceConnection"),
         Sym3ExportImport(Flag = ExportImportFlag.AlwaysView),
         Sym3Editor("Component3DEditor", "Transport Interface")]
        public IBaseEquipment Source
        {
            get
            {
                // Detached sorters resolve the stored identifier; attached ones resolve the
                // "sourceConnection" identifier from the component.
                if (MComponent3D == null)
                {
                    return (Sym3Project.Equipment.GetByIdentifier(m_SourceId));
                }

                long id = MComponent3D.GetPropertyInt64("sourceConnection");
                return Sym3Project.Equipment.GetByIdentifier(id);
            }
            set
            {
                if (MComponent3D != null)
                {
                    // Null is stored as 0 both on the component and in the field.
                    MComponent3D.SetPropertyInt64("sourceConnection", value == null ? 0 : value.Identifier);
                }

                m_SourceId = value == null ? 0 : value.Identifier;
                NotifyPropertyChanged("Source");
            }
        }

        /// <summary>
        /// Gets or sets the upper destination component.
        /// </summary>
        [Browsable(true),
         Category("General"),
         DisplayName("Upper Destination"),
         Unmanaged("upperDestinationConnection"),
         Sym3ExportImport(Flag = ExportImportFlag.AlwaysView),
         Sym3Editor("Component3DEditor", "Transport Interface")]
        public IBaseEquipment UpperDestination
        {
            get
            {
                // Starts from the field and replaces it with the component value when attached,
                // which gives the same result as the other reference getters.
                long id = m_UpperDestinationId;
                if (MComponent3D != null)
                {
                    id = MComponent3D.GetPropertyInt64("upperDestinationConnection");
                }

                return Sym3Project.Equipment.GetByIdentifier(id);
            }
            set
            {
                if (MComponent3D != null)
                {
                    // Null becomes 0 here as well, matching the field.
                    MComponent3D.SetPropertyInt64("upperDestinationConnection", value == null ? 0 : value.Identifier);
                }

                m_UpperDestinationId = value == null ? 0 : value.Identifier;
                NotifyPropertyChanged("UpperDestination");
            }
        }

        /// <summary>
        /// Gets or sets the lower destination component.
        /// </summary>
        [Browsable(true),
         Category("General"),
         DisplayName("Lower Destination"),
         Unmanaged("lowerDestinationConnection"),
         Sym3ExportImport(Flag = ExportImportFlag.AlwaysView),
         Sym3Editor("Component3DEditor", "Transport Interface")]
        public IBaseEquipment LowerDestination
        {
            get
            {
                // Same resolution rule as Source, using "lowerDestinationConnection".
                if (MComponent3D == null)
                {
                    return (Sym3Project.Equipment.GetByIdentifier(m_LowerDestinationId));
                }

                long id = MComponent3D.GetPropertyInt64("lowerDestinationConnection");
                return Sym3Project.Equipment.GetByIdentifier(id);
            }
            set
            {
                if (MComponent3D != null)
                {
                    // The component and the field both receive the identifier, or 0 for null.
                    MComponent3D.SetPropertyInt64("lowerDestinationConnection", value == null ? 0 : value.Identifier);
                }

                m_LowerDestinationId = value == null ? 0 : value.Identifier;
                NotifyPropertyChanged("LowerDestination");
            }
        }

        /// <summary>
        /// Gets or sets the divert rule.
        /// </summary>
        [Browsable(true),
         Category("General"),
         DisplayName("Rule"),
         Unmanaged("ruleId"),
         Sym3ExportImport,
         Sym3Editor("Component3DEditor", "FENRATRA.IRule.1")]
        public IBaseEquipment DivertRule
        {
            get
            {
                // The rule is resolved like the other references, from "ruleId" when attached.
                if (MComponent3D == null)
                {
                    return (Sym3Project.Equipment.GetByIdentifier(m_DivertRuleId));
                }

                long id = MComponent3D.GetPropertyInt64("ruleId");
                return Sym3Project.Equipment.GetByIdentifier(id);
            }
            set
            {
                if (MComponent3D != null)
                {
                    // Null clears the rule by storing 0.
                    MComponent3D.SetPropertyInt64("ruleId", value == null ? 0 : value.Identifier);
                }

                m_DivertRuleId = value == null ? 0 : value.Identifier;
                NotifyPropertyChanged("DivertRule");
            }
        }

        #endregion Equipment Properties
        #endregion Properties

        #region Methods

        #region Constructor
        /// <summary>
        /// This and the XML constructor leave Children and the conveyor identifiers as the base
        /// class sets them.
        /// </summary>
        public VerticalSorter(IBaseProject project)
            : base(project)
        {
        }

        public VerticalSorter(IBaseProject project, string xml)
            : base(project, xml)
        {
        }

        /// <summary>
        /// Only this constructor looks up the conveyor children.
        /// </summary>
        public VerticalSorter(IBaseProject project, string name, long identifier)
            : base(project, name, identifier)
        {
            // Children starts as a new empty list before the two conveyor lookups attach their
            // children.
            Children = new List<IBaseEquipment>();
            // Each call returns the child identifier, or 0 when there is no component or the
            // component lookup fails.
            m_LeadingConveyorId = InitCompositeChildEquipment("leadingConveyor");
            m_TrailingConveyorId = InitCompositeChildEquipment("trailingConveyor");
        }
        #endregion Constructor

        #region ToXmlString
        /// <summary>
        /// Converts the items stored in the object to an XML string.
        /// </summary>
        /// <returns>The XML string.</returns>
        public override string ToXmlString()
        {
            // Writes the opening element with type, name and project version;
            // SecurityElement.Escape makes the name safe for XML, e.g. "A&B" becomes "A&amp;B".
            string tempXmlText = String.Format("<Component3D type=\"{0}\" name=\"{1}\" version=\"{2}\">\n", TypeName, System.Security.SecurityElement.Escape(Name), Sym3Project.CurrentProjectVersion);
            ToolXmlFormatterHelper xmlHelper = new ToolXmlFormatterHelper();

            // Base class content goes inside this element before the sorter's own elements.
            xmlHelper.AddString(base.ToXmlString());

            // Own elements are written only while detached; with a component attached only the
            // base output is saved. In this branch the property getters read the fields, and
            // Deployed is written as 1 or 0.
            if (MComponent3D == null)
            {
                xmlHelper.AddElement("Source", m_SourceId);
                xmlHelper.AddElement("UpperDestination", m_UpperDestinationId);
                xmlHelper.AddElement("LowerDestination", m_LowerDestinationId);
                xmlHelper.AddElement("LeadingConveyor", m_LeadingConveyorId);
                xmlHelper.AddElement("TrailingConveyor", m_TrailingConveyorId);
                xmlHelper.AddElement("Rule", m_DivertRuleId);
                xmlHelper.AddElement("Deployed", Deployed ? 1 : 0);
                xmlHelper.AddElement("MaxDeploymentAngle", DeploymentAngle);
                xmlHelper.AddElement("RotationSpeed", RotationSpeed);
                xmlHelper.AddElement("LoadSharing", LoadSharing);
            }

            // Closes the element opened at the top.
            tempXmlText += xmlHelper.ToString() + "</Component3D>\n";

            return tempXmlText;
        }
        #endregion ToXmlString

        #region FromXmlString
        /// <summary>
        /// Loads the items from the XML string.
        /// </summary>
        /// <param name="xmlText">The XML string.</param>
        public override void FromXmlString(String xmlText)
        {
            IToolXmlToObjectHelper xmlHelper = new ToolXmlToObjectHelper(xmlText);

            // Both string and element overloads only wrap their input in a helper and delegate
            // here.
            FromXmlString(xmlHelper);
        }

        /// <summary>
        /// Loads the items from the XML string.
        /// </summary>
        /// <param name="rootElement">The XML root element.</param>
        public override void FromXmlString(XElement rootElement)
        {
            IToolXmlToObjectHelper xmlHelper = new ToolXmlToObjectHelper(rootElement);

            FromXmlString(xmlHelper);
        }

        /// <summary>
        /// Loads the items from the Xml string.
        /// </summary>
        /// <param name="helper">Xml string helper.</param>
        public override void FromXmlString(IToolXmlToObjectHelper helper)
        {
            // Base data is loaded first in every case.
            base.FromXmlString(helper);

            // The sorter's own elements are applied only while detached, matching ToXmlString,
            // which writes them only then.
            if (MComponent3D == null)
                CompareFromXmlString(helper);
        }

        /// <summary>
        /// Compares then loads the items from the XML string.
        /// </summary>
        /// <param name="xmlText">The XML string.</param>
        public override void CompareFromXmlString(String xmlText)
        {
            // Wraps the text in a helper and delegates to the helper overload.
            IToolXmlToObjectHelper xmlHelper = new ToolXmlToObjectHelper(xmlText);

            CompareFromXmlString(xmlHelper);
        }

        /// <summary>
        /// Compares then loads the items from the Xml string.
        /// </summary>
        /// <param name="helper">Xml string helper.</param>
        public override void CompareFromXmlString(IToolXmlToObjectHelper helper)
        {
            // Every element is optional; a missing element leaves the current value unchanged.
            if (helper.Exists("Source"))
            {
                // Identifiers go straight into fields, with no validation and no change
                // notification.
                m_SourceId = helper.GetLong("Source");
            }

            if (helper.Exists("UpperDestination"))
            {
                m_UpperDestinationId = helper.GetLong("UpperDestination");
            }

            if (helper.Exists("LowerDestination"))
            {
                m_LowerDestinationId = helper.GetLong("LowerDestination");
            }

            if (helper.Exists("LeadingConveyor"))
            {
                m_LeadingConveyorId = helper.GetLong("LeadingConveyor");
                // The name lookup is skipped when the project has no equipment collection yet; if
                // the conveyor is not registered yet the cached name becomes null.
                if (Sym3Project.Equipment != null)
                {
                    m_LeadingConveyor = Sym3Project.Equipment.GetByIdentifier(m_LeadingConveyorId)?.Name;
                }
            }

            if (helper.Exists("TrailingConveyor"))
            {
                m_TrailingConveyorId = helper.GetLong("TrailingConveyor");
                if (Sym3Project.Equipment != null)
                {
                    m_TrailingConveyor = Sym3Project.Equipment.GetByIdentifier(m_TrailingConveyorId)?.Name;
                }
            }

            if (helper.Exists("Rule"))
            {
                // The rule identifier is stored without checking that it refers to anything.
                m_DivertRuleId = helper.GetLong("Rule");
            }

            // Only the integer 1 means deployed; 0 or any other value loads as retracted.
            if (helper.Exists("Deployed"))
            {
                Deployed = helper.GetInteger("Deployed") == 1;
            }

            if (helper.Exists("MaxDeploymentAngle"))
            {
                // Loaded through the setter, so an angle outside 0-90 in the XML reaches
                // ThrowExceptionForUI.
                DeploymentAngle = helper.GetDouble("MaxDeploymentAngle");
            }

            if (helper.Exists("RotationSpeed"))
            {
                // Also goes through the setter, so a negative speed reaches ThrowExceptionForUI.
                RotationSpeed = helper.GetDouble("RotationSpeed");
            }

            if (helper.Exists("LoadSharing"))
            {
                // Uses the setter, which writes the field and notifies.
                LoadSharing = helper.GetInteger("LoadSharing");
            }

            // The base class compare-load runs after the sorter's own elements.
            base.CompareFromXmlString(helper);
        }
        #endregion FromXmlString

        #region Clone And Copy
        /// <summary>
        /// Copy the object's children to a string builder.
        /// </summary>
        /// <param name="builder">Target string builder.</param>
        /// <param name="copiedObjects">The objects that have been copied, which will be avoid copying them again.</param>
        public override void CopyChildren(ref StringBuilder builder, List<IBaseObject> copiedObjects)
        {
            // Base children are copied first, then the two conveyors.
            base.CopyChildren(ref builder, copiedObjects);

            // The project is cast to ISym3Project to reach its equipment collection by name.
            ISym3Project project = BaseProject as ISym3Project;

            // Looks the conveyor up by name through LeadingConveyor, whose getter also refreshes
            // the stored identifier when a component is attached.
            IBaseEquipment leadingEq = project.Equipment.Get(LeadingConveyor) as IBaseEquipment;

            // copiedObjects keeps a conveyor from being written twice when several objects share
            // it.
            if (leadingEq != null && !copiedObjects.Contains(leadingEq))
            {
                builder.Append(leadingEq.ToXmlString());
                copiedObjects.Add(leadingEq);
            }
            // The conveyor's own children are visited even if the conveyor itself was already
            // copied; the same copiedObjects list prevents repeats below it.
            leadingEq?.CopyChildren(ref builder, copiedObjects);

            // The trailing conveyor follows the same pattern as the leading one.
            IBaseEquipment trailingEq = project.Equipment.Get(TrailingConveyor) as IBaseEquipment;

            if (trailingEq != null && !copiedObjects.Contains(trailingEq))
            {
                builder.Append(trailingEq.ToXmlString());
                copiedObjects.Add(trailingEq);
            }
            trailingEq?.CopyChildren(ref builder, copiedObjects);
        }
        #endregion Clone And Copy

        #region Component Actions
        /// <summary>
        /// Toggles the state of the sorter between deployed and retracted
        /// </summary>
        [ComponentAction("Deploy/Retract", FENRATRA.Sym3SuiteProduct.Simulation)]
        public void ActionDeployRetract()
        {
            // The action does nothing without an attached component.
            if (MComponent3D == null)
            {
                return;
            }

            // ActionExecutionBefore runs with the method name and label before the component
            // performs the toggle.
            ActionExecutionBefore(nameof(ActionDeployRetract), "Deploy/Retract");
            MComponent3D.PerformComponentAction("Deploy/Retract");
        }

        /// <summary>
        /// Activate Select Leading Conveyor tool.
        /// </summary>
        [ComponentAction("Select Leading Conveyor", FENRATRA.Sym3SuiteProduct.Simulation)]
        public void SelectLeadingConveyor()
        {
            // Selection needs an attached component; detached sorters ignore this action.
            if (MComponent3D == null)
            {
                return;
            }

            // Uses the stored identifier as it stands, without refreshing it from the component
            // first.
            var leadingConveyor = Sym3Project.Equipment.GetByIdentifier(m_LeadingConveyorId);
            if (leadingConveyor != null)
            {
                leadingConveyor.Selected = true;
            }
        }

        /// <summary>
        /// Activate Select Trailing Conveyor tool.
        /// </summary>
        [ComponentAction("Select Trailing Conveyor", FENRATRA.Sym3SuiteProduct.Simulation)]
        public void SelectTrailingConveyor()
        {
            // Returns without effect when no component is attached.
            if (MComponent3D == null)
            {
                return;
            }

            // Uses the stored trailing identifier; if nothing matches, nothing is selected.
            var trailingConveyor = Sym3Project.Equipment.GetByIdentifier(m_TrailingConveyorId);
            if (trailingConveyor != null)
            {
                trailingConveyor.Selected = true;
            }
        }

        #endregion Component Actions

        #endregion Methods
    }
    #region EquipmentTypeXRayMachine

    /// <summary>
    /// FENRATRA's build-in equipment XRayMachine's type object.
    /// </summary>
    public class EquipmentTypeXRayMachine : EquipmentTypeStandard, IEquipmentTypeXRayMachine
    {
        #region Constructor
        /// <summary>
        /// Passes project, type and assembly straight to the standard type base.
        /// </summary>
        public EquipmentTypeXRayMachine(IBaseProject project, Type type, System.Reflection.Assembly assembly)
            : base(project, type, assembly)
        { }

        #endregion Constructor

        #region Type

        public override string TypeName
        {
            get
            {
                // The type name is fixed and independent of the project.
                return "XRayMachine";
            }
        }

        #endregion Type

        #region Icon

        /// <summary>
        /// Gets the 16x16 image
        /// </summary>
        public override object Image16
        {
            get
            {
                // Both icons come from the Talnedor resource set.
                return Talnedor.Properties.Resources.Equipment_XRayMachine_16;
            }
        }

        /// <summary>
        /// Gets the 32x32 image
        /// </summary>
        public override object Image32
        {
            get
            {
                return Talnedor.Properties.Resources.Equipment_XRayMachine_32;
            }
        }
        #endregion Icon
    }
    #endregion EquipmentTypeXRayMachine
}
