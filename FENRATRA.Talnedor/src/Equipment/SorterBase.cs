using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;
using FENRATRA.Attributes;
using FENRATRA.Talnedor.Attributes;
using FENRATRA.Talnedor.Equipment.Helpers;

namespace FENRATRA.Talnedor.Equipment
{
    /// <summary>
    /// What the loop sorters (cross belt and tilt tray) share: a path of sections the carriers run
    /// along, the exits (with the rule sending products to each) and the allocation points where
    /// products are put on carriers, the carrier speed, start and stop, tracking, base and carrier
    /// looks. Every property reaches the engine component through the name in its [Unmanaged]
    /// attribute; distances are kept in metres and shown in the current unit.
    /// </summary>
    public abstract class SorterBase : EquipmentBase
    {
        protected ObservableCollection<ISorterSection> m_sections = new ObservableCollection<ISorterSection>();
        protected List<ISorterExitPoint> m_exitPoints = new List<ISorterExitPoint>();
        protected List<ISorterAllocationPoint> m_allocationPoints = new List<ISorterAllocationPoint>();

        private double m_speed;
        private bool m_running;
        private TrackingMode m_trackingMode = TrackingMode.None;
        private double m_referenceOffset;
        private double m_oversizeThreshold = 0.8;
        private IResourceColor m_baseColor;
        private bool m_baseVisible = true;
        private IResourceColor m_carriersColor;
        private bool m_carriersVisible = true;

        protected SorterBase(IBaseProject project) : base(project)
        {
        }

        protected SorterBase(IBaseProject project, string xml) : base(project, xml)
        {
        }

        protected SorterBase(IBaseProject project, string name, long identifier) : base(project, name, identifier, 0)
        {
        }

        /// <summary>The name the carriers' colour array has on the component.</summary>
        protected abstract string CarrierColoursName { get; }

        /// <summary>The name the carriers' visibility has on the component.</summary>
        protected abstract string CarriersVisibleName { get; }

        /// <summary>Length of one carrier plus the gap to the next, in metres.</summary>
        protected abstract double CarrierPitch { get; }

        #region Path

        [Browsable(true), Category("Geometry"), DisplayName("Sections"), Unmanaged("sectionList"), Sym3ExportImport, SectionCollectionCsvExportImport]
        public ObservableCollection<ISorterSection> Sections
        {
            get
            {
                if (MComponent3D == null) return m_sections;
                ObservableCollection<ISorterSection> sections = new ObservableCollection<ISorterSection>();
                foreach (string text in MComponent3D.GetPropertyCollection("sectionList", false))
                {
                    Section section = new Section(0);
                    section.FromXmlString(text);
                    sections.Add(section);
                }
                sections.CollectionChanged += Sections_CollectionChanged;
                m_sections = sections;
                return sections;
            }
            set
            {
                m_sections = value ?? new ObservableCollection<ISorterSection>();
                MComponent3D?.SetPropertyCollection("sectionList", m_sections.Cast<object>(), false);
                NotifyPropertyChanged("Sections");
                NotifyPropertyChanged("Length");
            }
        }

        private void Sections_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Sections = (ObservableCollection<ISorterSection>)sender;
        }

        /// <summary>
        /// Appends a section (length in the current unit, angles in degrees) to the path.
        /// </summary>
        public void AddSection(double length, double arc, double direction, double tilt)
        {
            Sections.Add(new Section(length, arc, direction, tilt));
            if (MComponent3D == null)
            {
                NotifyPropertyChanged("Sections");
                NotifyPropertyChanged("Length");
            }
        }

        /// <summary>
        /// The length of the path: the sum of its sections.
        /// </summary>
        [Browsable(true), Category("Geometry"), DisplayName("Length"), ReadOnly(true)]
        public double Length => Sections.Sum(s => s.Length);

        /// <summary>
        /// How many carriers fit along the path.
        /// </summary>
        protected int CarrierCount
        {
            get
            {
                double pitch = CarrierPitch;
                return pitch <= 0 ? 0 : (int)Math.Floor(Sym3DistanceUnit.ConvertCurrentUnitToMetres(Length) / pitch + 1e-9);
            }
        }

        #endregion

        #region Exits and allocation

