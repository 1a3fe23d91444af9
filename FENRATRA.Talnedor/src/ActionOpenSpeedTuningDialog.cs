/*
 * Opens the speed tuning dialog through the client's layout service. The action has no settings,
 * so ToXmlString writes only the root element named by _name. The string and XElement loaders wrap
 * their input in a helper and delegate to the helper overload, which reads nothing.
 */
using System.Xml.Linq;
using FENRATRA.Talnedor.Operator.Runtime;
using Jint.Parser.Ast;

namespace FENRATRA.Talnedor
{
    [System.ComponentModel.DisplayName("Open Speed Tuning Dialog")]
    [FENRATRA.Sym3ProductAttribute(Sym3SuiteProduct.Sym3SuiteClient)]
    public class ActionOpenSpeedTuningDialog : BaseAction, IActionOpenSpeedTuningDialog
    {
        #region Private properties

        private ISym3Project OperatorProject => Project as ISym3Project;

        #endregion

        #region Constructors

        public ActionOpenSpeedTuningDialog()
        {
            // This must match the class name so that ActionService can map the saved root element
            // back to this type.
            _name = "ActionOpenSpeedTuningDialog";
        }

        #endregion

        protected override object Execute(object sender, FENRATRA.Talnedor.Operator.Runtime.ISym3OperatorClient client)
        {
            // The sender is not inspected, so the action runs the same from any control.
            client.Layout.DisplaySpeedTuningDialog();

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

        /// <summary>
        /// There is nothing to restore, so both delegating overloads parse their input and then
        /// return without reading from it.
        /// </summary>
        public override void FromXmlString(IToolXmlToObjectHelper helper)
        {
        }

        #endregion
    }
}
