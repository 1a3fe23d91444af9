using System.ComponentModel;

namespace FENRATRA.Talnedor.Equipment
{
    /// <summary>
    /// Enumeration of screening mode options for security and inspection processes.
    /// </summary>
    public enum ScreeningMode
    {
        /// <summary>
        /// Screen and Move mode
        /// </summary>
        [Description("Screen And Move")]
        ScreenAndMove,
        
        /// <summary>
        /// Screen in Place mode
        /// </summary>
        [Description("Screen In Place")]
        ScreenInPlace,
        
        /// <summary>
        /// Screen in Line mode
        /// </summary>
        [Description("Screen In Line")]
        ScreenInLine
    }
}
