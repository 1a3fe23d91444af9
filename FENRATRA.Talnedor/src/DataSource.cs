/*
 * Models one configured connection from a project to an external controller or server, over OPC
 * DA, OPC UA, CC-Link, CIP, MC, SNMP, Echo or a PLC emulation type. Setting DataSourceType copies
 * the matching protocol name, driver id and driver module file name into Protocol, CommsDrvId and
 * CommsDrvModule. Most setters raise a change notification so bound views and the explorer tree
 * refresh. ToXmlString writes the common settings plus only the block for the current type, and
 * FromXmlString reads the type first and then only that type's block. For MC sources a 250 ms
 * timer, switched by MCProfilingEnabled, polls the running simulation for profiling statistics and
 * turns the matching entry into readable text in MCProfilingData.
 */
using System;
using FENRATRA.Attributes;
using System.Timers;
using System.Net;
using System.Globalization;
using System.Linq;
using System.ComponentModel;
using System.Xml.Linq;

namespace FENRATRA.Talnedor
{
    public class DataSource : BaseObject, IDataSource, ISplitableBaseObject
    {
        #region Constructors

        public DataSource(IBaseProject project)
            : base(project)
        {
            // Chooses the OPC DA driver module by process bitness: a 4-byte pointer means a 32-bit
            // process, which gets the first module, and a 64-bit process gets the second. This
            // runtime choice is why the OPC DA module name is a field while every other module
            // name is a constant.
            if (IntPtr.Size == 4)
                OPCDAcommsDrvModule = "OPCLiveValueProvider.dll";
            else
                OPCDAcommsDrvModule = "OpcdaPlugin.dll";

            // The backing field has no initializer, so copying the OPC DA module here keeps a new
            // object consistent with the OPC DA defaults already held by protocol and commsDrvId,
            // without going through the DataSourceType setter.
            commsDrvModule = OPCDAcommsDrvModule;

            // Init MC profiling timer
            m_timerMCProfiling = new Timer();

            // Interval in milliseconds
            m_timerMCProfiling.Interval = 250;
            // The timer is only created and wired here and is not started; it runs once
            // MCProfilingEnabled is assigned true.
            m_timerMCProfiling.Elapsed += timerMCProfiling_Elapsed;
        }

        #endregion  // Constructors

        #region Data Source Communications Driver Identifiers

        /// <summary>
        /// Each supported type has a driver id, a driver module file and a protocol name; the
        /// DataSourceType setter copies one such triple into CommsDrvId, CommsDrvModule and
        /// Protocol, and ToXmlString persists all three.
        /// </summary>
        private const string OPCDAcommsDrvId = "OPC DA Provider";
        private string OPCDAcommsDrvModule;
        private const string OPCDAprotocol = "opcda";

        // **    

        private const string FINScommsDrvId = "FINS Provider";
        private const string FINSCcommsDrvModule = "FINSLiveValueProvider.dll";
        private const string FINSprotocol = "fins";

        // **    

        private const string CCLINKcommsDrvId = "CC Link Provider";
        private const string CCLINKcommsDrvModule = "CCLinkValueProvider.dll";
        private const string CCLINKprotocol = "cclink";

        // **    

        private const string MCcommsDrvId = "MC Provider";
        private const string MCCcommsDrvModule = "MCLiveValueProvider.dll";
        /// <summary>
        /// ParseXml also matches profiling entries against this value, so an entry is only picked
        /// up when its Protocol text equals it exactly.
        /// </summary>
        private const string MCprotocol = "mc";

        // **    

        private const string OPCUAcommsDrvId = "OPC UA Provider";
        private const string OPCUAcommsDrvModule = "OPCUALiveValueProvider.dll";
        private const string OPCUAprotocol = "opcua";

        // **

        private const string CIPcommsDrvId = "CIP Provider";
        private const string CIPcommsDrvModule = "CIPLiveValueProvider.dll";
        private const string CIPprotocol = "cip";

        //**

        private const string SNMPcommsDrvId = "SNMP Provider";
        private const string SNMPcommsDrvModule = "SNMPLiveValueProvider.dll";
        private const string SNMPprotocol = "snmp";

        //**

        private const string ECHOcommsDrvId = "Echo Provider";
        private const string ECHOcommsDrvModule = "EchoLiveValueProvider.dll";

        private const string ECHOprotocol = "echo"; 

        #endregion  // Data Source Communications Driver Identifiers

        #region Type Specific To OPC UA

        /// <summary>
        /// Standard OPC UA security policy identifiers, kept as constants alongside the transport
        /// profile identifiers below.
        /// </summary>
        private const string SecurityPolicyUri_None = "http://opcfoundation.org/UA/SecurityPolicy#None";
        private const string SecurityPolicyUri_Basic128Rsa15 = "http://opcfoundation.org/UA/SecurityPolicy#Basic128Rsa15";
        private const string SecurityPolicyUri_Basic256 = "http://opcfoundation.org/UA/SecurityPolicy#Basic256";

        private const string TransportProfileUri_UaTcp_UaSc_UaBinary = "http://opcfoundation.org/UA-Profile/Transport/uatcp-uasc-uabinary";
        private const string TransportProfileUri_Https_UaBinary = "http://opcfoundation.org/UA-Profile/Transport/https-uabinary";
        private const string TransportProfileUri_Https_UaXml = "http://opcfoundation.org/UA-Profile/Transport/https-uaxml";
        private const string TransportProfileUri_SoapHttp_UaSc_UaBinary = "http://opcfoundation.org/UA-Profile/Transport/soaphttp-uasc-uabinary";
        private const string TransportProfileUri_SoapHttp_WsSc_UaBinary = "http://opcfoundation.org/UA-Profile/Transport/soaphttp-wssc-uabinary";
        private const string TransportProfileUri_SoapHttp_WsSc_UaXml = "http://opcfoundation.org/UA-Profile/Transport/soaphttp-wssc-uaxml";

        #endregion  // Type Specific To OPC UA

        #region Type Specific To CIP

        /// <summary>
        /// Backing fields for the active type and for the OPC UA, CIP, MC, CC-Link and Echo
        /// settings; FromXmlString loads several of them directly by reference, which skips their
        /// setters and their change notifications.
        /// </summary>
        private DataSourceTypeEnum dataSourceType;
        private string commsDrvModule;

        private OPCUASecurityPolicy securityPolicy;
        private OPCUAMessageEncoding messageEncoding;
        private OPCUATransportProtocol transportProtocol;
        private OPCUAUserTokenType userIdentityTokenType;
        private DataSourceCIPCPUTypeEnum _cipCPUType;

        private int m_MCFrameType;
        private bool m_MCProfilingEnabled;
        private bool m_MCDoNotWriteInputTags;

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so the handler and the
        /// MCProfilingData notification it triggers run off the thread that created this object.
        /// </summary>
        private Timer m_timerMCProfiling;

