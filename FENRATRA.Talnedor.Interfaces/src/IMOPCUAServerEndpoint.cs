using System.Collections.Generic;

namespace FENRATRA.Talnedor
{       
    /// <summary>
    /// OPC UA endpoint. A higher SecurityLevel means a more secure endpoint.
    /// </summary>
    public interface IMOPCUAServerEndpoint
    {
        /// <summary> Discovery url</summary>
        string ServerEndpointUrl { get; set; }
        /// <summary> Security mode of this endpoint.</summary>
        OPCUASecurityMode SecurityMode { get; set; }
        /// <summary> Security policy of this endpoint.</summary>
        OPCUASecurityPolicy SecurityPolicy { get; set; }
        /// <summary> Encoding of the endpoint.</summary>
        OPCUAMessageEncoding MessageEncoding { get; set; }
        /// <summary> Transport protocol of the endpoint.</summary>
        OPCUATransportProtocol TransportProtocol { get; set; }
        /// <summary> Security level number (The more secure the higher the number)</summary>
        int SecurityLevel { get; }
        /// <summary> Transport profile of the endpoint.</summary>
        string TransportProfile { get; }
        /// <summary> Server certificate of the endpoint</summary>
        string ServerCertificate { get; }
        /// <summary> Available user token types.</summary>
        IList<OPCUAUserTokenType> UserTokenTypes { get; }       
        /// <summary> OPCUA Server Information</summary>
        IMOPCUAServerApplication Server { get; }

    }
}
