/*
 * Holds the settings for a scheduling equipment object that creates products: size ranges, lateral
 * offsets, gap, queue and product limits, time window, stepped rates, schedule periods, entry
 * equipment and physics values. Each property reads from and writes to the attached MComponent3D
 * when one exists, and otherwise falls back to a private field, so the object works both before
 * and after it is bound to a component. Setters check ranges and min/max pairs before storing.
 * Lengths, widths, heights and lateral offsets are kept in centimetres on the component but in
 * metres in the fields. XML save and load touch the field values only when no component is
 * attached, and undo support serializes stepped rates and entry lists to XML strings. Event
 * handlers keep the chosen product shape name and the stepped-rate collection in step with changes
 * made elsewhere.
 */
using FENRATRA;
using FENRATRA.Attributes;
using FENRATRA.Talnedor;
using FENRATRA.Talnedor.Attributes;
using FENRATRA.Undo;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Color = System.Drawing.Color;

namespace FENRATRA.Talnedor.Equipment
{
    /// <summary>
    /// The strings passed here match MODULE_NAME, TYPE_NAME and DISPLAY_NAME below, so keep them in
    /// step when renaming either side.
    /// </summary>
    [Sym3Equipment("ItemSchedule", "ProductSchedule", "Product Schedule", "Icon_Equipment_ProductSchedule")]
    [Sym3Toolbox]
    [Sym3Product(Sym3SuiteProduct.Sym3Design)]
    [SupportsUserProperties("Product Schedule", "ProductSchedule")]
    public class ProductSchedule : EquipmentBase, IProductSchedule
    {
        #region [1] MEMBERS
        /// <summary>
        /// ModuleName returns this value. TYPE_NAME is the fallback for TypeName and the fixed
        /// SubTypeName, so it also becomes the type attribute in ToXmlString when no TypeEquipment
        /// is set.
        /// </summary>
        public const String MODULE_NAME = "ItemSchedule";
        public const String TYPE_NAME = "ProductSchedule";
        public const String DISPLAY_NAME = "Product Schedule";

        /// <summary>
        /// Scale between the centimetre values kept on MComponent3D and the metre values kept in
        /// the fields. For example, a stored minProductLength of 60 reads back as 60 / 100 = 0.6
        /// metres before unit conversion. MinGapDistance and InsertDistance do not use it.
        /// </summary>
        private const double CENTIMETERS_METERS_FACTOR = 100;

        // Basic
        private bool m_enabled = false;
        /// <summary>
        /// The fields below are the fallback when MComponent3D is null. Most setters write the
        /// field as well as the component, but getters ignore the field once a component is
        /// attached.
        /// </summary>
        private bool m_ensureProductFitEquipment = false;
        /// <summary>
        /// Both lateral offsets default to zero. Their setters only require min &lt;= max, so
        /// negative offsets pass.
        /// </summary>
        private double m_maxLateralOffset = 0;
        private int m_maxQueueSize = 0;
        private double m_minLateralOffset = 0;
        private ProfileType m_profileType = ProfileType.Uniform;
        /// <summary>
        /// Start and end of the time window, as DateTime ticks. The DateTime setters keep only
        /// hours, minutes and seconds, so a value written through them is a time of day.
        /// </summary>
        private long m_startTimeLong = 0;
        private bool m_maxProductsEnabled = false;
        private String m_destinationName = "";
        private double m_angle = 0;
        /// <summary>
        /// The default end is ten days in ticks: 10 × 86,400 s × 10,000,000 = 8,640,000,000,000,
        /// which is above the 23:59:59 ceiling the EndTime setter checks.
        /// </summary>
        private long m_endTimeLong = new TimeSpan(10, 0, 0, 0).Ticks;
        private double m_insertDistance = 0;
        /// <summary>
        /// Size fields are in metres. Default lengths are 0.6–0.8, widths 0.5–0.7 and heights
        /// 0.2–0.4, with each min below its max, so the cross-checks in the setters pass on a fresh
        /// object.
        /// </summary>
        private double m_maxProductHeight = 0.4;
        private double m_maxProductLength = 0.8;
        private double m_maxProductWidth = 0.7;
        /// <summary>
        /// Gap distance in metres, stored on the component without the centimetre factor.
        /// </summary>
        private double m_minGapDistance = 0.1;
        private double m_minProductHeight = 0.2;
        private double m_minProductLength = 0.6;
        private double m_minProductWidth = 0.5;
        private ProductOrientation m_productOrientation = ProductOrientation.Fixed;
        /// <summary>
        /// An empty name means no shape. ProductShapeManager_OnObjectsRemoved resets the shape to
        /// this when the named shape is removed.
        /// </summary>
        private String m_productShape = "";
        /// <summary>
        /// Held as a double. The setter reports negative values through ThrowExceptionForUI but
        /// accepts fractions.
        /// </summary>
        private double m_totalProducts = 60;
        /// <summary>
        /// Equipment identifiers used by EntryComponents while no component is attached.
        /// ToXmlString writes them and CompareFromXmlString appends to them.
        /// </summary>
        private List<Int64> m_entryComponentsIdentifier = new List<Int64>();
        private bool m_loopSteppedRates = false;
        /// <summary>
        /// Product cap paired with m_maxProductsEnabled. It is unsigned, so a negative value cannot
        /// be stored.
        /// </summary>
        private uint m_maxProducts = 10;
        /// <summary>
        /// The SteppedRates getter clears and refills this same instance once a component exists,
        /// and attaches its CollectionChanged handler there.
        /// </summary>
        private ObservableCollection<IProductScheduleSteppedRate> m_SteppedRates = new ObservableCollection<IProductScheduleSteppedRate>();
        /// <summary>
        /// Refilled in place by the SchedulePeriods getter and by CompareFromXmlString.
        /// </summary>
        private List<IProductSchedulePeriod> m_SchedulePeriods = new List<IProductSchedulePeriod>();

        // Physics
        private double m_friction = 0.5;
        /// <summary>
        /// Physics defaults. The single-argument constructor replaces both with the project's
        /// default product friction and mass.
        /// </summary>
        private double m_mass = 1.0;
        #endregion

        #region [2] CONSTRUCTORS

        /// <summary>
        /// Constructor to create this type of object
        /// </summary>
        /// <param name="project">Project that this object is being created in</param>
        public ProductSchedule(IBaseProject project)
            : base(project)
        {
            // Only an ISym3Project supplies physics defaults. Any other project, and both other
            // constructors, leave the initializers 0.5 and 1.0 in place.
            var m_project = project as ISym3Project;
            if(m_project != null)
            {
                this.m_friction = m_project.PhysicsProductDefaultFriction;
                this.m_mass = m_project.PhysicsProductDefaultMass;
            }
        }
        /// <summary>
        /// Constructor to create this type of object from XML file
        /// </summary>
        public ProductSchedule(IBaseProject project, String xml)
            : base(project, xml)
        {
        }

        /// <summary>
        /// Constructor to create this type of object from the equipment palette
        /// </summary>
        public ProductSchedule(IBaseProject project, String name, Int64 identifier, UInt32 logicalProcessorId = 0)
            : base(project, name, identifier, logicalProcessorId)
        {
        }
        #endregion

        #region [3] IMPLEMENTATION OF [IBaseObject]
        /// <summary>
        /// Gets the name of the module
        /// </summary>
        [Browsable(false)]
        public override String ModuleName
        {
            get { return MODULE_NAME; }
        }

        /// <summary>
        /// Gets the name of the type - usually the class name
        /// </summary>
        public override String TypeName
        {
            get
            {
                // Without a type definition the fixed TYPE_NAME is used. A type implementing
                // ITypeMyEquipment reports its own Name; any other type reports its
                // ComponentTypeName.
                if(this.TypeEquipment == null)
                {
                    return ProductSchedule.TYPE_NAME;
                }
                return ((this.TypeEquipment is ITypeMyEquipment) ? this.TypeEquipment.Name : this.TypeEquipment.ComponentTypeName);
            }
        }

        /// <summary>
        /// Get the name of the subtype
        /// </summary>
        public override String SubTypeName
        {
            // Always the fixed TYPE_NAME, unlike TypeName, which follows the assigned type.
            get { return TYPE_NAME; }
        }

        public override String DisplayTypeName
        {
            get
            {
                // Looked up by key from LanguageService on each read, rather than taken from
                // DISPLAY_NAME.
                return LanguageService.Instance["StringEquipmentProductScheduleDisplayName"];
            }
        }

        // ---------------------------------------------------------
        /// <summary>
        /// Gets the object's icon for the search window and the properties window
        /// </summary>
        [Browsable(false)]
        public override object Image16
        {
            // Both icon sizes come from the assembly's resources.
            get
            {
                return Talnedor.Properties.Resources.Equipment_ProductSchedule_16;
            }
        }

