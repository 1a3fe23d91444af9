/*
 * Describes the operator-group equipment type. It supplies the operator-group images and saves its
 * base type data under the name EquipmentTypeOperatorGroup. All three FromXmlString overloads end
 * in the helper overload, which defers entirely to the base, because this type keeps no settings
 * of its own.
 */
using System;
using System.Reflection;
using FENRATRA.Talnedor;

namespace FENRATRA.Talnedor.Equipment
{
    public class EquipmentTypeOperatorGroup : EquipmentTypeStandard
    {
        #region Constructors

        public EquipmentTypeOperatorGroup(IBaseProject project, Type type, Assembly assembly)
            : base(project, type, assembly)
        {

        }

        #endregion

        #region IStorable

        /// <summary>
        /// Gets the XML representation for the current instance of the 
        /// <see cref="EquipmentTypeOperatorGroup" />.
        /// </summary>
        /// <returns>A string containing the XML for this object.</returns>
        public override string ToXmlString()
        {
            // The formatter helper is created with the EquipmentTypeOperatorGroup name, and the
            // base XML is added to it as a string, so the saved form is the base data placed under
            // this type's name.
            ToolXmlFormatterHelper helper = new ToolXmlFormatterHelper("EquipmentTypeOperatorGroup");
            helper.AddString(base.ToXmlString());
            return helper.ToString();
        }

        /// <summary>
        /// The string and XElement overloads only wrap their input in a ToolXmlToObjectHelper so
        /// that every load path goes through the helper overload.
        /// </summary>
        public override void FromXmlString(string xmlText)
        {
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);
            this.FromXmlString(helper);

        }

        public override void FromXmlString(System.Xml.Linq.XElement rootElement)
        {
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(rootElement);
            this.FromXmlString(helper);

        }
        /// <summary>
        /// Reads only base data, since there is nothing type-specific to restore.
        /// </summary>
        public override void FromXmlString(IToolXmlToObjectHelper helper)
        {
            base.FromXmlString(helper);
        }
        #endregion

        #region Equipment Type Information

        #region Visual

        #region Images
        /// <summary>
        /// The images are hidden from the property grid and always come from the shared resources.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public override Object Image16
        {
            get { return FENRATRA.Talnedor.Properties.Resources.Equipment_OperatorGroup_16; }
        }

        [System.ComponentModel.Browsable(false)]
        public override object Image32
        {
            get { return FENRATRA.Talnedor.Properties.Resources.Equipment_OperatorGroup_32; }
        }
        #endregion
        #endregion
        #endregion
    }
}
