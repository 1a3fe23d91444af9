using System.ComponentModel;

namespace FENRATRA.Talnedor.Equipment
{
    /// <summary>
    /// Enumeration of possible screening data outcomes for security and inspection processes.
    /// </summary>
    public enum ScreeningData
    {
        /// <summary>
        /// No screening data available
        /// </summary>
        [Description("No Data")]
        NoData,
        
        /// <summary>
        /// Item has been cleared during screening
        /// </summary>
        [Description("Cleared")]
        Cleared,
        
        /// <summary>
        /// Item has been rejected during screening
        /// </summary>
        [Description("Rejected")]
        Rejected,
        
        /// <summary>
        /// Screening operation timed out before completion
        /// </summary>
        [Description("Timeout")]
        Timeout,
        
        /// <summary>
        /// Item was skipped during screening process
        /// </summary>
        [Description("Skipped")]
        Skipped,
        
        /// <summary>
        /// Item classified as a threat during screening
        /// </summary>
        [Description("Threat")]
        Threat
    }
}
