using System.ComponentModel;

namespace FENRATRA.Talnedor.Equipment
{
    /// <summary>
    /// Enumeration of tracking mode options for conveyor systems.
    /// </summary>
    public enum TrackingMode
    {
        /// <summary>
        /// None mode - No tracking
        /// </summary>
        [Description("None")]
        None,
        
        /// <summary>
        /// Product Tracking mode
        /// </summary>
        [Description("Product Tracking")]
        Product,
        
        /// <summary>
        /// Presence Tracking mode
        /// </summary>
        [Description("Presence Tracking")]
        Presence
    }
}
