
/*
 * Equipment type that passes its project, type and assembly arguments unchanged to
 * EquipmentTypeStandard and overrides only the type name and two image properties with fixed
 * values, keeping no state of its own.
 */
namespace FENRATRA.Talnedor.Equipment
{
    public class EquipmentTypeCamPusher
        : EquipmentTypeStandard,
            IEquipmentTypeCamPusher
    {
        //
        // Constructors
        //

        public EquipmentTypeCamPusher(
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
                // Constant, so every instance reports the same name whatever project, type or
                // assembly it was built with.
                return "CamPusher";
            }
        }
        public override object Image16
        {
            get
            {
                // Typed as object, so callers must cast to the resource's own type.
                return Properties.Resources.Equipment_Pusher_16;
            }
        }
        public override object Image32
        {
            get
            {
                return Properties.Resources.Equipment_Pusher_32;
            }
        }
    }
}
