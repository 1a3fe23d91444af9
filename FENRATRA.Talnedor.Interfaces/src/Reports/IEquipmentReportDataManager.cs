namespace FENRATRA.Talnedor.Reports
{
    /// <summary>
    /// Equipment Report Data Manager
    /// </summary>
    public interface IEquipmentReportDataManager
    {

        /// <summary>
        /// Returns the data for one object and property pair.
        /// </summary>
        IEquipmentReportData GetEquipmentReportData(IBaseObject watchedObject, IWatchableProperty watchedProperty);

    }
}
