using System;
using System.ComponentModel;
using FENRATRA.Attributes;
using FENRATRA.Talnedor.Attributes;

namespace FENRATRA.Talnedor.Equipment
{
    using FENRATRA.Talnedor.Properties; // before the namespace FENRATRA.Resources

    /// <summary>
    /// A cross belt sorter: islands run round its path, each carrying belts across it that take a
    /// product off sideways at its exit.
    /// </summary>
    [Sym3Equipment(MODULE_NAME, TYPE_NAME, DISPLAY_NAME, "Icon_Equipment_CrossBeltSorter")]
    [Sym3Toolbox]
    [SupportsUserProperties(DISPLAY_NAME, TYPE_NAME)]
    [Sym3Templatable]
    public class CrossBeltSorter : SorterBase, ICrossBeltSorter
    {
        public const string MODULE_NAME = "CrossBeltSorter";
        public const string TYPE_NAME = "CrossBeltSorter";
        public const string DISPLAY_NAME = "Cross Belt Sorter";

        private double m_islandWidth = DefaultSettings.CrossBeltSorterIslandWidth;
        private double m_islandHeight = DefaultSettings.CrossBeltSorterIslandHeight;
        private double m_islandLength = DefaultSettings.CrossBeltSorterIslandLength;
        private double m_islandGapSize = DefaultSettings.CrossBeltSorterIslandGap;
        private double m_beltWidth = DefaultSettings.CrossBeltSorterBeltWidth;
        private int m_numBeltsPerIsland = DefaultSettings.CrossBeltSorterBeltCount;
        private double m_defaultSpeed = DefaultSettings.CrossBeltSorterSpeed;
        private double m_targetSpeed = DefaultSettings.CrossBeltSorterSpeed;
        private double m_beltSpeed = DefaultSettings.CrossBeltSorterBeltSpeed;
        private bool m_enableEncoder;
        private bool m_accelerationEnabled;
        private bool m_useAccelerationTime = true;
        private double m_acceleration = 3.33;
        private double m_deceleration = 3.33;
        private int m_referenceIsland;
        private double m_exitWindow = 0.1;
        private bool m_beltLabelZeroBased;
        private bool m_islandsVisible = true;
        private IResourceColor m_islandsColor;
        private uint m_maxDistanceTravelled = uint.MaxValue;

        public CrossBeltSorter(IBaseProject project) : base(project)
        {
        }

        public CrossBeltSorter(IBaseProject project, string xml) : base(project, xml)
        {
        }

        public CrossBeltSorter(IBaseProject project, string name, long identifier) : base(project, name, identifier)
        {
        }

        public override string ModuleName => MODULE_NAME;

        public override string TypeName => TypeEquipment is ITypeMyEquipment ? TypeEquipment.Name : TYPE_NAME;

        public override string SubTypeName => TYPE_NAME;

        public override string DisplayTypeName => TypeEquipment == null ? DISPLAY_NAME : TypeEquipment.Name;

        public override object Image16 => Resources.Equipment_CrossBeltSorter_16;

        public override object Image32 => Resources.Equipment_CrossBeltSorter_32;

        protected override string CarrierColoursName => "visualPartBeltColourResourceIds";

        protected override string CarriersVisibleName => "visualPartBeltsVisible";

        protected override double CarrierPitch => Sym3DistanceUnit.ConvertCurrentUnitToMetres(IslandLength + IslandGapSize);

        #region Geometry

        [Browsable(true), Category("Geometry"), DisplayName("Island Width"), Unmanaged("islandWidth"), Sym3ExportImport, Sym3Templatable(true)]
        public double IslandWidth
        {
            get { return GetDistance("islandWidth", m_islandWidth); }
            set
            {
                if (value <= 0) ThrowExceptionForUI("Island Width must > 0");
                m_islandWidth = SetDistance("islandWidth", value);
                NotifyPropertyChanged("IslandWidth");
            }
        }

        [Browsable(true), Category("Geometry"), DisplayName("Island Height"), Unmanaged("islandHeight"), Sym3ExportImport, Sym3Templatable(true)]
        public double IslandHeight
        {
            get { return GetDistance("islandHeight", m_islandHeight); }
            set
            {
                if (value <= 0) ThrowExceptionForUI("Island Height must > 0");
                m_islandHeight = SetDistance("islandHeight", value);
                NotifyPropertyChanged("IslandHeight");
            }
        }

