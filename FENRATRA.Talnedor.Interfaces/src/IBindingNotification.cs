/*
 * Live-value contract: subscribe with a caller, unsubscribe, get or set values by property name,
 * and push binding updates that carry an index and a quality.
 */
namespace FENRATRA.Talnedor
{
    public interface IBindingNotification
    {
        void SubscribeLiveValue(object caller);
        void UnsubscribeLiveValue();
        bool SetLiveValue(string propertyName, object value);
        bool GetLiveValue(string propertyName, out object value, out Quality quality, bool useTagValue = false);
        void UpdateBinding(string propertyName, int index, object value, Quality quality);
    }
}
