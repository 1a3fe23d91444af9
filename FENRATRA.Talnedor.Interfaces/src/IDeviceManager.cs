/*
 * Controller device manager that lists device types, creates, updates and deletes PLCs by GUID
 * string, and pings one with a message. It also takes ping results through PingComplete, exposes a
 * ping-test completion event, and sets or updates IO device data from an observable collection.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace FENRATRA.Talnedor
{
    public interface IDeviceManager
    {
        event PingMessageTestComplete OnPingMessageTestComplete;
        IList<string> GetDeviceTypes();

        void CreatePLC(string GUID);
        void UpdatePLC(string GUID, UpdateType type, string data);
        void DeletePLC(string GUID);
        void PingComplete(string message, bool success);
        void PingPLCWithMessage(string GUID);

        void SetIODeviceData(ObservableCollection<IBaseObject> data);
        void UpdateIODeviceData(ObservableCollection<IBaseObject> data);
    }
}
