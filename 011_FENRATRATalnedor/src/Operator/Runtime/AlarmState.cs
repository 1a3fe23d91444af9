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
        OffUnacknowledged
    }
}
