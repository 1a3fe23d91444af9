using System;
using System.Reflection;

namespace FENRATRA.Talnedor.Equipment
{
    /// <summary>
    /// Equipment type for basic shapes. It fixes the type name and supplies its icons.
    /// </summary>
    public class EquipmentTypeBasicShape : EquipmentTypeStandard, IEquipmentTypeBasicShape
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="project">Talnedor project reference</param>
        /// <param name="type">Type for object</param>
        /// <param name="assembly">Assembly with the type in of interest</param>
        public EquipmentTypeBasicShape(IBaseProject project, Type type, Assembly assembly)
            : base(project, type, assembly)
        {
        }

        /// <summary>
        /// A fixed name that does not depend on the reflected type.
        /// </summary>
        public override string TypeName
        {
            get { return "BasicShape"; }
        }

        public override object Image16
        {
            get { return Properties.Resources.Equipment_BasicShape_16; }
        }

        public override object Image32
        {
            get { return Properties.Resources.Equipment_BasicShape_32; }
        }
    }
}
