// Stand-in for the OPC DA client library (FENRATRA.Talnedor.OpcDAClient): OPC DA servers are COM servers found
// through the Windows network and registry, which this platform has not, so every browse finds nothing and the
// items registered never connect (their value keeps BAD_NOT_CONNECTED quality). Sessions and items are kept as
// the program registers them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace FENRATRA.Talnedor.OpcDAClient
{
    public class OpcClientApplication
    {
        private static readonly OpcClientApplication instance = new OpcClientApplication();
        private readonly Dictionary<string, Dictionary<string, OpcDaItem>> sessions = new Dictionary<string, Dictionary<string, OpcDaItem>>();

        public static OpcClientApplication Instance
        {
            get { return instance; }
        }

        /// <summary>True between ActiveConnection and Terminate.</summary>
        public bool Active { get; private set; }

        /// <summary>The workstations of the network domain: none can be browsed here.</summary>
        public List<string> BrowseDomain()
        {
            return new List<string>();
        }

        /// <summary>The machines under a workstation entry: none can be browsed here.</summary>
        public List<string> BrowseWorkstation(string workstation)
        {
            return new List<string>();
        }

        /// <summary>The OPC DA servers registered on the machine: none, as there is no COM.</summary>
        public List<OpcServerInfo> BrowseServerInstance(string machine)
        {
            return new List<OpcServerInfo>();
        }

        /// <summary>The branches and items under a branch of a server: none, as no server is reachable.</summary>
        public List<OpcDaElementInfo> BrowseNode(DaSessionConfig session, string itemPath, string itemId)
        {
            if (session == null) throw new ArgumentNullException(nameof(session));
            return new List<OpcDaElementInfo>();
        }

        /// <summary>Registers the session's items (one per address); items already registered are kept.</summary>
        public void AddDataSource(DaSessionConfig session, List<DaTagConfig> tags)
        {
            if (session == null) throw new ArgumentNullException(nameof(session));
            Dictionary<string, OpcDaItem> items;
            if (!sessions.TryGetValue(session.Name ?? string.Empty, out items))
            {
                items = new Dictionary<string, OpcDaItem>();
                sessions[session.Name ?? string.Empty] = items;
            }
            foreach (var tag in tags ?? Enumerable.Empty<DaTagConfig>())
            {
                if (tag?.Address != null && !items.ContainsKey(tag.Address))
                {
                    items[tag.Address] = new OpcDaItem(tag);
                }
            }
        }

        /// <summary>The item registered for the address in the session, or null.</summary>
        public IOPCTag GetTag(string sessionName, string address)
        {
            Dictionary<string, OpcDaItem> items;
            OpcDaItem item;
            if (sessionName == null || address == null || !sessions.TryGetValue(sessionName, out items) || !items.TryGetValue(address, out item))
            {
                return null;
            }
            return item;
        }

        /// <summary>Starts reading the registered items; none can connect here.</summary>
        public void ActiveConnection()
        {
            Active = true;
        }

        /// <summary>Stops reading and forgets the sessions.</summary>
        public void Terminate()
        {
            Active = false;
            sessions.Clear();
        }
    }

    /// <summary>The connection to one OPC DA server that tags are read through.</summary>
    public class DaSessionConfig
    {
        public string Name { get; set; }

        public string ProgId { get; set; }

        public string HostName { get; set; }
    }

    /// <summary>One OPC DA item read through a session; a secondary bit-word tag reads a bit of its primary.</summary>
    public class DaTagConfig
    {
        public string Address { get; set; }

        public int UpdateRate { get; set; }

        public bool IsPrimaryBitWordTag { get; set; }

        public bool IsSecondaryBitWordTag { get; set; }

        public DaTagConfig PrimaryBitWordTag { get; set; }

        public int Position { get; set; }
    }

    /// <summary>An item of a session, as the tags read it.</summary>
    public class OpcDaItem : IOPCTag
    {
        private TagValue value = new TagValue { Quality = Quality.BAD_NOT_CONNECTED, Timestamp = DateTime.Now };

        public OpcDaItem(DaTagConfig config)
        {
            Config = config;
            IsPrimaryTag = config.IsPrimaryBitWordTag;
        }

        public DaTagConfig Config { get; }

        /// <summary>True for the word whose bits secondary tags read.</summary>
        public bool IsPrimaryTag { get; set; }

        public event OnTagValueChangedEventHandler OnTagValueChanged;

        public TagValue ReadValue()
        {
            return value;
        }

        /// <summary>Keeps the value written; without a server it is never confirmed, so its quality stays bad.</summary>
        public void WriteValue(TagValue newValue)
        {
            value = new TagValue { Value = newValue?.Value, Quality = Quality.BAD_NOT_CONNECTED, Timestamp = DateTime.Now };
            OnTagValueChanged?.Invoke(value);
        }
    }

    /// <summary>A server registered on a machine.</summary>
    public class OpcServerInfo
    {
        public string ProgId { get; set; }

        public string ClsId { get; set; }
    }

    /// <summary>A branch or item of a server's address space.</summary>
    public class OpcDaElementInfo
    {
        public string Name { get; set; }

        public string ItemId { get; set; }

        public string ItemPath { get; set; }

        public bool IsBranch { get; set; }

        /// <summary>The item's VARTYPE.</summary>
        public int DataType { get; set; }
    }
}
