// Stand-in for the native renderer (not rebuilt): the views with their cameras, layers and
// settings, and the labels on components. It draws nothing, so nothing is ever picked on screen.
using System;
using System.Collections.Generic;
using System.Linq;
using FENRATRA.Talnedor.Interfaces;
using ____ATL_Surface_Wrapper____;

namespace NativeEngine
{
    public unsafe class RendererFront : NativeObject
    {
        public readonly ObserverFront Observer;
        readonly List<IntPtr> views = new List<IntPtr>(), labels = new List<IntPtr>();
        public readonly List<object> ResourceColors = new List<object>();
        public readonly Dictionary<int, int> ColorMapping = new Dictionary<int, int>();
        public readonly Dictionary<IntPtr, int> ObserverFrameRateCaps = new Dictionary<IntPtr, int>();

        public RendererFront(ObserverFront observer) { Observer = observer; }

        public IView* AddView(IObserverFront* observer, IntPtr hWnd, int viewType, string name, bool withAxis)
        {
            IView* v = NativeHeap.New<IView>(new ViewFront(this, observer, hWnd, viewType, name, withAxis));
            views.Add((IntPtr)v);
            return v;
        }

        public bool RemoveView(IView* view)
        {
            if (!views.Remove((IntPtr)view)) return false;
            NativeHeap.Free(view);
            return true;
        }

        public ILabel3D* CreateLabel(long componentId)
        {
            if (Observer.Find(componentId) == null) return null;
            ILabel3D* l = NativeHeap.New<ILabel3D>(new NativeObject());
            NativeHeap.Of<NativeObject>(l).Set("ComponentId", componentId);
            labels.Add((IntPtr)l);
            return l;
        }

        public void DestroyLabel(ILabel3D* label)
        {
            if (labels.Remove((IntPtr)label)) NativeHeap.Free(label);
        }
    }

    public unsafe class ViewFront : NativeObject
    {
        public readonly RendererFront Renderer;
        public readonly IObserverFront* Observer;
        public readonly IntPtr Window;
        public readonly int ViewType;
        public readonly bool WithAxis;
        public string Name;
        /// <summary>The camera: rotate x, y, z, angle, scale x, y, z, translate x, y, z, distance.</summary>
        public readonly double[] Camera = { 0, 0, 0, 0, 1, 1, 1, 0, 0, 0, 50 };
        public double[] Center = new double[3];
        public List<uint> Layers = new List<uint>();
        /// <summary>Each: layer id, x, y, z offset, rotation centre x, y, z, direction, tilt, roll, scale x, y, z.</summary>
        public List<double[]> LayerTransformations = new List<double[]>();
        public int[] BackgroundColor = { 0, 0, 0, 255 };
        public PickingCallback* Picking;
        public UserHasModifiedCameraCallback* CameraCallback;

        public ViewFront(RendererFront renderer, IObserverFront* observer, IntPtr window, int viewType, string name, bool withAxis)
        {
            Renderer = renderer; Observer = observer; Window = window; ViewType = viewType; Name = name; WithAxis = withAxis;
        }

        public void SetCamera(params double[] camera) => Array.Copy(camera, Camera, Camera.Length);

        /// <summary>Aims the camera at a point from a distance that keeps a sphere of the radius in sight.</summary>
        public void ZoomTo(double x, double y, double z, double radius)
        {
            Center = new[] { x, y, z };
            Camera[7] = -x; Camera[8] = -y; Camera[9] = -z;
            Camera[10] = Math.Max(radius, 1) * 2;
        }

        /// <summary>Zooms to the box holding the components' positions; no components leaves the camera as it is.</summary>
        public void ZoomToComponents(IEnumerable<long> ids)
        {
            List<long> list = ids.ToList();
            if (list.Count == 0) return;
            double[] b = Renderer.Observer.Bounds(list);
            double dx = b[1] - b[0], dy = b[3] - b[2], dz = b[5] - b[4];
            ZoomTo((b[0] + b[1]) / 2, (b[2] + b[3]) / 2, (b[4] + b[5]) / 2, Math.Sqrt(dx * dx + dy * dy + dz * dz) / 2);
        }

        public void ZoomToExtent() => ZoomToComponents(Renderer.Observer.All.Select(p => NativeHeap.Of<ComponentFront>((void*)p).Id));
    }
}
