/*
 * Subscribers implement IPropertyChangeSubscriber. SubscribeToPropertyChange returns an int id
 * that UnsubscribeToPropertyChange takes together with the watch type. Sim-time subscriptions are
 * removed by passing the same callback and interval.
 */
using System;

namespace FENRATRA.Talnedor
{
    public interface IPropertyChangeSubscriber
    {
        void PropertyChange(int subscriberId, long componentId, Object value, long time);
    }

    public interface IPropertyChangeManager : IDisposable
    {
        void SubscribeSimTimeChange(SimTimeElapsed Callback, ElapseTimeInterval interval);
        void UnSubscribeSimTimeChange(SimTimeElapsed Callback, ElapseTimeInterval interval);
        int SubscribeToPropertyChange(IPropertyChangeSubscriber counter, long componentID, string componentTypeName, string propertyName, FENRATRA.Attributes.Sym3WatchableType type);
        void UnsubscribeToPropertyChange(int subscriptionId, FENRATRA.Attributes.Sym3WatchableType type);
    }
}
