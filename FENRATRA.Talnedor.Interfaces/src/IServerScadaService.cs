/*
 * Lists client windows for a caller, activates one while passing back windowXml through an out
 * string, sets or deactivates it, and lists authorised controls. It does not extend IScadaEngine
 * despite the shared members.
 */
using System.Collections.Generic;

namespace FENRATRA.Talnedor
{
    public interface IServerScadaService
    {
        List<ClientWindowTitle> QueryAvailableClientWindows(long callerId);

        long ActivateClientWindow(long connectionId, long callerId, string windowId, out string windowXml);

        bool SetClientWindowPropertyValue(long connectionId, string windowId, long windowInstanceId, string propertyId, string valueAsString);

        bool DeactivateClientWindow(long connectionId, string windowId, long windowInstanceId);

        List<string> QueryAuthorisedControls(string windowId);

        bool ValidateConnection(long connectionId);

        string GetPerformanceStats();
    }
}
