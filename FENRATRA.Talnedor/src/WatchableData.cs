/*
 * Records which property of which project object is being watched. The object is kept by id and
 * resolved through the project lazily. The data is written to XML as the watched object id,
 * property name, type name and watch type, and read back the same way, with older conveyor type
 * names mapped to Conveyor.
 */
using System;
using System.ComponentModel;
using System.IO;
using FENRATRA;
using FENRATRA.Attributes;
using System.Xml.Linq;

namespace FENRATRA.Talnedor
{
    public class WatchableData : IWatchableData
    {
        private IBaseProject project;

        public WatchableData(IBaseProject project)
        {
            this.project = project;
        }

        private IBaseObject m_WatchedObject;
        /// <summary>
        /// The getter looks the object up by id only while nothing is cached, so a failed lookup is
        /// tried again on the next read. Setting null clears the cache but keeps the id, so the
        /// next read finds the old object again.
        /// </summary>
        public IBaseObject WatchedObject
        {
            get
            {
                if ((WatchedObjectId != null) && (m_WatchedObject == null) && (project != null))
                {
                    m_WatchedObject = project.GetObjectById(WatchedObjectId.Value);
                }
                return m_WatchedObject;
            }
            set
            {
                if (value != null)
                    WatchedObjectId = value.Id;
                m_WatchedObject = value;
            }
        }

        [Browsable(true)]
        public string WatchedPropertyName { get; set; }

        [Browsable(true)]
        public string WatchedObjectTypeName { get; set; }

        [Browsable(true)]
        public Guid? WatchedObjectId { get; set; }

        [Browsable(true)]
        public Sym3WatchableType WatchedType { get; set; }

        [Browsable(true)]
        public string UnmanagedName { get; set; }

        public virtual void Store(StreamWriter writer)
        {
            writer.Write(this.ToXmlString());
        }

        /// <summary>
        /// The id is written only when the object resolves, and checking that triggers the lookup;
        /// an id that no longer matches an object is dropped. UnmanagedName is not written.
        /// </summary>
        public string ToXmlString()
        {
            ToolXmlFormatterHelper _helper = new ToolXmlFormatterHelper("WatchableData");
            if (WatchedObject != null)
                _helper.AddElement("WatchedObject", WatchedObjectId);
            _helper.AddElement("WatchedPropertyName", WatchedPropertyName);
            _helper.AddElement("WatchedObjectTypeName", WatchedObjectTypeName);
            _helper.AddElement("WatchedType", WatchedType.ToString());
            return _helper.ToString();
        }

        public void FromXmlString(string xmlText)
        {
            IToolXmlToObjectHelper _helper = new ToolXmlToObjectHelper(xmlText);
            FromXmlString(_helper);
        }

        public void FromXmlString(XElement rootElement)
        {
            IToolXmlToObjectHelper _helper = new ToolXmlToObjectHelper(rootElement);
            FromXmlString(_helper);
        }

        public void FromXmlString(IToolXmlToObjectHelper helper)
        {
            if (helper.Exists("WatchedObject"))
                WatchedObjectId = helper.GetGuid("WatchedObject");
            WatchedPropertyName = helper.GetString("WatchedPropertyName");
            WatchedObjectTypeName = helper.GetString("WatchedObjectTypeName");

            // CurveConveyor y StraightConveyor han sido mezclados en la clase Conveyor, asi que hay que cambiarlo aqui
            if (WatchedObjectTypeName == "StraightConveyor" || WatchedObjectTypeName == "CurveConveyor")
                WatchedObjectTypeName = "Conveyor";

            // Enum.Parse throws when WatchedType is missing or is not a member name, so a valid
            // value must be present in the XML.
            WatchedType = (FENRATRA.Attributes.Sym3WatchableType)Enum.Parse(typeof(FENRATRA.Attributes.Sym3WatchableType), helper.GetString("WatchedType"));
        }
    }
}
