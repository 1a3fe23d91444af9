using System;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// ICounterType Interface
    /// </summary>
    public interface ICounterType
    {
        /// <summary>
        /// The name of the counter type
        /// </summary>
        string DisplayName { get; set; }
        /// <summary>
        /// The description of the counter type
        /// </summary>
        string Description { get; set; }
        /// <summary>
        /// The type of the counter
        /// </summary>
        Type Type { get; set; }
    }
}
