// Stand-in for the native engine's heap (SceneGraph.dll and the simulation engine are not rebuilt).
// A native object is a block of unmanaged memory: its address is the pointer the wrappers hold, and
// the state the engine keeps for it is found by that address.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace NativeEngine
{
    public static unsafe class NativeHeap
    {
        static readonly Dictionary<IntPtr, object> objects = new Dictionary<IntPtr, object>();

        /// <summary>operator new: raw memory with no object in it yet.</summary>
        public static void* Alloc(ulong size) => (void*)Marshal.AllocHGlobal((IntPtr)(long)Math.Max(size, 1UL));

        /// <summary>Constructs an object in memory got from Alloc.</summary>
        public static T* Place<T>(void* memory, object state) where T : unmanaged
        {
            lock (objects) objects[(IntPtr)memory] = state;
            return (T*)memory;
        }

        public static T* New<T>(object state) where T : unmanaged => Place<T>(Alloc(1), state);

        /// <summary>The object at p, or null when p is null, freed or holds another kind of object.</summary>
        public static S Of<S>(void* p) where S : class
        {
            lock (objects) return p != null && objects.TryGetValue((IntPtr)p, out object o) ? o as S : null;
        }

        public static void Free(void* p)
        {
            if (p == null) return;
            lock (objects) objects.Remove((IntPtr)p);
            Marshal.FreeHGlobal((IntPtr)p);
        }
    }

    /// <summary>What the engine keeps for one native object: the plain settings made on it, by name.</summary>
    public class NativeObject
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public void Set(string name, object value) { lock (values) values[name] = value; }

        public T Get<T>(string name, T otherwise = default(T))
        {
            lock (values) return values.TryGetValue(name, out object v) ? (T)v : otherwise;
        }
    }
}
