namespace FENRATRA.Talnedor.Operator.Runtime
{
    /// <summary>
    /// Alarmstate
    /// </summary>
    public enum AlarmState
    {
        /// <summary>
        /// Acknowledge and still 'On'
        /// </summary>
        OnAcknowledged,
        /// <summary>
        /// Acknowledge and no longer 'On'
        /// </summary>
        OffAcknowledged,
        /// <summary>
        /// Still alarm, not acknowledge
        /// </summary>
        OnUnacknowledged,
        /// <summary>
        /// No more alarm, not acknowledge
        /// </summary>
        OffUnacknowledged,
        // The names the alarm row colours use for the same states.
        Active_Acknowledged = OnAcknowledged,
        InActive_Acknowledged = OffAcknowledged,
        Active_UnAcknowledged = OnUnacknowledged,
        InActive_UnAcknowledged = OffUnacknowledged
    }
}
