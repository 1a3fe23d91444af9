using System;

namespace FENRATRA.Talnedor.Equipment
{
    /// <summary>
    /// Represents the runtime status of equipment components.
    /// These flags indicate whether equipment is running or blocked during operation.
    /// </summary>
    [Flags]
    public enum Status : ushort
    {
        /// <summary>
        /// Indicates that the component is running.
        /// </summary>
        Running = 1,
        
        /// <summary>
        /// Indicates that the component is blocked.
        /// </summary>
        Blocked = 2
    }
}