        /// <summary>
        /// Gets the object's icon for the search window and the properties window
        /// </summary>
        [Browsable(false)]
        public override object Image32
        {
            get
            {
                return Talnedor.Properties.Resources.Equipment_ProductSchedule_32;
            }
        }
        #endregion

        #region [4] IMPLEMENTATION OF [IBaseEquipment]
        ///
        /// Property will return true if component has visual representation
        /// 
        [Browsable(false)]
        public override bool HasVisual
        {
            // Always false, whatever the component state.
            get { return false; }
        }

        ///
        /// Property will return true if component can be selected
        /// 
        [Browsable(false)]
        public override Boolean Selectable
        {
            // Selectable and DisplayBackFace only pass through to the base; they are overridden
            // here to carry Browsable(false).
            get { return base.Selectable; }
            set { base.Selectable = value; }
        }

        ///
        /// Property will return true if component has back face
        /// 
        [Browsable(false)]
        public override Boolean DisplayBackFace
        {
            get { return base.DisplayBackFace; }
            set { base.DisplayBackFace = value; }
        }

        public override void Initialize()
        {
            base.Initialize();

            // If either the project or its ProductShapeManager is missing, no listeners are
            // attached and shape removals or renames are not followed.
            if (this.Sym3Project != null && this.Sym3Project.ProductShapeManager != null)
            {
                // Removal events from the manager clear ProductShape when the named shape
                // disappears.
                this.Sym3Project.ProductShapeManager.OnObjectsRemoved += ProductShapeManager_OnObjectsRemoved;
                // ProductShape is read after base.Initialize, from the component if one is
                // attached. Only a ProductShape instance gets the rename listener; unknown names
                // and other IProductShape types are skipped.
                var productShape = this.Sym3Project.ProductShapeManager.Get(this.ProductShape) as ProductShape;
                if (productShape != null)
                {
                    productShape.PropertyChanged += ProductShape_PropertyChanged;
                }
            }
        }
        #endregion

        #region [Properties]
        [Browsable(true), Category("General"), DisplayName("Entry Equipment List")]
        [Sym3Editor("Component3DSelector", new string[] { "Transport Interface" })]
        [UnmanagedAttribute("entryComponents")]
        public List<IBaseEquipment> EntryComponents
        {
            get
            {
                // A new list is built on every read, so adding to the returned list changes
                // nothing stored. Assign a whole list through the setter instead.
                var entryComponents = new List<IBaseEquipment>();

                if (this.MComponent3D == null)
                {
                    // Without a component, stored identifiers are resolved through the project's
                    // equipment. Identifiers with no match are left out of the result but stay in
                    // the field.
                    foreach (var item in this.EntryComponentsIdentifier)
                    {
                        var productEntry = this.Sym3Project.Equipment.GetByIdentifier(item);
                        if (productEntry != null)
                        {
                            entryComponents.Add(productEntry);
                        }
                    }
                    return entryComponents;
                }

                // With a component, identifiers come back as strings. Entries that fail Int64
                // parsing or do not resolve are skipped, so the result can be shorter than the
                // stored collection.
                foreach (var productEntryIdentifier in this.MComponent3D.GetPropertyCollection("entryComponents", true))
                {
                    Int64 productEntryIdentifier64;
                    if (Int64.TryParse(productEntryIdentifier, out productEntryIdentifier64))
                    {
                        var productEntry = this.Sym3Project.Equipment.GetByIdentifier(productEntryIdentifier64);
                        if (productEntry != null)
                        {
                            entryComponents.Add(productEntry);
                        }
                    }
                }
                return entryComponents;
            }
            set
            {
                var identifiers = new List<Int64>();
                // A null value throws NullReferenceException in this loop. Each item's Identifier
                // is copied in order, and duplicates are kept.
                foreach (var ent in value)
                {
                    identifiers.Add(ent.Identifier);
                }

                if (this.MComponent3D != null)
                {
                    // The component receives the identifiers boxed as objects.
                    this.MComponent3D.SetPropertyCollection("entryComponents", identifiers.Cast<Object>(), true);
                }

                // The field is replaced even when a component exists, so ToXmlString and the
                // no-component getter see the same identifiers.
                this.m_entryComponentsIdentifier = identifiers;
                NotifyPropertyChanged("EntryComponents");
            }
        }

        /// <summary>
        /// Raw identifier list behind EntryComponents. Its setter stores the list without notifying
        /// and without touching the component.
        /// </summary>
        [Browsable(true), Category("General"), DisplayName("Entry Equipment List")]
        public List<Int64> EntryComponentsIdentifier
        {
            get { return this.m_entryComponentsIdentifier; }
            set { this.m_entryComponentsIdentifier = value; }
        }

        [Browsable(true), Category("General"), DisplayName("Profile Type")]
        [UnmanagedAttribute("profileType")]
        public ProfileType ProfileType
        {
            get
            {
                // The component holds the profile as an integer and it is cast back here. The cast
                // accepts any integer, including one with no named ProfileType member.
                if (this.MComponent3D == null) return this.m_profileType;
                else return (ProfileType)this.MComponent3D.GetPropertyInteger("profileType");
            }
            set
            {
                this.m_profileType = value;
                if (this.MComponent3D != null) this.MComponent3D.SetPropertyInteger("profileType", (int)value);
                // Unlike the boolean properties, this notifies even when no component is attached.
                NotifyPropertyChanged("ProfileType");
            }
        }
        [Browsable(false), Category("General"), DisplayName("Schedule Periods")]
        [UnmanagedAttribute("schedulePeriods")]
        public List<IProductSchedulePeriod> SchedulePeriods
        {
            get
            {
                // Read-only. Without a component, the field list itself is returned for direct
                // editing.
                if (this.MComponent3D == null) return this.m_SchedulePeriods;
                else
                {
                    // The same list is cleared and refilled from the component's serialized
                    // periods on every read. References returned earlier see their contents
                    // replaced, and edits made to them are lost on the next read.
                    this.m_SchedulePeriods.Clear();
                    foreach (var i in this.MComponent3D.GetPropertyCollection("schedulePeriods", false))
                    {
                        ProductSchedulePeriod schedulePeriod = new ProductSchedulePeriod();
                        // Each entry string is parsed into a fresh object by
                        // ProductSchedulePeriod.FromXmlString.
                        schedulePeriod.FromXmlString(i);
                        this.m_SchedulePeriods.Add(schedulePeriod);
                    }
                    return this.m_SchedulePeriods;
                }
            }
        }
        [Browsable(false), Category("General"), DisplayName("Stepped Rate")]
        [UnmanagedAttribute("steppedRates")]
        public ObservableCollection<IProductScheduleSteppedRate> SteppedRates
        {
            get
            {
                // Without a component, the field collection is returned as is, with whatever
                // handlers were attached earlier.
                if (this.MComponent3D == null) return this.m_SteppedRates;
                else
                {
                    List<String> properties = this.MComponent3D.GetPropertyCollection("steppedRates", false);
                    // The collection handler is detached before Clear and the Adds. Otherwise each
                    // change would run SteppedRate_CollectionChanged, which assigns SteppedRates
                    // and writes the half-rebuilt collection back to the component.
                    this.m_SteppedRates.CollectionChanged -= SteppedRate_CollectionChanged;
                    this.m_SteppedRates.Clear();

                    foreach (var i in properties)
                    {
                        ProductScheduleSteppedRate steppedRate = new ProductScheduleSteppedRate();
                        steppedRate.FromXmlString(i);
                        // Each rebuilt item gets SteppedRate_PropertyChanged, so editing one rate
                        // pushes the whole collection back through the setter.
                        steppedRate.PropertyChanged += SteppedRate_PropertyChanged;
                        this.m_SteppedRates.Add(steppedRate);
                    }

                    // The handler is reattached only after the rebuild, so later Add or Remove
                    // calls by the caller are written back.
                    this.m_SteppedRates.CollectionChanged += SteppedRate_CollectionChanged;
                    return this.m_SteppedRates;
                }
            }
            set
            {
                // The field is replaced before the checks. With no component or a null value the
                // assignment still takes effect, but nothing is written and no notification is
                // raised.
                this.m_SteppedRates = value;
                if (this.MComponent3D == null) return;
                if (value == null) return;

                // The whole collection is written, boxed as objects. Both stepped-rate handlers
                // route changes back through here.
                this.MComponent3D.SetPropertyCollection("steppedRates", value.Cast<Object>(), false);
                NotifyPropertyChanged("SteppedRates");
            }
        }
        [Browsable(true), Category("General"), DisplayName("Loop Stepped Rates")]
        [UnmanagedAttribute("loopSteppedRates")]
        [Sym3ExportImport]
        public bool LoopSteppedRates
        {
            get { return ((this.MComponent3D != null) ? this.MComponent3D.GetPropertyBoolean("loopSteppedRates") : this.m_loopSteppedRates); }
            set
            {
                // The field is always updated, but PropertyChanged is raised only when a component
                // exists. Enabled, EnsureProductFitEquipment and MaxProductsEnabled follow the
                // same pattern.
                this.m_loopSteppedRates = value;
                if (this.MComponent3D != null)
                {
                    this.MComponent3D.SetPropertyBoolean("loopSteppedRates", value);
                    NotifyPropertyChanged("LoopSteppedRates");
                }
            }
        }

