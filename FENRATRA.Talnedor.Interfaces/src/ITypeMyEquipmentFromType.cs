using System;
using FENRATRA.Talnedor;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// ITypeEquipment representing a typical Talnedor MyEquipmentType based on another Type.
    /// </summary>
    public interface ITypeMyEquipmentFromType : ITypeMyEquipment
    {
        /// <summary>
        /// Gets the equipment type that this type was built on.
        /// </summary>
        ITypeEquipment BasedOnEquipmentType { get; }

        /// <summary>
        /// XML of the instance this type was built from, kept as a string.
        /// </summary>
        string InstanceXML { get; set; }
    }
}
