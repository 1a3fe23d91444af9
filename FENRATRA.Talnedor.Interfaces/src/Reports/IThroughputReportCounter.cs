/*
 * Report counter with a settable calculation type, e.g. LastValue or Average.
 */
using System.Windows.Forms;

namespace FENRATRA.Talnedor.Reports
{
    public interface IThroughputReportCounter : IReportCounter
    {
        ReportCounterCalculationType CalculationType { get; set; }
    }
}