        [Browsable(true), Category("Exits"), DisplayName("Exit Points"), Unmanaged("exitPointList")]
        public List<ISorterExitPoint> ExitPoints
        {
            get
            {
                if (MComponent3D == null) return m_exitPoints;
                List<ISorterExitPoint> points = new List<ISorterExitPoint>();
                foreach (string text in MComponent3D.GetPropertyCollection("exitPointList", false))
                {
                    ExitPoint point = new ExitPoint();
                    point.FromXmlString(text);
                    points.Add(point);
                }
                if (Sym3Project != null) ExitPoint.ResolveExitPointObjectReferences(Sym3Project, points);
                m_exitPoints = points;
                return points;
            }
            set
            {
                m_exitPoints = value ?? new List<ISorterExitPoint>();
                MComponent3D?.SetPropertyCollection("exitPointList", m_exitPoints.Cast<object>(), false);
                NotifyPropertyChanged("ExitPoints");
            }
        }

        /// <summary>
        /// Sends the products the rule chooses out at the exit.
        /// </summary>
        public void AddExitPoint(IBaseEquipment exit, IBaseEquipment rule)
        {
            List<ISorterExitPoint> points = ExitPoints;
            points.Add(new ExitPoint { Exit = exit, Rule = rule, ExitId = exit == null ? 0 : exit.Identifier, RuleId = rule == null ? 0 : rule.Identifier });
            ExitPoints = points;
        }

        [Browsable(true), Category("Allocation"), DisplayName("Allocation Points"), Unmanaged("allocationPointList")]
        public List<ISorterAllocationPoint> AllocationPoints
        {
            get
            {
                if (MComponent3D == null) return m_allocationPoints;
                List<ISorterAllocationPoint> points = new List<ISorterAllocationPoint>();
                foreach (string text in MComponent3D.GetPropertyCollection("allocationPointList", false))
                {
                    AllocationPoint point = new AllocationPoint();
                    point.FromXmlString(text);
                    points.Add(point);
                }
                if (Sym3Project != null) AllocationPoint.ResolveObjectReferences(Sym3Project, points);
                m_allocationPoints = points;
                return points;
            }
            set
            {
                m_allocationPoints = value ?? new List<ISorterAllocationPoint>();
                MComponent3D?.SetPropertyCollection("allocationPointList", m_allocationPoints.Cast<object>(), false);
                NotifyPropertyChanged("AllocationPoints");
            }
        }

        /// <summary>
        /// An allocation point the offset (current unit) along the path.
        /// </summary>
        public void AddAllocationPoint(double offset)
        {
            List<ISorterAllocationPoint> points = AllocationPoints;
            points.Add(new AllocationPoint { Offset = offset });
            AllocationPoints = points;
        }

        #endregion

        #region Kinematics

        [Browsable(true), Category("Kinematics"), DisplayName("Speed"), Unmanaged("speed"), Sym3ExportImport, Sym3Bindable, Sym3Watchable(true, Sym3WatchableType.Default)]
        public double Speed
        {
            get { return GetDistance("speed", m_speed); }
            set
            {
                if (value < 0) ThrowExceptionForUI("Speed must >= 0");
                m_speed = SetDistance("speed", value);
                NotifyPropertyChanged("Speed");
            }
        }

        [Browsable(true), Category("Kinematics"), DisplayName("Running"), Unmanaged("running"), Sym3ExportImport, Sym3Bindable, Sym3Watchable(true, Sym3WatchableType.Default)]
        public bool Running
        {
            get { return MComponent3D != null ? MComponent3D.GetPropertyBoolean("running") : m_running; }
            set
            {
                MComponent3D?.SetPropertyBoolean("running", value);
                m_running = value;
                NotifyPropertyChanged("Running");
            }
        }

        [ComponentAction("Start", 0xFFFFFFEF, Sym3SuiteProduct.All)]
        public void ActionStart()
        {
            if (MComponent3D == null) return;
            ActionExecutionBefore("ActionStart", "Start");
            Running = true;
        }

        [ComponentAction("Stop", 0xFFFFFFEF, Sym3SuiteProduct.All)]
        public void ActionStop()
        {
            if (MComponent3D == null) return;
            ActionExecutionBefore("ActionStop", "Stop");
            Running = false;
        }

        [Browsable(true), Category("Execution"), DisplayName("Product Count"), Unmanaged("productCount"), Sym3Watchable(true, Sym3WatchableType.Default)]
        public int ProductCount => GetCount("productCount");

        /// <summary>
        /// A count the engine keeps while it runs; none without a component or before it counted.
        /// </summary>
        protected int GetCount(string unmanagedName)
        {
            return MComponent3D == null ? 0 : Math.Max(0, MComponent3D.GetPropertyInteger(unmanagedName));
        }

        #endregion

        #region Tracking

