/*
 * Report counter with nullable integer TimeFrom and TimeTo bounds.
 */
using System.Windows.Forms;

namespace FENRATRA.Talnedor.Reports
{
    public interface IISTReportCounter : IReportCounter
    {
        int? TimeFrom { get; set; }
        int? TimeTo { get; set; }
    }
}
