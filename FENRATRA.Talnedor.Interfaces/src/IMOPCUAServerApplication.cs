using System.Collections.Generic;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// Read-only identity and discovery information of an OPC UA server.
    /// </summary>
    public interface IMOPCUAServerApplication
    {
        /// <summary> Application name.</summary>
        string ApplicationName { get; }
        /// <summary> Application uri.</summary>
        string ApplicationUri { get; }
        /// <summary> Product uri</summary>
        string ProductUri { get; }
        /// <summary> Gateway server uri.</summary>
        string GatewayServerUri { get; }
        /// <summary> Discovery profile uri.</summary>
        string DiscoveryProfileUri { get; }
        /// <summary> Discovery urls.</summary>
        IList<string> DiscoveryUrls { get; }
       
    }
}
