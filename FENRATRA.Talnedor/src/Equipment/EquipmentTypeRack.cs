/*
 * Describes the rack equipment type by reusing EquipmentTypeStandard and overriding the type name
 * and the two icon getters with rack-specific values.
 */
using System;
using System.Reflection;

namespace FENRATRA.Talnedor.Equipment
{


    public class EquipmentTypeRack : EquipmentTypeStandard, IEquipmentTypeRack
    {
        #region CALLBACK

        #endregion

        #region PLUGIN -> FIELDS

        #endregion

        #region PLUGIN -> PROPERTIES

        #endregion

        #region PLUGIN -> CONSTRUCTOR e DECONSTRUCTOR


        /// <summary>
        /// Forwards all three arguments unchanged to EquipmentTypeStandard.
        /// </summary>
        public EquipmentTypeRack(
            IBaseProject project,
            Type type,
            Assembly assembly
        ) : base(project, type, assembly)
        {

        }


        #endregion

        #region PLUGIN -> METHODs publics

        /// <summary>
        /// This is a fixed literal, so every rack type reports "Rack" whatever type or assembly the
        /// constructor received.
        /// </summary>
        public override String TypeName
        {
            get
            {
                return "Rack";
            }
        }

        public override object Image16
        {
            get
            {
                return Talnedor.Properties.Resources.Equipment_Rack_16;
            }
        }

        public override object Image32
        {
            get
            {
                return Talnedor.Properties.Resources.Equipment_Rack_32;
            }
        }

        #endregion
    }
}
