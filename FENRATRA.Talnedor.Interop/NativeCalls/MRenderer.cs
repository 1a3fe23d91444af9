// The members of MRenderer, MView and MLabel3D that hand on to the native renderer.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using FENRATRA.Talnedor.Interfaces;
using NativeEngine;
using ____ATL_Surface_Wrapper____;

namespace FENRATRA.Talnedor.Interop
{
    internal unsafe partial class MRenderer
    {
        private RendererFront Front => NativeHeap.Of<RendererFront>(m_Proxy);

        public virtual IMView3D AddView(IObserver observer, IntPtr hWnd, View3DType viewType, string name, bool withAxis = false)
            => new MView(this, Front.AddView(((MObserver)observer).get(), hWnd, (int)viewType, name, withAxis));

        public virtual void RemoveView(IMView3D view) => ((MView)view)?.Dispose();

        internal bool RemoveNativeView(FENRATRA.Talnedor.Interfaces.IView* view) => Front.RemoveView(view);

        public virtual void Refresh() => Front.Set("Refreshes", Front.Get<int>("Refreshes") + 1);
        public virtual bool IsRenderingEnabled { get => Front.Get("IsRenderingEnabled", true); set => Front.Set("IsRenderingEnabled", value); }
        public virtual bool IsRenderingLocked { get => Front.Get<bool>("IsRenderingLocked"); set => Front.Set("IsRenderingLocked", value); }
        public virtual bool IsStereoRenderingEnabled { get => Front.Get<bool>("IsStereoRenderingEnabled"); set => Front.Set("IsStereoRenderingEnabled", value); }
        public virtual bool DesignSupportAllowed { get => Front.Get<bool>("DesignSupportAllowed"); set => Front.Set("DesignSupportAllowed", value); }
        public virtual bool DesignSupportEnabled { get => Front.Get<bool>("DesignSupportEnabled"); set => Front.Set("DesignSupportEnabled", value); }

        public virtual void SetDesignSupportParameters(DesignSupport_HandleSet handleSet, DesignSupport_HandleCoordinateSystemSet coordinateSystemSet, float handleScale, double snapAngleDegrees, double snapXyz, bool supportChildren)
            => Front.Set("DesignSupportParameters", new object[] { handleSet, coordinateSystemSet, handleScale, snapAngleDegrees, snapXyz, supportChildren });

        public virtual void SetFrameRateCap(int cap) => Front.Set("FrameRateCap", cap);
        public virtual void setFrameRateCapForObserver(IObserver observer, int cap) => Front.ObserverFrameRateCaps[(IntPtr)((MObserver)observer).get()] = cap;
        public virtual void SetPresenceTrackingProductColor(UInt32 rgb) => Front.Set("PresenceTrackingProductColor", rgb);

        public virtual void GetSceneBoundingBox(ref double xmin, ref double xmax, ref double ymin, ref double ymax, ref double zmin, ref double zmax)
        {
            double[] b = Front.Observer.Bounds();
            xmin = b[0]; xmax = b[1]; ymin = b[2]; ymax = b[3]; zmin = b[4]; zmax = b[5];
        }

        public virtual void SetShadingModel(ShadingModel shadingModel) => Front.Set("ShadingModel", shadingModel);
        public virtual void SetOutlineEnabled(bool enable) => Front.Set("OutlineEnabled", enable);

        public virtual ILabel3D CreateComponentLabel(long componentId)
        {
            FENRATRA.Talnedor.Interfaces.ILabel3D* label = Front.CreateLabel(componentId);
            return label == null ? null : new MLabel3D(label);
        }

        public virtual void DestroyComponentLabel(ILabel3D label)
        {
            if (label != null) Front.DestroyLabel(((MLabel3D)label).get());
        }

        public virtual bool AddResourceColor(IResourceColor color)
        {
            if (color == null || Front.ResourceColors.Contains(color)) return false;
            Front.ResourceColors.Add(color);
            return true;
        }

