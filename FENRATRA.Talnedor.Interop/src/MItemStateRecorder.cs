/*
 * Wraps a native item-state recorder for managed callers. The constructor allocates and constructs
 * a native factory, asks it for the recorder, then constructs a native callback object that is
 * given a reference to this instance. The two public callback methods pass their arguments on to
 * the optional delegates. Dispose releases native state through DestroyNative.
 */
using FENRATRA.Talnedor.Interfaces;
using static FENRATRA.Talnedor.Interop.Module1;

namespace FENRATRA.Talnedor.Interop
{
    public unsafe partial class MItemStateRecorder:System.IDisposable
    {
        IItemStateRecorder* m_Recorder;
        UnmanagedItemStateRecorderCallback* m_RecorderCallback;
        UnmanagedItemStateRecorderFactory* m_Factory;

        public OnRecordingRangeUpdatedDelegate OnRecordingRangeUpdated = null;
        public OnRecordingStatusUpdatedDelegate OnRecordingStatusUpdated = null;
        public MItemStateRecorder()
        {
            // The factory memory is allocated raw first; if its construction throws, the finally
            // block frees those 8 bytes so the allocation is not leaked.
            UnmanagedItemStateRecorderFactory* factory = (UnmanagedItemStateRecorderFactory*)@new(8ul);
            bool factoryConstructed = false;
            try
            {
                m_Factory = factory != null ? ConstructItemStateRecorderFactory(factory) : null;
                factoryConstructed = true;
            }
            finally
            {
                if (!factoryConstructed)
                {
                    delete((void*)factory, 8ul);
                }
            }
            // The recorder comes from the factory, so the factory must be built before this line.
            m_Recorder = m_Factory->CreateItemStateRecorder();
            UnmanagedItemStateRecorderCallback* callback = (UnmanagedItemStateRecorderCallback*)@new(32ul);
            bool callbackConstructed = false;
            try
            {
                // Same allocate-then-construct pattern as the factory, with a 32-byte block freed
                // if construction throws.
                m_RecorderCallback = callback != null ? ConstructItemStateRecorderCallback(callback, this, 1) : null;
                callbackConstructed = true;
            }
            finally
            {
                if (!callbackConstructed)
                {
                    delete((void*)callback, 32ul);
                }
            }
        }

        void _dummy()
        {
        }

        public void OnRecordingRangeUpdatedCallback(System.Int64 timeSecond,System.Int64 lastValueTime,System.Int32 itemStateValueCount,System.Int32 dataSizeInBytes)
        {
            // Both delegates are public fields that start as null, so an update that arrives with
            // no handler assigned is dropped.
            if (OnRecordingRangeUpdated != null)
            {
                OnRecordingRangeUpdated(timeSecond, lastValueTime, itemStateValueCount, dataSizeInBytes);
            }
        }

        public void OnRecordingStatusUpdatedCallback(System.Int32 status)
        {
            if (OnRecordingStatusUpdated != null)
            {
                OnRecordingStatusUpdated(status);
            }
        }
        
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] System.Boolean disposing)
        {
            DestroyNative();
        }

        public void Dispose()
        {
            this.Dispose(true);
            // Finalization is suppressed because the native state has already been released.
            System.GC.SuppressFinalize(this);
        }
    }
}
