/*
 * Turns native observer notifications into .NET events and passes subscription requests to a
 * native item-state subscriber manager. The Fire_ methods map incoming values onto raise_ methods.
 * Each raise_ method copies its private delegate field to a local and invokes it when at least one
 * handler is attached. The Subscribe methods hand a callback and its filter to
 * ItemStateSubscriberManagerUtils together with m_itemStateSubscriberManager and return an integer
 * id. The matching Unsubscribe method takes that id back. get() exposes the wrapped native front
 * pointer.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using FENRATRA.Talnedor.Interfaces;

namespace FENRATRA.Talnedor.Interop
{
    internal partial class MObserver : IObserver, IMObserverReceiver, IDisposable
    {
        /// <summary>
        /// Native front object this wrapper stands over. get() returns it unchanged.
        /// </summary>
        private unsafe IObserverFront* m_Proxy;
        private nint m_interopHandle;
        private unsafe ObserverFrontAsyncReceiver* m_receiver;

#nullable enable
        #region Events
        /// <summary>
        /// Backing delegates for the events below. Each is null until a handler is added, and
        /// returns to null when its last handler is removed, because Delegate.Remove yields null
        /// for an emptied list.
        /// </summary>
        private UserMessageEventHandler? _eventUserMessage;
        private Component3DEventHandler? _eventComponent3DAdded;
        private Component3DEventHandler? _eventComponent3DRemoved;
        private Product3DEventHandler? _eventProduct3DAdded;
        private Product3DEventHandler? _eventProduct3DRemoved;
        private ClientValidationEventHandler? _eventClientValidation;
        private ImportModelCompletedEventHandler? _eventImportModelCompleted;
        private ConnectionStateChangeEventHandler? _eventConnectionStateChange;
        private SimulationPausedEventHandler? _eventSimulationPaused;
        #endregion
#nullable disable
        /// <summary>
        /// Native manager passed as the first argument to every ItemStateSubscriberManagerUtils
        /// call in this class. All subscription and unsubscription requests go through it.
        /// </summary>
        private unsafe ItemStateSubscriberManager* m_itemStateSubscriberManager;
        public virtual void CreateComponentFromComponent(string type, long id)
        {
        }
        public virtual void DuplicateComponent(long sourceComponentId)
        {
        }
        /// <summary>
        /// Registers callback for changes to the item-state value itemStateValueName on the
        /// component given by componentId and componentType. It returns the id produced by the
        /// native manager. Pass that id to UnsubscribeToItemStateUpdate to stop the updates.
        /// </summary>
        public virtual unsafe int SubscribeToItemStateUpdate(IItemStateUpdateReceiver callback, long componentId, string componentType, string itemStateValueName)
        {
            return ItemStateSubscriberManagerUtils.itemStateSubscribe(m_itemStateSubscriberManager, callback, componentId, componentType, itemStateValueName);
        }
        /// <summary>
        /// Takes an id returned by SubscribeToItemStateUpdate. Ids from the other Subscribe methods
        /// belong to their own Unsubscribe method, since each pair calls a different utility
        /// function.
        /// </summary>
        public virtual unsafe void UnsubscribeToItemStateUpdate(int id)
        {
            ItemStateSubscriberManagerUtils.itemStateUnsubscribe(m_itemStateSubscriberManager, id);
        }
        /// <summary>
        /// Same shape as the item-state update subscription, but filtered by applicatorName and
        /// delivered to an IItemStateApplyReceiver. Release the returned id with
        /// UnsubscribeToItemStateApply.
        /// </summary>
        public virtual unsafe int SubscribeToItemStateApply(IItemStateApplyReceiver callback, long componentId, string componentType, string applicatorName)
        {
            return ItemStateSubscriberManagerUtils.itemStateApplySubscribe(m_itemStateSubscriberManager, callback, componentId, componentType, applicatorName);
        }
        public virtual unsafe void UnsubscribeToItemStateApply(int id)
        {
            ItemStateSubscriberManagerUtils.itemStateApplyUnsubscribe(m_itemStateSubscriberManager, id);
        }
        /// <summary>
        /// Registers for user-property changes named itemStateValueName on one component. The
        /// returned id is released with UnsubscribeToItemStatUserPropertyUpdate, not with the
        /// item-state unsubscribe.
        /// </summary>
        public virtual unsafe int SubscribeToItemStatUserPropertyUpdate(IUserPropertyUpdateReceiver callback, long componentId, string componentType, string itemStateValueName)
        {
            return ItemStateSubscriberManagerUtils.itemStateUserPropertySubscribe(m_itemStateSubscriberManager, callback, componentId, componentType, itemStateValueName);
        }
        public virtual unsafe void UnsubscribeToItemStatUserPropertyUpdate(int id)
        {
            ItemStateSubscriberManagerUtils.itemStateUserPropertyUnsubscribe(m_itemStateSubscriberManager, id);
        }
        /// <summary>
        /// Subscribes to simulation-time progress at the given ElapseTimeInterval. Unlike the
        /// item-state subscriptions, it takes no component id or type.
        /// </summary>
        public virtual unsafe int SubscribeToSimTimeChange(ISimualtionElapsedReceiver callback, ElapseTimeInterval interval)
        {
            return ItemStateSubscriberManagerUtils.simulationSubscribe(m_itemStateSubscriberManager, callback, interval);
        }
        public virtual unsafe void UnsubscribeToSimTimeChange(int id)
        {
            ItemStateSubscriberManagerUtils.simulationUnsubscribe(m_itemStateSubscriberManager, id);
        }
        /// <summary>
        /// Subscribes to a single system-wide property by name. Release the returned id with
        /// UnsubscribeToSystemPropertyUpdate.
        /// </summary>
        public virtual unsafe int SubscribeToSystemPropertyUpdate(ISystemPropertyUpdateReceiver callback, string propertyName)
        {
            return ItemStateSubscriberManagerUtils.systemPropertySubscribe(m_itemStateSubscriberManager, callback, propertyName);
        }
        public virtual unsafe void UnsubscribeToSystemPropertyUpdate(int id)
        {
            ItemStateSubscriberManagerUtils.systemPropertyUnsubscribe(m_itemStateSubscriberManager, id);
        }

        #region Raise Event
        /// <summary>
        /// Add and remove rebuild the invocation list with Delegate.Combine and Delegate.Remove.
        /// Removing a handler that was never added leaves the list unchanged. Adding the same
        /// handler twice makes it run twice per raise.
        /// </summary>
        public virtual event Component3DEventHandler OnComponent3DAdded
        {
            add
            {
                this._eventComponent3DAdded = (Component3DEventHandler)System.Delegate.Combine(this._eventComponent3DAdded, value);
            }
            remove
            {
                this._eventComponent3DAdded = (Component3DEventHandler)System.Delegate.Remove(this._eventComponent3DAdded, value);
            }
        }

        /// <summary>
        /// Public, so it can be called outside the event. Fire_OnComponent3DAdded reaches it when
        /// isTransient is false.
        /// </summary>
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual void raise_OnComponent3DAdded(long id)
        {
            // The field is copied to a local first, so a handler removed between the null check
            // and the call cannot leave a null delegate to invoke.
            Component3DEventHandler handler = this._eventComponent3DAdded;
            if ((object)handler != null)
            {
                handler(id);
            }
        }
        public virtual event Component3DEventHandler OnComponent3DRemoved
        {
            add
            {
                this._eventComponent3DRemoved = (Component3DEventHandler)System.Delegate.Combine(this._eventComponent3DRemoved, value);
            }
            remove
            {
                this._eventComponent3DRemoved = (Component3DEventHandler)System.Delegate.Remove(this._eventComponent3DRemoved, value);
            }
        }

        /// <summary>
        /// Fire_OnComponent3DRemoved reaches it for removals flagged as not transient.
        /// </summary>
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual void raise_OnComponent3DRemoved(long id)
        {
            Component3DEventHandler handler = this._eventComponent3DRemoved;
            if ((object)handler != null)
            {
                handler(id);
            }
        }
        /// <summary>
        /// Product events carry the same kind of long id as component events. The isTransient flag
        /// given to the Fire_ methods decides which event reports an id.
        /// </summary>
        public virtual event Product3DEventHandler OnProduct3DAdded
        {
            add
            {
                this._eventProduct3DAdded = (Product3DEventHandler)System.Delegate.Combine(this._eventProduct3DAdded, value);
            }
            remove
            {
                this._eventProduct3DAdded = (Product3DEventHandler)System.Delegate.Remove(this._eventProduct3DAdded, value);
            }
        }

        /// <summary>
        /// Raised for transient additions. For example, Fire_OnComponent3DAdded(42, true) ends here
        /// with id 42 and never reaches raise_OnComponent3DAdded.
        /// </summary>
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual void raise_OnProduct3DAdded(long id)
        {
            Product3DEventHandler handler = this._eventProduct3DAdded;
            if ((object)handler != null)
            {
                handler(id);
            }
        }
        public virtual event Product3DEventHandler OnProduct3DRemoved
        {
            add
            {
                this._eventProduct3DRemoved = (Product3DEventHandler)System.Delegate.Combine(this._eventProduct3DRemoved, value);
            }
            remove
            {
                this._eventProduct3DRemoved = (Product3DEventHandler)System.Delegate.Remove(this._eventProduct3DRemoved, value);
            }
        }

        /// <summary>
        /// Fire_OnComponent3DRemoved reaches it when isTransient is true.
        /// </summary>
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual void raise_OnProduct3DRemoved(long id)
        {
            Product3DEventHandler handler = this._eventProduct3DRemoved;
            if ((object)handler != null)
            {
                handler(id);
            }
        }
        /// <summary>
        /// Handlers receive the ClientValidation value that Fire_ClientValidation builds from a raw
        /// byte.
        /// </summary>
        public virtual event ClientValidationEventHandler OnClientValidation
        {
            add
            {
                this._eventClientValidation = (ClientValidationEventHandler)System.Delegate.Combine(this._eventClientValidation, value);
            }
            remove
            {
                this._eventClientValidation = (ClientValidationEventHandler)System.Delegate.Remove(this._eventClientValidation, value);
            }
        }

        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual void raise_OnClientValidation(ClientValidation result)
        {
            ClientValidationEventHandler handler = this._eventClientValidation;
            if ((object)handler != null)
            {
                handler(result);
            }
        }
        public virtual event ConnectionStateChangeEventHandler OnConnectionStateChange
        {
            add
            {
                this._eventConnectionStateChange = (ConnectionStateChangeEventHandler)System.Delegate.Combine(this._eventConnectionStateChange, value);
            }
            remove
            {
                this._eventConnectionStateChange = (ConnectionStateChangeEventHandler)System.Delegate.Remove(this._eventConnectionStateChange, value);
            }
        }

        /// <summary>
        /// MarshalAs U1 declares connected as a one-byte boolean when it crosses the managed and
        /// native boundary.
        /// </summary>
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual void raise_OnConnectionStateChange([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool connected)
        {
            ConnectionStateChangeEventHandler handler = this._eventConnectionStateChange;
            if ((object)handler != null)
            {
                handler(connected);
            }
        }
        public virtual event UserMessageEventHandler OnUserMessage
        {
            add
            {
                this._eventUserMessage = (UserMessageEventHandler)System.Delegate.Combine(this._eventUserMessage, value);
            }
            remove
            {
                this._eventUserMessage = (UserMessageEventHandler)System.Delegate.Remove(this._eventUserMessage, value);
            }
        }

        /// <summary>
        /// All six arguments go to subscribers exactly as passed. realTime and simulationTime are
        /// not converted here, and messageType stays a plain int.
        /// </summary>
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual void raise_OnUserMessage(long realTime, long simulationTime, int messageType, string category, string location, string messageText)
        {
            UserMessageEventHandler handler = this._eventUserMessage;
            if ((object)handler != null)
            {
                handler(realTime, simulationTime, messageType, category, location, messageText);
            }
        }
        public virtual event ImportModelCompletedEventHandler OnImportModelCompleted
        {
            add
            {
                this._eventImportModelCompleted = (ImportModelCompletedEventHandler)System.Delegate.Combine(this._eventImportModelCompleted, value);
            }
            remove
            {
                this._eventImportModelCompleted = (ImportModelCompletedEventHandler)System.Delegate.Remove(this._eventImportModelCompleted, value);
            }
        }

        /// <summary>
        /// success is handed on unchanged. Handlers decide what a failed import means.
        /// </summary>
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual void raise_OnImportModelCompleted([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool success)
        {
            ImportModelCompletedEventHandler handler = this._eventImportModelCompleted;
            if ((object)handler != null)
            {
                handler(success);
            }
        }
        public virtual event SimulationPausedEventHandler OnSimulationPaused
        {
            add
            {
                this._eventSimulationPaused = (SimulationPausedEventHandler)System.Delegate.Combine(this._eventSimulationPaused, value);
            }
            remove
            {
                this._eventSimulationPaused = (SimulationPausedEventHandler)System.Delegate.Remove(this._eventSimulationPaused, value);
            }
        }

        /// <summary>
        /// The same raise path serves both pausing and resuming. paused tells subscribers which one
        /// happened.
        /// </summary>
        [global::System.Runtime.CompilerServices.SpecialName()]
        public virtual void raise_OnSimulationPaused([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool paused)
        {
            SimulationPausedEventHandler handler = this._eventSimulationPaused;
            if ((object)handler != null)
            {
                handler(paused);
            }
        }
        #endregion
        #region Public Methods (From Native)
        /// <summary>
        /// Passes the connection flag straight through, so subscribers see connected exactly as
        /// received.
        /// </summary>
        public virtual void Fire_OnConnectionStateChange([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool connected)
        {
            raise_OnConnectionStateChange(connected);
        }
        /// <summary>
        /// The byte is cast straight to ClientValidation. A byte with no matching enum member still
        /// reaches subscribers, carrying that numeric value.
        /// </summary>
        public virtual void Fire_ClientValidation(byte result)
        {
            raise_OnClientValidation((ClientValidation)result);
        }
        /// <summary>
        /// isTransient splits one notification into two events. True raises OnProduct3DAdded, false
        /// raises OnComponent3DAdded, and only one of them fires per call.
        /// </summary>
        public virtual void Fire_OnComponent3DAdded(long id, [MarshalAs(UnmanagedType.U1)] bool isTransient)
        {
            if (isTransient)
                raise_OnProduct3DAdded(id);
            else
                raise_OnComponent3DAdded(id);
        }
        /// <summary>
        /// Mirrors the addition routing. True raises OnProduct3DRemoved, false raises
        /// OnComponent3DRemoved.
        /// </summary>
        public virtual void Fire_OnComponent3DRemoved(long id, [MarshalAs(UnmanagedType.U1)] bool isTransient)
        {
            if (isTransient)
                raise_OnProduct3DRemoved(id);
            else
                raise_OnComponent3DRemoved(id);
        }
        /// <summary>
        /// Forwards success unchanged to the import-completed event.
        /// </summary>
        public virtual void Fire_OnImportModelCompleted([MarshalAs(UnmanagedType.U1)] bool success)
        {
            raise_OnImportModelCompleted(success);
        }
        public virtual void Fire_OnSimulationPaused([MarshalAs(UnmanagedType.U1)] bool paused)
        {
            raise_OnSimulationPaused(paused);
        }
        #endregion

        /// <summary>
        /// Returns the stored native pointer as held. Nothing here copies it or changes its
        /// lifetime.
        /// </summary>
        public unsafe IObserverFront* get()
        {
            return this.m_Proxy;
        }

        /// <summary>
        /// Only the disposing path runs __dtor_MObserver. A call with false does nothing.
        /// </summary>
        protected virtual void Dispose([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.__dtor_MObserver();
                return;
            }
        }

        public void Dispose()
        {
            // GC.SuppressFinalize comes after the teardown, so the runtime will not finalize this
            // object once it has been disposed explicitly.
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
}
