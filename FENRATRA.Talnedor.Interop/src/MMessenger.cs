/*
 * Holds a native IMessengerFront pointer behind the managed IMessenger interface. The pointer is
 * stored at construction, and only Dispose(true) reaches the teardown routine.
 */
using System;
using System.Runtime.InteropServices;
using FENRATRA.Talnedor.Interfaces;

namespace FENRATRA.Talnedor.Interop
{
    public partial class MMessenger : IMessenger, IDisposable
    {
        private unsafe IMessengerFront* m_Proxy;
        public unsafe MMessenger(IMessengerFront* p)
        {
            this.m_Proxy = p;
        }

        private void __dtor_MMessenger()
        {
        }

        /// <summary>
        /// Only the disposing path runs __dtor_MMessenger. That routine contains no statements, so
        /// m_Proxy stays set after disposal.
        /// </summary>
        protected virtual void Dispose([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.__dtor_MMessenger();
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
