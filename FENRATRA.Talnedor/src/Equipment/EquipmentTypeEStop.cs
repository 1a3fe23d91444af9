/*
 * Describes the emergency-stop equipment type. It reports the fixed type name EStop and the EStop
 * images, while storage and all other behaviour come from EquipmentTypeStandard.
 */
using System;
using System.Reflection;
using FENRATRA.Talnedor;

namespace FENRATRA.Talnedor.Equipment
{
    /// <summary>
    /// Represents a digital data append of a EStop.
    /// </summary>
    public class EquipmentTypeEStop : EquipmentTypeStandard, IEquipmentTypeEStop
    {
        #region Constructors

        public EquipmentTypeEStop(IBaseProject project, Type type, Assembly assembly) : base(project, type, assembly)
        {

        }

        #endregion
        #region Equipment Type Information
        #region Identifying Properties

        /// <summary>
        /// Replaces whatever the base would report with the constant "EStop" for every instance.
        /// </summary>
        public override string TypeName
        {
            get
            {
                return "EStop";
            }
        }
        #endregion
        #region Visual
        #region Images

        /// <summary>
        /// Like the diverter type, these image overrides carry no Browsable attribute of their own.
        /// </summary>
        public override Object Image16
        {
            get { return FENRATRA.Talnedor.Properties.Resources.Equipment_EStop_16; }
        }
        public override Object Image32
        {
            get { return FENRATRA.Talnedor.Properties.Resources.Equipment_EStop_32; }
        }
        #endregion
        #endregion
        #endregion
    }
}
