namespace FENRATRA.Talnedor.Reports
{
    /// <summary>
    /// Interface to the IST data manager
    /// </summary>
    public interface IISTReportData :  IReportData
    {
        /// <summary>
        /// Gets the Average value for time interval timeFrom -> TimeTo
        /// </summary>
        /// <param name="timeFrom"></param>
        /// <param name="timeTo"></param>
        /// <returns></returns>
        object GetCurrentValue(int? timeFrom, int? timeTo);

    }
}
