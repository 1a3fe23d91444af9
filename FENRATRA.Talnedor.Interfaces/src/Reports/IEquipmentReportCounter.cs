/*
 * Report counter naming a watched object and property, with a read-only WatchedProperty and a
 * settable WatchedType.
 */
using System.Windows.Forms;

namespace FENRATRA.Talnedor.Reports
{
    public interface IEquipmentReportCounter : IReportCounter
    {
        IBaseObject WatchedObject { get; set; }
        string WatchedPropertyName { get; set; }
        IWatchableProperty WatchedProperty { get; }

        ReportCounterTypeInfo WatchedType { get; set; }
    }
}