        [Browsable(true), Category("Geometry"), DisplayName("Island Length"), Unmanaged("islandLength"), Sym3ExportImport, Sym3Templatable(true)]
        public double IslandLength
        {
            get { return GetDistance("islandLength", m_islandLength); }
            set
            {
                if (value <= 0) ThrowExceptionForUI("Island Length must > 0");
                m_islandLength = SetDistance("islandLength", value);
                NotifyPropertyChanged("IslandLength");
            }
        }

        [Browsable(true), Category("Geometry"), DisplayName("Island Gap Size"), Unmanaged("islandGap"), Sym3ExportImport, Sym3Templatable(true)]
        public double IslandGapSize
        {
            get { return GetDistance("islandGap", m_islandGapSize); }
            set
            {
                if (value < 0) ThrowExceptionForUI("Island Gap Size must >= 0");
                m_islandGapSize = SetDistance("islandGap", value);
                NotifyPropertyChanged("IslandGapSize");
            }
        }

        [Browsable(true), Category("Geometry"), DisplayName("Belt Width"), Unmanaged("beltWidth"), Sym3ExportImport, Sym3Templatable(true)]
        public double BeltWidth
        {
            get { return GetDistance("beltWidth", m_beltWidth); }
            set
            {
                if (value <= 0) ThrowExceptionForUI("Belt Width must > 0");
                m_beltWidth = SetDistance("beltWidth", value);
                NotifyPropertyChanged("BeltWidth");
            }
        }

        [Browsable(true), Category("Geometry"), DisplayName("Belts per Island"), Unmanaged("nmbrBelts"), Sym3ExportImport]
        public int NumBeltsPerIsland
        {
            get { return MComponent3D != null ? MComponent3D.GetPropertyInteger("nmbrBelts") : m_numBeltsPerIsland; }
            set
            {
                if (value <= 0) ThrowExceptionForUI("Belts per Island must > 0");
                MComponent3D?.SetPropertyInteger("nmbrBelts", value);
                m_numBeltsPerIsland = value;
                NotifyPropertyChanged("NumBeltsPerIsland");
            }
        }
        /// <summary>
        /// How many islands fit along the path.
        /// </summary>
        [Browsable(true), Category("Geometry"), DisplayName("Number of Islands"), ReadOnly(true)]
        public int NumIslands => CarrierCount;

        #endregion

        #region Kinematics

        [Browsable(true), Category("Kinematics"), DisplayName("Enable Encoder"), Unmanaged("encoderEnabled"), Sym3ExportImport, Sym3AlwaysRevert]
        public bool EnableEncoder
        {
            get { return MComponent3D != null ? MComponent3D.GetPropertyBoolean("encoderEnabled") : m_enableEncoder; }
            set
            {
                MComponent3D?.SetPropertyBoolean("encoderEnabled", value);
                m_enableEncoder = value;
                NotifyPropertyChanged("EnableEncoder");
            }
        }
        [Browsable(true), Category("Kinematics"), DisplayName("Distance Travelled"), Unmanaged("distanceTravelled"), Sym3Watchable(true, Sym3WatchableType.Default)]
        public uint DistanceTravelled => MComponent3D == null ? 0 : MComponent3D.GetPropertyUInt32("distanceTravelled");

        [Browsable(true), Category("Kinematics"), DisplayName("Max Distance Travelled"), Unmanaged("maxDistanceTravelled"), Sym3ExportImport]
        public uint MaxDistanceTravelled
        {
            get { return MComponent3D != null ? MComponent3D.GetPropertyUInt32("maxDistanceTravelled") : m_maxDistanceTravelled; }
            set
            {
                MComponent3D?.SetPropertyUInt32("maxDistanceTravelled", value);
                m_maxDistanceTravelled = value;
                NotifyPropertyChanged("MaxDistanceTravelled");
            }
        }

        /// <summary>
        /// A start (true) or stop request, which the sorter follows by running or stopping.
        /// </summary>
        [Browsable(true), Category("Kinematics"), DisplayName("Start/Stop Request"), Unmanaged("running"), Sym3Watchable(true, Sym3WatchableType.Default)]
        public bool StartStopRequest
        {
            get { return Running; }
            set
            {
                Running = value;
                NotifyPropertyChanged("StartStopRequest");
                NotifyPropertyChanged("StartStopStatus");
            }
        }

        [Browsable(true), Category("Kinematics"), DisplayName("Start/Stop Status"), Unmanaged("running")]
        public string StartStopStatus => Running ? "Running" : "Stopped";

