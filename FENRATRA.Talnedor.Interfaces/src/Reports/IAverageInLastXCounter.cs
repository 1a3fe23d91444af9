/*
 * Report counter adding a settable integer Span to the base contract.
 */
using System;
using System.Windows.Forms;

namespace FENRATRA.Talnedor.Reports
{
    /// <status>Reviewed 28/11/17</status>
    public interface IAverageInLastXCounter : IReportCounter
    {
        int Span { get; set; }
    }

}
