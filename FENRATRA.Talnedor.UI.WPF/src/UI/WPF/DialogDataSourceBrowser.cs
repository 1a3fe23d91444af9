/*
 * Shows a dialog in which the user picks an OPC DA server or an OPC UA endpoint from a tree that
 * fills itself one level at a time. Selecting a node in the tree runs Tree_ActiveNodeChanged,
 * which chooses a browse step from the node type. The steps go from a root to domain and
 * workstation nodes, then data source types, server instances and finally properties. Each browse
 * step attaches a child list to the selected TreeNode and then calls RefreshTreeLayout so the tree
 * shows it. OPC DA servers are listed by a direct call, while OPC UA servers and their endpoints
 * arrive later through a TagSubscriptionManager event. Once a server or endpoint is chosen, OK is
 * enabled and the caller reads the public properties.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Infragistics.Controls.Menus;
using FENRATRA.Talnedor.OpcDAClient;

namespace FENRATRA.Talnedor.UI.WPF
{
    /// <summary>
    /// Interaction logic for DialogDataSourceBrowser.xaml
    /// </summary>
    public partial class DialogDataSourceBrowser : Window
    {
        /// <summary>
        /// Fixed roots created in Window_Loaded; the change handler compares a selected root's
        /// label with these to choose between local data source types and a domain browse.
        /// </summary>
        TreeNode m_LocalhostRoot;
        TreeNode m_RemoteRoot;
        /// <summary>
        /// The list bound as the tree's ItemsSource; RefreshTreeLayout swaps it for a new list
        /// holding the same root objects.
        /// </summary>
        List<TreeNode> m_RootNodes;
        /// <summary>
        /// The data source type node whose OPC UA browse is pending; the browse event handler
        /// attaches servers and endpoints under it, and ignores events while it is null.
        /// </summary>
        TreeNode m_BrowseInstance;

        /// <summary>
        /// Set when an OPC DA server node is selected, and the source of the ClsId property.
        /// </summary>
        OpcServerInfo m_OpcServerInfo;
        IMOPCUAServerEndpoint m_OpcUAEndpoint;

        /// <summary>
        /// The type of the last browse or selection, kept after the user moves to another node; the
        /// caller reads it through DataSourceType to know which of the result properties apply.
        /// </summary>
        DataSourceTypeEnum m_DataSourceType;

        ISimulationContext m_SimulationContext;

        /// <summary>
        /// A null simulation context is accepted: OPC UA browsing is then skipped, and so is the
        /// unsubscribe on close.
        /// </summary>
        public DialogDataSourceBrowser(ISimulationContext simulationContext)
        {
            InitializeComponent();
            UpdateUIText();

            m_SimulationContext = simulationContext;

            // OK stays disabled until BrowseProperties fills in a server or endpoint.
            btn_Ok.IsEnabled = false;
            m_RootNodes = new List<TreeNode>();
            this.Loaded += new RoutedEventHandler(Window_Loaded);
            // Removes the OPC UA browse handler when the window closes, so later browse results
            // are not delivered to a dialog that is gone.
            this.Closed += (s, e) =>
            {
                if (m_SimulationContext != null)
                    m_SimulationContext.TagSubscriptionManager.OnBrowseDataSourcesEvent -= TagSubscriptionManager_OnBrowseDataSourcesEvent;
            };
        }

        /// <summary>
        /// Puts the localized captions on buttons and labels, looked up by key in LanguageService.
        /// </summary>
        void UpdateUIText()
        {
            btn_Cancel.Content = LanguageService.Instance["StringCancel"];
            btn_Ok.Content = LanguageService.Instance["StringOK"];
            lblMachineName.Content = LanguageService.Instance["StringMachineName"];
            lblProgID.Content = LanguageService.Instance["StringProgID"];
            lblSelectserver.Content = LanguageService.Instance["StringSelectserver"];
            lblEndpointUrl.Content = LanguageService.Instance["StringServerEndpointUrl"];
            lblSecurityMode.Content = LanguageService.Instance["StringSecurityMode"];
            lblSecurityPolicy.Content = LanguageService.Instance["StringSecurityPolicy"];
            lblMessageEncoding.Content = LanguageService.Instance["StringMessageEncoding"];
        }

        /// <summary>
        /// Returns whatever the text box holds; BrowseProperties writes the machine label there,
        /// but the user can also type into it.
        /// </summary>
        public string MachineName
        {
            get
            {
                return tbxMachineName.Text;
            }
        }
        /// <summary>
        /// Holds "ProgId/ClsId" when both are known, or whichever one is present, as written by
        /// BrowseProperties.
        /// </summary>
        public string ServerId
        {
            get
            {
                return tbxProgId.Text;
            }
        }
        /// <summary>
        /// Null until an OPC DA server node has been selected.
        /// </summary>
        public string ClsId
        {
            get
            {
                if (m_OpcServerInfo == null)
                    return null;
                else
                    return m_OpcServerInfo.ClsId;
            }
        }
        public IMOPCUAServerEndpoint ServerEndpoint
        {
            get
            {
                return m_OpcUAEndpoint;
            }
        }
        public DataSourceTypeEnum DataSourceType
        {
            get
            {
                return m_DataSourceType;
            }
        }

        /// <summary>
        /// Builds the two roots with no children; their Nodes stay null, so the first selection of
        /// each one triggers its browse.
        /// </summary>
        void Window_Loaded(object sender, RoutedEventArgs e)
        {
            m_LocalhostRoot = new TreeNode() { Label = "localhost", NodeType = NodeType.RootNode };
            m_RemoteRoot = new TreeNode() { Label = "Remote Machine", NodeType = NodeType.RootNode };

            m_RootNodes.Add(m_LocalhostRoot);
            m_RootNodes.Add(m_RemoteRoot);
            xamDataTree1.ItemsSource = m_RootNodes;
        }

        /// <summary>
        /// Selection drives the lazy loading: a node whose Nodes is null is browsed once, and after
        /// that selecting it only switches the edit panel. Server and property nodes never get
        /// children, so every selection of them runs BrowseProperties again.
        /// </summary>
        void Tree_ActiveNodeChanged(object sender, ActiveNodeChangedEventArgs e)
        {
            // This event is raised whenever the selected node changes.
            // when the selected node changes, we have to browse its child nodes.

            if (e.NewActiveTreeNode == null)
                return;

            // Data holds the TreeNode object that the tree was bound to through m_RootNodes and
            // the Nodes lists.
            TreeNode node = (TreeNode)e.NewActiveTreeNode.Data;

            // If this node already has child nodes that have been populated, 
            // there is nothing left to do.
            if (node.Nodes != null)
            {
                // For a node with a null DataSourceType, such as a domain node, both the OPC DA
                // and OPC UA panels are collapsed.
                DisplayEditControlPanel(node.DataSourceType);
                return;
            }

            // The wait cursor is restored in finally, including when a browse throws and the empty
            // catch swallows the exception.
            Cursor c = this.Cursor;
            this.Cursor = Cursors.Wait;
            try
            {
                // Child nodes are populated based upon node type.
                switch (node.NodeType)
                {
                    // The localhost root node, populate with Data sources available.
                    case NodeType.RootNode:
                        {
                            // Roots are told apart by label, so the localhost root lists data
                            // source types at once, while the remote root lists domains first.
                            if (node.Label == m_LocalhostRoot.Label)
                            {
                                BrowseDataSourceType(node); // data source type
                            }
                            else if (node.Label == m_RemoteRoot.Label)
                            {
                                // Always fills m_RemoteRoot, which is the node being browsed here.
                                BrowseDomain(); // domain node
                            }
                            break;
                        }
                    case NodeType.DomainNode:
                        {
                            BrowseWorkstation(node);
                            break;
                        }
                    case NodeType.Workstation:
                        {
                            BrowseDataSourceType(node);
                            break;
                        }
                    case NodeType.DataSourceType:
                        {
                            BrowseInstance(node);
                            break;
                        }
                    case NodeType.ServerInstance:
                        {
                            BrowseProperties(node);
                            break;
                        }
                    case NodeType.PropertyItem:
                        {
                            BrowseProperties(node);
                            break;
                        }
                }
                // Server, property and root nodes leave OK as it is; any other browsed node
                // disables it, so OK only stays enabled while a choosable item or a root was last
                // browsed.
                if (node.NodeType != NodeType.ServerInstance && node.NodeType != NodeType.PropertyItem &&
                    node.NodeType != NodeType.RootNode)
                    btn_Ok.IsEnabled = false;
            }
            catch
            {
                
            }
            finally
            {
                this.Cursor = c;
            }
        }
        
        /// <summary>
        /// Each name returned by the domain browse becomes a DomainNode under the remote root, with
        /// no children yet, so selecting it later runs BrowseWorkstation.
        /// </summary>
        void BrowseDomain()
        {
            List<string> wsNames = OpcClientApplication.Instance.BrowseDomain();
            List<TreeNode> wsNodes = new List<TreeNode>();
            foreach (string wsName in wsNames)
                wsNodes.Add(new TreeNode()
                {
                    Label = wsName,
                    Parent = m_RemoteRoot,
                    Nodes = null,
                    NodeType = NodeType.DomainNode
                });
            m_RemoteRoot.Nodes = wsNodes;
            RefreshTreeLayout();
        }

        /// <summary>
        /// Asks for the machines under the selected domain node's label and adds them as
        /// Workstation nodes, which lead on to data source types.
        /// </summary>
        void BrowseWorkstation(TreeNode node)
        {
            List<string> machines = OpcClientApplication.Instance.BrowseWorkstation(node.Label);
            List<TreeNode> machineNodes = new List<TreeNode>();
            foreach (string machine in machines)
                machineNodes.Add(new TreeNode()
                {
                    Label = machine,
                    Parent = node,
                    NodeType = NodeType.Workstation,
                    DataSourceType = node.DataSourceType,
                    Nodes = null
                });
            node.Nodes = machineNodes;
            RefreshTreeLayout();
        }

        /// <summary>
        /// Lists every enum value except the six skipped below, as DataSourceType children of a
        /// machine node, whether that is the localhost root or a workstation.
        /// </summary>
        void BrowseDataSourceType(TreeNode node)
        {
            List<TreeNode> dataSourceTypes = new List<TreeNode>();
            foreach (DataSourceTypeEnum symDatasourceType in Enum.GetValues(typeof(DataSourceTypeEnum)))
            {
                // These six values are never offered in this dialog.
                if (symDatasourceType == DataSourceTypeEnum.OPC_and_Data_Server ||
                    symDatasourceType == DataSourceTypeEnum.SIOTAG_Physical_Tags ||
                    symDatasourceType == DataSourceTypeEnum.Classic_SIOTAG_Dat_Files ||
                    symDatasourceType == DataSourceTypeEnum.SIOTAG_Database ||
                    symDatasourceType == DataSourceTypeEnum.Database_Interface ||
                    symDatasourceType == DataSourceTypeEnum.External_Data_Interface)
                {
                    continue;
                }
                // The label is the enum name with underscores changed to spaces, so
                // OPC_Data_Access shows as "OPC Data Access".
                dataSourceTypes.Add(new TreeNode()
                {
                    Label = symDatasourceType.ToString().Replace('_', ' '),
                    Parent = node,
                    NodeType = NodeType.DataSourceType,
                    DataSourceType = symDatasourceType
                });
            }
            node.Nodes = dataSourceTypes;
            RefreshTreeLayout();
        }

        /// <summary>
        /// For OPC DA, the parent label (localhost or a workstation) is the machine that gets
        /// browsed, and the server list is filled synchronously. For OPC UA, the result arrives
        /// through OnBrowseDataSourcesEvent, and the handler is registered once at a time.
        /// </summary>
        void BrowseInstance(TreeNode node)
        {
            // Shows the panel before browsing, so it is visible even if the browse fails or
            // returns nothing.
            DisplayEditControlPanel(node.DataSourceType);

            if (node.DataSourceType == DataSourceTypeEnum.OPC_Data_Access)
            {
                m_DataSourceType = DataSourceTypeEnum.OPC_Data_Access;
                // get list of opc servers on this workstation
                List<OpcServerInfo> servers = OpcClientApplication.Instance.BrowseServerInstance(node.Parent.Label);
                // With a null result Nodes stays null, so the next selection of this node browses
                // again.
                if (servers != null)
                {
                    List<TreeNode> serverNodes = new List<TreeNode>();
                    foreach (OpcServerInfo info in servers)
                    {
                        // A server without a ProgId is shown by its ClsId.
                        serverNodes.Add(new TreeNode()
                        {
                            Label = string.IsNullOrEmpty(info.ProgId) ? info.ClsId : info.ProgId,
                            Parent = node,
                            NodeType = NodeType.ServerInstance,
                            Nodes = null,
                            OpcServerInfo = info,
                            DataSourceType = DataSourceTypeEnum.OPC_Data_Access
                        });
                    }
                    node.Nodes = serverNodes;
                }
            }

            // Nodes is not set here for OPC UA; the event handler fills it later, and until then
            // each new selection of the node starts another browse.
            if (node.DataSourceType == DataSourceTypeEnum.OPC_UA && m_SimulationContext != null)
            {
                m_DataSourceType = DataSourceTypeEnum.OPC_UA;
                m_BrowseInstance = node;
                // Removing before adding keeps at most one registration, however often this node
                // is browsed.
                m_SimulationContext.TagSubscriptionManager.OnBrowseDataSourcesEvent -= TagSubscriptionManager_OnBrowseDataSourcesEvent;
                m_SimulationContext.TagSubscriptionManager.OnBrowseDataSourcesEvent += TagSubscriptionManager_OnBrowseDataSourcesEvent;

                // The parent label names the machine to search, either "localhost" or a
                // workstation.
                m_SimulationContext.TagSubscriptionManager.browseDataSources(TagDataSourceBrowseType.OPC_UA_SERVERS, node.Parent.Label);
            }

            RefreshTreeLayout();
        }

        /// <summary>
        /// Reached for OPC DA server nodes and for OPC UA server and endpoint nodes; it copies
        /// their details into the panel fields and enables OK.
        /// </summary>
        void BrowseProperties(TreeNode node)
        {
            // Takes the type from the node, or else from its parent; if both are null, the
            // previous m_DataSourceType is used.
            if (node.DataSourceType != null)
                m_DataSourceType = (DataSourceTypeEnum)node.DataSourceType;
            else if (node.Parent != null)
                if (node.Parent.DataSourceType != null)
                    m_DataSourceType = (DataSourceTypeEnum)node.Parent.DataSourceType;

            DisplayEditControlPanel(m_DataSourceType);
            if (m_DataSourceType == DataSourceTypeEnum.OPC_Data_Access)
            {
                if (node.OpcServerInfo != null)
                {
                    // Builds the ProgId text from whichever identifiers exist; with both present
                    // it is "ProgId/ClsId".
                    if (string.IsNullOrEmpty(node.OpcServerInfo.ProgId))
                        tbxProgId.Text = node.OpcServerInfo.ClsId;
                    else if (string.IsNullOrEmpty(node.OpcServerInfo.ClsId))
                        tbxProgId.Text = node.OpcServerInfo.ProgId;
                    else
                        tbxProgId.Text = node.OpcServerInfo.ProgId + "/" + node.OpcServerInfo.ClsId;

                    // Two levels up from a server node is its machine node, since the path is
                    // machine, then data source type, then server.
                    tbxMachineName.Text = node.Parent.Parent.Label;
                    m_OpcServerInfo = node.OpcServerInfo;
                    btn_Ok.IsEnabled = true;
                }
            }

            if (m_DataSourceType == DataSourceTypeEnum.OPC_UA) 
            {
                if (node.OPCUADataSource != null)
                {
                    // For an endpoint node the index is set by the event handler; for an OPC UA
                    // server node it is still the default 0, so the first endpoint is used.
                    m_OpcUAEndpoint = node.OPCUADataSource.Endpoints[node.OPCUAEndpointIndex];

                    tbxEndpointUrl.Text = m_OpcUAEndpoint.ServerEndpointUrl;
                    tbxSecurityMode.Text = m_OpcUAEndpoint.SecurityMode.ToString();
                    tbxSecurityPolicy.Text = m_OpcUAEndpoint.SecurityPolicy.ToString();
                    tbxMessageEncoding.Text = m_OpcUAEndpoint.MessageEncoding.ToString();

                    btn_Ok.IsEnabled = true;
                }
            }
        }
        /// <summary>
        /// TreeNode has no change notification, so newly attached children would not appear by
        /// themselves. Binding a new list that holds the same roots makes the tree read the
        /// structure again.
        /// </summary>
        void RefreshTreeLayout()
        {
            List<TreeNode> tmp = new List<TreeNode>();
            tmp.AddRange(m_RootNodes);
            m_RootNodes.Clear();
            m_RootNodes = null;
            m_RootNodes = new List<TreeNode>(tmp);
            // Clearing the active node sends a null new node, which Tree_ActiveNodeChanged
            // ignores.
            xamDataTree1.ActiveNode = null;
            xamDataTree1.ItemsSource = m_RootNodes;
            xamDataTree1.UpdateLayout();
        }

        /// <summary>
        /// A null or any other type collapses both panels.
        /// </summary>
        void DisplayEditControlPanel(DataSourceTypeEnum? dataSourceType)
        {
            grdOPCDA.Visibility = dataSourceType == DataSourceTypeEnum.OPC_Data_Access ? Visibility.Visible : Visibility.Collapsed;
            grdOPCUA.Visibility = dataSourceType == DataSourceTypeEnum.OPC_UA ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// When m_BrowseInstance has no children yet, the sources become OPC UA server nodes under
        /// it. When it already has children, each source matched by name to an existing child adds
        /// its endpoints as PropertyItem nodes.
        /// </summary>
        void TagSubscriptionManager_OnBrowseDataSourcesEvent(IList<IMDataSource> dataSources, TagBrowseEventType e)
        {
            if (m_BrowseInstance == null)
                return;

            // An event with no sources leaves Nodes null, so the next event is again treated as
            // the server list.
            if (m_BrowseInstance.Nodes == null)
            {
                if (dataSources.Count > 0)
                {
                    List<TreeNode> serverNodes = new List<TreeNode>();

                    foreach (var ds in dataSources)
                    {
                        // Sources whose name contains this text are left out of the server list.
                        if (ds.Name.Contains("UA Local Discovery Server"))
                            continue;

                        serverNodes.Add(new TreeNode()
                        {
                            Label = ds.Name,
                            Parent = m_BrowseInstance,
                            NodeType = NodeType.ServerInstance,
                            Nodes = null,
                            OPCUADataSource = ds as IMOPCUADataSource,
                            DataSourceType = DataSourceTypeEnum.OPC_UA
                        });
                    }

                    m_BrowseInstance.Nodes = serverNodes;
                }
            }
            else
            {
                // Sources whose name matches no existing child are ignored here; new servers are
                // only added while Nodes is still null.
                foreach (var ds in dataSources)
                {
                    foreach (var child in m_BrowseInstance.Nodes)
                    {
                        if (string.Compare(child.Label, ds.Name) == 0)
                        {
                            IMOPCUADataSource uaDataSource = ds as IMOPCUADataSource;

                            if (uaDataSource.Endpoints.Count > 0)
                            {
                                if (child.Nodes == null)
                                {
                                    child.Nodes = new List<TreeNode>();
                                }

                                for (int idx=0; idx<uaDataSource.Endpoints.Count; idx++)
                                {
                                    IMOPCUAServerEndpoint ep = uaDataSource.Endpoints[idx];

                                    // Endpoints are de-duplicated by their formatted label, so
                                    // repeated events do not add the same url, mode and policy
                                    // twice.
                                    if (child.Nodes.Exists(an => string.Compare(an.Label, FormatEndpointUrl(ep)) == 0) == false)
                                    {
                                        child.Nodes.Add(new TreeNode()
                                        {
                                            Label = FormatEndpointUrl(ep),
                                            Parent = child,
                                            NodeType = NodeType.PropertyItem,
                                            Nodes = null,
                                            OPCUADataSource = uaDataSource,
                                            OPCUAEndpointIndex = idx,
                                            DataSourceType = DataSourceTypeEnum.OPC_UA
                                        });
                                    }
                                }
                            }
                        }
                    }
                }
            }            
            // Queued on the window's dispatcher, so the rebinding runs on the UI thread even when
            // this event is raised elsewhere.
            Dispatcher.BeginInvoke(new Action(RefreshTreeLayout));
        }

        /// <summary>
        /// Builds the endpoint label as "url - security mode - security policy"; these labels are
        /// also the keys for de-duplication.
        /// </summary>
        string FormatEndpointUrl(IMOPCUAServerEndpoint ep)
        {
            return ep.ServerEndpointUrl + " - " + 
                ep.SecurityMode.ToString() + " - " + ep.SecurityPolicy;
        }

        /// <summary>
        /// DialogResult true tells the caller to read MachineName, ServerId, ClsId, ServerEndpoint
        /// and DataSourceType.
        /// </summary>
        void btn_Ok_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            this.Close();
        }

        /// <summary>
        /// Levels of the browse tree, in the order the selection handler walks them from a root
        /// down.
        /// </summary>
        private enum NodeType
        {
            RootNode,
            DomainNode,
            Workstation,
            DataSourceType,
            ServerInstance,
            PropertyItem,
            Endpoint
        }
        /// <summary>
        /// One entry of the browse tree; only the payload that matches its level and type is filled
        /// in.
        /// </summary>
        private class TreeNode
        {
            public string Label { get; set; }
            public NodeType NodeType { get; set; }
            public DataSourceTypeEnum? DataSourceType { get; set; }

            public TreeNode Parent { get; set; }
            /// <summary>
            /// Null means the node has not been browsed yet; the selection handler uses this to
            /// decide whether to browse.
            /// </summary>
            public List<TreeNode> Nodes { get; set; }
            public OpcServerInfo OpcServerInfo { get; set; }
            public IMOPCUADataSource OPCUADataSource { get; set; }
            /// <summary>
            /// Position of this endpoint in OPCUADataSource.Endpoints, used by BrowseProperties to
            /// pick the endpoint.
            /// </summary>
            public int OPCUAEndpointIndex { get; set; }

            /// <summary>
            /// Anything that shows the node by calling ToString shows its label.
            /// </summary>
            public override string ToString()
            {
                return Label;
            }
        }
    }
}