        [Browsable(false), Category("General"), DisplayName("Start Time")]
        [UnmanagedAttribute("startTime")]
        public DateTime StartTime
        {
            // Stored ticks become a DateTime. Values written by the setter are under one day, so
            // the result falls on 1 January of year 1 at the stored time of day.
            get { return ((this.MComponent3D != null) ? new DateTime(this.MComponent3D.GetPropertyInt64("startTime")) : new DateTime(this.m_startTimeLong)); }
            set
            {
                // With no component nothing is stored, not even the field. CompareFromXmlString
                // sets StartTimeLong instead.
                if (this.MComponent3D == null) return;
                // Only hour, minute and second are kept, on 1 January of year 1, so the ticks
                // equal the time of day: 08:30:00 is 30,600 s × 10,000,000 = 306,000,000,000
                // ticks. Milliseconds are dropped.
                DateTime date = new DateTime(1, 1, 1, value.Hour, value.Minute, value.Second);
                // The bound of 863,990,000,000 ticks is 86,399 seconds, matching the 23:59:59 in
                // the message.
                if ((date.Ticks < 0) || (date.Ticks > 863990000000))
                    this.ThrowExceptionForUI("value outside of range [0 ~ 23:59:59]");

                this.m_startTimeLong = date.Ticks;
                this.MComponent3D.SetPropertyInt64("startTime", date.Ticks);
                NotifyPropertyChanged("StartTime");
            }
        }

        [Browsable(true), Category("General"), DisplayName("Start Time")]
        public long StartTimeLong
        {
            // Raw ticks behind StartTime. The setter writes only the field, not the component, and
            // raises no notification. ToXmlString saves this value.
            get { return this.m_startTimeLong; }
            set { this.m_startTimeLong = value; }
        }

        [Browsable(false), Category("General"), DisplayName("End Time")]
        [UnmanagedAttribute("endTime")]
        public DateTime EndTime
        {
            get { return ((this.MComponent3D != null) ? new DateTime(this.MComponent3D.GetPropertyInt64("endTime")) : new DateTime(this.m_endTimeLong)); }
            set
            {
                // Same rules as StartTime: ignored without a component, reduced to a time of day,
                // and checked against 23:59:59.
                if (this.MComponent3D == null) return;
                DateTime date = new DateTime(1, 1, 1, value.Hour, value.Minute, value.Second);
                if ((date.Ticks < 0) || (date.Ticks > 863990000000))
                    this.ThrowExceptionForUI("value outside of range [0 ~ 23:59:59]");

                this.m_endTimeLong = date.Ticks;
                this.MComponent3D.SetPropertyInt64("endTime", date.Ticks);
                NotifyPropertyChanged("EndTime");
            }
        }

        [Browsable(true), Category("General"), DisplayName("End Time")]
        public long EndTimeLong
        {
            // Raw ticks behind EndTime, written only to the field.
            get { return this.m_endTimeLong; }
            set { this.m_endTimeLong = value; }
        }

        [Browsable(true), Category("General"), DisplayName("Enabled")]
        [UnmanagedAttribute("isEnabled")]
        [Sym3ExportImport]
        public bool Enabled
        {
            get { return ((this.MComponent3D != null) ? this.MComponent3D.GetPropertyBoolean("isEnabled") : this.m_enabled); }
            set
            {
                this.m_enabled = value;
                if (this.MComponent3D != null)
                {
                    this.MComponent3D.SetPropertyBoolean("isEnabled", value);
                    NotifyPropertyChanged("Enabled");
                }
            }
        }

        [Browsable(true), Category("General"), DisplayName("Total Products")]
        [UnmanagedAttribute("totalProducts")]
        public double TotalProducts
        {
            get { return ((this.MComponent3D != null) ? this.MComponent3D.GetPropertyDouble("totalProducts") : this.m_totalProducts); }
            set
            {
                // Negative counts are reported through ThrowExceptionForUI. Zero and fractional
                // values are accepted.
                if (value < 0)
                {
                    this.ThrowExceptionForUI("Total Products must >= 0");
                }

                this.m_totalProducts = value;
                if (this.MComponent3D != null) this.MComponent3D.SetPropertyDouble("totalProducts", value);
                NotifyPropertyChanged("TotalProducts");
            }
        }

        [Browsable(true), Category("General"), DisplayName("Product Orientation")]
        [UnmanagedAttribute("productOrientation")]
        [Sym3ExportImport]
        public ProductOrientation ProductOrientation
        {
            // Stored as an integer on the component and cast back to the enum.
            get { return ((this.MComponent3D != null) ? (ProductOrientation)this.MComponent3D.GetPropertyInteger("productOrientation") : this.m_productOrientation); }
            set
            {
                this.m_productOrientation = value;
                if (this.MComponent3D != null) this.MComponent3D.SetPropertyInteger("productOrientation", (int)value);
                NotifyPropertyChanged("ProductOrientation");
            }
        }

        [Browsable(true), Category("General"), DisplayName("Product Shape name")]
        [UnmanagedAttribute("productShape")]
        [Sym3ExportImport]
        public String ProductShape
        {
            // The shape is identified by its name string, and an empty string means none.
            get { return ((this.MComponent3D != null) ? this.MComponent3D.GetPropertyString("productShape") : this.m_productShape); }
            set
            {
                // The field is set first, but without a component nothing else happens: listeners
                // are not moved and no notification is raised.
                this.m_productShape = value;
                if (this.MComponent3D != null)
                {
                    // update listener
                    if (this.Sym3Project != null && this.Sym3Project.ProductShapeManager != null)
                    {
                        // this.ProductShape still returns the old name here because the component
                        // has not been written yet. Writing the component before this point would
                        // unhook the new shape instead of the old one.
                        var productShape = this.Sym3Project.ProductShapeManager.Get(this.ProductShape) as ProductShape;
                        if (productShape != null)
                        {
                            productShape.PropertyChanged -= ProductShape_PropertyChanged;
                        }

                        // The new shape gets the rename listener, so ProductShape_PropertyChanged
                        // can follow a later rename.
                        productShape = this.Sym3Project.ProductShapeManager.Get(value) as ProductShape;
                        if (productShape != null)
                        {
                            productShape.PropertyChanged += ProductShape_PropertyChanged;
                        }
                    }

                    this.MComponent3D.SetPropertyString("productShape", value);
                    NotifyPropertyChanged("ProductShape");
                }
            }
        }

        [Browsable(true), Category("General"), DisplayName("Product Shape")]
        [UnmanagedAttribute("productShape")]
        [Sym3ExportImport]
        public Talnedor.IProductShape ProductShapeObject
        {
            get {
                // Without a component no shape is resolved, even if the field holds a name.
                if (this.MComponent3D == null)
                {
                    return null;
                }
                var productShapeName = this.MComponent3D.GetPropertyString("productShape");
                // Resolved by name through Sym3Project.ProductShapes. An unknown name, or an
                // object that is not an IProductShape, gives null.
                return this.Sym3Project.ProductShapes.Get(productShapeName) as Talnedor.IProductShape;
            }
            set
            {
                // A null value becomes the empty name and clears the selection through the
                // ProductShape setter, which handles listeners and component storage.
                var productShape = "";
                if (value != null)
                {
                    productShape = value.Name;
                }

                this.ProductShape = productShape;

                // Raised in addition to the ProductShape notification, and even when no component
                // exists.
                NotifyPropertyChanged("ProductShapeObject");
            }
        }

        [Browsable(true), Category("General"), DisplayName("Min. Product Gap Distance")]
        [UnmanagedAttribute("minGapDistance")]
        [Sym3ExportImport]
        public double MinGapDistance
        {
            // Stored in metres on both the component and the field, and converted to the current
            // unit on read, with no centimetre factor.
            get { return ((this.MComponent3D != null) ? Sym3DistanceUnit.ConvertToCurrentUnit(this.MComponent3D.GetPropertyDouble("minGapDistance")) : Sym3DistanceUnit.ConvertToCurrentUnit(this.m_minGapDistance)); }
            set
            {
                // Checked in the caller's unit before conversion. Zero is allowed.
                if (value < 0)
                {
                    this.ThrowExceptionForUI("Min. Product Gap Distance must >= 0");
                }

                var currentUnitToMetres = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
                this.m_minGapDistance = currentUnitToMetres;
                if (this.MComponent3D != null) {
                    this.MComponent3D.SetPropertyDouble("minGapDistance", currentUnitToMetres);
                }
                NotifyPropertyChanged("MinGapDistance");
            }
        }

