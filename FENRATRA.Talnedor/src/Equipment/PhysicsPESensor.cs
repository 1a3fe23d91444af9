using FENRATRA.Talnedor.Attributes;
using FENRATRA.Attributes;
using System;
using System.ComponentModel;
using System.Linq;
using System.Resources;
using FENRATRA.Talnedor.Properties;

namespace FENRATRA.Talnedor.Equipment
{
    using FENRATRA.Talnedor.Properties; // before the namespace FENRATRA.Resources
    /// <summary>
    /// Class that represents a PE sensor.
    /// </summary>
    [Sym3EquipmentAttribute(PhysicsPESensor.TYPE_NAME, PhysicsPESensor.TYPE_NAME, PhysicsPESensor.DISPLAY_NAME, "Icon_Equipment_PESensor")]
    [Sym3ToolboxAttribute]
    [SupportsUserProperties(DISPLAY_NAME, TYPE_NAME)]
    [Sym3TemplatableAttribute]
    [Sym3PhysicsEquipmentAttribute]
    public class PhysicsPESensor : EquipmentBase, IPESensor
    {
        /// <summary>
        /// Constant that contains a name of the current module `PhysicsPESensor`
        /// </summary>
        public const string MODULE_NAME = "PhysicsPESensor";

        /// <summary>
        /// Constant that contains a name of current object's playlink type `PhysicsPESensor`
        /// </summary>
        public const string TYPE_NAME = "PhysicsPESensor";

        /// <summary>
        /// Constant that contains a default display name for the PESensor equipment type in physics mode `Physics PE Sensor`
        /// </summary>
        public const string DISPLAY_NAME = "Physics PE Sensor";

        /// <summary>
        /// Constant that contains an key for the beam part for the current equipment.
        /// </summary>
        protected const string PART_BEAM = "Beam";

        /// <summary>
        /// Constant that contains an key for the indicator part for the current equipment.
        /// </summary>
        protected const string PART_INDICATORS = "Indicators";

        /// <summary>
        /// Backing fields hold values only while MComponent3D is null; once a 3D component exists
        /// the getters read from it instead.
        /// </summary>
        protected double m_pathDistance;
        protected bool m_override;
        protected bool m_status;
        protected bool m_freePositioning;
        /// <summary>
        /// Z saved when free positioning is switched off, so switching it back on can restore the
        /// earlier height. Null until the first switch off.
        /// </summary>
        protected double? m_ZTempFreePosition;
        protected IResourceColor m_beamColor;
        protected IResourceColor m_indicatorsColor;

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="project">Object of IBaseProject that is related to the current equipment.</param>
        public PhysicsPESensor(IBaseProject project) : base(project) { }

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="project">Object of IBaseProject that is related to the current equipment.</param>
        /// <param name="xml">XML content that defines object properties.</param>
        public PhysicsPESensor(IBaseProject project, string xml) : base(project, xml) { }

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="project">Object of IBaseProject that is related to the current equipment.</param>
        /// <param name="name">Name of a new object.</param>
        /// <param name="identifier">Unique project-wide identifier of a new object.</param>
        public PhysicsPESensor(IBaseProject project, string name, long identifier) : base(project, name, identifier, 0) { }

        /// <inheritdoc/>
        public override string ModuleName
        {
            get { return MODULE_NAME; }
        }

        /// <inheritdoc/>
        public override string TypeName
        {
            get
            {
                // With no type equipment attached the fixed type name is used. User-defined types
                // report their own name, others the component type name.
                if (TypeEquipment == null)
                    return TYPE_NAME;

                if (TypeEquipment is ITypeMyEquipment)
                    return TypeEquipment.Name;
                else
                    return TypeEquipment.ComponentTypeName;
            }
        }

        /// <inheritdoc/>
        public override string SubTypeName
        {
            get { return TYPE_NAME; }
        }

        /// <inheritdoc/>
        public override string DisplayTypeName
        {
            get
            {
                // A type equipment's name takes precedence over the fixed display name.
                if (TypeEquipment != null)
                    return TypeEquipment.Name;
                return DISPLAY_NAME;
            }
        }

        #region Resources

        /// <inheritdoc/>
        public override object Image16
        {
            get { return Resources.Equipment_PESensor_16; }
        }

        /// <inheritdoc/>
        public override object Image32
        {
            get { return Resources.Equipment_PESensor_32; }
        }