        [Browsable(true), Category("Tracking"), DisplayName("Tracking Mode"), Unmanaged("trackingMode"), Sym3ExportImport]
        public TrackingMode TrackingMode
        {
            get { return MComponent3D != null ? (TrackingMode)Math.Max(0, MComponent3D.GetPropertyInteger("trackingMode")) : m_trackingMode; }
            set
            {
                MComponent3D?.SetPropertyInteger("trackingMode", (int)value);
                m_trackingMode = value;
                NotifyPropertyChanged("TrackingMode");
            }
        }

        [Browsable(true), Category("Tracking"), DisplayName("Reference Offset"), Unmanaged("referenceOffset"), Sym3ExportImport]
        public double ReferenceOffset
        {
            get { return GetDistance("referenceOffset", m_referenceOffset); }
            set
            {
                m_referenceOffset = SetDistance("referenceOffset", value);
                NotifyPropertyChanged("ReferenceOffset");
            }
        }

        [Browsable(true), Category("Operation"), DisplayName("Oversize Threshold"), Unmanaged("oversizeThreshold"), Sym3ExportImport]
        public double OversizeThreshold
        {
            get { return GetDistance("oversizeThreshold", m_oversizeThreshold); }
            set
            {
                if (value < 0) ThrowExceptionForUI("Oversize Threshold must >= 0");
                m_oversizeThreshold = SetDistance("oversizeThreshold", value);
                NotifyPropertyChanged("OversizeThreshold");
            }
        }

        #endregion

        #region Visual

        [Browsable(true), Category("Visual"), DisplayName("Base Color"), Sym3Bindable, Sym3Templatable(true), VisualItemState("visualPartBaseColourResourceId")]
        public IResourceColor BaseColor
        {
            get { return MComponent3D != null ? GetColor("visualPartBaseColourResourceId") : m_baseColor; }
            set
            {
                m_baseColor = value;
                SetColor("visualPartBaseColourResourceId", value);
                NotifyPropertyChanged("BaseColor");
            }
        }

        [Browsable(true), Category("Visual"), DisplayName("Base Visible"), Unmanaged("visualPartBaseVisible"), Sym3ExportImport, Sym3Bindable, Sym3Templatable(true)]
        public bool BaseVisible
        {
            get { return MComponent3D != null ? MComponent3D.GetPropertyBoolean("visualPartBaseVisible") : m_baseVisible; }
            set
            {
                MComponent3D?.SetPropertyBoolean("visualPartBaseVisible", value);
                m_baseVisible = value;
                NotifyPropertyChanged("BaseVisible");
            }
        }

        /// <summary>The one colour of every carrier; none when they differ.</summary>
        protected IResourceColor CarriersColor
        {
            get { return MComponent3D != null ? GetColorFromArray(CarrierColoursName) : m_carriersColor; }
            set
            {
                m_carriersColor = value;
                SetColorToArray(CarrierColoursName, value);
            }
        }

        protected bool CarriersVisible
        {
            get { return MComponent3D != null ? MComponent3D.GetPropertyBoolean(CarriersVisibleName) : m_carriersVisible; }
            set
            {
                MComponent3D?.SetPropertyBoolean(CarriersVisibleName, value);
                m_carriersVisible = value;
            }
        }

        /// <summary>
        /// A new component takes the colours kept so far.
        /// </summary>
        public override void UpdatePartsVisibilityAndColor()
        {
            if (MComponent3D == null) return;
            if (m_baseColor != null) SetColor("visualPartBaseColourResourceId", m_baseColor);
            if (m_carriersColor != null) SetColorToArray(CarrierColoursName, m_carriersColor);
            base.UpdatePartsVisibilityAndColor();
        }

        #endregion

        #region XML

        /// <summary>
        /// The Component3D element: the base values, the colours (by id) and, in the file's format,
        /// the sections, exits and allocation points.
        /// </summary>
        public override string ToXmlString()
        {
            ToolXmlFormatterHelper helper = new ToolXmlFormatterHelper();
            helper.AddString(base.ToXmlString());
            if (BaseColor != null) helper.AddElement("BaseColor", BaseColor.Id);
            if (CarriersColor != null) helper.AddElement("CarriersColor", CarriersColor.Id);
            helper.AddString("<Sections>");
            foreach (ISorterSection section in Sections)
            {
                helper.AddString("<Item>" + section.ToFileXmlString() + "</Item>");
            }
            helper.AddString("</Sections>");
            List<ISorterExitPoint> exits = ExitPoints;
            ExitPoint.PopulateObjectIds(exits);
            helper.AddString(ExitPoint.PointsToXml(exits));
            List<ISorterAllocationPoint> allocations = AllocationPoints;
            AllocationPoint.PopulateObjectIds(allocations);
            helper.AddString(AllocationPoint.PointsToXml(allocations));
            string sym3Version = Sym3Project != null ? Sym3Project.CurrentProjectVersion.ToString() : "";
            return string.Format("<Component3D type=\"{0}\" name=\"{1}\" version=\"{2}\">\n", TypeName, System.Security.SecurityElement.Escape(Name), sym3Version) + helper + "</Component3D>\n";
        }

