using System;
using System.Reflection;
using FENRATRA.Talnedor.Attributes;
using FENRATRA.Talnedor.Properties;

namespace FENRATRA.Talnedor.Equipment
{
    using FENRATRA.Talnedor.Properties; // before the namespace FENRATRA.Resources
    /// <summary>
    /// Class that represents a physics PESensor type of equipment in the structure of a project.
    /// </summary>
    public class EquipmentTypePhysicsPESensor : EquipmentTypeStandard, IEquipmentTypePhysicsPESensor
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="project">Object of IBaseProject that is related to current type of equipment.</param>
        /// <param name="type">Type of an assembly that defines type of equipment.</param>
        /// <param name="assembly">Assembly that defines type of equipment.</param>
        public EquipmentTypePhysicsPESensor(IBaseProject project, Type type, Assembly assembly) : base(project, type, assembly)
        {
        }

		/// <inheritdoc/>
        public override string TypeName
        {
            // Returns the sensor's own type name constant, so the toolbox entry and the placed
            // sensor report the same type.
            get { return PhysicsPESensor.TYPE_NAME; }
        }

		/// <inheritdoc/>
        public override object Image16
        {
            get
            {
                // The 16 and 32 pixel icons are the same resources the sensor instance returns,
                // keeping the toolbox and the project tree in step.
                return Resources.Equipment_PESensor_16;
            }
        }

		/// <inheritdoc/>
        public override object Image32
        {
            get
            {
                return Resources.Equipment_PESensor_32;
            }
        }
    }
}