        private bool m_CCLinkForce32 = false;
        private int m_CCLinkReadDeviceStart = 0;
        private int m_CCLinkWriteDeviceStart = 0;
        private string m_EchoControllerGUID;

        #endregion   // Type Specific To CIP

        #region IBaseObject Members

        /// <summary>
        /// GetType().Name
        /// </summary>
        public override string TypeName
        {
            get
            {
                // Returns a fixed string rather than calling GetType().Name, so a subclass reports
                // the same name unless it overrides this property as well.
                return "DataSource";
            }
        }

        /// <summary>
        /// Clone
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            return null;
        }

        /// <summary>
        /// Used as the Image in the Explorer tree control, when the parent node has been opened.
        /// </summary>
        public override int ImageOpenedIndex
        {
            get
            {
                // Both the opened and the closed state use the same image index, so the tree icon
                // does not change when the node expands.
                return 37;
            }
        }

        /// <summary>
        /// Used as the Image in the Explorer tree control, when the parent node has is closed.
        /// </summary>
        public override int ImageClosedIndex
        {
            get
            {
                return 37;
            }
        }

        /// <summary>
        /// Large 16x16 pixel image for the object.
        /// </summary>
        public override object Image16
        {
            get
            {
                return Properties.Resources.DataSource16;
            }
        }

        /// <summary>
        /// Large 32x32 pixel image for the object.
        /// </summary>
        public override object Image32
        {
            get
            {
                return Properties.Resources.DataSource32;
            }
        }

        /// <summary>
        /// DisplayTypeName
        /// </summary>
        public override string DisplayTypeName
        {
            get
            {
                string displayTypeName = "";

                // Any DataSourceTypeEnum value without a case below returns an empty string.
                switch (DataSourceType)
                {
                    case DataSourceTypeEnum.OPCDA: displayTypeName = "OPC DA (Data Access)"; ; break;
                    case DataSourceTypeEnum.OPCUA: displayTypeName = "OPC UA (Unified Architecture)"; break;
                    case DataSourceTypeEnum.CC_Link: displayTypeName = "CC Link"; break;
                    // For CIP and PLCEMULATION_CIP the label also depends on CIPCPUType:
                    // EIP_ControLogix picks the first label and every other CPU type picks the
                    // second.
                    case DataSourceTypeEnum.CIP: displayTypeName = (CIPCPUType == DataSourceCIPCPUTypeEnum.EIP_ControLogix ? "CIP (Allen-Bradley ControlLogix)" : "CIP (Omron NJ)"); break;
                    case DataSourceTypeEnum.MC: displayTypeName = "MC (Mitsubishi)"; break;
                    case DataSourceTypeEnum.Echo: displayTypeName = "Echo (Allen-Bradley FactoryTalk Logix Echo)"; break;
                    case DataSourceTypeEnum.PLCEMULATION_CIP: displayTypeName = (CIPCPUType == DataSourceCIPCPUTypeEnum.EIP_ControLogix ? "PLC Emulation CIP (Allen-Bradley ControlLogix)" : "PLC Emulation CIP (Omron NJ)"); break;
                    case DataSourceTypeEnum.PLCEMULATION_MC: displayTypeName = "PLC Emulation MC (Mitsubishi)"; break;
                    case DataSourceTypeEnum.SNMP: displayTypeName = "SNMP"; break;
                }

                return displayTypeName;
            }
        }
        #endregion  // IBaseObject Members

        #region IDataSource Members

        /// <summary>
        /// The CPU type feeds the computed DisplayDataSourceType and DisplayTypeName, which store
        /// nothing themselves, so their notifications are raised here as well.
        /// </summary>
        public DataSourceCIPCPUTypeEnum CIPCPUType
        {
            get
            {
                return _cipCPUType;
            }
            set
            {
                _cipCPUType = value;
                NotifyPropertyChanged("CIPCPUType");

                // Need to update some fields too
                NotifyPropertyChanged("DisplayDataSourceType");
                NotifyPropertyChanged("DisplayTypeName");
            }
        }

        /// <summary>
        /// Only CIP gets a CPU suffix: CIP with EIP_ControLogix yields the enum name followed by
        /// the first suffix, and CIP with any other CPU type the second. Every other type,
        /// PLCEMULATION_CIP included, yields the plain enum name.
        /// </summary>
        public string DisplayDataSourceType
        {
            get
            {
                if (dataSourceType == DataSourceTypeEnum.CIP)
                {
                    if (_cipCPUType == DataSourceCIPCPUTypeEnum.EIP_ControLogix)
                    {
                        return dataSourceType + " (AB)";
                    }
                    else
                    {
                        return dataSourceType + " (Omron)";
                    }
                }

                return dataSourceType.ToString();
            }
        }

        [Browsable(true), Category("General"), Sym3ExportImport]
        [DisplayName("Type")]
        public DataSourceTypeEnum DataSourceType
        {
            get
            {
                return dataSourceType;
            }

            set
            {
                // The uniqueness check runs before the field changes, so a rejected value leaves
                // the type, protocol and driver fields as they were.
                if (value == DataSourceTypeEnum.PLCEMULATION_CIP && HasPLCEmulationCIP)
                {
                    throw new Exception("A PLC Emulation CIP already exists, Talnedor can have only one PLC Emulation CIP");
                }

                dataSourceType = value;

                // The emulation types fall into default and keep whatever Protocol, CommsDrvId and
                // CommsDrvModule were set before, so they inherit the driver of the previously
                // selected type.
                switch (dataSourceType)
                {
                    case DataSourceTypeEnum.OPCDA:
                        Protocol = OPCDAprotocol;
                        CommsDrvId = OPCDAcommsDrvId;
                        CommsDrvModule = OPCDAcommsDrvModule;
                        break;

                    case DataSourceTypeEnum.OPCUA:
                        Protocol = OPCUAprotocol;
                        CommsDrvId = OPCUAcommsDrvId;
                        CommsDrvModule = OPCUAcommsDrvModule;
                        break;

                    case DataSourceTypeEnum.CC_Link:
                        Protocol = CCLINKprotocol;
                        CommsDrvId = CCLINKcommsDrvId;
                        CommsDrvModule = CCLINKcommsDrvModule;
                        break;

                    case DataSourceTypeEnum.CIP:
                        Protocol = CIPprotocol;
                        CommsDrvId = CIPcommsDrvId;
                        CommsDrvModule = CIPcommsDrvModule;
                        break;

                    case DataSourceTypeEnum.MC:
                        Protocol = MCprotocol;
                        CommsDrvId = MCcommsDrvId;
                        CommsDrvModule = MCCcommsDrvModule;
                        break;

                    case DataSourceTypeEnum.SNMP:
                        Protocol = SNMPprotocol;
                        CommsDrvId = SNMPcommsDrvId;
                        CommsDrvModule = SNMPcommsDrvModule;
                        break;

                    case DataSourceTypeEnum.Echo:
                        Protocol = ECHOprotocol;
                        CommsDrvId = ECHOcommsDrvId;
                        CommsDrvModule = ECHOcommsDrvModule;
                        break;

                    default:
                        break;
                }

                // Both display properties derive from the type, so they are notified together with
                // it.
                NotifyPropertyChanged("DataSourceType");
                NotifyPropertyChanged("DisplayDataSourceType");
                NotifyPropertyChanged("DisplayTypeName");
            }
        }

