/*
 * Defines the Diverge equipment type on top of the standard one and changes only its name and its
 * two images. Construction and all other behaviour come unchanged from the base class.
 */
using System;
using System.Reflection;

using FENRATRA;
using FENRATRA.Talnedor;
using FENRATRA.Talnedor.Equipment;

namespace FENRATRA.Talnedor.Equipment
{
    public class EquipmentTypeDiverge : EquipmentTypeStandard, IEquipmentTypeDiverge
    {
        public EquipmentTypeDiverge(IBaseProject project, Type type, Assembly assembly)
            : base(project, type, assembly)
        {
        }

        public override string TypeName
        {
            get
            {
                // This is a fixed literal, so every instance reports "Diverge" whatever type or
                // assembly it was built with.
                return "Diverge";
            }
        }
        public override object Image16
        {
            get
            {
                return Properties.Resources.Equipment_Diverge_16;
            }
        }
        public override object Image32
        {
            get
            {
                return Properties.Resources.Equipment_Diverge_32;
            }
        }

    }
}
