/*
 * Acknowledges the alarms that are selected in the alarm display control that triggered this
 * operator action. Execute works only when the sender is an IControlAlarmDisplayUI. Otherwise it
 * logs an error and returns false. The action has no settings, so ToXmlString writes only the root
 * element named by _name, and every FromXmlString overload ignores its input.
 */
using System.Xml.Linq;
using FENRATRA.Talnedor.Operator.Runtime;
using Jint.Parser.Ast;

namespace FENRATRA.Talnedor
{
    [System.ComponentModel.DisplayName("Acknowledge Selected Alarms")]
    [FENRATRA.Sym3ProductAttribute(Sym3SuiteProduct.Sym3SuiteClient)]
    public class ActionAcknowledgeSelectedAlarms : BaseAction, IActionAcknowledgeSelectedAlarms
    {
        #region Private properties

        private ISym3Project OperatorProject => Project as ISym3Project;

        #endregion

        #region Constructors

        public ActionAcknowledgeSelectedAlarms()
        {
            // _name becomes the XML root element name. ActionService matches that name against the
            // type's class name when it recreates an action from XML, so the two must stay
            // identical.
            _name = "ActionAcknowledgeSelectedAlarms";
        }

        #endregion

        protected override object Execute(object sender, FENRATRA.Talnedor.Operator.Runtime.ISym3OperatorClient client)
        {
            var alarmDisplayControl = sender as IControlAlarmDisplayUI;
            if (alarmDisplayControl == null)
            {
                client.Logger.Error("Cannot execute action 'Acknowledge Selected Alarms': the sender is not a IControlAlarmDisplayUI.");
                return false;
            }

            client.Alarms.Acknowledge(alarmDisplayControl.SelectedAlarms);
            
            return true;
        }

        #region ISym3StorableObject implementation

        public override string ToXmlString()
        {
            return (new ToolXmlFormatterHelper(_name)).ToString();
        }

        public override void FromXmlString(XElement rootElement)
        {
        }

        #endregion

        public override void FromXmlString(IToolXmlToObjectHelper helper)
        {
        }

        public override void FromXmlString(string xmlText)
        {
        }
    }
}