        [Browsable(true)]
        [Category("General")]
        [DisplayName("Comment")]
        [Sym3ExportImport]
        public string Comment
        {
            get
            {
                return comment;
            }
            set
            {
                comment = value;
                NotifyPropertyChanged("Comment");
            }
        }
        private string comment = "";

        [Browsable(true)]
        [Category("General")]
        [DisplayName("Auto Connect")]
        [Sym3ExportImport]
        public bool AutoConnect
        {
            get
            {
                return autoConnect;
            }

            set
            {
                // When disabled, a localized suffix is kept in nameSuffix and exposed through
                // NameSuffix; FireObjectNameChange then makes the explorer tree redraw the node
                // with the new suffix even though Name itself did not change.
                autoConnect = value;

                if (!autoConnect)
                    nameSuffix = LanguageService.Instance["StringAutoConnectDisabled"];
                else
                    nameSuffix = "";

                NotifyPropertyChanged("AutoConnect");

                // Notify explorer tree
                FireObjectNameChange(Name);
            }
        }
        private bool autoConnect = true;

        public override string NameSuffix
        {
            get
            {
                return nameSuffix;
            }
        }
        private string nameSuffix = "";

        [Browsable(true)]
        [DisplayName("Host Name")]
        [Sym3ExportImport]
        public string HostName
        {
            get
            {
                return hostName;
            }
            set
            {
                hostName = value;
                NotifyPropertyChanged("HostName");
            }
        }
        private string hostName = "localhost";

        [Browsable(true)]
        [Category("General")]
        [DisplayName("Server ID")]
        [ReadOnly(true)]
        [Sym3ExportImport]
        public string ServerId
        {
            get
            {
                return serverId;
            }
            set
            {
                serverId = value;
                NotifyPropertyChanged("ServerId");
            }
        }
        private string serverId = "";

        /// <summary>
        /// Alias of ServerId: reads and writes go through ServerId, so a write raises the ServerId
        /// notification, not one named Path.
        /// </summary>
        public string Path
        {
            get
            {
                return ServerId;
            }
            set
            {
                ServerId = value;
            }
        }

        [Browsable(true)]
        [Category("General")]
        [DisplayName("Data Source Type")]
        public string Protocol
        {
            get
            {
                return protocol;
            }
            set
            {
                protocol = value;
                NotifyPropertyChanged("Protocol");
            }
        }
        /// <summary>
        /// Default matches OPCDAprotocol, in step with the OPC DA driver id and the module set in
        /// the constructor.
        /// </summary>
        private string protocol = "opcda";

        [Browsable(true)]
        [Category("General")]
        [DisplayName("Server Name")]
        [ReadOnly(true)]
        public string ServerName
        {
            get
            {
                return serverName;
            }
            set
            {
                serverName = value;
                NotifyPropertyChanged("ServerName");
            }
        }
        private string serverName = "";





        [Browsable(true)]
        [Category("General")]
        [DisplayName("Server Endpoint Url")]
        public string ServerEndpointUrl
        {
            get
            {
                return serverEndpointUrl;
            }
            set
            {
                serverEndpointUrl = value;
                NotifyPropertyChanged("ServerEndpointUrl");

                if (serverEndpointUrl.StartsWith("https", true
                                                , CultureInfo.InvariantCulture))
                {
                    // Assigning through the TransportProtocol setter means a TransportProtocol
                    // notification follows the ServerEndpointUrl one.
                    TransportProtocol = OPCUATransportProtocol.https;
                }
                else if (serverEndpointUrl.StartsWith("http", true
                                                , CultureInfo.InvariantCulture))
                {
                    TransportProtocol = OPCUATransportProtocol.http;
                }
                else if (serverEndpointUrl.StartsWith("opc.tcp", true
                                                , CultureInfo.InvariantCulture))
                {
                    TransportProtocol = OPCUATransportProtocol.opctcp;
                }
            }
        }
        private string serverEndpointUrl = "";

        [Browsable(true)]
        [Category("General")]
        [DisplayName("Security Mode")]
        public OPCUASecurityMode SecurityMode
        {
            get
            {
                return securityMode;
            }
            set
            {
                securityMode = value;
                NotifyPropertyChanged("SecurityMode");
            }
        }
        private OPCUASecurityMode securityMode = OPCUASecurityMode.None;

        [Browsable(true)]
        [Category("General")]
        [DisplayName("Security Policy")]
        public OPCUASecurityPolicy SecurityPolicy
        {
            get
            {
                return securityPolicy;
            }
            set
            {
                securityPolicy = value;
                NotifyPropertyChanged("SecurityPolicy");
            }
        }

        [Browsable(true)]
        [Category("General")]
        [DisplayName("Message Encoding")]
        public OPCUAMessageEncoding MessageEncoding
        {
            get
            {
                return messageEncoding;
            }
            set
            {
                messageEncoding = value;
                NotifyPropertyChanged("MessageEncoding");
            }
        }

        [Browsable(true)]
        [Category("General")]
        [DisplayName("Transport Protocol")]
        public OPCUATransportProtocol TransportProtocol
        {
            get
            {
                return transportProtocol;
            }
            set
            {
                transportProtocol = value;
                NotifyPropertyChanged("TransportProtocol");
            }
        }

        [Browsable(true)]
        [Category("General")]
        [DisplayName("User Identity Token Type")]
        public OPCUAUserTokenType UserIdentityTokenType
        {
            get
            {
                return userIdentityTokenType;
            }
            set
            {
                userIdentityTokenType = value;
                NotifyPropertyChanged("UserIdentityTokenType");
            }
        }

        [Browsable(true)]
        [Category("General")]
        [DisplayName("User Certificate")]
        public string UserCertificate
        {
            get
            {
                return userCertificate;
            }
            set
            {
                userCertificate = value;
                NotifyPropertyChanged("UserCertificate");
            }
        }
        private string userCertificate = "";

        [Browsable(true)]
        [Category("General")]
        [DisplayName("User Name")]
        public string UserName
        {
            get
            {
                return userName;
            }
            set
            {
                userName = value;
                NotifyPropertyChanged("UserName");
            }
        }
        private string userName = "";

