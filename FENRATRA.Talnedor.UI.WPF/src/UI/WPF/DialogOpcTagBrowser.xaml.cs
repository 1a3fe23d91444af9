/*
 * Presents the project's data sources as a lazily filled tree and creates project tags from rows
 * picked in a grid. Init adds one unbrowsed server node per data source with a "Loading..."
 * placeholder. Expanding an item selects it, and selecting an unbrowsed node starts a browse
 * chosen by source type: OPC DA and CIP browse on the UI dispatcher, while OPC UA browses through
 * the tag subscription manager and finishes in an event handler that uses m_BrowseNode as the
 * pending target. Each browse stores the child list as a CollectionContainer at Children[0], which
 * the grid then shows, and AddTag turns selected rows into tags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Data;
using Infragistics.Windows.DataPresenter;

using FENRATRA.Talnedor.OpcDAClient;
using FENRATRA.Talnedor.UI.WPF;

using Logix;

namespace FENRATRA.Talnedor.UI.WPF
{
    /// <summary>
    /// Interaction logic for DialogOpcTagBrowser.xaml
    /// </summary>
    public partial class DialogOpcTagBrowser : Window, IDisposable
    {
        /// <summary>
        /// Receives the created tags through AddOpcTagReference; AddTag skips that call while this
        /// is null.
        /// </summary>
        private IViewTagManager m_ViewTagManager;
        /// <summary>
        /// Source of the data sources listed by Init and of the tag collection AddTag creates tags
        /// in.
        /// </summary>
        private ISym3Project m_Sym3Project;
        /// <summary>
        /// Runs OPC UA browses and raises OnBrowseNodesEvent with their results; taken from the
        /// project's simulation context in Init.
        /// </summary>
        private IMTagSubscriptionManager m_tagSubscriptionManager;
        /// <summary>
        /// Kept so that Dispose can detach the same delegate instance that SetBrowseNodesEvent
        /// attached; null means not subscribed.
        /// </summary>
        private BrowseNodesEvent m_BrowseNodesEvent;
        /// <summary>
        /// Node whose OPC UA browse is pending; the event handler attaches results to whichever
        /// node this holds when the event fires, so a newer request replaces an older one.
        /// </summary>
        private OpcTreeNode m_BrowseNode;
        
        public DialogOpcTagBrowser()
        {
            InitializeComponent();
            // Runs after InitializeComponent, since the buttons it labels exist only once the XAML
            // is loaded.
            UpdateUIText();

            // Passing true registers for handled events too, so tree expansion and selection reach
            // these handlers even when the TreeView or an item has already marked them handled.
            AddHandler(TreeViewItem.ExpandedEvent, new RoutedEventHandler(TreeItemExpanded), true);
            AddHandler(TreeViewItem.SelectedEvent, new RoutedEventHandler(TreeItemSelected), true);
        }

        /// <summary>
        /// Button captions are looked up by key in LanguageService.
        /// </summary>
        private void UpdateUIText()
        {
            btn_AddTag.Content = LanguageService.Instance["StringAddToTagDatabase"];
            btn_Close.Content = LanguageService.Instance["StringClose"];
        }

        /// <summary>
        /// Must be called before the dialog is used: it fills the tree and sets the fields every
        /// browse and AddTag rely on. The project must be both an ISym3Project and a
        /// Sym3BaseProject; if either cast fails, or anything else throws, the exception is
        /// swallowed and the tree keeps only the server nodes added so far.
        /// </summary>
        public void Init(IViewTagManager viewTagManager)
        {
            m_ViewTagManager = viewTagManager;
            try
            {
                m_Sym3Project = viewTagManager.Project as ISym3Project;
                m_tagSubscriptionManager = (viewTagManager.Project as Sym3BaseProject).SimulationContext.TagSubscriptionManager;
                for (int i=0; i < m_Sym3Project.DataSources.Count; i++)
                {
                    // Each server starts unprocessed with a placeholder child, so the tree can
                    // show it as expandable before any browse; the first selection replaces the
                    // placeholder.
                    OpcServerNode serverNode = new OpcServerNode()
                    {
                        Label = m_Sym3Project.DataSources[i].Name,   
                        DataSource = m_Sym3Project.DataSources[i] as IDataSource,                    
                        Processed = false,
                        Children = CompositeCollectionTextBlock("Loading...")
                    };
                    treeView1.Items.Add(serverNode);                        
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Selecting the expanded item raises SelectedEvent, which routes to TreeItemSelected and
        /// starts the lazy browse, so expanding and selecting load children the same way.
        /// </summary>
        private void TreeItemExpanded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Bubbling events from nested items arrive here too, so the handler acts on
                // OriginalSource, the item actually expanded, rather than the sender.
                if (!(e.OriginalSource is TreeViewItem item))
                    return;
                item.IsSelected = true;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Either browses an unprocessed node or, once processed, binds the grid to the child list
        /// kept in Children[0]. For a tag it shows its parent's list and selects the matching row.
        /// </summary>
        private void TreeItemSelected(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!(e.OriginalSource is TreeViewItem item))
                    return;

                if (item.DataContext is OpcElementNode)
                {                    
                    OpcElementNode node = item.DataContext as OpcElementNode;
                    if (node == null) return;

                    // Node versus Tag comes from OpcElementNode.Type, which depends on the source
                    // object the node carries.
                    if (node.Type == "Node")
                    {
                        if (!node.Processed)
                        {
                            BrowseChildNodes(node);
                        }         
                        else
                        {
                            // Processed nodes keep their child list in a CollectionContainer at
                            // index 0, put there by the browse methods.
                            xamDataGrid1.DataSource = (node.Children[0] as CollectionContainer).Collection;
                        }                        
                    }

                    if (node.Type == "Tag")
                    {
                        if (node.ParentNode != null && node.ParentNode.Type == "Node")
                        {
                            // Rebinding only when the parent's list is not already shown avoids
                            // resetting the grid when moving between sibling tags.
                            if (xamDataGrid1.DataSource != (node.ParentNode.Children[0] as CollectionContainer).Collection)
                            {
                                xamDataGrid1.DataSource = (node.ParentNode.Children[0] as CollectionContainer).Collection;
                            }
                        }

                        // Rows are matched by Label, so the first row whose label equals the tag's
                        // label is selected and scrolled into view; other selected rows are
                        // cleared first.
                        for (int i = 0; i < xamDataGrid1.Records.Count; i++)
                        {
                            if (xamDataGrid1.Records[i] is DataRecord record)
                            {
                                if (record.DataItem is OpcElementNode data)
                                {
                                    if (data.Label == node.Label)
                                    {
                                        xamDataGrid1.SelectedItems.Records.Clear();
                                        xamDataGrid1.Records[i].IsSelected = true;
                                        xamDataGrid1.BringRecordIntoView(record);
                                        break;
                                    }
                                }
                            }
                        }
                    }             
                }
                else if (item.DataContext is OpcServerNode)
                {
                    OpcServerNode node = item.DataContext as OpcServerNode;
                    if (node == null) return;

                    // Server nodes browse their root once; after that the stored root list is
                    // shown again.
                    if (!node.Processed)
                    {
                        BrowseServerRoot(node, item);
                    }
                    else
                    {
                        xamDataGrid1.DataSource = (node.Children[0] as CollectionContainer).Collection;
                    }
                }
            }
            catch (Exception) { }
        }       
                
        private void btn_AddTag_Click(object sender, RoutedEventArgs e)
        {
            AddTag();            
        }

        private void xamDataGrid1_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-clicking the grid adds the selected rows, the same as the add button.
            AddTag();
        }

        private void btn_Close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Starts the top-level browse for a server by source type; other source types do nothing.
        /// The item is needed only for CIP, whose controller info goes into its tooltip.
        /// </summary>
        private void BrowseServerRoot(OpcServerNode node, TreeViewItem item)
        {
            if (node.DataSource.DataSourceType == DataSourceTypeEnum.OPCDA)
            {
                // Queued at Background priority so the selection completes and renders first; the
                // browse itself still runs synchronously on the UI thread.
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Empty strings take the place of the item path and item id that
                    // BrowseChildNodes passes for deeper levels.
                    List<OpcDaElementInfo> browseResults = OpcClientApplication.Instance.BrowseNode(
                        new DaSessionConfig()
                        {
                            Name = node.DataSource.Name,
                            HostName = node.DataSource.HostName,
                            ProgId = node.DataSource.ServerId
                        }, "", "");
                    // The server node is both the node being filled and the root every child
                    // points back to.
                    ProcessDANode(node, node, browseResults);
                    node.Processed = true;
                    xamDataGrid1.DataSource = (node.Children[0] as CollectionContainer).Collection;

                }), System.Windows.Threading.DispatcherPriority.Background);
            }
            else if (node.DataSource.DataSourceType == DataSourceTypeEnum.OPCUA)
            {
                // event based browse
                SetBrowseNodesEvent();

                // Must be set before browseNodes, since the result event reads it to find where to
                // attach results; Processed is set in that handler, not here.
                m_BrowseNode = node;               
                // Here the path is empty; BrowseChildNodes passes a parent-based path instead.
                // Results arrive in TagSubscriptionManager_OnBrowseNodesEvent.
                m_tagSubscriptionManager.browseNodes(TagDataSourceBrowseType.RootNode, TagNodeBrowseType.DataNode, node.DataSource, "");
            }
            else if (node.DataSource.DataSourceType == DataSourceTypeEnum.CIP)
            {
                // Connecting and uploading the controller's tags run on the UI thread at
                // Background priority; ProcessCIPDevice sets Processed itself, and only when the
                // upload succeeds.
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    ProcessCIPDevice(node, item);
                }), System.Windows.Threading.DispatcherPriority.Background);
            }
        }

        /// <summary>
        /// Browses below an element node using its root server's source type. DA and CIP fill the
        /// node here; OPC UA only sends the request.
        /// </summary>
        void BrowseChildNodes(OpcElementNode node)
        {
            if (node.RootNode.DataSource.DataSourceType == DataSourceTypeEnum.OPCDA)
            {
                // The session config is rebuilt from the root server's data source on each browse;
                // the node's own DA item path and id select the level.
                List<OpcDaElementInfo> browseResults = OpcClientApplication.Instance.BrowseNode(
                    new DaSessionConfig()
                    {
                        Name = node.RootNode.DataSource.Name,
                        HostName = node.RootNode.DataSource.HostName,
                        ProgId = node.RootNode.DataSource.ServerId
                    }, node.DaElementInfo.ItemPath, node.DaElementInfo.ItemId);
                ProcessDANode(node, node.RootNode, browseResults);
                xamDataGrid1.DataSource = (node.Children[0] as CollectionContainer).Collection;
            }
            else if (node.RootNode.DataSource.DataSourceType == DataSourceTypeEnum.OPCUA)
            {
                // event based browse 
                SetBrowseNodesEvent();

                // Recorded before the request, as in BrowseServerRoot.
                m_BrowseNode = node;               
                
                // The path is the parent's node id, a slash, and this node's browse name; for
                // example parent id "ns=2;s=Line1" and browse name "Motor" give
                // "ns=2;s=Line1/Motor". First-level nodes, whose ParentNode is null, use the fixed
                // node id instead.
                StringBuilder sb = new StringBuilder();
                if (node.ParentNode != null)
                {
                    sb.Append(node.ParentNode.UANode.NodeID);
                }
                else
                {
                    sb.Append("ns=0;i=85");
                }
                sb.Append("/");
                sb.Append(node.UANode.BrowseName);

                m_tagSubscriptionManager.browseNodes(TagDataSourceBrowseType.RootNode, TagNodeBrowseType.DataNode, node.RootNode.DataSource, sb.ToString());
            }
            else if (node.RootNode.DataSource.DataSourceType == DataSourceTypeEnum.CIP)
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {                    
                    ProcessCIPNode(node);
                    // Set after ProcessCIPNode so the node counts as browsed even when it yielded
                    // no children.
                    node.Processed = true;
                    xamDataGrid1.DataSource = (node.Children[0] as CollectionContainer).Collection;

                }), System.Windows.Threading.DispatcherPriority.Background);
            }
        }
               
        /// <summary>
        /// Builds one tag per selected grid row that yields a non-empty name, then hands them all
        /// over in a single AddOpcTagReference call. Any exception ends the work silently, and tags
        /// already created by then are not passed on.
        /// </summary>
        void AddTag()
        {
            try
            {
                // Built only for the first OPC DA row; later rows reuse it, and it stays null when
                // no DA row is selected.
                DaSessionConfig cfg = null;
                Dictionary<DaTagConfig, ITag> cfgList = new Dictionary<DaTagConfig, ITag>();

                foreach (var item in xamDataGrid1.SelectedItems)
                {
                    if (item is DataRecord)
                    {
                        if (((DataRecord)item).DataItem is OpcElementNode row)
                        {
                            OpcServerNode server = row.RootNode;
                            // An empty name after the switch means no tag is created for the row;
                            // CIPGetTagAddress returns empty strings for node rows, and unlisted
                            // source types keep these defaults.
                            string name = "";
                            string address = "";
                            TagDataType type = TagDataType.None;

                            switch (server.DataSource.DataSourceType)
                            {
                                case DataSourceTypeEnum.OPCDA:
                                    if (cfg == null)
                                    {
                                        cfg = new DaSessionConfig()
                                        {
                                            Name = server.DataSource.Name,
                                            ProgId = server.DataSource.ServerId,
                                            HostName = server.DataSource.HostName
                                        };
                                    }

                                    // DA rows use the server's item id as the address and the item
                                    // name unchanged, without ValidateName.
                                    OpcDaElementInfo item2 = row.DaElementInfo;
                                    name = item2.Name;
                                    address = item2.ItemId;
                                    type = VariantTypeToTagType(item2.DataType);
                                    break;

                                case DataSourceTypeEnum.OPCUA:
                                    // The slash-joined browse path becomes the address, and the
                                    // dot-joined display names, passed through ValidateName,
                                    // become the tag name.
                                    OPCUAGetBrowsePath(row, out name, out address);
                                    name = ValidateName(name);
                                    type = VariantTypeToTagType(row.UANode.DataType);
                                    break;

                                case DataSourceTypeEnum.CIP:
                                    string typename;
                                    // The type name comes from the deepest template in the path
                                    // and decides the tag's data type.
                                    CIPGetTagAddress(row, out name, out address, out typename);
                                    name = ValidateName(name);
                                    type = CIPTypeNameToTagType(typename);
                                    break;
                            }
                            if (!string.IsNullOrEmpty(name))
                            {
                                // Rows for which Tags.New yields no ITag are skipped.
                                var itemBase = m_Sym3Project.Tags.New(name) as ITag;
                                if (itemBase != null)
                                {
                                    itemBase.Address = address;
                                    itemBase.DataSource = server.DataSource;
                                    itemBase.DataType = type;
                                    // Each tag gets a fixed update rate of 1000, and the config's
                                    // address mirrors the tag's.
                                    cfgList.Add(new DaTagConfig()
                                    {
                                        Address = itemBase.Address,
                                        UpdateRate = 1000
                                    }, itemBase);
                                }
                            }

                        }
                    }
                }

                // No call is made when no tag was created.
                if (m_ViewTagManager != null && cfgList.Count > 0)
                {
                    m_ViewTagManager.AddOpcTagReference(cfg, cfgList);
                }
            }
            catch (Exception) { }
        }

        #region CIP
        /// <summary>
        /// Connects to the controller given by the data source (HostName as IP address, ServerId as
        /// path), puts controller info in the item's tooltip, and lists its programs as children. A
        /// return of 0 from Connect, ReadTag and UploadTags is treated as success. On connection
        /// failure or exception the placeholder becomes a message and Processed stays false, so
        /// selecting the server again retries.
        /// </summary>
        private void ProcessCIPDevice(OpcServerNode node, TreeViewItem item)
        {
            try
            {
                Controller cipDevice = new Controller();
                // Any CPU type other than ControlLogix is treated as CompactLogix.
                if (node.DataSource.CIPCPUType == DataSourceCIPCPUTypeEnum.CONTROLLOGIX)
                    cipDevice.CPUType = Controller.CPU.ControlLogix;
                else
                    cipDevice.CPUType = Controller.CPU.CompactLogix;
                cipDevice.IPAddress = node.DataSource.HostName;
                cipDevice.Path = node.DataSource.ServerId;

                if (cipDevice.Connect() == 0)
                {
                    // The value read is expected to be a string array of at least three entries,
                    // shown as controller name, model and firmware.
                    Logix.Tag tag = new Logix.Tag("$CPU_INFO");
                    if (cipDevice.ReadTag(new Logix.Tag[] { tag }) == 0)
                    {
                        var value = (string[])tag.Value;
                        item.ToolTip = "Controller: " + value[0] + Environment.NewLine + " Model: " + value[1] + Environment.NewLine + " Firmware: " + value[2];
                    }
                    // If the upload fails, the placeholder stays and the node remains unprocessed,
                    // but the controller is still disconnected.
                    if (cipDevice.UploadTags() == 0)
                    {
                        List<OpcElementNode> list = new List<OpcElementNode>();

                        foreach (var program in cipDevice.ProgramList)
                        {
                            // Programs with an empty name are labelled by their DataScope instead.
                            list.Add(new OpcElementNode()
                            {
                                Label = (program.Name == "" ? program.DataScope : program.Name),
                                RootNode = node,
                                CIPObject = program,
                                Processed = false,
                                Children = CompositeCollectionTextBlock("Loading...")
                            });
                        }

                        // Clearing first drops the placeholder, so the list is the only entry, at
                        // index 0.
                        node.Children.Clear();
                        node.Children.Insert(0, new CollectionContainer() { Collection = list });
                        node.Processed = true;
                    }
                    cipDevice.Disconnect();
                }
                else
                {
                    node.Children.Clear();
                    node.Children.Add(CollectionContainerTextBlock("Unable to connect to PLC..."));
                }
            }
            catch (Exception ex)
            {
                node.Children.Clear();
                node.Children.Add(CollectionContainerTextBlock(ex.Message));
            }
        }

        /// <summary>
        /// Builds the children of a CIP program, structure or array node from its CIPObject. The
        /// do-while(false) runs once and each break exits after the matching branch; other object
        /// types yield an empty list. Every path ends by replacing Children with the new list.
        /// </summary>
        private void ProcessCIPNode(OpcElementNode node)
        {
            var list = new List<OpcElementNode>();
            Program program;
            TagTemplate template;

            do
            {
                // Tags that are structures or arrays get a placeholder so they can be opened
                // later; atomic scalars are marked processed and get no children.
                if ((program = node.CIPObject as Program) != null)
                {
                    // Program-scoped tag names carry this prefix, which is stripped for the label;
                    // for program "Main", "PROGRAM:Main.Counter" becomes "Counter".
                    string programName = "PROGRAM:" + program.Name + ".";
                    foreach (var item in program.TagItems("*", "*", false))
                    {
                        CompositeCollection children = null;
                        if ((!item.IsAtomic && !item.IsString) || item.IsArray)
                        {                            
                            children = CompositeCollectionTextBlock("Loading...");
                        }
                        

                        list.Add(new OpcElementNode()
                        {
                            Label = item.Name.Replace(programName, ""),
                            RootNode = node.RootNode,
                            ParentNode = node,                            
                            Children = children,
                            CIPObject = item,
                            Processed = item.IsAtomic && !item.IsArray
                        });
                    }
                    break;
                }
                
                // Array templates expand into one leaf per element; other templates list their
                // members.
                if ((template = node.CIPObject as TagTemplate) != null)
                {
                    if (template.IsArray)
                    {
                        // Labels take the form name[i], name[i,j] or name[i,j,k] by ArrayDims.
                        // Math.Max makes unused dimensions run once, so a 1-D array loops j and k
                        // a single time. Example: ArrayDims 2 with sizes 2 and 3 gives six labels,
                        // name[0,0] to name[1,2].
                        string name = template.Name + "[";
                        for (int i = 0; i < template.ArraySize[0]; i++)
                        {
                            for (int j = 0; j < Math.Max(1, template.ArraySize[1]); j++)
                            {
                                for (int k = 0; k < Math.Max(1, template.ArraySize[2]); k++)
                                {
                                    string indexes;
                                    if (template.ArrayDims == 3)
                                    {
                                        indexes = string.Format("{0},{1},{2}]", i, j, k);
                                    }
                                    else if (template.ArrayDims == 2)
                                    {
                                        indexes = string.Format("{0},{1}]", i, j);
                                    }
                                    else
                                    {
                                        indexes = (i.ToString()) + "]";
                                    }

                                    // Each element reuses the array's template as CIPObject; the
                                    // "[" in its label makes Type report it as a tag and tells
                                    // CIPGetTagAddress to use it.
                                    list.Add(new OpcElementNode()
                                    {
                                        Label = name + indexes,
                                        RootNode = node.RootNode,
                                        ParentNode = node,                                        
                                        Children = null,
                                        CIPObject = template,
                                        Processed = true                                        
                                    });
                                }
                            }
                        }
                    }
                    else
                    {
                        // Struct members follow the same placeholder and Processed rules as
                        // program tags.
                        foreach (var item in template.Members)
                        {
                            CompositeCollection children = null;
                            if ((!item.IsAtomic && !item.IsString) || item.IsArray)
                            {
                                children = CompositeCollectionTextBlock("Loading...");
                            }

                            list.Add(new OpcElementNode()
                            {
                                Label = item.Name,
                                RootNode = node.RootNode,
                                ParentNode = node,
                                Children = children,
                                CIPObject = item,
                                Processed = item.IsAtomic && !item.IsArray
                            });
                        }
                    }
                    break;
                }
            } while (false);
            
            // Runs after either branch or none, so an unmatched object type leaves an empty list.
            node.Children.Clear();
            node.Children.Insert(0, new CollectionContainer() { Collection = list });            
        }

        /// <summary>
        /// Walks from the row up through ParentNode, prepending one segment per level to a display
        /// name and a controller address; node rows return empty strings. Example: member Speed of
        /// tag Motor in program Main gives name "Main.Motor.Speed" and address
        /// "PROGRAM:Main.Motor.Speed"; a controller-scope tag gets no program prefix because its
        /// program name is empty.
        /// </summary>
        private void CIPGetTagAddress(OpcElementNode node, out string tagName, out string address, out string typename)
        {
            StringBuilder sb = new StringBuilder();
            StringBuilder sbAddress = new StringBuilder();
            typename = "";
            if (node.Type != "Node")
            {
                while (node != null)
                {
                    if (node.CIPObject is Program)
                    {
                        Program program = node.CIPObject as Program;
                        if (program.Name != "")
                        {
                            sb.Insert(0, program.Name + ".");
                            sbAddress.Insert(0, "PROGRAM:" + program.Name + ".");
                        }
                    }
                    else if (node.CIPObject is TagTemplate)
                    {
                        TagTemplate item = node.CIPObject as TagTemplate;

                        if (item.IsArray)
                        {
                            // The array node itself is skipped, since its element's label already
                            // carries the array name with the index, such as "Data[1]".
                            if (!node.Label.Contains("["))
                            {
                                node = node.ParentNode;
                                continue;
                            }
                        }

                        // Only the first template met, the deepest one, sets the type name.
                        if (typename == "")
                        {
                            typename = item.TypeName;
                        }

                        if (sb.Length > 0) sb.Insert(0, '.');
                        sb.Insert(0, node.Label);

                        if (sbAddress.Length > 0) sbAddress.Insert(0, '.');

                        // String segments get '#' and the string size appended in the address
                        // only; for example label Msg with size 82 gives "Msg#82".
                        if (item.IsString)
                        {
                            sbAddress.Insert(0, node.Label + "#" + item.StringSize.ToString());
                            node = node.ParentNode;
                            continue;
                        }
                            
                        
                        sbAddress.Insert(0, node.Label);
                    }
                    node = node.ParentNode;
                }
            }

            tagName = sb.ToString();
            address = sbAddress.ToString();
        }

        #endregion

        #region OPC UA 
        /// <summary>
        /// Subscribes to browse results only once per dialog, however many OPC UA browses run;
        /// Dispose removes the subscription.
        /// </summary>
        private void SetBrowseNodesEvent()
        {
            if (m_BrowseNodesEvent == null)
            {
                m_BrowseNodesEvent = new BrowseNodesEvent(TagSubscriptionManager_OnBrowseNodesEvent);
                m_tagSubscriptionManager.OnBrowseNodesEvent += m_BrowseNodesEvent;
            }
        }

        /// <summary>
        /// Turns an OPC UA browse result into children of m_BrowseNode and shows them in the grid.
        /// Only OPC UA Object and Variable nodes are kept, repeats of a NodeID are dropped, and
        /// folder-type nodes get a placeholder for a later browse. Nothing happens when no browse
        /// is pending.
        /// </summary>
        private void TagSubscriptionManager_OnBrowseNodesEvent(System.Collections.Generic.IList<IMDataSourceNode> tags, TagBrowseEventType e)
        {
            if (m_BrowseNode != null)
            {
                OpcServerNode root = null;
                OpcElementNode parent = null;
                // Children of a server get a null ParentNode, which BrowseChildNodes and
                // OPCUAGetBrowsePath use to recognise first-level nodes.
                if (m_BrowseNode is OpcServerNode)
                {
                    root = m_BrowseNode as OpcServerNode;
                }
                else
                {
                    root = m_BrowseNode.RootNode;
                    parent = m_BrowseNode as OpcElementNode;
                }

                List<OpcTreeNode> list = new List<OpcTreeNode>();
                foreach (IMDataSourceNode node in tags)
                {
                    if (node.DataSource.DataSourceType == DataSourceTypeEnum.OPCUA)
                    {
                        IMOPCUADataSourceNode uaNode = node as IMOPCUADataSourceNode;

                        if (uaNode.NodeClass == OPCUANodeClass.Object || uaNode.NodeClass == OPCUANodeClass.Variable)
                        {
                            bool exists = false;
                            // Linear scan of the list built so far, so the first node with a given
                            // NodeID wins.
                            foreach (OpcTreeNode l_node in list)
                            {  
                                if (((OpcElementNode)l_node).UANode.NodeID == uaNode.NodeID)
                                {
                                    exists = true;
                                    break;
                                }
                            }

                            if (!exists) list.Add(new OpcElementNode()
                            {
                                Label = uaNode.DisplayName,
                                RootNode = root,
                                ParentNode = parent,
                                UANode = uaNode,
                                DaElementInfo = null,
                                Children = uaNode.IsFolderType ? CompositeCollectionTextBlock("Loading...") : null,
                                Processed = false                                
                            });
                        }
                    }
                }
                // Marked processed here because an OPC UA browse completes only when this event
                // arrives.
                m_BrowseNode.Processed = true;
                m_BrowseNode.Children.Clear();
                m_BrowseNode.Children.Insert(0, new CollectionContainer() { Collection = list });
                xamDataGrid1.DataSource = (m_BrowseNode.Children[0] as CollectionContainer).Collection;
            }
        }
        
        private void OPCUAGetBrowsePath(OpcElementNode node, out string tagName, out string browsePath)
        {
            StringBuilder sbPath = new StringBuilder();
            StringBuilder sbId = new StringBuilder();
            while (node != null)
            {
                if (sbPath.Length > 0)
                {
                    sbPath.Insert(0, '/');
                    sbId.Insert(0, '.');
                }
                sbPath.Insert(0, node.UANode.BrowseName);
                sbId.Insert(0, node.UANode.DisplayName);
                
                node = node.ParentNode;
            }
            browsePath=sbPath.ToString();
            tagName=sbId.ToString();
        }
        #endregion

        /// <summary>
        /// Wraps each DA browse result in an element node; branches get a placeholder, leaves none.
        /// ParentNode is null when the node being filled is the server.
        /// </summary>
        private void ProcessDANode(OpcTreeNode node, OpcServerNode rootnode, List<OpcDaElementInfo> elementList)
        {
            List<OpcElementNode> list = new List<OpcElementNode>();
            foreach (OpcDaElementInfo item in elementList)
            {                
                list.Add(new OpcElementNode()
                {
                    Label = item.Name,
                    RootNode = rootnode,
                    ParentNode = node as OpcElementNode,
                    DaElementInfo = item,
                    Children = (item.IsBranch ? CompositeCollectionTextBlock("Loading...") : null),
                    Processed = false                    
                });
            }

            node.Children.Clear();
            node.Children.Insert(0, new CollectionContainer() { Collection = list });
        }

        #region Utils
        /// <summary>
        /// Placeholder or message shown as one italic line inside a node's children.
        /// </summary>
        private CompositeCollection CompositeCollectionTextBlock(string msg)
        {
            return new CompositeCollection()
            {
                new TextBlock() { Text = msg, FontStyle = FontStyles.Italic }
            };
        }

        /// <summary>
        /// Wraps the message so Children[0] is a CollectionContainer, as after a successful browse.
        /// </summary>
        private CollectionContainer CollectionContainerTextBlock(string msg)
        {
            return new CollectionContainer()
            {
                Collection = CompositeCollectionTextBlock(msg)
            };
        }
        
        /// <summary>
        /// Maps a COM VARIANT type code, used here for both OPC DA items and OPC UA nodes, to a
        /// project tag type; any code not listed gives None, and a row with None still becomes a
        /// tag.
        /// </summary>
        private TagDataType VariantTypeToTagType(int vt)
        {
            switch (vt)
            {
                case (int)System.Runtime.InteropServices.VarEnum.VT_NULL:          // 1: // null
                    return TagDataType.SInt;

                case (int)System.Runtime.InteropServices.VarEnum.VT_I2:            // 2: // short
                    return TagDataType.Int;

                case (int)System.Runtime.InteropServices.VarEnum.VT_I4:            // 3: // long
                    return TagDataType.DInt;

                case (int)System.Runtime.InteropServices.VarEnum.VT_R4:            // 4: // float
                    return TagDataType.Real;

                case (int)System.Runtime.InteropServices.VarEnum.VT_R8:            // 5: // double
                    return TagDataType.LReal;

                case (int)System.Runtime.InteropServices.VarEnum.VT_BSTR:         // 8: // BSTR
                    return TagDataType.String;

                case (int)System.Runtime.InteropServices.VarEnum.VT_BOOL:         // 11: // boolean
                    return TagDataType.Bool;

                case (int)System.Runtime.InteropServices.VarEnum.VT_I1:            // 16: // signed byte
                    return TagDataType.SInt;

                case (int)System.Runtime.InteropServices.VarEnum.VT_UI1:           // 17: // unsigned byte
                    return TagDataType.Byte;

                case (int)System.Runtime.InteropServices.VarEnum.VT_UI2:           // 18: // unsigned short
                    return TagDataType.Word;

                case (int)System.Runtime.InteropServices.VarEnum.VT_UI4:           // 19: // unsigned long
                    return TagDataType.DWord;

                default:
                    return TagDataType.None;
            }
        }

        /// <summary>
        /// Bracket characters are removed first, so a type name such as "DINT[]" matches "DINT".
        /// Unlisted CIP types, structures included, give None.
        /// </summary>
        private TagDataType CIPTypeNameToTagType(string typeName)
        {
            switch(typeName.Replace("[","").Replace("]",""))
            {
                case "BOOL":
                    return TagDataType.Bool;
                case "SINT":
                    return TagDataType.SInt;
                case "INT":
                    return TagDataType.Int;
                case "DINT":
                    return TagDataType.DInt;
                case "REAL":
                    return TagDataType.Real;
                case "STRING":
                    return TagDataType.String;
                default:
                    return TagDataType.None;
            }
        }

        /// <summary>
        /// Repeats until FENRATRA.Naming.ValidateName returns 'A'; any other return is taken as an
        /// offending character. '@' becomes "at" and any other such character becomes '_', all
        /// occurrences at once; for example "Pump@1" becomes "Pumpat1" when '@' is its only
        /// rejected character.
        /// </summary>
        private string ValidateName(string name)
        {
            char c;
            while ((c = FENRATRA.Naming.ValidateName(name)) != 'A')
            {
                if (c == '@')
                {
                    name = name.Replace("@", "at");
                }
                else
                {
                    name = name.Replace(c, '_');
                }
            }
            return name;
        }
        #endregion

        /// <summary>
        /// Detaches the browse-result handler from the subscription manager so it no longer calls
        /// into this dialog; a second call does nothing because the delegate field is cleared.
        /// </summary>
        public void Dispose()
        {
            if (m_BrowseNodesEvent != null)
            {
                m_tagSubscriptionManager.OnBrowseNodesEvent -= m_BrowseNodesEvent;
                m_BrowseNodesEvent = null;
            }
        }
        
    }

    /// <summary>
    /// Shared tree and grid item: Label is shown, also through ToString; Children holds the
    /// placeholder or the browsed list at index 0; Processed records whether a browse has filled
    /// it.
    /// </summary>
    public class OpcTreeNode
    {
        public string Label { get; set; }
        public OpcServerNode RootNode { get; set; }
        public CompositeCollection Children { get; set; }        
        public bool Processed { get; set; }

        public override string ToString()
        {
            return Label;
        }
    }

    public class OpcElementNode : OpcTreeNode
    {
        // OPC DA 
        public OpcDaElementInfo DaElementInfo { get; set; }
        // OPC UA
        public IMOPCUADataSourceNode UANode { get; set; }
        // CIP - Program, tag or member        
        public object CIPObject { get; set; }

        public OpcElementNode ParentNode { get; set; }
        /// <summary>
        /// Checks run in DA, UA, CIP order and a later match overwrites an earlier one. CIP
        /// programs and nodes with no source object are Node. An array template is a Tag only for
        /// element labels containing "[", so the array node itself stays a Node.
        /// </summary>
        public string Type
        {
            get
            {
                bool isTag = false;
                if (DaElementInfo != null)
                {
                    isTag = !DaElementInfo.IsBranch;
                }
                if (UANode != null)
                {
                    isTag = !UANode.IsFolderType;
                }
                if (CIPObject != null)
                {
                    if (CIPObject is TagTemplate item)
                    {
                        if (item.IsArray)
                        {
                            isTag = Label.Contains("[");
                        }
                        else
                        {
                            isTag = item.IsAtomic | item.IsString;
                        }
                    }
                }
                return (isTag ? "Tag" : "Node");
            }
        }

        /// <summary>
        /// Gives the CIP type shown for a row: the type name, plus the sizes for arrays; for
        /// example DINT with ArrayDims 1 and size 10 gives "DINT[10]". Rows without a CIP template
        /// get an empty string.
        /// </summary>
        public string Detail
        {
            get
            {
                if (CIPObject != null)
                {
                    if (CIPObject is TagTemplate item)
                    {
                        if (item.IsArray)
                        {
                            StringBuilder sb = new StringBuilder(item.TypeName + "[");
                            for (int i = 0; i < item.ArrayDims; i++)
                            {
                                sb.Append(item.ArraySize[i]);
                                if (i < item.ArrayDims - 1) { sb.Append(","); }
                            }
                            sb.Append("]");
                            return sb.ToString();
                        }
                        else
                        {
                            return item.TypeName;
                        }

                    }
                }
                return "";
            }
        }
    }

    public class OpcServerNode : OpcTreeNode
    {
        /// <summary>
        /// Supplies the connection settings and the source type that chooses the browse method for
        /// the server and every node below it.
        /// </summary>
        public IDataSource DataSource { get; set; }
    }
}
