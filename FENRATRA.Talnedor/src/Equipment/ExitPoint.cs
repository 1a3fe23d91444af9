using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Linq;
using FENRATRA.Talnedor;

namespace FENRATRA.Talnedor.Equipment
{
    /// <summary>
    /// Links one exit to the rule applied at it. Each link is held twice: as live equipment objects
    /// and as numeric identifiers that survive saving.
    /// </summary>
    public class ExitPoint : ISorterExitPoint
    {
        private IBaseEquipment _exit;
        private IBaseEquipment _rule;

        [Browsable(true), Category("General"), Description("Exit Point")]
        [FENRATRA.Attributes.Sym3EditorAttribute("Component3DEditor", new string[] { "Transport Interface" })]
        public IBaseEquipment Exit 
        {
            get => _exit;
            set => _exit = value; 
        }

        [Browsable(true), Category("General"), Description("Rule")]
        [FENRATRA.Attributes.Sym3EditorAttribute("Component3DEditor", new string[] { "FENRATRA.IRule.1" })]

        public IBaseEquipment Rule 
        { 
            get => _rule;
            set => _rule = value;
        }

        [Browsable(true)]
        public long ExitId 
        {
            get;
            set;
        }

        [Browsable(true)]
        public long RuleId
        {
            get;
            set;
        }

        #region IStorable Members

        public virtual void Store(StreamWriter writer)
        {
            writer.Write(ToXmlString());
        }

        public virtual string ToXmlString()
        {
            // Writes lowercase element names. A live object's Identifier takes precedence over the
            // stored id, so an unsynced ExitId or RuleId is not what gets written here.
            return string.Format("<exitId>{0}</exitId><ruleId>{1}</ruleId>",
                                Exit != null ? Exit.Identifier : this.ExitId, 
                                Rule != null ? Rule.Identifier : this.RuleId);
        }

        /// <summary>
        /// Creates an XML string compatible with the Database Import Tool.
        /// Different format from the ToXMLString which was used by multiple tools.
        /// ****** DO NOT CHANGE THE FORMAT *******
        /// Or you will break the Database Import Tool.
        /// </summary>
        /// <returns></returns>
        public virtual string ToFileXmlString()
        {
            // Uses capitalised element names and only the stored ids. Callers must run
            // PopulateObjectIds first, or the live references are not reflected.
            return string.Format("<ExitId>{0}</ExitId><RuleId>{1}</RuleId>", this.ExitId, this.RuleId);
        }

        /// <summary>
        /// Populates the object from an XML string that was generated with ToFileXmlString().
        /// </summary>
        /// <param name="xmlText"></param>
        public virtual void FromFileXmlString(string xmlText)
        {
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);
            this.FromFileXmlString(helper);
        }

        /// <summary>
        /// Populates the object from an XML string that was generated with ToFileXmlString().
        /// </summary>
        /// <param name="helper"></param>
        public virtual void FromFileXmlString(IToolXmlToObjectHelper helper)
        {
            // A missing element leaves the current value untouched, so partial XML keeps earlier
            // ids instead of resetting them to zero.
            if(helper.Exists("ExitId"))
            {
                this.ExitId = helper.GetLong("ExitId");
            }

            if (helper.Exists("RuleId"))
            {
                this.RuleId = helper.GetLong("RuleId");
            }

        }

        /// <summary>
        /// Populates the object from an XML string that was generated with ToXMLString().
        /// </summary>
        /// <param name="helper"></param>
        public virtual void FromXmlString(IToolXmlToObjectHelper helper)
        {
            this.FromXmlString(helper.RootElement);
        }

        /// <summary>
        /// Populates the object from an XML string that was generated with ToXMLString().
        /// </summary>
        /// <param name="xmlText"></param>
        public virtual void FromXmlString(string xmlText)
        {
            // The fragment from ToXmlString has two sibling elements and no single root. Wrapping
            // it lets XElement.Parse accept it.
            xmlText = "<Item>" + xmlText + "</Item>";
            XElement root = XElement.Parse(xmlText);
            this.FromXmlString(root);
        }

        /// <summary>
        /// Populates the object from an XML string that was generated with ToXMLString().
        /// </summary>
        /// <param name="root"></param>
        public virtual void FromXmlString(XElement root)
        {
            XElement exit = root.Element("exitId");
            if (exit != null)
            {
                // Convert.ToInt64 throws on text that is not a whole number or is out of the long
                // range. An empty element therefore fails instead of being skipped.
                this.ExitId = Convert.ToInt64(exit.Value);
            }

            XElement rule = root.Element("ruleId");
            if (rule != null)
            {
                this.RuleId = Convert.ToInt64(rule.Value);
            }
        }

        #endregion

        #region IUndoSerializable Members        

        /// <summary>
        /// Shows the exit's name where an exit is linked, and the default type name otherwise.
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

