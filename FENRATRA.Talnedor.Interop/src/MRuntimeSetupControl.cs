/*
 * Wraps a native runtime setup control front and republishes speed-tuning data as the
 * OnSpeedTuningDataUpdate event. Both invoke and raise_OnSpeedTuningDataUpdate hand the same list
 * to whichever handlers are attached. invoke is public. The raise_ method is protected and
 * virtual, so subclasses can use or override it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using FENRATRA.Talnedor.Interfaces;

namespace FENRATRA.Talnedor.Interop
{
    internal partial class MRuntimeSetupControl : IRuntimeSetupControl, IDisposable
    {
        private unsafe IRuntimeSetupControlFront* m_Proxy;
        private unsafe RuntimeSetupControlCallback* m_RuntimeSetupControlCallback;
        /// <summary>
        /// Passes data on unchanged, empty lists included. With no subscribers the call does
        /// nothing. The local copy keeps a concurrent unsubscribe from leaving a null delegate to
        /// invoke.
        /// </summary>
        public void invoke(IList<SpeedTuningData> data)
        {
            SpeedTuningDataUpdate handler = this.m_OnSpeedTuningDataUpdate;
            if ((object)handler != null)
            {
                handler(data);
            }
        }
#nullable enable
        private SpeedTuningDataUpdate? m_OnSpeedTuningDataUpdate;
#nullable disable
        /// <summary>
        /// Subscribers accumulate through Delegate.Combine. Unlike the ping event in the PLC device
        /// manager, they are not cleared after each update.
        /// </summary>
        public virtual event SpeedTuningDataUpdate OnSpeedTuningDataUpdate
        {
            add
            {
                this.m_OnSpeedTuningDataUpdate = (SpeedTuningDataUpdate)global::System.Delegate.Combine((global::System.Delegate)this.m_OnSpeedTuningDataUpdate, (global::System.Delegate)value);
            }
            remove
            {
                this.m_OnSpeedTuningDataUpdate = (SpeedTuningDataUpdate)global::System.Delegate.Remove((global::System.Delegate)this.m_OnSpeedTuningDataUpdate, (global::System.Delegate)value);
            }
        }

        [global::System.Runtime.CompilerServices.SpecialName()]
        protected virtual void raise_OnSpeedTuningDataUpdate(IList<SpeedTuningData> data)
        {
            SpeedTuningDataUpdate handler = this.m_OnSpeedTuningDataUpdate;
            if ((object)handler != null)
            {
                handler(data);
            }
        }

        /// <summary>
        /// A call with false skips __dtor_MRuntimeSetupControl and leaves every pointer as it was.
        /// </summary>
        protected virtual void Dispose([global::System.Runtime.InteropServices.MarshalAs(global::System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.__dtor_MRuntimeSetupControl();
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
