// Stand-in for the native engine's crash dump writer (DebugUtils). There is no minidump writer
// here: the dump type asked for is kept, and a dump request is only counted.
namespace FENRATRA.Talnedor.DebugUtils
{
    public struct _EXCEPTION_POINTERS { }

    public enum MinidumpType { Normal = 0, WithDataSegs = 1, WithFullMemory = 2, WithHandleData = 4 }

    public static unsafe class ExceptionHander
    {
        public static MinidumpType DumpType;
        public static int DumpsRequested;
        public static bool HandlerSet;

        public static void SetExceptionHandler() => HandlerSet = true;

        public static bool SetMiniDumpType(MinidumpType type) { DumpType = type; return true; }

        public static void WriteMiniDump(_EXCEPTION_POINTERS* pointers) => DumpsRequested++;
    }
}