        [Browsable(true), Category("Kinematics"), DisplayName("Default Speed"), Unmanaged("defaultSpeed"), Sym3ExportImport, Sym3Bindable]
        public double DefaultSpeed
        {
            get { return GetDistance("defaultSpeed", m_defaultSpeed); }
            set
            {
                if (value < 0) ThrowExceptionForUI("Default Speed must >= 0");
                m_defaultSpeed = SetDistance("defaultSpeed", value);
                NotifyPropertyChanged("DefaultSpeed");
            }
        }

        [Browsable(true), Category("Kinematics"), DisplayName("Target Speed"), Unmanaged("targetSpeed"), Sym3ExportImport]
        public double TargetSpeed
        {
            get { return GetDistance("targetSpeed", m_targetSpeed); }
            set
            {
                if (value < 0) ThrowExceptionForUI("Target Speed must >= 0");
                m_targetSpeed = SetDistance("targetSpeed", value);
                NotifyPropertyChanged("TargetSpeed");
            }
        }

        [Browsable(true), Category("Kinematics"), DisplayName("Belt Speed"), Unmanaged("beltSpeed"), Sym3ExportImport, Sym3Bindable]
        public double BeltSpeed
        {
            get { return GetDistance("beltSpeed", m_beltSpeed); }
            set
            {
                if (value < 0) ThrowExceptionForUI("Belt Speed must >= 0");
                m_beltSpeed = SetDistance("beltSpeed", value);
                NotifyPropertyChanged("BeltSpeed");
            }
        }

        [Browsable(true), Category("Kinematics"), DisplayName("Acceleration Enabled"), Unmanaged("accelerationEnabled"), Sym3ExportImport]
        public bool AccelerationEnabled
        {
            get { return MComponent3D != null ? MComponent3D.GetPropertyBoolean("accelerationEnabled") : m_accelerationEnabled; }
            set
            {
                MComponent3D?.SetPropertyBoolean("accelerationEnabled", value);
                m_accelerationEnabled = value;
                NotifyPropertyChanged("AccelerationEnabled");
            }
        }
        /// <summary>
        /// Whether the ramps are given as times (true) or as rates.
        /// </summary>
        [Browsable(true), Category("Kinematics"), DisplayName("Use Acceleration Time"), Sym3ExportImport]
        public bool UseAccelerationTime
        {
            get { return m_useAccelerationTime; }
            set
            {
                m_useAccelerationTime = value;
                NotifyPropertyChanged("UseAccelerationTime");
            }
        }

        [Browsable(true), Category("Kinematics"), DisplayName("Acceleration"), Unmanaged("acceleration"), Sym3ExportImport]
        public double Acceleration
        {
            get { return GetDistance("acceleration", m_acceleration); }
            set
            {
                if (value <= 0) ThrowExceptionForUI("Acceleration must > 0");
                m_acceleration = SetDistance("acceleration", value);
                NotifyPropertyChanged("Acceleration");
            }
        }

        [Browsable(true), Category("Kinematics"), DisplayName("Deceleration"), Unmanaged("deceleration"), Sym3ExportImport]
        public double Deceleration
        {
            get { return GetDistance("deceleration", m_deceleration); }
            set
            {
                if (value <= 0) ThrowExceptionForUI("Deceleration must > 0");
                m_deceleration = SetDistance("deceleration", value);
                NotifyPropertyChanged("Deceleration");
            }
        }
        /// <summary>
        /// Seconds to reach the default speed from standstill at the acceleration.
        /// </summary>
        [Browsable(true), Category("Kinematics"), DisplayName("Acceleration Time")]
        public double AccelerationTime
        {
            get { return Acceleration <= 0 ? 0 : DefaultSpeed / Acceleration; }
            set
            {
                if (value <= 0) ThrowExceptionForUI("Acceleration Time must > 0");
                Acceleration = DefaultSpeed / value;
                NotifyPropertyChanged("AccelerationTime");
            }
        }

        /// <summary>
        /// Seconds to stop from the default speed at the deceleration.
        /// </summary>
        [Browsable(true), Category("Kinematics"), DisplayName("Deceleration Time")]
        public double DecelerationTime
        {
            get { return Deceleration <= 0 ? 0 : DefaultSpeed / Deceleration; }
            set
            {
                if (value <= 0) ThrowExceptionForUI("Deceleration Time must > 0");
                Deceleration = DefaultSpeed / value;
                NotifyPropertyChanged("DecelerationTime");
            }
        }

