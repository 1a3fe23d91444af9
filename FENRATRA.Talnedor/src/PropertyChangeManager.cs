using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using System.Windows.Forms;

using FENRATRA.Talnedor;
using FENRATRA.Attributes;
using FENRATRA.Talnedor.Interfaces;

namespace FENRATRA.Talnedor.Reports
{
    /// <summary>
    /// This class collects SIM property changes and dispatch them back in order to not spam the result collectors
    /// </summary>
    internal class PropertyChangeManager : Control, IPropertyChangeManager, IItemStateApplyReceiver, IItemStateUpdateReceiver, IUserPropertyUpdateReceiver, ISimualtionElapsedReceiver, ISystemPropertyUpdateReceiver
    {
        #region Private Members

        /// <summary>
        /// Reference to the current project
        /// </summary>
        protected ISym3Project m_Project;

        /// <summary>
        /// Timer dispatching the cached system property updates
        /// </summary>
        private System.Timers.Timer m_PropertyUpdateTimer;
        /// <summary>
        /// Set when system property updates are waiting to be dispatched
        /// </summary>
        private bool m_UpdateSystemProperty;

        /// <summary>
        /// Item Apply update subscription list
        /// </summary>
        protected Dictionary<int, Subscriber> m_ItemStateApplicatorUpdates = new Dictionary<int, Subscriber>();
        /// <summary>
        /// Item State value update subscription list
        /// </summary>
        protected Dictionary<int, Subscriber> m_ItemStateValueUpdates = new Dictionary<int, Subscriber>();
        /// <summary>
        /// User Or other State value update subscription list
        /// </summary>
        protected Dictionary<int, Subscriber> m_UserAndSystemPropertiesUpdates = new Dictionary<int, Subscriber>();
        /// <summary>
        /// System property manager location
        /// </summary>
        protected Dictionary<int, string> m_SystemPropertyManagerUpdates = new Dictionary<int, string>();

        /// <summary>
        /// Event guns
        /// </summary>
        private Dictionary<ElapseTimeInterval, SimTimeElapsed> m_ElapseTimes = new Dictionary<ElapseTimeInterval, SimTimeElapsed>();
        /// <summary>
        /// Keeps the observer's subscription id per interval so the last unsubscribe can release
        /// it.
        /// </summary>
        private Dictionary<ElapseTimeInterval, int> m_ElapseTimesSubscriptionId = new Dictionary<ElapseTimeInterval, int>();

        /// <summary>
        /// The cached property event arguments
        /// </summary>
        private ConcurrentDictionary<int, SystemPropertyUpdateArgs> m_SystemPropertyUpdateEvents = new ConcurrentDictionary<int, SystemPropertyUpdateArgs>();
        /// <summary>
        /// System property updates are batched and applied at most about ten times per second.
        /// </summary>
        private double m_PropertyUpdateIntervalMS = 100.0;


        private event SimTimeElapsed OneSecondElapse;
        private event SimTimeElapsed TwoSecondsElapse;
        private event SimTimeElapsed FifteenSecondsElapse;
        private event SimTimeElapsed ThirtySecondsElapse;
        private event SimTimeElapsed OneMinuteElapse;

        protected ISimulationContext SimulationContext
        {
            get
            {
                if (m_Project == null)
                {
                    return null;
                }
                // Assumes the project is a Sym3BaseProject; any other implementation makes the
                // cast yield null and the member access throw.
                return (m_Project as Sym3BaseProject).SimulationContext;
            }
        }
        #endregion

