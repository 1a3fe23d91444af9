using System;
using System.ComponentModel;
using FENRATRA.Attributes;
using FENRATRA.Talnedor.Attributes;

namespace FENRATRA.Talnedor.Equipment
{
    using FENRATRA.Talnedor.Properties; // before the namespace FENRATRA.Resources

    /// <summary>
    /// A tilt tray sorter: trays run round its path and tilt to drop a product at its exit.
    /// </summary>
    [Sym3Equipment(MODULE_NAME, TYPE_NAME, DISPLAY_NAME, "Icon_Equipment_TiltTraySorter")]
    [Sym3Toolbox]
    [SupportsUserProperties(DISPLAY_NAME, TYPE_NAME)]
    [Sym3Templatable]
    public class TiltTraySorter : SorterBase, ITiltTraySorter
    {
        public const string MODULE_NAME = "TiltTraySorter";
        public const string TYPE_NAME = "TiltTraySorter";
        public const string DISPLAY_NAME = "Tilt Tray Sorter";

        private double m_trayWidth = DefaultSettings.TiltTraySorterTrayWidth;
        private double m_trayHeight = DefaultSettings.TiltTraySorterTrayHeight;
        private double m_trayLength = DefaultSettings.TiltTraySorterTrayLength;
        private double m_trayGapSize = DefaultSettings.TiltTraySorterTrayGap;
        private double m_tiltSpeed = 90;
        private bool m_disableConsecutiveExit;
        private int m_referenceTray;
        private double m_tiltWindow = 0.1;
        private bool m_trayLabelZeroBased;

        public TiltTraySorter(IBaseProject project) : base(project)
        {
        }

        public TiltTraySorter(IBaseProject project, string xml) : base(project, xml)
        {
        }

        public TiltTraySorter(IBaseProject project, string name, long identifier) : base(project, name, identifier)
        {
        }

        public override string ModuleName => MODULE_NAME;

        public override string TypeName => TypeEquipment is ITypeMyEquipment ? TypeEquipment.Name : TYPE_NAME;

        public override string SubTypeName => TYPE_NAME;

        public override string DisplayTypeName => TypeEquipment == null ? DISPLAY_NAME : TypeEquipment.Name;

        public override object Image16 => Resources.Equipment_TiltTraySorter_16;

        public override object Image32 => Resources.Equipment_TiltTraySorter_32;

        protected override string CarrierColoursName => "visualPartTrayColourResourceIds";

        protected override string CarriersVisibleName => "visualPartTraysVisible";

        protected override double CarrierPitch => Sym3DistanceUnit.ConvertCurrentUnitToMetres(TrayLength + TrayGapSize);

        #region Geometry

        [Browsable(true), Category("Geometry"), DisplayName("Tray Width"), Unmanaged("trayWidth"), Sym3ExportImport, Sym3Templatable(true)]
        public double TrayWidth
        {
            get { return GetDistance("trayWidth", m_trayWidth); }
            set
            {
                if (value <= 0) ThrowExceptionForUI("Tray Width must > 0");
                m_trayWidth = SetDistance("trayWidth", value);
                NotifyPropertyChanged("TrayWidth");
            }
        }

        [Browsable(true), Category("Geometry"), DisplayName("Tray Height"), Unmanaged("trayHeight"), Sym3ExportImport, Sym3Templatable(true)]
        public double TrayHeight
        {
            get { return GetDistance("trayHeight", m_trayHeight); }
            set
            {
                if (value <= 0) ThrowExceptionForUI("Tray Height must > 0");
                m_trayHeight = SetDistance("trayHeight", value);
                NotifyPropertyChanged("TrayHeight");
            }
        }

        [Browsable(true), Category("Geometry"), DisplayName("Tray Length"), Unmanaged("trayLength"), Sym3ExportImport, Sym3Templatable(true)]
        public double TrayLength
        {
            get { return GetDistance("trayLength", m_trayLength); }
            set
            {
                if (value <= 0) ThrowExceptionForUI("Tray Length must > 0");
                m_trayLength = SetDistance("trayLength", value);
                NotifyPropertyChanged("TrayLength");
            }
        }

