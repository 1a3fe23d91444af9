// The members of MSceneGraph and of the scene graph object wrappers that hand on to the native
// scene graph.
using System;
using System.Collections.Generic;
using System.IO;
using FENRATRA.Talnedor.Interfaces;
using FENRATRA.Talnedor.SceneGraph;
using NativeEngine;

namespace FENRATRA.Talnedor.Interop
{
    public unsafe partial class MSceneGraph
    {
        private SceneGraphFront Front => NativeHeap.Of<SceneGraphFront>(m_Proxy);

        public virtual IMGraphicsContext CreateGraphicsContext(IntPtr hWnd)
        {
            IGraphicsContext* context = Front.Create<IGraphicsContext>("GraphicsContext");
            SceneGraphFront.Of(context).Set("Window", hWnd);
            return new MGraphicsContext(context);
        }

        public virtual void DeleteGraphicsContext(IMGraphicsContext context) => Front.Delete(((MGraphicsContext)context).get());

        /// <summary>A prototype of one part, named partName, holding the model file's geometry; null when the file is missing.</summary>
        public virtual IMModelPrototype LoadModelPrototype(string fileName, string partName)
        {
            if (!File.Exists(fileName)) return null;
            IModelPrototype* prototype = Front.Create<IModelPrototype>("ModelPrototype", fileName);
            AddModelPart(prototype, partName, fileName);
            return new MModelPrototype(prototype);
        }

        /// <summary>A prototype with a part for each object of the model file; null when the file is missing.</summary>
        public virtual IMModelPrototype LoadModelPrototypeAndSplitParts(string fileName)
        {
            if (!File.Exists(fileName)) return null;
            IModelPrototype* prototype = Front.Create<IModelPrototype>("ModelPrototype", fileName);
            foreach (string part in SceneGraphFront.ReadModelPartNames(fileName)) AddModelPart(prototype, part, fileName);
            return new MModelPrototype(prototype);
        }

        private void AddModelPart(IModelPrototype* prototype, string partName, string fileName)
        {
            IModelPartPrototype* part = Front.Create<IModelPartPrototype>("ModelPartPrototype", partName);
            IModelGeometry* geometry = Front.Create<IModelGeometry>("ModelGeometry", fileName);
            SceneGraphFront.Of(geometry).Set("File", fileName);
            SceneGraphFront.Of(part).Children.Add((IntPtr)geometry);
            SceneGraphFront.Of(prototype).Children.Add((IntPtr)part);
        }

        public virtual IMModelPrototype CreateModelPrototype() => new MModelPrototype(Front.Create<IModelPrototype>("ModelPrototype"));
        public virtual IMCubeGeometry CreateCubeGeometry() => new MCubeGeometry(Front.Create<ICubeGeometry>("CubeGeometry"));
        public virtual IMLineGeometry CreateLineGeometry() => new MLineGeometry(Front.Create<ILineGeometry>("LineGeometry"));
        public virtual IMLineSequenceGeometry CreateLineSequenceGeometry() => new MLineSequenceGeometry(Front.Create<ILineSequenceGeometry>("LineSequenceGeometry"));
        public virtual IMConeGeometry CreateConeGeometry() => new MConeGeometry(Front.Create<IConeGeometry>("ConeGeometry"));
        public virtual IMTexture CreateTexture() => new MTexture(Front.Create<ITexture>("Texture"));
        public virtual void DeleteTexture(IMTexture t) => Front.Delete(((MTexture)t).get());
        public virtual void DeleteGeometry(IMModelGeometry geo) => Front.Delete(((MModelGeometry)geo).get());

        /// <summary>Nothing is drawn: the frame is only counted.</summary>
        public virtual void RenderFrame() => Front.FramesRendered++;

        /// <summary>No OpenGL driver: versions 0, names empty.</summary>
        public virtual double GetGLVersion() => 0;
        public virtual double GetGLSLVersion() => 0;
        public virtual string GetDriverVendor() => "";
        public virtual string GetDriverRenderer() => "";
        public virtual string GetGLExtensions() => "";
    }

    public unsafe partial class MCubeGeometry
    {
        private SceneObject Front => SceneGraphFront.Of(m_Proxy);
        public virtual void SetDimensions(double length, double width, double height) => Front.Set("Dimensions", new[] { length, width, height });
        public virtual void SetCurvatureDeg(double arcDeg, double radius) => Front.Set("Curvature", new[] { arcDeg, radius });
        public virtual void SetPositionOffset(SceneGraphCubePositionOffset ofsType) => Front.Set("PositionOffset", ofsType);
        public virtual void SetLeftAngleDeg(double angleDeg) => Front.Set("LeftAngle", angleDeg);
        public virtual void SetRightAngleDeg(double angleDeg) => Front.Set("RightAngle", angleDeg);
        public virtual void SetShearAngleDeg(double angleDeg) => Front.Set("ShearAngle", angleDeg);
        public virtual void SetSpiralHeight(double height) => Front.Set("SpiralHeight", height);