        #endregion

        #region Execution and tracking

        [Browsable(true), Category("Execution"), DisplayName("Occupied Islands"), Unmanaged("nmbrOccupiedIslands"), Sym3Watchable(true, Sym3WatchableType.Default)]
        public int NumOccupiedIslands => GetCount("nmbrOccupiedIslands");

        [Browsable(true), Category("Execution"), DisplayName("Occupied Belts"), Unmanaged("nmbrOccupiedBelts"), Sym3Watchable(true, Sym3WatchableType.Default)]
        public int NumOccupiedBelts => GetCount("nmbrOccupiedBelts");

        [Browsable(true), Category("Tracking"), DisplayName("Reference Island"), Unmanaged("referenceIsland"), Sym3ExportImport]
        public int ReferenceIsland
        {
            get { return MComponent3D != null ? MComponent3D.GetPropertyInteger("referenceIsland") : m_referenceIsland; }
            set
            {
                if (value < 0) ThrowExceptionForUI("Reference Island must >= 0");
                MComponent3D?.SetPropertyInteger("referenceIsland", value);
                m_referenceIsland = value;
                NotifyPropertyChanged("ReferenceIsland");
            }
        }

        [Browsable(true), Category("Tracking"), DisplayName("Exit Window"), Unmanaged("exitWindow"), Sym3ExportImport]
        public double ExitWindow
        {
            get { return GetDistance("exitWindow", m_exitWindow); }
            set
            {
                if (value < 0) ThrowExceptionForUI("Exit Window must >= 0");
                m_exitWindow = SetDistance("exitWindow", value);
                NotifyPropertyChanged("ExitWindow");
            }
        }

        [Browsable(true), Category("Visual"), DisplayName("Belt Label Zero Based"), Unmanaged("beltLabelZeroBased"), Sym3ExportImport]
        public bool BeltLabelZeroBased
        {
            get { return MComponent3D != null ? MComponent3D.GetPropertyBoolean("beltLabelZeroBased") : m_beltLabelZeroBased; }
            set
            {
                MComponent3D?.SetPropertyBoolean("beltLabelZeroBased", value);
                m_beltLabelZeroBased = value;
                NotifyPropertyChanged("BeltLabelZeroBased");
            }
        }

        #endregion

        #region Visual

        [Browsable(true), Category("Visual"), DisplayName("Islands Color"), Sym3Bindable, Sym3Templatable(true), VisualItemState("visualPartIslandColourResourceIds")]
        public IResourceColor IslandsColor
        {
            get { return MComponent3D != null ? GetColorFromArray("visualPartIslandColourResourceIds") : m_islandsColor; }
            set
            {
                m_islandsColor = value;
                SetColorToArray("visualPartIslandColourResourceIds", value);
                NotifyPropertyChanged("IslandsColor");
            }
        }

        [Browsable(true), Category("Visual"), DisplayName("Islands Visible"), Unmanaged("visualPartIslandsVisible"), Sym3ExportImport, Sym3Bindable, Sym3Templatable(true)]
        public bool IslandsVisible
        {
            get { return MComponent3D != null ? MComponent3D.GetPropertyBoolean("visualPartIslandsVisible") : m_islandsVisible; }
            set
            {
                MComponent3D?.SetPropertyBoolean("visualPartIslandsVisible", value);
                m_islandsVisible = value;
                NotifyPropertyChanged("IslandsVisible");
            }
        }
        [Browsable(true), Category("Visual"), DisplayName("Belts Color"), Sym3Bindable, Sym3Templatable(true), VisualItemState("visualPartBeltColourResourceIds")]
        public IResourceColor BeltsColor
        {
            get { return CarriersColor; }
            set
            {
                CarriersColor = value;
                NotifyPropertyChanged("BeltsColor");
            }
        }

        [Browsable(true), Category("Visual"), DisplayName("Belts Visible"), Unmanaged("visualPartBeltsVisible"), Sym3ExportImport, Sym3Bindable, Sym3Templatable(true)]
        public bool BeltsVisible
        {
            get { return CarriersVisible; }
            set
            {
                CarriersVisible = value;
                NotifyPropertyChanged("BeltsVisible");
            }
        }

        public override void UpdatePartsVisibilityAndColor()
        {
            if (MComponent3D != null && m_islandsColor != null) SetColorToArray("visualPartIslandColourResourceIds", m_islandsColor);
            base.UpdatePartsVisibilityAndColor();
        }

        #endregion
    }
}
