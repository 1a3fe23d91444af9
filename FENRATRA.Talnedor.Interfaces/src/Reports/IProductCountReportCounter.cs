using System.Windows.Forms;

namespace FENRATRA.Talnedor.Reports
{
    /// <summary>
    /// Users these items to return live product infomation
    /// </summary>
    /// <status>Reviewed 28/11/17</status>
    public interface IProductCountReportCounter : IReportCounter
    {
       /// <summary>
       /// Selects which calculation the data source returns.
       /// </summary>
       ReportCounterCalculationType CalculationType {get; set;}
    }

}
