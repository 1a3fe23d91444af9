using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Xml.Linq;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// One property value a template sets on the objects made from it. A value that is a project
    /// object (a colour, a menu...) is saved by its id and found again once the project is read.
    /// </summary>
    public class TemplateSetter : ITemplateSetter
    {
        private readonly ITemplate m_template;
        private string m_propertyName;
        private object m_value;
        private string m_valueText;
        private Guid? m_valueId;

        public TemplateSetter(ITemplate template, string propertyName, object value)
        {
            m_template = template;
            m_propertyName = propertyName;
            m_value = value;
        }

        public TemplateSetter(ITemplate template, string xml)
            : this(template, null, null)
        {
            FromXmlString(xml);
        }

        public TemplateSetter(ITemplate template, XElement root)
            : this(template, null, null)
        {
            FromXmlString(root);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public ITemplate Template => m_template;

        public string PropertyName => m_propertyName;

        /// <summary>
        /// The property's display name on the template's target type; its name without one.
        /// </summary>
        public string PropertyDisplayName
        {
            get
            {
                PropertyInfo property = TargetProperty;
                return property == null ? m_propertyName : ReflectionSupport.GetPropertyDisplayName(property);
            }
        }

        /// <summary>
        /// The type of the property on the template's target type; unknown without one.
        /// </summary>
        public Type PropertyType
        {
            get
            {
                PropertyInfo property = TargetProperty;
                return property == null ? null : property.PropertyType;
            }
        }

        public object Value
        {
            get { return m_value; }
            set
            {
                m_value = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(m_propertyName));
            }
        }

        private PropertyInfo TargetProperty
        {
            get
            {
                Type target = m_template == null ? null : m_template.TargetType;
                return target == null || string.IsNullOrEmpty(m_propertyName) ? null : target.GetProperty(m_propertyName);
            }
        }

        /// <summary>
        /// Finds the project objects saved by id, once every object of the project is read.
        /// </summary>
        public void EndSerialization()
        {
            if (m_value == null && m_valueId.HasValue && m_template != null && m_template.BaseProject != null)
            {
                m_value = m_template.BaseProject.GetObjectById(m_valueId.Value);
            }
        }

        public void Store(StreamWriter writer)
        {
            writer.Write(ToXmlString());
        }

        public string ToXmlString()
        {
            ToolXmlFormatterHelper helper = new ToolXmlFormatterHelper("Setter");
            helper.AddElement("PropertyName", m_propertyName);
            IBaseObject valueObject = m_value as IBaseObject;
            if (valueObject != null)
            {
                helper.AddElement("ValueId", valueObject.Id);
            }
            else if (m_value != null)
            {
                helper.AddElement("Value", m_value);
            }
            return helper.ToString();
        }

        public void FromXmlString(string xmlText)
        {
            FromXmlString(new ToolXmlToObjectHelper(xmlText));
        }

        public void FromXmlString(XElement rootElement)
        {
            FromXmlString(new ToolXmlToObjectHelper(rootElement));
        }

        /// <summary>
        /// A value is turned into the type of the target property when the template has a target.
        /// </summary>
        public void FromXmlString(IToolXmlToObjectHelper helper)
        {
            helper.GetString("PropertyName", ref m_propertyName);
            m_valueId = helper.GetGuid("ValueId");
            if (helper.Exists("Value"))
            {
                m_valueText = helper.GetString("Value");
                m_value = m_valueText;
                PropertyInfo property = TargetProperty;
                object converted;
                if (property != null && ReflectionSupport.TryConvert(m_valueText, property.PropertyType, out converted))
                {
                    m_value = converted;
                }
            }
        }

        public override string ToString()
        {
            return PropertyDisplayName + " = " + m_value;
        }
    }
}
