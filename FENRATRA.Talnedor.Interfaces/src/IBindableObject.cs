/*
 * Object whose properties can be bound: it keeps an observable collection of bound properties that
 * are looked up, created and removed by property name, raises BoundPropertyChanged, and reads or
 * writes live values.
 */
using System.Collections.ObjectModel;

namespace FENRATRA.Talnedor
{
    public interface IBindableObject
    {
        ObservableCollection<IBoundProperty> BoundProperties { get; }
        IBoundProperty GetBoundProperty(string propertyName);
        IBoundProperty NewBoundProperty(string propertyName);
        void RemoveBoundProperty(string propertyName);

        event BoundPropertyChangedEventHandler BoundPropertyChanged;

        /// <summary>
        /// Returns success as a bool, hands back the value and its quality through out parameters,
        /// and useTagValue defaults to false.
        /// </summary>
        bool GetLiveValue(string propertyName, out object value, out Quality quality, bool useTagValue = false);
        bool SetLiveValue(string propertyName, object value);
        void SubscribeLiveValue(object caller);
        void UnsubscribeLiveValue();
    }
}
