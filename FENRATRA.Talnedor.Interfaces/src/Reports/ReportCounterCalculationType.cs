namespace FENRATRA.Talnedor.Reports
{
    /// <summary>
    /// Enumeration of calculation types for report counters
    /// </summary>
    public enum ReportCounterCalculationType
    {
        /// <summary>
        /// Returns the last value recorded
        /// </summary>
        LastValue,

        /// <summary>
        /// The average value during the period
        /// </summary>
        Average,

        /// <summary>
        /// The peak value during the period
        /// </summary>
        Peak,

        /// <summary>
        /// The Average value since the last start of the data source (ie: start of a simulation or a new day)
        /// </summary>
        AverageSinceStart,

        /// <summary>
        /// The Peak value since the last start of the data source (ie: start of a simulation or a new day)
        /// </summary>
        PeakSinceStart,

        /// <summary>
        /// Gets the sum of all values since the start
        /// </summary>
        SumAll,

        /// <summary>
        /// Calculates the last value - the first value from the last X secs
        /// </summary>
        Difference
    }

}
