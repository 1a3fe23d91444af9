/*
 * Keeps a native IServerMacroManager pointer behind the managed IMServerMacroManager interface.
 * The pointer is stored at construction. Disposal runs a teardown routine with no statements, so
 * the native object is not released here.
 */
using System;
using System.Runtime.InteropServices;
using FENRATRA.Talnedor.Interfaces;

namespace FENRATRA.Talnedor.Interop
{
    public partial class MServerMacroManager : IMServerMacroManager, IDisposable
    {
        private unsafe IServerMacroManager* m_ServerMacroManager;
        public unsafe MServerMacroManager(IServerMacroManager* serverMacroManager)
        {
            this.m_ServerMacroManager = serverMacroManager;
        }
        private void __dtor_MServerMacroManager()
        {
        }
        /// <summary>
        /// Only disposing true reaches __dtor_MServerMacroManager. A call with false has no effect.
        /// </summary>
        protected virtual void Dispose([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.__dtor_MServerMacroManager();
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