        #region Public Functions

        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="project"></param>
        public PropertyChangeManager(ISym3Project project)
        {
            m_Project = project;
            // Event fields are null while they have no handler, so each entry starts null; the
            // dictionary, not the event field, holds the delegates from then on.
            m_ElapseTimes.Add(ElapseTimeInterval.OneSeconde, OneSecondElapse);
            m_ElapseTimes.Add(ElapseTimeInterval.TwoSeconds, TwoSecondsElapse);
            m_ElapseTimes.Add(ElapseTimeInterval.FifteenSecond, FifteenSecondsElapse);
            m_ElapseTimes.Add(ElapseTimeInterval.ThirtySecond, ThirtySecondsElapse);
            m_ElapseTimes.Add(ElapseTimeInterval.OneMinute, OneMinuteElapse);

            // create Handle
            CreateHandle();

            // create Timer
            m_PropertyUpdateTimer = new System.Timers.Timer(m_PropertyUpdateIntervalMS);
            // System.Timers.Timer raises Elapsed on a thread-pool thread, so the handler must
            // marshal to the UI thread.
            m_PropertyUpdateTimer.Elapsed += PropertyUpdateTimerElapsed;
            m_PropertyUpdateTimer.Enabled = false;

            if (m_Project != null)
            {
                m_Project.OnSimulationStateChanged += OnSimulationStateChanged;
            }
        }

        /// <summary>
        /// Release resources and stop listening to the project
        /// </summary>
        public void Dispose()
        {
            base.Dispose();
            if (m_Project != null)
            {
                m_Project.OnSimulationStateChanged -= OnSimulationStateChanged;
            }
        }

        #region Property Update listen

        /// <summary>
        /// General purpose property update  with SysmMultObject stored in a Custom Tag Table
        /// </summary>
        /// <param name="subscriberId"></param>
        /// <param name="componentId"></param>
        /// <param name="propertyName"></param>
        /// <param name="time"></param>
        /// <param name="value"></param>
        public void UserPropertyUpdate(int subscriberId, long componentId, string propertyName, long time, object value)
        {
            // BeginInvoke needs the window handle created in the constructor; the call returns at
            // once and the update is handled later, in posting order, on the UI thread.
            if (InvokeRequired)
            {
                // We're on a worker thread; marshal the call to the user interface thread.
                BeginInvoke(new GeneralPropertyUpdate(UserPropertyUpdate), new object[] { subscriberId, componentId, propertyName, time, value });
            }
            else
            {
                if (m_UserAndSystemPropertiesUpdates.ContainsKey(subscriberId))
                {
                    Subscriber subscriber = m_UserAndSystemPropertiesUpdates[subscriberId];
                    // A ComponentId of 0 means the subscriber takes changes from any component;
                    // otherwise only the matching component gets through.
                    if ((subscriber.ComponentId == 0) || (subscriber.ComponentId == componentId))
                    {
                        m_UserAndSystemPropertiesUpdates[subscriberId].Counter.PropertyChange(subscriberId, componentId, value, time);
                    }
                }
            }
        }

        /// <summary>
        /// General purpose property update  with SysmMultObject stored in the item state
        /// </summary>
        /// <param name="subscriberId"></param>
        /// <param name="componentId"></param>
        /// <param name="propertyName"></param>
        /// <param name="time"></param>
        /// <param name="value"></param>
        public void ItemStateUpdate(int subscriberId, long componentId, string propertyName, long time, object value)
        {
            if (InvokeRequired)
            {
                // We're on a worker thread; marshal the call to the user interface thread.
                BeginInvoke(new GeneralPropertyUpdate(ItemStateUpdate), new object[] { subscriberId, componentId, propertyName, time, value });
            }
            else
            {
                if (m_ItemStateValueUpdates.ContainsKey(subscriberId))
                {
                    Subscriber subscriber = m_ItemStateValueUpdates[subscriberId];
                    if ((subscriber.ComponentId == 0) || (subscriber.ComponentId == componentId))
                    {
                        m_ItemStateValueUpdates[subscriberId].Counter.PropertyChange(subscriberId, componentId, value, time);
                    }
                }
            }
        }

        /// <summary>
        /// General purpose property update with SysmMultObject stored in the item state
        /// </summary>
        /// <param name="subscriberId"></param>
        /// <param name="propertyName"></param>
        /// <param name="time"></param>
        /// <param name="value"></param>
        public void ItemStateApply(int subscriberId, long componentId, string propertyName, long time, object value)
        {
            if (InvokeRequired)
            {
                // We're on a worker thread; marshal the call to the user interface thread.
                BeginInvoke(new GeneralPropertyUpdate(ItemStateApply), new object[] { subscriberId, componentId, propertyName, time, value });
            }
            else
            {
                if (m_ItemStateApplicatorUpdates.ContainsKey(subscriberId))
                {
                    Subscriber subscriber = m_ItemStateApplicatorUpdates[subscriberId];
                    if ((subscriber.ComponentId == 0) || (subscriber.ComponentId == componentId))
                    {
                        m_ItemStateApplicatorUpdates[subscriberId].Counter.PropertyChange(subscriberId, componentId, value, time);
                    }
                }
            }
        }

