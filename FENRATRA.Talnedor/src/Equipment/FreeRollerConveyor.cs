using FENRATRA.Attributes;
using FENRATRA.Talnedor;
using FENRATRA.Talnedor.Attributes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using FENRATRA;

namespace FENRATRA.Talnedor.Equipment
{
    #region Equipment

    /// <summary>
    /// The equipment object for Free Roller Conveyor.
    /// </summary>
    [Sym3Equipment(MODULE_NAME, TYPE_NAME, DISPLAY_NAME, "Icon_Equipment_FreeRollerConveyor")]
    [Sym3Toolbox]
    [Sym3TemplatableAttribute]
    [SupportsUserProperties(DISPLAY_NAME, TYPE_NAME)]
    public class FreeRollerConveyor : EquipmentBase, IFreeRollerConveyor
    {
        #region Constants
        /// <summary>
        /// module name of Free Roller Conveyor equipment
        /// </summary>
        public const string MODULE_NAME = "BeltConveyor";

        /// <summary>
        /// type name of Free Roller Conveyor equipment
        /// </summary>
        public const string TYPE_NAME = "FreeRollerConveyor";

        /// <summary>
        /// display name of Free Roller Conveyor equipment
        /// </summary>
        public const string DISPLAY_NAME = "Free Roller Conveyor";

        #region Part Names
        protected const string PART_BASE = "Base";
        protected const string PART_ROLLERS = "Rollers";
        protected const string PART_LEFTPANEL = "LeftSidePanel";
        protected const string PART_RIGHTPANEL = "RightSidePanel";
        #endregion
        #endregion

        #region Data And Events

        #region Geometry
        /// <summary>
        /// These defaults are in metres and apply until a file or the UI sets a value.
        /// </summary>
        protected double m_rollerDiameter = 0.0486;
        protected double m_rollerGap = 0.0264;
        protected double m_sidePanelWidth = 0.08;
        protected double m_sidePanelHeight = 0.08;
        protected double m_baseHeight = 0.14;
        protected double m_length = 3.0;
        protected double m_width = 1.14;

        /// <summary>
        /// This cached value is used whenever no 3D component holds the connection.
        /// </summary>
        protected long m_connectionSourceIdentifier;
        protected double m_connectionSourceDistance;
        #endregion

        #region Colors
        protected IResourceColor m_baseColor;
        protected IResourceColor m_leftSidePanelColor;
        protected IResourceColor m_rollerColor;
        protected IResourceColor m_rightSidePanelColor;
        #endregion

        #region Visuals
        protected bool m_leftSidePanelVisible = true;
        protected bool m_baseVisible = true;
        protected bool m_rightSidePanelVisible = true;
        protected bool m_rollerVisible = true;
        #endregion

        #endregion

        #region Constructors

        /// <summary>
        /// A new instance initialised with a project and no properties.
        /// </summary>
        /// <param name="project">The project that the objects belongs to.</param>
        public FreeRollerConveyor(IBaseProject project)
            : base(project)
        {

        }

        /// <summary>
        /// A new instance initialised with a project and XML text to populate its properties.
        /// </summary>
        /// <param name="project">The project that the objects belongs to.</param>
        /// <param name="xml">XML text to populate properties.</param>
        public FreeRollerConveyor(IBaseProject project, string xml)
            : base(project, xml)
        {

        }

        /// <summary>
        /// A new instance initialised with a project, name and identifier
        /// </summary>
        /// <param name="project">The project that the objects belongs to.</param>
        /// <param name="name">The name of the object.</param>
        /// <param name="identifier">A specific identifier to use.</param>
        public FreeRollerConveyor(IBaseProject project, string name, long identifier)
            : base(project, name, identifier)
        {
        }
        #endregion

        #region SubtypeData

        /// <summary>
        /// The module name of this subtype.
        /// </summary>
        public override string ModuleName
        {
            get { return FreeRollerConveyor.MODULE_NAME; }
        }

        /// <summary>
        /// The unique type name of this subtype.
        /// </summary>
        public override string TypeName
        {
            get
            {
                // With no type assigned, the built-in constant is used, so an untyped instance
                // still has a type name.
                if (TypeEquipment == null)
                    return FreeRollerConveyor.TYPE_NAME;

                // For a user-defined type, the type's own name is the type name. Other types
                // report their component type name.
                if (TypeEquipment is ITypeMyEquipment)
                    return TypeEquipment.Name;
                else
                    return TypeEquipment.ComponentTypeName;
            }
        }