        [Browsable(true), Category("General"), DisplayName("Min. Product Length")]
        [UnmanagedAttribute("minProductLength")]
        [Sym3ExportImport]
        public double MinProductLength
        {
            get
            {
                if (this.MComponent3D != null)
                {
                    // The component value is in centimetres: 60 becomes 0.6 metres, which is then
                    // converted to the current unit.
                    var propertyDouble = this.MComponent3D.GetPropertyDouble("minProductLength") / CENTIMETERS_METERS_FACTOR;
                    return Sym3DistanceUnit.ConvertToCurrentUnit(propertyDouble);
                }

                return Sym3DistanceUnit.ConvertToCurrentUnit(this.m_minProductLength);
            }
            set
            {
                // Validation runs in metres, after the incoming value is converted from the
                // current unit.
                double minProductLength = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);

                if (minProductLength <= 0)
                {
                    ThrowExceptionForUI("Min. Product Length must > 0");
                }

                // The opposite bound is read through the MaxProductLength getter, so it comes from
                // the component when one is attached. With defaults 0.6 and 0.8, setting 0.9
                // metres fails this check while 0.8 passes.
                double maxProductLength = Sym3DistanceUnit.ConvertCurrentUnitToMetres(MaxProductLength);
                if (minProductLength > maxProductLength)
                {
                    this.ThrowExceptionForUI("Min. Product Length must <= Max. Product Length");
                }

                // The field keeps metres while the component gets centimetres, so 0.75 metres is
                // written as 75.
                this.m_minProductLength = minProductLength;
                
                var value2 = minProductLength * CENTIMETERS_METERS_FACTOR;
                if (this.MComponent3D != null)
                {
                    this.MComponent3D.SetPropertyDouble("minProductLength", value2);
                }
                NotifyPropertyChanged("MinProductLength");
            }
        }

        [Browsable(true), Category("General"), DisplayName("Max Product Length")]
        [UnmanagedAttribute("maxProductLength")]
        [Sym3ExportImport]
        public double MaxProductLength
        {
            get
            {
                if (this.MComponent3D != null)
                {
                    var num = this.MComponent3D.GetPropertyDouble("maxProductLength") / (double)CENTIMETERS_METERS_FACTOR;
                    return Sym3DistanceUnit.ConvertToCurrentUnit(num);
                }
                return Sym3DistanceUnit.ConvertToCurrentUnit(this.m_maxProductLength);
            }
            set
            {
                double maxProductLength = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
                // Mirrors MinProductLength: the value must be positive and not below the current
                // minimum. With a minimum of 0.6 metres, 0.5 is reported and 0.6 is accepted.
                if (maxProductLength <= 0)
                    this.ThrowExceptionForUI("Max Product Length must > 0");
                double minProductLength = Sym3DistanceUnit.ConvertCurrentUnitToMetres(MinProductLength);
                if (maxProductLength < minProductLength)
                    this.ThrowExceptionForUI("Max Product Length must >= Min. Product Length");

                // Stored as metres in the field and as metres × 100 on the component.
                this.m_maxProductLength = maxProductLength;

                var value2 = maxProductLength * CENTIMETERS_METERS_FACTOR;
                if (this.MComponent3D != null)
                {
                    this.MComponent3D.SetPropertyDouble("maxProductLength", value2);
                }
                NotifyPropertyChanged("MaxProductLength");
            }
        }

        [Browsable(true), Category("General"), DisplayName("Min. Product Width")]
        [UnmanagedAttribute("minProductWidth")]
        [Sym3ExportImport]
        public double MinProductWidth
        {
            get
            {
                if (this.MComponent3D != null)
                {
                    double num = this.MComponent3D.GetPropertyDouble("minProductWidth") / CENTIMETERS_METERS_FACTOR;
                    return Sym3DistanceUnit.ConvertToCurrentUnit(num);
                }
                return Sym3DistanceUnit.ConvertToCurrentUnit(this.m_minProductWidth);
            }
            set
            {
                double minProductWidth = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
                if (minProductWidth <= 0)
                {
                    this.ThrowExceptionForUI("Min. Product Width must > 0");
                }
                // Width follows the length rules: positive and at most the current maximum,
                // compared in metres, with defaults 0.5 and 0.7.
                double maxProductWidth = Sym3DistanceUnit.ConvertCurrentUnitToMetres(MaxProductWidth);
                if (minProductWidth > maxProductWidth)
                {
                    this.ThrowExceptionForUI("Min. Product Width must <= Max. Product Width");
                }

                this.m_minProductWidth = minProductWidth;

                var value2 = minProductWidth * CENTIMETERS_METERS_FACTOR;
                if (this.MComponent3D != null)
                {
                    this.MComponent3D.SetPropertyDouble("minProductWidth", value2);
                }
                NotifyPropertyChanged("MinProductWidth");
            }
        }

        [Browsable(true), Category("General"), DisplayName("Max. Product Width")]
        [UnmanagedAttribute("maxProductWidth")]
        [Sym3ExportImport]
        public double MaxProductWidth
        {
            get
            {
                if (this.MComponent3D != null)
                {
                    double num = this.MComponent3D.GetPropertyDouble("maxProductWidth") / CENTIMETERS_METERS_FACTOR;
                    return Sym3DistanceUnit.ConvertToCurrentUnit(num);
                }
                return Sym3DistanceUnit.ConvertToCurrentUnit(this.m_maxProductWidth);
            }
            set
            {
                double maxProductWidth = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
                if (maxProductWidth <= 0)
                {
                    this.ThrowExceptionForUI("Max. Product Width must > 0");
                }
                // Checked against MinProductWidth read through its getter, so an attached
                // component's value wins over the field.
                double minProductWidth = Sym3DistanceUnit.ConvertCurrentUnitToMetres(MinProductWidth);
                if (maxProductWidth < minProductWidth)
                {
                    this.ThrowExceptionForUI("Max. Product Width must >= Min. Product Width");
                }

                this.m_maxProductWidth = maxProductWidth;

                var value2 = maxProductWidth * CENTIMETERS_METERS_FACTOR;
                if (this.MComponent3D != null)
                {
                    this.MComponent3D.SetPropertyDouble("maxProductWidth", value2);
                }
                NotifyPropertyChanged("MaxProductWidth");
            }
        }

        [Browsable(true), Category("General"), DisplayName("Min. Product Height")]
        [UnmanagedAttribute("minProductHeight")]
        [Sym3ExportImport]
        public double MinProductHeight
        {
            get
            {
                if (this.MComponent3D != null)
                {
                    double num = this.MComponent3D.GetPropertyDouble("minProductHeight") / CENTIMETERS_METERS_FACTOR;
                    return Sym3DistanceUnit.ConvertToCurrentUnit(num);
                }
                return Sym3DistanceUnit.ConvertToCurrentUnit(this.m_minProductHeight);
            }
            set
            {
                double minProductHeight = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
                if (minProductHeight <= 0)
                {
                    this.ThrowExceptionForUI("Min. Product Height must > 0");
                }
                // The default height range is 0.2–0.4 metres, so a minimum of 0.3 passes and 0.5
                // is reported.
                double maxProductHeight = Sym3DistanceUnit.ConvertCurrentUnitToMetres(MaxProductHeight);
                if (minProductHeight > maxProductHeight)
                {
                    this.ThrowExceptionForUI("Min. Product Height must <= Max. Product Height");
                }

                this.m_minProductHeight = minProductHeight;

                var value2 = minProductHeight * CENTIMETERS_METERS_FACTOR;
                if (this.MComponent3D != null)
                {
                    this.MComponent3D.SetPropertyDouble("minProductHeight", value2);
                }
                NotifyPropertyChanged("MinProductHeight");
            }
        }

        [Browsable(true), Category("General"), DisplayName("Max. Product Height")]
        [UnmanagedAttribute("maxProductHeight")]
        [Sym3ExportImport]
        public double MaxProductHeight
        {
            get
            {
                if (this.MComponent3D != null)
                {
                    double num = this.MComponent3D.GetPropertyDouble("maxProductHeight") / CENTIMETERS_METERS_FACTOR;
                    return Sym3DistanceUnit.ConvertToCurrentUnit(num);
                }
                return Sym3DistanceUnit.ConvertToCurrentUnit(this.m_maxProductHeight);
            }
            set
            {
                double maxProductHeight = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
                if (maxProductHeight <= 0)
                {
                    this.ThrowExceptionForUI("Max. Product Height must > 0");
                }
                // Same pair check as MinProductHeight, from the maximum side.
                double minProductHeight = Sym3DistanceUnit.ConvertCurrentUnitToMetres(MinProductHeight);
                if (maxProductHeight < minProductHeight)
                {
                    this.ThrowExceptionForUI("Max. Product Height must >= Min. Product Height");
                }

                this.m_maxProductHeight = maxProductHeight;

                var value2 = maxProductHeight * CENTIMETERS_METERS_FACTOR;
                if (this.MComponent3D != null)
                {
                    this.MComponent3D.SetPropertyDouble("maxProductHeight", value2);
                }
                NotifyPropertyChanged("MaxProductHeight");
            }
        }