        #endregion

        #region Properties

        /// <inheritdoc/>
        [Browsable(true)]
        public override IBaseEquipment Parent
        {
            get { return base.Parent; }
            set 
            { 
                // Changing the parent can move the sensor and change its length and positioning
                // mode, so every dependent geometry property is refreshed.
                base.Parent = value;
                NotifyPropertyChanged("Length");
                NotifyPropertyChanged("X");
                NotifyPropertyChanged("Y");
                NotifyPropertyChanged("Z");
                NotifyPropertyChanged("Direction");
                NotifyPropertyChanged("Tilt");
                NotifyPropertyChanged("Roll");
                NotifyPropertyChanged("FreePositioning");
                NotifyPropertyChanged("PathDistance");
            }
        }

        /// <inheritdoc/>
        [Browsable(true)]
        public override double X
        {
            get { return base.X; }
            set
            {
                // PathDistance is refreshed only for a parented, free-positioned sensor, since
                // only then does moving X change the distance along the path.
                base.X = value;
                if (Parent != null)
                {
                    //path distance is really only used with parents. X, Y, Z and Direction was only changed if the location of the PE sensor has changed.
                    if (FreePositioning)
                    {
                        NotifyPropertyChanged("PathDistance");
                    }
                }
            }
        }

        /// <inheritdoc/>
        [Browsable(true)]
        public override double Y
        {
            get { return base.Y; }
            set
            {
                base.Y = value;
                if (Parent != null)
                {
                    //path distance is really only used with parents. X, Y, Z and Direction was only changed if the location of the PE sensor has changed.
                    if (FreePositioning)
                    {
                        NotifyPropertyChanged("PathDistance");
                    }
                }
            }
        }

        /// <inheritdoc/>
        [Browsable(true)]
        public override double Z
        {
            get { return base.Z; }
            set
            {
                base.Z = value;
                // Only on a spiral conveyor does a change in height alter the distance along the
                // path, so other parents skip the PathDistance notice.
                if (FreePositioning && Parent != null)
                {
                    //path distance is really only used with parents. X, Y, Z and Direction was only changed if the location of the PE sensor has changed.
                    if (Parent is IConveyor conveyor && conveyor.ConveyorType == ConveyorType.Spiral)
                    {
                        NotifyPropertyChanged("PathDistance");
                    }
                }
            }
        }

        /// <inheritdoc/>
        [Browsable(true)]
        public override double Direction
        {
            get { return base.Direction; }
            set
            {
                base.Direction = value;
                if (Parent != null)
                {
                    //path distance is really only used with parents. X, Y, Z and Direction was only changed if the location of the PE sensor has changed.
                    if (FreePositioning)
                    {
                        NotifyPropertyChanged("PathDistance");
                    }
                }
            }
        }

        protected double m_beamWidth = 1;
        /// <summary>
        /// Beam width of the PE sensor
        /// </summary>
        [Browsable(true)]
        [Category("Geometry")]
        [DisplayName("Beam Width")]
        [Description("Width of the beam in pixels. Limited to 10 pixels regardless of the value entered.")]
        [Unmanaged("beamWidth")]
        [Sym3ExportImport]
        [Sym3Templatable(true)]
        [Sym3Bindable]
        [Sym3Overridable(true)]
        [DefaultValue(1d)]
        public double BeamWidth
        {
            get
            {
                // Stored in metres and converted to the current unit on read; the 3D component's
                // value wins when it exists.
                if (MComponent3D == null)
                {
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_beamWidth);
                }
                else
                {
                    return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("beamWidth"));
                }
            }
            set
            {
                // ThrowExceptionForUI is called for zero or negative widths before anything is
                // stored.
                if (value <= 0)
                    ThrowExceptionForUI("Beam Width must > 0");

                // Converted to metres before storing, so the backing field and the 3D component
                // always hold metres. For example 50 entered in millimetres is stored as 0.05.
                double val = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

                m_beamWidth = val;
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("beamWidth", val);
                }

