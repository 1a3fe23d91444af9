// The members of the engine factory, the debug tools and the item state recorder that call the native engine.
using FENRATRA.Talnedor.DebugUtils;

namespace FENRATRA.Talnedor.Interop
{
    public partial class EngineFactory
    {
        /// <summary>Creates the native simulation context and wraps it; enable3D gives it a renderer and a scene graph.</summary>
        static public unsafe ISimulationContext CreateSimulationContext(int contextType, string config, int id, string productExtension, string productPath, int useImperial, bool enable3D)
        {
            return new MSimulationContext(global::Module1.CreateSimulationContext(contextType, config, id, productExtension, productPath, useImperial, enable3D));
        }
    }

    public enum MinidumpType { Normal = 0, WithDataSegs = 1, WithFullMemory = 2, WithHandleData = 4 }

    public unsafe partial class DebugTools
    {
        public static void SetExceptionHandler()
        {
            ExceptionHander.SetExceptionHandler();
        }
    }

    public delegate void OnRecordingRangeUpdatedDelegate(long timeSecond, long lastValueTime, int itemStateValueCount, int dataSizeInBytes);
    public delegate void OnRecordingStatusUpdatedDelegate(int status);

    public unsafe partial class MItemStateRecorder : FENRATRA.Talnedor.Interfaces.IItemStateRecorderReceiver
    {
        ~MItemStateRecorder()
        {
            Dispose(false);
        }

        /// <summary>Frees the native recorder, its callback and its factory.</summary>
        void DestroyNative()
        {
            NativeEngine.NativeHeap.Free(m_Recorder);
            Module1.delete(m_RecorderCallback, 32ul);
            Module1.delete(m_Factory, 8ul);
            m_Recorder = null; m_RecorderCallback = null; m_Factory = null;
        }
    }
}
