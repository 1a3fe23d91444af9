/*
 * Database collection manager that also lists the available database provider descriptors.
 */
using System.Collections.Generic;

namespace FENRATRA.Talnedor
{
    public interface IDatabaseDeviceManager : IBaseManagerCollection
    {
        List<DatabaseProviderDescriptor> DatabaseProviders { get; }
    }
}
