/*
 * Describes the product generator equipment type by reusing EquipmentTypeStandard unchanged and
 * overriding only the Image16 and Image32 getters with the product generator icon resources.
 */
using System;
using System.Reflection;

namespace FENRATRA.Talnedor.Equipment
{

    public class EquipmentTypeProductGenerator : EquipmentTypeStandard, IEquipmentTypeProductGenerator
    {
        #region CALLBACK

        #endregion

        #region PLUGIN -> FIELDS

        #endregion

        #region PLUGIN -> PROPERTIES

        #endregion

        #region PLUGIN -> CONSTRUCTOR e DECONSTRUCTOR
        /// <summary>
        /// Passes the project, type and assembly straight to EquipmentTypeStandard and stores
        /// nothing here.
        /// </summary>
        public EquipmentTypeProductGenerator(
            IBaseProject project,
            Type type,
            Assembly assembly
        ) : base(project, type, assembly)
        {
        }
        #endregion

        #region PLUGIN -> METHODs publics

        /// <summary>
        /// Each call reads the resource property again instead of caching the object.
        /// </summary>
        public override object Image16
        {
            get
            {
                return Properties.Resources.Equipment_ProductGenerator_16;
            }
        }

        public override object Image32
        {
            get
            {
                return Properties.Resources.Equipment_ProductGenerator_32;
            }
        }

        #endregion
    }
}
