/*
 * Logs the current user off through the client's authentication service. The sender is not used,
 * and the action always reports true. It has no settings, so the XML holds only the root element
 * named by _name. The string and XElement loaders wrap their input and delegate to a helper
 * overload that reads nothing.
 */
using System.Xml.Linq;
using FENRATRA.Talnedor.Operator.Runtime;
using Jint.Parser.Ast;

namespace FENRATRA.Talnedor
{
    [System.ComponentModel.DisplayName("Logoff")]
    [FENRATRA.Sym3ProductAttribute(Sym3SuiteProduct.Sym3SuiteClient)]
    public class LogoffAction : BaseAction, IActionLogoff
    {
        #region Private properties

        private ISym3Project OperatorProject => Project as ISym3Project;

        #endregion

        #region Constructors

        public LogoffAction()
        {
            // This class name does not begin with "Action", but _name still equals it exactly.
            // ActionService relies on that match to map the XML root element back to this type.
            _name = "LogoffAction";
        }

        #endregion

        protected override object Execute(object sender, FENRATRA.Talnedor.Operator.Runtime.ISym3OperatorClient client)
        {
            client.Authentication.Logoff();
            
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
