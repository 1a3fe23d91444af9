namespace FENRATRA.Talnedor.Reports
{
    /// <summary>
    /// Interface to report data
    /// </summary>
    public interface IReportData
    {
        /// <summary>
        /// Clear the data gathered if any
        /// </summary>
        void ClearData();

        /// <summary>
        /// Notifies data source that the simulation has just began
        /// </summary>
        /// <param name="startTime"></param>
        void SimulationStarted(long startTime);
    }

}
