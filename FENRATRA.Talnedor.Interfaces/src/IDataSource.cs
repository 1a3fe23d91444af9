using FENRATRA.Talnedor;
using System;

namespace FENRATRA.Talnedor
{
    /// <summary>
    /// This interface defines a collection of parameters that can
    /// be configured for different DataSource types
    /// </summary>
    /// <Interface type="PLC++" />
    public interface IDataSource : ISplitableBaseObject
    {
        /// <summary>
        /// The type of DataSource enum:
        /// <enum description="Enum for ATConfig 'Data Source Type'">
        /// <value name="Unknown" />
        /// <value name="OPCDA" />
        /// <value name="OPCUA" />
        /// <value name="CIP" />
        /// <value name="SNMP" />
        /// <value name="Mitsubishi" />
        /// <value name="EMULATION_ALLENBRADLEY" />
        /// <value name="EMULATION_OML" value="Emulation (Omron)" />
        /// <value name="EMULATION_MITSUBISHI" />
        /// <value name="ECHO" />
        /// <value name="INTERACTIVE" />
        /// <value name="CCLINK" />
        /// </enum>
        /// </summary>
        DataSourceTypeEnum DataSourceType { get; set; }
        /// <summary>
        /// The comment is an optional field for configuring the datasource
        /// </summary>
        string Comment { get; set; }
        /// <summary>
        /// Set to true to turn on auto connect
        /// </summary>
        bool AutoConnect { get; set; }
        /// <summary>
        /// The badge number of the PLC (used only for CIP)
        /// </summary>
        string ServerId { get; set; }
        /// <summary>
        /// The path (used for both OPCDA and CIP)
        /// </summary>
        string Path { get; set; }
        /// <summary>
        /// The host name or IP address (used for OMRON or Allen Bradley PLC emulation)
        /// </summary>
        string HostName { get; set; }
        /// <summary>
        /// CIPCPUTypeEnum values:
        /// <enum description="Enum for ATConfig CIPCPUType">
        /// <value name="AllenBradley" />
        /// <value name="Logix5000" />
        /// <value name="Unknown" /> 
        /// </enum>
        /// </summary>
        DataSourceCIPCPUTypeEnum CIPCPUType { get; set; }
        /// <summary>
        /// The OPCUA connection url
        /// </summary>
        string ServerEndpointUrl { get; set; }
        /// <summary>
        /// The OPCUA Security Mode:
        /// <enum description="Enum for ATConfig OPCUASecurityMode">
        /// <value name="NONE" />
        /// <value name="SIGN" />
        /// <value name="ENCRYPT" />
        /// </enum>
        /// </summary>
        OPCUASecurityMode SecurityMode { get; set; }
        /// <summary>
        /// The OPCUA Security Policy:
        /// <enum description="Enum for ATConfig OPCUASecurityPolicy">
        /// <value name="NONE" />
        /// <value name="BASICPOLICY128RSA15" />
        /// <value name="BASICPOLICY256RSA15" />
        /// <value name="BASICPOLICY256SHA256" />
        /// <value name="AES128SHA256RSAOAEP" />
        /// <value name="AES256SHA256RSAPSS" />
        /// </enum>
        /// </summary>
        OPCUASecurityPolicy SecurityPolicy { get; set; }
        /// <summary>
        /// The OPCUA Message Encoding type:
        /// <enum description="Enum for ATConfig OPCUAMessageEncoding">
        /// <value name="Binary" />
        /// <value name="XML" />
        /// </enum>
        /// </summary>
        OPCUAMessageEncoding MessageEncoding { get; set; }
        /// <summary>
        /// The OPCUA Transport Protocol:
        /// <enum description="Enum for ATConfig OPCUATransportProtocol">
        /// <value name="http" />
        /// <value name="https" />
        /// <value name="opc.https" />
        /// <value name="opc.wss" />
        /// <value name="opc.tcp" />
        /// </enum>
        /// </summary>
        OPCUATransportProtocol TransportProtocol { get; set; }
        /// <summary>
        /// The OPCUA's user identity token type:
        /// <enum description="Enum for ATConfig OPCUAUserTokenType">
        /// <value name="Anonymous" />
        /// <value name="UserName" />
        /// <value name="Certificate" />
        /// </enum>
        /// </summary>
        OPCUAUserTokenType UserIdentityTokenType { get; set; }
        /// <summary>
        /// The OPCUA's user certificate path
        /// </summary>
        string UserCertificate { get; set; }
        /// <summary>
        /// The OPCUA's user name
        /// </summary>
        string UserName { get; set; }
        /// <summary>
        /// The OPCUA's user password
        /// </summary>
        string UserPassword { get; set; }
        /// <summary>
        /// The OPCUA session timeout
        /// </summary>
        double SessionTimeout { get; set; }
        /// <summary>
        /// Number of MaxKeepAliveCount for opcua connection
        /// </summary>
        int MaxKeepAliveCount { get; set; }
        /// <summary>
        /// The default life time count is 7 seconds and the default publishing interval is 2 seconds
        /// For more information, see
        /// https://github.com/OPCFoundation/UA-.NETStandard/blob/master/ApplicationSpecificDesign.md#subscriptionnotification-heartbeat-publishing:
        /// </summary>
        int LifeTimeCount { get; set; }
        /// <summary>
        /// The CIP Reverse port
        /// </summary>
        ushort CIPReversePort { get; set; }
        /// <summary>
        /// The port number of machine controller opened for Reverse
        /// </summary>
        ushort MCReversePort { get; set; }
        /// <summary>
        /// The IP address of machine controller opened for Reverse
        /// </summary>
        string MCReverseIP { get; set; }
        /// <summary>
        /// The read and write rate for Mitsubishi
        /// </summary>
        int MCReadAndWriteRateInMs { get; set; }
        /// <summary>
        /// The read rate for Mitsubishi
        /// </summary>
        uint MCReadRateInMs { get; set; }
        /// <summary>
        /// The write rate for Mitsubishi
        /// </summary>
        uint MCWriteRateInMs { get; set; }
        /// <summary>
        /// True to enable profiling
        /// </summary>
        bool MCProfilingEnabled { get; set; }
        /// <summary>
        /// Profiling data string
        /// </summary>
        string MCProfilingData { get; }
        /// <summary>
        /// True to not to write input tags
        /// </summary>
        bool MCDoNotWriteInputTags { get; set; }
        /// <summary>
        /// 3E or 4E Frame
        /// </summary>
        MCFrameTypeEnum MCFrameTypeEnum { get; set; }
        /// <summary>
        /// The CCLink channel number
        /// </summary>
        int CCLinkChannelNumber { get; set; }
        /// <summary>
        /// The CCLink network number
        /// </summary>
        int CCLinkNetworkNumber { get; set; }
        /// <summary>
        /// The CCLink station number
        /// </summary>
        int CCLinkStationNumber { get; set; }
        /// <summary>
        /// The CCLink rate
        /// </summary>
        int CCLinkRate { get; set; }
        /// <summary>
        /// Treat int value as 32 bits.
        /// </summary>
        bool CCLinkForce32 { get; set; }
        /// <summary>
        /// Read device type.
        /// </summary>
        int CCLinkReadDeviceType { get; set; }
        /// <summary>
        /// Read device start.
        /// </summary>
        int CCLinkReadDeviceStart { get; set; }
        /// <summary>
        /// Read size.
        /// </summary>
        int CCLinkReadSize { get; set; }
        /// <summary>
        /// Write device type.
        /// </summary>
        int CCLinkWriteDeviceType { get; set; }
        /// <summary>
        /// Write device start.
        /// </summary>
        int CCLinkWriteDeviceStart { get; set; }
        /// <summary>
        /// Write size.
        /// </summary>
        int CCLinkWriteSize { get; set; }
        /// <summary>
        /// The SNMP Manager Request Rate in milliseconds: min = 1ms, max= 2147483
        /// </summary>
        int SNMPRequestRateInMs { get; set; }
        /// <summary>
        /// The SNMP agents tags per request: min = 1, max = 64
        /// </summary>
        ushort SNMPTagsPerRequest { get; set; }
        /// <summary>
        /// The echo controller GUID
        /// </summary>
        string EchoControllerGUID { get; set; }
    }
}
