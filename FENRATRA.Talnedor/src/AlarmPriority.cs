/*
 * Represents one alarm priority: a numeric ranking plus optional colors for the active or inactive
 * and acknowledged or unacknowledged states. Colors are held as Guid ids and looked up in the
 * project on each read, so a priority references color objects only by id. The Ranking setter and
 * the XML loader both consult the project's AlarmPriorities manager to keep rankings unique. The
 * setter does this by throwing, and the loader by picking a fresh value. XML written by
 * ToXmlString is read back by the FromXmlString overloads, which all route through the
 * helper-based one.
 */
using System;
using System.Diagnostics.Eventing.Reader;
using System.Xml.Linq;

namespace FENRATRA.Talnedor
{
    public class AlarmPriority : BaseObject, IAlarmPriority
    {
        private double m_ranking;
        /// <summary>
        /// Nullable ids of the referenced colors; null means no color is set.
        /// </summary>
        private Guid? m_activeAcknowledgedColorId;
        private Guid? m_inActiveAcknowledgedColorId;
        private Guid? m_activeUnAcknowledgedColorId;
        private Guid? m_inActiveUnAcknowledgedColorId;

        /// <summary>
        /// Null when the project is not an ISym3Project, in which case Ranking skips its uniqueness
        /// check.
        /// </summary>
        public ISym3Project Sym3Project
        {
            get
            {
                return baseProject as ISym3Project;
            }
        }

        public AlarmPriority(IBaseProject project) : base(project)
        {
        }

        public override string TypeName => "AlarmPriority";

        public override object Clone()
        {
            return null;
        }

