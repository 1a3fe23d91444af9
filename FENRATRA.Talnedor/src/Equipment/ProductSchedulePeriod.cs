using FENRATRA.Talnedor;
using FENRATRA.Talnedor.Properties;
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace FENRATRA.Talnedor.Equipment
{
    public class ProductSchedulePeriod : IProductSchedulePeriod
    {
        #region Properties

        /// <summary>
        /// Gets or sets the start time.
        /// </summary>
        /// <value>The start time.</value>
        [Browsable(true)]
        [Category("General")]
        [Description("Start Time")]
        public long StartTime { get; set; }

        /// <summary>
        /// Gets or sets the end time.
        /// </summary>
        /// <value>The End time.</value>
        [Browsable(true)]
        [Category("General")]
        [Description("End Time")]
        public long EndTime { get; set; }

        /// <summary>
        /// Gets or sets the product interval.
        /// </summary>
        /// <value>The product interval.</value>
        [Browsable(true)]
        [Category("General")]
        [Description("Product Interval")]
        public long ProductInterval { get; set; }

        #endregion Properties

        #region Store and restore Methods

        /// <summary>
        /// Stores the object.
        /// </summary>
        /// <param name="writer"></param>
        public virtual void Store(StreamWriter writer)
        {
            writer.Write(ToXmlString());
        }

        /// <summary>
        /// Database form uses camel-case element names with no enclosing root.
        /// FromXmlString(string) adds an Item root before parsing.
        /// </summary>
        public virtual string ToXmlString()
        {
            return string.Format("<startTime>{0}</startTime><endTime>{1}</endTime><productInterval>{2}</productInterval>",
                StartTime, EndTime, ProductInterval);
        }

        /// <summary>
        /// File form uses Pascal-case names. FromFileXmlString reads only these.
        /// </summary>
        public virtual string ToFileXmlString()
        {
            return string.Format("<StartTime>{0}</StartTime><EndTime>{1}</EndTime><ProductInterval>{2}</ProductInterval>",
                StartTime, EndTime, ProductInterval);
        }

        /// <summary>
        /// load from string with the input in file mode
        /// </summary>
        /// <param name="xmlText"></param>
        public virtual void FromFileXmlString(string xmlText)
        {
            XElement root = XElement.Parse(xmlText);
            FromFileXmlString(root);
        }

        /// <summary>
        /// A missing element leaves the current value unchanged. Text that is not a number makes
        /// Convert throw.
        /// </summary>
        public virtual void FromFileXmlString(XElement root)
        {
            XElement node = root.Element("StartTime");
            if (node != null)
            {
                this.StartTime = Convert.ToInt64(node.Value);
            }

            node = root.Element("EndTime");
            if (node != null)
            {
                this.EndTime = Convert.ToInt64(node.Value);
            }

            node = root.Element("ProductInterval");
            if (node != null)
            {
                this.ProductInterval = Convert.ToInt64(node.Value);
            }
        }

        public void FromXmlString(IToolXmlToObjectHelper helper)
        {
            FromXmlString(helper.RootElement);
        }
        
        /// <summary>
        /// load from string with the input string text with database mode
        /// </summary>
        /// <param name="xmlText">produtSchedulePeriod</param>
        public virtual void FromXmlString(string xmlText)
        {
            // The stored text has three sibling elements and no root, so it is wrapped to make it
            // parse as one document.
            xmlText = "<Item>" + xmlText + "</Item>";
            XElement root = XElement.Parse(xmlText);
            FromXmlString(root);
        }

        /// <summary>
        /// load from root element with the input in database mode
        /// </summary>
        /// <param name="root"></param>
        public virtual void FromXmlString(XElement root)
        {
            XElement node = root.Element("startTime");
            if (node != null)
            {
                this.StartTime = Convert.ToInt64(node.Value);
            }

            node = root.Element("endTime");
            if (node != null)
            {
                this.EndTime = Convert.ToInt64(node.Value);
            }

            node = root.Element("productInterval");
            if (node != null)
            {
                this.ProductInterval = Convert.ToInt64(node.Value);
            }
        }

        #endregion
    }
}
