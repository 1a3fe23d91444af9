/*
 * One map entry holding a comparer name, a primary tag value and a message.
 */
namespace FENRATRA.Talnedor
{
    public interface IAlarmMessageMapItem
    {
        string AlarmMessageMapComparer { get; set; }

        string PrimaryTagValue { get; set; }

        string Message { get; set; }
    }
}
