/*
 * Models a handler group, a non-visual piece of equipment whose settings are kept in MComponent3D
 * when one is attached and in private fields otherwise. The settings are the enabled flag, the
 * number of handlers, the handling times, the lateral offset, the rule and the move-from and
 * move-to equipment lists. The component-backed properties check MComponent3D first, and most
 * setters validate, update the field and the component, then raise NotifyPropertyChanged.
 * ToXmlString writes the fields only when no component exists, and the FromXmlString overloads
 * lead into CompareFromXmlString, which reads the same element names back through the validating
 * setters. Undo of the two lists goes through MoveListFromXmlString, while runtime counters and
 * the Enable and Disable actions come from or go to the component.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.Data.SqlClient;
using System.Xml;
using FENRATRA.Talnedor.Attributes;
using System.ComponentModel;
using System.Windows.Media.Media3D;
using FENRATRA.Attributes;

namespace FENRATRA.Talnedor.Equipment
{
    ///
    /// Equipment representing a handler group.
    ///
    [Sym3Equipment("HandlerGroup", "HandlerGroup", "Handler Group", "Icon_Equipment_HandlerGroup")]
    [Sym3Product(Sym3SuiteProduct.SymMax)]
    [Sym3Toolbox]
    [SupportsUserProperties("Handler Group", "HandlerGroup")]
    public class HandlerGroup : EquipmentBase, IHandlerGroup
    {
        #region Properties
        /// <summary>
        /// Same text that the ModuleName and SubTypeName getters and the TypeName fallback return
        /// as literals.
        /// </summary>
        private const string MODULE_NAME = "HandlerGroup";

        private const string TYPE_NAME = "HandlerGroup";

        /// <summary>
        /// Returned by DisplayTypeName when no TypeEquipment is assigned.
        /// </summary>
        private const string DISPLAY_NAME = "Handler Group";

        /// <summary>
        /// Fallback values that the getters read while MComponent3D is null; the setters update
        /// them even when a component exists, so each holds the last value assigned.
        /// </summary>
        private bool m_enabled = true;

        private double m_maxHandlingTime = 15;

        private double m_meanHandlingTime = 10;

        /// <summary>
        /// The defaults 10, 10 and 15 satisfy Min &lt;= Mean &lt;= Max, which the three
        /// handling-time setters check against each other.
        /// </summary>
        private double m_minHandlingTime = 10;

        private int m_noOfHandlers = 1;

        /// <summary>
        /// Held in metres; LateralOffset converts to and from the current distance unit.
        /// </summary>
        private double m_lateralOffset = 0;

        /// <summary>
        /// Written as the Rule element when there is no component; it is separate from the
        /// component's ruleId that the Rule property reads.
        /// </summary>
        private long m_ruleIdentifier = 0;

        /// <summary>
        /// Identifier lists used only by the XML methods and the identifier properties; MoveFrom
        /// and MoveTo never consult them.
        /// </summary>
        private List<long> m_moveFromIdentifier = new List<long>();

        private List<long> m_moveToIdentifier = new List<long>();
        #endregion

        #region Constructors
        ///
        /// Constructor to create a HandlerGroup object outside of a project.
        ///
        /// The project that this object will be bound to.
        public HandlerGroup(IBaseProject project)
            : base(project)
        {
        }

        ///
        /// Constructor to create a HandlerGroup object from an XML string.
        ///
        /// The project that this object will be bound to.
        /// A string describing this object in XML format.
        public HandlerGroup(IBaseProject project, string xml)
            : base(project, xml)
        {
        }

        ///
        /// Constructor to create a HandlerGroup object with given name and identifier.
        ///
        /// The project that this object will be bound to.
        /// The name of this object.
        /// The unique identifier for this object.
        public HandlerGroup(IBaseProject project, string name, long identifier)
            : base(project, name, identifier, 0u)
        {
        }
        #endregion

        #region Common Properties
        ///
        /// The name of the HandlerGroup module.
        ///
        /// Always returns "HandlerGroup".
        [System.ComponentModel.Browsable(false)]
        public override string ModuleName
        {
            get
            {
                return "HandlerGroup";
            }
        }

        ///
        /// The type name of this equipment.
        ///
        /// If the type is not assigned, return "HandlerGroup"; else attempt to retrieve the type name from parent object automatically.
        public override string TypeName
        {
            get
            {
                // With no type assigned the fixed name is used; a type implementing
                // ITypeMyEquipment gives its Name, and any other type its ComponentTypeName.
                if (TypeEquipment == null)
                {
                    return "HandlerGroup";
                }
                if (TypeEquipment is ITypeMyEquipment)
                {
                    return TypeEquipment.Name;
                }
                return TypeEquipment.ComponentTypeName;
            }
        }

        /// <summary>
        /// Fixed value, unlike TypeName, which follows the assigned TypeEquipment.
        /// </summary>
        public override string SubTypeName
        {
            get
            {
                return "HandlerGroup";
            }
        }

        ///
        /// Display type name of this equipment (TypeName is for internal usage).
        ///
        /// This returns the display type name directly from the TypeEquipment object.
        public override string DisplayTypeName
        {
            get
            {
                if (TypeEquipment == null)
                {
                    return DISPLAY_NAME;
                }
                // Returns the type's Name whether or not it implements ITypeMyEquipment, unlike
                // TypeName.
                return TypeEquipment.Name;
            }
        }

        [Browsable(false)]
        public override object Image16
        {
            get
            {
                return Talnedor.Properties.Resources.Equipment_HandlerGroup_16;
            }
        }

        [Browsable(false)]
        public override object Image32
        {
            get
            {
                return Talnedor.Properties.Resources.Equipment_HandlerGroup_32;
            }
        }

        [Browsable(false)]
        public override bool HasVisual
        {
            get
            {
                // The group has no 3D visual whatever the component state, which fits the
                // placement properties being hidden further down.
                return false;
            }
        }

        /// <summary>
        /// Overridden only to attach Browsable(false), hiding the inherited property from property
        /// grids; get and set keep the base behaviour.
        /// </summary>
        [Browsable(false)]
        public override bool Selectable
        {
            get
            {
                return base.Selectable;
            }
            set
            {
                base.Selectable = value;
            }
        }

        [Browsable(false)]
        public override bool DisplayBackFace
        {
            get
            {
                return base.DisplayBackFace;
            }
            set
            {
                base.DisplayBackFace = value;
            }
        }
        #endregion

        #region Screen 1 properties 

        ///
        /// The list of From Locations for moving product to this Handler Group.
        ///
        [Browsable(true)]
        [Category("General")]
        [DisplayName("Move From")]
        [UnmanagedAttribute("locations")]
        [Sym3Editor("Component3DSelector", new string[] { "Transport Interface" })]
        public List<IBaseEquipment> MoveFrom
        {
            get
            {
                // Rebuilt on every get from the component's "locations" collection, so editing the
                // returned list changes nothing; assign a new list through the setter to store
                // changes.
                List<IBaseEquipment> moveList = new List<IBaseEquipment>();
                if (MComponent3D == null)
                {
                    // Without a component the result is empty, even if m_moveFromIdentifier holds
                    // identifiers.
                    return moveList;
                }

                var components = MComponent3D.GetPropertyCollection("locations", true);
                foreach (string c in components)
                {
                    long identifier;
                    // Non-numeric entries and identifiers with no equipment in the project are
                    // dropped, so the result can be shorter than the stored collection.
                    if (!long.TryParse(c, out identifier))
                    {
                        continue;
                    }
                    IBaseEquipment baseEquipment = Sym3Project.Equipment.GetByIdentifier(identifier);
                    if (baseEquipment != null)
                    {
                        moveList.Add(baseEquipment as IBaseEquipment);
                    }
                }
                return moveList;
            }
            set
            {
                // Without a component the assignment is ignored and no change notification is
                // raised.
                if (MComponent3D == null)
                {
                    return;
                }

                List<long> identifierList = new List<long>();
                // value must not be null; each item contributes only its Identifier, in list
                // order, and duplicates are kept.
                foreach (IBaseEquipment be in value)
                {
                    identifierList.Add(be.Identifier);
                }
                MComponent3D.SetPropertyCollection("locations", from val in identifierList select (object)val, true);
                NotifyPropertyChanged("MoveFrom");
            }
        }

        /// <summary>
        /// Plain field accessor for the no-component case; it shares the "Move From" label with
        /// MoveFrom, validates nothing and raises no notification.
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [DisplayName("Move From")]
        public List<long> MoveFromIdentifier
        {
            get
            {
                return m_moveFromIdentifier;
            }
            set
            {
                // Stores the reference as given; ToXmlString skips a null list, but
                // CompareFromXmlString appends to it, so loading needs a list in place.
                m_moveFromIdentifier = value;
            }
        }

        ///
        /// The list of To Locations for moving product to this Handler Group.
        ///
        [Browsable(true)]
        [Category("General")]
        [DisplayName("Move To")]
        [UnmanagedAttribute("moveToLocations")]
        [Sym3Editor("Component3DSelector", new string[] { "Transport Interface" })]
        public List<IBaseEquipment> MoveTo
        {
            get
            {
                // Works like MoveFrom but over the "moveToLocations" collection, with the same
                // dropping of unparsable or unknown identifiers.
                List<IBaseEquipment> moveList = new List<IBaseEquipment>();
                if (MComponent3D == null)
                {
                    return moveList;
                }

                var components = MComponent3D.GetPropertyCollection("moveToLocations", true);
                foreach (string c in components)
                {
                    long identifier;
                    if (!long.TryParse(c, out identifier))
                    {
                        continue;
                    }
                    IBaseEquipment baseEquipment = Sym3Project.Equipment.GetByIdentifier(identifier);
                    if (baseEquipment != null)
                    {
                        moveList.Add(baseEquipment as IBaseEquipment);
                    }
                }
                return moveList;
            }
            set
            {
                // Ignored without a component; value must not be null, and only identifiers are
                // stored.
                if (MComponent3D == null)
                {
                    return;
                }

                List<long> identifierList = new List<long>();
                foreach (IBaseEquipment be in value)
                {
                    identifierList.Add(be.Identifier);
                }
                MComponent3D.SetPropertyCollection("moveToLocations", from val in identifierList select (object)val, true);
                NotifyPropertyChanged("MoveTo");
            }
        }

        /// <summary>
        /// Field accessor for the no-component case, serialised as the MoveTo element; no
        /// validation or notification.
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [DisplayName("Move To")]
        public List<long> MoveToIdentifier
        {
            get
            {
                return m_moveToIdentifier;
            }
            set
            {
                m_moveToIdentifier = value;
            }
        }

        ///
        /// The time that the handlers start for the day. The handlers will not work before this time.
        ///
        [Browsable(false)]
        [Category("General")]
        [DisplayName("Start Time")]
        [Sym3AlwaysRevert]
        public DateTime StartTime
        {
            get
            {
                if (MComponent3D == null)
                {
                    // Without a component the current date and time are returned, not a time of
                    // day.
                    return DateTime.Now;
                }
                // The stored tick count becomes a DateTime on the first day of year 1, so only the
                // time of day carries meaning; for example, 9:00 is stored as 324000000000 ticks.
                return new DateTime(MComponent3D.GetPropertyInt64("startTime"));
            }
            set
            {
                // 863990000000 is 86399 seconds times 10,000,000 ticks per second, which is
                // 23:59:59; any value carrying a date part beyond that first day falls outside.
                // The check runs before the component check, so it applies with or without a
                // component.
                if (value.Ticks < 0 || value.Ticks > 863990000000L)
                {
                    ThrowExceptionForUI("value outside of range [0 ~ 23:59:59]");
                }
                // There is no local field, so without a component an in-range value is discarded
                // and no notification is raised.
                if (MComponent3D == null)
                {
                    return;
                }
                MComponent3D.SetPropertyInt64("startTime", value.Ticks);
                NotifyPropertyChanged("StartTime");
            }
        }

        ///
        /// The time that the handlers end for the day. The handlers will not work after this time.
        ///
        [Browsable(false)]
        [Category("General")]
        [DisplayName("End Time")]
        [Sym3AlwaysRevert]
        public DateTime EndTime
        {
            get
            {
                if (MComponent3D == null)
                {
                    return DateTime.Now;
                }
                return new DateTime(MComponent3D.GetPropertyInt64("endTime"));
            }
            set
            {
                // Same range as StartTime; nothing compares EndTime with StartTime.
                if (value.Ticks < 0 || value.Ticks > 863990000000L)
                {
                    ThrowExceptionForUI("value outside of range [0 ~ 23:59:59]");
                }
                if (MComponent3D == null)
                {
                    return;
                }
                MComponent3D.SetPropertyInt64("endTime", value.Ticks);
                NotifyPropertyChanged("EndTime");
            }
        }

        ///
        /// The number of handlers working in the group.
        ///
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("Number of Handlers")]
        [Sym3Watchable(true, Sym3WatchableType.Read)]
        [Unmanaged("numberOfPersonnel")]
        [Sym3ExportImport]
        [Description("Number of handlers working in the group (as specified by the user)")]
        public int NoOfHandlers
        {
            get
            {
                if (MComponent3D == null)
                {
                    return m_noOfHandlers;
                }
                return MComponent3D.GetPropertyInteger("numberOfPersonnel");
            }
            set
            {
                // Zero and negative counts are reported through ThrowExceptionForUI.
                if (value <= 0)
                {
                    ThrowExceptionForUI("Number of Handlers must > 0");
                }
                // The field is updated even when a component exists, keeping it equal to the last
                // assigned value.
                this.m_noOfHandlers = value;
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyInteger("numberOfPersonnel", value);
                }
                NotifyPropertyChanged("NoOfHandlers");
            }
        }

        ///
        /// Flag to set if this component is enabled or not.
        ///
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("Enabled")]
        [Unmanaged("isEnabled")]
        [Sym3ExportImport]
        public bool Enabled
        {
            get
            {
                if (MComponent3D == null)
                {
                    return m_enabled;
                }
                // Reports the component's flag, which the Enable and Disable actions may change
                // without touching m_enabled.
                return MComponent3D.GetPropertyBoolean("isEnabled");
            }
            set
            {
                this.m_enabled = value;
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyBoolean("isEnabled", value);
                }
                NotifyPropertyChanged("Enabled");
            }
        }

        ///
        /// The minimum time to take to pick up, handle and release a product.
        ///
        /// If the value given is invalid.
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("Min. Handling Time")]
        [Unmanaged("minHandlingTime")]
        [Sym3ExportImport]
        public double MinHandlingTime
        {
            get
            {
                if (MComponent3D == null)
                {
                    return m_minHandlingTime;
                }
                return MComponent3D.GetPropertyDouble("minHandlingTime");
            }
            set
            {
                // Checked against the current Max and Mean as read through their getters, which
                // means from the component when one exists. With the defaults 10/10/15, setting
                // Min to 12 fails because 12 > Mean 10, so Mean must be raised first.
                if (value > MaxHandlingTime || value > MeanHandlingTime)
                {
                    ThrowExceptionForUI("Min. Handling Time must <= Max/Mean Handling Time");
                }
                if (value < 0.0)
                {
                    ThrowExceptionForUI("Min. Handling Time must >= 0");
                }
                // 24 * 60 * 60 evaluates to 86400, the upper bound named in the message and shared
                // by all three handling times.
                if (value > 24 * 60 * 60)
                {
                    ThrowExceptionForUI("Min. Handling Time must <= 86400");
                }
                this.m_minHandlingTime = value;
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("minHandlingTime", value);
                }
                NotifyPropertyChanged("MinHandlingTime");
            }
        }

        ///
        /// The maximum time to take to pick up, handle and release a product.
        ///
        /// If the value given is invalid.
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("Max. Handling Time")]
        [Unmanaged("maxHandlingTime")]
        [Sym3ExportImport]
        public double MaxHandlingTime
        {
            get
            {
                if (MComponent3D == null)
                {
                    return m_maxHandlingTime;
                }
                return MComponent3D.GetPropertyDouble("maxHandlingTime");
            }
            set
            {
                // With the defaults 10/10/15, a Max of 8 fails because 8 < Mean 10, so Min and
                // Mean must be lowered first.
                if (value < MinHandlingTime || value < MeanHandlingTime)
                {
                    ThrowExceptionForUI("Max. Handling Time must >= Min/Mean Handling Time");
                }
                if (value < 0.0)
                {
                    ThrowExceptionForUI("Max. Handling Time must >= 0");
                }
                if (value > 24 * 60 * 60)
                {
                    ThrowExceptionForUI("Max. Handling Time must <= 86400");
                }
                this.m_maxHandlingTime = value;
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("maxHandlingTime", value);
                }
                NotifyPropertyChanged("MaxHandlingTime");
            }
        }

        ///
        /// The mean handling time
        ///
        /// If the value given is out of the valid range.
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("Mean Handling Time")]
        [Unmanaged("meanHandlingTime")]
        [Sym3ExportImport]
        public double MeanHandlingTime
        {
            get
            {
                if (MComponent3D == null)
                {
                    return m_meanHandlingTime;
                }
                return MComponent3D.GetPropertyDouble("meanHandlingTime");
            }
            set
            {
                // Mean must lie within [Min, Max]; with the defaults any value from 10 to 15 is
                // accepted, so a smaller Mean needs Min lowered first.
                if (value > MaxHandlingTime)
                {
                    ThrowExceptionForUI("Mean Handling Time must <= Max. Handling Time");
                }
                if (value < MinHandlingTime)
                {
                    ThrowExceptionForUI("Mean Handling Time must >= Min. Handling Time");
                }
                if (value < 0.0)
                {
                    ThrowExceptionForUI("Mean Handling Time must >= 0");
                }
                if (value > 24 * 60 * 60)
                {
                    ThrowExceptionForUI("Mean Handling Time must <= 86400");
                }
                this.m_meanHandlingTime = value;
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("meanHandlingTime", value);
                }
                NotifyPropertyChanged("MeanHandlingTime");
            }
        }

        ///
        /// The lateral offset from the conveyors to pick up product from.
        ///
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("LateralOffset")]
        [Unmanaged("lateralOffset")]
        public double LateralOffset
        {
            get
            {
                if (MComponent3D == null)
                {
                    // Both paths convert the stored metres into the current distance unit on every
                    // get.
                    return Sym3DistanceUnit.ConvertToCurrentUnit(m_lateralOffset);
                }
                return Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("lateralOffset"));
            }
            set
            {
                // Converted once to metres, so the field and the component always hold metres;
                // there is no range check, and negative offsets are accepted.
                double mValue = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
                m_lateralOffset = mValue;
                if (MComponent3D != null)
                {
                    MComponent3D.SetPropertyDouble("lateralOffset", mValue);
                }
                NotifyPropertyChanged("LateralOffset");
            }
        }

        ///
        /// The rule which the Handler group has.
        /// This rule dictates the movement logic for products.
        ///
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("Rule")]
        [Unmanaged("ruleId")]
        [Sym3ExportImport]
        [Sym3Editor("Component3DEditor", new string[] { "FENRATRA.IRule.1" })]
        public IBaseEquipment Rule
        {
            get
            {
                if (MComponent3D == null)
                {
                    // Without a component this is null, regardless of RuleIdentifier.
                    return null;
                }
                // Whatever GetByIdentifier returns for the stored identifier is returned,
                // including for the 0 written when the rule is cleared.
                long identifier = MComponent3D.GetPropertyInt64("ruleId");
                return Sym3Project.Equipment.GetByIdentifier(identifier);
            }
            set
            {
                if (MComponent3D == null)
                {
                    return;
                }
                // A null rule is stored as identifier 0.
                MComponent3D.SetPropertyInt64("ruleId", ((value != null) ? value.Identifier : 0));
                NotifyPropertyChanged("Rule");
            }
        }

        /// <summary>
        /// Field accessor serialised as the Rule element when there is no component; it shares the
        /// "Rule" label with Rule and has no validation or notification.
        /// </summary>
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("Rule")]
        public long RuleIdentifier
        {
            get
            {
                return m_ruleIdentifier;
            }
            set
            {
                m_ruleIdentifier = value;
            }
        }

        #endregion

        #region Watchable Properties

        ///
        /// The current number of handlers handling a product.
        ///
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("Busy Handlers")]
        [Sym3Watchable(true, Sym3WatchableType.Read)]
        [Unmanaged("numberOfBusyHandlers")]
        [Sym3AlwaysRevert]
        [Description("Number of handlers currently handling a product")]
        public int BusyHandlers
        {
            get
            {
                if (MComponent3D == null)
                {
                    // These runtime counters are kept only by the component; without one they
                    // report 0, and none of them has a setter.
                    return 0;
                }

                return MComponent3D.GetPropertyInteger("numberOfBusyHandlers");
            }
        }

        ///
        /// The current number of products on all of the "From" conveyors (i.e. the pile of products waiting to be handled).
        ///
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("Products Waiting")]
        [Sym3Watchable(true, Sym3WatchableType.Read)]
        [Unmanaged("numberOfItemsWaiting")]
        [Sym3AlwaysRevert]
        [Description("Number of products currently on all the From conveyors")]
        public int ProductsWaiting
        {
            get
            {
                if (MComponent3D == null)
                {
                    // Same zero fallback as BusyHandlers.
                    return 0;
                }
                return MComponent3D.GetPropertyInteger("numberOfItemsWaiting");
            }
        }

        ///
        /// The cumulative number of "missed" items, i.e. the number of products that have left the "From" conveyors but were not "handled" because the handlers were busy.
        ///
        [Browsable(true)]
        [Category("Kinematics")]
        [DisplayName("Missed Products")]
        [Sym3Watchable(true, Sym3WatchableType.Read)]
        [Unmanaged("numberOfItemsMissed")]
        [Sym3AlwaysRevert]
        [Description("Number of products that have left the From conveyors and therefore been \"missed\" by the handlers because they were busy")]
        public int MissedProducts
        {
            get
            {
                if (MComponent3D == null)
                {
                    // Cumulative count kept by the component; 0 without one.
                    return 0;
                }
                return MComponent3D.GetPropertyInteger("numberOfItemsMissed");
            }
        }

        #endregion

        #region Runnable Methods
        ///
        /// Enables the HandlerGroup.
        ///
        [ComponentAction("Enable", Sym3SuiteProduct.SymMax)]
        public void ActionEnable()
        {
            // ActionExecutionBefore runs first with the method and action names, then the
            // component performs the action. MComponent3D is used without a null check, so a
            // component must be attached.
            ActionExecutionBefore("ActionEnable", "Enable");
            MComponent3D.PerformComponentAction("Enable");
        }

        ///
        /// Disables the HandlerGroup.
        ///
        [ComponentAction("Disable", Sym3SuiteProduct.SymMax)]
        public void ActionDisable()
        {
            ActionExecutionBefore("ActionDisable", "Disable");
            // Only the component is told; m_enabled is not changed by this action.
            MComponent3D.PerformComponentAction("Disable");
        }
        #endregion

        #region Additional Overrides
        /// <summary>
        /// Pass-through overrides that only add Browsable(false), hiding placement, offset and
        /// operation-mode properties from property grids for this non-visual equipment.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public override double X
        {
            get { return base.X; }
            set { base.X = value; }
        }
        [System.ComponentModel.Browsable(false)]
        public override double Y
        {
            get { return base.Y; }
            set { base.Y = value; }
        }
        [System.ComponentModel.Browsable(false)]
        public override double Z
        {
            get { return base.Z; }
            set { base.Z = value; }
        }
        [System.ComponentModel.Browsable(false)]
        public override double Direction
        {
            get { return base.Direction; }
            set { base.Direction = value; }
        }
        [System.ComponentModel.Browsable(false)]
        public override double Tilt
        {
            get { return base.Tilt; }
            set { base.Tilt = value; }
        }
        [System.ComponentModel.Browsable(false)]
        public override double Roll
        {
            get { return base.Roll; }
            set { base.Roll = value; }
        }
        [System.ComponentModel.Browsable(false)]
        public override double XOffset
        {
            get { return base.XOffset; }
            set { base.XOffset = value; }
        }
        [System.ComponentModel.Browsable(false)]
        public override double YOffset
        {
            get { return base.YOffset; }
            set { base.YOffset = value; }
        }
        [System.ComponentModel.Browsable(false)]
        public override double ZOffset
        {
            get { return base.ZOffset; }
            set { base.ZOffset = value; }
        }
        [System.ComponentModel.Browsable(false)]
        public override double DirectionOffset
        {
            get { return base.DirectionOffset; }
            set { base.DirectionOffset = value; }
        }
        [System.ComponentModel.Browsable(false)]
        public override double TiltOffset
        {
            get { return base.TiltOffset; }
            set { base.TiltOffset = value; }
        }
        [System.ComponentModel.Browsable(false)]
        public override double RollOffset
        {
            get { return base.RollOffset; }
            set { base.RollOffset = value; }
        }
        [System.ComponentModel.Browsable(false)]
        public override string OperationMode
        {
            get { return base.OperationMode; }
            set { base.OperationMode = value; }
        }
        #endregion

        #region Xml Serialise / Deserialise

        ///
        /// Save this object in XML format (type, name and other Talnedor-specific properties only).
        ///
        /// An XML string that contains the properties of this object.
        public override string ToXmlString()
        {
            // Falls back to 0 when the object is not in a project.
            int version = 0;
            if (Sym3Project != null)
            {
                version = Sym3Project.CurrentProjectVersion;
            }
            // Name is escaped with SecurityElement.Escape so characters such as & or < stay valid
            // XML; TypeName is inserted as is.
            string xmlString = string.Format("<Component3D type=\"{0}\" name=\"{1}\" version=\"{2}\">\n", TypeName, System.Security.SecurityElement.Escape(Name), version);
            // The base properties are nested inside this Component3D element, ahead of the local
            // ones.
            xmlString += base.ToXmlString();
            // If Component3D is null, serialise the local parameters directly.
            if (MComponent3D == null)
            {
                // A null list writes no element, while an empty list writes an empty MoveFrom
                // element.
                if (m_moveFromIdentifier != null)
                {
                    xmlString += "<MoveFrom>\n";
                    foreach (long moveFromIdentifier in m_moveFromIdentifier)
                    {
                        // For example, identifiers 12 and 40 produce <MoveFrom>, <Item>12</Item>,
                        // <Item>40</Item> and </MoveFrom> on separate lines.
                        xmlString += "<Item>" + moveFromIdentifier + "</Item>\n";
                    }
                    xmlString += "</MoveFrom>\n";
                }

                if (m_moveToIdentifier != null)
                {
                    xmlString += "<MoveTo>\n";
                    foreach (long moveToIdentifier in m_moveToIdentifier)
                    {
                        xmlString += "<Item>" + moveToIdentifier + "</Item>\n";
                    }
                    xmlString += "</MoveTo>\n";
                }

                // Element names must match those that CompareFromXmlString looks up; Enabled is
                // written as 1 or 0 because it is read back with GetInteger and compared to 1.
                ToolXmlFormatterHelper toolXmlFormatterHelper = new ToolXmlFormatterHelper();
                toolXmlFormatterHelper.AddElement("IsEnabled", Enabled ? 1 : 0);
                toolXmlFormatterHelper.AddElement("NumberOfHandlers", NoOfHandlers);
                toolXmlFormatterHelper.AddElement("MinHandlingTime", MinHandlingTime);
                toolXmlFormatterHelper.AddElement("MaxHandlingTime", MaxHandlingTime);
                toolXmlFormatterHelper.AddElement("MeanHandlingTime", MeanHandlingTime);
                // LateralOffset returns the current unit, so it is converted back to metres, which
                // CompareFromXmlString expects.
                toolXmlFormatterHelper.AddElement("LateralOffset", Sym3DistanceUnit.ConvertCurrentUnitToMetres(LateralOffset));
                toolXmlFormatterHelper.AddElement("Rule", RuleIdentifier);
                // String concatenation calls the helper's ToString to obtain the element text.
                xmlString += toolXmlFormatterHelper;
            }

            xmlString += "</Component3D>\n";
            return xmlString;
        }

        ///
        /// Saves the given IBaseEquipment list to an XML string.
        ///
        /// The name of the list element.
        /// The list of equipment to be encoded in the XML string.
        /// The string in XML format of the given list.
        public static string MoveListToXmlString(string listName, List<IBaseEquipment> moveList)
        {
            // Builds the same Item layout as ToXmlString but from equipment objects: listName
            // becomes the wrapping element and each Identifier becomes one Item. listName is not
            // escaped, and moveList must not be null.
            StringBuilder xmlBuilder = new StringBuilder();
            xmlBuilder.Append("<" + listName + ">\n");
            foreach (IBaseEquipment locations in moveList)
            {
                xmlBuilder.Append(string.Format("<Item>{0}</Item>\n", locations.Identifier));
            }
            xmlBuilder.Append("</" + listName + ">\n");
            return xmlBuilder.ToString();
        }

        ///
        /// Converts the given XML string to a list of equipment.
        ///
        /// The name of the list element.
        /// The XML formatted string describing the locations list.
        /// A list of equipment objects contained in the given XML list.
        public List<IBaseEquipment> MoveListFromXmlString(string listName, string xmlText)
        {
            // listName is not used here; every child of the parsed root element is treated as an
            // item, whatever its name.
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);
            List<IBaseEquipment> moveList = new List<IBaseEquipment>();
            // With no root element, an empty list is returned.
            if (helper.RootElement != null)
            {
                foreach (XElement moveElement in helper.RootElement.Elements())
                {
                    long identifier;
                    // Items whose first node does not parse as a whole number are skipped, as are
                    // identifiers with no equipment in the project, mirroring the MoveFrom getter;
                    // for example, <Item>12</Item> yields 12.
                    if (!long.TryParse(moveElement.FirstNode.ToString(), out identifier))
                    {
                        continue;
                    }
                    IBaseEquipment baseEquipment = Sym3Project.Equipment.GetByIdentifier(identifier);
                    if (baseEquipment != null)
                    {
                        moveList.Add(baseEquipment as IBaseEquipment);
                    }
                }
            }
            return moveList;
        }

        ///
        /// Read in the properties of this object from a string in XML format.
        ///
        /// The string that contains the Xml.
        public override void FromXmlString(string xmlText)
        {
            // Both FromXmlString overloads only wrap their input in a ToolXmlToObjectHelper and
            // delegate to the helper overload, so the load logic sits in one place.
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);
            FromXmlString(helper);
        }

        ///
        /// Read in the properties of this from an XElement.
        ///
        /// The XElement containing the data to read in.
        public override void FromXmlString(XElement rootElement)
        {
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(rootElement);
            FromXmlString(helper);
        }

        ///
        /// Reads in the properties of this object from an Xml string.
        ///
        /// The Tool helper containing the Xml.
        public override void FromXmlString(IToolXmlToObjectHelper helper)
        {
            // Base properties are read first; local parameters are loaded only when no component
            // is attached, since the getters otherwise read the component.
            base.FromXmlString(helper);
            // If Component3D is null, deserialise the local parameters directly.
            if (MComponent3D == null)
            {
                CompareFromXmlString(helper);
            }
        }

        public override void CompareFromXmlString(string xmlText)
        {
            // Wraps the text and delegates to the helper overload.
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);
            CompareFromXmlString(helper);
        }

        public override void CompareFromXmlString(IToolXmlToObjectHelper helper)
        {
            // Identifiers are appended to the current lists, which are not cleared first, so
            // loading into an object that already holds identifiers extends them.
            XElement moveFromElement = helper.GetXElement("MoveFrom");
            if (moveFromElement != null)
            {
                foreach (XElement item in from t in moveFromElement.Elements()
                                          select t)
                {
                    // Convert.ToInt64 is used rather than TryParse, so a non-numeric Item raises
                    // FormatException instead of being skipped.
                    m_moveFromIdentifier.Add(Convert.ToInt64(item.Value));
                }
            }

            XElement moveToElement = helper.GetXElement("MoveTo");
            if (moveToElement != null)
            {
                foreach (XElement item in from t in moveToElement.Elements()
                                          select t)
                {
                    m_moveToIdentifier.Add(Convert.ToInt64(item.Value));
                }
            }

            if (helper.Exists("IsEnabled"))
            {
                // Only 1 means enabled; 0 or any other integer disables.
                Enabled = ((helper.GetInteger("IsEnabled") == 1) ? true : false);
            }
            if (helper.Exists("NumberOfHandlers"))
            {
                // Goes through the setter, so a stored count of 0 or less is reported as it would
                // be for a user entry.
                NoOfHandlers = helper.GetInteger("NumberOfHandlers");
            }
            // Assigned through the validating setters. Each check uses the values already in
            // place, so the range is first widened, then Mean is set, then Min and Max.
            double minTime = helper.Exists("MinHandlingTime") ? helper.GetDouble("MinHandlingTime") : MinHandlingTime;
            // An element missing from the XML keeps the current value, so the final assignments
            // leave it unchanged.
            double meanTime = helper.Exists("MeanHandlingTime") ? helper.GetDouble("MeanHandlingTime") : MeanHandlingTime;
            double maxTime = helper.Exists("MaxHandlingTime") ? helper.GetDouble("MaxHandlingTime") : MaxHandlingTime;
            // Example: with current values 10/10/15 and file values 20/25/30, Max becomes
            // max(30,15) = 30 and Min stays min(20,10) = 10. Mean 25 then fits [10,30], and Min 20
            // and Max 30 pass. With file values 1/2/3, Max stays 15, Min becomes 1 and Mean 2,
            // then Max 3 passes because it is at least Min and Mean.
            MaxHandlingTime = Math.Max(maxTime, MaxHandlingTime);
            MinHandlingTime = Math.Min(minTime, MinHandlingTime);
            MeanHandlingTime = meanTime;
            MinHandlingTime = minTime;
            MaxHandlingTime = maxTime;
            if (helper.Exists("LateralOffset"))
            {
                // The file holds metres; converting to the current unit first lets the setter
                // convert back, so the stored metres equal the file value.
                LateralOffset = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("LateralOffset"));
            }
            if (helper.Exists("Rule"))
            {
                // Only the identifier field is set; the component's ruleId and the Rule property
                // are not touched.
                RuleIdentifier = helper.GetLong("Rule");
            }

            // The base comparison runs last, after the local values have been assigned.
            base.CompareFromXmlString(helper);
        }

        public override void ApplyUndoableChange(IUndoableChange change, string propertyName, UndoEditMode mode)
        {
            // Undo applies the Before value, and any other mode applies the After value.
            object v = ((mode == UndoEditMode.Undo) ? change.Before.PropertyValue : change.After.PropertyValue);
            if (propertyName == "MoveFrom")
            {
                // For the two lists, the value is read as XML text through MoveListFromXmlString
                // and assigned through the setter; identifiers no longer found in the project are
                // dropped.
                MoveFrom = MoveListFromXmlString("MoveFrom", v as string);
            }
            else if (propertyName == "MoveTo")
            {
                MoveTo = MoveListFromXmlString("MoveTo", v as string);
            }
            else
            {
                // All other properties are left to the base implementation.
                base.ApplyUndoableChange(change, propertyName, mode);
            }
        }

        #endregion
    }
}
