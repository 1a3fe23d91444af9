/*
 * Report counter whose single added member is a settable integer Span.
 */
using System;
using System.Windows.Forms;

namespace FENRATRA.Talnedor.Reports
{
    /// <status>Reviewed 28/11/17</status>
    public interface IValueChangeInLastXCounter : IReportCounter
    {
        int Span { get; set; }
    }

}
