namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Callback that applies a received value, identified by subscriber, component id and property
    /// name. The time is passed as a long.
    /// </summary>
    public interface IItemStateApplyReceiver
    {
        /// <summary> Update the received value to the subscriber Id.</summary>
        /// <param name="subscriberId">The subscriber Id</param>
        /// <param name="componentId">The component Id</param>
        /// <param name="propertyName">The property name</param>
        /// <param name="time">The time of the value</param>
        /// <param name="value">The value</param>
        void ItemStateApply(int subscriberId, long componentId, string propertyName, long time, object value);
    }
}