        [Browsable(true), Category("Geometry"), DisplayName("Tray Gap Size"), Unmanaged("trayGap"), Sym3ExportImport, Sym3Templatable(true)]
        public double TrayGapSize
        {
            get { return GetDistance("trayGap", m_trayGapSize); }
            set
            {
                if (value < 0) ThrowExceptionForUI("Tray Gap Size must >= 0");
                m_trayGapSize = SetDistance("trayGap", value);
                NotifyPropertyChanged("TrayGapSize");
            }
        }
        /// <summary>
        /// How many trays fit along the path.
        /// </summary>
        [Browsable(true), Category("Geometry"), DisplayName("Number of Trays"), ReadOnly(true)]
        public int NumTrays => CarrierCount;

        #endregion

        #region Kinematics and operation

        [Browsable(true), Category("Kinematics"), DisplayName("Tilt Speed"), Unmanaged("tiltSpeed"), Sym3ExportImport, Sym3Bindable]
        public double TiltSpeed
        {
            get { return GetDouble("tiltSpeed", m_tiltSpeed); }
            set
            {
                if (value <= 0) ThrowExceptionForUI("Tilt Speed must > 0");
                m_tiltSpeed = SetDouble("tiltSpeed", value);
                NotifyPropertyChanged("TiltSpeed");
            }
        }

        [Browsable(true), Category("Operation"), DisplayName("Disable Consecutive Exit"), Unmanaged("disableConsecutiveExit"), Sym3ExportImport]
        public bool DisableConsecutiveExit
        {
            get { return MComponent3D != null ? MComponent3D.GetPropertyBoolean("disableConsecutiveExit") : m_disableConsecutiveExit; }
            set
            {
                MComponent3D?.SetPropertyBoolean("disableConsecutiveExit", value);
                m_disableConsecutiveExit = value;
                NotifyPropertyChanged("DisableConsecutiveExit");
            }
        }

        [Browsable(true), Category("Execution"), DisplayName("Occupied Trays"), Unmanaged("nmbrOccupiedTrays"), Sym3Watchable(true, Sym3WatchableType.Default)]
        public int NumOccupiedTrays => GetCount("nmbrOccupiedTrays");

        [Browsable(true), Category("Tracking"), DisplayName("Reference Tray"), Unmanaged("referenceTray"), Sym3ExportImport]
        public int ReferenceTray
        {
            get { return MComponent3D != null ? MComponent3D.GetPropertyInteger("referenceTray") : m_referenceTray; }
            set
            {
                if (value < 0) ThrowExceptionForUI("Reference Tray must >= 0");
                MComponent3D?.SetPropertyInteger("referenceTray", value);
                m_referenceTray = value;
                NotifyPropertyChanged("ReferenceTray");
            }
        }

        [Browsable(true), Category("Tracking"), DisplayName("Tilt Window"), Unmanaged("tiltWindow"), Sym3ExportImport]
        public double TiltWindow
        {
            get { return GetDistance("tiltWindow", m_tiltWindow); }
            set
            {
                if (value < 0) ThrowExceptionForUI("Tilt Window must >= 0");
                m_tiltWindow = SetDistance("tiltWindow", value);
                NotifyPropertyChanged("TiltWindow");
            }
        }

        #endregion

        #region Visual

        [Browsable(true), Category("Visual"), DisplayName("Tray Label Zero Based"), Unmanaged("trayLabelZeroBased"), Sym3ExportImport]
        public bool TrayLabelZeroBased
        {
            get { return MComponent3D != null ? MComponent3D.GetPropertyBoolean("trayLabelZeroBased") : m_trayLabelZeroBased; }
            set
            {
                MComponent3D?.SetPropertyBoolean("trayLabelZeroBased", value);
                m_trayLabelZeroBased = value;
                NotifyPropertyChanged("TrayLabelZeroBased");
            }
        }

        [Browsable(true), Category("Visual"), DisplayName("Trays Color"), Sym3Bindable, Sym3Templatable(true), VisualItemState("visualPartTrayColourResourceIds")]
        public IResourceColor TraysColor
        {
            get { return CarriersColor; }
            set
            {
                CarriersColor = value;
                NotifyPropertyChanged("TraysColor");
            }
        }

        [Browsable(true), Category("Visual"), DisplayName("Trays Visible"), Unmanaged("visualPartTraysVisible"), Sym3ExportImport, Sym3Bindable, Sym3Templatable(true)]
        public bool TraysVisible
        {
            get { return CarriersVisible; }
            set
            {
                CarriersVisible = value;
                NotifyPropertyChanged("TraysVisible");
            }
        }

        #endregion
    }
}
