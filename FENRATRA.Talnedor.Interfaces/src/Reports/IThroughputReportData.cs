namespace FENRATRA.Talnedor.Reports
{
    /// <summary>
    /// Interface to throughput data manager
    /// </summary>
    public interface IThroughputReportData :  IReportData
    {
        /// <summary>
        /// Returns throughput under the given calculation.
        /// </summary>
        object GetCurrentValue(ReportCounterCalculationType type);
    }
}
