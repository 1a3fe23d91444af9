using System.Collections.Generic;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// OPC UA data source with its server application details and list of endpoints.
    /// </summary>
    public interface IMOPCUADataSource : IMDataSource
    {
        /// <summary> Server application information.</summary>
        IMOPCUAServerApplication ServerApplication { get; }
        /// <summary> List of server endpoints.</summary>
        IList<IMOPCUAServerEndpoint> Endpoints { get; }
    }
}
