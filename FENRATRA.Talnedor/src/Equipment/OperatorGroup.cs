/*
 * Models a screening operator group as project equipment whose settings live in one of two places:
 * the attached MComponent3D property store when there is one, otherwise private backing fields.
 * Most getters read the store when it exists and fall back to the fields. Most setters validate,
 * write the field and the store, then call NotifyPropertyChanged. The equipment-list properties
 * turn equipment objects into Int64 identifiers kept in the store, while the matching Identifier
 * lists hold identifiers when there is no store. ToXmlString writes the class's own values, and
 * FromXmlString reads them back through CompareFromXmlString, only when no store is attached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using FENRATRA.Talnedor.Properties;
using FENRATRA.Talnedor.Attributes;
using FENRATRA.Attributes;

namespace FENRATRA.Talnedor.Equipment
{
    using FENRATRA.Talnedor.Properties; // before the namespace FENRATRA.Resources
    /// <summary>
    /// The first three arguments of Sym3Equipment are the same strings held in MODULE_NAME,
    /// TYPE_NAME and DISPLAY_NAME below.
    /// </summary>
    [Sym3Equipment("HandlerGroup", "OperatorGroup", "Screening Operator Group", "Icon_Equipment_OperatorGroup")]
    [Sym3Toolbox]
    [Sym3Product(FENRATRA.Sym3SuiteProduct.TALNEDOR_BUILD)]
    [SupportsUserProperties("Screening Operator Group", "OperatorGroup")]
    public class OperatorGroup : EquipmentBase, IOperatorGroup
    {
        /// <summary>
        /// ModuleName and SubTypeName return these constants directly, and TypeName and
        /// DisplayTypeName fall back to them when there is no TypeEquipment.
        /// </summary>
        private const string MODULE_NAME = "HandlerGroup";
        private const string TYPE_NAME = "OperatorGroup";
        private const string DISPLAY_NAME = "Screening Operator Group";

        #region fields
        /// <summary>
        /// The getters use these backing values only while MComponent3D is null, but the setters
        /// write them as well. The starting screening times keep min ≤ mean ≤ max (10 ≤ 13 ≤ 18)
        /// for each level, which the cross checks in the time setters require before any single one
        /// of them can be changed.
        /// </summary>
        private double m_lateralOffset = 0.0;
        private bool m_level2Active = true;
        private double m_level3Timeout = 15.0;
        private double m_maxScreeningTimeL2 = 18.0;
        private double m_maxScreeningTimeL3 = 18.0;
        private double m_meanScreeningTimeL2 = 13.0;
        private double m_meanScreeningTimeL3 = 13.0;
        private double m_minScreeningTimeL2 = 10.0;
        private double m_minScreeningTimeL3 = 10.0;
        private int m_noOfOperators = 2;
        /// <summary>
        /// The reject rates are percentages checked to lie from 0 to 100 inclusive, so the starting
        /// value 3 means three percent.
        /// </summary>
        private double m_rejectRateL2 = 3;
        private double m_rejectRateL3 = 3;
        private bool m_identifyProduct = false;
        /// <summary>
        /// With no initializer these start as false and as the ScreeningMode value 0, and the
        /// getters return those values until something is set or loaded.
        /// </summary>
        private bool m_level3Active;
        private ScreeningMode m_screeningModeL3;
        /// <summary>
        /// Holds the rule identifier for the store-less case and has no access modifier, so it is
        /// private. ToXmlString writes it as the Rule element and CompareFromXmlString reads it
        /// back. It is separate from the ruleId store entry behind ScreeningRule.
        /// </summary>
        long m_screeningRule;

        /// <summary>
        /// These hold the identifiers for the three list properties when there is no store. The
        /// Identifier properties hand out these same list instances, so changes made through them
        /// show up here directly. ToXmlString serializes them and CompareFromXmlString appends to
        /// them.
        /// </summary>
        private List<Int64> m_handleFrom = new List<Int64>();
        private List<Int64> m_moveTo = new List<Int64>();
        private List<Int64> m_xRayMachines = new List<Int64>();

        #endregion fields

        #region constructors
        /// <summary>
        /// None of the three constructors adds anything to EquipmentBase. The name-and-identifier
        /// form passes 0U as its fourth argument.
        /// </summary>
        public OperatorGroup(IBaseProject project)
            : base(project)
        {
        }

        public OperatorGroup(IBaseProject project, String xml)
            : base(project, xml)
        {
        }

        public OperatorGroup(IBaseProject project, String name, Int64 identifier)
            : base(project, name, identifier, 0U)
        {
        }
        #endregion

        #region properties
        [Browsable(false)]
        public override string ModuleName
        {
            get
            {
                return MODULE_NAME;
            }
        }

        /// <summary>
        /// Picks the reported type name in three steps: the fixed name when there is no
        /// TypeEquipment, the object's Name when it is an ITypeMyEquipment, and otherwise its
        /// ComponentTypeName. The last two casts need TypeEquipment to implement IBaseObject or
        /// ITypeBase, or they raise InvalidCastException.
        /// </summary>
        public override string TypeName
        {
            get
            {
                if (TypeEquipment == null)
                    return TYPE_NAME;
                else if (TypeEquipment is ITypeMyEquipment)
                    return ((IBaseObject)TypeEquipment).Name;
                return ((ITypeBase)TypeEquipment).ComponentTypeName;
            }
        }

        /// <summary>
        /// Always the fixed type name, even when TypeName reports the name of a TypeEquipment.
        /// </summary>
        public override string SubTypeName
        {
            get
            {
                return TYPE_NAME;
            }
        }

        /// <summary>
        /// Unlike TypeName, this returns the Name of any TypeEquipment without testing for
        /// ITypeMyEquipment.
        /// </summary>
        public override string DisplayTypeName
        {
            get
            {
                if (TypeEquipment == null)
                    return DISPLAY_NAME;
                return ((IBaseObject)TypeEquipment).Name;
            }
        }

        #region not displayed in editor properties

        /// <summary>
        /// Browsable(false) keeps the members in this region out of the property grid. Image16 and
        /// Image32 return resource icons, HasVisual reports no visual, and Selectable and
        /// DisplayBackFace only pass through to the base.
        /// </summary>
        [Browsable(false)]
        public override object Image16
        {
            get
            {
                return Resources.Equipment_OperatorGroup_16;
            }
        }

        [Browsable(false)]
        public override object Image32
        {
            get
            {
                return Resources.Equipment_OperatorGroup_32;
            }
        }

        [Browsable(false)]
        public override bool HasVisual
        {
            get
            {
                return false;
            }
        }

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

        #endregion not displayed in editor properties

        #region General

        /// <summary>
        /// The x-ray machines served by this group.
        /// </summary>
        [Browsable(true), Category("General"), DisplayName("X-Ray Machines")]
        [Sym3Editor("Component3DSelector", "FENRATRA.Talnedor.IXRayMachine.1")]
        [Unmanaged("xRayMachines")]
        public List<IBaseEquipment> XRayMachines
        {
            // Builds a fresh list on every read from the xRayMachines string collection in the
            // store. Entries that do not parse as Int64, or that the project cannot resolve, are
            // dropped without notice. For example, stored "12", "x" and "40", with only 12 known
            // to the project, give a one-item list. Changing the returned list stores nothing; a
            // whole list has to be assigned.
            get
            {
                List<IBaseEquipment> equipmentList = new List<IBaseEquipment>();

                if (MComponent3D == null)
                    return equipmentList;

                foreach (string val in MComponent3D.GetPropertyCollection("xRayMachines", true))
                {
                    Int64 identifier;
                    if (Int64.TryParse(val, out identifier))
                    {
                        IBaseEquipment equipment = Sym3Project.Equipment.GetByIdentifier(identifier);
                        if (equipment != null)
                            equipmentList.Add(equipment);
                    }
                }
                return equipmentList;
            }
            // Stores only the identifiers, in list order, then raises the change notice. With no
            // store the value is ignored and is not copied into m_xRayMachines either. The value
            // and each of its elements must be non-null for the loop to run.
            set
            {
                if (MComponent3D == null)
                    return;
                List<Int64> identities = new List<Int64>();
                foreach (IBaseEquipment equipment in value)
                {
                    identities.Add(equipment.Identifier);
                }
                MComponent3D.SetPropertyCollection("xRayMachines", identities.Cast<Object>(), true);
                NotifyPropertyChanged("XRayMachines");
            }
        }

        /// <summary>
        /// Shares its display name with XRayMachines but exposes the identifier list that the XML
        /// code uses when there is no store. The setter swaps in the given list instance and raises
        /// no change notice.
        /// </summary>
        [Browsable(true), Category("General"), DisplayName("X-Ray Machines")]
        public List<Int64> XRayMachinesIdentifier
        {
            get
            {
                return m_xRayMachines;
            }
            set
            {
                m_xRayMachines = value;
            }
        }

        /// <summary>
        /// The locations items are handled from.
        /// </summary>
        [Browsable(true), Category("General"), DisplayName("Handle From")]
        [Sym3Editor("Component3DSelector", "Transport Interface")]
        [Unmanaged("locations")]
        public List<IBaseEquipment> HandleFrom
        {
            // Uses the same lookup as XRayMachines, but on the locations collection of the store.
            // In the store-less XML this data appears as the Locations element.
            get
            {
                List<IBaseEquipment> equipmentList = new List<IBaseEquipment>();

                if (MComponent3D == null)
                    return equipmentList;

                foreach (string val in MComponent3D.GetPropertyCollection("locations", true))
                {
                    Int64 identifier;
                    if (Int64.TryParse(val, out identifier))
                    {
                        IBaseEquipment equipment = Sym3Project.Equipment.GetByIdentifier(identifier);
                        if (equipment != null)
                            equipmentList.Add(equipment);
                    }
                }
                return equipmentList;
            }
            // Has the same rules as the XRayMachines setter: nothing is stored without a store,
            // and both the list and its elements must be non-null.
            set
            {
                if (MComponent3D == null)
                    return;
                List<Int64> identities = new List<Int64>();
                foreach (IBaseEquipment equipment in value)
                {
                    identities.Add(equipment.Identifier);
                }
                MComponent3D.SetPropertyCollection("locations", identities.Cast<Object>(), true);
                NotifyPropertyChanged("HandleFrom");
            }
        }

        /// <summary>
        /// Backed by m_handleFrom, which ToXmlString writes as Locations. Setting null here makes
        /// ToXmlString leave that element out.
        /// </summary>
        [Browsable(true), Category("General"), DisplayName("Handle From")]
        public List<Int64> HandleFromIdentifier
        {
            get
            {
                return m_handleFrom;
            }
            set
            {
                m_handleFrom = value;
            }
        }

        /// <summary>
        /// The locations items are moved to.
        /// </summary>
        [Browsable(true), Category("General"), DisplayName("Move To")]
        [Sym3Editor("Component3DSelector", "Transport Interface")]
        [Unmanaged("moveToLocations")]
        public List<IBaseEquipment> MoveTo
        {
            // Uses the same lookup as HandleFrom, reading the moveToLocations collection of the
            // store.
            get
            {
                List<IBaseEquipment> equipmentList = new List<IBaseEquipment>();

                if (MComponent3D == null)
                    return equipmentList;

                foreach (string val in MComponent3D.GetPropertyCollection("moveToLocations", true))
                {
                    Int64 identifier;
                    if (Int64.TryParse(val, out identifier))
                    {
                        IBaseEquipment equipment = Sym3Project.Equipment.GetByIdentifier(identifier);
                        if (equipment != null)
                            equipmentList.Add(equipment);
                    }
                }
                return equipmentList;
            }
            // Converts the list to identifiers and stores them under moveToLocations. Without a
            // store it does nothing.
            set
            {
                if (MComponent3D == null)
                    return;
                List<Int64> identities = new List<Int64>();
                foreach (IBaseEquipment equipment in value)
                {
                    identities.Add(equipment.Identifier);
                }
                MComponent3D.SetPropertyCollection("moveToLocations", identities.Cast<Object>(), true);
                NotifyPropertyChanged("MoveTo");
            }
        }
        /// <summary>
        /// Backed by m_moveTo, which ToXmlString writes as the MoveTo element when there is no
        /// store.
        /// </summary>
        [Browsable(true), Category("General"), DisplayName("Move To")]
        public List<Int64> MoveToIdentifier
        {
            get
            {
                return m_moveTo;
            }
            set
            {
                m_moveTo = value;
            }
        }

        /// <summary>
        /// The time of the day to start this function. Between 0 and 23:59:59.
        /// </summary>
        [Browsable(false), Category("General"), DisplayName("Start Time")]
        [Sym3AlwaysRevert]
        public DateTime StartTime
        {
            // The store holds ticks, so the result is a DateTime on the first day of year 1 whose
            // time of day is the stored value. Without a store the getter returns the current
            // clock time instead.
            get
            {
                if (MComponent3D == null)
                    return DateTime.Now;
                return new DateTime(MComponent3D.GetPropertyInt64("startTime"));
            }
            // Only a DateTime within that first day passes the check. The limit is
            // TimeSpan(23,59,59).Ticks, which is 86399 × 10,000,000 = 863,990,000,000. 08:00 on
            // that day has 288,000,000,000 ticks and is stored, while any present-day date has far
            // more ticks and goes to ThrowExceptionForUI. The check runs before the store test,
            // but nothing is kept when there is no store.
            set
            {
                if (value.Ticks < 0L || value.Ticks > new TimeSpan(23, 59, 59).Ticks)
                    ThrowExceptionForUI("value outside of range [0 ~ 23:59:59]");
                if (MComponent3D == null)
                    return;
                MComponent3D.SetPropertyInt64("startTime", value.Ticks);
                NotifyPropertyChanged("StartTime");
            }
        }

        /// <summary>
        /// The time of the day to end this function. Between 0 and 23:59:59.
        /// </summary>
        [Browsable(false), Category("General"), DisplayName("End Time")]
        [Sym3AlwaysRevert]
        public DateTime EndTime
        {
            // Uses the same tick storage as StartTime, under the endTime key.
            get
            {
                if (MComponent3D == null)
                    return DateTime.Now;
                return new DateTime(MComponent3D.GetPropertyInt64("endTime"));
            }
            // Uses the same range check as StartTime, and nothing here ties EndTime to StartTime,
            // so an end earlier than the start is accepted.
            set
            {
                if (value.Ticks < 0L || value.Ticks > new TimeSpan(23, 59, 59).Ticks)
                    ThrowExceptionForUI("value outside of range [0 ~ 23:59:59]");
                if (MComponent3D == null)
                    return;
                MComponent3D.SetPropertyInt64("endTime", value.Ticks);
                NotifyPropertyChanged("EndTime");
            }
        }

        #endregion General

        #region Kinematics

        /// <summary>
        /// Number of operators in this group. Minimum of 1
        /// </summary>
        [Browsable(true), Category("Kinematics"), DisplayName("Number of Operators")]
        [Unmanaged("numberOfPersonnel")]
        [Sym3ExportImportAttribute()]
        public int NoOfOperators
        {
            get
            {
                if (MComponent3D == null)
                    return m_noOfOperators;
                return MComponent3D.GetPropertyInteger("numberOfPersonnel");
            }
            // Zero and negative counts go to ThrowExceptionForUI. The field is written whether or
            // not there is a store, so ToXmlString, which reads this property, sees the value in
            // the store-less case.
            set
            {
                if (value <= 0)
                    ThrowExceptionForUI("Number of Operators must > 0");
                m_noOfOperators = value;
                if (MComponent3D != null)
                    MComponent3D.SetPropertyInteger("numberOfPersonnel", value);
                NotifyPropertyChanged("NoOfOperators");
            }
        }

        /// <summary>
        /// The level the group works at, as the operator group panel lists it: 0 for Level 2, 1 for Level 3.
        /// </summary>
        [Browsable(false)]
        public int OperatingLevel => Level3Active ? 1 : 0;

        /// <summary>
        /// True while the group works at either level.
        /// </summary>
        [Browsable(false)]
        public bool Enabled => Level2Active || Level3Active;
        /// <summary>
        /// True if activated allowing Level 2,  false otherwise.
        /// </summary>
        [Browsable(true), Category("Kinematics"), DisplayName("Level 2 Active")]
        [Unmanaged("level2Active")]
        [Sym3ExportImportAttribute()]
        public bool Level2Active
        {
            // Level2Active and Level3Active together drive Enabled and OperatingLevel. Reading
            // prefers the store, and writing keeps the field and the store in step.
            get
            {
                if (MComponent3D == null)
                    return m_level2Active;
                return MComponent3D.GetPropertyBoolean("level2Active");
            }
            set
            {
                m_level2Active = value;
                if (MComponent3D != null)
                    MComponent3D.SetPropertyBoolean("level2Active", value);
                NotifyPropertyChanged("Level2Active");
            }
        }

        /// <summary>
        /// Minimum Level 2 screening time. Min 0 s, max 86400 s.
        /// </summary>
        [Browsable(true), Category("Kinematics"), DisplayName("Level 2 Min. Screening Time")]
        [Unmanaged("minScreeningTimeL2")]
        [Sym3ExportImportAttribute()]
        public double MinScreeningTimeL2
        {
            get
            {
                if (MComponent3D == null)
                    return m_minScreeningTimeL2;
                return MComponent3D.GetPropertyDouble("minScreeningTimeL2");
            }
            // The cross checks read the current Max and Mean through their getters, so the order
            // of edits matters. From the defaults 10/13/18, setting min to 15 fails while mean is
            // 13; set mean to 15 or more first, then min 15 passes. The cross checks run before
            // the range checks, so -1 reaches the ">= 0" message.
            set
            {
                if (value > MaxScreeningTimeL2 || value > MeanScreeningTimeL2)
                    ThrowExceptionForUI("Level 2 Min. Screening Time must <= Level 2 Max/Mean Screening Time");
                if (value < 0.0)
                    ThrowExceptionForUI("Level 2 Min. Screening Time must >= 0");
                if (value > 86400.0)
                    ThrowExceptionForUI("Level 2 Min. Screening Time must <= 86400");
                m_minScreeningTimeL2 = value;
                if (MComponent3D != null)
                    MComponent3D.SetPropertyDouble("minScreeningTimeL2", value);
                NotifyPropertyChanged("MinScreeningTimeL2");
            }
        }

        /// <summary>
        /// Maximum Level 2 screening time. Min 0 s, max 86400 s.
        /// </summary>
        [Browsable(true), Category("Kinematics"), DisplayName("Level 2 Max. Screening Time")]
        [Unmanaged("maxScreeningTimeL2")]
        [Sym3ExportImportAttribute()]
        public double MaxScreeningTimeL2
        {
            get
            {
                if (MComponent3D == null)
                    return m_maxScreeningTimeL2;
                return MComponent3D.GetPropertyDouble("maxScreeningTimeL2");
            }
            // Max must be at least both Min and Mean, so with 10 and 13 a max of 12 is rejected by
            // the first check. To raise all three, set max, then mean, then min. To lower all
            // three, set min, then mean, then max; for example, going from 10/13/18 to 2/3/4 works
            // in that order.
            set
            {
                if (value < MinScreeningTimeL2 || value < MeanScreeningTimeL2)
                    ThrowExceptionForUI("Level 2 Max. Screening Time must >= Level 2 Min/Mean Screening Time");
                if (value < 0.0)
                    ThrowExceptionForUI("Level 2 Max. Screening Time must >= 0");
                if (value > 86400.0)
                    ThrowExceptionForUI("Level 2 Max. Screening Time must <= 86400");
                m_maxScreeningTimeL2 = value;
                if (MComponent3D != null)
                    MComponent3D.SetPropertyDouble("maxScreeningTimeL2", value);
                NotifyPropertyChanged("MaxScreeningTimeL2");
            }
        }

        /// <summary>
        /// Mean Level 2 screening time. Min 0 s, max 86400 s.
        /// </summary>
        [Browsable(true), Category("Kinematics"), DisplayName("Level 2 Mean Screening Time")]
        [Unmanaged("meanScreeningTimeL2")]
        [Sym3ExportImportAttribute()]
        public double MeanScreeningTimeL2
        {
            get
            {
                if (MComponent3D == null)
                    return m_meanScreeningTimeL2;
                return MComponent3D.GetPropertyDouble("meanScreeningTimeL2");
            }
            // Mean must lie between the current min and max inclusive. With 10 and 18, a mean of
            // 18 is accepted and 18.5 is not.
            set
            {
                if (value > MaxScreeningTimeL2)
                    ThrowExceptionForUI("Level 2 Mean Screening Time must <= Level 2 Max. Screening Time");
                if (value < MinScreeningTimeL2)
                    ThrowExceptionForUI("Level 2 Mean Screening Time must >= Level 2 Min. Screening Time");
                if (value < 0.0)
                    ThrowExceptionForUI("Level 2 Mean Screening Time must >= 0");
                if (value > 86400.0)
                    ThrowExceptionForUI("Level 2 Mean Screening Time must <= 86400");
                m_meanScreeningTimeL2 = value;
                if (MComponent3D != null)
                    MComponent3D.SetPropertyDouble("meanScreeningTimeL2", value);
                NotifyPropertyChanged("MeanScreeningTimeL2");
            }
        }

        /// <summary>
        /// Percentage of identified product that constitutes a Level 2 reject.
        /// </summary>
        [Browsable(true), Category("Kinematics"), DisplayName("Level 2 Reject Rate")]
        [Unmanaged("rejectRateL2")]
        [Sym3ExportImportAttribute()]
        public double RejectRateL2
        {
            get
            {
                if (MComponent3D == null)
                    return m_rejectRateL2;
                return MComponent3D.GetPropertyDouble("rejectRateL2");
            }
            // Both ends of the range are inclusive, so 0 and 100 are accepted and 100.5 is sent to
            // ThrowExceptionForUI. The field and the store are then written together.
            set
            {
                if (value < 0.0 || value > 100.0)
                    ThrowExceptionForUI("Level 2 Reject Rate must >= 0 and <= 100");
                m_rejectRateL2 = value;
                if (MComponent3D != null)
                    MComponent3D.SetPropertyDouble("rejectRateL2", value);
                NotifyPropertyChanged("RejectRateL2");
            }
        }

        /// <summary>
        /// Level 3 timeout. Min 0 s, max 86400 s.
        /// </summary>
        [Browsable(true), Category("Kinematics"), DisplayName("Level 3 Timeout")]
        [Unmanaged("level3Timeout")]
        [Sym3ExportImportAttribute()]
        public double Level3Timeout
        {
            get
            {
                if (MComponent3D == null)
                    return m_level3Timeout;
                return MComponent3D.GetPropertyDouble("level3Timeout");
            }
            // Only the 0 to 86400 range is checked, where 86400 is the number of seconds in a day.
            // Nothing ties this value to the Level 3 screening times.
            set
            {
                if (value < 0.0)
                    ThrowExceptionForUI("Level 3 Timeout must >= 0");

                if (value > 86400.0)
                    ThrowExceptionForUI("Level 3 Timeout <= 86400");

                m_level3Timeout = value;

                if (MComponent3D != null)
                    MComponent3D.SetPropertyDouble("level3Timeout", value);

                NotifyPropertyChanged("Level3Timeout");
            }
        }

        /// <summary>
        /// Number of operators currently screening a product in Level 2.
        /// </summary>
        [Browsable(true), Category("Kinematics"), DisplayName("Busy Level 2 Operators")]
        [Sym3WatchableAttribute(true, Sym3WatchableType.Dynamic)]
        [Unmanaged("busyOperatorsL2")]
        [Sym3AlwaysRevert]
        [Description("Number of operators currently screening a product at Level 2")]
        public int BusyOperatorsL2
        {
            // A read-only runtime value that is never written here. With no store it reports 0.
            get
            {
                if (MComponent3D == null)
                    return 0;
                return MComponent3D.GetPropertyInteger("busyOperatorsL2");
            }
        }

        /// <summary>
        /// 1 if last Level 2 Screening Result was clear, 2 if it was rejected, unchanged on timeout.
        /// </summary>
        [Browsable(true), Category("Kinematics"), DisplayName("Last Level 2 Screening Result")]
        [Sym3WatchableAttribute(true, Sym3WatchableType.Dynamic)]
        [Unmanaged("lastScreeningResultL2")]
        [Sym3AlwaysRevert]
        [Description("1 - cleared, 2 - rejected, no change if time out")]
        public ScreeningData LastScreeningResultL2
        {
            // The stored integer is cast to ScreeningData with no range check, so a number that is
            // not a member comes back as an unnamed enum value. Without a store the result is
            // NoData.
            get
            {
                if (MComponent3D == null)
                    return ScreeningData.NoData;
                return (ScreeningData)MComponent3D.GetPropertyInteger("lastScreeningResultL2");
            }
        }

        /// <summary>
        /// Time taken to deliver the last Level 2 screening result.
        /// </summary>
        [Browsable(true), Category("Kinematics"), DisplayName("Last Level 2 Screening Time")]
        [Sym3WatchableAttribute(true, Sym3WatchableType.Dynamic)]
        [Unmanaged("lastScreeningTimeL2")]
        [Sym3AlwaysRevert]
        [Description("Time to deliver the last level 2 screening result")]
        public double LastScreeningTimeL2
        {
            // Reports 0.0 when there is no store.
            get
            {
                if (MComponent3D == null)
                    return 0.0;
                return MComponent3D.GetPropertyDouble("lastScreeningTimeL2");
            }
        }

        #region Level 3
        /// <summary>
        /// True if activated allowing Level 3,  false otherwise.
        /// </summary>
        [Browsable(true), Category("Kinematics"), DisplayName("Level 3 Active")]
        [Unmanaged("level3Active")]
        [Sym3ExportImportAttribute()]
        public bool Level3Active
        {
            get
            {
                if (MComponent3D == null)
                    return m_level3Active;
                return MComponent3D.GetPropertyBoolean("level3Active");
            }
            // When true, OperatingLevel reports 1 even if Level2Active is also true. With both
            // flags false, Enabled is false and OperatingLevel is 0.
            set
            {
                m_level3Active = value;
                if (MComponent3D != null)
                    MComponent3D.SetPropertyBoolean("level3Active", value);
                NotifyPropertyChanged("Level3Active");
            }
        }
        
        /// <summary>
        /// Set the rule to this group.
        /// </summary>
        [Browsable(true), Category("Kinematics"), DisplayName("Screening Rule")]
        [Unmanaged("ruleId")]
        [Sym3ExportImportAttribute()]
        [Sym3Editor("Component3DEditor", "FENRATRA.IRule.1")]
        public IBaseEquipment ScreeningRule
        {
            // Looks up the ruleId entry of the store among the project's equipment, and returns
            // null when there is no store. This path never reads m_screeningRule, which is the
            // value the XML code uses.
            get
            {
                if (MComponent3D == null)
                    return null;
                var id = MComponent3D.GetPropertyInt64("ruleId");
                return Sym3Project.Equipment.GetByIdentifier(id);
            }
            // A null value stores identifier 0. With no store the assignment is dropped and no
            // change notice is raised.
            set
            {
                if (MComponent3D == null)
                    return;
                MComponent3D.SetPropertyInt64("ruleId", value == null ? 0 : value.Identifier);
                NotifyPropertyChanged("ScreeningRule");
            }
        }

        /// <summary>
        /// Plain access to a field, with no change notice and no write to the store. ToXmlString
        /// writes this value as the Rule element.
        /// </summary>
        [Browsable(true), Category("Kinematics"), DisplayName("Screening Rule")]
        public Int64 ScreeningRuleIdentifier 
        {
            get
            {
                return m_screeningRule;
            }
            set
            {
                m_screeningRule = value;
            }
        }

        /// <summary>
        /// Screening mode used at Level 3.
        /// </summary>
        [Browsable(true), Category("Kinematics"), DisplayName("Level 3 Screening Mode")]
        [Unmanaged("screeningModeL3")]
        [Sym3ExportImportAttribute()]
        public ScreeningMode ScreeningModeL3
        {
            get
            {
                if (MComponent3D == null)
                    return m_screeningModeL3;
                return (ScreeningMode)MComponent3D.GetPropertyInteger("screeningModeL3");
            }
            // The store keeps the enum's integer value, and the getter casts it back without
            // checking that the number names a member.
            set
            {
                m_screeningModeL3 = value;
                if (MComponent3D != null)
                    MComponent3D.SetPropertyInteger("screeningModeL3", (int)value);
                NotifyPropertyChanged("ScreeningModeL3");
            }
        }

        /// <summary>
        /// Minimum Level 3 screening time. Min 0 s, max 86400 s.
        /// </summary>
        [Browsable(true), Category("Kinematics"), DisplayName("Level 3 Min. Screening Time")]
        [Unmanaged("minScreeningTimeL3")]
        [Sym3ExportImportAttribute()]
        public double MinScreeningTimeL3
        {
            get
            {
                if (MComponent3D == null)
                    return m_minScreeningTimeL3;
                return MComponent3D.GetPropertyDouble("minScreeningTimeL3");
            }
            // Uses the same cross checks and ordering rules as the Level 2 minimum, applied to the
            // Level 3 max and mean. The values of the two levels never constrain each other.
            set
            {
                if (value > MaxScreeningTimeL3 || value > MeanScreeningTimeL3)
                    ThrowExceptionForUI("Level 3 Min. Screening Time must <= Level 3 Max/Mean Screening Time");
                if (value < 0.0)
                    ThrowExceptionForUI("Level 3 Min. Screening Time must >= 0");
                if (value > 86400.0)
                    ThrowExceptionForUI("Level 3 Min. Screening Time must <= 86400");
                m_minScreeningTimeL3 = value;
                if (MComponent3D != null)
                    MComponent3D.SetPropertyDouble("minScreeningTimeL3", value);
                NotifyPropertyChanged("MinScreeningTimeL3");
            }
        }

        /// <summary>
        /// Maximum Level 3 screening time. Min 0 s, max 86400 s.
        /// </summary>
        [Browsable(true), Category("Kinematics"), DisplayName("Level 3 Max. Screening Time")]
        [Unmanaged("maxScreeningTimeL3")]
        [Sym3ExportImportAttribute()]
        public double MaxScreeningTimeL3
        {
            get
            {
                if (MComponent3D == null)
                    return m_maxScreeningTimeL3;
                return MComponent3D.GetPropertyDouble("maxScreeningTimeL3");
            }
            // Must be at least the current Level 3 min and mean. From the defaults 10/13/18, a max
            // of 12 is rejected because 12 < 13.
            set
            {
                if (value < MinScreeningTimeL3 || value < MeanScreeningTimeL3)
                    ThrowExceptionForUI("Level 3 Max. Screening Time must >= Level 3 Min/Mean Screening Time");
                if (value < 0.0)
                    ThrowExceptionForUI("Level 3 Max. Screening Time must >= 0");
                if (value > 86400.0)
                    ThrowExceptionForUI("Level 3 Max. Screening Time must <= 86400");
                m_maxScreeningTimeL3 = value;
                if (MComponent3D != null)
                    MComponent3D.SetPropertyDouble("maxScreeningTimeL3", value);
                NotifyPropertyChanged("MaxScreeningTimeL3");
            }
        }

        /// <summary>
        /// Mean Level 3 screening time. Min 0 s, max 86400 s.
        /// </summary>
        [Browsable(true), Category("Kinematics"), DisplayName("Level 3 Mean Screening Time")]
        [Unmanaged("meanScreeningTimeL3")]
        [Sym3ExportImportAttribute()]
        public double MeanScreeningTimeL3
        {
            get
            {
                if (MComponent3D == null)
                    return m_meanScreeningTimeL3;
                return MComponent3D.GetPropertyDouble("meanScreeningTimeL3");
            }
            // Must lie between the current Level 3 min and max inclusive, and must also fall
            // within 0 to 86400.
            set
            {
                if (value > MaxScreeningTimeL3)
                    ThrowExceptionForUI("Level 3 Mean Screening Time must <= Level 3 Max. Screening Time");
                if (value < MinScreeningTimeL3)
                    ThrowExceptionForUI("Level 3 Mean Screening Time must >= Level 3 Min. Screening Time");
                if (value < 0.0)
                    ThrowExceptionForUI("Level 3 Mean Screening Time must >= 0");
                if (value > 86400.0)
                    ThrowExceptionForUI("Level 3 Mean Screening Time must <= 86400");
                m_meanScreeningTimeL3 = value;
                if (MComponent3D != null)
                    MComponent3D.SetPropertyDouble("meanScreeningTimeL3", value);
                NotifyPropertyChanged("MeanScreeningTimeL3");
            }
        }

        /// <summary>
        /// Percentage of identified product that constitutes a Level 3 reject.
        /// </summary>
        [Browsable(true), Category("Kinematics"), DisplayName("Level 3 Reject Rate")]
        [Unmanaged("rejectRateL3")]
        [Sym3ExportImportAttribute()]
        public double RejectRateL3
        {
            get
            {
                if (MComponent3D == null)
                    return m_rejectRateL3;
                return MComponent3D.GetPropertyDouble("rejectRateL3");
            }
            // Uses the same inclusive 0 to 100 percentage check as RejectRateL2.
            set
            {
                if (value < 0.0 || value > 100.0)
                    ThrowExceptionForUI("Level 3 Reject Rate must >= 0 and <= 100");
                m_rejectRateL3 = value;
                if (MComponent3D != null)
                    MComponent3D.SetPropertyDouble("rejectRateL3", value);
                NotifyPropertyChanged("RejectRateL3");
            }
        }

        /// <summary>
        /// True if the screening group identifies the items it handles.
        /// </summary>
        [Browsable(true), Category("Kinematics"), DisplayName("Identify Product")]
        [Unmanaged("identifyProduct")]
        [Sym3ExportImportAttribute()]
        public bool IdentifyProduct
        {
            get
            {
                if (MComponent3D == null)
                    return m_identifyProduct;
                return MComponent3D.GetPropertyBoolean("identifyProduct");
            }
            // Kept as a boolean in the store and written to the XML as 1 or 0, where only 1 reads
            // back as true.
            set
            {
                m_identifyProduct = value;
                if (MComponent3D != null)
                    MComponent3D.SetPropertyBoolean("identifyProduct", value);
                NotifyPropertyChanged("IdentifyProduct");
            }
        }

        /// <summary>
        /// Number of operators currently screening a product in Level 3.
        /// </summary>
        [Browsable(true), Category("Kinematics"), DisplayName("Busy Level 3 Operators")]
        [Sym3WatchableAttribute(true, Sym3WatchableType.Dynamic)]
        [Unmanaged("busyOperatorsL3")]
        [Sym3AlwaysRevert]
        [Description("Number of operators currently screening a product at Level 3")]
        public int BusyOperatorsL3
        {
            // A read-only runtime value that reports 0 when there is no store.
            get
            {
                if (MComponent3D == null)
                    return 0;
                return MComponent3D.GetPropertyInteger("busyOperatorsL3");
            }
        }

        /// <summary>
        /// 1 if last Level 3 Screening Result was clear, 2 if it was rejected.
        /// </summary>
        [Browsable(true), Category("Kinematics"), DisplayName("Last Level 3 Screening Result")]
        [Sym3WatchableAttribute(true, Sym3WatchableType.Dynamic)]
        [Unmanaged("lastScreeningResultL3")]
        [Sym3AlwaysRevert]
        [Description("1 - cleared, 2 - rejected")]
        public ScreeningData LastScreeningResultL3
        {
            // The integer is cast to ScreeningData unchecked, as for Level 2, and the result is
            // NoData when there is no store.
            get
            {
                if (MComponent3D == null)
                    return ScreeningData.NoData;
                return (ScreeningData)MComponent3D.GetPropertyInteger("lastScreeningResultL3");
            }
        }

        #endregion Level 3

        /// <summary>
        /// Lateral offset, shown in the current distance unit and stored in metres.
        /// </summary>
        [Browsable(true), Category("Kinematics"), DisplayName("LateralOffset")]
        [Unmanaged("lateralOffset")]
        public double LateralOffset
        {
            // Both branches convert the stored metre value to the current distance unit, so
            // callers always see the current unit.
            get
            {
                if (MComponent3D == null)
                    return (Sym3DistanceUnit.ConvertToCurrentUnit(m_lateralOffset));
                else
                    return (Sym3DistanceUnit.ConvertToCurrentUnit(MComponent3D.GetPropertyDouble("lateralOffset")));
            }
            set
            {
                // The incoming value is in the current unit and is converted to metres once, so
                // the field and the store receive the same number.
                double newVal = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value);
                m_lateralOffset = newVal;
                if (MComponent3D != null)
                    MComponent3D.SetPropertyDouble("lateralOffset", newVal);
                NotifyPropertyChanged("LateralOffset");
            }
        }

        #endregion Kinematics

        #region hide from property editor component offset
        /// <summary>
        /// The position and orientation overrides from here to RollOffset only pass through to the
        /// base. Browsable(false) keeps them out of the property grid.
        /// </summary>
        [Browsable(false)]
        public override double X
        {
            get
            {
                return base.X;
            }
            set
            {
                base.X = value;
            }
        }

        [Browsable(false)]
        public override double Y
        {
            get
            {
                return base.Y;
            }
            set
            {
                base.Y = value;
            }
        }

        [Browsable(false)]
        public override double Z
        {
            get
            {
                return base.Z;
            }
            set
            {
                base.Z = value;
            }
        }

        [Browsable(false)]
        public override double Direction
        {
            get
            {
                return base.Direction;
            }
            set
            {
                base.Direction = value;
            }
        }

        [Browsable(false)]
        public override double Tilt
        {
            get
            {
                return base.Tilt;
            }
            set
            {
                base.Tilt = value;
            }
        }

        [Browsable(false)]
        public override double Roll
        {
            get
            {
                return base.Roll;
            }
            set
            {
                base.Roll = value;
            }
        }

        [Browsable(false)]
        public override double XOffset
        {
            get
            {
                return base.XOffset;
            }
            set
            {
                base.XOffset = value;
            }
        }

        [Browsable(false)]
        public override double YOffset
        {
            get
            {
                return base.YOffset;
            }
            set
            {
                base.YOffset = value;
            }
        }

        [Browsable(false)]
        public override double ZOffset
        {
            get
            {
                return base.ZOffset;
            }
            set
            {
                base.ZOffset = value;
            }
        }

        [Browsable(false)]
        public override double DirectionOffset
        {
            get
            {
                return base.DirectionOffset;
            }
            set
            {
                base.DirectionOffset = value;
            }
        }

        [Browsable(false)]
        public override double TiltOffset
        {
            get
            {
                return base.TiltOffset;
            }
            set
            {
                base.TiltOffset = value;
            }
        }

        [Browsable(false)]
        public override double RollOffset
        {
            get
            {
                return base.RollOffset;
            }
            set
            {
                base.RollOffset = value;
            }
        }

        #endregion hide from property editor component offset
      
        #region hide from property editor properties

        /// <summary>
        /// Hidden from the property grid in the same way, and both accessors pass through to the
        /// base.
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

        #endregion hide from property editor properties

        #endregion properties

        /// <summary>
        /// Builds a Component3D element holding the header, the base class XML and, only when there
        /// is no store, this class's own values. FromXmlString reads the same layout back.
        /// </summary>
        public override string ToXmlString()
        {
            Int32 projectVersion = 0;
            // Without a project the version attribute is written as 0.
            if (Sym3Project != null)
                projectVersion = Sym3Project.CurrentProjectVersion;
            // TypeName is inserted without XML escaping; Name is escaped so that quotes, ampersands
            // and angle brackets in it keep the XML well formed.
            string xml = string.Format("<Component3D type=\"{0}\" name=\"{1}\" version=\"{2}\">\n", TypeName, System.Security.SecurityElement.Escape(Name), projectVersion);
            xml += base.ToXmlString();
            // With a store attached, only the header and the base XML are written, and none of the
            // settings below are serialized.
            if (MComponent3D == null)
            {
                // below is unmanaged
                if (m_xRayMachines != null)
                {
                    xml += "<XRayMachines>\n";
                    foreach (Int64 equipmentIdentity in m_xRayMachines)
                    {
                        xml += "<Item>" + equipmentIdentity + "</Item>\n";
                    }
                    xml += "</XRayMachines>\n";
                }
                if (m_handleFrom != null)
                {
                    xml += "<Locations>\n";
                    foreach (Int64 equipmentIdentity in m_handleFrom)
                    {
                        xml += "<Item>" + equipmentIdentity + "</Item>\n";
                    }
                    xml += "</Locations>\n";
                }
                if (m_moveTo != null)
                {
                    xml += "<MoveTo>\n";
                    foreach (Int64 equipmentIdentity in m_moveTo)
                    {
                        xml += "<Item>" + equipmentIdentity + "</Item>\n";
                    }
                    xml += "</MoveTo>\n";
                }

                // Values are read through the getters, which return the backing fields in this
                // branch. Booleans are written as 1 or 0.
                var h = new ToolXmlFormatterHelper();
                h.AddElement("NumberOfPersonnel", NoOfOperators);
                // The getter returned the current unit, so the value is converted back to the
                // metres the field holds. CompareFromXmlString expects metres when it reads the
                // element.
                h.AddElement("LateralOffset", Sym3DistanceUnit.ConvertCurrentUnitToMetres(LateralOffset));
                // level 2
                h.AddElement("Level2Active", Level2Active ? 1 : 0);
                h.AddElement("MinScreeningTimeL2", MinScreeningTimeL2);
                h.AddElement("MaxScreeningTimeL2", MaxScreeningTimeL2);
                h.AddElement("MeanScreeningTimeL2", MeanScreeningTimeL2);
                h.AddElement("RejectRateL2", RejectRateL2);
                h.AddElement("Level3Timeout", Level3Timeout);
                // level 3
                h.AddElement("Level3Active", Level3Active ? 1 : 0);
                // Written from ScreeningRuleIdentifier because the ScreeningRule getter returns
                // null when there is no store.
                h.AddElement("Rule", ScreeningRuleIdentifier);
                h.AddElement("ScreeningModeL3", (int)ScreeningModeL3);
                h.AddElement("MinScreeningTimeL3", MinScreeningTimeL3);
                h.AddElement("MaxScreeningTimeL3", MaxScreeningTimeL3);
                h.AddElement("MeanScreeningTimeL3", MeanScreeningTimeL3);
                h.AddElement("RejectRateL3", RejectRateL3);
                h.AddElement("IdentifyProduct", IdentifyProduct ? 1 : 0);
                xml += h.ToString();
            }
            xml += "</Component3D>\n";
            return xml;
        }

        /// <summary>
        /// Writes an Equipment root with one Item per element, each holding e.Id. A null list
        /// yields an empty string, and an empty list yields only the two root lines.
        /// EquipmentList_FromXml reads this text back when each Id renders as Guid text.
        /// </summary>
        public static string EquipmentList_ToXml(IList<IBaseEquipment> equipmentList)
        {
            var sb = new StringBuilder();
            if (equipmentList != null)
            {
                sb.AppendLine("<Equipment>");
                foreach (var e in equipmentList)
                    sb.AppendLine("<Item>" + e.Id + "</Item>");
                sb.AppendLine("</Equipment>");
            }
            return sb.ToString();
        }

        /// <summary>
        /// Parses each direct child of the root as a Guid and asks the project for that object.
        /// Objects that are not found or are not IBaseEquipment are skipped. Text that is not a
        /// Guid makes the Guid constructor throw FormatException. A missing root yields an empty
        /// list.
        /// </summary>
        public static List<IBaseEquipment> EquipmentList_FromXml(ISym3Project project, string xmlText)
        {
            var list = new List<IBaseEquipment>();

            var helper = new ToolXmlToObjectHelper(xmlText);
            list.Clear();
            var rootElement = helper.RootElement;
            if (rootElement != null)
            {
                var elements = from c in rootElement.Elements() select c;
                foreach (var element in elements)
                {
                    var equipment = project.GetObjectById(new Guid(element.Value)) as IBaseEquipment;
                    if (equipment != null)
                        list.Add(equipment);
                }
            }
            return list;
        }

        /// <summary>
        /// Both the string overload and the XElement overload wrap their input in a
        /// ToolXmlToObjectHelper and go through the helper overload.
        /// </summary>
        public override void FromXmlString(string xmlText)
        {
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);
            FromXmlString(helper);
        }

        public override void FromXmlString(System.Xml.Linq.XElement rootElement)
        {
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(rootElement);
            FromXmlString(helper);
        }

        public override void FromXmlString(IToolXmlToObjectHelper helper)
        {
            // Base values load first. This class's values are read only when there is no store,
            // which matches ToXmlString writing them only in that case.
            base.FromXmlString(helper);
            if (MComponent3D == null)
                CompareFromXmlString(helper);
        }

        /// <summary>
        /// Wraps the text in a helper and runs the same comparison as the helper overload.
        /// </summary>
        public override void CompareFromXmlString(string xmlText)
        {
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);
            CompareFromXmlString(helper);
        }

        public override void CompareFromXmlString(IToolXmlToObjectHelper helper)
        {
            // Each element is read only if it is present, so a missing element leaves the current
            // value alone. The identifier lists are appended to rather than replaced, so reading
            // the same XML twice into one object repeats entries. Convert.ToInt64 throws
            // FormatException on Item text that is not numeric.
            var xmlElement = helper.GetXElement("XRayMachines");
            if (xmlElement != null)
            {
                var elements = from c in xmlElement.Elements() select c;
                foreach (var element in elements)
                    m_xRayMachines.Add(Convert.ToInt64(element.Value));
            }

            xmlElement = helper.GetXElement("Locations");
            if (xmlElement != null)
            {
                var elements = from c in xmlElement.Elements() select c;
                foreach (var element in elements)
                    m_handleFrom.Add(Convert.ToInt64(element.Value));
            }

            xmlElement = helper.GetXElement("MoveTo");
            if (xmlElement != null)
            {
                var elements = from c in xmlElement.Elements() select c;
                foreach (var element in elements)
                    m_moveTo.Add(Convert.ToInt64(element.Value));
            }

            // The count, offset, activity flags, reject rates and timeout go through their
            // setters, so their range checks apply to loaded values. A stored count of 0 reaches
            // ThrowExceptionForUI, and the flags are true only for the value 1.
            if (helper.Exists("NumberOfPersonnel"))
                NoOfOperators = helper.GetInteger("NumberOfPersonnel");
            // The file holds metres, so the value is converted to the current unit first. The
            // setter then converts it back, and the field ends up with the file's metre value.
            if (helper.Exists("LateralOffset"))
                LateralOffset = Sym3DistanceUnit.ConvertToCurrentUnit(helper.GetDouble("LateralOffset"));

            // level 2
            if (helper.Exists("Level2Active"))
                Level2Active = helper.GetInteger("Level2Active") == 1;
            // Min, max and mean are written straight to the fields, skipping the setters' cross
            // checks. Through the setters, loading a min of 20 while max still had its default of
            // 18 would be rejected, whatever order the file uses.
            if (helper.Exists("MinScreeningTimeL2"))
                m_minScreeningTimeL2 = helper.GetDouble("MinScreeningTimeL2");
            if (helper.Exists("MaxScreeningTimeL2"))
                m_maxScreeningTimeL2 = helper.GetDouble("MaxScreeningTimeL2");
            if (helper.Exists("MeanScreeningTimeL2"))
                m_meanScreeningTimeL2 = helper.GetDouble("MeanScreeningTimeL2");
            if (helper.Exists("RejectRateL2"))
                RejectRateL2 = helper.GetDouble("RejectRateL2");
            if (helper.Exists("Level3Timeout"))
                Level3Timeout = helper.GetDouble("Level3Timeout");
            // level 3
            if (helper.Exists("Level3Active"))
                Level3Active = helper.GetInteger("Level3Active") == 1;
            // The rule identifier goes only to the field, never to a store.
            if (helper.Exists("Rule"))
                ScreeningRuleIdentifier = helper.GetLong("Rule");
            // The integer is cast to ScreeningMode without checking that it names a member.
            if (helper.Exists("ScreeningModeL3"))
                ScreeningModeL3 = (ScreeningMode)helper.GetInteger("ScreeningModeL3");
            if (helper.Exists("MinScreeningTimeL3"))
                m_minScreeningTimeL3 = helper.GetDouble("MinScreeningTimeL3");
            if (helper.Exists("MaxScreeningTimeL3"))
                m_maxScreeningTimeL3 = helper.GetDouble("MaxScreeningTimeL3");
            if (helper.Exists("MeanScreeningTimeL3"))
                m_meanScreeningTimeL3 = helper.GetDouble("MeanScreeningTimeL3");
            if (helper.Exists("RejectRateL3"))
                RejectRateL3 = helper.GetDouble("RejectRateL3");
            if (helper.Exists("IdentifyProduct"))
                IdentifyProduct = helper.GetInteger("IdentifyProduct") == 1;

            // The base class's compare step runs last, after this class's values are in place.
            base.CompareFromXmlString(helper);
        }

        /// <summary>
        /// For the three equipment-list properties, the recorded edit value is XML text. It is
        /// parsed back into equipment by EquipmentList_FromXml and assigned by property name, so
        /// the list setter stores identifiers and raises its notice. The edit value must be a
        /// string, or the cast throws InvalidCastException. Every other property name is passed to
        /// the base.
        /// </summary>
        public override void ApplyUndoableChange(IUndoableChange change, string propertyName, UndoEditMode mode)
        {
            // BaseProject is cast with as, and the result is used only for the three list
            // properties below.
            var prj = BaseProject as ISym3Project;
            switch (propertyName)
            {
                case "HandleFrom":
                case "XRayMachines":
                case "MoveTo":
                    var e = EquipmentList_FromXml(prj, (string)change.GetEditValue(mode));
                    ReflectionSupport.SetPropertyValue(this, propertyName, e);
                    break;
                default:
                    base.ApplyUndoableChange(change, propertyName, mode);
                    break;
            }
        }
    }
}
