/*
 * Describes the physics conveyor equipment type. It passes project, type and assembly straight to
 * EquipmentTypeStandard, and adds only the fixed name PhysicsConveyor and the straight-conveyor
 * images for Image16 and Image32.
 */
using System;
using FENRATRA;
using FENRATRA.Talnedor;

namespace FENRATRA.Talnedor.Equipment
{
    /// <summary>
    /// This class represents type of Physics Conveyors
    /// </summary>
    public class EquipmentTypePhysicsConveyor : EquipmentTypeStandard, IEquipmentTypePhysics
    {
        public EquipmentTypePhysicsConveyor(IBaseProject project, Type type, System.Reflection.Assembly assembly) : base(project, type, assembly)
        {}

        public override string TypeName { get { return "PhysicsConveyor"; } }

        public override object Image16 { get { return Properties.Resources.Equipment_StraightConveyor_16; } }

        public override object Image32 { get { return Properties.Resources.Equipment_StraightConveyor_32; } }
    }
}
