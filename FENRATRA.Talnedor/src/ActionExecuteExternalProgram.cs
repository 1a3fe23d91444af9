/*
 * Starts an external program from a path stored on the action. The same start routine runs whether
 * the action is executed from the operator client or from an editor. The path lives in m_program,
 * is set through ExternalProgram, and is saved to and loaded from XML after the base action's XML.
 * Compare uses reflection over the browsable properties to list, as strings, how two instances
 * differ.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows.Documents;
using System.Xml.Linq;

namespace FENRATRA.Talnedor
{
    [DisplayName("Execute External Program")]
    [FENRATRA.Sym3ProductAttribute(Sym3SuiteProduct.Sym3SuiteClient)]
    public class ActionExecuteExternalProgram : BaseAction, IActionExecuteExternalProgram
    {
        private string m_program;

        public ActionExecuteExternalProgram()
        {
            _name = "ActionExecuteExternalProgram";
        }

        /// <summary>
        /// The client is not used; the result is the boxed bool from StartProgram.
        /// </summary>
        protected override object Execute(object sender, Operator.Runtime.ISym3OperatorClient client)
        {
            return StartProgram();
        }
        
        /// <summary>
        /// The editor and project arguments are ignored, so running from an editor behaves the same
        /// as running at runtime.
        /// </summary>
        public override object Execute(object sender, FENRATRA.Talnedor.ISym3BaseEditor editor, ISym3Project project)
        {
            return StartProgram();
        }

        #region Properties

        [Browsable(true)]
        [Category("General")]
        [DisplayName("External Program")]
        public string ExternalProgram
        {
            get { return m_program; }
            set
            {
                m_program = value;
                NotifyPropertyChanged("ExternalProgram");
            }
        }

        #endregion Properties

        #region XML Serialisation

        /// <summary>
        /// Base XML is written first, then the path as data. A null path writes no element at all.
        /// </summary>
        public override string ToXmlString()
        {
            var helper = new ToolXmlFormatterHelper(this._name);
            helper.AddString(base.ToXmlString());

            if (m_program != null)
                helper.AddElementAsData("ExternalProgram", m_program);
            return helper.ToString();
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
        /// A missing element leaves m_program unchanged. A null path that ToXmlString left out
        /// therefore keeps whatever value the object had before loading.
        /// </summary>
        public override void FromXmlString(IToolXmlToObjectHelper helper)
        {
            if (helper.Exists("ExternalProgram"))
                m_program = helper.GetString("ExternalProgram");
        }

        #endregion XML Serialisation

        #region User Interface

        public override string UserInterfaceAssemblyName
        {
            get { return "FENRATRA.Talnedor.UI.WPF"; }
        }

        public override string UserInterfaceWPFControlName
        {
            get { return "FENRATRA.Talnedor.UI.WPF.Actions.ViewActionExecuteExternalProgram"; }
        }

        #endregion User Interface
        
        #region Action Functions

        /// <summary>
        /// Any exception from Process.Start, such as an unset path or a file that cannot be found,
        /// is swallowed and turned into false. True only means that the start call returned without
        /// throwing.
        /// </summary>
        private bool StartProgram()
        {
            try
            {
                Process.Start(m_program);
            }
            catch (System.Exception)
            {
                return false;
            }
            return true;
        }

        #endregion

        /// <summary>
        /// Reads the Browsable(true) properties of both actions by reflection and compares their
        /// string forms, with null taken as an empty string. For example, ExternalProgram "a.exe"
        /// against a null path compares "a.exe" with "" and records one PropertyDifference holding
        /// both raw values.
        /// </summary>
        public override ICompareResult Compare(IBaseAction rightBaseAction)
        {
            ActionExecuteExternalProgram saResult = rightBaseAction as ActionExecuteExternalProgram;
            CompareResult result = new CompareResult();
            result.ObjectType = "ExecuteExternalProgram";
            result.LeftObject = this as IBaseObject;
            result.RightObject = rightBaseAction as IBaseObject;

            List<System.Reflection.PropertyInfo> props = typeof(ActionExecuteExternalProgram)
                .GetProperties().Where(pi => pi.GetCustomAttributes<BrowsableAttribute>().Contains(BrowsableAttribute.Yes)).ToList();
            foreach (var prop in props)
            {
                object propThisVal = prop.GetValue(this);
                object propClwVal = prop.GetValue(saResult);
                string strThisVal = propThisVal != null ? prop.GetValue(this).ToString() : "";
                string strClwVal = propClwVal != null ? prop.GetValue(saResult).ToString() : "";
                // The comparison is ordinal and case-sensitive, so paths that differ only in
                // letter case are reported as different.
                if (!strThisVal.Equals(strClwVal))
                    result.PropertyDifference.Add(new PropertyDifference(prop, prop.Name, strThisVal, strClwVal, propThisVal, propClwVal));
            }
            return result;
        }
    }
}