        [Browsable(false), Category("General"), DisplayName("Destination")]
        [UnmanagedAttribute("destinationName")]
        [Sym3ExportImport]
        public String DestinationName
        {
            // Stored on the component as the raw text, not as a parsed list.
            get { return ((this.MComponent3D != null) ? this.MComponent3D.GetPropertyString("destinationName") : this.m_destinationName); }
            set
            {
                // CheckDestinationStr accepts an empty string, or comma-separated whole numbers
                // and two-part ranges such as "1, 3, 5-12".
                bool pass = CheckDestinationStr(value);

                if (pass == false)
                {
                    this.ThrowExceptionForUI("Destination should be numbers and/or range separated by commas.\nFor example: 1, 3, 5-12");
                }
                this.m_destinationName = value;
                if (this.MComponent3D != null)
                {
                    this.MComponent3D.SetPropertyString("destinationName", value);
                }
                NotifyPropertyChanged("DestinationName");
            }
        }

        /// <summary>
        /// Gets or sets max queue size
        /// </summary>
        [Browsable(true), Category("General"), DisplayName("Max. Queue Size")]
        [UnmanagedAttribute("maxQueueSize")]
        [Sym3ExportImport]
        public int MaxQueueSize
        {
            get { return ((this.MComponent3D != null) ? this.MComponent3D.GetPropertyInteger("maxQueueSize") : this.m_maxQueueSize); }
            set
            {
                // Negative sizes are reported. Zero is accepted.
                if (value < 0)
                {
                    this.ThrowExceptionForUI("Max. Queue Size must >= 0");
                }

                this.m_maxQueueSize = value;
                if (this.MComponent3D != null) {
                    this.MComponent3D.SetPropertyInteger("maxQueueSize", value);
                }
                NotifyPropertyChanged("MaxQueueSize");
            }
        }

        /// <summary>
        /// Gets queue size
        /// </summary>
        [Browsable(true), Category("General"), DisplayName("Queue Size")]
        [Sym3Watchable(true, Sym3WatchableType.Current)]
        [UnmanagedAttribute("queue_1,queue_2")]
        [Sym3AlwaysRevert]
        [Description("Number of products created by a schedule but waiting to be inducted in the simulation")]
        public int QueueSize
        {
            // Counts items in the component's queue_1 collection, or 0 without a component. The
            // attribute also names queue_2, but only queue_1 is counted here.
            get { return ((this.MComponent3D != null) ? this.MComponent3D.GetCollectionCount("queue_1") : 0); }
        }

        [Browsable(true), Category("General"), DisplayName("Angle")]
        [UnmanagedAttribute("angle")]
        public double Angle
        {
            // No range check and no unit conversion: the value is stored exactly as passed.
            get { return ((this.MComponent3D != null) ? this.MComponent3D.GetPropertyDouble("angle") : this.m_angle); }
            set
            {
                this.m_angle = value;
                if (this.MComponent3D != null) this.MComponent3D.SetPropertyDouble("angle", this.m_angle);
                NotifyPropertyChanged("Angle");
            }
        }

        [Browsable(true), Category("General"), DisplayName("Insert Distance")]
        [UnmanagedAttribute("insertDistance")]
        public double InsertDistance
        {
            // Converted between metres and the current unit like MinGapDistance, with no
            // centimetre factor and no range check.
            get { return ((this.MComponent3D != null) ? Sym3DistanceUnit.ConvertToCurrentUnit(this.MComponent3D.GetPropertyDouble("insertDistance")) : Sym3DistanceUnit.ConvertToCurrentUnit(this.m_insertDistance)); }
            set
            {
                double currentUnitToMetres = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
                this.m_insertDistance = currentUnitToMetres;
                if (this.MComponent3D != null) this.MComponent3D.SetPropertyDouble("insertDistance", currentUnitToMetres);
                NotifyPropertyChanged("InsertDistance");
            }
        }

        [Browsable(true), Category("General"), DisplayName("Min Lateral Offset")]
        [UnmanagedAttribute("minLateralOffset")]
        [Sym3ExportImport]
        public double MinLateralOffset
        {
            get
            {
                if (this.MComponent3D != null)
                {
                    var num = this.MComponent3D.GetPropertyDouble("minLateralOffset") /  CENTIMETERS_METERS_FACTOR;
                    return Sym3DistanceUnit.ConvertToCurrentUnit(num);
                }
                return Sym3DistanceUnit.ConvertToCurrentUnit(this.m_minLateralOffset);
            }
            set
            {
                double minLateralOffset = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
                // Only the ordering against MaxLateralOffset is checked, in metres, so negative
                // values and zero pass. With both offsets at 0, setting min to 0.1 metres fails,
                // so the maximum has to be raised first.
                double maxLateralOffset = Sym3DistanceUnit.ConvertCurrentUnitToMetres(MaxLateralOffset);
                if (minLateralOffset > maxLateralOffset)
                    this.ThrowExceptionForUI("Min Lateral offset must <= Max Lateral Offset");

                this.m_minLateralOffset = minLateralOffset;
                // The component stores centimetres, so -0.05 metres is written as -5.
                var value2 = minLateralOffset * CENTIMETERS_METERS_FACTOR;
                if (this.MComponent3D != null)
                {
                    this.MComponent3D.SetPropertyDouble("minLateralOffset", value2);
                }
                NotifyPropertyChanged("MinLateralOffset");
            }
        }

        [Browsable(true), Category("General"), DisplayName("Max Lateral Offset")]
        [UnmanagedAttribute("maxLateralOffset")]
        [Sym3ExportImport]
        public double MaxLateralOffset
        {
            get
            {
                if (this.MComponent3D != null)
                {
                    var num = this.MComponent3D.GetPropertyDouble("maxLateralOffset") / CENTIMETERS_METERS_FACTOR;
                    return Sym3DistanceUnit.ConvertToCurrentUnit(num);
                }
                return Sym3DistanceUnit.ConvertToCurrentUnit(this.m_maxLateralOffset);
            }
            set
            {
                double maxLateralOffset = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
                // Same ordering check as MinLateralOffset, from the maximum side.
                double minLateralOffset = Sym3DistanceUnit.ConvertCurrentUnitToMetres(MinLateralOffset);
                if (maxLateralOffset < minLateralOffset)
                    this.ThrowExceptionForUI("Max Lateral offset must >= Min Lateral Offset");

                this.m_maxLateralOffset = maxLateralOffset;
                var value2 = maxLateralOffset * CENTIMETERS_METERS_FACTOR;
                if (this.MComponent3D != null)
                {
                    this.MComponent3D.SetPropertyDouble("maxLateralOffset", value2);
                }
                NotifyPropertyChanged("MaxLateralOffset");
            }
        }

        [Browsable(true), Category("General"), DisplayName("Ensure Product Fit Equipment")]
        [UnmanagedAttribute("ensureProductFitEquipment")]
        [Sym3ExportImport]
        public bool EnsureProductFitEquipment
        {
            get { return ((this.MComponent3D != null) ? this.MComponent3D.GetPropertyBoolean("ensureProductFitEquipment") : this.m_ensureProductFitEquipment); }
            set
            {
                this.m_ensureProductFitEquipment = value;
                if (this.MComponent3D != null)
                {
                    this.MComponent3D.SetPropertyBoolean("ensureProductFitEquipment", value);
                    NotifyPropertyChanged("EnsureProductFitEquipment");
                }
            }
        }

        // Physics
        [Browsable(true), Category("Geometry"), DisplayName("Friction")]
        [UnmanagedAttribute("friction")]
        public double Friction
        {
            // Friction and Mass carry no range check. Their starting values come from the project
            // in the single-argument constructor.
            get { return ((this.MComponent3D != null) ? this.MComponent3D.GetPropertyDouble("friction") : this.m_friction); }
            set
            {
                this.m_friction = value;
                if (this.MComponent3D != null) this.MComponent3D.SetPropertyDouble("friction", value);
                NotifyPropertyChanged("Friction");
            }
        }

        [Browsable(true), Category("Geometry"), DisplayName("Mass")]
        [UnmanagedAttribute("mass")]
        public double Mass
        {
            get { return ((this.MComponent3D != null) ? this.MComponent3D.GetPropertyDouble("mass") : this.m_mass); }
            set
            {
                this.m_mass = value;
                if (this.MComponent3D != null) this.MComponent3D.SetPropertyDouble("mass", value);
                NotifyPropertyChanged("Mass");
            }
        }

        [Browsable(true), Category("General"), DisplayName("MaxProductsEnabled")]
        [UnmanagedAttribute("isMaxProductsEnabled")]
        [Sym3ExportImport]
        public bool MaxProductsEnabled
        {
            get { return ((this.MComponent3D != null) ? this.MComponent3D.GetPropertyBoolean("isMaxProductsEnabled") : this.m_maxProductsEnabled); }
            set
            {
                this.m_maxProductsEnabled = value;
                if (this.MComponent3D != null)
                {
                    this.MComponent3D.SetPropertyBoolean("isMaxProductsEnabled", value);
                    NotifyPropertyChanged("MaxProductsEnabled");
                }
            }
        }

