/*
 * Declares server-side SCADA calls keyed by connection id: activate a client window with bound
 * properties, set its properties as strings, deactivate it, validate connections and report
 * statistics.
 */
using System.Collections.Generic;

namespace FENRATRA.Talnedor
{
    public interface IScadaEngine
    {
        long ActivateClientWindowState(long connectionId, string windowId, IDictionary<string, string> boundProperties);

        bool DeactivateClientWindowState(long connectionId, string windowId, long windowInstanceId);

        bool SetClientWindowPropertyValue(long connectionId, string windowId, long windowInstanceId, string propertyId, string valueAsString);

        bool ValidateConnection(long connectionId);

        string GetPerformanceStats();
    }
}