        public void SubscribeSimTimeChange(SimTimeElapsed Callback, ElapseTimeInterval interval)
        {
            // Only the first callback for an interval opens an observer subscription; later ones
            // just join the delegate chain.
            if (m_ElapseTimes[interval] == null)
            {
                // Subscribe to the time interval
                var futureObserver = SimulationContext.FutureObserver;
                m_ElapseTimesSubscriptionId[interval] = futureObserver.SubscribeToSimTimeChange(this, interval);
            }

            // Combining onto null gives a single-callback delegate, so the first subscriber needs
            // no special case.
            m_ElapseTimes[interval] += Callback;
        }
        public void UnSubscribeSimTimeChange(SimTimeElapsed Callback, ElapseTimeInterval interval)
        {
            m_ElapseTimes[interval] -= Callback;
            // When the last callback leaves, the chain becomes null and the observer subscription
            // for that interval is released.
            if (m_ElapseTimes[interval] == null)
            {
                // Unsubscribe to the time interval
                SimulationContext.FutureObserver.UnsubscribeToSimTimeChange(m_ElapseTimesSubscriptionId[interval]);
            }
        }

        #endregion
        #endregion
        #region Public Calllback

        /// <summary>
        /// Subscribe to a property change
        /// </summary>
        /// <param name="counter"></param>
        /// <param name="componentId"></param>
        /// <param name="propertyName"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public int SubscribeToPropertyChange(IPropertyChangeSubscriber counter, long componentID, string componentTypeName, string propertyName, Sym3WatchableType type)
        {
            // Returns -1 when there is no running context to subscribe to; callers must treat -1
            // as "not subscribed".
            if ((m_Project == null) || (SimulationContext == null) || (SimulationContext.FutureObserver == null))
            {
                return (-1);
            }
            IObserver futureObserver = SimulationContext.FutureObserver;
            Subscriber subscriber = new Subscriber() { PropertyName = propertyName, Counter = counter, TypeName = componentTypeName, SubscriptionType = type, ComponentId = componentID };
            // Stays -1 and nothing is stored when the type matches none of the branches below.
            int subscriptionId = -1;
            if (type == Sym3WatchableType.ItemStateApply)
            {

                subscriptionId = futureObserver.SubscribeToItemStateApply(this, componentID, componentTypeName, propertyName);
                subscriber.SubscriptionId = subscriptionId; ;
                m_ItemStateApplicatorUpdates[subscriptionId] = subscriber;
            }
            else if (type == Sym3WatchableType.ItemStateUpdate)
            {
                subscriptionId = futureObserver.SubscribeToItemStateUpdate(this, componentID, componentTypeName, propertyName);
                subscriber.SubscriptionId = subscriptionId; ;
                m_ItemStateValueUpdates[subscriptionId] = subscriber;
            }
            else if(type ==  Sym3WatchableType.CustomProperty)
            {
                subscriptionId = futureObserver.SubscribeToItemStatUserPropertyUpdate(this, componentID, componentTypeName, propertyName);
                subscriber.SubscriptionId = subscriptionId; ;
                m_UserAndSystemPropertiesUpdates[subscriptionId] = subscriber;
            }
            else if(type == Sym3WatchableType.SystemProperty)
            {
                // System property subscriptions share the dictionary with custom properties;
                // SubscriptionType tells them apart when unsubscribing.
                subscriptionId = futureObserver.SubscribeToSystemPropertyUpdate(this, propertyName);
                subscriber.SubscriptionId = subscriptionId; ;
                m_UserAndSystemPropertiesUpdates[subscriptionId] = subscriber;
            }

            return (subscriptionId);
        }

