using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using FENRATRA;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Defines an connections made to/from equipment. A connection is defined
    /// as a component in the FENRATRA.Talnedor system, where an equipment can have any number of
    /// instances of the class.
    /// </summary>
    public class Connection :  IStorable
    {
        /// <summary>
        /// Gets and sets the unique ID for this object of class Connection.
        /// </summary>
        public Int64 Id
        {
            get; set;
        }

        /// <summary>
        /// Gets and sets the distance of this object of class Connection.
        /// </summary>
        public double Distance
        {
            get;set;
        }
        #region IStorable Members

        /// <summary>
        /// Stores this object of class Connection to specified StreamWriter.
        /// </summary>
        /// <param name="writer">File writer.</param>
        public virtual void Store(StreamWriter writer)
        {
            writer.Write(ToXmlString());
        }

        /// <summary>
        /// Converts this object of class Connection to Xml text.
        /// </summary>
        /// <returns>Xml text representing this object of class Connection.</returns>
        public virtual string ToXmlString()
        {
            // Id is written as the target. The "r" format keeps the double exact on reload: Id 42
            // with Distance 1.5 gives "<target>42</target><distance>1.5</distance>".
            return string.Format("<target>{0}</target><distance>{1}</distance>", Id, Distance.ToString("r", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Loads data from Xml text into this object of class Connection.
        /// </summary>
        /// <param name="xmlText">Xml text containing data for this object of class Connection.</param>
        public virtual void FromXmlString(string xmlText, bool includeId)
        {
            FromXmlString(xmlText);
        }

        public virtual void FromXmlString(IToolXmlToObjectHelper helper)
        {
            // The helper's root element must hold target and distance as direct children.
            this.FromXmlString(helper.RootElement);
        }
        /// <summary>
        /// Loads data from Xml text into this object of class Connection.
        /// </summary>
        /// <param name="xmlText">Xml text containing data for this object of class Connection.</param>
        public virtual void FromXmlString(string xmlText)
        {
            // The stored text is two sibling elements with no common root. Wrapping it lets
            // XElement.Parse accept it.
            xmlText = "<Connection>" + xmlText + "</Connection>";
            XElement root = XElement.Parse(xmlText);

            FromXmlString(root);
        }

        public virtual void FromXmlString(XElement root)
        {
            // A missing target leaves Id unchanged. Non-numeric target text makes Convert.ToInt64
            // throw.
            if (root.Element("target") != null)
            {
                Id = Convert.ToInt64(root.Element("target").Value);
            }

            XElement distanceElement = root.Element("distance");

            // A missing distance element leaves Distance unchanged. An empty element sets it to 0.
            if (distanceElement != null)
            {
                double distance = 0;
                // The text is lowercased so it matches the lowercased MaxValue and MinValue
                // strings whatever the case of the exponent letter.
                string tempDistance = distanceElement.Value.ToLower();

                if (string.IsNullOrEmpty(tempDistance))
                {
                    distance = 0;
                }
                else if (double.MaxValue.ToString(CultureInfo.InvariantCulture).ToLower() == tempDistance)
                {
                    distance = double.MaxValue;
                }
                else if (double.MinValue.ToString(CultureInfo.InvariantCulture).ToLower() == tempDistance)
                {
                    distance = double.MinValue;
                }
                else
                {
                    // If parsing fails, TryParse sets distance to 0.
                    if (!double.TryParse(tempDistance, NumberStyles.Float, CultureInfo.InvariantCulture, out distance))
                    {
                        double.TryParse(tempDistance, out distance);
                    }
                }

                Distance = distance;
            }
        }

        #endregion

        public override bool Equals(object obj)
        {
            Connection newCon = obj as Connection;

            if (newCon == null) return false;

            // Both fields must match, and Distance is compared with exact double equality.
            if (newCon.Id == this.Id && newCon.Distance == this.Distance) return true;
            return false;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode();
        }
    }
}