        [Browsable(true)]
        [Category("General")]
        [DisplayName("User Password")]
        public string UserPassword
        {
            get
            {
                return userPassword;
            }
            set
            {
                userPassword = value;
                NotifyPropertyChanged("UserPassword");
            }
        }
        private string userPassword = "";



        [Browsable(true)]
        public Guid? SubSystemId { get; set; }

        [Browsable(true)]
        [Category("General")]
        [DisplayName("Sub-System")]
        public ISubSystem SubSystem
        {
            get
            {
                // Looks the stored id up in the project's sub-system list on every read; returns
                // null when the project is not an ISym3Project, no id is stored, the list is
                // missing, or the item found is not an ISubSystem.
                ISym3Project sym3Project = this.BaseProject as ISym3Project;
                if (sym3Project == null)
                    return null;

                if (!SubSystemId.HasValue)
                    return null;

                if (sym3Project.SubSystems == null)
                    return null;

                return sym3Project.SubSystems.GetById(SubSystemId.Value) as ISubSystem;
            }
            set
            {
                // Only the id is kept, so the object is looked up again on each read; the
                // notification is raised under SubSystem, while the SubSystemId auto-property
                // raises none.
                if (value == null)
                {
                    SubSystemId = null;
                }
                else
                {
                    SubSystemId = value.Id;
                }

                NotifyPropertyChanged("SubSystem");
            }
        }

        [Browsable(true)]
        [Category("General")]
        [DisplayName("Session Timeout")]
        public double SessionTimeout
        {
            get
            {
                return sessionTimeout;
            }
            set
            {
                sessionTimeout = value;
                NotifyPropertyChanged("SessionTimeout");
            }
        }
        private double sessionTimeout = 60000;

        [Browsable(true)]
        [Category("General")]
        [DisplayName("Max Keep Alive Count")]
        public int MaxKeepAliveCount
        {
            get
            {
                return maxKeepAliveCount;
            }
            set
            {
                maxKeepAliveCount = value;
                NotifyPropertyChanged("MaxKeepAliveCount");
            }
        }
        private int maxKeepAliveCount = 3;

        [Browsable(true)]
        [Category("General")]
        [DisplayName("Life Time Count")]
        public int LifeTimeCount
        {
            get
            {
                return lifeTimeCount;
            }
            set
            {
                lifeTimeCount = value;
                NotifyPropertyChanged("LifeTimeCount");
            }
        }
        private int lifeTimeCount = 9;

        [Browsable(false)]
        public string CommsDrvId
        {
            get
            {
                return commsDrvId;
            }
            set
            {
                commsDrvId = value;
                NotifyPropertyChanged("CommsDrvId");
            }
        }
        /// <summary>
        /// Default matches the OPC DA driver id, consistent with the default protocol and the
        /// module set in the constructor.
        /// </summary>
        private string commsDrvId = OPCDAcommsDrvId;

        [Browsable(false)]
        public string CommsDrvModule
        {
            get
            {
                return commsDrvModule;
            }
            set
            {
                commsDrvModule = value;
                NotifyPropertyChanged("CommsDrvModule");
            }
        }

        [Browsable(false)]
        public string ConfigurationRaw
        {
            get
            {
                return configurationRaw;
            }

            set
            {
                configurationRaw = value;
                NotifyPropertyChanged("ConfigurationRaw");
            }
        }
        private string configurationRaw = "";

        [Browsable(false)]
        public string ConfigurationXML
        {
            get
            {
                return configurationXML;
            }
            set
            {
                configurationXML = value;
                NotifyPropertyChanged("ConfigurationXML");
            }
        }
        private string configurationXML = "";


        #region XML I/O
        /// <summary>
        /// ToXmlString
        /// </summary>
        public override string ToXmlString()
        {
            // Base-class elements come first, then the settings shared by every type, in the order
            // FromXmlString reads them back.
            ToolXmlFormatterHelper formatter = new ToolXmlFormatterHelper("DataSource");

            formatter.AddString(base.ToXmlString());
            formatter.AddElement("Comment", comment);
            formatter.AddElement("AutoConnect", AutoConnect);
            formatter.AddElement("CommsDrvId", commsDrvId);
            formatter.AddElement("CommsDrvModule", commsDrvModule);
            formatter.AddElement("DataSourceType", dataSourceType);
            formatter.AddElement("HostName", hostName);
            formatter.AddElement("Protocol", protocol);
            formatter.AddElement("ServerId", serverId);
            formatter.AddElement("ServerName", serverName);

            // SubSystem is written only when an id is set; FromXmlString likewise sets SubSystemId
            // only when this element exists.
            if (SubSystemId != null)
            {
                formatter.AddElement("SubSystem", SubSystemId);
            }

            // From here on each block is written only for its DataSourceType, so settings
            // belonging to other types are not saved: switching a source from OPCUA to MC and
            // saving drops the endpoint and user settings from the XML.
            if (this.DataSourceType == DataSourceTypeEnum.CIP)
            {
                formatter.AddElement("CIPCPUType", _cipCPUType);
            }

            if (DataSourceType == DataSourceTypeEnum.OPCUA) // OPC UA specific
            {
                formatter.AddElement("ServerEndpointUrl", serverEndpointUrl);
                formatter.AddElement("SecurityMode", securityMode);
                formatter.AddElement("SecurityPolicy", securityPolicy);
                formatter.AddElement("MessageEncoding", messageEncoding);
                formatter.AddElement("TransportProtocol", transportProtocol);
                formatter.AddElement("UserTokenType", userIdentityTokenType);
                formatter.AddElement("UserCertificate", userCertificate);
                formatter.AddElement("UserName", userName);
                formatter.AddElement("UserPassword", userPassword);
                formatter.AddElement("SessionTimeout", sessionTimeout);
                formatter.AddElement("MaxKeepAliveCount", maxKeepAliveCount);
                formatter.AddElement("LifeTimeCount", lifeTimeCount);
            }
            // PLCEMULATION_CIP stores only its reverse port beyond the common settings.
            if (DataSourceType == DataSourceTypeEnum.PLCEMULATION_CIP)
            {
                formatter.AddElement("CIPReversePort", this.CIPReversePort);
            }

            if (DataSourceType == DataSourceTypeEnum.MC)
            {
                // MC writes its read, write and combined rates together with the profiling,
                // input-tag and frame-type settings.
                formatter.AddElement("MCReadRateInMs", MCReadRateInMs);
                formatter.AddElement("MCWriteRateInMs", MCWriteRateInMs);
                formatter.AddElement("MCProfilingEnabled", m_MCProfilingEnabled);
                formatter.AddElement("MCReadAndWriteRateInMs", MCReadAndWriteRateInMs);
                formatter.AddElement("MCDoNotWriteInputTags", MCDoNotWriteInputTags);

                formatter.AddElement("MCFrameType", MCFrameType);
            }

            // The MC emulation shares the profiling, input-tag and frame-type settings with MC but
            // has its own reverse port and IP and no rate settings.
            if (DataSourceType == DataSourceTypeEnum.PLCEMULATION_MC)
            {
                formatter.AddElement("MCReversePort", this.MCReversePort);
                formatter.AddElement("MCProfilingEnabled", m_MCProfilingEnabled);
                formatter.AddElement("MCDoNotWriteInputTags", MCDoNotWriteInputTags);
                formatter.AddElement("MCFrameType", MCFrameType);
                formatter.AddElement("MCReverseIP", this.MCReverseIP);
            }

            // CC-Link writes its addressing numbers, rate, the 32-bit flag and the read and write
            // device ranges.
            if (DataSourceType == DataSourceTypeEnum.CC_Link)
            {
                formatter.AddElement("CCLinkChannelNumber", CCLinkChannelNumber);
                formatter.AddElement("CCLinkNetworkNumber", CCLinkNetworkNumber);
                formatter.AddElement("CCLinkStationNumber", CCLinkStationNumber);

                formatter.AddElement("CCLinkRate", CCLinkRate);
                formatter.AddElement("CCLinkForce32", CCLinkForce32);

                formatter.AddElement("CCLinkReadDeviceType", CCLinkReadDeviceType);
                formatter.AddElement("CCLinkReadDeviceStart", CCLinkReadDeviceStart);
                formatter.AddElement("CCLinkReadSize", CCLinkReadSize);

                formatter.AddElement("CCLinkWriteDeviceType", CCLinkWriteDeviceType);
                formatter.AddElement("CCLinkWriteDeviceStart", CCLinkWriteDeviceStart);
                formatter.AddElement("CCLinkWriteSize", CCLinkWriteSize);
            }


            // SNMP writes its request rate and how many tags go into one request.
            if (DataSourceType == DataSourceTypeEnum.SNMP)
            {
                formatter.AddElement("SNMPRequestRateInMs", SNMPRequestRateInMs);
                formatter.AddElement("SNMPTagsPerRequest", SNMPTagsPerRequest);
            }

            if (DataSourceType == DataSourceTypeEnum.Echo)
            {
                formatter.AddElement("EchoControllerGUID", EchoControllerGUID);
            }

            return formatter.ToString();
        }

