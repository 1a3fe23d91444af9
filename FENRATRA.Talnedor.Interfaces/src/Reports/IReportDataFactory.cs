namespace FENRATRA.Talnedor.Reports
{
    /// <summary>
    /// Factory to report data readers
    /// </summary>
    public interface IReportDataFactory
    {
        /// <summary>
        /// Returns the report data reader for equipment data
        /// </summary>
        IEquipmentReportDataManager GetEquipmentReportDataManager();

        /// <summary>
        /// Returns the report data reader for IST data
        /// </summary>
        IISTReportData GetIstReportData();

        /// <summary>
        /// Returns the report data reader for throughput data
        /// </summary>
        IThroughputReportData GetThroughputReportData();

        /// <summary>
        /// Returns the report data reader for product count data
        /// </summary>
        IProductCountReportData GetProductCountReportData();
    }
}