        public override int ImageOpenedIndex { get { return 5; } }
        public override int ImageClosedIndex { get { return 4; } }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("General")]
        public double Ranking
        {
            get => m_ranking;
            // An unchanged value returns before the uniqueness check, which would otherwise find
            // this priority's own rank. Example: with ranks 0, 1 and 2, setting this priority from
            // 2 to 1 throws, setting it to 2 does nothing, and setting it to 3 stores the value
            // and notifies.
            set
            {
                if (value == m_ranking)
                    return;

                if (Sym3Project != null && Sym3Project.AlarmPriorities != null && Sym3Project.AlarmPriorities.IsRankSet(value))
                    throw new Exception("Ranking value already set.");

                m_ranking = value;
                NotifyPropertyChanged(nameof(Ranking));
            }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Visual")]
        [System.ComponentModel.DisplayName("Active Acknowledged Color")]
        [FENRATRA.Attributes.Sym3ExportImport]
        [FENRATRA.Attributes.Sym3Editor("ResourceColorEditor")]
        public IResourceColor ActiveAcknowledgedColor
        {
            get
            {
                if (!m_activeAcknowledgedColorId.HasValue)
                    return null;
                // This color is resolved through the project's general object lookup, while the
                // other three use Sym3Project.Colors.
                return baseProject.GetObjectById(m_activeAcknowledgedColorId.Value) as IResourceColor;
            }
            set
            {
                // Only the Id is kept, and the setters notify even when the value is unchanged.
                if (value == null)
                    m_activeAcknowledgedColorId = null;
                else
                    m_activeAcknowledgedColorId = value.Id;
                NotifyPropertyChanged(nameof(ActiveAcknowledgedColor));
            }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Visual")]
        [System.ComponentModel.DisplayName("InActive Acknowledged Color")]
        [FENRATRA.Attributes.Sym3ExportImport]
        [FENRATRA.Attributes.Sym3Editor("ResourceColorEditor")]
        public IResourceColor InActiveAcknowledgedColor
        {
            get
            {
                if (!m_inActiveAcknowledgedColorId.HasValue)
                    return null;
                // Null when the project has no color collection, or when the id does not resolve
                // to an IResourceColor.
                if (Sym3Project.Colors == null)
                    return null;
                return Sym3Project.Colors.GetById(m_inActiveAcknowledgedColorId.Value) as IResourceColor;
            }
            set
            {
                if (value == null)
                    m_inActiveAcknowledgedColorId = null;
                else
                    m_inActiveAcknowledgedColorId = value.Id;
                NotifyPropertyChanged(nameof(InActiveAcknowledgedColor));
            }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Visual")]
        [System.ComponentModel.DisplayName("Active UnAcknowledged Color")]
        [FENRATRA.Attributes.Sym3ExportImport]
        [FENRATRA.Attributes.Sym3Editor("ResourceColorEditor")]
        public IResourceColor ActiveUnAcknowledgedColor
        {
            get
            {
                if (!m_activeUnAcknowledgedColorId.HasValue)
                    return null;
                if (Sym3Project.Colors == null)
                    return null;
                return Sym3Project.Colors.GetById(m_activeUnAcknowledgedColorId.Value) as IResourceColor;
            }
            set
            {
                if (value == null)
                    m_activeUnAcknowledgedColorId = null;
                else
                    m_activeUnAcknowledgedColorId = value.Id;
                NotifyPropertyChanged(nameof(ActiveUnAcknowledgedColor));
            }
        }

        [System.ComponentModel.Browsable(true)]
        [System.ComponentModel.Category("Visual")]
        [System.ComponentModel.DisplayName("InActive UnAcknowledged Color")]
        [FENRATRA.Attributes.Sym3ExportImport]
        [FENRATRA.Attributes.Sym3Editor("ResourceColorEditor")]
        public IResourceColor InActiveUnAcknowledgedColor
        {
            get
            {
                if (!m_inActiveUnAcknowledgedColorId.HasValue)
                    return null;
                if (Sym3Project.Colors == null)
                    return null;
                return Sym3Project.Colors.GetById(m_inActiveUnAcknowledgedColorId.Value) as IResourceColor;
            }
            set
            {
                if (value == null)
                    m_inActiveUnAcknowledgedColorId = null;
                else
                    m_inActiveUnAcknowledgedColorId = value.Id;
                NotifyPropertyChanged(nameof(InActiveUnAcknowledgedColor));
            }
        }
        
        /// <summary>
        /// Element names differ from property names; for example, ActiveAcknowledgedColor is
        /// written as AcknowledgedActiveColorId. FromXmlString reads the same names.
        /// </summary>
        public override string ToXmlString()
        {
            var sb = new ToolXmlFormatterHelper(TypeName);
            sb.AddString(base.ToXmlString());
            sb.AddElement("AcknowledgedActiveColorId", ActiveAcknowledgedColor);
            sb.AddElement("AcknowledgedInactiveColorId", InActiveAcknowledgedColor);
            sb.AddElement("UnacknowledgedActiveColorId", ActiveUnAcknowledgedColor);
            sb.AddElement("UnacknowledgedInactiveColorId", InActiveUnAcknowledgedColor);
            sb.AddElement("Ranking", Ranking);            
            return sb.ToString();
        }

        /// <summary>
        /// Wraps the element in a ToolXmlToObjectHelper and shares the helper overload, as the
        /// string overload does.
        /// </summary>
        public override void FromXmlString(XElement rootElement)
        {
           IToolXmlToObjectHelper reader = new ToolXmlToObjectHelper(rootElement);
            FromXmlString(reader);
        }

        /// <summary>
        /// Base fields are read first. Color ids go straight to the fields, bypassing the setters,
        /// so no change notifications fire and no lookups happen.
        /// </summary>
        public override void FromXmlString(IToolXmlToObjectHelper helper)
        {
            base.FromXmlString(helper);
            m_activeAcknowledgedColorId = helper.GetGuid("AcknowledgedActiveColorId");
            m_inActiveAcknowledgedColorId = helper.GetGuid("AcknowledgedInactiveColorId");
            m_activeUnAcknowledgedColorId = helper.GetGuid("UnacknowledgedActiveColorId");
            m_inActiveUnAcknowledgedColorId = helper.GetGuid("UnacknowledgedInactiveColorId");
            // A missing Ranking leaves the current value. A stored rank already held by any
            // priority in the manager, this one included if it is already a member, is replaced by
            // one above the highest. For example, a stored 1 among ranks 0, 1 and 2 becomes 3.
            if (helper.Exists("Ranking"))
            {
                var ranking = helper.GetDouble("Ranking");
                if (Sym3Project != null && Sym3Project.AlarmPriorities.IsRankSet(ranking))
                    ranking = Sym3Project.AlarmPriorities.GenerateNewRankingValue();
                // Assigned through the setter, so a change notification fires when the value
                // differs.
                this.Ranking = ranking;
            }
        }

        public override void FromXmlString(string xmlText)
        {
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);
            FromXmlString(helper);
        }        
    }
}
