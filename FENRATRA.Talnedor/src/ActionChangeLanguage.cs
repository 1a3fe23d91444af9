/*
 * Lets a runtime action switch the operator client's current language. The chosen language is kept
 * only as a Guid in LanguageId. The Language property looks that id up in the project's language
 * collection each time it is read, so editing, XML loading and execution all go through the id.
 * Saving writes the resolved language and loading reads the Guid back. Compare reports differences
 * between the browsable properties of two instances by their string forms.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Documents;
using System.Xml.Linq;

namespace FENRATRA.Talnedor
{
    [DisplayName("Change Current Language")]
    [Sym3Product(Sym3SuiteProduct.RuntimeSystem)]
    public class ActionChangeLanguage : BaseAction, IActionChangeLanguage
    {
        /// <summary>
        /// The cast yields null when Project is of some other type.
        /// </summary>
        private ISym3Project OperatorProject
        {
            get
            {
                return Project as ISym3Project;
            }
        }

        /// <summary>
        /// The only state this action saves; null means no language has been chosen.
        /// </summary>
        public System.Guid? LanguageId { get; set; }

        public ActionChangeLanguage()
        {
            _name = "ActionChangeLanguage";
        }

        /// <summary>
        /// Assigns the resolved language, which is null when no id is set or the id does not
        /// resolve, and reports true in every case.
        /// </summary>
        protected override object Execute(object sender, Operator.Runtime.ISym3OperatorClient client)
        {
            client.CurrentLanguage = this.Language;
            return true;
        }

        #region Properties

        [Browsable(true)]
        [Category("General")]
        [DisplayName("Language")]
        public ILanguage Language
        {
            // The language is looked up on every read rather than cached, so it follows the
            // project's current language list. The result is null when no id is set, when the
            // project has no language list, or when the item found is not an ILanguage.
            get
            {
                if (!LanguageId.HasValue)
                    return null;
                if (OperatorProject.Languages == null)
                    return null;

                return OperatorProject.Languages.GetById(LanguageId.Value) as ILanguage;
            }
            // Only the Id is kept. The change notification is raised even when the same language
            // is assigned again.
            set
            {
                if (value == null)
                    LanguageId = null;
                else
                    LanguageId = value.Id;
                NotifyPropertyChanged("Language");
            }
        }

        #endregion Properties

        #region XML Serialisation

        public override string ToXmlString()
        {
            var helper = new ToolXmlFormatterHelper(this._name);
            // The language is written under "Language" as its id, which loading reads back as a
            // Guid. Base XML is not included, unlike the other action.
            helper.AddElement("Language", this.Language);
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
        /// Both other overloads wrap their input in a helper and end here, so this is the one place
        /// that reads saved state.
        /// </summary>
        public override void FromXmlString(IToolXmlToObjectHelper helper)
        {
            LanguageId =  helper.GetGuid("Language");
        }

        #endregion XML Serialisation

        #region User Interface

        public override string UserInterfaceAssemblyName
        {
            get { return "FENRATRA.Talnedor.UI.WPF"; }
        }

        public override string UserInterfaceWPFControlName
        {
            get { return "FENRATRA.Talnedor.Operator.UI.WPF.Actions.ViewActionChangeLanguage"; }
        }

        #endregion User Interface

        /// <summary>
        /// Reads the public Browsable(true) properties of this type from both actions by reflection
        /// and compares them as strings, with null taken as an empty string. For example, a
        /// language whose ToString gives "English" against no language compares "English" with ""
        /// and adds one PropertyDifference holding both raw values.
        /// </summary>
        public override ICompareResult Compare(IBaseAction rightBaseAction)
        {
            ActionChangeLanguage saResult = rightBaseAction as ActionChangeLanguage;
            CompareResult result = new CompareResult();
            result.ObjectType = "ChangeLanguage";
            result.LeftObject = this as IBaseObject;
            result.RightObject = rightBaseAction as IBaseObject;

            List<System.Reflection.PropertyInfo> props = typeof(ActionChangeLanguage)
                .GetProperties().Where(pi => pi.GetCustomAttributes<BrowsableAttribute>().Contains(BrowsableAttribute.Yes)).ToList();
            foreach (var prop in props)
            {
                object propThisVal = prop.GetValue(this);
                object propClwVal = prop.GetValue(saResult);
                string strThisVal = propThisVal != null ? prop.GetValue(this).ToString() : "";
                string strClwVal = propClwVal != null ? prop.GetValue(saResult).ToString() : "";
                // Ordinal string equality, so a null value and a value whose ToString is empty
                // count as the same.
                if (!strThisVal.Equals(strClwVal))
                    result.PropertyDifference.Add(new PropertyDifference(prop, prop.Name, strThisVal, strClwVal, propThisVal, propClwVal));
            }
            return result;
        }
    }
}
