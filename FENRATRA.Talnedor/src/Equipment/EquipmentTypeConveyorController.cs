using FENRATRA.Talnedor.Properties;
using System;
using System.Reflection;

namespace FENRATRA.Talnedor.Equipment
{
    using FENRATRA.Talnedor.Properties; // before the namespace FENRATRA.Resources
    /// <summary>
    /// Conveyor controller equipment type
    /// </summary>
    public class EquipmentTypeConveyorController :
        EquipmentTypeStandard,
        IEquipmentTypeConveyorController
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="EquipmentTypeConveyorController"/> class.
        /// </summary>
        /// <param name="project">Project.</param>
        /// <param name="type">Type.</param>
        /// <param name="assembly">Assembly.</param>
        public EquipmentTypeConveyorController(
            IBaseProject project,
            Type type, Assembly assembly) : base(project, type, assembly)
        {
        }
        #endregion Constructor




        #region Properties

        /// <summary>
        /// Return the identify string of the object.
        /// </summary>
        public override string TypeName
        {
            get
            {
                // This fixed text is the identity of the type, so changing it changes which
                // objects match this equipment type.
                return "ConveyorController";
            }
        }

        /// <summary>
        /// Get 16x16 image
        /// </summary>
        /// <value>The image16.</value>
        public override object Image16
        {
            get
            {
                // Returns the 16x16 image from the embedded resources. It is exposed as object,
                // and Image32 returns the 32x32 image in the same way.
                return Resources.Equipment_ConveyorController_16;
            }
        }

        /// <summary>
        /// Get 32x32 image
        /// </summary>
        /// <value>The image32.</value>
        public override object Image32
        {
            get
            {
                return Resources.Equipment_ConveyorController_32;
            }
        }
        #endregion Properties
    }
}
