/*
 * Wraps raw pointers to native scene-graph interfaces in managed classes, so managed code can hold
 * them and hand them back unchanged. Each wrapper keeps the pointer it was built with and returns
 * it from GetProxy or getInterface. None of them calls through the pointer, frees it or checks it
 * for null. Shape wrappers derive from MGeometry: they pass their typed pointer, cast to the
 * generic geometry pointer, to the base constructor and also keep the typed copy, so one address
 * is reachable both ways. MSceneGraph and MGraphicsContext can also be built from an IntPtr, while
 * MVector3D and MStat only hold fields.
 */
using System;


namespace SceneGraphInterop
{
    /// <summary>
    /// Base for every shape wrapper here, so any shape can be passed where a generic geometry
    /// pointer is needed.
    /// </summary>
    public class MGeometry
    {
        /// <summary>
        /// Protected so derived shapes share it; only the constructor sets it.
        /// </summary>
        protected unsafe FENRATRA.Talnedor.SceneGraph.IGeometry* m_Proxy;

        /// <summary>
        /// Stores the pointer as given; a null pointer is accepted and later returned by GetProxy
        /// as null.
        /// </summary>
        public unsafe MGeometry(FENRATRA.Talnedor.SceneGraph.IGeometry* proxy)
        {
            m_Proxy = proxy;
        }

        /// <summary>
        /// Nothing in these classes keeps the native object alive or releases it, so the returned
        /// pointer is only valid while the native side keeps that object.
        /// </summary>
        public unsafe FENRATRA.Talnedor.SceneGraph.IGeometry* GetProxy()
        {
            return m_Proxy;
        }
    }

    /// <summary>
    /// Shape wrappers pass their typed pointer to MGeometry as the generic geometry pointer and
    /// keep it typed for getInterface.
    /// </summary>
    public class MConeGeometry : MGeometry
    {
        /// <summary>
        /// Typed copy of the same pointer the base stores as IGeometry*; both come from one
        /// constructor argument and neither is reassigned afterwards.
        /// </summary>
        private unsafe FENRATRA.Talnedor.SceneGraph.IConeGeometry* m_ProxyCone;

        /// <summary>
        /// For a pointer p, GetProxy() returns (IGeometry*)p and getInterface() returns p; a C#
        /// pointer cast reinterprets the address without moving it, so both hold the same numeric
        /// address.
        /// </summary>
        public unsafe MConeGeometry(FENRATRA.Talnedor.SceneGraph.IConeGeometry* proxy) : base((FENRATRA.Talnedor.SceneGraph.IGeometry*)proxy)
        {
            m_ProxyCone = proxy;
        }
        
        public unsafe FENRATRA.Talnedor.SceneGraph.IConeGeometry* getInterface()
        {
            return m_ProxyCone;
        }
    }

    /// <summary>
    /// Same pattern as MConeGeometry: the cylinder pointer is stored twice, once generic in the
    /// base and once typed here.
    /// </summary>
    public class MCylinderGeometry : MGeometry
    {
        private unsafe FENRATRA.Talnedor.SceneGraph.ICylinderGeometry* m_ProxyCylinder;

        public unsafe MCylinderGeometry(FENRATRA.Talnedor.SceneGraph.ICylinderGeometry* proxy) : base((FENRATRA.Talnedor.SceneGraph.IGeometry*)proxy)
        {
            m_ProxyCylinder = proxy;
        }

        public unsafe FENRATRA.Talnedor.SceneGraph.ICylinderGeometry* getInterface()
        {
            return m_ProxyCylinder;
        }
    }

    /// <summary>
    /// Same pattern as MConeGeometry, for extrusion geometry.
    /// </summary>
    public class MExtrusionGeometry : MGeometry
    {
        private unsafe FENRATRA.Talnedor.SceneGraph.IExtrusionGeometry* m_ProxyExtrusion;

        public unsafe MExtrusionGeometry(FENRATRA.Talnedor.SceneGraph.IExtrusionGeometry* proxy) : base((FENRATRA.Talnedor.SceneGraph.IGeometry*)proxy)
        {
            m_ProxyExtrusion = proxy;
        }

