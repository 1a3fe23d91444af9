using System;

namespace FENRATRA.Talnedor.Operator.Runtime
{
    /// <summary>
    /// Alarm user properties dto
    /// </summary>
    public interface IUserPropertyDto
    {
        /// <summary>
        /// Note: this is internal client id, not alarm runtime ID.
        /// </summary>
        int AlarmId { get; set; }
        /// <summary>
        /// ID of the User Defined Property
        /// </summary>
        Guid UserPropertyId { get; set; }
        /// <summary>
        /// Name of the User Defined Property
        /// </summary>
        string Name { get; set; }
        /// <summary>
        /// Value of the User Defined Property from the alarm trigger
        /// </summary>
        string Value { get; set; }
        /// <summary>
        /// ID of the alarm trigger from the alarm
        /// </summary>
        Guid AlarmTriggerId { get; set; }
    }
}
