/*
 * Presents a product of the running 3D simulation. Most properties read and write named properties
 * on MComponent3D, and they return neutral values or do nothing when no component is attached.
 * Length, width, height, lateral offset, friction and mass also keep a local copy, so values set
 * before a component exists are still reported. Distances are held in metres and converted to and
 * from the user's current unit at the property boundary. Update attaches a component, records its
 * ID and resyncs user-defined properties and Color. Refresh re-announces the displayed simulation,
 * geometry and visual properties and resyncs user properties. ClearUnmanagedComponent clears the
 * component reference and identifier.
 */
namespace FENRATRA.Talnedor.Equipment
{
    using System;
    using System.ComponentModel;
    using System.Linq;

    using FENRATRA;
    using FENRATRA.Attributes;
    using FENRATRA.Talnedor;
    using FENRATRA.Talnedor.Attributes;

    /// <summary>
    /// Product
    /// </summary>
    [Sym3Equipment("Product", "Product", "Product", "Icon_Equipment_Product")]
    [SupportsUserPropertiesAttribute("Product", "Product")]
    public class Product : EquipmentBase, IProduct
    {
        #region Member Variables

        private const string MODULE_NAME = "Product";

        /// <summary>
        /// TYPE_NAME feeds TypeName. DISPLAY_NAME feeds both SubTypeName and DisplayTypeName.
        /// </summary>
        private const string TYPE_NAME = "Product";
        private const string DISPLAY_NAME = "Product";
        /// <summary>
        /// Protected, so derived types can refer to the main part name.
        /// </summary>
        protected const string PART_MAIN = "Box";

        /// <summary>
        /// Cached values used by the getters when no component is attached. The distance fields
        /// hold metres, as written by their setters.
        /// </summary>
        private double m_length;
        private double m_width;
        private double m_height;
        private double m_lateralOffset;
        /// <summary>
        /// Starting values for friction and mass. The constructor replaces them with the project's
        /// physics defaults when the project is an ISym3Project.
        /// </summary>
        private double m_friction = 0.5;
        private double m_mass = 1.0;

        #endregion Member Variables

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="project">project</param>
        public Product(IBaseProject project)
            : base(project)
        {
            // Only an ISym3Project supplies physics defaults. Any other project, or null, keeps
            // friction 0.5 and mass 1.0.
            ISym3Project sym3Project = project as ISym3Project;

            if (sym3Project != null)
            {
                this.m_friction = sym3Project.PhysicsProductDefaultFriction;
                this.m_mass = sym3Project.PhysicsProductDefaultMass;
            }
        }

        #endregion Constructor

        /// <summary>
        /// Update
        /// </summary>
        /// <param name="iMComponent3D">IMComponent3D</param>
        public void Update(IMComponent3D iMComponent3D)
        {
            // A null component is ignored, and the current component and identifier stay as they
            // were.
            if (iMComponent3D == null)
            {
                return;
            }

            // The component and its ID are stored before UpdateUDPs runs, and that method reads
            // user property values from MComponent3D. The same ID is also kept as the cached
            // identifier.
            this.m_component = iMComponent3D;
            this.m_identifier = iMComponent3D.ID;
            this.m_cachedComponentIdentifier = this.m_identifier;
            this.UpdateUDPs();
            // Color is notified explicitly so bound views re-read it from the base class after the
            // new component is set.
            this.NotifyPropertyChanged(nameof(this.Color));
        }

        #region Public Properties

        /// <summary>
        /// ModuleName
        /// </summary>
        public override string ModuleName
        {
            get
            {
                return MODULE_NAME;
            }
        }

        /// <summary>
        /// TypeName
        /// </summary>
        public override string TypeName
        {
            get
            {
                return TYPE_NAME;
            }
        }

        /// <summary>
        /// SubTypeName
        /// </summary>
        public override string SubTypeName
        {
            get
            {
                return DISPLAY_NAME;
            }
        }

        /// <summary>
        /// DisplayTypeName
        /// </summary>
        public override string DisplayTypeName
        {
            get
            {
                return DISPLAY_NAME;
            }
        }

