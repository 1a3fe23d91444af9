/*
 * Wraps a native PLC device manager front and receives ping-test results back through a native
 * callback object built around this instance. The constructor allocates a 16-byte native block,
 * constructs a PLCPingCallback in it that refers to this object, and keeps the result as
 * m_Callback. PingComplete raises OnPingMessageTestComplete. The raise then drops every
 * subscriber, so a handler has to be attached again before each test.
 */
using FENRATRA.Talnedor.Interfaces;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace FENRATRA.Talnedor.Interop
{
    internal partial class MPLCDeviceManager : IDeviceManager, IDisposable
    {
        private unsafe IPLCDeviceManagerFront* m_Proxy;
        private unsafe IPLCPingResponse* m_Callback;

#nullable enable
        private PingMessageTestComplete? m_OnPingMessageTestComplete;
#nullable disable
        public unsafe MPLCDeviceManager(IPLCDeviceManagerFront* p)
        {
            this.m_Proxy = p;
            // Allocation and construction are separate steps so that a throw during construction
            // can free the raw block. In that case constructed stays false and the finally block
            // deletes val with the same 16-byte size.
            PLCPingCallback* val = (PLCPingCallback*)NativeMethods.@new(16uL);
            bool constructed = false;
            PLCPingCallback* ptr;
            try
            {
                if (val != null)
                {
                    ptr = NativeMethods.ConstructPLCPingCallback(val, this);
                }
                else
                {
                    // When the allocation returned null, m_Callback ends up null instead of an
                    // exception being thrown.
                    ptr = null;
                }
                constructed = true;
            }
            finally
            {
                if (!constructed)
                {
                    NativeMethods.delete(val, 16uL);
                }
            }
            this.m_Callback = (IPLCPingResponse*)ptr;
        }
        /// <summary>
        /// Handlers are combined as usual, but each one lasts only until the next raise clears the
        /// list.
        /// </summary>
        public virtual event PingMessageTestComplete OnPingMessageTestComplete
        {
            add
            {
                this.m_OnPingMessageTestComplete = (PingMessageTestComplete)global::System.Delegate.Combine((global::System.Delegate)this.m_OnPingMessageTestComplete, (global::System.Delegate)value);
            }
            remove
            {
                this.m_OnPingMessageTestComplete = (PingMessageTestComplete)global::System.Delegate.Remove((global::System.Delegate)this.m_OnPingMessageTestComplete, (global::System.Delegate)value);
            }
        }

        [global::System.Runtime.CompilerServices.SpecialName()]
        protected virtual void raise_OnPingMessageTestComplete(string message, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool success)
        {
            PingMessageTestComplete handler = this.m_OnPingMessageTestComplete;
            if ((object)handler != null)
            {
                handler(message, success);
            }
            // Clears the list even when no handler was attached. A handler added from inside a
            // callback during this raise is also discarded, because the clear runs after the
            // invocation.
            this.m_OnPingMessageTestComplete = null;
        }

        /// <summary>
        /// Result entry point. message and success pass unchanged to the one-shot event.
        /// </summary>
        public virtual void PingComplete(string message, [global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool success)
        {
            raise_OnPingMessageTestComplete(message, success);
        }

        /// <summary>
        /// Only Dispose(true) runs __dtor_MPLCDeviceManager. A call with false leaves m_Callback
        /// and m_Proxy untouched.
        /// </summary>
        protected virtual void Dispose([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.__dtor_MPLCDeviceManager();
                return;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
}