        /// <summary>
        /// The subtype's base name.
        /// </summary>
        public override string SubTypeName
        {
            get { return FreeRollerConveyor.TYPE_NAME; }
        }

        /// <summary>
        /// The subtype's individual type name.
        /// </summary>
        public override string DisplayTypeName
        {
            get
            {
                // Any assigned type, user-defined or not, supplies the display name.
                if (TypeEquipment == null)
                    return FreeRollerConveyor.DISPLAY_NAME;
                else
                    return TypeEquipment.Name;
            }
        }

        /// <summary>
        /// A default 16x16 image for use in the tree view, and other resources.
        /// </summary>
        public override object Image16
        {
            get { return Properties.Resources.Equipment_FreeRollerConveyor_16; }
        }

        /// <summary>
        /// A default 32x32 image for use in the toolbox, and other resources.
        /// </summary>
        public override object Image32
        {
            get { return Properties.Resources.Equipment_FreeRollerConveyor_32; }
        }
        #endregion

        #region Public Properties


        #region Geometry


        /// <summary>
        /// Gets or sets the equipment that 'comes before' in a conveyor chain.
        /// </summary>
        [System.ComponentModel.Browsable(true), System.ComponentModel.Category("General"), System.ComponentModel.DisplayName("Connections/Source")]
        [Sym3Editor("Component3DEditor", "Transport Interface")]
        [Unmanaged("previousConnection")]
        [Sym3ExportImport()]
        public IBaseEquipment ConnectionSource
        {
            get
            {
                // Without the project's equipment collection no lookup is possible, so null is
                // returned even if an identifier is cached.
                if (this.Sym3Project.Equipment == null)
                    return null;

                if (MComponent3D == null)
                    return Sym3Project.Equipment.GetByIdentifier(m_connectionSourceIdentifier);

                // While a 3D component exists, the source is decoded from the component's
                // "previousConnection" XML. The cached identifier is used only before the
                // component is attached.
                Connection connection = new Connection();
                string s = MComponent3D.GetPropertyObject("previousConnection");
                connection.FromXmlString(s);
                return Sym3Project.Equipment.GetByIdentifier(connection.Id);
            }

            set
            {
                Connection connection = new Connection();
                if (value == null)
                    connection.Id = 0;
                else
                    connection.Id = value.Identifier;

                if (MComponent3D != null)
                {
                    // Distance is always written as zero. m_connectionSourceDistance is only read
                    // from and written to XML and never reaches the component.
                    connection.Distance = 0;
                    MComponent3D.SetPropertyObject("previousConnection", connection);
                }

                // The identifier is cached even when no component exists, so a source assigned
                // before attachment still resolves and is exported. A null value is stored as
                // identifier 0.
                m_connectionSourceIdentifier = connection.Id;
                NotifyPropertyChanged("ConnectionSource");
                return;
            }
        }

        /// <summary>
        /// The width of the base of the component, in the current unit of meters.
        /// This is the 2D top projection perpendicular to the direction of travel.
        /// </summary>
        [System.ComponentModel.Browsable(true), System.ComponentModel.Category("Geometry"), System.ComponentModel.DisplayName("Width")]
        [Unmanaged("width")]
        [Sym3ExportImport()]
        [Sym3Templatable(true)]
        public double Width
        {
            get
            {
                if (this.MComponent3D == null)
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_width);
                else
                    return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("width"));
            }

