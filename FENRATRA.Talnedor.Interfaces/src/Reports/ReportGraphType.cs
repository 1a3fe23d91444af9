namespace FENRATRA.Talnedor.Reports
{

    /// <summary>
    /// How the data will be displayed on the graph level
    /// </summary>
    public enum ReportGraphType
    {
        /// <summary>
        /// Draw a simple line in the graph, joining all data points together
        /// </summary>
        Line,

        /// <summary>
        /// Draw a bar at each data points on the graph 
        /// </summary>
        Column,
        X_Is_Time = Line,
        XY_Scatter = Column
    }
}
