using System.ComponentModel;

namespace FENRATRA.Talnedor.Equipment
{
    /// <summary>
    /// Specifies the different reading modes used to determine the read rate
    /// </summary>
    public enum ReadMode
    {
        /// <summary>
        /// Use Barcode Scanner Read Rate
        /// </summary>
        [Description("Use Barcode Scanner Read Rate")]
        UseATRReadRate,
        
        /// <summary>
        /// Use Product Read Rate
        /// </summary>
        [Description("Use Product Read Rate")]
        UseUnitReadRate,
        
        /// <summary>
        /// Use Combine Read Rate
        /// </summary>
        [Description("Use Combine Read Rate")]
        UseCombineReadRate,   
    }
}