                NotifyPropertyChanged("BeamWidth");
            }
        }


        protected double m_headSize = 1;

        /// <summary>
        /// Width of the PE head.
        /// </summary>
        [Browsable(true)]
        [Category("Geometry")]
        [DisplayName("Head Size")]
        [Description("Width of the PE head measured in the currently defined system units. A scale factor of 0.2 is applied before rendering.")]
        [Unmanaged("headSize")]
        [Sym3ExportImport]
        [Sym3Templatable(true)]
        [Sym3Bindable]
        [Sym3Overridable(true)]
        [DefaultValue(1d)]
        public double HeadSize
        {
            get
            {
                if (MComponent3D == null)
                {
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_headSize);
                }
                else
                {
                    return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("headSize"));
                }
            }
            set
            {
                // Zero or negative head sizes are rejected before anything is stored.
                if (value <= 0)
                    ThrowExceptionForUI("Head Size must > 0");

                double val = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

                m_headSize = val; //Stored in metres
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("headSize", val);
                }

                NotifyPropertyChanged("HeadSize");
            }
        }


        /// <summary>
        /// How far along the path to place the PE sensor. This is used in conjunction with the FreePositioning property to help determine the X, Y, Z and Direction of the PE sensor.
        /// </summary>
        [Browsable(true)]
        [Category("Geometry")]
        [DisplayName("Path Distance")]
        [Description("Distance from the beginning of the parent conveyor measured in the currently defined system units.")]
        [Unmanaged("pathDistance")]
        [Sym3ExportImport]
        [Sym3Bindable]
        [Sym3Overridable(true)]
        [DefaultValue(0d)]
        public double PathDistance
        {
            get
            {
                if (MComponent3D == null)
                {
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_pathDistance);
                }
                else
                {
                    return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("pathDistance"));
                }
            }
            set
            {
                // Zero is accepted here, meaning the start of the parent conveyor; only negative
                // distances are rejected.
                if (value < 0)
                    ThrowExceptionForUI("Path Distance must >= 0");

                double val = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

                m_pathDistance = val; 

                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("pathDistance", val);
                }

                //If not free positioning and not on a spiral conveyor the Z of the sensor is reset to the default height.
                bool spiralCoveyorParent = false;
                // A spiral conveyor sets the sensor's height itself, so only on other parents is Z
                // snapped to the project default height.
                if (Parent is IBaseConveyor pConveyor && pConveyor.ConveyorType == ConveyorType.Spiral)
                {
                    spiralCoveyorParent = true;
                }

                // FreePositioning is read rather than the backing field, so the check works both
                // before and after a 3D component exists.
                if (!FreePositioning && !spiralCoveyorParent)
                {
                    Z = Sym3Project.PESensorDefaultHeight;
                }

                NotifyPropertyChanged("PathDistance");
                // Moving along the path changes the position, so X, Y and Z listeners are
                // refreshed too.
                NotifyPropertyChanged("X");
                NotifyPropertyChanged("Y");
                NotifyPropertyChanged("Z");
            }
        }

        protected double m_length = 1;

        /// <summary>
        /// Width of the PE sensor in pixels
        /// </summary>
        [Browsable(true)]
        [Category("Geometry")]
        [DisplayName("Length")]
        [Description("Length of the PE in pixels. Readonly when the sensor has a parent.")]
        [Unmanaged("parentWidth")]
        [Sym3ExportImport]
        [Sym3Templatable(false)]
        [Sym3Bindable]
        [Sym3Overridable(true)]
        [DefaultValue(1d)]
        public double Length
        {
            get
            {
                if (MComponent3D == null)
                {
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_length);
                }
                else
                {
                    return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("parentWidth"));
                }
            }
            set
            {
                // Zero or negative lengths are rejected before anything is stored.
                if (value <= 0)
                    ThrowExceptionForUI("Length must > 0");

                double val = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

                // Length is stored under the 3D key "parentWidth", matching the ParentWidth XML
                // element.
                m_length = val; 

                //Set length even with MComponent3D
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("parentWidth", val);
                }

                NotifyPropertyChanged("Length");
                NotifyPropertyChanged("X");
                NotifyPropertyChanged("Y");
            }
        }


        /// <summary>
        /// If the PE sensor is maintaining its free position or not.
        /// </summary>
        [Browsable(true)]
        [Category("Geometry")]
        [DisplayName("Free Positioning")]
        [Description("If the sensor is free positioning. It is set to true automatically when the sensor doesn't have a parent.")]
        [Unmanaged("freePositioning")]
        [Sym3ExportImport]
        [Sym3Templatable(false)]
        [Sym3Bindable]
        [Sym3Overridable(true)]
        [DefaultValue(false)]
        public bool FreePositioning
        {
            get
            {
                if (MComponent3D == null)
                {
                    return m_freePositioning;
                }
                else
                {
                    return MComponent3D.GetPropertyBoolean("freePositioning");
                }
            }
            set
            {
                // Store the flag first; the Z handling below reads the backing field.
                m_freePositioning = value;

                //XY
                bool spiralConveyor = false;
                if (Parent is IBaseConveyor pConveyor && pConveyor.ConveyorType == ConveyorType.Spiral)
                {
                    spiralConveyor = true;
                }

                // Leaving free positioning keeps the current Z and snaps to the default height;
                // going back restores the kept Z. A spiral parent skips both, leaving Z unchanged.
                if (!m_freePositioning && !spiralConveyor)
                {
                    m_ZTempFreePosition = Z;
                    Z = Sym3Project.PESensorDefaultHeight;
                }
                else if (m_ZTempFreePosition.HasValue && !spiralConveyor)
                {
                    Z = (double)m_ZTempFreePosition;
                }

                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyBoolean("freePositioning", value);
                }

                //ALWAYS DO notifyPropertyChange EVEN IF MComponent was null because of any dependencies to this property which
                //...need to be refreshed
                NotifyPropertyChanged("X");
                NotifyPropertyChanged("Y");
                NotifyPropertyChanged("Z");
                NotifyPropertyChanged("Direction");
                NotifyPropertyChanged("Length");
                // This lower-case name is distinct from the property name and is the one the grid
                // listens for.
                NotifyPropertyChanged("freePositioning"); //The grid looks for "freePositioning"
            }
        }



        protected bool m_beamVisible = true;
        /// <summary>
        /// Color of the beam of the PE sensor.
        /// </summary>
        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Beam Color")]
        [Sym3Bindable]
        [Sym3Templatable(true)]
        [VisualItemState("visualPartBeamColourResourceId")]
        public IResourceColor BeamColor
        {
            get
            {
                if (this.MComponent3D == null)
                    return m_beamColor;
                return GetColor("visualPartBeamColourResourceId");
            }
            set
            {
                m_beamColor = value;
                // The change notice is raised only when a 3D component exists and SetColor reports
                // success; without a component the value is only kept in the field.
                if (this.MComponent3D != null && SetColor("visualPartBeamColourResourceId", value))
                    NotifyPropertyChanged("BeamColor");
            }
        }

        /// <summary>
        /// If the beam of PE sensor is visible or not
        /// </summary>
        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Beam Visible")]
        [Sym3ExportImport]
        [Sym3Bindable]
        [VisualItemState("visualPartBeamVisible")]
        [Sym3Templatable(true)]
        [Sym3Overridable(true)]
        [DefaultValue(true)]
        public bool BeamVisible
        {
            get
            {
                if (this.MComponent3D == null)
                    return m_beamVisible;
                else
                    return MComponent3D.GetPropertyBoolean("visualPartBeamVisible");
            }
            set
            {
                m_beamVisible = value;
                if (this.MComponent3D != null)
                    MComponent3D.SetPropertyBoolean("visualPartBeamVisible", value);
                NotifyPropertyChanged("BeamVisible");
            }
        }

        /// <summary>
        /// Color of the indicators.
        /// </summary>
        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Indicators Color")]
        [Sym3Bindable]
        [Sym3Templatable(true)]
        [VisualItemState("visualPartIndicatorsColourResourceId")]
        public IResourceColor IndicatorsColor
        {
            get
            {
                if (this.MComponent3D == null)
                    return m_indicatorsColor;
                return GetColor("visualPartIndicatorsColourResourceId");
            }
            set
            {
                m_indicatorsColor = value;
                if (this.MComponent3D != null && SetColor("visualPartIndicatorsColourResourceId", value))
                    NotifyPropertyChanged("IndicatorsColor");
            }
        }

        protected bool m_indicatorsVisible = true;
        /// <summary>
        /// If the indicators are visible.
        /// </summary>
        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Indicators Visible")]
        [Sym3ExportImport]
        [Sym3Bindable]
        [VisualItemState("visualPartIndicatorsVisible")]
        [Sym3Templatable(true)]
        [Sym3Overridable(true)]
        [DefaultValue(true)]
        public bool IndicatorsVisible
        {
            get
            {
                if (this.MComponent3D == null)
                    return m_indicatorsVisible;
                else
                    return MComponent3D.GetPropertyBoolean("visualPartIndicatorsVisible");
            }
            set
            {
                m_indicatorsVisible = value;
                if (this.MComponent3D != null)
                    MComponent3D.SetPropertyBoolean("visualPartIndicatorsVisible", value);
                NotifyPropertyChanged("IndicatorsVisible");
            }
        }

        /// <summary>
        /// Color of the 3D model which sets BeamColor and IndicatorsColor to the same
        /// </summary>
        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Color")]
        [VisualItemState("visualPartColourResourceId")]
        public override IResourceColor Color
        {
            get
            {
                // A single colour is shown only when beam and indicators share the same colour;
                // otherwise null signals mixed colours.
                if (BeamColor == IndicatorsColor)
                    return IndicatorsColor;
                return null;
            }
            set
            {
                // Beam and indicators are set only when the shared colour was accepted, but Color
                // is notified in every case.
                if (SetColor("visualPartColourResourceId", value))
                {
                    BeamColor = value;
                    IndicatorsColor = value;
                }
                NotifyPropertyChanged("Color");
            }
        }

        /// <summary>
        /// If the equipment is visible or not
        /// </summary>
        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Visible")]
        [VisualItemState("visualPartVisible")]
        public override bool Visible
        {
            get
            {
                // Without a 3D component the sensor reports visible and the setter changes nothing
                // but the notice.
                if (MComponent3D == null)
                    return true;
                else
                    return MComponent3D.GetPropertyBoolean("visualPartVisible");
            }
            set
            {
                if (MComponent3D != null)
                {
                    // Hiding or showing the whole sensor also sets each part, so the part flags
                    // agree with the overall flag.
                    this.BeamVisible = value;
                    this.IndicatorsVisible = value;

                    MComponent3D.SetPropertyBoolean("visualPartVisible", value);
                }
                NotifyPropertyChanged("Visible");
            }
        }


        /// <summary>
        /// Blocked property of the PE sensor.
        /// </summary>
        [Browsable(true)]
        [Category("Operation")]
        [DisplayName("Blocked")]
        [Sym3Watchable(true, Sym3WatchableType.WriteAccess)]
        [Unmanaged("blocked")]
        [Description("0 - Unblocked, 1 - Blocked.")]
        [Sym3Bindable]
        public bool Status
        {
            get
            {
                if (MComponent3D == null)
                {
                    return m_status;
                }
                else
                {
                    return MComponent3D.GetPropertyBoolean("blocked");
                }
            }
            set
            {
                m_status = value;

                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyBoolean("blocked", value);
                }

                NotifyPropertyChanged("Status");
            }
        }

        /// <summary>
        /// Override property of the PE sensor
        /// </summary>
        [Browsable(true)]
        [Category("Operation")]
        [DisplayName("Override")]
        [Unmanaged("overrideBlocked")]
        public bool Override
        {
            get
            {
                if (MComponent3D == null)
                {
                    return m_override;
                }
                else
                {
                    return MComponent3D.GetPropertyBoolean("overrideBlocked");
                }
            }
            set
            {
                m_override = value;

                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyBoolean("overrideBlocked", value);
                }

                NotifyPropertyChanged("Override");
            }
        }

        /// <summary>
        /// Operation mode of the equipment. Use of this property at the current version can cause errors.
        /// </summary>
        [Browsable(false)]
        public override string OperationMode
        { 
            get
            {
                return base.OperationMode;
            }
            set
            {
                base.OperationMode = value;
            }
        }
