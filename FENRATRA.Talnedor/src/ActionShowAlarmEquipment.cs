/*
 * Shows the equipment of the alarms selected in the triggering alarm display, in a chosen 3D view
 * control. The target control is stored as View3dId and resolved through the project's windows on
 * every read of View3D. Only that id is written to and read from XML. Compare uses reflection over
 * the browsable properties to report a different target control.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using FENRATRA.Talnedor.Controls;
using FENRATRA.Talnedor.Operator.Runtime;

namespace FENRATRA.Talnedor
{
    [System.ComponentModel.DisplayName("Show Alarm Equipment")]
    [FENRATRA.Sym3ProductAttribute(Sym3SuiteProduct.Sym3SuiteClient)]
    public class ActionShowAlarmEquipment : BaseAction, IActionShowAlarmEquipment
    {
        #region Private properties

        private ISym3Project Sym3Project => Project as ISym3Project;

        #endregion


        /// <summary>
        /// The persisted identity of the target 3D view. Null means no target, which makes Execute
        /// return null.
        /// </summary>
        public Guid? View3dId { get; set; } = null;

        #region Constructors

        public ActionShowAlarmEquipment()
        {
            _name = "ActionShowAlarmEquipment";
        }

        #endregion

        protected override object Execute(object sender, FENRATRA.Talnedor.Operator.Runtime.ISym3OperatorClient client)
        {
            // Without a target the action returns null rather than false. This check runs before
            // the sender is examined, so nothing is logged in that case.
            if (View3D == null)
            {
                return null;
            }

            var alarmDisplayControl = sender as IControlAlarmDisplayUI;
            if (alarmDisplayControl == null)
            {
                client.Logger.Error("Cannot execute action 'Show Alarm Equipment': the sender is not a IControlAlarmDisplayUI.");
                return false;
            }

            client.Alarms.ShowEquipment(alarmDisplayControl.SelectedAlarms, View3D);
            
            return true;
        }

        #region Properties

        [Browsable(true)]
        [Category("General")]
        [DisplayName("View3D Control")]
        public IControlView3D View3D
        {
            get 
            {
                if (View3dId == null)
                {
                    return null;
                }

                // A control with this id that is not an IControlView3D resolves to null through
                // the cast.
                return Sym3Project.Windows.GetControlById((Guid)View3dId) as IControlView3D;
            }
            set
            {
                // Only the id is kept. Assigning null clears the target.
                View3dId = value?.Id;

                NotifyPropertyChanged("View3D");
            }
        }
        #endregion

        #region ISym3StorableObject implementation

        public override string ToXmlString()
        {
            var help = new ToolXmlFormatterHelper(_name);
            // The element is written as View3dId here and read back under the same name in
            // FromXmlString.
            help.AddElement(nameof(View3dId), View3dId);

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
        public override void FromXmlString(IToolXmlToObjectHelper helper)
        {

            // View3dId is always overwritten with whatever GetGuid returns, even when the element
            // is missing.
            View3dId = helper.GetGuid("View3dId");
        }

        #endregion

        #region UI information

        public override string UserInterfaceAssemblyName
        {
            get { return "FENRATRA.Talnedor.UI.WPF"; }
        }

        public override string UserInterfaceWPFControlName
        {
            get { return "FENRATRA.Talnedor.Operator.UI.WPF.Actions.ViewActionShowAlarmEquipment"; }
        }

        #endregion

        #region Comparision functions

        public override ICompareResult Compare(IBaseAction rightBaseAction)
        {
            // When the right side is another type, its values are taken as null, so any non-empty
            // left value is reported.
            ActionShowAlarmEquipment m_right = rightBaseAction as ActionShowAlarmEquipment;

            var compResult = new CompareResult()
            {
                ObjectType = "ShowAlarmEquipment",
                LeftObject = this as IBaseObject,
                RightObject = rightBaseAction as IBaseObject
            };

            // View3D is compared through its ToString. View3dId has no Browsable attribute, so it
            // is skipped here.
            foreach (var prop in typeof(ActionShowAlarmEquipment).GetProperties().Where(pi => pi.GetCustomAttributes<BrowsableAttribute>().Contains(BrowsableAttribute.Yes)).ToList())
            {
                var lValue = prop.GetValue(this);
                var rValue = m_right != null ? prop.GetValue(m_right) : null;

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