        /// <summary>
        /// FromXmlString
        /// </summary>
        public override void FromXmlString(string xmlText)
        {
            // Wraps the text in a helper and defers to the helper overload, which holds all of the
            // loading logic.
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(xmlText);
            this.FromXmlString(helper);
        }

        /// <summary>
        /// FromXmlString
        /// </summary>
        public override void FromXmlString(XElement rootElement)
        {
            // Same as the string overload, starting from an already parsed element.
            IToolXmlToObjectHelper helper = new ToolXmlToObjectHelper(rootElement);
            this.FromXmlString(helper);
        }

        /// <summary>
        /// FromXmlString
        /// <para/>
        /// Initialise object from an Xml helper class
        /// </summary>
        public override void FromXmlString(IToolXmlToObjectHelper helper)
        {
            // Base fields load first, mirroring the order in which ToXmlString writes them.
            base.FromXmlString(helper);

            helper.GetString("Comment", ref comment);
          
            // Set from string so clients can "fill in gaps"
            if (helper.Exists("AutoConnect"))
                AutoConnect = helper.GetBoolean("AutoConnect");
          
            helper.GetString("CommsDrvId", ref commsDrvId);
            helper.GetString("CommsDrvModule", ref commsDrvModule);
            // The type is read straight into the field, bypassing the setter: the PLCEMULATION_CIP
            // uniqueness check does not run, and the driver fields come from the stored
            // CommsDrvId, CommsDrvModule and Protocol elements rather than from the setter's
            // switch. It is read before the type-specific blocks below, which test it.
            helper.GetEnumeration<DataSourceTypeEnum>("DataSourceType", ref dataSourceType);
            helper.GetString("HostName", ref hostName);
            helper.GetString("Protocol", ref protocol);
            helper.GetString("ServerId", ref serverId);
            helper.GetString("ServerName", ref serverName);

            // Read for every type, although ToXmlString writes it only for CIP.
            helper.GetEnumeration<DataSourceCIPCPUTypeEnum>("CIPCPUType", ref _cipCPUType);

            if (helper.Exists("SubSystem"))
            {
                SubSystemId = helper.GetGuid("SubSystem");
            }

            // Each type-specific element is read only when present, so a file without it keeps the
            // field's current value, such as the defaults of a new object.
            if (dataSourceType == DataSourceTypeEnum.OPCUA) // for OPC UA specific      
            {

                if (helper.Exists("ServerEndpointUrl"))
                    helper.GetString("ServerEndpointUrl", ref serverEndpointUrl);
                if (helper.Exists("SecurityMode"))
                    helper.GetEnumeration<OPCUASecurityMode>("SecurityMode", ref securityMode);
                if (helper.Exists("SecurityPolicy"))
                    helper.GetEnumeration<OPCUASecurityPolicy>("SecurityPolicy", ref securityPolicy);
                if (helper.Exists("MessageEncoding"))
                    helper.GetEnumeration<OPCUAMessageEncoding>("MessageEncoding", ref messageEncoding);
                if (helper.Exists("TransportProtocol"))
                    helper.GetEnumeration<OPCUATransportProtocol>("TransportProtocol", ref transportProtocol);
                if (helper.Exists("UserTokenType"))
                    helper.GetEnumeration<OPCUAUserTokenType>("UserTokenType", ref userIdentityTokenType);
                if (helper.Exists("UserCertificate"))
                    helper.GetString("UserCertificate", ref userCertificate);
                if (helper.Exists("UserName"))
                    helper.GetString("UserName", ref userName);
                if (helper.Exists("UserPassword"))
                    helper.GetString("UserPassword", ref userPassword);
                if (helper.Exists("SessionTimeout"))
                    helper.GetDouble("SessionTimeout", ref sessionTimeout);
                if (helper.Exists("MaxKeepAliveCount"))
                    helper.GetInteger("MaxKeepAliveCount", ref maxKeepAliveCount);
                if (helper.Exists("LifeTimeCount"))
                    helper.GetInteger("LifeTimeCount", ref lifeTimeCount);
            }
            if (DataSourceType == DataSourceTypeEnum.PLCEMULATION_CIP)
            {
                if (helper.Exists("CIPReversePort"))
                {
                    // GetUInteger16 matches the ushort port field.
                    helper.GetUInteger16("CIPReversePort", ref this.m_CIPReversePort);
                }
            }
            if (DataSourceType == DataSourceTypeEnum.MC) // MC specific      
            {
                if (helper.Exists("MCReadAndWriteRateInMs"))
                {
                    helper.GetInteger("MCReadAndWriteRateInMs", ref this.m_MCReadAndWriteRateInMs);
                }

                // Optional
                if (helper.Exists("MCFrameType"))
                {
                    helper.GetInteger("MCFrameType", ref this.m_MCFrameType);
                }

                // The read and write rates use the unsigned reader to match their uint fields.
                if (helper.Exists("MCReadRateInMs"))
                    helper.GetUInteger("MCReadRateInMs", ref this.m_MCReadRateInMs);
                if (helper.Exists("MCWriteRateInMs"))
                    helper.GetUInteger("MCWriteRateInMs", ref this.m_MCWriteRateInMs);
                // The profiling flag is loaded into the field, not through MCProfilingEnabled, so
                // loading does not start the profiling timer; it starts only when the property is
                // assigned.
                if (helper.Exists("MCProfilingEnabled"))
                    helper.GetBoolean("MCProfilingEnabled", ref this.m_MCProfilingEnabled);
                if (helper.Exists("MCDoNotWriteInputTags"))
                    helper.GetBoolean("MCDoNotWriteInputTags", ref this.m_MCDoNotWriteInputTags);
            }

            if (DataSourceType == DataSourceTypeEnum.PLCEMULATION_MC) // Mitsubishi emulation
            {
                if (helper.Exists("MCReversePort"))
                {
                    // Reverse port, profiling, input-tag and frame-type settings are optional;
                    // missing elements keep the current values.
                    helper.GetUInteger16("MCReversePort", ref this.m_MCReversePort);
                }

                if (helper.Exists("MCProfilingEnabled"))
                    helper.GetBoolean("MCProfilingEnabled", ref this.m_MCProfilingEnabled);
                if (helper.Exists("MCDoNotWriteInputTags"))
                    helper.GetBoolean("MCDoNotWriteInputTags", ref this.m_MCDoNotWriteInputTags);

                // Optional
                if (helper.Exists("MCFrameType"))
                {
                    helper.GetInteger("MCFrameType", ref this.m_MCFrameType);
                }

                if (helper.Exists("MCReverseIP"))
                {
                    // Read straight into the field, so the IP validation in the MCReverseIP setter
                    // does not run on loaded text.
                    helper.GetString("MCReverseIP", ref this.m_MCReverseIP);
                }
            }

            if (DataSourceType == DataSourceTypeEnum.CC_Link) // CC Link                
            {                
                // CC-Link values are all optional and are written into their fields without
                // notifications.
                if (helper.Exists("CCLinkChannelNumber"))
                    helper.GetInteger("CCLinkChannelNumber", ref this.m_CCLinkChannelNumber);
                if (helper.Exists("CCLinkNetworkNumber"))
                    helper.GetInteger("CCLinkNetworkNumber", ref this.m_CCLinkNetworkNumber);
                if (helper.Exists("CCLinkStationNumber"))
                    helper.GetInteger("CCLinkStationNumber", ref this.m_CCLinkStationNumber);

                if (helper.Exists("CCLinkRate"))
                    helper.GetInteger("CCLinkRate", ref this.m_CCLinkRate);
                if (helper.Exists("CCLinkForce32"))
                    helper.GetBoolean("CCLinkForce32", ref this.m_CCLinkForce32);


                if (helper.Exists("CCLinkReadDeviceType"))
                    helper.GetInteger("CCLinkReadDeviceType", ref this.m_CCLinkReadDeviceType);
                if (helper.Exists("CCLinkReadDeviceStart"))
                    helper.GetInteger("CCLinkReadDeviceStart", ref this.m_CCLinkReadDeviceStart);
                if (helper.Exists("CCLinkReadSize"))
                    helper.GetInteger("CCLinkReadSize", ref this.m_CCLinkReadSize);


                if (helper.Exists("CCLinkWriteDeviceType"))
                    helper.GetInteger("CCLinkWriteDeviceType", ref this.m_CCLinkWriteDeviceType);
                if (helper.Exists("CCLinkWriteDeviceStart"))
                    helper.GetInteger("CCLinkWriteDeviceStart", ref this.m_CCLinkWriteDeviceStart);
                if (helper.Exists("CCLinkWriteSize"))
                    helper.GetInteger("CCLinkWriteSize", ref this.m_CCLinkWriteSize);
            }

            if (DataSourceType == DataSourceTypeEnum.SNMP)
            {
                if (helper.Exists("SNMPRequestRateInMs"))
                    helper.GetInteger("SNMPRequestRateInMs", ref this.m_SNMPRequestRateInMs);

                // GetUInteger16 matches the ushort field behind SNMPTagsPerRequest.
                if (helper.Exists("SNMPTagsPerRequest"))
                    helper.GetUInteger16("SNMPTagsPerRequest", ref this.m_SNMPTagsPerRequest);
            }

            if (DataSourceType == DataSourceTypeEnum.Echo)
            {
                if (helper.Exists("EchoControllerGUID"))
                    helper.GetString("EchoControllerGUID", ref this.m_EchoControllerGUID);
            }
        }


