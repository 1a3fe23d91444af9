/*
 * Switches the alarm view to show disabled alarms through the client's alarm service. The sender
 * is not used, so the action behaves the same from any control. It has no settings: the XML holds
 * only the root element named by _name, and the loaders parse their input but read nothing.
 */
using System.Xml.Linq;
using FENRATRA.Talnedor.Operator.Runtime;
using Jint.Parser.Ast;

namespace FENRATRA.Talnedor
{
    [System.ComponentModel.DisplayName("Show Disabled Alarms")]
    [FENRATRA.Sym3ProductAttribute(Sym3SuiteProduct.Sym3SuiteClient)]
    public class ActionShowDisabledAlarms : BaseAction, IActionShowDisabledAlarms
    {
        #region Private properties

        private ISym3Project OperatorProject => Project as ISym3Project;

        #endregion

        #region Constructors

        public ActionShowDisabledAlarms()
        {
            // This must equal the class name so that ActionService can find this type from the
            // saved root element.
            _name = "ActionShowDisabledAlarms";
        }

        #endregion

        protected override object Execute(object sender, FENRATRA.Talnedor.Operator.Runtime.ISym3OperatorClient client)
        {
            // No selection is involved, so there is no sender check and no error path. The action
            // always reports true.
            client.Alarms.ShowDisabled();
            return true;
        }

        #region ISym3StorableObject implementation

        public override string ToXmlString()
        {
            return (new ToolXmlFormatterHelper(_name)).ToString();
        }

        public override void FromXmlString(string xmlText)
        {
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);
            FromXmlString(helper);
        }

        public override void FromXmlString(XElement rootElement)
        {
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(rootElement);
            FromXmlString(helper);
        }

        public override void FromXmlString(IToolXmlToObjectHelper helper)
        {
        }

        #endregion
    }
}
