/*
 * Describes the diverter equipment type. It reports the fixed type name Diverter and the diverter
 * images, while storage and all other behaviour come from EquipmentTypeStandard.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using FENRATRA.Talnedor;

namespace FENRATRA.Talnedor.Equipment
{
    /// <summary>
    /// Represents a digital data append of a Diverter.
    /// </summary>
    public class EquipmentTypeDiverter : EquipmentTypeStandard, IEquipmentTypeDiverter
    {
        #region Constructors

        public EquipmentTypeDiverter(IBaseProject project, Type type, Assembly assembly) : base(project, type, assembly)
        {

        }

        #endregion
        #region Equipment Type Information
        #region Identifying Properties

        /// <summary>
        /// Replaces whatever the base would report with the constant "Diverter" for every instance.
        /// </summary>
        public override string TypeName
        {
            get
            {
                return "Diverter";
            }
        }
        #endregion
        #region Visual
        #region Images

        /// <summary>
        /// Unlike the other equipment-type images, these carry no Browsable(false), so any hiding
        /// depends on the base declaration.
        /// </summary>
        public override Object Image16
        {
            get { return FENRATRA.Talnedor.Properties.Resources.Equipment_Diverter_16; }
        }
        public override Object Image32
        {
            get { return FENRATRA.Talnedor.Properties.Resources.Equipment_Diverter_32; }
        }
        #endregion
        #endregion
        #endregion
    }
}
