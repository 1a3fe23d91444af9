/*
 * Republishes tag-browse results from native code as .NET events: lists of computers, data sources
 * or nodes, each paired with a TagBrowseEventType. It holds a native front pointer plus three
 * native callback pointers, for tag values, data-source browsing and node browsing. The
 * parameterless constructor is private. Dispose(true) reaches Clear through
 * __dtor_MTagSubscriptionManager.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using FENRATRA.Talnedor.Interfaces;

namespace FENRATRA.Talnedor.Interop
{
    public partial class MTagSubscriptionManager : IMTagSubscriptionManager, IMTagSubscriptionManagerAsyncReceiver, IDisposable
    {
        /// <summary>
        /// Teardown runs only when disposing is true. A call with false leaves all state untouched.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.__dtor_MTagSubscriptionManager();
            }
        }
        private unsafe ITagSubscriptionManagerFront* m_Proxy;
        private unsafe TagValueCallback* m_tagValueCallback;
        private unsafe TagBrowseDataSourceCallback* m_browseDataSourceCallback;
        private unsafe TagBrowseNodeCallback* m_browseNodeCallback;

        /// <summary>
        /// Private, so outside code cannot create instances with new. All four pointer fields start
        /// out null.
        /// </summary>
        private MTagSubscriptionManager()
        { }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// All teardown goes through Clear. Calling Dispose(true) twice therefore calls Clear
        /// twice.
        /// </summary>
        private void __dtor_MTagSubscriptionManager()
        {
            Clear();
        }
        #region Events
#nullable enable
        /// <summary>
        /// Each field starts null and holds the combined subscriber list for one kind of browse
        /// result.
        /// </summary>
        private BrowseComputersOnNetworkEvent? m_OnBrowseComputersOnNetworkEvent;
        private BrowseDataSourcesEvent? m_OnBrowseDataSourcesEvent;
        private BrowseNodesEvent? m_OnBrowseNodesEvent;
#nullable disable
        /// <summary>
        /// Subscribing the same handler twice makes it run twice. Delegate.Remove drops only the
        /// last matching entry.
        /// </summary>
        public virtual event BrowseComputersOnNetworkEvent OnBrowseComputersOnNetworkEvent
        {
            add
            {
                this.m_OnBrowseComputersOnNetworkEvent = (BrowseComputersOnNetworkEvent)global::System.Delegate.Combine((global::System.Delegate)this.m_OnBrowseComputersOnNetworkEvent, (global::System.Delegate)value);
            }
            remove
            {
                this.m_OnBrowseComputersOnNetworkEvent = (BrowseComputersOnNetworkEvent)global::System.Delegate.Remove((global::System.Delegate)this.m_OnBrowseComputersOnNetworkEvent, (global::System.Delegate)value);
            }
        }

        /// <summary>
        /// Protected and virtual, so a subclass can raise the computer-list event. computers and e
        /// reach subscribers unchanged.
        /// </summary>
        [global::System.Runtime.CompilerServices.SpecialName()]
        protected virtual void raise_OnBrowseComputersOnNetworkEvent(IList<string> computers, TagBrowseEventType e)
        {
            BrowseComputersOnNetworkEvent handler = this.m_OnBrowseComputersOnNetworkEvent;
            if ((object)handler != null)
            {
                handler(computers, e);
            }
        }
        public virtual event BrowseDataSourcesEvent OnBrowseDataSourcesEvent
        {
            add
            {
                this.m_OnBrowseDataSourcesEvent = (BrowseDataSourcesEvent)global::System.Delegate.Combine((global::System.Delegate)this.m_OnBrowseDataSourcesEvent, (global::System.Delegate)value);
            }
            remove
            {
                this.m_OnBrowseDataSourcesEvent = (BrowseDataSourcesEvent)global::System.Delegate.Remove((global::System.Delegate)this.m_OnBrowseDataSourcesEvent, (global::System.Delegate)value);
            }
        }

        /// <summary>
        /// Same pattern as the computer-list raise, carrying IMDataSource items and the
        /// TagBrowseEventType.
        /// </summary>
        [global::System.Runtime.CompilerServices.SpecialName()]
        protected virtual void raise_OnBrowseDataSourcesEvent(IList<IMDataSource> dataSources, TagBrowseEventType e)
        {
            BrowseDataSourcesEvent handler = this.m_OnBrowseDataSourcesEvent;
            if ((object)handler != null)
            {
                handler(dataSources, e);
            }
        }
        public virtual event BrowseNodesEvent OnBrowseNodesEvent
        {
            add
            {
                this.m_OnBrowseNodesEvent = (BrowseNodesEvent)global::System.Delegate.Combine((global::System.Delegate)this.m_OnBrowseNodesEvent, (global::System.Delegate)value);
            }
            remove
            {
                this.m_OnBrowseNodesEvent = (BrowseNodesEvent)global::System.Delegate.Remove((global::System.Delegate)this.m_OnBrowseNodesEvent, (global::System.Delegate)value);
            }
        }

        /// <summary>
        /// Same pattern again for IMDataSourceNode results. Nothing happens when no handler is
        /// attached.
        /// </summary>
        [global::System.Runtime.CompilerServices.SpecialName()]
        protected virtual void raise_OnBrowseNodesEvent(IList<IMDataSourceNode> nodes, TagBrowseEventType e)
        {
            BrowseNodesEvent handler = this.m_OnBrowseNodesEvent;
            if ((object)handler != null)
            {
                handler(nodes, e);
            }
        }

        //Called by native code - browse data source completed
        public void invokeBrowseDataSourcesEvent(IList<IMDataSource> dataSources, TagBrowseEventType e)
        {
            // With no subscriber attached, the data-source results are dropped.
            if (this.m_OnBrowseDataSourcesEvent != null)
            {
                this.m_OnBrowseDataSourcesEvent(dataSources, e);
            }
        }
        //Called by native code - browse node event completed
        public void invokeBrowseNodesEvent(IList<IMDataSourceNode> nodes, TagBrowseEventType e)
        {
            // Like the data-source path, nodes and e go to subscribers unchanged, or are dropped
            // when none are attached.
            if (this.m_OnBrowseNodesEvent != null)
            {
                this.m_OnBrowseNodesEvent(nodes, e);
            }
        }
        #endregion
    }
}
