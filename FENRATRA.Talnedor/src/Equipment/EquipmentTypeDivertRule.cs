/*
 * Describes the divert-rule equipment type. It supplies the divert-rule images and saves its base
 * type data under the name EquipmentTypeDivertRule. All three FromXmlString overloads end in the
 * helper overload, which defers entirely to the base, because this type keeps no settings of its
 * own.
 */
using System;
using System.Reflection;
using FENRATRA.Talnedor;

namespace FENRATRA.Talnedor.Equipment
{
    public class EquipmentTypeDivertRule : EquipmentTypeStandard
    {
        #region Constructors

        public EquipmentTypeDivertRule(IBaseProject project, Type type, Assembly assembly)
            : base(project, type, assembly)
        {

        }

        #endregion

        #region IStorable

        /// <summary>
        /// Gets the XML representation for the current instance of the 
        /// <see cref="EquipmentTypeDivertRule" />.
        /// </summary>
        /// <returns>A string containing the XML for this object.</returns>
        public override string ToXmlString()
        {
            // The formatter helper is created with the EquipmentTypeDivertRule name, and the base
            // XML is added to it as a string, so the saved form is the base data placed under this
            // type's name.
            ToolXmlFormatterHelper helper = new ToolXmlFormatterHelper("EquipmentTypeDivertRule");
            helper.AddString(base.ToXmlString());
            return helper.ToString();
        }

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
        /// These are the same images the DivertRule equipment returns.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public override Object Image16
        {
            get { return FENRATRA.Talnedor.Properties.Resources.Equipment_DivertRule_16; }
        }

        [System.ComponentModel.Browsable(false)]
        public override object Image32
        {
            get { return FENRATRA.Talnedor.Properties.Resources.Equipment_DivertRule_32; }
        }
        #endregion
        #endregion
        #endregion

    }
}
