
/*
 * Equipment type built the same way as the cam pusher: constructor arguments go straight to
 * EquipmentTypeStandard and the name and image properties return fixed values, but it also
 * overrides HasMetadata.
 */
namespace FENRATRA.Talnedor.Equipment
{
    public class EquipmentTypeShoeSorter
        : EquipmentTypeStandard,
            IEquipmentTypeShoeSorter
    {
        //
        // Constructors
        //

        public EquipmentTypeShoeSorter(
            FENRATRA.IBaseProject project,
            System.Type type,
            System.Reflection.Assembly assembly
        )
            : base(
                project,
                type,
                assembly)
        {

        }

        //
        // Public Properties
        //
        public override string TypeName
        {
            get
            {
                // Constant string, identical for every instance.
                return "ShoeSorter";
            }
        }
        public override object Image16
        {
            get
            {
                return Properties.Resources.Equipment_ShoeSorter_16;
            }
        }
        public override object Image32
        {
            get
            {
                // Returned as object like Image16, so callers cast it themselves.
                return Properties.Resources.Equipment_ShoeSorter_32;
            }
        }
        /// <summary>
        /// Hard-wired true, independent of the project, type or assembly given to the constructor,
        /// so every instance reports that it has metadata.
        /// </summary>
        public override bool HasMetadata { get { return true; } }
    }
}