#endregion


        #region Methods

        /// <inheritdoc/>
        public override string ToXmlString()
        {
            // The header carries the type, name and current project version that the loader
            // checks.
            string t = string.Format("<Component3D type=\"{0}\" name=\"{1}\" version=\"{2}\">\n", TypeName, System.Security.SecurityElement.Escape(Name), Sym3Project.CurrentProjectVersion);
            ToolXmlFormatterHelper fmt = new ToolXmlFormatterHelper();
            fmt.AddString(base.ToXmlString());

            if (BeamColor != null)
            {
                fmt.AddElement("BeamColor", BeamColor.Id);
            }
            // Visibility is written only when false; a missing element reads as the default of
            // true.
            if (!BeamVisible) //for backward compatibility
            {
                fmt.AddElement("BeamVisible", BeamVisible); 
            }
            if (IndicatorsColor != null)
            {
                fmt.AddElement("IndicatorsColor", IndicatorsColor.Id);
            }
            if (!IndicatorsVisible) //for backward compatibility
            {
                fmt.AddElement("IndicatorsVisible", IndicatorsVisible); 
            }

            // Geometry is written here only when no 3D component exists, converted back to metres
            // so files stay unit-independent.
            if (MComponent3D == null)
            {
                fmt.AddElement("BeamWidth", Sym3DistanceUnit.ConvertCurrentUnitToMetres(BeamWidth));
                fmt.AddElement("HeadSize", Sym3DistanceUnit.ConvertCurrentUnitToMetres(HeadSize));
                fmt.AddElement("FreePositioning", FreePositioning ? 1 : 0);
                fmt.AddElement("ParentWidth", Sym3DistanceUnit.ConvertCurrentUnitToMetres(Length));
                fmt.AddElement("PathDistance", Sym3DistanceUnit.ConvertCurrentUnitToMetres(PathDistance));
            }

            return t + fmt.ToString() + "</Component3D>\n";
        }

        /// <inheritdoc/>
        public override void FromXmlString(string xmlText)
        {
            ToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);
            FromXmlString(helper);
        }

        /// <inheritdoc/>
        public override void FromXmlString(IToolXmlToObjectHelper helper)
        {
            // The singular "IndicatorColor" and "IndicatorVisible" names are still read; the
            // plural elements are read afterwards so they win when both are present.
            if (helper.Exists("IndicatorColor"))
            {
                Guid? indicatorsCol = helper.GetGuid("IndicatorColor");
                // A colour id is resolved through the project's colour list; a missing id sets the
                // colour to null.
                IndicatorsColor = indicatorsCol != null ? (IResourceColor)Sym3Project.Colors.GetById((Guid)indicatorsCol) : null;
            }
            if (helper.Exists("IndicatorVisible"))
            {
                IndicatorsVisible = helper.GetBoolean("IndicatorVisible");
            }
            if (helper.Exists("BeamVisible"))
            {
                BeamVisible = helper.GetBoolean("BeamVisible");
            }
            if (helper.Exists("IndicatorsVisible"))
            {
                IndicatorsVisible = helper.GetBoolean("IndicatorsVisible");
            }
            if (helper.Exists("BeamColor"))
            {
                Guid? beamCol = helper.GetGuid("BeamColor");
                BeamColor = beamCol != null ? (IResourceColor)Sym3Project.Colors.GetById((Guid)beamCol) : null;
            }
            if (helper.Exists("IndicatorsColor"))
            {
                Guid? indicatorsCol = helper.GetGuid("IndicatorsColor");
                IndicatorsColor = indicatorsCol != null ? (IResourceColor)Sym3Project.Colors.GetById((Guid)indicatorsCol) : null;
            }
            // Base state is loaded before geometry, so Parent is already known when PathDistance
            // and FreePositioning decide Z.
            base.FromXmlString(helper);

            //If MComponent3D is set then don't read c++ stuff since it has already been done there,
            //otherwise trigger the properties to make sure they are dirty and will be sent to c++
            //at datastore.Save()
            if (MComponent3D == null)
            {
                // With no 3D component, geometry is applied through the property setters so the
                // values are marked changed and sent on save.
                CompareFromXmlString(helper);
            }
        }

        /// <inheritdoc/>
        public override void CompareFromXmlString(string xmlText)
        {
            ToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);
            CompareFromXmlString(helper);
        }

        /// <inheritdoc/>
        public override void CompareFromXmlString(IToolXmlToObjectHelper helper)
        {
            if (helper.Exists("BeamWidth"))
            {
                BeamWidth = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("BeamWidth"));
            }
            if (helper.Exists("HeadSize"))
            {
                HeadSize = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("HeadSize"));
            }
            // Free positioning is written as 1 or 0; any other integer reads as false.
            if (helper.Exists("FreePositioning"))
            {
                // Read before PathDistance so the PathDistance setter sees the loaded positioning
                // mode when deciding whether to reset Z.
                FreePositioning = helper.GetInteger("FreePositioning") == 1;
            }
            if (helper.Exists("ParentWidth"))
            {
                Length = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("ParentWidth"));
            }
            if (helper.Exists("PathDistance"))
            {
                // Set last, because its setter may reset Z according to FreePositioning and the
                // parent.
                PathDistance = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("PathDistance"));
            }

            base.CompareFromXmlString(helper);
        }
        #endregion
    }
}
