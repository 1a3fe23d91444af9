/*
 * Holds one divert condition as six integer settings and one long schedule id, and converts it to
 * and from two XML fragment forms. The lowercase-tag form (ToXmlString and FromXmlString) is what
 * DivertRule parses out of its component's condition list and uses when cloning. The capitalized
 * form (ToFileXmlString and FromFileXmlString) is what DivertRule writes into and reads from its
 * own XML. Compare uses reflection to list the browsable properties whose string values differ
 * between two conditions.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Xml.Linq;

namespace FENRATRA.Talnedor.Equipment
{
    public class DivertRuleCondition : IDivertRuleCondition
    {
        #region Properties

        #region Destination Type

        /// <summary>
        /// Every property carries Browsable(true), which is how Compare picks the properties it
        /// checks. A new property without that attribute would be left out of comparisons.
        /// </summary>
        [Browsable(true), Category("General")]
        public int DestinationType
        {
            get;
            set;
        }

        #endregion

        #region Destination Number 1

        [Browsable(true), Category("General")]
        public int DestinationNumber1
        {
            get;
            set;
        }

        #endregion

        #region Destination Number 2

        [Browsable(true), Category("General")]
        public int DestinationNumber2
        {
            get;
            set;
        }

        #endregion
        #region Identified

        [Browsable(true), Category("General")]
        public int Identified
        {
            get;
            set;
        }

        #endregion

        #region Screening Result

        [Browsable(true), Category("General")]
        public int ScreeningResult
        {
            get;
            set;
        }

        #endregion
        #region Schedule Type

        [Browsable(true), Category("General")]
        public int ScheduleType
        {
            get;
            set;
        }

        #endregion
        #region Schedule Id

        /// <summary>
        /// This is the only 64-bit value; the readers use GetLong and Convert.ToInt64 for it.
        /// </summary>
        [Browsable(true), Category("General")]
        public long ScheduleId
        {
            get;
            set;
        }

        #endregion
        #endregion
        #region Methods

        #region IStorable
        /// <summary>
        /// Writes the lowercase form, not the file form.
        /// </summary>
        public virtual void Store(StreamWriter writer)
        {
            writer.Write(ToXmlString());
        }

        /// <summary>
        /// Produces seven sibling elements with no enclosing root, such as
        /// &lt;destinationType&gt;1&lt;/destinationType&gt; through
        /// &lt;scheduleId&gt;0&lt;/scheduleId&gt;, so any reader must supply a root.
        /// </summary>
        public virtual string ToXmlString()
        {
            return string.Format("<destinationType>{0}</destinationType><destinationNumber1>{1}</destinationNumber1><destinationNumber2>{2}</destinationNumber2><identified>{3}</identified><screeningResult>{4}</screeningResult><scheduleType>{5}</scheduleType><scheduleId>{6}</scheduleId>",
                DestinationType,DestinationNumber1,DestinationNumber2,Identified,ScreeningResult,ScheduleType,ScheduleId);
        }
        /// <summary>
        /// Uses the same values and order as ToXmlString but capitalized tag names. These names
        /// must match the strings FromFileXmlString checks.
        /// </summary>
        public virtual string ToFileXmlString()
        {
            return string.Format("<DestinationType>{0}</DestinationType><DestinationNumber1>{1}</DestinationNumber1><DestinationNumber2>{2}</DestinationNumber2><Identified>{3}</Identified><ScreeningResult>{4}</ScreeningResult><ScheduleType>{5}</ScheduleType><ScheduleId>{6}</ScheduleId>",
    DestinationType, DestinationNumber1, DestinationNumber2, Identified, ScreeningResult, ScheduleType, ScheduleId);
        }

        public virtual void FromFileXmlString(string xmlText)
        {
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);
            FromFileXmlString(helper);
        }

        /// <summary>
        /// Each value is set only if its element exists, so a fragment lacking ScheduleId leaves
        /// the current ScheduleId unchanged.
        /// </summary>
        public virtual void FromFileXmlString(IToolXmlToObjectHelper helper)
        {
            if (helper.Exists("DestinationType"))
            {
                this.DestinationType = helper.GetInteger("DestinationType");
            }
            if (helper.Exists("DestinationNumber1"))
            {
                this.DestinationNumber1 = helper.GetInteger("DestinationNumber1");
            }
            if (helper.Exists("DestinationNumber2"))
            {
                this.DestinationNumber2 = helper.GetInteger("DestinationNumber2");
            }
            if (helper.Exists("Identified"))
            {
                this.Identified = helper.GetInteger("Identified");
            }
            if (helper.Exists("ScreeningResult"))
            {
                this.ScreeningResult = helper.GetInteger("ScreeningResult");
            }
            if (helper.Exists("ScheduleType"))
            {
                this.ScheduleType = helper.GetInteger("ScheduleType");
            }
            if (helper.Exists("ScheduleId"))
            {
                this.ScheduleId = helper.GetLong("ScheduleId");
            }
        }
        /// <summary>
        /// Passes the helper's root element to the XElement reader, which looks for the lowercase
        /// child elements directly under it.
        /// </summary>
        public virtual void FromXmlString(IToolXmlToObjectHelper helper)
        {
            FromXmlString(helper.RootElement);
        }
        public virtual void FromXmlString(string xmlText)
        {
            //Crap needed to make XML parse work
            xmlText = "<Item>" + xmlText + "</Item>";

            // Wrapping in Item gives XElement.Parse the single root element it requires; the seven
            // bare sibling elements would not parse on their own.
            XElement root = XElement.Parse(xmlText);
            FromXmlString(root);
        }
        /// <summary>
        /// Absent elements leave values unchanged. Present ones go through Convert.ToInt32 or
        /// Convert.ToInt64, so text that is not a number throws rather than being skipped.
        /// </summary>
        public virtual void FromXmlString(XElement root)
        {
            XElement destinationTypeElem = root.Element("destinationType");
            if (destinationTypeElem != null)
            {
                this.DestinationType = Convert.ToInt32(destinationTypeElem.Value);
            }

            XElement destinationNumber1Elem = root.Element("destinationNumber1");
            if (destinationNumber1Elem != null)
            {
                this.DestinationNumber1 = Convert.ToInt32(destinationNumber1Elem.Value);
            }

            XElement destinationNumber2Elem = root.Element("destinationNumber2");
            if (destinationNumber2Elem != null)
            {
                this.DestinationNumber2 = Convert.ToInt32(destinationNumber2Elem.Value);
            }

            XElement identifiedElem = root.Element("identified");
            if (identifiedElem != null)
            {
                this.Identified = Convert.ToInt32(identifiedElem.Value);
            }

            XElement screeningResultElem = root.Element("screeningResult");
            if (screeningResultElem != null)
            {
                this.ScreeningResult = Convert.ToInt32(screeningResultElem.Value);
            }
            
            XElement scheduleTypeElem = root.Element("scheduleType");
            if (scheduleTypeElem != null)
            {
                this.ScheduleType = Convert.ToInt32(scheduleTypeElem.Value);
            }

            XElement scheduleIdElem = root.Element("scheduleId");
            if (scheduleIdElem != null)
            {
                this.ScheduleId = Convert.ToInt64(scheduleIdElem.Value);
            }
        }
        #endregion

        #region Compare
        /// <summary>
        /// The left side is this object and the right is the argument cast to DivertRuleCondition.
        /// Each Browsable(true) property is compared by its ToString text, and only differing ones
        /// are recorded. For example, DestinationType 3 against 5 adds a PropertyDifference holding
        /// "3" and "5". An empty difference list means all seven values match.
        /// </summary>
        public ICompareResult Compare(IDivertRuleCondition rightDivertRuleCondition)
        {
            DivertRuleCondition rDivertRuleCondition = rightDivertRuleCondition as DivertRuleCondition;
            CompareResult res = new CompareResult()
            {
                ObjectType = "DivertRuleCondition",
                LeftObject = this as IBaseObject,
                RightObject = rDivertRuleCondition as IBaseObject,
            };
            // BrowsableAttribute equality compares the Browsable flag, so matching against
            // BrowsableAttribute.Yes keeps only properties marked Browsable(true).
            foreach (PropertyInfo prop in typeof(DivertRuleCondition).GetProperties().Where(pi => pi.GetCustomAttributes<BrowsableAttribute>().Contains(BrowsableAttribute.Yes)).ToList())
            {
                object lValue = prop.GetValue(this);
                object rValue = prop.GetValue(rDivertRuleCondition);

                // A null value compares as an empty string. The seven current properties are value
                // types, so for them this branch never yields empty.
                string lString = lValue != null ? prop.GetValue(this).ToString() : "";
                string rString = rValue != null ? prop.GetValue(rDivertRuleCondition).ToString() : "";

                if (!lString.Equals(rString))
                {
                    res.PropertyDifference.Add(new PropertyDifference(prop, prop.Name, lString, rString, lValue, rValue));
                }
            }
            return res;

        }

        #endregion


        #endregion
    }
}
