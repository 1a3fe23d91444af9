// Stand-in for the native engine's callbacks into managed code: the managed objects that the native
// callback classes (ObserverFrontAsyncReceiver, PickingCallback, PLCPingCallback ...) call back.
namespace FENRATRA.Talnedor.Interfaces
{
    public interface IMObserverReceiver
    {
        void Fire_OnComponent3DAdded(long id, bool isTransient);
        void Fire_OnComponent3DRemoved(long id, bool isTransient);
        void Fire_OnImportModelCompleted(bool success);
        void Fire_OnSimulationPaused(bool paused);
        void Fire_OnConnectionStateChange(bool connected);
        void Fire_ClientValidation(byte result);
    }

    public interface IMPickingCallback
    {
        void raise_OnViewPick(string displayName, string typeName, int x, int y);
        void raise_OnViewUnPick(string displayName, string typeName);
    }

    public interface IMUserHasModifiedCameraCallback
    {
        void Fire_UserHasModifiedCamera();
    }

    public interface IPLCPingReceiver
    {
        void PingComplete(string message, bool success);
    }

    public interface IItemStateRecorderReceiver
    {
        void OnRecordingRangeUpdatedCallback(long timeSecond, long lastValueTime, int itemStateValueCount, int dataSizeInBytes);
        void OnRecordingStatusUpdatedCallback(int status);
    }
}