        public unsafe FENRATRA.Talnedor.SceneGraph.IExtrusionGeometry* getInterface()
        {
            return m_ProxyExtrusion;
        }
    }

    /// <summary>
    /// Same pattern as MConeGeometry, for single-line geometry.
    /// </summary>
    public class MLineGeometry : MGeometry
    {
        private unsafe FENRATRA.Talnedor.SceneGraph.ILineGeometry* m_ProxyLine;

        public unsafe MLineGeometry(FENRATRA.Talnedor.SceneGraph.ILineGeometry* proxy) : base((FENRATRA.Talnedor.SceneGraph.IGeometry*)proxy)
        {
            m_ProxyLine = proxy;
        }

        public unsafe FENRATRA.Talnedor.SceneGraph.ILineGeometry* getInterface()
        {
            return m_ProxyLine;
        }
    }

    public class MLineSequenceGeometry : MGeometry
    {
        /// <summary>
        /// Shares its name with MLineGeometry's field, but both are private, so they do not clash.
        /// </summary>
        private unsafe FENRATRA.Talnedor.SceneGraph.ILineSequenceGeometry* m_ProxyLine;

        public unsafe MLineSequenceGeometry(FENRATRA.Talnedor.SceneGraph.ILineSequenceGeometry* proxy) : base((FENRATRA.Talnedor.SceneGraph.IGeometry*)proxy)
        {
            m_ProxyLine = proxy;
        }

        public unsafe FENRATRA.Talnedor.SceneGraph.ILineSequenceGeometry* getInterface()
        {
            return m_ProxyLine;
        }
    }

    /// <summary>
    /// Does not derive from MGeometry, so a label cannot be passed where an MGeometry is expected;
    /// it has its own GetProxy.
    /// </summary>
    public class MModelPartInstanceLabel
    {
        private unsafe FENRATRA.Talnedor.SceneGraph.IModelPartInstanceLabel* m_Proxy;

        public unsafe MModelPartInstanceLabel(FENRATRA.Talnedor.SceneGraph.IModelPartInstanceLabel* proxy)
        {
            m_Proxy = proxy;
        }

        public unsafe FENRATRA.Talnedor.SceneGraph.IModelPartInstanceLabel* GetProxy()
        {
            return m_Proxy;
        }
    }

    /// <summary>
    /// Same pattern as MConeGeometry, for cube geometry.
    /// </summary>
    public class MCubeGeometry : MGeometry
    {
        private unsafe FENRATRA.Talnedor.SceneGraph.ICubeGeometry* m_ProxyCube;

        public unsafe MCubeGeometry(FENRATRA.Talnedor.SceneGraph.ICubeGeometry* proxy) : base((FENRATRA.Talnedor.SceneGraph.IGeometry*)proxy)
        {
            m_ProxyCube = proxy;
        }

        public unsafe FENRATRA.Talnedor.SceneGraph.ICubeGeometry* getInterface()
        {
            return m_ProxyCube;
        }
    }

    /// <summary>
    /// Standalone wrapper like the label class; GetProxy returns exactly the pointer given to the
    /// constructor.
    /// </summary>
    public class MModelPartInstance
    {
        private unsafe FENRATRA.Talnedor.SceneGraph.IModelPartInstance* m_Proxy;

        public unsafe MModelPartInstance(FENRATRA.Talnedor.SceneGraph.IModelPartInstance* proxy)
        {
            m_Proxy = proxy;
        }

        public unsafe FENRATRA.Talnedor.SceneGraph.IModelPartInstance* GetProxy()
        {
            return m_Proxy;
        }
    }

    /// <summary>
    /// Standalone texture wrapper with the same store-and-return behaviour as the other
    /// non-geometry wrappers.
    /// </summary>
    public class MTexture
    {
        private unsafe FENRATRA.Talnedor.SceneGraph.ITexture* m_Proxy;

