/*
 * Defines the Merge equipment type as a standard equipment type that overrides only its name and
 * its two resource images. The constructor adds no logic of its own.
 */
using System;
using System.Reflection;

using FENRATRA;
using FENRATRA.Talnedor;
using FENRATRA.Talnedor.Equipment;

namespace FENRATRA.Talnedor.Equipment
{
    public class EquipmentTypeMerge : EquipmentTypeStandard, IEquipmentTypeMerge
    {
        public EquipmentTypeMerge(IBaseProject project, Type type, Assembly assembly)
            : base(project, type, assembly)
        {
        }

        public override string TypeName
        {
            get
            {
                // This is a constant, so the name does not depend on the project, type or assembly
                // given at construction.
                return "Merge";
            }
        }
        public override object Image16
        {
            get
            {
                return Properties.Resources.Equipment_Merge_16;
            }
        }
        public override object Image32
        {
            get
            {
                return Properties.Resources.Equipment_Merge_32;
            }
        }

    }
}