        public ICompareResult Compare(ISorterExitPoint rightSorterExitPoint)
        {
            // The as-cast yields null for any other ISorterExitPoint implementation, and GetValue
            // on a null target throws for these instance properties.
            ExitPoint rightExitPoint = rightSorterExitPoint as ExitPoint;            
            CompareResult result = new CompareResult()
            {
                ObjectType = "ExitPoint",
                LeftObject = this as IBaseObject,
                RightObject = rightExitPoint as IBaseObject
            };


            // iterate through public properties only
            var properties = typeof(ExitPoint).GetProperties()
                .Where(pi => pi.GetCustomAttributes(typeof(BrowsableAttribute))
                    .Contains(BrowsableAttribute.Yes))
                    .ToList();

            foreach (PropertyInfo pi in properties)
            {
                object leftValue = pi.GetValue(this);
                object rightValue = pi.GetValue(rightExitPoint);
                // Values are compared by their display text, so two different objects with the
                // same ToString output count as equal. Null is treated as an empty string.
                string leftValueDisp = (leftValue != null) ? pi.GetValue(this).ToString() : "";
                string rightValueDisp = (rightValue != null) ? pi.GetValue(rightExitPoint).ToString() : "";

                // Only properties carrying Browsable(true) are compared, which covers Exit, Rule,
                // ExitId and RuleId.
                if (!leftValueDisp.Equals(rightValueDisp))
                {
                    result.PropertyDifference.Add(new PropertyDifference(pi, pi.Name, leftValueDisp, rightValueDisp, leftValue, rightValue));
                }
            }

            return result;
        }

        #region Helper Methods


        /// <summary>
        /// A null list returns an empty string rather than an empty ExitPoints element. Each item
        /// uses the file format, such as
        /// &lt;Item&gt;&lt;ExitId&gt;5&lt;/ExitId&gt;&lt;RuleId&gt;9&lt;/RuleId&gt;&lt;/Item&gt;.
        /// </summary>
        public static string PointsToXml(IList exitList)
        {
            StringBuilder exits = new StringBuilder();
            if(exitList != null)
            {
                exits.Append("<ExitPoints>\n");

                foreach (ISorterExitPoint pt in exitList)
                {
                    exits.Append("<Item>" + pt.ToFileXmlString() + "</Item>\n");
                }

                exits.Append("</ExitPoints>\n");
            }

            return exits.ToString();
        }

        /// <summary>
        /// Deserializes the exits from an XML string. The IList should be empty to start.
        /// The objects in the list will be ISorterExitPoint objects.
        /// </summary>
        /// <param name="xml"></param>
        /// <param name="exitList"></param>
        public static void PointsFromXml(string xml, IList exitList)
        {
            PointsFromXElement(new ToolXmlToObjectHelper(xml).RootElement, exitList);
        }

        /// <summary>
        /// Deserializes the exits from an XML element. The IList is cleared first.
        /// The objects in the list will be ISorterExitPoint objects.
        /// </summary>
        /// <param name="items"></param>
        /// <param name="exitList"></param>
        public static void PointsFromXElement(XElement items, IList exitList)
        {
            // Clears the list even when items is null, so any earlier contents are always
            // discarded.
            exitList.Clear();

            if(items != null)
            {
                // Every child element is read as one exit point, whatever its name.
                var childElements = from c in items.Elements() select c;

                foreach (XElement e in childElements)
                {
                    AddExitPointFromXML(e, exitList);
                }
            }
        }

        private static void AddExitPointFromXML(XElement root, IList exitList)
        {
            IToolXmlToObjectHelper xml = new ToolXmlToObjectHelper(root);
            ExitPoint ep = new ExitPoint();
            // Entries without ExitId or RuleId keep zero for that id.
            ep.FromFileXmlString(xml);
            exitList.Add(ep);
        }

        public static void ResolveExitPointObjectReferences(ISym3Project project, IList exitPointsList)
        {
            foreach (ISorterExitPoint point in exitPointsList)
            {
                // The rule is looked up only when the exit resolves. Ids that do not resolve leave
                // the existing references unchanged rather than set to null.
                IBaseEquipment exit = project.Equipment.GetByIdentifier(point.ExitId);
                if(exit != null)
                {
                    point.Exit = exit;

                    IBaseEquipment rule = project.Equipment.GetByIdentifier(point.RuleId);
                    if(rule != null)
                    {
                        point.Rule = rule;
                    }
                }
            }
        }       

        /// <summary>
        /// Populates the primitive id members of the exit point objects with the "live" object reference values.
        /// </summary>
        /// <param name="exitPointsList"></param>
        public static void PopulateObjectIds(IList exitPointsList)
        {
            // Ids are refreshed only from non-null references, so an exit point with no live
            // object keeps the id it was loaded with.
            foreach(ISorterExitPoint point in exitPointsList)
            {
                if(point.Exit != null)
                {
                    point.ExitId = point.Exit.Identifier;
                }

                if(point.Rule != null)
                {
                    point.RuleId = point.Rule.Identifier;
                }                
            }
        }
        #endregion

        #region ISerializer<IList> Implementation

        public string SerializeList(IList list)
        {
            // Identifiers must be copied from the live objects before writing, because the file
            // format writes only the stored ids.
            PopulateObjectIds(list);
            return PointsToXml(list);
        }

        public void DeserializeList(ISym3Project project, string data, IList destination)
        {
            // References can be resolved only after the ids are parsed, and they are resolved
            // against the given project's equipment.
            PointsFromXml(data, destination);            
            ResolveExitPointObjectReferences(project, destination);
        }

        #endregion
    }
}