        public unsafe MTexture(FENRATRA.Talnedor.SceneGraph.ITexture* proxy)
        {
            m_Proxy = proxy;
        }

        public unsafe FENRATRA.Talnedor.SceneGraph.ITexture* GetProxy()
        {
            return m_Proxy;
        }
    }

    public class MModelInstance
    {
        private unsafe FENRATRA.Talnedor.SceneGraph.IModelInstance* m_Proxy;

        public unsafe MModelInstance(FENRATRA.Talnedor.SceneGraph.IModelInstance* proxy)
        {
            m_Proxy = proxy;
        }

        public unsafe FENRATRA.Talnedor.SceneGraph.IModelInstance* GetProxy()
        {
            return m_Proxy;
        }
    }

    public class MGraphicsContext
    {
        private unsafe FENRATRA.Talnedor.SceneGraph.IGraphicsContext* m_Proxy;

        /// <summary>
        /// IntPtr.ToPointer yields the raw address, which is cast to the context type without any
        /// check; IntPtr.Zero therefore gives a null proxy.
        /// </summary>
        public unsafe MGraphicsContext(IntPtr pointer)
        {
            m_Proxy = (FENRATRA.Talnedor.SceneGraph.IGraphicsContext*)pointer.ToPointer();
        }

        public unsafe MGraphicsContext(FENRATRA.Talnedor.SceneGraph.IGraphicsContext* proxy)
        {
            m_Proxy = proxy;
        }

        public unsafe FENRATRA.Talnedor.SceneGraph.IGraphicsContext* GetProxy()
        {
            return m_Proxy;
        }
    }

    /// <summary>
    /// Model geometry is wrapped on its own and is not an MGeometry subclass, unlike the primitive
    /// shapes.
    /// </summary>
    public class MModelGeometry
    {
        private unsafe FENRATRA.Talnedor.SceneGraph.IModelGeometry* m_Proxy;

        public unsafe MModelGeometry(FENRATRA.Talnedor.SceneGraph.IModelGeometry* proxy)
        {
            m_Proxy = proxy;
        }

        public unsafe FENRATRA.Talnedor.SceneGraph.IModelGeometry* GetProxy()
        {
            return m_Proxy;
        }
    }

    /// <summary>
    /// Standalone wrapper for a part prototype; it does no validation or ownership handling.
    /// </summary>
    public class MModelPartPrototype
    {
        private unsafe FENRATRA.Talnedor.SceneGraph.IModelPartPrototype* m_Proxy;

        public unsafe MModelPartPrototype(FENRATRA.Talnedor.SceneGraph.IModelPartPrototype* proxy)
        {
            m_Proxy = proxy;
        }

        public unsafe FENRATRA.Talnedor.SceneGraph.IModelPartPrototype* GetProxy()
        {
            return m_Proxy;
        }
    }

    /// <summary>
    /// Standalone wrapper for a model prototype, following the same pattern as the part prototype.
    /// </summary>
    public class MModelPrototype
    {
        private unsafe FENRATRA.Talnedor.SceneGraph.IModelPrototype* m_Proxy;

        public unsafe MModelPrototype(FENRATRA.Talnedor.SceneGraph.IModelPrototype* proxy)
        {
            m_Proxy = proxy;
        }

        public unsafe FENRATRA.Talnedor.SceneGraph.IModelPrototype* GetProxy()
        {
            return m_Proxy;
        }
    }

    /// <summary>
    /// Same pattern as MConeGeometry, for pyramid geometry.
    /// </summary>
    public class MPyramidGeometry : MGeometry
    {
        private unsafe FENRATRA.Talnedor.SceneGraph.IPyramidGeometry* m_ProxyPyramid;

        public unsafe MPyramidGeometry(FENRATRA.Talnedor.SceneGraph.IPyramidGeometry* proxy) : base((FENRATRA.Talnedor.SceneGraph.IGeometry*)proxy)
        {
            m_ProxyPyramid = proxy;
        }