        /// <summary>
        /// Unsubscribe from a property change
        /// </summary>
        /// <param name="subscriptionId"></param>
        /// <param name="type"></param>
        public void UnsubscribeToPropertyChange(int subscriptionId, Sym3WatchableType type)
        {
            IObserver futureObserver = null;
            if ((m_Project != null) && (SimulationContext != null) && (SimulationContext.FutureObserver != null))
            {
                futureObserver = SimulationContext.FutureObserver;
            }
            if (type == Sym3WatchableType.ItemStateApply)
            {
                if (futureObserver != null)
                {
                    futureObserver.UnsubscribeToItemStateApply((int)subscriptionId);
                }
                m_ItemStateApplicatorUpdates.Remove(subscriptionId);
            }
            else if (type == Sym3WatchableType.ItemStateUpdate)
            {
                if (futureObserver != null)
                {
                    futureObserver.UnsubscribeToItemStateUpdate((int)subscriptionId);
                }
                m_ItemStateValueUpdates.Remove(subscriptionId);
            }
            else
            {
                // Both kinds live in one dictionary, so the stored subscriber decides which
                // observer call releases the id.
                if (m_UserAndSystemPropertiesUpdates.TryGetValue(subscriptionId, out Subscriber subscriber))
                {
                    if (futureObserver != null)
                    {
                        if (subscriber.SubscriptionType == Sym3WatchableType.SystemProperty)
                        {
                            futureObserver.UnsubscribeToSystemPropertyUpdate((int)subscriptionId);
                        }
                        else
                        {
                            futureObserver.UnsubscribeToItemStatUserPropertyUpdate((int)subscriptionId);
                        }
                    }
                    m_UserAndSystemPropertiesUpdates.Remove(subscriptionId);
                }
            }
        }
        /// <summary>
        /// Sim Time have elapsed
        /// </summary>
        /// <param name="time"></param>
        public void OnSimTimeElapsed(long time, ElapseTimeInterval interval)
        {
            if (InvokeRequired)
            {
                // We're on a worker thread; marshal the call to the user interface thread.
                BeginInvoke(new SimTimeElapsedUpdate(OnSimTimeElapsed), new object[] { time, interval });
            }
            else
            {
                // The null check covers an interval whose last callback has already been removed.
                m_ElapseTimes[interval]?.Invoke(time, interval);
            }
        }
        /// <summary>
        /// Called by System Property Manager to update SPs
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="value"></param>
        /// <param name="time"></param>
        public void OnSystemPropertyUpdate(int subscriberId, string propertyName, object value, long time)
        {
            // Keeps only the latest update per subscriber, so several updates within one timer
            // tick collapse into one and the intermediate values are never dispatched.
            m_SystemPropertyUpdateEvents.AddOrUpdate(subscriberId, new SystemPropertyUpdateArgs(subscriberId, propertyName, value, time),
                    (key, existingEvent) =>
                    {
                        existingEvent.PropertyName = propertyName;
                        existingEvent.Value = value;
                        existingEvent.Time = time;
                        return existingEvent;
                    });
            // Raised after the cache write so the timer that sees the flag also finds the entry;
            // the handler clears the flag before scheduling the dispatch.
            m_UpdateSystemProperty = true;
        }
        #endregion

        #region Private Events
        private void OnSimulationStateChanged(ISym3Project project, SimulationRunningState previousState, DateTime time)
        {
            // Clean up existing Property events
            if (previousState == SimulationRunningState.Stoped)
            {
                m_SystemPropertyUpdateEvents.Clear();
                if (m_Project.SystemProperties != null)
                {
                    foreach (var sysProperty in m_Project.SystemProperties.GetSystemProperties())
                    {
                        int key = SimulationContext.FutureObserver.SubscribeToSystemPropertyUpdate(this, sysProperty.Name);
                        m_SystemPropertyManagerUpdates.Add(key, sysProperty.Name);
                    }
                }
                // Start Timer
                m_PropertyUpdateTimer.Enabled = true;
            }
            // The project's current state is checked separately, so a switch that ends in Stoped
            // always stops the timer and releases the subscriptions.
            if (project.SimulationState == SimulationRunningState.Stoped)
            {
                // Stop Timer
                m_PropertyUpdateTimer.Enabled = false;

                if ((SimulationContext != null) && (SimulationContext.FutureObserver != null))
                {
                    if (m_SystemPropertyManagerUpdates != null)
                    {
                        foreach (int key in m_SystemPropertyManagerUpdates.Keys)
                        {
                            SimulationContext.FutureObserver.UnsubscribeToSystemPropertyUpdate(key);
                        }
                        m_SystemPropertyManagerUpdates.Clear();
                    }
                }
                m_SystemPropertyUpdateEvents.Clear();
            }
        }

