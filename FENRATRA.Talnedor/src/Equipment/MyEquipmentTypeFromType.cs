/*
 * Describes a user equipment type built on an existing equipment type, holding a reference to that
 * base type plus an opaque InstanceXML string. The base type is stored by name when loaded from
 * XML and resolved lazily from the project's types on first access, then cached. Component class,
 * component type name and icons all come from the base type when it resolves, falling back to null
 * or the inherited defaults otherwise. ToXmlString writes the base XML, the base type name and
 * InstanceXML inside an element named after TypeName.
 */
using System;
using System.Linq;
using System.Text;

namespace FENRATRA.Talnedor.Equipment
{
    [FENRATRA.Attributes.Sym3EditableObject(FENRATRA.Attributes.EditableObjectStatus.Disabled)]
    public class MyEquipmentTypeFromType : MyEquipmentType, ITypeMyEquipmentFromType
    {
        // Local
        private ITypeEquipment _BasedOnEquipmentType = null;
        private string _BasedOnEquipmentTypeFromXml = "";

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="project"></param>
        /// <param name="parent"></param>
        public MyEquipmentTypeFromType(FENRATRA.IBaseProject project, ITypeMyEquipment parent = null)
            : base(project, parent)
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="basedOnTypeName"></param>
        /// <param name="project"></param>
        /// <param name="parent"></param>
        public MyEquipmentTypeFromType(ITypeEquipment basedOnTypeName, FENRATRA.IBaseProject project, ITypeMyEquipment parent = null)
            : base(project, parent)
        {
            // Goes through the property setter, so a change notification is raised during
            // construction.
            BasedOnEquipmentType = basedOnTypeName;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="project"></param>
        /// <param name="xml"></param>
        /// <param name="parent"></param>
        public MyEquipmentTypeFromType(FENRATRA.IBaseProject project, string xml, ITypeMyEquipment parent = null)
            : base(project, xml, parent)
        {
        }

        /// <summary>
        /// Initialize
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// TypeName
        /// </summary>
        public override string TypeName
        {
            get
            {
                // Also used as the root element name in ToXmlString.
                return "MyEquipmentTypeFromType";
            }
        }

        /// <summary>
        /// DisplayTypeName
        /// </summary>
        public override string DisplayTypeName
        {
            get
            {
                return Name;
            }
        }

        /// <summary>
        /// To string method.
        /// </summary>
        /// <returns>String object.</returns>
        public override string ToXmlString()
        {
            FENRATRA.ToolXmlFormatterHelper builder = new FENRATRA.ToolXmlFormatterHelper();
            builder.AddString(base.ToXmlString());

            // The base type is written as its ComponentTypeName, which is the name the
            // BasedOnEquipmentType getter later looks up. It is omitted when the base type cannot
            // be resolved.
            if (this.BasedOnEquipmentType != null)
            {
                builder.AddElement("BasedOnEquipmentType", this.BasedOnEquipmentType.ComponentTypeName);
            }

            string xml = string.Format("<{0}>\n", this.TypeName);
            xml += builder.ToString();
            // InstanceXML is inserted unescaped, so it becomes a child node that FromXmlString
            // recovers through FirstNode.
            xml += string.Concat("<InstanceXML>", this.InstanceXML, "</InstanceXML>");
            xml += string.Format("</{0}>", this.TypeName);
            return xml;
        }

        /// <summary>
        /// FromXmlString
        /// </summary>
        /// <param name="xmlText"></param>
        public override void FromXmlString(string xmlText)
        {
            FENRATRA.IToolXmlToObjectHelper helper = new FENRATRA.ToolXmlToObjectHelper(xmlText);
            this.FromXmlString(helper);
        }

        /// <summary>
        /// FromXmlString
        /// </summary>
        /// <param name="rootElement"></param>
        public override void FromXmlString(System.Xml.Linq.XElement rootElement)
        {
            FENRATRA.IToolXmlToObjectHelper helper = new FENRATRA.ToolXmlToObjectHelper(rootElement);
            this.FromXmlString(helper);
        }

        /// <summary>
        /// FromXmlString
        /// </summary>
        /// <param name="helper"></param>
        public override void FromXmlString(FENRATRA.IToolXmlToObjectHelper helper)
        {
            // Stores only the name here; the BasedOnEquipmentType getter resolves it to a type
            // object on first access.
            helper.GetString("BasedOnEquipmentType", ref _BasedOnEquipmentTypeFromXml);
            
            var instanceXmlElement = helper.GetElement("InstanceXML");
            // Only the first child node is kept. An empty or missing element leaves InstanceXML
            // unchanged.
            if (instanceXmlElement != null && instanceXmlElement.FirstNode != null)
            {
                this.InstanceXML = instanceXmlElement.FirstNode.ToString();
            }

            // Must go at the end to ensure Name overwrites as luid
            base.FromXmlString(helper);
        }

        /// <summary>
        /// Gets the 16 by 16 image for this object.
        /// </summary>
        public override object Image16
        {
            get
            {
                // Icon precedence is the custom icon first, then the base type's icon, then the
                // inherited default.
                if (this.CustomIcon16 != null)
                {
                    return this.CustomIcon16;
                }

                if (this.BasedOnEquipmentType != null)
                {
                    return this.BasedOnEquipmentType.Image16;
                }

                return base.Image16;

            }
        }

        /// <summary>
        /// Gets the 32 by 32 image for this object.
        /// </summary>
        public override object Image32
        {
            get
            {
                // Uses the same precedence as Image16, for the 32-pixel icon.
                if (this.CustomIcon32 != null)
                {
                    return CustomIcon32;
                }

                if (this.BasedOnEquipmentType != null)
                {
                    return this.BasedOnEquipmentType.Image32;
                }

                return base.Image32;
            }
        }

        /// <summary>
        /// ComponentClassType
        /// Get type of Component class.
        /// </summary>
        public override Type ComponentClassType
        {
            // Returns null if the base type cannot be resolved, like ComponentTypeName.
            get
            {
                if (this.BasedOnEquipmentType == null)
                {
                    return null;
                }

                return BasedOnEquipmentType.ComponentClassType;
            }
        }

        /// <summary>
        /// ComponentTypeName
        /// Get type of Component as string.
        /// </summary>
        public override string ComponentTypeName
        {
            get
            {
                // Returns null when the base type cannot be resolved, matching ComponentClassType.
                if (this.BasedOnEquipmentType == null)
                {
                    return null;
                }

                return BasedOnEquipmentType.ComponentTypeName;
            }
        }

        /// <summary>
        /// BasedOnEquipmentType
        /// </summary>
        public ITypeEquipment BasedOnEquipmentType
        {
            get
            {
                // Looks up the type by the name read from XML, caching the result once found. A
                // failed lookup, or a result that is not an ITypeEquipment, leaves the field null,
                // so the lookup is retried on every get.
                if (_BasedOnEquipmentType == null)
                {
                    _BasedOnEquipmentType = Sym3Project.Types.GetEquipmentTypeByTypeName(_BasedOnEquipmentTypeFromXml) as ITypeEquipment;
                }

                return _BasedOnEquipmentType;
            }
            
            set
            {
                // Assigning null does not clear the stored XML name, so the next get resolves the
                // type from that name again.
                _BasedOnEquipmentType = value;
                NotifyPropertyChanged("BasedOnEquipmentType");
            }
        }

        /// <summary>
        /// InstanceXML
        /// </summary>
        public string InstanceXML { get; set; }
    }
}
