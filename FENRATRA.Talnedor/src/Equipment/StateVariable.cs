using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// A state variable of a custom equipment type made from a shape.
    /// </summary>
    public interface IStateVariable : IStorable
    {
    }
}

namespace FENRATRA.Talnedor.Equipment
{
    /// <summary>
    /// A state variable of a custom equipment type, kept as the elements of its Item in the type's
    /// XML, which are written back unchanged.
    /// </summary>
    public class StateVariable : IStateVariable
    {
        private XElement m_content = new XElement("Item");

        public void Store(StreamWriter writer)
        {
            writer.Write(ToXmlString());
        }

        public string ToXmlString()
        {
            return string.Concat(m_content.Nodes().Select(n => n.ToString()));
        }

        public void FromXmlString(string xmlText)
        {
            FromXmlString(XElement.Parse("<Item>" + xmlText + "</Item>"));
        }

        public void FromXmlString(XElement rootElement)
        {
            m_content = new XElement(rootElement);
        }

        public void FromXmlString(IToolXmlToObjectHelper helper)
        {
            FromXmlString(helper.RootElement);
        }
    }
}
