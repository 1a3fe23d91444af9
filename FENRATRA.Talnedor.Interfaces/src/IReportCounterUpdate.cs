namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Callback for report counters, notified with the subscriber id and component each time a
    /// value changes.
    /// </summary>
    public interface IReportCounterUpdate
    {
        /// <summary>
        /// Method call on property change
        /// </summary>
        /// <param name="subscriberId">Subscriber Id</param>
        /// <param name="value">Value changed</param>
        void PropertyChange(int subscriberId, long componentId, object value, long time);

    }
}
