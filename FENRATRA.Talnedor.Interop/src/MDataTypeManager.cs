/*
 * Wraps a native IDataTypeManagerFront pointer behind the managed IDataTypeManager interface. The
 * pointer is stored at construction and held as given. Disposal runs the teardown routine only
 * when called with disposing true.
 */
using System;
using System.Runtime.InteropServices;
using FENRATRA.Talnedor.Interfaces;

namespace FENRATRA.Talnedor.Interop
{
    internal partial class MDataTypeManager : IDataTypeManager, IDisposable
    {
        private unsafe IDataTypeManagerFront* m_Proxy;
        public unsafe MDataTypeManager(IDataTypeManagerFront* p)
        {
            this.m_Proxy = p;
        }
        private void __dtor_MDataTypeManager()
        {
        }
        /// <summary>
        /// A call with false skips __dtor_MDataTypeManager. That routine has no statements, so the
        /// pointer is neither freed nor cleared.
        /// </summary>
        protected virtual void Dispose([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.__dtor_MDataTypeManager();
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
