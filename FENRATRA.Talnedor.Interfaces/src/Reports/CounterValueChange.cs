namespace FENRATRA.Talnedor.Reports
{
    /// <summary>
    /// Callback for a report counter update
    /// </summary>
    /// <param name="counter"></param>
    public delegate void CounterValueChange(IReportCounter counter);
}