            set
            {
                // A value of zero or less is rejected before any unit conversion or write. The
                // component and the cached field both stay unchanged.
                if (value <= 0)
                    ThrowExceptionForUI("Width must > 0");

                // Values are stored in metres whatever the current display unit is. The getters
                // convert back, so a unit change does not alter the stored geometry.
                double internalValue = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

                if (MComponent3D != null)
                    MComponent3D.SetPropertyDouble("width", internalValue);

                // The cached field is updated even when a component exists, keeping it in step for
                // use after a detach.
                this.m_width = internalValue;
                NotifyPropertyChanged("Width");
            }
        }

        /// <summary>
        /// The length of the base of the component, in the current unit of meters.
        /// This is the 2D top projection parallel to the direction of travel.
        /// </summary>
        [System.ComponentModel.Browsable(true), System.ComponentModel.Category("Geometry"), System.ComponentModel.DisplayName("Length")]
        [Unmanaged("length")]
        [Sym3ExportImport()]
        [Sym3Templatable(true)]
        public double Length
        {
            get
            {
                if (this.MComponent3D == null)
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_length);
                else
                    return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("length"));
            }

            set
            {
                if (value <= 0)
                    ThrowExceptionForUI("Length must > 0");

                double internalValue = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

                if (MComponent3D != null)
                    MComponent3D.SetPropertyDouble("length", internalValue);

                this.m_length = internalValue;
                NotifyPropertyChanged("Length");
                // "Arc" is also notified because dependent displays are derived from length.
                NotifyPropertyChanged("Arc");
            }
        }

        /// <summary>
        /// Gets or sets the base height, in the current unit of metres.
        /// </summary>
        [System.ComponentModel.Browsable(true), System.ComponentModel.Category("Geometry"), System.ComponentModel.DisplayName("BaseHeight")]
        [Unmanaged("baseHeight")]
        [Sym3ExportImport()]
        [Sym3Templatable(true)]
        public double BaseHeight
        {
            get
            {
                if (this.MComponent3D == null)
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_baseHeight);
                else
                    return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("baseHeight"));
            }

            set
            {
                if (value <= 0)
                    ThrowExceptionForUI("BaseHeight must > 0");

                double internalValue = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

                if (MComponent3D != null)
                    MComponent3D.SetPropertyDouble("baseHeight", internalValue);

                this.m_baseHeight = internalValue;
                NotifyPropertyChanged("BaseHeight");
                // "Arc" is notified here too, alongside BaseHeight.
                NotifyPropertyChanged("Arc");
            }
        }

        /// <summary>
        /// Gets or sets the side panel height, in the current unit of metres.
        /// </summary>
        [System.ComponentModel.Browsable(true), System.ComponentModel.Category("Geometry"), System.ComponentModel.DisplayName("Side Panel Height")]
        [Unmanaged("sidePanelHeight")]
        [Sym3ExportImport()]
        [Sym3Templatable(true)]
        public double SidePanelHeight
        {
            get
            {
                if (this.MComponent3D == null)
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_sidePanelHeight);
                else
                    return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("sidePanelHeight"));
            }

            set
            {
                if (value <= 0)
                    ThrowExceptionForUI("Side Panel Height must > 0");

                double internalValue = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

                if (MComponent3D != null)
                    MComponent3D.SetPropertyDouble("sidePanelHeight", internalValue);

                this.m_sidePanelHeight = internalValue;
                NotifyPropertyChanged("SidePanelHeight");
            }
        }

        /// <summary>
        /// Gets or sets the side panel width, in the current unit of metres.
        /// </summary>
        [System.ComponentModel.Browsable(true), System.ComponentModel.Category("Geometry"), System.ComponentModel.DisplayName("Side Panel Width")]
        [Unmanaged("sidePanelWidth")]
        [Sym3ExportImport()]
        [Sym3Templatable(true)]
        public double SidePanelWidth
        {
            get
            {
                if (this.MComponent3D == null)
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_sidePanelWidth);
                else
                    return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("sidePanelWidth"));
            }

            set
            {
                if (value <= 0)
                    ThrowExceptionForUI("Side Panel Width must > 0");

                double internalValue = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

                if (MComponent3D != null)
                    MComponent3D.SetPropertyDouble("sidePanelWidth", internalValue);

                this.m_sidePanelWidth = internalValue;
                NotifyPropertyChanged("SidePanelWidth");
            }
        }

        /// <summary>
        /// Gets or sets the roller diameter, in the current unit of metres.
        /// </summary>
        [System.ComponentModel.Browsable(true), System.ComponentModel.Category("Geometry"), System.ComponentModel.DisplayName("Roller Diameter")]
        [Unmanaged("rollerDiameter")]
        [Sym3ExportImport()]
        [Sym3Templatable(true)]
        public double RollerDiameter
        {
            get
            {
                if (this.MComponent3D == null)
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_rollerDiameter);
                else
                    return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("rollerDiameter"));
            }

            set
            {
                if (value <= 0)
                    ThrowExceptionForUI("Roller diameter must > 0");

                double internalValue = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

                if (MComponent3D != null)
                    MComponent3D.SetPropertyDouble("rollerDiameter", internalValue);

                this.m_rollerDiameter = internalValue;
                NotifyPropertyChanged("RollerDiameter");
            }
        }

        /// <summary>
        /// Gets or sets the gap between rollers, in the current unit of metres.
        /// </summary>
        [System.ComponentModel.Browsable(true), System.ComponentModel.Category("Geometry"), System.ComponentModel.DisplayName("Roller Gap")]
        [Unmanaged("rollerGap")]
        [Sym3ExportImport()]
        [Sym3Templatable(true)]
        public double RollerGap
        {
            get
            {
                if (this.MComponent3D == null)
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_rollerGap);
                else
                    return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("rollerGap"));
            }

            set
            {
                if (value <= 0)
                    ThrowExceptionForUI("Roller gap must > 0");

                double internalValue = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

                if (MComponent3D != null)
                    MComponent3D.SetPropertyDouble("rollerGap", internalValue);

                this.m_rollerGap = internalValue;
                NotifyPropertyChanged("RollerGap");
            }
        }
        #endregion

        #region Visuals

        #region Colors

        /// <summary>
        /// Gets or sets the base colour.
        /// </summary>
        [System.ComponentModel.Browsable(true), System.ComponentModel.Category("Visual"), System.ComponentModel.DisplayName("Base Color")]
        [Sym3Bindable]
        [Sym3Templatable(true)]
        [VisualItemState("visualPartBaseColourResourceId")]
        public IResourceColor BaseColor
        {
            get
            {
                if (this.MComponent3D == null)
                    return m_baseColor;
                else
                    return GetColor("visualPartBaseColourResourceId");
            }

            set
            {
                // The cached field is set before SetColor, so the value survives when no component
                // is attached. Notification is raised only when SetColor reports a change.
                this.m_baseColor = value;
                if (SetColor("visualPartBaseColourResourceId", value))
                    NotifyPropertyChanged("BaseColor");
            }
        }

        /// <summary>
        /// Gets or sets the roller colour.
        /// </summary>
        [System.ComponentModel.Browsable(true), System.ComponentModel.Category("Visual"), System.ComponentModel.DisplayName("Rollers Color")]
        [Sym3Bindable]
        [Sym3Templatable(true)]
        [VisualItemState("visualPartRollersColourResourceId")]
        public IResourceColor RollersColor
        {
            get
            {
                if (this.MComponent3D == null)
                    return m_rollerColor;
                else
                    return GetColor("visualPartRollersColourResourceId");
            }

            set
            {
                this.m_rollerColor = value;
                if (SetColor("visualPartRollersColourResourceId", value))
                    NotifyPropertyChanged("RollersColor");
            }
        }

        /// <summary>
        /// Gets or sets the main/overall colour.
        /// </summary>
        public override IResourceColor Color
        {
            get
            {
                // The overall colour exists only while all four parts share the same colour
                // object. Any difference gives null, which a property grid can show as mixed. The
                // comparison uses reference equality on IResourceColor.
                if (RollersColor == BaseColor && BaseColor == LeftSidePanelColor && LeftSidePanelColor == RightSidePanelColor)
                    return BaseColor;
                else
                    return null;
            }
            set
            {
                // The parts are recoloured only when the overall colour resource is accepted by
                // SetColor. "Color" is notified in either case.
                if (SetColor("visualPartColourResourceId", value))
                {
                    // Each part setter also updates its cached field and raises its own
                    // notification, so one Color change can produce up to five notifications.
                    RollersColor = value;
                    BaseColor = value;
                    LeftSidePanelColor = value;
                    RightSidePanelColor = value;
                }

                NotifyPropertyChanged("Color");
            }
        }
        #endregion

        #region Visibility

        /// <summary>
        /// Gets or sets whether the base is visible.
        /// </summary>
        [System.ComponentModel.Browsable(true), System.ComponentModel.Category("Visual"), System.ComponentModel.DisplayName("Base Visible")]
        [Sym3ExportImport()]
        [Sym3Bindable]
        [VisualItemState("visualPartBaseVisible")]
        [Sym3Templatable(true)]
        public bool BaseVisible
        {
            get
            {
                if (this.MComponent3D == null)
                    return m_baseVisible;
                else
                    return MComponent3D.GetPropertyBoolean("visualPartBaseVisible");
            }

            set
            {
                // The cached flag is always updated so it can be exported before attachment. The
                // notification is raised only when a component exists.
                this.m_baseVisible = value;
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyBoolean("visualPartBaseVisible", value);
                    NotifyPropertyChanged("BaseVisible");
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the rollers are visible.
        /// </summary>
        [System.ComponentModel.Browsable(true), System.ComponentModel.Category("Visual"), System.ComponentModel.DisplayName("Rollers Visible")]
        [Sym3ExportImport()]
        [Sym3Bindable]
        [VisualItemState("visualPartRollersVisible")]
        [Sym3Templatable(true)]
        public bool RollersVisible
        {
            get
            {
                if (this.MComponent3D == null)
                    return m_rollerVisible;
                else
                    return MComponent3D.GetPropertyBoolean("visualPartRollersVisible");
            }

            set
            {
                this.m_rollerVisible = value;
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyBoolean("visualPartRollersVisible", value);                    
                    NotifyPropertyChanged("RollersVisible");
                }
            }
        }

        /// <summary>
        /// Gets or sets whether this object is entirely visible at the moment.
        /// </summary>
        public override bool Visible
        {
            get
            {
                // Without a component, the object counts as visible only when all four parts are
                // visible. With a component, the separate "visualPartVisible" flag is read, and it
                // can disagree with the part flags if those were set one by one.
                if (MComponent3D == null)
                    return RollersVisible && BaseVisible && LeftSidePanelVisible && RightSidePanelVisible;
                else
                    return MComponent3D.GetPropertyBoolean("visualPartVisible");
            }

            set
            {
                // The parts are changed only when a 3D component exists. Setting Visible with no
                // component changes no cached field and only raises a notification.
                if (MComponent3D != null)
                {
                    RollersVisible = value;
                    BaseVisible = value;
                    LeftSidePanelVisible = value;
                    RightSidePanelVisible = value;

                    MComponent3D.SetPropertyBoolean("visualPartVisible", value);
                }

                NotifyPropertyChanged("Visible");
            }
        }
        #endregion

        #region Left Side Panel
        /// <summary>
        /// Gets or sets the left panel colour.
        /// </summary>
        [System.ComponentModel.Browsable(true), System.ComponentModel.Category("Visual"), System.ComponentModel.DisplayName("Left Side Panel Color")]
        [Sym3Bindable]
        [Sym3Templatable(true)]
        [VisualItemState("visualPartLeftSidePanelColourResourceId")]
        public IResourceColor LeftSidePanelColor
        {
            get
            {
                if (this.MComponent3D == null)
                    return m_leftSidePanelColor;
                else
                    return GetColor("visualPartLeftSidePanelColourResourceId");
            }

            set
            {
                this.m_leftSidePanelColor = value;
                if (SetColor("visualPartLeftSidePanelColourResourceId", value))
                    NotifyPropertyChanged("LeftSidePanelColor");
            }
        }

        /// <summary>
        /// Gets or sets whether the left panel is visible.
        /// </summary>
        [System.ComponentModel.Browsable(true), System.ComponentModel.Category("Visual"), System.ComponentModel.DisplayName("Left Side Panel Visible")]
        [Sym3ExportImport()]
        [Sym3Bindable]
        [Sym3Templatable(true)]
        [VisualItemState("visualPartLeftSidePanelVisible")]
        public bool LeftSidePanelVisible
        {
            get
            {
                if (this.MComponent3D == null)
                    return m_leftSidePanelVisible;
                else
                    return MComponent3D.GetPropertyBoolean("visualPartLeftSidePanelVisible");
            }

            set
            {
                this.m_leftSidePanelVisible = value;
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyBoolean("visualPartLeftSidePanelVisible", value);
                    NotifyPropertyChanged("LeftSidePanelVisible");
                }
            }
        }
        #endregion

        #region Right Side Panel
        /// <summary>
        /// Gets or sets the right panel colour.
        /// </summary>
        [System.ComponentModel.Browsable(true), System.ComponentModel.Category("Visual"), System.ComponentModel.DisplayName("Right Side Panel Color")]
        [Sym3Bindable]
        [Sym3Templatable(true)]
        [VisualItemState("visualPartRightSidePanelColourResourceId")]
        public IResourceColor RightSidePanelColor
        {
            get
            {
                if (this.MComponent3D == null)
                    return m_rightSidePanelColor;
                else
                    return GetColor("visualPartRightSidePanelColourResourceId");
            }

            set
            {
                this.m_rightSidePanelColor = value;
                if (SetColor("visualPartRightSidePanelColourResourceId", value))
                    NotifyPropertyChanged("RightSidePanelColor");
            }
        }

        /// <summary>
        /// Gets or sets whether the right panel is visible.
        /// </summary>
        [System.ComponentModel.Browsable(true), System.ComponentModel.Category("Visual"), System.ComponentModel.DisplayName("Right Side Panel Visible")]
        [Sym3ExportImport()]
        [Sym3Bindable]
        [Sym3Templatable(true)]
        [VisualItemState("visualPartRightSidePanelVisible")]
        public bool RightSidePanelVisible
        {
            get
            {
                if (this.MComponent3D == null)
                    return m_rightSidePanelVisible;
                else
                    return MComponent3D.GetPropertyBoolean("visualPartRightSidePanelVisible");
            }

            set
            {
                this.m_rightSidePanelVisible = value;
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyBoolean("visualPartRightSidePanelVisible", value);
                    NotifyPropertyChanged("RightSidePanelVisible");
                }
            }
        }
        #endregion
        #endregion

        #region Kinematics

        /// <summary>
        /// Number of products on the conveyor.
        /// </summary>
        [System.ComponentModel.Browsable(true), System.ComponentModel.Category("Kinematics"), System.ComponentModel.DisplayName("Product Count"), System.ComponentModel.Description("Number of products currently on the conveyor.")]
        [Sym3Watchable(true, Sym3WatchableType.Value)]
        [Unmanaged("unitList_1,unitList_2,unitList_3,unitList_4")]
        [Sym3AlwaysRevert()]
        public int ProductCount
        {
            get
            {
                // Only "unitList_1" is counted, although the attribute names four unit lists.
                // Without a component the count is 0.
                if (this.MComponent3D == null)
                    return 0;
                else
                    return MComponent3D.GetCollectionCount("unitList_1");
            }
        }

        #endregion

        /// <summary>
        /// Uses Net code to get the various PE sensors. Will return null if project is still Being EquipmentLoaded in to the UI initially,
        /// so always need to handle a null return value.
        /// </summary>
        [Sym3AlwaysRevert()]
        public IList<IBaseEquipment> PESensors
        {
            get
            {
                // Null here means no 3D component is attached yet, so callers must tell null apart
                // from an empty list.
                if (this.MComponent3D == null)
                    return null;

                // When a 3D component exists, sensors come from its "triggerPoints" collection. An
                // empty collection gives an empty list, not null.
                List<string> sensorIDs = this.MComponent3D.GetPropertyCollection("triggerPoints", false);
                IList<IBaseEquipment> list = new List<IBaseEquipment>();

                foreach (string c in sensorIDs)
                {
                    string truncatedID = c.Replace("<triggerId>", "");
                    // The entry is expected to hold the numeric identifier followed by further
                    // markup. Removing the opening tag and cutting at the next "<" leaves only the
                    // number. For example, "<triggerId>42</triggerId>" becomes "42". An entry with
                    // no "<" after the tag makes IndexOf return -1, and Substring then throws.
                    truncatedID = truncatedID.Substring(0, truncatedID.IndexOf("<"));

                    // Convert.ToInt64 throws on text that is not a whole number. One malformed
                    // entry therefore fails the whole getter rather than being skipped.
                    long actualID = Convert.ToInt64(truncatedID);

                    // Each lookup result is added as it is, so the list keeps one entry per
                    // trigger point in collection order, including any identifier the project
                    // cannot resolve.
                    list.Add(Sym3Project.Equipment.GetByIdentifier(actualID));
                }

                return list;
            }
        }

        #endregion

        #region Component Actions

        /// <summary>
        /// A Component Action to generate a product on a conveyor. The size of the generated product is specified in the product catalogue.
        /// If no default size is specified, product is of conveyor size. If there are more than 1 possible product, then one of these products
        /// gets picked randomly.
        /// </summary>
        [ComponentAction("Generate Product", Sym3SuiteProduct.Engineering)]
        public void ActionGenerateProduct()
        {
            // With no 3D component there is nothing to act on, so the call does nothing and no
            // action is recorded.
            if (this.MComponent3D == null)
                return;

            // The action is reported before it is performed, so the call is recorded even if the
            // component action then fails.
            ActionExecutionBefore("ActionGenerateProduct", "Generate Product");

            this.MComponent3D.PerformComponentAction("Generate Product");
        }

        /// <summary>
        /// A Component Action to generate a product on a conveyor. Product is of a random size, as specified in the product catalogue.
        /// </summary>
        [ComponentAction("Generate Product (Random Size)", Sym3SuiteProduct.Engineering)]
        public void ActionGenerateProductRandom()
        {
            // Like the fixed-size action, nothing happens without a component. The component
            // action name differs from the display name passed for recording.
            if (this.MComponent3D == null)
                return;

            ActionExecutionBefore("ActionGenerateProductRandom", "Generate Product (Random Size)");

            this.MComponent3D.PerformComponentAction("Generate Product Random");
        }
        #endregion

        #region Export/Import
        /// <summary>
        /// Generates an XML string of the object based on its current properties.
        /// </summary>
        /// <returns>XML string.</returns>
        public override string ToXmlString()
        {
            StringBuilder sb = new StringBuilder();
            // The header records the type name, the object name and the project version, so the
            // loader can pick the type and handle versions.
            sb.AppendFormat("<Component3D type=\"{0}\" name=\"{1}\" version=\"{2}\">\n", TypeName, System.Security.SecurityElement.Escape(Name), this.Sym3Project.CurrentProjectVersion);
            var helper = new ToolXmlFormatterHelper();
            // The base class content goes first, followed by the elements for this class.
            helper.AddString(base.ToXmlString());
            // Colors
            if (BaseColor != null)
                helper.AddElement("BaseColor", BaseColor.Id);
            if (RollersColor != null)
                helper.AddElement("RollersColor", RollersColor.Id);
            if (LeftSidePanelColor != null)
                helper.AddElement("LeftSidePanelColor", LeftSidePanelColor.Id);
            if (RightSidePanelColor != null)
                helper.AddElement("RightSidePanelColor", RightSidePanelColor.Id);

            // Visuals
            helper.AddElement("BaseVisible", BaseVisible);
            helper.AddElement("RollersVisible", RollersVisible);
            helper.AddElement("LeftSidePanelVisible", LeftSidePanelVisible);
            helper.AddElement("RightSidePanelVisible", RightSidePanelVisible);

            // Geometry
            if (MComponent3D == null)
            {
                helper.AddElement("ConnectionSource", m_connectionSourceIdentifier);
                // This value is kept in the file for compatibility even though it is no longer
                // used at runtime.
                helper.AddElement("ConnectionSourceDistance", m_connectionSourceDistance);//not used anymore but adding for best practice
                // The getters return the current unit, so they are converted back to metres to
                // keep the file independent of the unit. For example, 1140 mm is written as 1.14.
                helper.AddElement("Width", Sym3DistanceUnit.ConvertCurrentUnitToMetres(Width));
                helper.AddElement("Length", Sym3DistanceUnit.ConvertCurrentUnitToMetres(Length));
                helper.AddElement("BaseHeight", Sym3DistanceUnit.ConvertCurrentUnitToMetres(BaseHeight));
                helper.AddElement("SidePanelWidth", Sym3DistanceUnit.ConvertCurrentUnitToMetres(SidePanelWidth));
                helper.AddElement("SidePanelHeight", Sym3DistanceUnit.ConvertCurrentUnitToMetres(SidePanelHeight));
                helper.AddElement("RollerDiameter", Sym3DistanceUnit.ConvertCurrentUnitToMetres(RollerDiameter));
                helper.AddElement("RollerGap", Sym3DistanceUnit.ConvertCurrentUnitToMetres(RollerGap));
            }

            sb.Append(helper.ToString());
            sb.Append("</Component3D>\n");
            return sb.ToString();
        }

        /// <summary>
        /// Populate properties of this object from XML text produced by the object's
        /// ToXmlString() method.
        /// </summary>
        /// <param name="xmlText">XML text to use to populate this object's properties.</param>
        public override void FromXmlString(string xmlText)
        {
            var helper = new ToolXmlToObjectHelper(xmlText);
            // Both overloads wrap their input in the same helper, so parsing happens in one place.
            FromXmlString(helper);
        }

        /// <summary>
        /// Populate properties of this object from an XElement produced by the object's
        /// ToXmlString() method.
        /// </summary>
        /// <param name="rootElement">XML text to use to populate this object's properties.</param>
        public override void FromXmlString(System.Xml.Linq.XElement rootElement)
        {
            var helper = new ToolXmlToObjectHelper(rootElement);
            FromXmlString(helper);
        }

        /// <summary>
        /// Populate properties of this object from an instance of a helper class made from
        /// XML text produced by the object's ToXmlString() method.
        /// </summary>
        /// <param name="helper">Helper object to use to populate this object's properties.</param>
        public override void FromXmlString(IToolXmlToObjectHelper helper)
        {
            // Visuals
            if (helper.Exists("BaseVisible"))
                BaseVisible = helper.GetBoolean("BaseVisible");
            if (helper.Exists("RollersVisible"))
                RollersVisible = helper.GetBoolean("RollersVisible");
            if (helper.Exists("LeftSidePanelVisible"))
                LeftSidePanelVisible = helper.GetBoolean("LeftSidePanelVisible");
            if (helper.Exists("RightSidePanelVisible"))
                RightSidePanelVisible = helper.GetBoolean("RightSidePanelVisible");

            // Colors
            if (helper.Exists("BaseColor"))
            {
                Guid? c = helper.GetGuid("BaseColor");
                // A stored identifier that cannot be cast to IResourceColor, or a missing value,
                // leaves the colour as null.
                BaseColor = c.HasValue ? (IResourceColor)Sym3Project.Colors.GetById(c.Value) : null;
            }
            if (helper.Exists("RollersColor"))
            {
                Guid? c = helper.GetGuid("RollersColor");
                RollersColor = c.HasValue ? (IResourceColor)Sym3Project.Colors.GetById(c.Value) : null;
            }
            if (helper.Exists("LeftSidePanelColor"))
            {
                Guid? c = helper.GetGuid("LeftSidePanelColor");
                LeftSidePanelColor = c.HasValue ? (IResourceColor)Sym3Project.Colors.GetById(c.Value) : null;
            }
            if (helper.Exists("RightSidePanelColor"))
            {
                Guid? c = helper.GetGuid("RightSidePanelColor");
                RightSidePanelColor = c.HasValue ? (IResourceColor)Sym3Project.Colors.GetById(c.Value) : null;
            }


            // Visual and colour values are applied before the base class reads its own data.
            base.FromXmlString(helper);

            // Geometry is read here only when no component exists. It goes through the property
            // setters, so values of zero or less from the file are rejected as they would be from
            // the UI.
            if (MComponent3D == null)
                CompareFromXmlString(helper);
        }

        /// <summary>
        /// Performs a comparison between the XML text to determine if this object has the same values.
        /// </summary>
        /// <param name="xmlText">XML text to compare to.</param>
        public override void CompareFromXmlString(string xmlText)
        {
            // The text is wrapped in the same helper used for loading so the comparison reads the
            // same element names.
            var helper = new ToolXmlToObjectHelper(xmlText);
            CompareFromXmlString(helper);
        }

        /// <summary>
        /// Performs a comparison between the helper data to determine if this object has the same values.
        /// </summary>
        /// <param name="helper">Helper object to compare to.</param>
        public override void CompareFromXmlString(IToolXmlToObjectHelper helper)
        {
            // Geometry
            if (helper.Exists("ConnectionSource"))
            {
                long value = helper.GetLong("ConnectionSource");
                // The identifier is stored without lookup because the source equipment may not be
                // loaded yet. It is resolved later by the ConnectionSource getter.
                m_connectionSourceIdentifier = value;
            }
            if (helper.Exists("ConnectionSourceDistance"))
                m_connectionSourceDistance = helper.GetDouble("ConnectionSourceDistance");
            if (helper.Exists("Width"))
                Width = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("Width"));
            if (helper.Exists("Length"))
                Length = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("Length"));
            if (helper.Exists("BaseHeight"))
                BaseHeight = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("BaseHeight"));
            if (helper.Exists("SidePanelWidth"))
                SidePanelWidth = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("SidePanelWidth"));
            if (helper.Exists("SidePanelHeight"))
                SidePanelHeight = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("SidePanelHeight"));
            if (helper.Exists("RollerDiameter"))
                RollerDiameter = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("RollerDiameter"));
            if (helper.Exists("RollerGap"))
                RollerGap = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("RollerGap"));

            base.CompareFromXmlString(helper);
        }

        #endregion
    }
    #endregion

    #region EquipmentType
    /// <summary>
    /// The Free Roller Conveyor equipment type object.
    /// </summary>
    public class EquipmentTypeFreeRollerConveyor : EquipmentTypeStandard, IEquipmentTypeFreeRollerConveyor
    {
        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="project">The project for this object.</param>
        /// <param name="type">The type of the object.</param>
        /// <param name="assembly">The assembly in which this type is defined.</param>
        public EquipmentTypeFreeRollerConveyor(IBaseProject project, Type type, System.Reflection.Assembly assembly)
            : base(project, type, assembly)
        {
        }

        /// <summary>
        /// The unique type name of this subtype.
        /// </summary>
        public override string TypeName
        {
            // The type object always reports the built-in name, unlike the equipment's TypeName,
            // which can come from a user-defined type.
            get { return FreeRollerConveyor.TYPE_NAME; }
        }

        /// <summary>
        /// A default 16x16 image for use in the tree view, and other resources.
        /// </summary>
        public override object Image16
        {
            get { return Properties.Resources.Equipment_FreeRollerConveyor_16; }
        }

        /// <summary>
        /// A default 32x32 image for use in the toolbox, and other resources.
        /// </summary>
        public override object Image32
        {
            get { return Properties.Resources.Equipment_FreeRollerConveyor_32; }
        }
    }
    #endregion
}
