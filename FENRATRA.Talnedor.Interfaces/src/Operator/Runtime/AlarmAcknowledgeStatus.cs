namespace FENRATRA.Talnedor.Operator.Runtime
{
    /// <summary>
    /// Alarm acknowledge status
    /// </summary>
    public enum AlarmAcknowledgeStatus
    {
        /// <summary>
        /// Acknowledge
        /// </summary>
        Acknowledged,
        /// <summary>
        /// Not Acknowledgw
        /// </summary>
        NotAcknowledged
    }
}