        private void m_Project_OnSimulationContextChanged(ISym3Project project)
        {
            foreach (var sysProperty in m_Project.SystemProperties.GetSystemProperties())
            {
                SimulationContext.FutureObserver.SubscribeToSystemPropertyUpdate(this, sysProperty.Name);
            }
        }

        /// <summary>
        /// Timer callback for a bunch of events... called every fixed amount of time
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void PropertyUpdateTimerElapsed(object sender, System.Timers.ElapsedEventArgs args)
        {
            // check for major Events
            if (m_UpdateSystemProperty == true)
            {
                // Cleared before dispatching so updates arriving during the UI-thread work raise
                // it again and are picked up by the next tick.
                m_UpdateSystemProperty = false;
                this.BeginInvoke(new Action(() =>
                {
                    UpdateSystemProperties();
                }));
            }
        }

        #endregion

        #region Private function

        /// <summary>
        /// Update all System Properties
        /// </summary>
        private void UpdateSystemProperties()
        {
            // Snapshots the keys so the worker thread can keep adding to the cache during the
            // loop; each entry is taken out of the cache as it is dispatched.
            foreach (int key in m_SystemPropertyUpdateEvents.Keys.ToList())
            {
                if (!m_SystemPropertyUpdateEvents.TryRemove(key, out SystemPropertyUpdateArgs eventArg))
                {
                    continue;
                }
                // Check if some one is watching it. If yet call the watcher instead
                if ((m_UserAndSystemPropertiesUpdates.ContainsKey(eventArg.SubscriberId)))
                {
                    var subscriber = m_UserAndSystemPropertiesUpdates[eventArg.SubscriberId];
                    if ((subscriber.SubscriptionType == Sym3WatchableType.SystemProperty) && (subscriber.PropertyName == eventArg.PropertyName))
                    {
                        subscriber.Counter.PropertyChange(eventArg.SubscriberId, 0, eventArg.Value, eventArg.Time);
                    }
                    // Skips the model write even when the type or name does not match.
                    continue;
                }

                var systemProperty = m_Project.SystemProperties.GetSystemProperty(eventArg.PropertyName);
                if (systemProperty != null)
                {
                    // Notification is suspended so writing the simulated value back does not raise
                    // a change that would be treated as a user edit.
                    systemProperty.SuspendUpdateNotification = true;
                    systemProperty.Value = eventArg.Value;
                    systemProperty.SuspendUpdateNotification = false;
                }
            }
        }

        #endregion

        public class Subscriber
        {
            public string TypeName { get; set; }
            public string PropertyName { get; set; }

            /// <summary>
            /// Subscription Instance ID
            /// </summary>
            public long SubscriptionId { get; set; }

            /// <summary>
            /// Subscribed to component ID
            /// </summary>
            public long ComponentId { get; set; }

            public IPropertyChangeSubscriber Counter { get; set; }
            public Sym3WatchableType SubscriptionType { get; set; }
        }

        public class SystemPropertyUpdateArgs
        {
            public object Value { get; set; }

            public string PropertyName { get; set; }
            public int SubscriberId { get; set; }
            public long Time { get; set; }

            public SystemPropertyUpdateArgs(int subscriberId, string propertyName, object value, long time)
            {
                SubscriberId = subscriberId;
                PropertyName = propertyName;
                Value = value;
                Time = time;
            }
        }
    }
}