        public virtual void RemoveSide(ScenGraphCubeSide side)
        {
            List<ScenGraphCubeSide> removed = Front.Get("RemovedSides", new List<ScenGraphCubeSide>());
            if (!removed.Contains(side)) removed.Add(side);
            Front.Set("RemovedSides", removed);
        }
    }

    public unsafe partial class MConeGeometry
    {
        private SceneObject Front => SceneGraphFront.Of(m_Proxy);
        public virtual void SetPositionOffset(int offset) => Front.Set("PositionOffset", offset);
        public virtual void SetOrientationDeg(int direction, int tilt, int roll) => Front.Set("Orientation", new[] { direction, tilt, roll });
        public virtual void SetPosition(int x, int y, int z) => Front.Set("Position", new[] { x, y, z });
        public virtual void SetDimensions(double radius, double height) => Front.Set("Dimensions", new[] { radius, height });
    }

    public unsafe partial class MLineGeometry
    {
        private SceneObject Front => SceneGraphFront.Of(m_Proxy);
        public virtual void SetCoordinates(double x0, double y0, double z0, double x1, double y1, double z1) => Front.Set("Coordinates", new[] { x0, y0, z0, x1, y1, z1 });
        public virtual void SetLineWidth(double units) => Front.Set("LineWidth", units);
    }

    public unsafe partial class MLineSequenceGeometry
    {
        private SceneObject Front => SceneGraphFront.Of(m_Proxy);
        private List<double[]> Points => Front.Get<List<double[]>>("Points");

        /// <summary>Starts a new sequence of points.</summary>
        public virtual void StartAt(double x, double y, double z) => Front.Set("Points", new List<double[]> { new[] { x, y, z } });

        public virtual void MoveTo(double x, double y, double z)
        {
            if (Points == null) StartAt(0, 0, 0);
            Points.Add(new[] { x, y, z });
        }

        public virtual void MoveBy(double x, double y, double z)
        {
            if (Points == null) StartAt(0, 0, 0);
            double[] last = Points[Points.Count - 1];
            Points.Add(new[] { last[0] + x, last[1] + y, last[2] + z });
        }

        public virtual void SetLineWidth(double units) => Front.Set("LineWidth", units);
        public virtual void SetDrawAsQuads(bool drawAsQuads) => Front.Set("DrawAsQuads", drawAsQuads);
    }

    public unsafe partial class MTexture
    {
        public virtual bool LoadFromFile(string fileName)
        {
            if (!File.Exists(fileName)) return false;
            SceneGraphFront.Of(m_Proxy).Set("File", fileName);
            return true;
        }
    }

    public unsafe partial class MGraphicsContext
    {
        private SceneObject Front => SceneGraphFront.Of(m_Proxy);
        public virtual void ZoomToPicked() => Front.Set("Zoom", "Picked");
        public virtual void ZoomToExtent() => Front.Set("Zoom", "Extent");
        public virtual void SetBackgroundColor(int r, int g, int b) => Front.Set("BackgroundColor", new[] { r, g, b });
        public virtual void SetAxesModelInstance(IMModelInstance axes) => Front.Set("Axes", (IntPtr)((MModelInstance)axes).get());
    }

    public unsafe partial class MModelGeometry
    {
        public virtual Boolean LoadFromFile(string fileName)
        {
            if (!File.Exists(fileName)) return false;
            SceneGraphFront.Of(m_Proxy).Set("File", fileName);
            return true;
        }

        /// <summary>Adds the names of the loaded model file's objects.</summary>
        public virtual void ExploreParts(List<string> partNames)
        {
            string file = SceneGraphFront.Of(m_Proxy).Get<string>("File");
            if (file != null) partNames.AddRange(SceneGraphFront.ReadModelPartNames(file));
        }
    }

    public unsafe partial class MModelPartPrototype
    {
        private SceneObject Front => SceneGraphFront.Of(m_Proxy);
        public virtual string GetName() => Front.Name;
        public virtual void SetTexture(IMTexture texture) => Front.Set("Texture", (IntPtr)((MTexture)texture).get());
        public virtual void SetColour(float r, float g, float b, float a) => Front.Set("Colour", new[] { r, g, b, a });
        public virtual void AddGeometry(IMLineGeometry geometry) => Front.Children.Add((IntPtr)((MLineGeometry)geometry).get());
        public virtual void AddGeometry(IMLineSequenceGeometry geometry) => Front.Children.Add((IntPtr)((MLineSequenceGeometry)geometry).get());
        public virtual void AddGeometry(IMCubeGeometry geometry) => Front.Children.Add((IntPtr)((MCubeGeometry)geometry).get());
        public virtual void AddGeometry(IMConeGeometry geometry) => Front.Children.Add((IntPtr)((MConeGeometry)geometry).get());
    }

    public unsafe partial class MModelPrototype
    {
        private SceneObject Front => SceneGraphFront.Of(m_Proxy);

        private List<IntPtr> Parts => Front.Children;

