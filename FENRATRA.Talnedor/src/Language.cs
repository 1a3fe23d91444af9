using System.Xml.Linq;

namespace FENRATRA.Talnedor
{
  /// <summary>
  /// A dummy to make the LanguageManager happy.
  /// </summary>
  public class Language : BaseObject, ILanguage
  {
    /// <summary>
    /// Holds no state of its own; all persisted data lives in the base object.
    /// </summary>
    public Language(IBaseProject project) : base(project)
    {
    }

    /// <summary>
    /// Get the type of the item.
    /// </summary>
    public override string TypeName
    {
      get
      {
        return "Language";
      }
    }

    /// <summary>
    /// Exports the object to an Xml string.
    /// </summary>
    public override string ToXmlString()
    {
      // Wraps the base object's XML in a "Language" element, so the element name must match what
      // the manager expects when reading back.
      ToolXmlFormatterHelper xmlHelper = new ToolXmlFormatterHelper("Language");
      xmlHelper.AddString(base.ToXmlString());

      return xmlHelper.ToString();
    }

    /// <summary>
    /// Imports the object from an Xml string.
    /// </summary>
    /// <param name="xmlText">The Xml string.</param>
    public override void FromXmlString(string xmlText)
    {
      // Both string and element overloads funnel into the helper overload, so only that one needs
      // changing to alter how a language is read.
      IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);
      FromXmlString(helper);
    }

    /// <summary>
    /// Read the XML from a given element.
    /// </summary>
    /// <param name="rootElement">The root XML element</param>
    public override void FromXmlString(XElement rootElement)
    {
      IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(rootElement);
      FromXmlString(helper);
    }

    /// <summary>
    /// Inits the object from an Xml helper.
    /// </summary>
    /// <param name="helper">The Xml helper.</param>
    public override void FromXmlString(IToolXmlToObjectHelper helper)
    {
      base.FromXmlString(helper);
    }

  }
}
