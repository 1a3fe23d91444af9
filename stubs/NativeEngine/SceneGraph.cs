// Stand-in for the native scene graph (SceneGraph.dll, not rebuilt): graphics contexts, model
// prototypes with their parts, geometries, textures and model instances, each keeping the settings
// made on it. Nothing is drawn and there is no OpenGL.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace NativeEngine
{
    /// <summary>One scene graph object: its kind, the settings made on it and the objects under it.</summary>
    public class SceneObject : NativeObject
    {
        public readonly string Kind;
        public string Name;
        public SceneGraphFront Graph;
        public readonly List<IntPtr> Children = new List<IntPtr>();
        public SceneObject(string kind, string name = null) { Kind = kind; Name = name; }
    }

    public unsafe class SceneGraphFront : NativeObject
    {
        public readonly List<IntPtr> Objects = new List<IntPtr>();
        public int FramesRendered;

        public T* Create<T>(string kind, string name = null) where T : unmanaged
        {
            T* p = NativeHeap.New<T>(new SceneObject(kind, name) { Graph = this });
            Objects.Add((IntPtr)p);
            return p;
        }

        public void Delete(void* p)
        {
            if (p == null || !Objects.Remove((IntPtr)p)) return;
            foreach (IntPtr child in NativeHeap.Of<SceneObject>(p).Children) Delete((void*)child);
            NativeHeap.Free(p);
        }

        public static SceneObject Of(void* p) => NativeHeap.Of<SceneObject>(p);

        /// <summary>Names of the objects of a model file: the "o" lines of an OBJ file, or the named mesh chunks (0x4000 under the 3D editor chunk) of a 3DS file.</summary>
        public static List<string> ReadModelPartNames(string fileName)
        {
            List<string> names = new List<string>();
            if (Path.GetExtension(fileName).ToLowerInvariant() == ".obj")
            {
                foreach (string line in File.ReadAllLines(fileName))
                    if (line.StartsWith("o ")) names.Add(line.Substring(2).Trim());
                return names;
            }
            byte[] data = File.ReadAllBytes(fileName);
            Walk(data, 0, data.Length, names);
            return names;
        }

        static void Walk(byte[] data, int start, int end, List<string> names)
        {
            for (int at = start; at + 6 <= end;)
            {
                int id = BitConverter.ToUInt16(data, at), length = BitConverter.ToInt32(data, at + 2);
                if (length < 6 || at + length > end) return;
                if (id == 0x4D4D || id == 0x3D3D) Walk(data, at + 6, at + length, names);
                else if (id == 0x4000)
                {
                    int zero = Array.IndexOf(data, (byte)0, at + 6, length - 6);
                    if (zero > 0) names.Add(Encoding.ASCII.GetString(data, at + 6, zero - at - 6));
                }
                at += length;
            }
        }
    }
}