        /// <summary>
        /// Image16
        /// </summary>
        public override object Image16
        {
            get
            {
                return FENRATRA.Talnedor.Properties.Resources.Products_16;
            }
        }

        /// <summary>
        /// Image32
        /// </summary>
        public override object Image32
        {
            get
            {
                return FENRATRA.Talnedor.Properties.Resources.Products_32;
            }
        }

        /// <summary>
        /// ProductName
        /// </summary>
        [Browsable(true)]
        [Category("Simulation Data")]
        [DisplayName("Name")]
        public string ProductName
        {
            get
            {
                // Without a component the name reads as empty and writes are dropped. Unlike the
                // geometry properties, no local copy is kept.
                if (this.MComponent3D == null)
                {
                    return string.Empty;
                }

                return this.MComponent3D.GetPropertyString("name");
            }

            set
            {
                if (this.MComponent3D == null)
                {
                    return;
                }

                this.MComponent3D.SetPropertyString("name", value);
            }
        }

        /// <summary>
        /// CreationTime
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [DisplayName("Creation Time")]
        [Unmanaged("creationTime")]
        public string CreationTime
        {
            get
            {
                if (this.MComponent3D == null)
                {
                    return string.Empty;
                }

                // The component holds this time as an Int64 file time in UTC. It is converted to
                // local time and formatted with DateTime's default format for the current culture.
                DateTime dateTime = DateTime.FromFileTimeUtc(MComponent3D.GetPropertyInt64("creationTime"));

                dateTime = dateTime.ToLocalTime();

                return dateTime.ToString();
            }
        }

        /// <summary>
        /// InductionTime
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [DisplayName("Induction Time")]
        [Unmanaged("inductionTime")]
        public string InductionTime
        {
            get
            {
                if (this.MComponent3D == null)
                {
                    return string.Empty;
                }

                // Same conversion as CreationTime, applied to the component's inductionTime value.
                DateTime dateTime = DateTime.FromFileTimeUtc(MComponent3D.GetPropertyInt64("inductionTime"));

                dateTime = dateTime.ToLocalTime();

                return dateTime.ToString();
            }
        }

        /// <summary>
        /// Length
        /// </summary>
        [Browsable(true)]
        [Category("Geometry")]
        [DisplayName("Length")]
        [Unmanaged("length")]
        public double Length
        {
            get
            {
                if (this.MComponent3D == null)
                {
                    return Sym3DistanceUnit.ConvertToCurrentUnit(this.m_length);
                }

                // The component stores metres, and the value is converted to the user's current
                // unit when shown. With no component, the cached value is converted the same way.
                return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("length"));
            }

            set
            {
                // Zero or negative input is reported through ThrowExceptionForUI before any
                // conversion or storing.
                if (value <= 0)
                {
                    this.ThrowExceptionForUI("Length must > 0");
                }

                // The value is converted to metres once and written to both the cache and the
                // component. The no-component branch of the getter then reports the last value set
                // through this setter.
                double dResult = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

                this.m_length = dResult;

                if (this.MComponent3D != null)
                {
                    this.MComponent3D.SetPropertyDouble("length", dResult);
                }

                // Notifies under the IProduct member name, which is the same string as Length.
                this.NotifyPropertyChanged(nameof(IProduct.Length));
            }
        }

        /// <summary>
        /// Width
        /// </summary>
        [Browsable(true)]
        [Category("Geometry")]
        [DisplayName("Width")]
        [Unmanaged("width")]
        public double Width
        {
            get
            {
                if (this.MComponent3D == null)
                {
                    return Sym3DistanceUnit.ConvertToCurrentUnit(this.m_width);
                }

                return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("width"));
            }

