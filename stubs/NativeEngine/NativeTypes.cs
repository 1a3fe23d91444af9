// Stand-in for the native 3D simulation engine, renderer and scene graph (SceneGraph.dll).
// The native engine is not rebuilt: these empty structs are the native types the managed wrappers
// point to. What the engine keeps for each pointer lives in NativeHeap (see NativeHeap.cs).
namespace FENRATRA.Talnedor.SceneGraph
{
    public struct IFrameworkSceneGraph { }
    public struct IGraphicsContext { }
    public struct IGeometry { }
    public struct IConeGeometry { }
    public struct ICubeGeometry { }
    public struct ICylinderGeometry { }
    public struct IExtrusionGeometry { }
    public struct ILineGeometry { }
    public struct ILineSequenceGeometry { }
    public struct IPyramidGeometry { }
    public struct ISphereGeometry { }
    public struct IQuadSequenceGeometry { }
    public struct IModelGeometry { }
    public struct IModelPrototype { }
    public struct IModelPartPrototype { }
    public struct IModelInstance { }
    public struct IModelPartInstance { }
    public struct IModelPartInstanceLabel { }
    public struct ITexture { }
}

namespace FENRATRA.Talnedor.Interfaces
{
    public struct ISimulationContext { }
    public struct IRenderer { }
    public struct IView { }
    public struct ILabel3D { }
    public struct IObserverFront { }
    public struct ObserverFrontAsyncReceiver { }
    public struct IComponentFront { }
    public struct ItemStateSubscriberManager { }
    public struct IPLCDeviceManagerFront { }
    public struct IPLCPingResponse { }
    public struct PLCPingCallback { }
    public struct IDatabaseDeviceManagerFront { }
    public struct IDataTypeManagerFront { }
    public struct IMessengerFront { }
    public struct IRuntimeSetupControlFront { }
    public struct RuntimeSetupControlCallback { }
    public struct ITagSubscriptionManagerFront { }
    public struct TagValueCallback { }
    public struct TagBrowseDataSourceCallback { }
    public struct TagBrowseNodeCallback { }
    public struct IServerLiveValueService { }
    public struct IServerMacroManager { }
    public struct IItemStateRecorder { }
    public unsafe struct UnmanagedItemStateRecorderFactory
    {
        public IItemStateRecorder* CreateItemStateRecorder() => NativeEngine.NativeHeap.New<IItemStateRecorder>(new NativeEngine.NativeObject());
    }
    public struct UnmanagedItemStateRecorderCallback { }
}

namespace ____ATL_Surface_Wrapper____
{
    public struct PickingCallback { }
    public struct UserHasModifiedCameraCallback { }
}
