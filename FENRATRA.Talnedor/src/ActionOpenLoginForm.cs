/*
 * Opens the login dialog, either at the mouse position or at fixed X/Y coordinates. The three
 * settings are browsable properties that raise change notifications. ToXmlString saves them, and
 * the string and XElement overloads of FromXmlString both wrap their input in a helper and
 * delegate to the helper-based overload. Compare uses reflection over the browsable properties to
 * list the settings that differ from another action.
 */
using System.Xml.Linq;
using FENRATRA.Talnedor.Operator.Runtime;
using Jint.Parser.Ast;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using FENRATRA;
using FENRATRA.Talnedor.Controls;

namespace FENRATRA.Talnedor
{
    [System.ComponentModel.DisplayName("Open Login Form")]
    [FENRATRA.Sym3ProductAttribute(Sym3SuiteProduct.Sym3SuiteClient)]
    public class ActionOpenLoginForm : BaseAction, IActionOpenLoginForm
    {
        #region Private fields
        /// <summary>
        /// These 10, 10 defaults remain when loaded XML has no DefaultX or DefaultY element,
        /// because FromXmlString overwrites a field only when its element exists.
        /// </summary>
        private uint _DefaultX = 10;
        private uint _DefaultY = 10;
        private bool _DisplayAtMousePosition;

        #endregion

        #region Private properties

        private ISym3Project OperatorProject => Project as ISym3Project;

        #endregion

        #region Constructors

        public ActionOpenLoginForm()
        {
            _name = "ActionOpenLoginForm";
        }

        #endregion

        protected override object Execute(object sender, FENRATRA.Talnedor.Operator.Runtime.ISym3OperatorClient client)
        {
            // The configured coordinates are passed even when the mouse-position flag is set.
            client.Authentication.DisplayLoginDialog(_DisplayAtMousePosition,_DefaultX, _DefaultY);
           
            return true;
        }

        #region Properties

        [Browsable(true)]
        [Category("General")]
        [DisplayName("Default X Position")]
        public uint DefaultX
        {
            get { return _DefaultX; }
            // The notification uses a literal property name, so renaming the property means
            // changing this string too.
            set
            {
                _DefaultX = value;
                NotifyPropertyChanged("DefaultX");
            }
        }

        [Browsable(true)]
        [Category("General")]
        [DisplayName("Default Y Position")]
        public uint DefaultY
        {
            get { return _DefaultY; }
            set
            {
                _DefaultY = value;
                NotifyPropertyChanged("DefaultY");
            }
        }

        [Browsable(true)]
        [Category("General")]
        [DisplayName("DisplayAtMousePosition")]
        public bool DisplayAtMousePosition
        {
            get { return _DisplayAtMousePosition; }
            set
            {
                _DisplayAtMousePosition = value;
                NotifyPropertyChanged("DisplayAtMousePosition");
            }
        }

        #endregion

        #region ISym3StorableObject implementation

        public override string ToXmlString()
        {
            ToolXmlFormatterHelper help = new ToolXmlFormatterHelper(_name);
            help.AddElement("DefaultX", _DefaultX);
            help.AddElement("DefaultY", _DefaultY);
            // These element names must match the ones FromXmlString checks with Exists. Otherwise
            // a saved value is silently left at its default on reload.
            help.AddElement("DisplayAtMousePosition", _DisplayAtMousePosition);

            return help.ToString();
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
        /// Each element is optional. A missing one leaves the current field untouched, so XML with
        /// no elements keeps 10, 10 and false on a fresh instance.
        /// </summary>
        public override void FromXmlString(IToolXmlToObjectHelper helper)
        {
            if (helper.Exists("DefaultX"))
            {
                _DefaultX = helper.GetUInteger("DefaultX");
            }

            if (helper.Exists("DefaultY"))
            {
                _DefaultY = helper.GetUInteger("DefaultY");
            }
            
            if (helper.Exists("DisplayAtMousePosition"))
            {
                _DisplayAtMousePosition = helper.GetBoolean("DisplayAtMousePosition");
            }
        }

        #endregion

        #region UI information

        public override string UserInterfaceAssemblyName
        {
            get { return "FENRATRA.Talnedor.UI.WPF"; }
        }

        public override string UserInterfaceWPFControlName
        {
            get { return "FENRATRA.Talnedor.UI.WPF.Actions.ViewActionOpenLoginForm"; }
        }

        #endregion

        #region Comparision functions

        /// <summary>
        /// If rightBaseAction is not an ActionOpenLoginForm, every right-hand value is null. In
        /// that case each browsable property with a non-empty left string is reported as a
        /// difference.
        /// </summary>
        public override ICompareResult Compare(IBaseAction rightBaseAction)
        {
            ActionOpenLoginForm m_right = rightBaseAction as ActionOpenLoginForm;

            var compResult = new CompareResult()
            {
                ObjectType = "OpenLoginForm",
                LeftObject = this as IBaseObject,
                RightObject = rightBaseAction as IBaseObject
            };

            // Only properties carrying Browsable(true) take part. GetProperties also returns
            // public properties inherited from BaseAction, and those count only if they carry that
            // attribute too.
            foreach (var prop in typeof(ActionOpenLoginForm).GetProperties().Where(pi => pi.GetCustomAttributes<BrowsableAttribute>().Contains(BrowsableAttribute.Yes)).ToList())
            {
                var lValue = prop.GetValue(this);
                var rValue = m_right != null ? prop.GetValue(m_right) : null;

                // Values are compared as strings, with null mapped to "". For example, DefaultX 10
                // against 20 gives "10" vs "20" and adds a difference, while two nulls compare
                // equal.
                var lValueString = lValue != null ? prop.GetValue(this).ToString() : "";
                var rValueString = rValue != null ? prop.GetValue(m_right).ToString() : "";

                if (!lValueString.Equals(rValueString))
                {
                    compResult.PropertyDifference.Add(new PropertyDifference(prop, prop.Name, lValueString, rValueString, lValue, rValue));
                }
            }

            return compResult;
        }

        #endregion
    }
}
