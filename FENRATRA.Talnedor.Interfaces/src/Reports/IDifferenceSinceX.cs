using System;

namespace FENRATRA.Talnedor.Reports
{
    /// <summary>
    /// Report counter that calculates the value last value - value since X secs
    /// </summary>
    public interface IDifferenceSinceX : IReportCounter
    {
        /// <summary>
        /// How far back the earlier value is taken, the X in the interface name.
        /// </summary>
        int Span { get; set; }
    }
}