        [Browsable(true), Category("General"), DisplayName("Max Products")]
        [UnmanagedAttribute("maxProducts")]
        public uint MaxProducts
        {
            // Read from the component as an unsigned 32-bit value.
            get { return ((this.MComponent3D != null) ? this.MComponent3D.GetPropertyUInt32("maxProducts") : this.m_maxProducts); }
            set
            {
                if (value < 0)
                {
                    this.ThrowExceptionForUI("Max Products must >= 0");
                }
                this.m_maxProducts = value;
                if (this.MComponent3D != null) this.MComponent3D.SetPropertyUInt32("maxProducts", value);
                NotifyPropertyChanged("MaxProducts");
            }
        }
        #endregion

        #region [5] IMPLEMENTATION OF [IEditableDialog]
        /// <summary>
        /// Method to call component action "Enable"
        /// </summary>
        [ComponentAction("Enable", Sym3SuiteProduct.Sym3Design)]
        public void ActionEnable()
        {
            // Component actions need an attached component; without one the call does nothing.
            if (this.MComponent3D == null) return;

            // ActionExecutionBefore receives the method name and the action name before the
            // component performs the action.
            ActionExecutionBefore("ActionEnable", "Enable");
            this.MComponent3D.PerformComponentAction("Enable");
        }

        /// <summary>
        /// Method to call component action "Disable"
        /// </summary>
        [ComponentAction("Disable", Sym3SuiteProduct.Sym3Design)]
        public void ActionDisable()
        {
            if (this.MComponent3D == null) return;

            // Same sequence as ActionEnable, with the Disable action.
            ActionExecutionBefore("ActionDisable", "Disable");
            this.MComponent3D.PerformComponentAction("Disable");
        }

        #region [5-5]OBSOLETE PROPERTIES
        /// <summary>
        /// These overrides only pass through to the base; they hide position, orientation, offsets
        /// and operation mode from the property grid.
        /// </summary>
        [Browsable(false)]
        public override Double X
        {
            get { return base.X; }
            set { base.X = value; }
        }

        [Browsable(false)]
        public override Double Y
        {
            get { return base.Y; }
            set { base.Y = value; }
        }

        [Browsable(false)]
        public override Double Z
        {
            get { return base.Z; }
            set { base.Z = value; }
        }

        [Browsable(false)]
        public override Double Direction
        {
            get { return base.Direction; }
            set { base.Direction = value; }
        }

        [Browsable(false)]
        public override Double Tilt
        {
            get { return base.Tilt; }
            set { base.Tilt = value; }
        }

        [Browsable(false)]
        public override Double Roll
        {
            get { return base.Roll; }
            set { base.Roll = value; }
        }

        [Browsable(false)]
        public override Double XOffset
        {
            get { return base.XOffset; }
            set { base.XOffset = value; }
        }

        [Browsable(false)]
        public override Double YOffset
        {
            get { return base.YOffset; }
            set { base.YOffset = value; }
        }

        [Browsable(false)]
        public override Double ZOffset
        {
            get { return base.ZOffset; }
            set { base.ZOffset = value; }
        }

        [Browsable(false)]
        public override Double DirectionOffset
        {
            get { return base.DirectionOffset; }
            set { base.DirectionOffset = value; }
        }

        [Browsable(false)]
        public override Double TiltOffset
        {
            get { return base.TiltOffset; }
            set { base.TiltOffset = value; }
        }

        [Browsable(false)]
        public override Double RollOffset
        {
            get { return base.RollOffset; }
            set { base.RollOffset = value; }
        }

        [Browsable(false)]
        public override String OperationMode
        {
            get { return base.OperationMode; }
            set { base.OperationMode = value; }
        }

        #endregion
        #endregion

        #region [6] XML I/O
        /// <summary>
        /// Save equipment to an XML string
        /// </summary>
        public override String ToXmlString()
        {
            // The version is written as 0 when the equipment is not in a Talnedor project.
            int version = (this.Sym3Project != null) ? this.Sym3Project.CurrentProjectVersion : 0;

            // The header carries the type name, the XML-escaped Name (SecurityElement.Escape turns
            // <, >, &, quote and apostrophe into entities) and the project version. The element
            // stays open for the base and specific content.
            string xmlString = String.Format("<Component3D type=\"{0}\" name=\"{1}\" version=\"{2}\">\n", TypeName, System.Security.SecurityElement.Escape(Name), version);
            // Base content is written whether or not a component is attached.
            xmlString += base.ToXmlString();

            //------------------------------------------
            //Save specific parameters
            if (this.MComponent3D == null)
            {
                // This block only runs when no component is attached; with a component, the output
                // is just the header, the base XML and the closing tag. A null identifier list
                // leaves out the EntryComponents element.
                if (this.m_entryComponentsIdentifier != null)
                {
                    xmlString += "<EntryComponents>\n";
                    foreach (Int64 ent in m_entryComponentsIdentifier)
                        xmlString += "<Item>" + ent + "</Item>\n";
                    xmlString += "</EntryComponents>\n";
                }
                // Stepped rates use the same static writer as undo edits, so the file and undo
                // formats match. A null collection adds nothing.
                xmlString += SteppedRatesToXml(this.m_SteppedRates);
                if (this.m_SchedulePeriods != null)
                {
                    xmlString += "<SchedulePeriods>\n";
                    // Each period is wrapped in its own Item in the period's file format, which
                    // CompareFromXmlString reads back with FromFileXmlString.
                    foreach (var i in this.m_SchedulePeriods)
                        xmlString += "<Item>" + i.ToFileXmlString() + "</Item>\n";
                    xmlString += "</SchedulePeriods>\n";
                }

                // The remaining values are read through the getters, which return the fields
                // because no component is attached here.
                var div = new ToolXmlFormatterHelper();
                // Booleans are written as 1 or 0, and loading treats only 1 as true.
                div.AddElement("IsEnabled", (Enabled ? 1 : 0));
                div.AddElement("ProductOrientation", (int)ProductOrientation);
                div.AddElement("ProductShape", ProductShape);
                // Distances go back to metres, so the file does not depend on the display unit. A
                // field of 0.6 metres is read in the current unit and converted back to 0.6.
                div.AddElement("MinGapDistance", Sym3DistanceUnit.ConvertCurrentUnitToMetres(MinGapDistance));
                div.AddElement("MaxQueueSize", MaxQueueSize);
                div.AddElement("DestinationName", DestinationName);
                div.AddElement("MinProductLength", Sym3DistanceUnit.ConvertCurrentUnitToMetres(MinProductLength));
                div.AddElement("MaxProductLength", Sym3DistanceUnit.ConvertCurrentUnitToMetres(MaxProductLength));
                div.AddElement("MinProductWidth", Sym3DistanceUnit.ConvertCurrentUnitToMetres(MinProductWidth));
                div.AddElement("MaxProductWidth", Sym3DistanceUnit.ConvertCurrentUnitToMetres(MaxProductWidth));
                div.AddElement("MinProductHeight", Sym3DistanceUnit.ConvertCurrentUnitToMetres(MinProductHeight));
                div.AddElement("MaxProductHeight", Sym3DistanceUnit.ConvertCurrentUnitToMetres(MaxProductHeight));
                div.AddElement("MinLateralOffset", Sym3DistanceUnit.ConvertCurrentUnitToMetres(MinLateralOffset));
                div.AddElement("MaxLateralOffset", Sym3DistanceUnit.ConvertCurrentUnitToMetres(MaxLateralOffset));

                div.AddElement("ProfileType", (int)ProfileType);
                // Times are saved as raw ticks from the Long properties, not through the DateTime
                // getters.
                div.AddElement("StartTime", StartTimeLong);
                div.AddElement("EndTime", EndTimeLong);
                div.AddElement("TotalProducts", TotalProducts);
                div.AddElement("IsMaxProductsEnabled", (MaxProductsEnabled ? 1 : 0));
                div.AddElement("MaxProducts", MaxProducts);
                div.AddElement("Angle", Angle);
                div.AddElement("EnsureProductFitEquipment", (EnsureProductFitEquipment ? 1 : 0));
                div.AddElement("LoopSteppedRates", (LoopSteppedRates ? 1 : 0));
                div.AddElement("InsertDistance", Sym3DistanceUnit.ConvertCurrentUnitToMetres(InsertDistance));

                div.AddElement("Friction", Friction);
                div.AddElement("Mass", Mass);
                xmlString += div.ToString();
            }

            xmlString += "</Component3D>\n";
            return xmlString;
        }

        /// <summary>
        /// The string and XElement overloads both wrap their input in a helper and share the
        /// helper-based path.
        /// </summary>
        public override void FromXmlString(String xmlText)
        {
            var helper = new ToolXmlToObjectHelper(xmlText);
            this.FromXmlString(helper);
        }

