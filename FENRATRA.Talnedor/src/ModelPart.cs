using System;
using System.IO;
using System.Xml.Linq;
using FENRATRA;
using System.Drawing;
using System.ComponentModel;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Obect to hold a reference to a model asociated with ModelPart Library.
    /// Usually embedded within a project specific object that will call
    /// the reference PartName.
    /// </summary>
    public class ModelPart : IModelPart, IStorable, INotifyPropertyChanged
    {
        private string m_partName;
        private Color m_argbColour;
        private IUserModel m_owner;

        /// <summary>
        /// Sets up ModelPart, with owner.  If this is set something externally
        /// owns it and any changes will cause the owner to save the object.
        /// </summary>
        /// <param name="owner">Owner of this object</param>
        public ModelPart(IUserModel owner)
        {
            // The owner may be null. Changes then only raise PropertyChanged and trigger no save.
            m_owner = owner;
        }

        /// <summary>
        /// Name of the part within the FENRATRA (scheme) database.
        /// 
        /// This is usually the prefix for a record.
        /// </summary>
        public string PartName
        {
            get
            {
                return m_partName;
            }
            set
            {
                m_partName = value;
                // Listeners are notified before the owner saves.
                NotifyPropertyChanged("PartName");
                // trigger save in model.
                if (m_owner != null) m_owner.UpdateUserModel(m_owner.Name);
            }
        }

        /// <summary>
        /// The model reference within the FENRATRA database / in memory.
        /// </summary>
        public string ModelRef { get; set; }

        /// <summary>
        /// Line Colour for indication on site.
        /// </summary>
        public Color ARGBColour
        {
            get
            {
                return m_argbColour;
            }
            set
            {
                m_argbColour = value;
                NotifyPropertyChanged("ARGBColour");
                // trigger save in model.
                if (m_owner != null) m_owner.UpdateUserModel(m_owner.Name);
            }
        }

        /// <summary>
        /// Write this model part to file.
        /// </summary>
        /// <param name="writer">File to write to</param>
        public virtual void Store(StreamWriter writer)
        {
            // Add Element
            writer.Write(ToXmlString());
        }

        /// <summary>
        /// Structure of output xml for this model part.
        /// </summary>
        /// <returns>the xml string containing this model part.</returns>
        public virtual string ToXmlString()
        {
            // The colour is written as a signed ARGB integer so that FromXmlString can restore it
            // with Color.FromArgb.
            return string.Format(
                @"<PartName>{0}</PartName><ModelRef>{1}</ModelRef><ARGBColour>{2}</ARGBColour>",
                System.Security.SecurityElement.Escape(PartName),
                System.Security.SecurityElement.Escape(ModelRef),
                ARGBColour.ToArgb());
        }

        /// <summary>
        /// Read a model part from xml text.
        /// </summary>
        /// <param name="xmlText">string containing xml to read</param>
        /// <param name="includeId">ignored, used for override</param>
        public virtual void FromXmlString(string xmlText, bool includeId)
        {
            this.FromXmlString(xmlText);
        }

        /// <summary>
        /// Read a model part from a TOOLS xml helper.
        /// </summary>
        /// <param name="helper">the helper containing model part part xml</param>
        public virtual void FromXmlString(IToolXmlToObjectHelper helper)
        {
            this.FromXmlString(helper.RootElement);
        }

        /// <summary>
        /// Read a model part from xml text.
        /// </summary>
        /// <param name="xmlText">string containing xml to read</param>
        public virtual void FromXmlString(string xmlText)
        {
            // needs a single root
            xmlText = "<ModelPart>" + xmlText + "</ModelPart>";
            // The fragment has three sibling elements, so it is wrapped to give XElement.Parse a
            // single root. Malformed text throws XmlException before any field changes.
            XElement root = XElement.Parse(xmlText);
            FromXmlString(root);
        }

        /// <summary>
        /// Read a model part from a root xml element.
        /// </summary>
        /// <param name="root">Root element containing PartName, ModelRef and ARGBColour</param>
        public virtual void FromXmlString(XElement root) 
        {
            XElement element;

            // Elements are looked up by name, so their order in the XML does not matter.
            element = root.Element("PartName");
            // Fields are set directly rather than through the setters, so loading raises no
            // PropertyChanged and does not ask the owner to save. A missing element leaves the
            // current value as it was.
            if (element != null) m_partName = element.Value;

            element = root.Element("ModelRef");
            if (element != null) ModelRef = element.Value;

            element = root.Element("ARGBColour");
            // Reads back the signed int written by ToXmlString, e.g. opaque red is stored as
            // -65536. Text that is not an Int32 throws FormatException or OverflowException, after
            // PartName and ModelRef have already been set.
            if (element != null) m_argbColour = Color.FromArgb(Convert.ToInt32(element.Value));
        }

        /// <summary>
        /// Standard idea of raising event for property changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Notify part of a property change.
        /// </summary>
        protected void NotifyPropertyChanged(String info)
        {
            // The event is null when nothing has subscribed.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
    }
}
