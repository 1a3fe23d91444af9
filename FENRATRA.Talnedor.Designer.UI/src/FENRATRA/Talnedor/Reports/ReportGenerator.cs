/*
 * Builds report objects and their counters for a project through one shared instance. CreateReport
 * asks the project's report collection for a new report and sets its name, title, log format, file
 * path, recording flag and graph type. CreateCounter adds a counter of the given type to a report
 * and attaches one watchable-data object that watches the named property.
 */
using System.Drawing;
using FENRATRA.Attributes;

namespace FENRATRA.Talnedor.Reports
{
    /// <summary>
    /// Creates reports and their counters
    /// </summary>
    public sealed class ReportGenerator
    {
        /// <summary>
        /// The only instance, since the constructor is private.
        /// </summary>
        public static readonly ReportGenerator Generator;

        static ReportGenerator()
        {
            Generator = new ReportGenerator();
        }

        private ReportGenerator()
        {
        }

        public IReport CreateReport(ISym3Project project, string name, string title, bool generateCSV, ReportLogType logType, ReportGraphType graphType, string filePath)
        {
            IReport report = ((IBaseManagerCollection)project.Reports).New() as IReport;
            report.Name = name;
            report.Title = title;
            report.LogFormat = logType;
            report.FilePath = filePath;
            // The generateCSV argument is stored as the report's Recording flag.
            report.Recording = generateCSV;
            report.GraphType = graphType;
            return report;
        }

        public IReportCounter CreateCounter(IReport report, CounterType type, string name, int strokeWidth, Color strokeColor, string propertyName)
        {
            IReportCounter counter = report.NewCounter(type);
            counter.Name = name;
            counter.StrokeColor = strokeColor;
            counter.StrokeThickness = strokeWidth;

            // The watched object is created for the report's own project. The same property name
            // serves as both its unmanaged name and its watched property name.
            IWatchableData watchedData = Talnedor.Factory.CreateWatchableDataObject(report.BaseProject);
            watchedData.UnmanagedName = watchedData.WatchedPropertyName = propertyName;
            watchedData.WatchedType = Sym3WatchableType.Property;
            counter.AddWatchedDataObject(watchedData);

            return counter;
        }
    }
}