        public override void FromXmlString(XElement rootElement)
        {
            var helper = new ToolXmlToObjectHelper(rootElement);
            this.FromXmlString(helper);
        }

        public override void FromXmlString(IToolXmlToObjectHelper helper)
        {
            // Base state loads first. Specific values are applied only when no component is
            // attached, matching what ToXmlString writes.
            base.FromXmlString(helper);

            if (this.MComponent3D == null)
            {
                CompareFromXmlString(helper);
            }
        }

        public override void CompareFromXmlString(String xmlText)
        {
            var helper = new ToolXmlToObjectHelper(xmlText);
            this.CompareFromXmlString(helper);
        }

        public override void CompareFromXmlString(IToolXmlToObjectHelper helper)
        {
            // Each value is applied only if its element exists, and through the public setters, so
            // range checks and component writes run as they do for user edits. Missing elements
            // leave current values in place.
            if (helper.Exists("IsEnabled")) this.Enabled = helper.GetInteger("IsEnabled") == 1 ? true : false;

            if (helper.Exists("ProductOrientation")) this.ProductOrientation = (ProductOrientation)helper.GetInteger("ProductOrientation");
            if (helper.Exists("ProductShape")) this.ProductShape = helper.GetString("ProductShape");
            // The file holds metres. Converting to the current unit here lets the setter convert
            // back to metres.
            if (helper.Exists("MinGapDistance")) this.MinGapDistance = Sym3DistanceUnit.ConvertToCurrentUnit((Double)helper.GetDouble("MinGapDistance"));
            if (helper.Exists("MaxQueueSize")) this.MaxQueueSize = helper.GetInteger("MaxQueueSize");
            if (helper.Exists("DestinationName")) this.DestinationName = helper.GetString("DestinationName");

            // Identifiers are appended to the current list rather than replacing it.
            // Convert.ToInt64 throws FormatException on a non-numeric item.
            var entryComponents = helper.GetXElement("EntryComponents");
            if (entryComponents != null)
            {
                foreach (var item in (entryComponents.Elements().Select((XElement c) => c)))
                {
                    m_entryComponentsIdentifier.Add(Convert.ToInt64(item.Value));
                }
            }

            // Stepped rates and periods are cleared even when the file has none, so an absent
            // block leaves them empty.
            m_SteppedRates.Clear();
            var steppedRates = helper.GetXElement("SteppedRates");
            if (steppedRates != null)
            {
                foreach (var item in steppedRates.Elements().Select((XElement c) => c))
                {
                    ProductScheduleSteppedRate steppedRate = new ProductScheduleSteppedRate();
                    // Rates go straight into the field: they get no PropertyChanged handler and
                    // the component is not written.
                    steppedRate.FromFileXmlString(item);
                    this.m_SteppedRates.Add(steppedRate);
                }
            }

            m_SchedulePeriods.Clear();
            var schedulePeriods = helper.GetXElement("SchedulePeriods");
            if (schedulePeriods != null)
            {
                foreach (var i in (schedulePeriods.Elements().Select((XElement c) => c)))
                {
                    ProductSchedulePeriod schedulePeriod = new ProductSchedulePeriod();
                    schedulePeriod.FromFileXmlString(i);
                    this.m_SchedulePeriods.Add(schedulePeriod);
                }
            }

            // Max is set before min for each dimension. A file min above the current default max
            // can then pass once the file's max is in place; the reverse order could throw against
            // the old max. A file min below the current min is set first as well, so a file max
            // below the current min is then checked against the file's min.
            if (helper.Exists("MinProductLength") && helper.GetDouble("MinProductLength") < Sym3DistanceUnit.ConvertCurrentUnitToMetres(MinProductLength)) this.MinProductLength = Sym3DistanceUnit.ConvertToCurrentUnit((Double)helper.GetDouble("MinProductLength"));
            // Example: with the default length range 0.6–0.8 and a file range of 1.0–1.2, max
            // becomes 1.2 first and min 1.0 then passes. A file range of 0.2–0.3 sets min 0.2 on
            // the guarded line, then max 0.3, then min 0.2 again.
            if (helper.Exists("MaxProductLength")) this.MaxProductLength = Sym3DistanceUnit.ConvertToCurrentUnit((Double)helper.GetDouble("MaxProductLength"));
            if (helper.Exists("MinProductLength")) this.MinProductLength = Sym3DistanceUnit.ConvertToCurrentUnit((Double)helper.GetDouble("MinProductLength"));
            if (helper.Exists("MinProductWidth") && helper.GetDouble("MinProductWidth") < Sym3DistanceUnit.ConvertCurrentUnitToMetres(MinProductWidth)) this.MinProductWidth = Sym3DistanceUnit.ConvertToCurrentUnit((Double)helper.GetDouble("MinProductWidth"));
            if (helper.Exists("MaxProductWidth")) this.MaxProductWidth = Sym3DistanceUnit.ConvertToCurrentUnit((Double)helper.GetDouble("MaxProductWidth"));
            if (helper.Exists("MinProductWidth")) this.MinProductWidth = Sym3DistanceUnit.ConvertToCurrentUnit((Double)helper.GetDouble("MinProductWidth"));
            if (helper.Exists("MinProductHeight") && helper.GetDouble("MinProductHeight") < Sym3DistanceUnit.ConvertCurrentUnitToMetres(MinProductHeight)) this.MinProductHeight = Sym3DistanceUnit.ConvertToCurrentUnit((Double)helper.GetDouble("MinProductHeight"));
            if (helper.Exists("MaxProductHeight")) this.MaxProductHeight = Sym3DistanceUnit.ConvertToCurrentUnit((Double)helper.GetDouble("MaxProductHeight"));
            if (helper.Exists("MinProductHeight")) this.MinProductHeight = Sym3DistanceUnit.ConvertToCurrentUnit((Double)helper.GetDouble("MinProductHeight"));
            // Lateral offsets load in the same order, for the same reason.
            if (helper.Exists("MinLateralOffset") && helper.GetDouble("MinLateralOffset") < Sym3DistanceUnit.ConvertCurrentUnitToMetres(MinLateralOffset)) this.MinLateralOffset = Sym3DistanceUnit.ConvertToCurrentUnit((Double)helper.GetDouble("MinLateralOffset"));
            // Example: with both offsets at 0 and a file range of -0.1 to 0.1, the guarded line
            // sets min to -0.1, then max to 0.1, then min again.
            if (helper.Exists("MaxLateralOffset")) this.MaxLateralOffset = Sym3DistanceUnit.ConvertToCurrentUnit((Double)helper.GetDouble("MaxLateralOffset"));
            if (helper.Exists("MinLateralOffset")) this.MinLateralOffset = Sym3DistanceUnit.ConvertToCurrentUnit((Double)helper.GetDouble("MinLateralOffset"));


            if (helper.Exists("IsEnabled")) this.Enabled = helper.GetInteger("IsEnabled") == 1 ? true : false;

            if (helper.Exists("ProfileType")) this.ProfileType = (ProfileType)helper.GetInteger("ProfileType");
            // Times go to the Long properties, which set only the fields; the DateTime setters
            // store nothing without a component.
            if (helper.Exists("StartTime")) this.StartTimeLong = helper.GetLong("StartTime");
            if (helper.Exists("EndTime")) this.EndTimeLong = helper.GetLong("EndTime");
            if (helper.Exists("TotalProducts")) this.TotalProducts = helper.GetDouble("TotalProducts");

            if (helper.Exists("IsMaxProductsEnabled")) this.MaxProductsEnabled = helper.GetInteger("IsMaxProductsEnabled") == 1 ? true : false;
            if (helper.Exists("MaxProducts")) this.MaxProducts = helper.GetUInteger("MaxProducts");
            if (helper.Exists("Angle")) this.Angle = helper.GetDouble("Angle");
            if (helper.Exists("EnsureProductFitEquipment")) this.EnsureProductFitEquipment = helper.GetInteger("EnsureProductFitEquipment") == 1 ? true : false;
            if (helper.Exists("LoopSteppedRates")) this.LoopSteppedRates = helper.GetInteger("LoopSteppedRates") == 1 ? true : false;
            // The insert distance makes the same metres-to-current-unit round trip as the sizes.
            if (helper.Exists("InsertDistance")) this.InsertDistance = Sym3DistanceUnit.ConvertToCurrentUnit((Double)helper.GetDouble("InsertDistance"));
            if (helper.Exists("Friction")) this.Friction = helper.GetDouble("Friction");
            if (helper.Exists("Mass")) this.Mass = helper.GetDouble("Mass");
            // The base class's handling runs last, after every specific property has been set.
            base.CompareFromXmlString(helper);
        }
        #endregion

