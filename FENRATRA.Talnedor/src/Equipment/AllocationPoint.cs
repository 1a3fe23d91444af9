using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Linq;

namespace FENRATRA.Talnedor.Equipment
{
    /// <summary>
    /// A point along a sorter (offset in the current unit, kept in metres) where carriers are
    /// allocated to the products of its inductions, in the order of its sequences. As with
    /// ExitPoint, each link is held as live equipment and as the identifier that is saved.
    /// </summary>
    public class AllocationPoint : ISorterAllocationPoint
    {
        private double m_offset;  // m

        [Browsable(true), Category("General"), Description("Offset")]
        public double Offset
        {
            get { return Sym3DistanceUnit.ConvertToCurrentUnit(m_offset); }
            set { m_offset = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value); }
        }

        [Browsable(true), Category("General"), Description("Inductions")]
        public List<IBaseEquipment> Inductions { get; set; } = new List<IBaseEquipment>();

        [Browsable(true), Category("General"), Description("Sequences")]
        public List<IBaseEquipment> Sequences { get; set; } = new List<IBaseEquipment>();

        public List<long> InductionIds { get; set; } = new List<long>();

        public List<long> SequenceIds { get; set; } = new List<long>();

        #region IStorable Members

        public virtual void Store(StreamWriter writer)
        {
            writer.Write(ToXmlString());
        }

        /// <summary>
        /// The component's format: lowercase elements, live identifiers before saved ones.
        /// </summary>
        public virtual string ToXmlString()
        {
            return "<offset>" + m_offset.ToString("R", CultureInfo.InvariantCulture) + "</offset>"
                + Ids("inductions", "id", Inductions, InductionIds) + Ids("sequences", "id", Sequences, SequenceIds);
        }

        public virtual void FromXmlString(string xmlText)
        {
            FromXmlString(XElement.Parse("<Item>" + xmlText + "</Item>"));
        }

        public virtual void FromXmlString(XElement root)
        {
            Read(root, "offset", "inductions", "sequences", "id");
        }

        public virtual void FromXmlString(IToolXmlToObjectHelper helper)
        {
            FromXmlString(helper.RootElement);
        }

        #endregion

        /// <summary>
        /// The project file's format; only the saved identifiers are written (see PopulateObjectIds).
        /// </summary>
        public virtual string ToFileXmlString()
        {
            return "<Offset>" + m_offset.ToString("R", CultureInfo.InvariantCulture) + "</Offset>"
                + Ids("InductionIds", "Id", null, InductionIds) + Ids("SequenceIds", "Id", null, SequenceIds);
        }

        public virtual void FromFileXmlString(string xml)
        {
            FromFileXmlString(new ToolXmlToObjectHelper(xml));
        }

        public virtual void FromFileXmlString(IToolXmlToObjectHelper helper)
        {
            Read(helper.RootElement, "Offset", "InductionIds", "SequenceIds", "Id");
        }

        private static string Ids(string listName, string itemName, List<IBaseEquipment> live, List<long> saved)
        {
            IEnumerable<long> ids = live != null && live.Count > 0 ? live.Where(e => e != null).Select(e => e.Identifier) : saved;
            StringBuilder sb = new StringBuilder("<" + listName + ">");
            foreach (long id in ids)
            {
                sb.Append("<" + itemName + ">" + id + "</" + itemName + ">");
            }
            return sb.Append("</" + listName + ">").ToString();
        }

        /// <summary>
        /// A missing element keeps the current value.
        /// </summary>
        private void Read(XElement root, string offset, string inductions, string sequences, string id)
        {
            if (root == null) return;
            XElement e = root.Element(offset);
            if (e != null)
            {
                m_offset = double.Parse(e.Value, NumberStyles.Float, CultureInfo.InvariantCulture);
            }
            e = root.Element(inductions);
            if (e != null)
            {
                InductionIds = e.Elements(id).Select(x => Convert.ToInt64(x.Value)).ToList();
            }
            e = root.Element(sequences);
            if (e != null)
            {
                SequenceIds = e.Elements(id).Select(x => Convert.ToInt64(x.Value)).ToList();
            }
        }

        public ICompareResult Compare(ISorterAllocationPoint rightSorterrAllocationPoint)
        {
            AllocationPoint right = rightSorterrAllocationPoint as AllocationPoint;
            CompareResult result = new CompareResult()
            {
                ObjectType = "AllocationPoint",
                LeftObject = this as IBaseObject,
                RightObject = right as IBaseObject
            };

            string leftText = ToFileXmlString();
            string rightText = right != null ? right.ToFileXmlString() : "";
            if (!leftText.Equals(rightText))
            {
                PropertyInfo pi = typeof(AllocationPoint).GetProperty("Offset");
                result.PropertyDifference.Add(new PropertyDifference(pi, "AllocationPoint", leftText, rightText, this, right));
            }

            return result;
        }

        public override string ToString()
        {
            return Offset.ToString();
        }

        #region Helper Methods

        public static string PointsToXml(IList points)
        {
            StringBuilder sb = new StringBuilder();
            if (points != null)
            {
                sb.Append("<AllocationPoints>\n");
                foreach (ISorterAllocationPoint pt in points)
                {
                    sb.Append("<Item>" + pt.ToFileXmlString() + "</Item>\n");
                }
                sb.Append("</AllocationPoints>\n");
            }
            return sb.ToString();
        }

        /// <summary>
        /// The list is cleared first; every child element is read as one allocation point.
        /// </summary>
        public static void PointsFromXElement(XElement items, IList points)
        {
            points.Clear();
            if (items == null) return;
            foreach (XElement e in items.Elements())
            {
                AllocationPoint ap = new AllocationPoint();
                ap.FromFileXmlString(new ToolXmlToObjectHelper(e));
                points.Add(ap);
            }
        }

        /// <summary>
        /// Sets the live links from the saved identifiers; identifiers that match no equipment are left out.
        /// </summary>
        public static void ResolveObjectReferences(ISym3Project project, IList points)
        {
            foreach (ISorterAllocationPoint point in points)
            {
                point.Inductions = point.InductionIds.Select(id => project.Equipment.GetByIdentifier(id)).Where(e => e != null).ToList();
                point.Sequences = point.SequenceIds.Select(id => project.Equipment.GetByIdentifier(id)).Where(e => e != null).ToList();
            }
        }

        /// <summary>
        /// Copies the live links' identifiers into the saved identifiers.
        /// </summary>
        public static void PopulateObjectIds(IList points)
        {
            foreach (ISorterAllocationPoint point in points)
            {
                if (point.Inductions != null && point.Inductions.Count > 0)
                {
                    point.InductionIds = point.Inductions.Where(e => e != null).Select(e => e.Identifier).ToList();
                }
                if (point.Sequences != null && point.Sequences.Count > 0)
                {
                    point.SequenceIds = point.Sequences.Where(e => e != null).Select(e => e.Identifier).ToList();
                }
            }
        }

        #endregion
    }
}
