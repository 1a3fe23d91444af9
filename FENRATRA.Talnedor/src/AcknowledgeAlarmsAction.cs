/*
 * Acknowledges all alarms on the operator client when executed. The action has no settings, so its
 * XML is only the named element, and none of the FromXmlString overloads change the object.
 */
using FENRATRA.Talnedor.Operator.Runtime;
using System.ComponentModel;
using System.Xml.Linq;

namespace FENRATRA.Talnedor
{
  [DisplayName("Acknowledge Alarms")]
  [Sym3Product(Sym3SuiteProduct.Normal)]
  public class AcknowledgeAlarmsAction : BaseAction, IActionAcknowledgeAlarms
  {
    private ISym3Project OperatorProject
    {
      get
      {
        return Project as ISym3Project;
      }
    }

    public AcknowledgeAlarmsAction()
    {
      _name = "AcknowledgeAlarmsAction";
	}

    protected override object Execute(object sender, ISym3OperatorClient client)
    {
      client.Alarms.AcknowledgeAll();
      return true;
    }

    public override string ToXmlString()
    {
      ToolXmlFormatterHelper helper = new ToolXmlFormatterHelper(_name);

      return helper.ToString();
    }

    public override void FromXmlString(System.Xml.Linq.XElement rootElement)
    {
      IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(rootElement);

      FromXmlString(rootElement.ToString());
    }

    /// <summary>
    /// This overload calls the XElement overload, which ends in the empty string overload, so
    /// reading XML through any of the three paths loads nothing.
    /// </summary>
    public override void FromXmlString(IToolXmlToObjectHelper helper)
    {
      FromXmlString(helper.RootElement);
    }

    public override void FromXmlString(string xmlText)
    {
    }
  }
}
