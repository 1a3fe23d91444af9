using System.Reflection;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Standard equipment types carry the assembly and the full class name that define the
    /// component's class.
    /// </summary>
    public interface IEquipmentTypeStandard : ITypeEquipment
    {
        /// <summary> Gets component assembly.</summary>
        Assembly ComponentAssembly { get; }
        /// <summary> Gets the full component class type.</summary>
        string FullClassType { get; }
    }
}