        public unsafe FENRATRA.Talnedor.SceneGraph.IPyramidGeometry* getInterface()
        {
            return m_ProxyPyramid;
        }
    }

    /// <summary>
    /// Same pattern as MConeGeometry, for sphere geometry.
    /// </summary>
    public class MSphereGeometry : MGeometry
    {
        private unsafe FENRATRA.Talnedor.SceneGraph.ISphereGeometry* m_ProxySphere;

        public unsafe MSphereGeometry(FENRATRA.Talnedor.SceneGraph.ISphereGeometry* proxy) : base((FENRATRA.Talnedor.SceneGraph.IGeometry*)proxy)
        {
            m_ProxySphere = proxy;
        }

        public unsafe FENRATRA.Talnedor.SceneGraph.ISphereGeometry* getInterface()
        {
            return m_ProxySphere;
        }
    }

    /// <summary>
    /// Same pattern as MConeGeometry, for quad-sequence geometry.
    /// </summary>
    public class MQuadSequenceGeometry : MGeometry
    {
        private unsafe FENRATRA.Talnedor.SceneGraph.IQuadSequenceGeometry* m_ProxyQuad;

        public unsafe MQuadSequenceGeometry(FENRATRA.Talnedor.SceneGraph.IQuadSequenceGeometry* proxy) : base((FENRATRA.Talnedor.SceneGraph.IGeometry*)proxy)
        {
            m_ProxyQuad = proxy;
        }

        public unsafe FENRATRA.Talnedor.SceneGraph.IQuadSequenceGeometry* getInterface()
        {
            return m_ProxyQuad;
        }
    }

    /// <summary>
    /// A class rather than a struct, so instances are shared by reference; x, y and z start at 0.0
    /// until assigned.
    /// </summary>
    public class MVector3D
    {
        public double x;
        public double y;
        public double z;
    }

    /// <summary>
    /// Public unsigned 32-bit fields with no logic; each starts at zero until assigned and cannot
    /// hold negative values.
    /// </summary>
    public class MStat
    {
        public UInt32 modelPrototypeCount;
        public UInt32 modelInstanceCount;

        public UInt32 vboCount;
        public UInt32 vboMappingCount;

        public UInt32 vertexDataCount;
        public UInt32 vertexCount;

        public UInt32 freeVertexRangesCount;
        public UInt32 freeVertexRangesSize;
        public UInt32 freeColourRangesCount;
        public UInt32 freeColourRangesSize;

        public UInt32 freeElementRangesCount;
        public UInt32 freeElementRangesSize;

        public UInt32 drawCalls1, drawCalls2, drawCalls3;
    }

    public class MSceneGraph
    {
        private unsafe FENRATRA.Talnedor.SceneGraph.IFrameworkSceneGraph* m_Proxy;
        /// <summary>
        /// A bool field defaults to false, so the flag is off after either constructor until
        /// EnableRendering is called; only the two methods below change it.
        /// </summary>
        private bool m_renderingEnabled;

        public unsafe MSceneGraph(FENRATRA.Talnedor.SceneGraph.IFrameworkSceneGraph* p)
        {
            m_Proxy = p;
        }

        /// <summary>
        /// Same IntPtr conversion as MGraphicsContext: no check is made, and IntPtr.Zero leaves
        /// m_Proxy null.
        /// </summary>
        public unsafe MSceneGraph(IntPtr pointer)
        {
            m_Proxy = (FENRATRA.Talnedor.SceneGraph.IFrameworkSceneGraph*)pointer.ToPointer();
        }

        /// <summary>
        /// Changes only the managed flag; the native scene graph is not called.
        /// </summary>
        public void DisableRendering()
        {
            m_renderingEnabled = false;
        }

        /// <summary>
        /// Changes only the managed flag; the native scene graph is not called.
        /// </summary>
        public void EnableRendering()
        {
            m_renderingEnabled = true;
        }

        public unsafe FENRATRA.Talnedor.SceneGraph.IFrameworkSceneGraph* GetProxy()
        {
            return m_Proxy;
        }
    }
}