        #endregion

        #endregion  // IDataSource Members

        /// <summary>
        /// Asks the project's data source list whether a PLCEMULATION_CIP source already exists;
        /// without an ISym3Project it reports none, so the DataSourceType setter then allows the
        /// type.
        /// </summary>
        private bool HasPLCEmulationCIP
        {
            get
            {
                ISym3Project sym3Project = BaseProject as ISym3Project;
                if (sym3Project == null)
                    return false;

                // Only one PLC Emulation CIP allowed
                return sym3Project.DataSources.GetPLCEmulationCIP() != null;
            }
        }

        /// <summary>
        /// Same test as HasPLCEmulationCIP, for the MC emulation type.
        /// </summary>
        private bool HasPLCEmulationMC
        {
            get
            {
                ISym3Project sym3Project = BaseProject as ISym3Project;
                if (sym3Project == null)
                    return false;

                // Only one PLC Emulation MC allowed
                return sym3Project.DataSources.GetPLCEmulationMC() != null;
            }
        }



        #region Properties for MCPLCEmulation
        /// <summary>
        /// Written to XML only when the type is PLCEMULATION_CIP.
        /// </summary>
        public ushort CIPReversePort
        {
            get
            {
                return this.m_CIPReversePort;
            }
            set
            {
                m_CIPReversePort = value;
                this.NotifyPropertyChanged("CIPReversePort");
            }
        }
        private ushort m_CIPReversePort = 44818;

        /// <summary>
        /// Written to XML only when the type is PLCEMULATION_MC.
        /// </summary>
        public ushort MCReversePort
        {
            get
            {
                return this.m_MCReversePort;
            }
            set
            {
                m_MCReversePort = value;
                this.NotifyPropertyChanged("MCReversePort");
            }
        }
        private ushort m_MCReversePort = 4600;

