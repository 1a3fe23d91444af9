// Stand-in for the OPC DA client library (FENRATRA.Talnedor.OpcDAClient): browsing the network for OPC
// DA servers and a server's address space. OPC DA servers are COM (DCOM) servers that only Windows
// runs; none is reachable from here, so a browse finds this machine and no server, branch or item.
using System;
using System.Collections.Generic;

namespace FENRATRA.Talnedor.OpcDAClient
{
    public class OpcClientApplication
    {
        private static readonly OpcClientApplication instance = new OpcClientApplication();

        public static OpcClientApplication Instance { get { return instance; } }

        /// <summary>The domains (workgroups) of the network: this machine's.</summary>
        public List<string> BrowseDomain()
        {
            return new List<string> { Environment.UserDomainName };
        }

        /// <summary>The machines of a domain: this machine, in its own domain.</summary>
        public List<string> BrowseWorkstation(string domain)
        {
            var machines = new List<string>();
            if (string.Equals(domain, Environment.UserDomainName, StringComparison.OrdinalIgnoreCase))
                machines.Add(Environment.MachineName);
            return machines;
        }

        /// <summary>The OPC DA servers registered on a machine: none, as no COM server runs here.</summary>
        public List<OpcServerInfo> BrowseServerInstance(string hostName)
        {
            return new List<OpcServerInfo>();
        }

        /// <summary>
        /// The branches and items under one branch (itemPath, itemId; both empty for the root) of the
        /// server the session names: none, as the server cannot be reached.
        /// </summary>
        public List<OpcDaElementInfo> BrowseNode(DaSessionConfig session, string itemPath, string itemId)
        {
            return new List<OpcDaElementInfo>();
        }
    }

    /// <summary>An OPC DA server found on a machine: its ProgID and class id.</summary>
    public class OpcServerInfo
    {
        public string ProgId { get; set; }

        public string ClsId { get; set; }
    }

    /// <summary>A branch or an item of a server's address space.</summary>
    public class OpcDaElementInfo
    {
        public string Name { get; set; }

        public string ItemId { get; set; }

        public string ItemPath { get; set; }

        /// <summary>The item's canonical data type, a COM VARTYPE.</summary>
        public int DataType { get; set; }

        public bool IsBranch { get; set; }
    }

    /// <summary>The connection to one OPC DA server that tags are read through.</summary>
    public class DaSessionConfig
    {
        /// <summary>The data source the session is for.</summary>
        public string Name { get; set; }

        public string HostName { get; set; }

        public string ProgId { get; set; }
    }

    /// <summary>One OPC DA item read through a session.</summary>
    public class DaTagConfig
    {
        public string Address { get; set; }

        /// <summary>How often the item is read, in milliseconds.</summary>
        public int UpdateRate { get; set; }
    }
}
