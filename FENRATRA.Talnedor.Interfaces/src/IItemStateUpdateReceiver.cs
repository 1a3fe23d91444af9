namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Callback that reports an updated value. It has the same signature as
    /// IItemStateApplyReceiver.ItemStateApply.
    /// </summary>
    public interface IItemStateUpdateReceiver
    {
        /// <summary> Callback for updating the received value to the subscriber Id.</summary>
        /// <param name="subscriberId">The subscriber Id </param>
        /// <param name="componentId">The component Id </param>
        /// <param name="propertyName">The property name </param>
        /// <param name="time">The time </param>
        /// <param name="value">The value </param>
        void ItemStateUpdate(int subscriberId, long componentId, string propertyName, long time, object value);
    }
}