        public string MCReverseIP
        {
            get
            {
                return m_MCReverseIP;
            }

            set
            {
                // If IP not supplied, not an error,
                // it will be auto configured

                if (!value.IsNullOrEmpty())
                {
                    // A non-empty value must split into exactly four dot-separated parts and also
                    // pass IPAddress.TryParse; the split test rejects short forms TryParse would
                    // accept. For example 10.1 has two parts and fails, and an IPv6 text such as
                    // ::1 has one part and fails. Either failure throws before the field changes.
                    string[] ipSplit = value.Split('.');

                    if (ipSplit.Length != 4)
                    {
                        throw new Exception("Not a valid IP Address");
                    }
                    else
                    {
                        IPAddress ipAddr;

                        if (!IPAddress.TryParse(value, out ipAddr))
                        {
                            throw new Exception("Not a valid IP Address");
                        }
                    }
                }

                m_MCReverseIP = value;
                this.NotifyPropertyChanged("MCReverseIP");
            }
        }
        private string m_MCReverseIP = "";
        #endregion  // Properties for MCPLCEmulation

        #region MC-Dedicated Properties

        // 1E/2E/3E
        public int MCFrameType
        {
            get
            {
                return m_MCFrameType;
            }
            set
            {
                m_MCFrameType = value;
                NotifyPropertyChanged("MCFrameType");
            }
        }

        /// <summary>
        /// Typed view of the same integer field; the cast does not check the range, so an integer
        /// loaded from XML with no matching member comes back as an unnamed enum value. The setter
        /// goes through MCFrameType, so the MCFrameType notification is raised.
        /// </summary>
        public MCFrameTypeEnum MCFrameTypeEnum
        {
            get
            {
                return (MCFrameTypeEnum)m_MCFrameType;
            }
            set
            {
                MCFrameType = (int)value;
            }
        }


        public int MCReadAndWriteRateInMs
        {
            get
            {
                return this.m_MCReadAndWriteRateInMs;
            }
            set
            {
                // Notifies only on an actual change, so assigning the same rate raises nothing.
                if (this.m_MCReadAndWriteRateInMs != value)
                {
                    this.m_MCReadAndWriteRateInMs = value;
                    NotifyPropertyChanged("MCReadAndWriteRateInMs");
                }
            }
        }
        private int m_MCReadAndWriteRateInMs = 20;

        public uint MCReadRateInMs
        {
            get
            {
                return this.m_MCReadRateInMs;
            }
            set
            {
                // Compares through the getter, which reads the same field, so assigning the
                // current value raises nothing.
                if (this.MCReadRateInMs != value)
                {
                    this.m_MCReadRateInMs = value;
                    this.NotifyPropertyChanged("MCReadRateInMs");
                }
            }
        }
        private uint m_MCReadRateInMs = 30;

        public uint MCWriteRateInMs
        {
            get
            {
                return this.m_MCWriteRateInMs;
            }
            set
            {
                if (this.MCWriteRateInMs != value)
                {
                    this.m_MCWriteRateInMs = value;
                    this.NotifyPropertyChanged("MCWriteRateInMs");
                }
            }
        }
        private uint m_MCWriteRateInMs = 30;

        public bool MCProfilingEnabled
        {
            get
            {
                return this.m_MCProfilingEnabled;
            }
            set
            {
                // The notification fires only on a change, but the timer state is applied on every
                // assignment, so the timer always follows the flag after a set.
                if (this.m_MCProfilingEnabled != value)
                {
                    this.m_MCProfilingEnabled = value;
                    this.NotifyPropertyChanged("MCProfilingEnabled");
                }

                // Start or stop the profiling timer
                m_timerMCProfiling.Enabled = this.m_MCProfilingEnabled;
            }
        }

        public string MCProfilingData
        {
            get
            {
                return this.m_MCProfilingData;
            }
            // Protected setter: ParseXml and the timer handler fill this text, and outside callers
            // only read it.
            protected set
            {
                m_MCProfilingData = value;
                this.NotifyPropertyChanged("MCProfilingData");
            }
        }
        private string m_MCProfilingData = "";

        public bool MCDoNotWriteInputTags
        {
            get
            {
                return this.m_MCDoNotWriteInputTags;
            }
            set
            {
                if (this.m_MCDoNotWriteInputTags != value)
                {
                    this.m_MCDoNotWriteInputTags = value;
                    this.NotifyPropertyChanged("MCDoNotWriteInputTags");
                }
            }
        }

        void timerMCProfiling_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Direct cast: the project must be a Sym3BaseProject, otherwise this throws
            // InvalidCastException on the timer thread.
            Sym3BaseProject bp = (Sym3BaseProject)base.BaseProject;

            // If simulation not running, tell user to start simulator first
            if (!bp.SimulationIsRunning)
            {
                // The timer stays enabled in this branch, so the check repeats every 250 ms until
                // the simulation starts.
                this.MCProfilingData = "Simulation is not running, profiling will start when simulation starts.";
                return;
            }

            // Stops the timer while fetching and parsing so that a slow call cannot overlap with
            // the next tick.
            m_timerMCProfiling.Enabled = false;

            // Any exception from the fetch or from parsing is discarded, leaving MCProfilingData
            // at its previous text; the timer is re-enabled either way.
            try
            {
                string xml = bp.SimulationContext.GetDatasourcesProfilingStats();

                this.ParseXml(xml);
            }
            catch (Exception)
            {
            }

