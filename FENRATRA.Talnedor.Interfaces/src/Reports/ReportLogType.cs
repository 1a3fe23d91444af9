namespace FENRATRA.Talnedor.Reports
{
    /// <summary>
    /// Output format used when a report records its data.
    /// </summary>
    public enum ReportLogType
    {
        /// <summary>
        /// Comma seperated value csv
        /// </summary>
        CSV,

        /// <summary>
        /// Simple text file
        /// </summary>
        TXT,

        /// <summary>
        /// SQL Database
        /// </summary>
        SQL,
        Comma_Separated_Values = CSV,
        Text = TXT
    }
}
