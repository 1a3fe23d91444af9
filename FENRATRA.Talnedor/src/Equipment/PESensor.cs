/*
 * A photo-eye sensor component that keeps its geometry, visibility, colours and blocked state in
 * local fields while no 3D component (MComponent3D) is attached, and reads and writes the named
 * properties of that component once one exists. Distance values are held in metres and returned in
 * the current unit, so every getter converts on the way out and every setter converts on the way
 * in. Position and parent changes raise property notifications so that bound views re-read
 * dependent values; FreePositioning and a pallet parent decide whether Z is forced to the
 * project's default sensor height. ToXmlString writes colours, hidden parts and, without a 3D
 * component, geometry and status. FromXmlString reads colours and visibility, calls the base, and
 * reads geometry through CompareFromXmlString only when no 3D component exists.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Xml.Linq;
using FENRATRA.Attributes;
using FENRATRA.Talnedor.Attributes;
using FENRATRA.Talnedor.Properties;

namespace FENRATRA.Talnedor.Equipment
{
    using FENRATRA.Talnedor.Properties; // before the namespace FENRATRA.Resources
    /// <summary>
    /// An engine PE Sensor
    /// </summary>
    [Sym3Equipment(MODULE_NAME, TYPE_NAME, DISPLAY_NAME, "Icon_Equipment_PESensor")]
    [Sym3Toolbox]
    [FENRATRA.Talnedor.Attributes.SupportsUserProperties(DISPLAY_NAME, TYPE_NAME)]
    [Sym3Templatable]
    public class PESensor : EquipmentBase, IPESensor
    {
        #region Constants

        /// <summary>
        /// Module Name. 
        /// </summary>
        public const string MODULE_NAME = "TriggerPoint";

        /// <summary>
        /// Type Name. Cannot be changed as this is part of our current definitions
        /// </summary>
        public const string TYPE_NAME = "PESensor";

        /// <summary>
        /// Display Name
        /// </summary>
        public const string DISPLAY_NAME = "PE Sensor";

        /// <summary>
        /// Part Beam
        /// </summary>
        protected const string PART_BEAM = "Beam";

        /// <summary>
        /// Part Indicators
        /// </summary>
        protected const string PART_INDICATORS = "Indicators";

        #endregion Constants

        #region Fields        
        
        /// <summary>
        /// Local fallbacks used while MComponent3D is null; the distance fields hold metres,
        /// because each setter stores the result of ConvertCurrentUnitToMetres and each getter
        /// converts it back.
        /// </summary>
        protected double m_beamWidth = 1;
        protected double m_headSize = 1;
        protected double m_pathDistance = 0;
        protected double m_length = 1.0f;
        /// <summary>
        /// Blocked state kept locally; it mirrors the 3D component's "blocked" property whenever
        /// one is attached.
        /// </summary>
        protected bool m_status = false; 
        protected bool m_beamVisible = true;
        protected bool m_indicatorsVisible = true;
        protected bool m_freePositioning = false;
        /// <summary>
        /// Colours kept locally; the getters return them only while MComponent3D is null and
        /// otherwise read through GetColor.
        /// </summary>
        protected IResourceColor m_beamColor;
        protected IResourceColor m_indicatorsColor;

        /// <summary>
        /// Holds the Z value saved when FreePositioning is switched off on a non-pallet parent, so
        /// switching it back on can restore that height; it stays null until the first such switch.
        /// </summary>
        protected double? m_ZTempFreePosition;
        #endregion Fields

        #region Properties        
        
        /// <summary>
        /// Gets the module for this component
        /// </summary>
        public override string ModuleName
        {
            get { return MODULE_NAME; }
        }

        /// <summary>
        /// Gets the Type Name of this component
        /// </summary>
        public override string TypeName
        {
            get
            {
                // Without a type equipment the constant type name is used; an ITypeMyEquipment
                // type reports its own Name, and any other type reports its ComponentTypeName.
                if (TypeEquipment == null)
                {
                    return PESensor.TYPE_NAME;
                }

                return TypeEquipment is ITypeMyEquipment ? TypeEquipment.Name : TypeEquipment.ComponentTypeName;
            }
        }

        /// <summary>
        /// Gets the subType of the component
        /// </summary>
        public override string SubTypeName
        {
            get
            {
                // Stays the constant type name even when TypeName comes from a type equipment.
                return PESensor.TYPE_NAME;
            }
        }

        /// <summary>
        /// Gets the type name to display for this component
        /// </summary>
        public override string DisplayTypeName
        {
            get 
            {
                // Falls back to the fixed display name until a type equipment is assigned, then
                // shows that type's name.
                if (this.TypeEquipment == null)
                {
                    
                    return PESensor.DISPLAY_NAME;
                }

                return this.TypeEquipment.Name;
            }
        }

        /// <summary>
        /// Gets the 16x16 image of this component
        /// </summary>
        public override object Image16
        {
            get { return Resources.Equipment_PESensor_16; }
        }

        /// <summary>
        /// Gets the 32x32 image of this component
        /// </summary>
        public override object Image32
        {
            get { return Resources.Equipment_PESensor_32; }
        }

        /// <summary>
        /// The parent of this component
        /// </summary>
        [Browsable(true)]
        public override IBaseEquipment Parent 
        { 
            get { return base.Parent; } 
            set 
            {
                // The parent is assigned before the notifications, so bindings that re-read
                // Length, position, orientation, FreePositioning and PathDistance see values based
                // on the new parent.
                base.Parent = value;

                // Refresh X, Y, Z, direction etc                
                NotifyPropertyChanged("Length");
                NotifyPropertyChanged("X");
                NotifyPropertyChanged("Y");
                NotifyPropertyChanged("Z");
                NotifyPropertyChanged("Direction");
                NotifyPropertyChanged("Tilt");
                NotifyPropertyChanged("Roll");
                NotifyPropertyChanged("FreePositioning");
                NotifyPropertyChanged("PathDistance");
                NotifyPropertyChanged("Parent");                
            } 
        }

        /// <summary>
        /// Gets or sets the x position of the component
        /// </summary>
        [Browsable(true)]
        public override double X
        {
            get
            {
                return base.X;
            }
            set
            {
                base.X = value;

                // Refresh Path distance etc
                if (Parent != null) 
                {
                    // PathDistance is re-notified only for a free-positioned sensor that has a
                    // parent; otherwise moving X raises nothing extra.
                    if (FreePositioning)
                    {
                        NotifyPropertyChanged("PathDistance");
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the Y position of the component
        /// </summary>
        [Browsable(true)]
        public override double Y
        {
            get
            {
                return base.Y;
            }
            set
            {
                base.Y = value;

                // Refresh Path distance etc
                if (Parent != null)
                {
                    // Same rule as for X: only a free-positioned sensor with a parent refreshes
                    // PathDistance.
                    if (FreePositioning)
                    {
                        NotifyPropertyChanged("PathDistance");
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the z position of the component
        /// </summary>
        [Browsable(true)]
        public override double Z
        {
            get
            {
                return base.Z;
            }
            set
            {
                base.Z = value;
            
                // Unlike X, Y and Direction, a Z change refreshes PathDistance only when the
                // free-positioned sensor sits on a pallet conveyor.
                if (FreePositioning && (Parent != null))
                {
                    // If this is a pallet conveyor, refresh the parent to update the height of the section
                    var parentConveyor = Parent as IConveyor;
                    if ((parentConveyor != null) && (parentConveyor.ConveyorType == ConveyorType.Pallet))
                    {
                        NotifyPropertyChanged("PathDistance");
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the direction of the component
        /// </summary>
        [Browsable(true)]
        public override double Direction
        {
            get
            {
                return base.Direction;
            }
            set
            {
                base.Direction = value;

                if (Parent != null)
                {
                    // Same rule as for X and Y: only a free-positioned sensor with a parent
                    // refreshes PathDistance after a direction change.
                    if (FreePositioning)
                    {
                        NotifyPropertyChanged("PathDistance");
                    }
                }
            }           
        }

        /// <summary>
        /// Gets or sets the Beam Width of the PhotoEye in Pixels. Only positives
        /// </summary>
        [Browsable(true)]
        [Category("Geometry")]
        [DisplayName("Beam Width")]
        [Unmanaged("beamWidth")]
        [Description("Width of the beam in pixels. Limited to 10 pixels regardless of the value entered.")]
        [Sym3ExportImport]
        [Sym3Templatable(true)]
        [Sym3Bindable()]
        [Sym3Overridable(true)]
        [DefaultValue(1.0)]
        public double BeamWidth
        {
            get
            {
                // Reads the 3D component's beamWidth when one is attached, otherwise the local
                // field; both hold metres and are converted to the current unit.
                if (MComponent3D == null)
                {
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_beamWidth);
                }

                return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("beamWidth"));
            }
            set
            {
                // Values of zero or below are passed to ThrowExceptionForUI before any conversion
                // or storage happens.
                if (value <= 0.0)
                {
                    ThrowExceptionForUI("Beam Width must > 0");
                }

                double beamWidth = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

                // The local field is updated even when a 3D component exists, so it always holds
                // the latest value in metres.
                m_beamWidth = beamWidth;

                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("beamWidth", beamWidth);
                }

                NotifyPropertyChanged("BeamWidth");
            }
        }

        /// <summary>
        /// Gets or sets the size of the Head
        /// </summary>
        [Browsable(true)]
        [Category("Geometry")]
        [DisplayName("Head Size")]
        [Unmanaged("headSize")]
        [Description("Width of the PE head measured in the currently defined system units. A scale factor of 0.2 is applied before rendering.")]
        [Sym3ExportImport]
        [Sym3Templatable(true)]
        [Sym3Bindable()]
        [Sym3Overridable(true)]
        [DefaultValue(1.0)]
        public double HeadSize
        {
            get
            {
                // Same pattern as BeamWidth: the 3D headSize property when attached, otherwise the
                // local field, converted from metres to the current unit.
                if (MComponent3D == null)
                {
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_headSize);
                }

                return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("headSize"));
            }
            set
            {
                // Zero or negative head sizes are passed to ThrowExceptionForUI; valid values are
                // stored in metres in the field and on the 3D component.
                if (value <= 0.0)
                {
                    ThrowExceptionForUI("Head Size must > 0");
                }

                double headSize = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

                m_headSize = headSize;

                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("headSize", headSize);
                }

                NotifyPropertyChanged("HeadSize");
            }
        }

        /// <summary>
        /// Gets or sets the distance of the header to the actual start of its parent conveyor (not the logical start)
        /// The Z of the PESensor will be adjusted accordingly with the Z position of the conveyor at the given path distance
        /// </summary>
        [Browsable(true)]
        [Category("Geometry")]
        [DisplayName("Path Distance")]
        [Unmanaged("pathDistance")]
        [Description("Distance from the beginning of the parent conveyor measured in the currently defined system units.")]
        [Sym3ExportImport]
        [Sym3Bindable()]
        [Sym3Overridable(true)]
        [DefaultValue(0.0)]
        public double PathDistance
        {
            get
            {
                if (MComponent3D == null)
                {
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_pathDistance);
                }

                return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("pathDistance"));
            }
            set
            {
                // Zero is accepted here, unlike the other geometry setters, which require a value
                // above zero.
                if (value < 0.0)
                {
                    ThrowExceptionForUI("Path Distance must >= 0");
                }

                double pathDistance = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

                m_pathDistance = pathDistance;

                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("pathDistance", pathDistance);
                }

                // On a pallet conveyor, or for a free-positioned sensor, Z is left unchanged;
                // otherwise Z is reset to the project's default sensor height through the Z
                // setter.
                bool pallet = false;
                IBaseConveyor conveyor = Parent as IBaseConveyor;
                if (conveyor != null && conveyor.ConveyorType == ConveyorType.Pallet)
                    pallet = true;

                if (FreePositioning == false && pallet == false)
                {
                    // Z will be updated accordingly
                    Z = Sym3Project.PESensorDefaultHeight;
                }

                // X, Y and Z are notified together with the distance so that bound views re-read
                // the whole position after the sensor moves along its parent.
                NotifyPropertyChanged("PathDistance");
                NotifyPropertyChanged("X");
                NotifyPropertyChanged("Y");
                NotifyPropertyChanged("Z");
            }
        }

        /// <summary>
        /// Gets or sets the length of this PESensor
        /// </summary>
        [Browsable(true)]
        [Category("Geometry")]
        [DisplayName("Length")]
        [Unmanaged("parentWidth")]
        [Description("Length of the PE in pixels. Readonly when the sensor has a parent.")]
        [Sym3ExportImport]
        [Sym3Templatable(false)]
        [Sym3Bindable()]
        [Sym3Overridable(true)]
        [DefaultValue(1.0)]
        public double Length
        {
            get
            {
                if (MComponent3D == null)
                {
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_length);
                }

                // Length is stored under the 3D property parentWidth and is exported as the
                // ParentWidth element, so these three names refer to the same value.
                return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("parentWidth"));
            }
            set
            {
                // Zero or negative lengths are passed to ThrowExceptionForUI before conversion to
                // metres.
                if (value <= 0.0)
                {
                    ThrowExceptionForUI("Length must > 0");
                }

                double length = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

                m_length = length;

                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("parentWidth", length);
                }

                // X and Y are re-notified, but Z and PathDistance are not.
                NotifyPropertyChanged("Length");
                NotifyPropertyChanged("X");
                NotifyPropertyChanged("Y"); 
            }
        }

        /// <summary>
        /// Gets or sets if the PE is free positioning. This will be set to true automatically if the PE doesn't have a parent
        /// </summary>
        [Browsable(true)]
        [Category("Geometry")]
        [DisplayName("Free Positioning")]
        [Unmanaged("freePositioning")]
        [Description("If the sensor is free positioning. It is set to true automatically when the sensor doesn't have a parent.")]
        [Sym3ExportImport]
        [Sym3Templatable(false)]
        [Sym3Bindable()]
        [Sym3Overridable(true)]
        [DefaultValue(false)]
        public bool FreePositioning
        {
            get
            {
                // When a 3D component exists, its freePositioning property takes precedence over
                // m_freePositioning.
                if (MComponent3D != null)
                {
                    return MComponent3D.GetPropertyBoolean("freePositioning");
                }

                return m_freePositioning;
            }
            set
            {
                // Worked trace on a non-pallet parent with Z = 2: switching off saves 2 in
                // m_ZTempFreePosition and sets Z to the default height, and switching on again
                // restores Z = 2. On a pallet conveyor this setter never changes Z.
                m_freePositioning = value;
                bool pallet = false;
                IBaseConveyor conveyor = Parent as IBaseConveyor;
                if (conveyor != null && conveyor.ConveyorType == ConveyorType.Pallet)
                    pallet = true;

                if (m_freePositioning == false && pallet == false)
                {
                    m_ZTempFreePosition = Z;
                    // This will also update X,Y and Path distance accordingly
                    Z = Sym3Project.PESensorDefaultHeight;
                }
                else if (!pallet && m_ZTempFreePosition != null)
                {
                    Z = m_ZTempFreePosition.Value;
                }
                
                // The 3D property is written after Z has been adjusted, followed by notifications
                // for the position, Direction and Length.
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyBoolean("freePositioning", value);
                }
                NotifyPropertyChanged("X");
                NotifyPropertyChanged("Y");
                NotifyPropertyChanged("Z");
                NotifyPropertyChanged("Direction");
                NotifyPropertyChanged("Length");
                NotifyPropertyChanged("freePositioning");
            }
        }

        /// <summary>
        /// Gets or sets the Beam Color of this component
        /// </summary>
        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Beam Color")]
        [Sym3Bindable()]
        [Sym3Templatable(true)]
        [VisualItemState("visualPartBeamColourResourceId")]
        public IResourceColor BeamColor
        {
            get
            {
                if (MComponent3D == null)
                {
                    return m_beamColor;
                }

                // With a 3D component the colour is resolved from the
                // visualPartBeamColourResourceId state, not from m_beamColor.
                return this.GetColor("visualPartBeamColourResourceId");
            }
            set
            {
                // The field is always updated, but the 3D colour is set and BeamColor is notified
                // only when a 3D component exists and SetColor returns true; without a component
                // no notification is raised.
                m_beamColor = value;
                if (MComponent3D != null && this.SetColor("visualPartBeamColourResourceId", value))
                {
                    NotifyPropertyChanged("BeamColor");
                }
            }
        }

        /// <summary>
        /// Gets or sets the Beam Visibility of this component
        /// </summary>
        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Beam Visible")]
        [Sym3ExportImport]
        [Sym3Bindable()]
        [VisualItemState("visualPartBeamVisible")]
        [Sym3Templatable(true)]
        [Sym3Overridable(true)]
        [DefaultValue(true)]
        public bool BeamVisible
        {
            get
            {
                if (MComponent3D == null)
                {
                    return m_beamVisible;
                }

                // Visibility comes from the 3D component's visualPartBeamVisible when attached,
                // otherwise from the local field.
                return MComponent3D.GetPropertyBoolean("visualPartBeamVisible");
            }
            set 
            {
                m_beamVisible = value;

                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyBoolean("visualPartBeamVisible", value);
                }
                
                NotifyPropertyChanged("BeamVisible");
            }
        }

        /// <summary>
        /// Gets or sets the Indicators Color of this component
        /// </summary>
        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Indicators Color")]
        [Sym3Bindable()]
        [Sym3Templatable(true)]
        [VisualItemState("visualPartIndicatorsColourResourceId")]
        public IResourceColor IndicatorsColor
        {
            get
            {
                if (MComponent3D == null)
                {
                    return m_indicatorsColor;
                }

                return this.GetColor("visualPartIndicatorsColourResourceId");
            }
            set
            {
                // Same rule as BeamColor: the field always takes the value, while the 3D colour
                // and the notification depend on a component existing and SetColor returning true.
                m_indicatorsColor = value;
                if (MComponent3D != null && this.SetColor("visualPartIndicatorsColourResourceId", value))
                {
                    NotifyPropertyChanged("IndicatorsColor");
                }
            }
        }

        /// <summary>
        /// Gets or sets the Indicators Visibility of this component
        /// </summary>
        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Indicators Visible")]
        [Sym3ExportImport]
        [Sym3Bindable()]
        [VisualItemState("visualPartIndicatorsVisible")]
        [Sym3Templatable(true)]
        [Sym3Overridable(true)]
        [DefaultValue(true)]
        public bool IndicatorsVisible
        {
            get
            {
                if (MComponent3D == null)
                {
                    return m_indicatorsVisible;
                }

                return MComponent3D.GetPropertyBoolean("visualPartIndicatorsVisible");
            }
            set
            {
                // The field is always updated, and the 3D component gets the value only when it
                // exists; IndicatorsVisible is notified in both cases.
                m_indicatorsVisible = value;

                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyBoolean("visualPartIndicatorsVisible", value);
                }
                NotifyPropertyChanged("IndicatorsVisible");
            }
        }

        /// <summary>
        /// Gets or sets the Color of this component
        /// </summary>
        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Color")]
        [VisualItemState("visualPartColourResourceId")]
        public override IResourceColor Color
        {
            get
            {
                // Because both operands are typed as an interface, == here compares references. If
                // both parts were set through Color, that colour is returned; if they differ, null
                // is returned, meaning there is no single colour.
                if (BeamColor == IndicatorsColor)
                {
                    return IndicatorsColor;
                }

                return null;
            }
            set
            {
                // Beam and indicator colours follow only when SetColor accepts the overall colour;
                // Color is notified either way.
                if (this.SetColor("visualPartColourResourceId", value))
                {
                    BeamColor = value;
                    IndicatorsColor = value;
                }

                NotifyPropertyChanged("Color");
            }
        }

        /// <summary>
        /// Gets or sets the visibility of this component
        /// </summary>
        [Browsable(true)]
         [Category("Visual")]
        [DisplayName("Visible")]
        [VisualItemState("visualPartVisible")]
        public override bool Visible
        {
             get
             {
                 if (MComponent3D == null)
                 {
                     // Without a 3D component the sensor always reports itself as visible.
                     return true;
                 }

                 return MComponent3D.GetPropertyBoolean("visualPartVisible");
             }
            set 
            {
                // The value is pushed to both beam and indicators before the overall
                // visualPartVisible flag is set; without a 3D component nothing is stored, so
                // Visible keeps reading true.
                if (MComponent3D != null)
                {
                    // No global visibility anymore
                    this.BeamVisible = value;
                    this.IndicatorsVisible = value;
                    MComponent3D.SetPropertyBoolean("visualPartVisible", value);
                }

                 NotifyPropertyChanged("Visible");
            }
        }

        /// <summary>
        /// Gets or sets the Status (Blocked or Unblocked) of the PE Sensor (Blocked=true)
        /// </summary>
        [Browsable(true)]
        [Category("Operation")]
        [DisplayName("Blocked")]
        [Sym3Bindable()]
        [Sym3Watchable(true)]
        [Unmanaged("blocked")]
        [Description("0 - Unblocked, 1 - Blocked.")]
        public bool Status
        {
            get
            {
                // Run-time blocked state; it is exported as 1 or 0 in the Blocked element, and
                // only the integer 1 reads back as true.
                if (MComponent3D == null)
                {
                    return m_status;
                }

                return MComponent3D.GetPropertyBoolean("blocked");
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
        /// Gets or sets the mode that the component is currently running in
        /// </summary>
        [Browsable(false)]
        public override string OperationMode
        {
            // Forwards unchanged to the base; the override carries Browsable(false), so the
            // property grid does not show it.
            get
            {
                return base.OperationMode;
            }

            set
            {
                base.OperationMode = value;
            }
        }
        #endregion Properties

        #region Constructor

        /// <summary>
        /// Creates a sensor for the project; until a 3D component is attached, values come from the
        /// field initialisers.
        /// </summary>
        public PESensor(IBaseProject project)
            : base(project)
          {
          }

        /// <summary>
        /// Passes the xml through to the base constructor.
        /// </summary>
        public PESensor(IBaseProject project, string xml)
            : base(project, xml)
          {
          }

        /// <summary>
        /// Creates a named sensor with the given identifier through the base constructor.
        /// </summary>
        public PESensor(IBaseProject project, string name, long identifier)
            : base(project, name, identifier, 0)
        {
          }

        #endregion

        #region xml

        /// <summary>
        /// Generates an xml string based on the state of this object
        /// </summary>
        /// <returns>Returns an xml string representing the state of this object</returns>
        public override string ToXmlString()
        {
              // Opens the Component3D element with the type name, the name escaped for XML by
              // SecurityElement.Escape, and the project's current version; the base XML is added
              // first inside it.
              string xmlText = string.Format("<Component3D type=\"{0}\" name=\"{1}\" version=\"{2}\">\n", this.TypeName, System.Security.SecurityElement.Escape(this.Name), this.Sym3Project.CurrentProjectVersion);

            ToolXmlFormatterHelper helper = new ToolXmlFormatterHelper();
            helper.AddString(base.ToXmlString());

            // Colours are written as their Id and only when set, and visibility is written only
            // when false, so a missing element means the part is visible.
            if (BeamColor != null)
            {
                helper.AddElement("BeamColor", BeamColor.Id);
            }

            if (BeamVisible == false)
            {
                helper.AddElement("BeamVisible", this.BeamVisible);
            }

            if (IndicatorsColor != null)
            {
                helper.AddElement("IndicatorsColor", IndicatorsColor.Id);
            }

            if (IndicatorsVisible == false)
            {
                helper.AddElement("IndicatorsVisible", this.IndicatorsVisible);
            }
            // Geometry and status are written only without a 3D component, in metres, with
            // booleans as 1 or 0; for example, Status true gives Blocked = 1. CompareFromXmlString
            // reads the same names back.
            if (MComponent3D == null)
            {
                // BeamWidth returns the current unit, so converting it back yields the metres held
                // in m_beamWidth.
                helper.AddElement("BeamWidth", Sym3DistanceUnit.ConvertCurrentUnitToMetres(this.BeamWidth));
                helper.AddElement("HeadSize", Sym3DistanceUnit.ConvertCurrentUnitToMetres(this.HeadSize));

                helper.AddElement("FreePositioning", FreePositioning ? 1 : 0);
                helper.AddElement("ParentWidth", Sym3DistanceUnit.ConvertCurrentUnitToMetres(this.Length));
                helper.AddElement("PathDistance", Sym3DistanceUnit.ConvertCurrentUnitToMetres(this.PathDistance));
                helper.AddElement("Blocked", this.Status ? 1 : 0);
            }

            xmlText += helper.ToString();

            xmlText += "</Component3D>\n";

            return xmlText;
        }

        /// <summary>
        /// Parses a full xml into this object
        /// </summary>
        /// <param name="xmlText">The xml text to parse</param>
        public override void FromXmlString(string xmlText)
        {
            // Both text and element overloads wrap their input in a ToolXmlToObjectHelper and
            // share the helper overload.
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);

            this.FromXmlString(helper);
        }
        
        /// <summary>
        /// Parses a full xml into this object
        /// </summary>
        /// <param name="rootElement">The root xml element of the text to parse</param>
        public override void FromXmlString(XElement rootElement)
        {
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(rootElement);

            this.FromXmlString(helper);
        }

        /// <summary>
        /// Parses a full xml into this object
        /// </summary>
        /// <param name="helper">The helper to use</param>
        public override void FromXmlString(IToolXmlToObjectHelper helper)
        {
            // Update Indicator Colour
            if (helper.Exists("IndicatorColor"))
            {
                // The singular names IndicatorColor and IndicatorVisible are read as well as the
                // plural ones; the plural ones are applied later, so when both are present the
                // plural values win.
                Guid? indicatorColourId = helper.GetGuid("IndicatorColor");
                // A present element with no Guid clears the colour; otherwise the colour is looked
                // up by id among the project's colours.
                this.IndicatorsColor = indicatorColourId != null ? (IResourceColor)this.Sym3Project.Colors.GetById((Guid)indicatorColourId) : null;
            }

            // Update Indicator Visibility
            if (helper.Exists("IndicatorVisible"))
            {
                this.IndicatorsVisible = helper.GetBoolean("IndicatorVisible");
            }

            // Update Beam Visibility
            if (helper.Exists("BeamVisible"))
            {
                this.BeamVisible = helper.GetBoolean("BeamVisible");
            }

            // Update Indicator Visibility
            if (helper.Exists("IndicatorsVisible"))
            {
                this.IndicatorsVisible = helper.GetBoolean("IndicatorsVisible");
            }

            // Update Beam Colour
            if (helper.Exists("BeamColor"))
            {
                Guid? beamColourId = helper.GetGuid("BeamColor");
                this.BeamColor = beamColourId != null ? (IResourceColor)this.Sym3Project.Colors.GetById((Guid)beamColourId) : null;
            }

            // Update Indicator Colour
            if (helper.Exists("IndicatorsColor"))
            {
                Guid? indicatorColourId = helper.GetGuid("IndicatorsColor");
                this.IndicatorsColor = indicatorColourId != null ? (IResourceColor)this.Sym3Project.Colors.GetById((Guid)indicatorColourId) : null;
            }
            
            // Base state is read after colours and visibility; geometry is read only when no 3D
            // component exists, matching what ToXmlString writes.
            base.FromXmlString(helper);

            if (MComponent3D == null)
            {
                this.CompareFromXmlString(helper);
            }            
        }

        /// <summary>
        /// Compares the given xml text with the corresponding parameters of this object
        /// </summary>
        /// <param name="xmlText">The xml to compare</param>
        public override void CompareFromXmlString(string xmlText)
        {
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);

            this.CompareFromXmlString(helper);
        }

        /// <summary>
        /// Compares the given xml text with the corresponding parameters of this object
        /// </summary>
        /// <param name="helper">The xml helper to use</param>
        public override void CompareFromXmlString(IToolXmlToObjectHelper helper)
        {
            // Update Beam width 
            if (helper.Exists("BeamWidth"))
            {
                // Each element is optional; values present are in metres, are converted to the
                // current unit, and pass through the property setters, so the same range checks
                // and notifications apply.
                this.BeamWidth = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("BeamWidth"));
            }

            // Update Head Size
            if (helper.Exists("HeadSize"))
            {
                this.HeadSize = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("HeadSize"));
            }            

            // Update Free Positioning
            if (helper.Exists("FreePositioning"))
            {
                // FreePositioning is applied before ParentWidth and PathDistance, so the
                // PathDistance setter sees the new mode when deciding whether to reset Z.
                this.FreePositioning = helper.GetInteger("FreePositioning") == 1 ? true : false;
            }
            
            // Update Length
            if (helper.Exists("ParentWidth"))
            {
                this.Length = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("ParentWidth"));
            }

            // Update Path Distance
            if (helper.Exists("PathDistance"))
            {
                this.PathDistance = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("PathDistance"));
            }

            // Update status
            if (helper.Exists("Blocked"))
            {
                // Only the integer 1 counts as blocked; any other stored value reads as unblocked.
                this.Status = helper.GetInteger("Blocked") == 1 ? true : false;
            }
            // The base comparison runs after this sensor's own values have been applied.
            base.CompareFromXmlString(helper);                                            
        }
        #endregion
     }
}
