// Stand-in for the native halves of the C++/CLI interop assembly (not rebuilt): operator new and
// delete, and the native callback classes constructed in place around a managed object.
using FENRATRA.Talnedor.Interfaces;
using NativeEngine;

namespace FENRATRA.Talnedor.Interop
{
    public static unsafe class NativeMethods
    {
        public static void* @new(ulong size) => NativeHeap.Alloc(size);
        public static void delete(void* p, ulong size) => NativeHeap.Free(p);

        /// <summary>The callback the PLC device manager's pings report through.</summary>
        public static PLCPingCallback* ConstructPLCPingCallback(PLCPingCallback* memory, IPLCPingReceiver target) => NativeHeap.Place<PLCPingCallback>(memory, target);
    }

    public static unsafe class Module1
    {
        public static void* @new(ulong size) => NativeHeap.Alloc(size);
        public static void delete(void* p, ulong size) => NativeHeap.Free(p);

        public static UnmanagedItemStateRecorderFactory* ConstructItemStateRecorderFactory(UnmanagedItemStateRecorderFactory* memory) => NativeHeap.Place<UnmanagedItemStateRecorderFactory>(memory, new NativeObject());

        public static UnmanagedItemStateRecorderCallback* ConstructItemStateRecorderCallback(UnmanagedItemStateRecorderCallback* memory, IItemStateRecorderReceiver target, int mode) => NativeHeap.Place<UnmanagedItemStateRecorderCallback>(memory, target);
    }
}
