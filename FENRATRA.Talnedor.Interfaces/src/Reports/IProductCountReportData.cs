/*
 * Product count data source returning a value per calculation type.
 */
namespace FENRATRA.Talnedor.Reports
{
    public interface IProductCountReportData: IReportData
    {
        object GetCurrentValue(ReportCounterCalculationType type);
    }

}