        /// <summary>An instance of the prototype, with an instance of each of its parts.</summary>
        public virtual IMModelInstance CreateModelInstance(string name, IMModelInstance parent)
        {
            IModelInstance* instance = Front.Graph.Create<IModelInstance>("ModelInstance", name);
            SceneObject state = SceneGraphFront.Of(instance);
            state.Set("Prototype", (IntPtr)m_Proxy);
            if (parent != null) state.Set("Parent", (IntPtr)((MModelInstance)parent).get());
            foreach (IntPtr part in Parts)
                state.Children.Add((IntPtr)Front.Graph.Create<IModelPartInstance>("ModelPartInstance", SceneGraphFront.Of((void*)part).Name));
            return new MModelInstance(instance);
        }

        public virtual IMModelPartPrototype CreateModelPart(string partName)
        {
            IModelPartPrototype* part = Front.Graph.Create<IModelPartPrototype>("ModelPartPrototype", partName);
            Parts.Add((IntPtr)part);
            return new MModelPartPrototype(part);
        }

        public virtual uint GetNumModelParts() => (uint)Parts.Count;

        public virtual IMModelPartPrototype GetModelPartPrototype(int idx) => idx >= 0 && idx < Parts.Count ? new MModelPartPrototype((IModelPartPrototype*)Parts[idx]) : null;

        public virtual void DeleteModelPart(int partIdx)
        {
            if (partIdx < 0 || partIdx >= Parts.Count) return;
            IntPtr part = Parts[partIdx];
            Parts.RemoveAt(partIdx);
            Front.Graph.Delete((void*)part);
        }

        public virtual void Destroy() => Front.Graph.Delete(m_Proxy);
        public virtual void SetRenderingHint(int p) => Front.Set("RenderingHint", p);
    }

    public unsafe partial class MModelInstance
    {
        private SceneObject Front => SceneGraphFront.Of(m_Proxy);
        public virtual void SetOrientationDeg(double direction, double tilt, double roll) => Front.Set("Orientation", new[] { direction, tilt, roll });
        public virtual void SetPosition(double x, double y, double z) => Front.Set("Position", new[] { x, y, z });
        public virtual void SetScale(double scaleX, double scaleY, double scaleZ) => Front.Set("Scale", new[] { scaleX, scaleY, scaleZ });
        public virtual void SetVisible(bool visible) => Front.Set("Visible", visible);
        public virtual void SetSelectable(bool selectable) => Front.Set("Selectable", selectable);
        public virtual void SetTexture(IMTexture texture) => Front.Set("Texture", (IntPtr)((MTexture)texture).get());
        public virtual void Destroy() => Front.Graph.Delete(m_Proxy);
        public virtual void SetLayerId(uint layerId) => Front.Set("LayerId", layerId);
        public virtual uint GetLayerId() => Front.Get<uint>("LayerId");

        public virtual IMModelPartInstance GetModelPartInstance(string partName)
            => GetModelPartInstance(Front.Children.FindIndex(p => SceneGraphFront.Of((void*)p).Name == partName));

        public virtual IMModelPartInstance GetModelPartInstance(int index)
            => index >= 0 && index < Front.Children.Count ? new MModelPartInstance((IModelPartInstance*)Front.Children[index]) : null;
    }

    public unsafe partial class MModelPartInstance
    {
        private SceneObject Front => SceneGraphFront.Of(m_Proxy);
        public virtual void SetVisible(bool visible) => Front.Set("Visible", visible);
        public virtual void SetColour(float r, float g, float b, float a) => Front.Set("Colour", new[] { r, g, b, a });

        public virtual IMModelPartInstanceLabel GetOrCreatePartLabel()
        {
            IntPtr label = Front.Get<IntPtr>("Label");
            if (label == IntPtr.Zero) Front.Set("Label", label = (IntPtr)Front.Graph.Create<IModelPartInstanceLabel>("ModelPartInstanceLabel"));
            return new MModelPartInstanceLabel((IModelPartInstanceLabel*)label);
        }
    }

    /// <summary>Wraps the label of a model part instance.</summary>
    public unsafe class MModelPartInstanceLabel : IMModelPartInstanceLabel
    {
        private readonly IModelPartInstanceLabel* m_Proxy;
        public MModelPartInstanceLabel(IModelPartInstanceLabel* proxy) { m_Proxy = proxy; }
        public IModelPartInstanceLabel* get() => m_Proxy;
        private SceneObject Front => SceneGraphFront.Of(m_Proxy);
        public virtual void SetText(string text) => Front.Set("Text", text);
        public virtual void SetFontColour(float r, float g, float b, float a) => Front.Set("FontColour", new[] { r, g, b, a });
        public virtual void SetOrigin(int origin) => Front.Set("Origin", origin);
        public virtual void SetPosition(float x, float y, float z) => Front.Set("Position", new[] { x, y, z });
        public virtual void SetAsBillboard(bool billboard) => Front.Set("Billboard", billboard);
        public virtual void SetVisible(bool visible) => Front.Set("Visible", visible);
    }
}