        public virtual bool RemoveResourceColor(IResourceColor color) => Front.ResourceColors.Remove(color);

        /// <summary>An index never mapped maps to itself.</summary>
        public virtual int GetDefaultResourceColorMappedIndex(int index) => Front.ColorMapping.TryGetValue(index, out int mapped) ? mapped : index;

        public virtual bool SetDefaultResourceColorMappedIndex(int index, int mappedIndex)
        {
            Front.ColorMapping[index] = mappedIndex;
            return true;
        }

        /// <summary>Nothing is drawn: no frame rate.</summary>
        public virtual double GetLastFramePerSec() => 0;
        public virtual double GetLastMsPerFrame() => 0;
    }

    internal unsafe partial class MView
    {
        private ViewFront Front => NativeHeap.Of<ViewFront>(m_Proxy);

        public MView(IRenderer renderer, FENRATRA.Talnedor.Interfaces.IView* p)
        {
            m_renderer = renderer;
            m_Proxy = p;
            m_step = 1;
            m_stepZoom = 10;
            m_stepRotation = Math.PI / 36;
            m_PickingCallbackProxy = NativeHeap.New<PickingCallback>(this);
            m_UserHasModifiedCameraCallbackProxy = NativeHeap.New<UserHasModifiedCameraCallback>(this);
            Front.Picking = m_PickingCallbackProxy;
            Front.CameraCallback = m_UserHasModifiedCameraCallbackProxy;
            int[] c = Front.BackgroundColor;
            m_backgroundColor = Color.FromArgb(c[3], c[0], c[1], c[2]);
        }

        /// <summary>Removes the native view from its renderer and frees its callbacks.</summary>
        public virtual void DestroyView()
        {
            if (m_Proxy == null) return;
            ((MRenderer)m_renderer).RemoveNativeView(m_Proxy);
            NativeHeap.Free(m_PickingCallbackProxy);
            NativeHeap.Free(m_UserHasModifiedCameraCallbackProxy);
            m_Proxy = null;
            m_PickingCallbackProxy = null;
            m_UserHasModifiedCameraCallbackProxy = null;
        }

        public virtual IView3DData Matrix
        {
            get
            {
                double[] c = Front.Camera;
                return new MViewData { RotateX = c[0], RotateY = c[1], RotateZ = c[2], Angle = c[3], ScaleX = c[4], ScaleY = c[5], ScaleZ = c[6], TranslateX = c[7], TranslateY = c[8], TranslateZ = c[9], Distance = c[10] };
            }
            set
            {
                Front.SetCamera(value.RotateX, value.RotateY, value.RotateZ, value.Angle, value.ScaleX, value.ScaleY, value.ScaleZ, value.TranslateX, value.TranslateY, value.TranslateZ, value.Distance);
            }
        }

        public virtual void SetMatrix(double x, double y, double z, double rotatex, double rotatey, double rotatez, double scalex, double scaley, double scalez, double angle, double distance)
            => Front.SetCamera(rotatex, rotatey, rotatez, angle, scalex, scaley, scalez, x, y, z, distance);

        public virtual string ViewName { get => Front.Name; set => Front.Name = value; }

        public virtual View3DPoint Center
        {
            get { double[] c = Front.Center; return new View3DPoint(c[0], c[1], c[2]); }
            set => Front.Center = new[] { value.X, value.Y, value.Z };
        }

        /// <summary>Nothing is drawn, so nothing is under any pixel.</summary>
        public virtual IMComponent3D Pick(int wx, int wy) => null;
        public virtual IMComponent3D PickedComponent => null;
        public virtual List<IMComponent3D> FindComponents(int wx0, int wy0, int wx1, int wy1, bool includeTransient, bool includePartial) => new List<IMComponent3D>();

