/*
 * Device IO collection manager that imports from a file with deleteExisting defaulting to true,
 * exports with an optional BOM format, validates configuration into error and warning lists, and
 * subscribes or unsubscribes IO by id.
 */
using System.Collections.Generic;

namespace FENRATRA.Talnedor
{
    public interface IDeviceIOManager : IBaseManagerCollection
    {
        void Import(string fileName, bool deleteExisting = true);
        void Export(string fileName, bool isBomFormat = false);
        bool ValidateConfig(out List<string> error, out List<string> warnings);

        void UpdateIODeviceData();
        void SubscribeDeviceIOByID(string deviceIoId);
        void UnsubscribeDeviceIOByID(string deviceIoId);
    }
}