            set
            {
                // Same validation, conversion and dual write as Length, using the component's
                // width property.
                if (value <= 0)
                {
                    this.ThrowExceptionForUI("Width must > 0");
                }

                double dResult = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

                this.m_width = dResult;

                if (this.MComponent3D != null)
                {
                    this.MComponent3D.SetPropertyDouble("width", dResult);
                }

                this.NotifyPropertyChanged(nameof(IProduct.Width));
            }
        }

        /// <summary>
        /// Height
        /// </summary>
        [Browsable(true)]
        [Category("Geometry")]
        [DisplayName("Height")]
        [Unmanaged("height")]
        public double Height
        {
            get
            {
                if (this.MComponent3D == null)
                {
                    return Sym3DistanceUnit.ConvertToCurrentUnit(this.m_height);
                }

                return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("height"));
            }

            set
            {
                // Same validation, conversion and dual write as Length, using the component's
                // height property.
                if (value <= 0)
                {
                    this.ThrowExceptionForUI("Height must > 0");
                }

                double dResult = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

                this.m_height = dResult;

                if (this.MComponent3D != null)
                {
                    this.MComponent3D.SetPropertyDouble("height", dResult);
                }

                this.NotifyPropertyChanged(nameof(IProduct.Height));
            }
        }

        /// <summary>
        /// BoundingBoxLength
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [DisplayName("Bounding Box Length")]
        public double BoundingBoxLength
        {
            get
            {
                // Bounding box values exist only on a component and have no setter. Without a
                // component they read 0 in any unit.
                if (this.MComponent3D == null)
                {
                    return 0.0;
                }

                // The component value is converted to the current unit like the other distances.
                return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("boundingBoxLength"));
            }
        }

        /// <summary>
        /// BoundingBoxWidth
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [DisplayName("Bounding Box Width")]
        public double BoundingBoxWidth
        {
            get
            {
                if (this.MComponent3D == null)
                {
                    return 0.0;
                }

                return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("boundingBoxWidth"));
            }
        }

        /// <summary>
        /// BoundingBoxHeight
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [DisplayName("Bounding Box Height")]
        public double BoundingBoxHeight
        {
            get
            {
                if (this.MComponent3D == null)
                {
                    return 0.0;
                }

                return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("boundingBoxHeight"));
            }
        }

        /// <summary>
        /// LateralOffset
        /// </summary>
        [Browsable(true)]
        [Category("Geometry")]
        [DisplayName("LateralOffset")]
        [Unmanaged("lateralOffset")]
        public double LateralOffset
        {
            get
            {
                if (this.MComponent3D == null)
                {
                    return Sym3DistanceUnit.ConvertToCurrentUnit(this.m_lateralOffset);
                }

                return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("lateralOffset"));
            }

            set
            {
                // Unlike Length, Width and Height, any value is accepted here, including zero and
                // negative offsets.
                double dResult = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

                this.m_lateralOffset = dResult;

                if (this.MComponent3D != null)
                {
                    this.MComponent3D.SetPropertyDouble("lateralOffset", dResult);
                }

                this.NotifyPropertyChanged(nameof(LateralOffset));

                // After the value is stored and notified, a future observer, if one is present, is
                // asked to apply a lateral modification to the selected transient position.
                if (this.SimulationContext != null && this.SimulationContext.FutureObserver != null)
                {
                    this.SimulationContext.FutureObserver.ModifySelectedTransientPosition(TransientPositionModification.Lateral);
                }
            }
        }

        /// <summary>
        /// Friction
        /// </summary>
        [Browsable(true)]
        [Category("Geometry")]
        [DisplayName("Friction")]
        [Unmanaged("friction")]
        public double Friction
        {
            get
            {
                // Friction is stored and returned without unit conversion, unlike the distance
                // properties.
                if (this.MComponent3D == null)
                {
                    return this.m_friction;
                }

                return this.MComponent3D.GetPropertyDouble("friction");
            }

            set
            {
                // The cache is written whether or not a component is attached, so the value is
                // kept for the no-component getter.
                this.m_friction = value;
                if (this.MComponent3D != null)
                {
                    this.MComponent3D.SetPropertyDouble("friction", value);
                }

                this.NotifyPropertyChanged(nameof(Friction));
            }
        }

        /// <summary>
        /// Mass
        /// </summary>
        [Browsable(true)]
        [Category("Geometry")]
        [DisplayName("Mass")]
        [Unmanaged("mass")]
        public double Mass
        {
            get
            {
                if (this.MComponent3D == null)
                {
                    // Mass, like friction, bypasses the distance unit conversion and has no range
                    // check.
                    return this.m_mass;
                }

                return this.MComponent3D.GetPropertyDouble("mass");
            }

            set
            {
                this.m_mass = value;
                if (this.MComponent3D != null)
                {
                    this.MComponent3D.SetPropertyDouble("mass", value);
                }

                this.NotifyPropertyChanged(nameof(Mass));
            }
        }

        /// <summary>
        /// Color
        /// </summary>
        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Color")]
        [VisualItemStateAttribute("visualPartColourResourceId")]
        public override IResourceColor Color
        {
            get
            {
                // Overrides only to attach property-grid attributes, including the
                // visualPartColourResourceId state attribute. Reading and writing pass straight to
                // the base class.
                return base.Color;
            }

            set
            {
                base.Color = value;
            }
        }

        /// <summary>
        /// Shape
        /// </summary>
        [Browsable(true)]
        [Category("Visual")]
        [DisplayName("Shape")]
        public IProductShape Shape
        {
            get
            {
                // Shape is resolved by name from the component's shape string, and no local copy
                // exists. Without a project or a component it reads as null.
                if (this.Sym3Project == null)
                {
                    return null;
                }

                if (this.MComponent3D == null)
                {
                    return null;
                }

                string shape = this.MComponent3D.GetPropertyString("shape");

                // Get the ProductShape with the name held by the component
                return this.Sym3Project.ProductShapeManager.Get(shape) as IProductShape;
            }

            set
            {
                // Writes the shape's name, or an empty name for null, to the component. With no
                // component nothing is stored, but the notification below still runs.
                if (this.MComponent3D != null)
                {
                    if (value == null)
                    {
                        this.MComponent3D.SetPropertyString("shape", "");
                    }
                    else
                    {
                        this.MComponent3D.SetPropertyString("shape", value.Name);
                    }
                }

                this.NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// ProductIdentifier
        /// </summary>
        [Browsable(true)]
        [Category("Simulation Data")]
        [DisplayName("Identifier")]
        public string ProductIdentifier
        {
            get
            {
                // Returns null without a component, whereas ProductName returns an empty string in
                // the same case.
                if (this.MComponent3D == null)
                {
                    return null;
                }

                return Convert.ToString(this.MComponent3D.GetPropertyString("physicalId"));
            }

            set
            {
                if (this.MComponent3D == null)
                {
                    return;
                }

                // This setter, like the other simulation-data setters, raises no notification.
                // Refresh re-announces these properties.
                this.MComponent3D.SetPropertyString("physicalId", value);
            }
        }

        /// <summary>
        /// Identified
        /// </summary>
        [Browsable(true)]
        [Category("Simulation Data")]
        [DisplayName("Identified")]
        public bool Identified
        {
            get
            {
                // Reads as false when no component is attached.
                if (this.MComponent3D == null)
                {
                    return false;
                }

                return Convert.ToBoolean(this.MComponent3D.GetPropertyBoolean("identified"));
            }

            set
            {
                if (this.MComponent3D == null)
                {
                    return;
                }

                // Written straight to the component with no local copy, so the value is lost when
                // no component is attached.
                this.MComponent3D.SetPropertyBoolean("identified", value);
            }
        }

        /// <summary>
        /// Screening
        /// </summary>
        [Browsable(true)]
        [Category("Simulation Data")]
        [DisplayName("Screening")]
        public string Screening
        {
            get
            {
                // Reads as the text Unknown when no component is attached.
                if (this.MComponent3D == null)
                {
                    return "Unknown";
                }

                // Collection entries are joined with commas. For example, entries A and B read as
                // "A,B".
                var screeningData = this.MComponent3D.GetPropertyCollection("screeningData", true);

                return string.Join(",", screeningData);
            }

            set
            {
                if (this.MComponent3D == null)
                {
                    return;
                }

                // Blank or whitespace-only input stores an empty collection. Other input is split
                // on commas without trimming, so "A, B" stores "A" and " B", and "A,,B" keeps an
                // empty middle entry, giving three.
                var screeningData = new System.Collections.Generic.List<string>();

                if (string.IsNullOrWhiteSpace(value) == false)
                {
                    screeningData = value.Split(',').ToList();
                }

                this.MComponent3D.SetPropertyCollection("screeningData", screeningData, true);
            }
        }

        /// <summary>
        /// Destination
        /// </summary>
        [Browsable(true)]
        [Category("Simulation Data")]
        [DisplayName("Destination")]
        public string Destination
        {
            get
            {
                if (this.MComponent3D == null)
                {
                    return "Unknown";
                }

                var destinationData = this.MComponent3D.GetPropertyCollection("destinationData", true);

                return string.Join(",", destinationData);
            }

            set
            {
                if (this.MComponent3D == null)
                {
                    return;
                }

                // Same parsing as Screening, applied to the destinationData collection.
                var destinationData = new System.Collections.Generic.List<string>();

                if (string.IsNullOrWhiteSpace(value) == false)
                {
                    destinationData = value.Split(',').ToList();
                }

                this.MComponent3D.SetPropertyCollection("destinationData", destinationData, true);
            }
        }

        #endregion Public Properties

        /// <summary>
        /// Refresh
        /// </summary>
        public void Refresh()
        {
            // Re-announces the component-backed properties so bound views re-read them, including
            // those whose setters raise no notification. Friction and Mass are not in this list.
            // UpdateUDPs runs last to resync user property values.
            this.NotifyPropertyChanged(nameof(this.ProductIdentifier));
            this.NotifyPropertyChanged(nameof(this.ProductName));
            this.NotifyPropertyChanged(nameof(this.CreationTime));
            this.NotifyPropertyChanged(nameof(this.InductionTime));
            this.NotifyPropertyChanged(nameof(this.Length));
            this.NotifyPropertyChanged(nameof(this.Width));
            this.NotifyPropertyChanged(nameof(this.Height));
            this.NotifyPropertyChanged(nameof(this.BoundingBoxLength));
            this.NotifyPropertyChanged(nameof(this.BoundingBoxWidth));
            this.NotifyPropertyChanged(nameof(this.BoundingBoxHeight));
            this.NotifyPropertyChanged(nameof(this.Direction));
            this.NotifyPropertyChanged(nameof(this.Color));
            this.NotifyPropertyChanged(nameof(this.Shape));
            this.NotifyPropertyChanged(nameof(this.Identified));
            this.NotifyPropertyChanged(nameof(this.Screening));
            this.NotifyPropertyChanged(nameof(this.Destination));
            this.NotifyPropertyChanged(nameof(this.LateralOffset));
            this.UpdateUDPs();
        }

        /// <summary>
        /// Update
        /// </summary>
        private void UpdateUDPs()
        {
            // Returns quietly when there is no project or no user-property collection.
            if (this.Sym3Project == null)
            {
                return;
            }

            if (this.Sym3Project.UserProperties == null)
            {
                return;
            }

            try
            {
                // Looks up definitions registered for owner type Product, the same name given in
                // this class's SupportsUserProperties attribute. Any exception in the sync is
                // caught and ignored.
                System.Collections.Generic.List<IUserProperty> udpList = this.Sym3Project.UserProperties.GetByOwnerTypeName("Product");

                if (udpList == null)
                {
                    return;
                }

                foreach (IUserProperty udp in udpList)
                {
                    // A missing instance is added first so the value copy below has a target. An
                    // existing instance is found by name and reused, so repeated calls do not add
                    // duplicates.
                    UserPropertyInstance udpInstance = this.GetUserPropertyInstance(udp.Name);
                    if (udpInstance == null)
                    {
                        this.AddUserPropertyInstance(udp, false);
                    }

                    // Values are copied from the component only when one is attached. Otherwise
                    // each instance keeps whatever value it already had.
                    if (this.MComponent3D != null)
                    {
                        object udpValue = this.MComponent3D.GetUserPropertyValue(udp.Name);
                        this.SetUserPropertyValue(udp.Name, udpValue);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Undoes the attachment made by Update.
        /// </summary>
        public void ClearUnmanagedComponent()
        {
            // Zeroes the identifier and drops the component reference.
            // m_cachedComponentIdentifier, set in Update, is left unchanged.
            this.m_identifier = 0;
            this.m_component = null;
        }
    }
}