        public virtual void GetPickedPoint(out double x, out double y, out double z) { x = y = z = 0; }
        public virtual void GetPickedPointLocalCoordinates(IMComponent3D component, out double x, out double y, out double z) { x = y = z = 0; }

        /// <summary>With no projection, every window point maps to the view's centre.</summary>
        public virtual void Unproject(int wx, int wy, double d, out double x, out double y, out double z) { double[] c = Front.Center; x = c[0]; y = c[1]; z = c[2]; }
        public virtual void PlaneIntersect(int wx, int wy, out double x, out double y, out double z) => Unproject(wx, wy, 0, out x, out y, out z);

        bool IMView3D.BackgroundPickingEnabled { get => BackgroundPickingEnabled; set => Front.Set("BackgroundPickingEnabled", value); }

        Color IMView3D.BackgroundColor { get => BackgroundColor; set => SetBackgroundColor(value.R, value.G, value.B, value.A); }

        public virtual void SetBackgroundColor(int r, int g, int b, int a)
        {
            Front.BackgroundColor = new[] { r, g, b, a };
            m_backgroundColor = Color.FromArgb(a, r, g, b);
        }

        public virtual void SetAngle(int t, double h) => Front.Set("Angle." + t, h);
        public virtual void SetProjectionType(int projectionType, bool orthoInTopViewOnly = true) => Front.Set("ProjectionType", new object[] { projectionType, orthoInTopViewOnly });
        public virtual void SetLayers(List<uint> layers) => Front.Layers = new List<uint>(layers);
        public virtual List<uint> GetLayers() => new List<uint>(Front.Layers);

        public virtual void SetLayerTransformations(List<IMLayerTransformation> list, bool animate)
        {
            Front.LayerTransformations = list.Select(t => new double[] { t.LayerId, t.XOffset, t.YOffset, t.ZOffset, t.RotationCentreX, t.RotationCentreY, t.RotationCentreZ, t.DirectionOffset, t.TiltOffset, t.RollOffset, t.ScaleX, t.ScaleY, t.ScaleZ }).ToList();
        }

        public virtual List<IMLayerTransformation> GetLayerTransformations()
        {
            return Front.LayerTransformations.Select(v => (IMLayerTransformation)new MLayerTransformation
            {
                LayerId = (uint)v[0], XOffset = v[1], YOffset = v[2], ZOffset = v[3], RotationCentreX = v[4], RotationCentreY = v[5], RotationCentreZ = v[6],
                DirectionOffset = v[7], TiltOffset = v[8], RollOffset = v[9], ScaleX = v[10], ScaleY = v[11], ScaleZ = v[12]
            }).ToList();
        }

        public virtual void EnableManipulator() => Front.Set("Manipulator", true);
        public virtual void DisableManipulator() => Front.Set("Manipulator", false);
        public virtual void BlockManipulator(bool bRotate, bool bTranslate, bool bZoom) => Front.Set("ManipulatorBlocked", new[] { bRotate, bTranslate, bZoom });
        public virtual void FollowProduct() => Front.Set("FollowProduct", true);
        public virtual bool DragMode { get => Front.Get<bool>("DragMode"); set => Front.Set("DragMode", value); }
        public virtual bool CtrlDragMode { get => Front.Get<bool>("CtrlDragMode"); set => Front.Set("CtrlDragMode", value); }
        public virtual bool CtrlShiftDragMode { get => Front.Get<bool>("CtrlShiftDragMode"); set => Front.Set("CtrlShiftDragMode", value); }

        /// <summary>Nothing is ever picked, so there is nothing to zoom to.</summary>
        public virtual void ZoomToPicked() { }
        public virtual void ZoomToComponents(List<IMComponent3D> components) => Front.ZoomToComponents(components.Select(c => c.ID));
        public virtual void ZoomTo(double centreX, double centreY, double centreZ, double radius) => Front.ZoomTo(centreX, centreY, centreZ, radius);
        public virtual void ZoomToExtent() => Front.ZoomToExtent();
        public virtual void ZoomIn(float x, float y, int width, int height) => ZoomIn();
        public virtual void ZoomOut(float x, float y, int width, int height) => ZoomOut();