        public override void FromXmlString(IToolXmlToObjectHelper helper)
        {
            base.FromXmlString(helper);

            XElement sections = helper.GetXElement("Sections");
            if (sections != null)
            {
                ObservableCollection<ISorterSection> read = new ObservableCollection<ISorterSection>();
                foreach (XElement item in sections.Elements())
                {
                    Section section = new Section(0);
                    section.FromFileXmlString(item);
                    read.Add(section);
                }
                Sections = read;
            }
            XElement exits = helper.GetXElement("ExitPoints");
            if (exits != null)
            {
                List<ISorterExitPoint> read = new List<ISorterExitPoint>();
                ExitPoint.PointsFromXElement(exits, read);
                ExitPoints = read;
            }
            XElement allocations = helper.GetXElement("AllocationPoints");
            if (allocations != null)
            {
                List<ISorterAllocationPoint> read = new List<ISorterAllocationPoint>();
                AllocationPoint.PointsFromXElement(allocations, read);
                AllocationPoints = read;
            }
            if (Sym3Project != null && Sym3Project.Colors != null)
            {
                Guid? id = helper.GetGuid("BaseColor");
                if (id.HasValue) BaseColor = Sym3Project.Colors.GetById(id.Value) as IResourceColor;
                id = helper.GetGuid("CarriersColor");
                if (id.HasValue) CarriersColor = Sym3Project.Colors.GetById(id.Value) as IResourceColor;
            }
        }

        /// <summary>
        /// Once every piece is read, the exits and allocation points find their equipment.
        /// </summary>
        public override void EndSerialization()
        {
            base.EndSerialization();
            if (Sym3Project == null) return;
            List<ISorterExitPoint> exits = ExitPoints;
            ExitPoint.ResolveExitPointObjectReferences(Sym3Project, exits);
            List<ISorterAllocationPoint> allocations = AllocationPoints;
            AllocationPoint.ResolveObjectReferences(Sym3Project, allocations);
        }

        #endregion

        #region Undo

        /// <summary>
        /// The lists are kept as their XML, so that later changes to them do not alter the edit.
        /// </summary>
        public override IUndoableEdit MakeUndoableEdit(string propertyName, object propertyValue)
        {
            switch (propertyName)
            {
                case "ExitPoints":
                    return new FENRATRA.Undo.UndoableEdit { EditType = UndoableEditType.ExitPoints, PropertyValue = ExitPoint.PointsToXml(propertyValue as List<ISorterExitPoint>) };
                case "AllocationPoints":
                    return new FENRATRA.Undo.UndoableEdit { EditType = UndoableEditType.AllocationPoints, PropertyValue = AllocationPoint.PointsToXml(propertyValue as List<ISorterAllocationPoint>) };
                default:
                    return base.MakeUndoableEdit(propertyName, propertyValue);
            }
        }

        public override void ApplyUndoableChange(IUndoableChange change, string propertyName, UndoEditMode mode)
        {
            string xml = change.GetEditValue(mode) as string;
            if (change.EditType == UndoableEditType.ExitPoints)
            {
                List<ISorterExitPoint> points = new List<ISorterExitPoint>();
                ExitPoint.PointsFromXElement(string.IsNullOrEmpty(xml) ? null : XElement.Parse(xml), points);
                if (Sym3Project != null) ExitPoint.ResolveExitPointObjectReferences(Sym3Project, points);
                ExitPoints = points;
            }
            else if (change.EditType == UndoableEditType.AllocationPoints)
            {
                List<ISorterAllocationPoint> points = new List<ISorterAllocationPoint>();
                AllocationPoint.PointsFromXElement(string.IsNullOrEmpty(xml) ? null : XElement.Parse(xml), points);
                if (Sym3Project != null) AllocationPoint.ResolveObjectReferences(Sym3Project, points);
                AllocationPoints = points;
            }
            else
            {
                base.ApplyUndoableChange(change, propertyName, mode);
            }
        }

        #endregion
    }
}
