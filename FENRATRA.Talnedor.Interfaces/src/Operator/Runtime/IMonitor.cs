/*
 * Runtime description of one display: id, device name, primary flag, bounds and working area
 * rectangles.
 */
using System.Drawing;

namespace FENRATRA.Talnedor.Operator.Runtime
{
    public interface IMonitor  : IRuntimeObject
    {
        int MonitorId { get;}
        Rectangle Bounds { get; }
        string DeviceName { get; }
        bool Primary { get; }
        Rectangle WorkingArea { get; }
    }
}
