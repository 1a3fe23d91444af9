/*
 * Holds a native IServerLiveValueService pointer behind the managed IMServerLiveValueService
 * interface. The pointer is taken at construction. Dispose(true) runs
 * __dtor_MServerLiveValueService, which contains no statements, so disposal neither frees nor
 * clears the pointer.
 */
using System;
using System.Runtime.InteropServices;
using FENRATRA.Talnedor.Interfaces;

namespace FENRATRA.Talnedor.Interop
{
    public partial class MServerLiveValueService : IMServerLiveValueService, IDisposable
    {
        private unsafe FENRATRA.Talnedor.Interfaces.IServerLiveValueService* m_ServerLiveValueService;
        public unsafe MServerLiveValueService(FENRATRA.Talnedor.Interfaces.IServerLiveValueService* serverLiveValueService)
        {
            this.m_ServerLiveValueService = serverLiveValueService;
        }
        private void __dtor_MServerLiveValueService()
        {
        }
        /// <summary>
        /// The false path returns without doing anything. Only the disposing path reaches the
        /// teardown routine.
        /// </summary>
        protected virtual void Dispose([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.__dtor_MServerLiveValueService();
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
