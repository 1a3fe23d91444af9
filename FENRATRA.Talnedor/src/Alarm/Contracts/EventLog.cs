namespace FENRATRA.Talnedor.Alarm.Contracts
{
    /// <summary>
    /// One entry of the client's event log, as the event display names it (its records and
    /// selection are of this type).
    /// </summary>
    public class EventLog : FENRATRA.Talnedor.Operator.Runtime.EventLogEntry
    {
    }
}
