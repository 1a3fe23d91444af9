namespace FENRATRA.Talnedor.Operator.Runtime
{
    /// <summary>
    /// Enumerates the different status of an alarm
    /// </summary>
    public enum AlarmStatus
    {
        /// <summary>
        /// Raised while the alarm condition is still present.
        /// </summary>
        On,
        /// <summary>
        /// The alarm condition has cleared; acknowledgement is tracked separately.
        /// </summary>
        Off
    }
}
