/*
 * Report counter extending the base contract with a settable integer Span.
 */
using System;
using System.Windows.Forms;

namespace FENRATRA.Talnedor.Reports
{
    /// <status>Reviewed 28/11/17</status>
    public interface IPeakInLastXCounter : IReportCounter
    {
        int Span { get; set; }
    }
}
