/*
 * Holds the settings of one shoe diverter: exit and rule equipment, their stored identifiers, a
 * distance and a prox offset kept internally in metres, and three flags. ToXmlString produces a
 * run of elements with no root, which two readers accept: one through ToolXmlToObjectHelper and
 * one working directly on XElement. The static list helpers wrap each entry in an Item element
 * under ShoeDiverters and rebuild a list from that XML. DeserializeList then turns ExitId and
 * RuleId back into equipment objects. Compare reports differences in the Browsable(true)
 * properties by comparing their text.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using FENRATRA.Attributes;
using FENRATRA.Talnedor.Attributes;

namespace FENRATRA.Talnedor.Equipment
{
    public class ShoeDiverter : IShoeDiverter
    {
        /// <summary>
        /// Both fields are in metres. The public properties convert to and from the current unit,
        /// while the XML holds these raw values.
        /// </summary>
        private double _DistanceInMetrics;
        private double _ProxOffsetInMetrics;
        #region public

        /// <summary>
        /// The live exit object. ExitId is its serialized form, and only ReloadDiverterObjects
        /// turns that identifier back into Exit.
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [Description("Exit Point")]
        [Sym3Editor("Component3DEditor", "Transport Interface")]
        public IBaseEquipment Exit { get; set; }

        /// <summary>
        /// Hidden from the property grid, which also excludes it from Compare, since Compare looks
        /// only at Browsable(true) properties.
        /// </summary>
        [Browsable(false)]
        [Category("General")]
        [Description("Rule")]
        [Sym3Editor("Component3DEditor", "FENRATRA.IRule.1")]
        public IBaseEquipment Rule { get; set; }
        
        //For import / export
        [Browsable(true)]
        public long ExitId { get; set; }

        //For import / export
        [Browsable(true)]
        public long RuleId { get; set; }

        /// <summary>
        /// The getter converts from the metre field on every read, so the value shown follows
        /// whatever the current unit is.
        /// </summary>
        [Browsable(true)]
        [Category("General")]
        [Description("Distance")]
        public double Distance
        {
            get { return Sym3DistanceUnit.ConvertToCurrentUnit(_DistanceInMetrics); }
            set { _DistanceInMetrics = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value); }
        }

        [Browsable(true)]
        [Category("General")]
        [Description("Divert")]
        public bool Divert { get; set; }

        [Browsable(true)]
        [Category("General")]
        [Description("Prox Offset")]
        public double ProxOffset
        {
            get { return Sym3DistanceUnit.ConvertToCurrentUnit(_ProxOffsetInMetrics); }
            set { _ProxOffsetInMetrics = Sym3DistanceUnit.ConvertCurrentUnitToMetres(value); }
        }

        /// <summary>
        /// Marked read-only for the grid but settable in code. Both readers load it when a
        /// proxStatus element is present, but ToXmlString does not write one.
        /// </summary>
        [Browsable(true)]
        [ReadOnly(true)]
        [Category("General")]
        [Description("Prox Status")]
        public bool ProxStatus { get; set; }

        /// <summary>
        /// Carries no Browsable attribute, so Compare skips it, although it is serialized as 1 or
        /// 0.
        /// </summary>
        public bool RightOfSorter { get; set; }

        public virtual void Store(System.IO.StreamWriter writer)
        {
            writer.Write(ToXmlString());
        }

        /// <summary>
        /// Writes Exit's identifier when Exit is set and falls back to ExitId otherwise, and does
        /// the same for Rule, so an unresolved identifier survives a save. Doubles use the
        /// invariant culture, so a decimal comma never reaches the XML, and booleans become 1 or 0.
        /// </summary>
        public virtual string ToXmlString()
        {
            return
                $"<exitId>{(Exit == null ? ExitId : Exit.Identifier)}</exitId><ruleId>{(Rule == null ? RuleId : Rule.Identifier)}</ruleId>" +
                $"<rightOfSorter>{(RightOfSorter ? 1 : 0)}</rightOfSorter>" +
                $"<distance>{_DistanceInMetrics.ToString(CultureInfo.InvariantCulture)}</distance><divert>{(Divert ? 1 : 0)}</divert><proxOffset>{_ProxOffsetInMetrics.ToString(CultureInfo.InvariantCulture)}</proxOffset>";
        }

        public void FromXmlString(XElement rootElement)
        {
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(rootElement);

            FromXmlString(helper);
        }

        /// <summary>
        /// Every element is optional and leaves the current value when absent; a flag is true only
        /// for the integer 1.
        /// </summary>
        public void FromXmlString(IToolXmlToObjectHelper helper)
        {
            if (helper.Exists("exitId"))
            {
                ExitId = helper.GetLong("exitId");
            }

            if (helper.Exists("ruleId"))
            {
                RuleId = helper.GetLong("ruleId");
            }

            if (helper.Exists("distance"))
            {
                _DistanceInMetrics = helper.GetDouble("distance");
            }

            if (helper.Exists("divert"))
            {
                Divert = helper.GetInteger("divert") == 1;
            }

            if (helper.Exists("proxOffset"))
            {
                _ProxOffsetInMetrics = helper.GetDouble("proxOffset");
            }

            if (helper.Exists("proxStatus"))
            {
                ProxStatus = helper.GetInteger("proxStatus") == 1;
            }

            if (helper.Exists("rightOfSorter"))
            {
                RightOfSorter = helper.GetInteger("rightOfSorter") == 1;
            }
        }

        /// <summary>
        /// The flag chooses the parser: true reads through ToolXmlToObjectHelper, and false reads
        /// through the Item-wrapping string reader.
        /// </summary>
        public virtual void FromXmlString(string xmlText, bool includeId)
        {
            if (includeId)
            {
                IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);

                FromXmlString(helper);
            }
            else
            {
                FromXmlString(xmlText);
            }
        }

        public virtual void FromXmlString(XElement root, bool includeId)
        {
            if (includeId)
            {
                IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(root);

                FromXmlString(helper);
            }
            else
            {
                FromXmlString(root);
            }
        }

        /// <summary>
        /// ToXmlString output has several top-level elements, while XElement.Parse needs a single
        /// root, so the text is wrapped first. For example,
        /// &lt;exitId&gt;5&lt;/exitId&gt;&lt;divert&gt;1&lt;/divert&gt; becomes an Item that yields
        /// ExitId 5 and Divert true.
        /// </summary>
        public virtual void FromXmlString(string xmlText)
        {
            xmlText = "<Item>" + xmlText + "</Item>";

            var docElement = XElement.Parse(xmlText);

            FromXElement(docElement);
        }

        /// <summary>
        /// Reads the same elements as the helper overload, straight from child elements. Numbers
        /// are parsed with Convert, doubles in the invariant culture, and unparsable text throws.
        /// Flags are true only for the exact text 1, so true or 01 give false.
        /// </summary>
        private void FromXElement(XElement item)
        {
            XElement node = item.Element("exitId");
            if (node != null)
            {
                ExitId = Convert.ToInt64(node.Value);
            }

            node = item.Element("ruleId");
            if (node != null)
            {
                RuleId = Convert.ToInt64(node.Value);
            }

            node = item.Element("distance");
            if (node != null)
            {
                _DistanceInMetrics = Convert.ToDouble(node.Value, CultureInfo.InvariantCulture);
            }

            node = item.Element("divert");
            if (node != null)
            {
                Divert = node.Value == "1";
            }

            node = item.Element("proxOffset");
            if (node != null)
            {
                _ProxOffsetInMetrics = Convert.ToDouble(node.Value, CultureInfo.InvariantCulture);
            }

            node = item.Element("proxStatus");
            if (node != null)
            {
                ProxStatus = node.Value == "1";
            }

            node = item.Element("rightOfSorter");
            if (node != null)
            {
                RightOfSorter = node.Value == "1";
            }
        }

        #endregion

        #region Overridden Methods

        /// <summary>
        /// Shows the exit's name when one is set; otherwise falls back to object.ToString, which
        /// gives the type name.
        /// </summary>
        public override string ToString()
        {
            if (Exit != null)
            {
                return Exit.Name;
            }

            return base.ToString();
        }
        #endregion

        #region ICompare Methods
        /// <summary>
        /// Collects the public properties marked Browsable(true), which are Exit, ExitId, RuleId,
        /// Distance, Divert, ProxOffset and ProxStatus, and compares their ToString text, treating
        /// null as empty text. Distance and ProxOffset are therefore compared in the current unit,
        /// and Exit is compared through its ToString.
        /// </summary>
        public ICompareResult Compare(IShoeDiverter rightShoeDiverter)
        {
            ShoeDiverter right = rightShoeDiverter as ShoeDiverter;
            CompareResult result = new CompareResult
            {
                ObjectType = "ShoeDiverter",
                LeftObject = this as IBaseObject,
                RightObject = right as IBaseObject
            };

            IList<PropertyInfo> properties = typeof (ShoeDiverter).GetProperties().Where(pi => pi.GetCustomAttributes<BrowsableAttribute>().Contains(BrowsableAttribute.Yes)).ToList();

            foreach (PropertyInfo pInfo in properties)
            {
                object leftValue = pInfo.GetValue(this);
                object rightValue = pInfo.GetValue(right);
                string leftText = leftValue != null ? pInfo.GetValue(this).ToString() : "";
                string rightText = rightValue != null ? pInfo.GetValue(right).ToString() : "";

                if (!leftText.Equals(rightText))
                {
                    result.PropertyDifference.Add(new PropertyDifference(pInfo, pInfo.Name, leftText, rightText, leftValue, rightValue));
                }
            }

            return result;
        }
        #endregion

        #region List Serialization

        public string SerializeList(IList list)
        {
            return ShoeDivertersToXml(list);
        }

        /// <summary>
        /// A null list gives an empty string, and an empty list gives only the opening and closing
        /// ShoeDiverters tags. Each entry is cast to IShoeDiverter and wrapped in an Item element,
        /// matching what ShoeDivertersFromXElement reads.
        /// </summary>
        public static string ShoeDivertersToXml(IList list)
        {
            StringBuilder xmlText = new StringBuilder();

            if (list != null)
            {
                xmlText.Append("<ShoeDiverters>\n");

                foreach (IShoeDiverter item in list)
                {
                    xmlText.Append("<Item>" + item.ToXmlString() + "</Item>");
                }

                xmlText.Append("</ShoeDiverters>\n");
            }

            return xmlText.ToString();
        }

        /// <summary>
        /// Parses the XML, refills the list with new diverters, and then resolves their identifiers
        /// against the project. Resolving must come after parsing, because only ExitId and RuleId
        /// are read from the XML.
        /// </summary>
        public void DeserializeList(ISym3Project project, string xml , IList list)
        {
            ShoeDivertersFromXElement(new ToolXmlToObjectHelper(xml).RootElement , list);
            ReloadDiverterObjects(project, list);
        }

        public static void ShoeDivertersFromXElement(XElement items, IList list)
        {
            // The list is cleared first even when items is null, so the caller is always left
            // holding only the parsed entries. Every child element is read as one diverter,
            // whatever its name.
            list.Clear();

            if (items != null)
            {
                foreach (XElement item in items.Elements())
                {
                    AddShoeDiverterFromXML(item, list);
                }
            }
        }

        /// <summary>
        /// Builds a new diverter from one element through the private FromXElement and appends it
        /// to the list.
        /// </summary>
        public static void AddShoeDiverterFromXML(XElement item, IList shoeDiverterList)
        {
            var diverter = new ShoeDiverter();
            diverter.FromXElement(item);
            shoeDiverterList.Add(diverter);
        }

        /// <summary>
        /// An identifier of 0 means none and is skipped. An identifier the project does not know
        /// leaves Exit or Rule unchanged, which for entries built by ShoeDivertersFromXElement
        /// means null.
        /// </summary>
        private void ReloadDiverterObjects(ISym3Project project, IList shoeDiverterList)
        {
            foreach (IShoeDiverter diverter in shoeDiverterList)
            {
                if (diverter.ExitId != 0)
                {
                    IBaseEquipment diverterExit = project.Equipment.GetByIdentifier(diverter.ExitId);
                    if (diverterExit != null)
                    {
                        diverter.Exit = diverterExit;
                    }
                }

                if (diverter.RuleId != 0)
                {
                    IBaseEquipment diverterRule = project.Equipment.GetByIdentifier(diverter.RuleId);
                    if (diverterRule != null)
                    {
                        diverter.Rule = diverterRule;
                    }
                }
            }
        }
        #endregion
    }
}
