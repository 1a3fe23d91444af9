namespace FENRATRA.Talnedor.Reports
{
    /// <summary>
    /// Interface to the label data of an equipement
    /// </summary>
    public interface IEquipmentReportData :  IReportData
    {
        /// <summary>
        /// Returns the current value for the given watched type.
        /// </summary>
        object GetCurrentValue(ReportCounterTypeInfo type);

        /// <summary>
        /// Adds or removes a type from the values this data source keeps.
        /// </summary>
        void AddWatchedType(ReportCounterTypeInfo watchedType);

        /// <summary>
        /// Remove each type that was added once it is no longer needed.
        /// </summary>
        void RemoveWatchedType(ReportCounterTypeInfo watchedType);
    }
}