        public virtual bool IsCaughtProductInHold => Front.Get("CaughtProduct", -1L) != -1;
        public virtual void CatchProduct(IMComponent3D product, int x, int y) => Front.Set("CaughtProduct", product.ID);
        public virtual void ReleaseProduct(IMComponent3D product, int x, int y) => Front.Set("CaughtProduct", -1L);

        public virtual void ReleaseProduct(IMComponent3D product, IMComponent3D targetComponent, int wx, int wy, double x, double y, double z, bool dropInMiddle = false)
        {
            product.SetPropertyDouble("x", x); product.SetPropertyDouble("y", y); product.SetPropertyDouble("z", z);
            ReleaseProduct(product, wx, wy);
        }

        public virtual bool DragProduct(IMComponent3D product, int x, int y) => product != null && Front.Get("CaughtProduct", -1L) == product.ID;

        public virtual IntPtr GetGraphicsContextInterface()
        {
            IntPtr context = Front.Get<IntPtr>("GraphicsContext");
            if (context == IntPtr.Zero) Front.Set("GraphicsContext", context = (IntPtr)NativeHeap.New<FENRATRA.Talnedor.SceneGraph.IGraphicsContext>(new SceneObject("GraphicsContext")));
            return context;
        }

        public virtual void HoldEquipment(List<IMComponent3D> equipment, int x, int y) => Front.Set("HeldEquipment", equipment.Select(e => e.ID).ToList());

        public virtual void ReleaseEquipment(IMComponent3D equipment, int wx, int wy, double x, double y, double z)
        {
            equipment.SetPropertyDouble("x", x); equipment.SetPropertyDouble("y", y); equipment.SetPropertyDouble("z", z);
            Front.Set("HeldEquipment", new List<long>());
        }
    }

    internal unsafe partial class MLabel3D
    {
        private NativeObject Front => NativeHeap.Of<NativeObject>(m_Proxy);

        public virtual void SetLabelStyle(LabelStyle style) => Front.Set("LabelStyle", style);
        public virtual void SetPosition(double x, double y, double z) => Front.Set("Position", new[] { x, y, z });
        public virtual void SetFont(string fontName) => Front.Set("Font", fontName);
        public virtual void SetFontColour(float rFont, float gFont, float bFont, float aFont) => Front.Set("FontColour", new[] { rFont, gFont, bFont, aFont });
        public virtual void SetBackDropColour(float rBackDrop, float gBackDrop, float bBackDrop, float aBackDrop) => Front.Set("BackDropColour", new[] { rBackDrop, gBackDrop, bBackDrop, aBackDrop });
        public virtual void SetAsBillboard(bool billboard) => Front.Set("Billboard", billboard);
        public virtual void SetFixedSizeInPixelsEnabled(bool enable) => Front.Set("FixedSizeInPixels", enable);
        public virtual void SetCharSize(float size) => Front.Set("CharSize", size);
        public virtual void SetAlwaysOnTop(bool always) => Front.Set("AlwaysOnTop", always);
        public virtual void SetText(string text) => Front.Set("Text", text);
        public virtual void SetTextOffset(float x, float y) => Front.Set("TextOffset", new[] { x, y });
        public virtual void SetSymbol(uint symbolId) => Front.Set("Symbol", symbolId);
        public virtual void SetSymbolVisible(bool visible) => Front.Set("SymbolVisible", visible);
        public virtual void SetSymbolSize(float d) => Front.Set("SymbolSize", d);
        public virtual void SetSymbolOffset(float x, float y) => Front.Set("SymbolOffset", new[] { x, y });
        public virtual void SetVisible(bool visible) => Front.Set("Visible", visible);
    }
}
