using System.ComponentModel;
using System.IO;
using System.Xml.Linq;

namespace FENRATRA
{
    /// <summary>
    /// The value one object has for a user property of the project. Read from a file, it knows
    /// the property by name until it is linked to it.
    /// </summary>
    public class UserPropertyInstance : IUserPropertyInstance, INotifyPropertyChanged
    {
        private string m_name;
        private IUserProperty m_userProperty;
        private object m_value;

        public UserPropertyInstance()
        {
        }

        public UserPropertyInstance(IUserProperty userProperty, object value = null)
        {
            m_userProperty = userProperty;
            m_value = value;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Name => m_userProperty != null ? m_userProperty.Name : m_name;

        public IUserProperty UserProperty
        {
            get { return m_userProperty; }
            set
            {
                m_name = Name;
                m_userProperty = value;
            }
        }

        public object Value
        {
            get { return m_value; }
            set
            {
                m_value = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Value"));
            }
        }

        public bool IsValid => !string.IsNullOrEmpty(Name);

        public void Store(StreamWriter writer)
        {
            writer.Write(ToXmlString());
        }

        public string ToXmlString()
        {
            ToolXmlFormatterHelper helper = new ToolXmlFormatterHelper();
            helper.AddElement("Name", Name);
            if (m_value != null) helper.AddElement("Value", m_value);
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
        /// The value is read as the type of the linked user property (as text without one).
        /// </summary>
        public void FromXmlString(IToolXmlToObjectHelper helper)
        {
            if (helper.Exists("Name")) m_name = helper.GetString("Name");
            if (!helper.Exists("Value")) return;
            string text = helper.GetString("Value");
            m_value = text;
            if (m_userProperty == null) return;
            switch (m_userProperty.PropertyType)
            {
                case UserPropertyType.Integer: m_value = helper.GetInteger("Value"); break;
                case UserPropertyType.Double: m_value = helper.GetDouble("Value"); break;
                case UserPropertyType.Boolean: m_value = helper.GetBoolean("Value"); break;
            }
        }

        public override string ToString()
        {
            return Name + " = " + m_value;
        }
    }
}
