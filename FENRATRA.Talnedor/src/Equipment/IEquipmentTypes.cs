// The equipment type contracts that the standard types of this folder name: each marks the
// type of one kind of equipment; they add nothing to IEquipmentTypeStandard.
namespace FENRATRA.Talnedor
{
    public interface IEquipmentTypeATR : IEquipmentTypeStandard { }
    public interface IEquipmentTypeBasicShape : IEquipmentTypeStandard { }
    public interface IEquipmentTypeCamPusher : IEquipmentTypeStandard { }
    public interface IEquipmentTypeChute : IEquipmentTypeStandard { }
    public interface IEquipmentTypeComposite : IEquipmentTypeStandard { }
    public interface IEquipmentTypeConveyorController : IEquipmentTypeStandard { }
    public interface IEquipmentTypeDiverge : IEquipmentTypeStandard { }
    public interface IEquipmentTypeDiverter : IEquipmentTypeStandard { }
    public interface IEquipmentTypeEStop : IEquipmentTypeStandard { }
    public interface IEquipmentTypeFreeRollerConveyor : IEquipmentTypeStandard { }
    public interface IEquipmentTypeGrid : IEquipmentTypeStandard { }
    public interface IEquipmentTypeHTRTransfer : IEquipmentTypeStandard { }
    public interface IEquipmentTypeHighSpeedDiverter : IEquipmentTypeStandard { }
    public interface IEquipmentTypeLabel : IEquipmentTypeStandard { }
    public interface IEquipmentTypeMerge : IEquipmentTypeStandard { }
    public interface IEquipmentTypePESensor : IEquipmentTypeStandard { }
    public interface IEquipmentTypePath : IEquipmentTypeStandard { }
    public interface IEquipmentTypePhysicsChute : IEquipmentTypeStandard, IEquipmentTypePhysics { }
    public interface IEquipmentTypePhysicsPESensor : IEquipmentTypeStandard, IEquipmentTypePhysics { }
    public interface IEquipmentTypePolyline : IEquipmentTypeStandard { }
    public interface IEquipmentTypeProductGenerator : IEquipmentTypeStandard { }
    public interface IEquipmentTypeRack : IEquipmentTypeStandard { }
    public interface IEquipmentTypeShoeSorter : IEquipmentTypeStandard { }
    public interface IEquipmentTypeVerticalSorter : IEquipmentTypeStandard { }
    public interface IEquipmentTypeXRayMachine : IEquipmentTypeStandard { }
}