            // Re-enables unconditionally, resuming polling every 250 ms.
            m_timerMCProfiling.Enabled = true;
        }

        /// <summary>
        /// Builds a text report for this source from the simulation's profiling XML and stores it
        /// in MCProfilingData. Null or empty input returns at once and leaves the previous text in
        /// place.
        /// </summary>
        void ParseXml(string data)
        {
            if (string.IsNullOrEmpty(data))
            {
                return;
            }

            // loop through the xml for MC Datasources profiling data

            XElement xmlElement = XElement.Parse(data);

            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            // Only direct children of the root named datasource are read.
            var profilingData = xmlElement.Elements("datasource").Select(c => c).ToList();

            bool found = false;

            foreach (var node in profilingData)
            {
                string protocol = node.Element("Protocol").Value;
                string hostname = node.Element("HostName").Value;
                string port = node.Element("Port").Value;
                // Entries are keyed as host and port joined by a colon and compared with HostName,
                // so an MC source matches only when its HostName holds that form: HostName
                // plc1:5000 matches an entry with HostName plc1 and Port 5000. Each entry needs
                // Protocol, HostName and Port children, otherwise reading Value throws, which the
                // timer handler swallows.
                string id = hostname + ":" + port;

                // Several matching entries append their reports to the same text.
                if (protocol == MCprotocol && id == this.HostName)
                {
                    found = true;

                    string pollingMode = node.Element("PollingMode").Value;
                    // Mode 0 reports the last write and read loop times in milliseconds;
                    // Int64.Parse throws on a non-numeric value, which again ends in the timer
                    // handler's catch.
                    if(pollingMode == "0")
                    {
                        sb.AppendLine("Polling mode not used. The driver will read/write as fast as possible.");
                        sb.AppendLine();
                        long LastLoopTime_Write = Int64.Parse(node.Element("LastLoopTime_Write").Value);
                        sb.AppendLine("Last loop time WRITE = " + LastLoopTime_Write + "ms");

                        long LastLoopTime_Read = Int64.Parse(node.Element("LastLoopTime_Read").Value);
                        sb.AppendLine("Last loop time READ = " + LastLoopTime_Read + "ms");
                    }
                    else if(pollingMode == "1")
                    {
                        // Mode 1 reports the actual read and write intervals and how many reads
                        // and writes run per second.
                        long PollingModeLastRead = Int64.Parse(node.Element("PollingModeLastRead").Value);
                        sb.AppendLine("Actual reading rate = " + PollingModeLastRead + "ms");

                        long PollingModeLastWrite = Int64.Parse(node.Element("PollingModeLastWrite").Value);
                        sb.AppendLine("Actual writing rate = " + PollingModeLastWrite + "ms");

                        sb.AppendLine("");
                        long PollingModeNumberReadPerSec = Int64.Parse(node.Element("PollingModeNumberReadPerSec").Value);
                        sb.AppendLine("Number of READ per Second = " + PollingModeNumberReadPerSec);

                        long PollingModeNumberWritePerSec = Int64.Parse(node.Element("PollingModeNumberWritePerSec").Value);
                        sb.AppendLine("Number of WRITE per Second = " + PollingModeNumberWritePerSec);
                    }
                    else if(pollingMode == "2")
                    {
                        // Mode 2 reports one figure for reads and writes together, plus a
                        // per-second command count.
                        long PollingMode = Int64.Parse(node.Element("PollingMode").Value);
                        sb.AppendLine("Actual rate = " + PollingMode + "ms");

                        sb.AppendLine("");
                        long PollingModePerSec = Int64.Parse(node.Element("PollingModePerSec").Value);
                        sb.AppendLine("Number of command (READ or WRITE) per Second = " + PollingModePerSec);
                    }
                }
            }

            // A matching entry with an unrecognised polling mode still counts as found and yields
            // empty text rather than this message.
            if(!found)
            {
                this.MCProfilingData = "No profiling data found.";
                return;
            }

            this.MCProfilingData = sb.ToString();
        }

        #endregion  // MC-Dedicated Properties

        #region CC Link-Dedicated Properties

        /// <summary>
        /// CC-Link setters store the value without raising a change notification, unlike most
        /// properties of this class.
        /// </summary>
        public int CCLinkChannelNumber
        {
            get
            {
                return m_CCLinkChannelNumber;
            }
            set
            {
                m_CCLinkChannelNumber = value;
            }
        }
        private int m_CCLinkChannelNumber = 181;

        public int CCLinkNetworkNumber
        {
            get
            {
                return m_CCLinkNetworkNumber;
            }
            set
            {
                m_CCLinkNetworkNumber = value;
            }
        }
        private int m_CCLinkNetworkNumber = 1;

        public int CCLinkStationNumber
        {
            get
            {
                return m_CCLinkStationNumber;
            }
            set
            {
                m_CCLinkStationNumber = value;
            }
        }
        private int m_CCLinkStationNumber = 1;

        public int CCLinkRate
        {
            get
            {
                return m_CCLinkRate;
            }
            set
            {
                m_CCLinkRate = value;
            }
        }
        private int m_CCLinkRate = 1000;

        public bool CCLinkForce32
        {
            get
            {
                return m_CCLinkForce32;
            }
            set
            {
                m_CCLinkForce32 = value;
            }
        }


        /// <summary>
        /// Device types are stored as plain integers and written to XML as such.
        /// </summary>
        public int CCLinkReadDeviceType
        {
            get
            {
                return m_CCLinkReadDeviceType;
            }
            set
            {
                m_CCLinkReadDeviceType = value;
            }
        }
        private int m_CCLinkReadDeviceType = 2;

        public int CCLinkReadDeviceStart
        {
            get
            {
                return m_CCLinkReadDeviceStart;
            }
            set
            {
                m_CCLinkReadDeviceStart = value;
            }
        }

        public int CCLinkReadSize
        {
            get
            {
                return m_CCLinkReadSize;
            }
            set
            {
                m_CCLinkReadSize = value;
            }
        }
        private int m_CCLinkReadSize = 16;


        public int CCLinkWriteDeviceType
        {
            get
            {
                return m_CCLinkWriteDeviceType;
            }
            set
            {
                m_CCLinkWriteDeviceType = value;
            }
        }
        private int m_CCLinkWriteDeviceType = 1;

        public int CCLinkWriteDeviceStart
        {
            get
            {
                return m_CCLinkWriteDeviceStart;
            }
            set
            {
                m_CCLinkWriteDeviceStart = value;
            }
        }

        public int CCLinkWriteSize
        {
            get
            {
                return m_CCLinkWriteSize;
            }
            set
            {
                m_CCLinkWriteSize = value;
            }
        }
        private int m_CCLinkWriteSize = 16;

        #endregion

        #region SNMP Specific
        /// <summary>
        /// Notifies only when the rate changes.
        /// </summary>
        public int SNMPRequestRateInMs
        {
            get
            {
                return this.m_SNMPRequestRateInMs;
            }
            set
            {
                if (this.m_SNMPRequestRateInMs != value)
                {
                    m_SNMPRequestRateInMs = value;
                    NotifyPropertyChanged("SNMPRequestRateInMs");
                }
            }
        }
        private int m_SNMPRequestRateInMs = 1000;

        /// <summary>
        /// Always notifies, even when the value is unchanged.
        /// </summary>
        public ushort SNMPTagsPerRequest
        {
            get
            {
                return this.m_SNMPTagsPerRequest;
            }
            set
            {
                this.m_SNMPTagsPerRequest = value;
                NotifyPropertyChanged("SNMPTagsPerRequest");
            }
        }
        private ushort m_SNMPTagsPerRequest = 25;
        #endregion

        #region Echo Specific
        /// <summary>
        /// Kept as text rather than a Guid, raises no notification, and is written to XML only for
        /// the Echo type.
        /// </summary>
        public string EchoControllerGUID
        {
            get
            {
                return this.m_EchoControllerGUID;
            }
            set
            {
                this.m_EchoControllerGUID = value;
            }
        }        
        #endregion

    }
}