        #region SUB FUNCTIONS
        /// <summary>
        /// Accepts an empty string, or comma-separated tokens that are each a whole number or two
        /// whole numbers joined by one hyphen. "1, 3, 5-12" passes, while "1,,2", "5-", "-5" and
        /// "1-2-3" fail. A null text throws at text.Length.
        /// </summary>
        private Boolean CheckDestinationStr(String text)
        {
            // split into tokens and check them out
            if (text.Length == 0)
            {
                // there will be no destinated
                return true;
            }

            Boolean result = true;
            // Splitting on commas keeps empty pieces, so "1," yields an empty second token that
            // fails.
            List<String> tokens = new List<string>(text.Split(",".ToCharArray()));
            foreach (String token in tokens)
            {
                String str_num = token.Trim();
                if (str_num.Length == 0)
                {
                    result = false;
                    break;
                }

                // it might be a range
                if (str_num.Contains("-"))
                {
                    // A hyphenated token is split again, and more than two parts fails. Each part
                    // is trimmed, must contain no inner space and must parse as Int64. The two
                    // ends are not compared, so "12-5" passes.
                    List<String> rangeTokens = new List<string>(str_num.Split("-".ToCharArray()));
                    if (rangeTokens.Count > 2)
                    {
                        result = false;
                        break;
                    }

                    foreach (String range in rangeTokens)
                    {
                        String str_sub = range.Trim();
                        if (str_sub.Length == 0)
                        {
                            // This break leaves only the inner loop, but result stays false and is
                            // never reset, so the method still returns false.
                            result = false;
                            break;
                        }

                        // contains space
                        if (str_sub.Contains(" "))
                        {
                            result = false;
                            break;
                        }

                        Int64 destination = 0;
                        Boolean success = Int64.TryParse(str_sub, out destination);
                        if (success == false)
                        {
                            result = false;
                            break;
                        }
                    }
                }
                else
                {
                    // contains space
                    if (str_num.Contains(" "))
                    {
                        // Inner spaces such as "1 2" make the token fail; leading and trailing
                        // spaces were already trimmed.
                        result = false;
                        break;
                    }

                    Int64 destination = 0;
                    // Int64.TryParse also accepts a leading plus sign, so "+7" passes.
                    Boolean success = Int64.TryParse(str_num, out destination);
                    if (success == false)
                    {
                        result = false;
                        break;
                    }
                }
            }

            return result;
        }


        /// <summary>
        /// Runs when shapes are removed from the manager. If any removed object has the current
        /// shape's name, ProductShape is set to empty through its setter, which also updates the
        /// component and listeners. Each element must be an IBaseObject, or the foreach cast throws
        /// InvalidCastException.
        /// </summary>
        private void ProductShapeManager_OnObjectsRemoved(ICollection value)
        {
            foreach (IBaseObject obj in value)
            {
                if (obj.Name == this.ProductShape)
                {
                    this.ProductShape = "";
                    break;
                }
            }
        }

        private void ProductShape_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change to Name matters here; nameof(Name) is the string "Name".
            if (e.PropertyName != nameof(Name))
            {
                return;
            }

            var productShape = sender as Talnedor.IProductShape;
            if (productShape != null)
            {
                if (this.MComponent3D == null)
                {
                    return;
                }

                // The new name is written straight to the component, so the stored name follows a
                // rename. The field m_productShape is not updated, and nothing happens without a
                // component.
                this.MComponent3D.SetPropertyString("productShape", productShape.Name);
                NotifyPropertyChanged("ProductShape");
            }
        }

        private void SteppedRate_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A change inside one rate reassigns the field to SteppedRates, whose setter writes
            // the whole collection to the component and raises the notification.
            this.SteppedRates = this.m_SteppedRates;
        }

        private void SteppedRate_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Added items get the item-level handler and removed items lose it, so edits to rates
            // in the collection keep reaching the component. Other actions, such as Reset or
            // Replace, change no handlers.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                // Items are cast to ProductScheduleSteppedRate, so any other
                // IProductScheduleSteppedRate type throws InvalidCastException here.
                foreach (object newItem in e.NewItems)
                {
                    ((ProductScheduleSteppedRate)newItem).PropertyChanged += SteppedRate_PropertyChanged;
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach(var oldItem in e.OldItems)
                {
                    ((ProductScheduleSteppedRate)oldItem).PropertyChanged -= SteppedRate_PropertyChanged;
                }
            }

            // Whatever the action, the full collection is written back afterwards.
            this.SteppedRates = this.m_SteppedRates;
        }
        #endregion

        #region UNDO/REDO
        /// <summary>
        /// Reapplies or reverts a recorded edit for the three property names handled here; every
        /// other name goes to the base.
        /// </summary>
        public override void ApplyUndoableChange(IUndoableChange change, String propertyName, UndoEditMode mode)
        {
            switch (propertyName)
            {
                case "EntryComponents":
                    {
                        // The recorded value is an XML string whose entries are parsed as Guid and
                        // resolved through BaseProject. The result goes through the
                        // EntryComponents setter, which writes identifiers and notifies.
                        var entryComponents = (String)change.GetEditValue(mode);
                        this.EntryComponents = this.EntryComponentsFromXml(entryComponents);
                    }
                    break;

                case "ProfileType":
                    {
                        // The recorded value is unboxed straight to ProfileType and sent through
                        // the setter.
                        this.ProfileType = (ProfileType)change.GetEditValue(mode);
                    }
                    break;

                case "SteppedRates":
                    {
                        var steppedRates = (String)change.GetEditValue(mode);
                        // Rates are rebuilt in the field only. Whether the component receives them
                        // depends on the collection handler attached by an earlier SteppedRates
                        // read.
                        this.SteppedRatesFromXml(steppedRates);
                    }
                    break;

                default:
                    base.ApplyUndoableChange(change, propertyName, mode);
                    break;
            }
        }

        public override IUndoableEdit MakeUndoableEdit(String propertyName, Object newValue)
        {
            // Only SteppedRates gets a custom edit, whose value is XML from SteppedRatesToXml so
            // ApplyUndoableChange can parse it back. A newValue of another type becomes null
            // through as, and yields an empty string.
            var result = new UndoableEdit();

            switch (propertyName)
            {
                case "SteppedRates":
                    {
                        result.EditType = UndoableEditType.ExtendedEquipmentPlugin;
                        result.PropertyValue = SteppedRatesToXml(newValue as ObservableCollection<IProductScheduleSteppedRate>);
                    }
                    break;

                default:
                    // Other properties return the base edit directly, and the result object
                    // created above is discarded.
                    return base.MakeUndoableEdit(propertyName, newValue);
            }

            return result;
        }

        private List<IBaseEquipment> EntryComponentsFromXml(String xml)
        {
            var entryComponents = new List<IBaseEquipment>();
            var helper = new ToolXmlToObjectHelper(xml);
            // A null root gives an empty list.
            if (helper.RootElement != null)
            {
                foreach (var nodeElement in helper.RootElement.Elements())
                {
                    try
                    {
                        // Each child's text must parse as a Guid. Parse errors and any exception
                        // from the lookup are swallowed, dropping that entry, and objects that are
                        // not equipment are skipped.
                        Guid entryGuid = Guid.Parse(nodeElement.Value);
                        IBaseEquipment entry = BaseProject.GetObjectById(entryGuid) as IBaseEquipment;
                        if (entry != null)
                        {
                            entryComponents.Add(entry);
                        }
                    }
                    catch (Exception) { }
                }
            }
            return entryComponents;
        }

        private void SteppedRatesFromXml(String xmlText)
        {
            var helper = new ToolXmlToObjectHelper(xmlText);
            // The field is cleared and refilled in place. If the SteppedRates getter has attached
            // SteppedRate_CollectionChanged to it, the Clear and each Add run that handler, which
            // hooks new items and writes the collection to the component.
            this.m_SteppedRates.Clear();
            if (helper.RootElement != null)
            {
                foreach (var item in (helper.RootElement.Elements().Select((XElement c) => c)))
                {
                    ProductScheduleSteppedRate steppedRate = new ProductScheduleSteppedRate();
                    steppedRate.FromFileXmlString(item);
                    this.m_SteppedRates.Add(steppedRate);
                }
            }
        }

        /// <summary>
        /// Static, so saving and undo share one format: a SteppedRates element with one Item line
        /// per rate from ToFileXmlString. SteppedRatesFromXml and CompareFromXmlString read it
        /// back, and null input returns an empty string.
        /// </summary>
        public static string SteppedRatesToXml(ObservableCollection<IProductScheduleSteppedRate> m_SteppedRates)
        {
            var xmlString = new StringBuilder();
            if (m_SteppedRates != null)
            {
                xmlString.AppendLine("<SteppedRates>");
                foreach (var steppedRate in m_SteppedRates)
                {
                    xmlString.AppendLine("<Item>" + steppedRate.ToFileXmlString() + "</Item>");
                }
                xmlString.AppendLine("</SteppedRates>");
            }

            return xmlString.ToString();
        }
        #endregion
    }
}
