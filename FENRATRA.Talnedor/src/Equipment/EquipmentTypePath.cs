/*
 * Describes the path kind of equipment by reusing the standard equipment type and overriding only
 * its type name and its 16- and 32-pixel icons, which come from the project resources.
 */
using System;
using FENRATRA.Talnedor.Properties;


namespace FENRATRA.Talnedor.Equipment
{
    using FENRATRA.Talnedor.Properties; // before the namespace FENRATRA.Resources
    public class EquipmentTypePath : EquipmentTypeStandard, IEquipmentTypePath
    {
        /// <summary>
        /// Adds no state of its own and passes all three arguments straight to the base
        /// constructor.
        /// </summary>
        public EquipmentTypePath(IBaseProject project, Type type, System.Reflection.Assembly assembly)
            : base(project, type, assembly)
        {

        }

        public override string TypeName
        {
            // The name is a fixed string, so every instance reports the same type name.
            get { return "Path"; }
        }

        public override object Image16
        {
            get
            {
                return Resources.Equipment_Path_16;
            }
        }

        public override object Image32
        {
            get
            {
                return Resources.Equipment_Path_32;
            }
        }
    }
}
