/*
 * Builds the main form's ribbon and settings from XML text handed to Parse: the window title, tool
 * definitions, application menu, tabs with their groups and tool instances, and a list of option
 * tabs. Parse reads the title, then every Tools element, then the other sections, because groups
 * and menu items only look up tools that are already registered on the form's toolbar manager by
 * key. The license flag given to the constructor filters tools, tabs, groups and menu items as
 * they are read, and ClientResourceManagers should be set before Parse so tool and menu images can
 * be found. Contextual tabs created here can later be shown, hidden or queried by key.
 */
using System;
using Infragistics.Win;
using System.Drawing;
using System.Xml;
using FENRATRA.UI.Forms;
using System.Resources;
using FENRATRA.Resources;
using System.Collections.Generic;
using System.Windows.Forms;
using Infragistics.Win.UltraWinToolbars;
using FENRATRA;

namespace FENRATRA.SAF
{
    /// <summary>
    /// Description of ManagerLayout.
    /// </summary>
    public class ManagerLayout
    {
        /// <summary>
        /// Supplies the toolbar manager every ribbon change goes to and receives the title read
        /// from the root element.
        /// </summary>
        private FENRATRA.UI.Forms.FormApplication m_mainForm;
        /// <summary>
        /// Holds the XML text from the last Parse call; it is loaded with LoadXml, so it is markup,
        /// not a path.
        /// </summary>
        private string m_contextFile;

        /// <summary>
        /// Attribute names read from the context XML; several share a value such as "key", "text"
        /// or "needLicense" because each is read from a different kind of element.
        /// </summary>
        private const string ATTRIB_APP_TITLE = "title";
        private const string ATTRIB_APP_ICON = "icon";

        private const string ATTRIB_APPMENU_IMAGE = "image";
        private const string ATTRIB_APPMENU_ITEM_TOOL_KEY = "toolKey";
        private const string ATTRIB_APPMENU_ITEM_NEED_LICENSE = "needLicense";
        private const string ATTRIB_APPMENU_ITEM_ENABLED = "enabled";

        private const string ATTRIB_TAB_TEXT = "text";
        private const string ATTRIB_TAB_KEY = "key";
        private const string ATTRIB_TAB_ISCONTEXTUAL = "IsContextual";
        private const string ATTRIB_TAB_NEED_LICENSE = "needLicense";

        private const string ATTRIB_TAB_GROUP_KEY = "key";
        private const string ATTRIB_TAB_GROUP_TEXT = "text";
        private const string ATTRIB_TAB_GROUP_VISIBLE = "visible";
        private const string ATTRIB_TAB_GROUP_NEED_LICENSE = "needLicense";

        private const string ATTRIB_TAB_GROUP_ITEM_KEY = "toolKey";
        private const string ATTRIB_TAB_GROUP_ITEM_SIZE = "size";
        private const string ATTRIB_TAB_GROUP_ITEM_ENABLED = "enabled";

        private const string ATTRIB_TOOL_KEY = "key";
        private const string ATTRIB_TOOL_TYPE = "type";
        private const string ATTRIB_TOOL_TEXT = "text";
        private const string ATTRIB_TOOL_IMAGE32 = "image32";
        private const string ATTRIB_TOOL_NEEDLICENSE = "needLicense";
        private const string ATTRIB_TOOL_IMAGE16 = "image16";
        private const string ATTRIB_TOOL_SHORTCUT = "shortcut";

        /// <summary>
        /// When false, each tool, tab, group and menu item is skipped unless its needLicense
        /// attribute, after ToolString.ToLower, equals "false"; option panels and tool items inside
        /// groups are not checked.
        /// </summary>
        private bool isLicensed;

        /// <summary>
        /// Read through the form on each access, so every call uses whatever manager the form holds
        /// at that moment.
        /// </summary>
        private UltraToolbarsManager ToolBarManager
        {
            get { return m_mainForm.ToolBarManager; }
        }

        /// <summary>
        /// Returns the live list, which ReadOptionPanels clears and refills whenever an Options
        /// element is parsed.
        /// </summary>
        public List<IOptionTab> OptionalTabs
        {
            get { return m_optionTabs; }
        }

        private List<IOptionTab> m_optionTabs = new List<IOptionTab>();

        public ManagerLayout(FENRATRA.UI.Forms.FormApplication baseForm, bool isLicensed)
        {
            this.isLicensed = isLicensed;
            m_mainForm = baseForm;
        }

        /// <summary>
        /// Searched in list order for tool and menu images; when null, ReadTools falls back to
        /// SharedResources alone.
        /// </summary>
        public List<ResourceManager> ClientResourceManagers { get; set; }

        /// <summary>
        /// Malformed XML makes LoadXml throw and the exception leaves Parse unchanged; nothing on
        /// the form has been changed by then.
        /// </summary>
        public void Parse(string contextFile)
        {
            m_contextFile = contextFile;

            XmlDocument xmlDoc = new XmlDocument();

            try
            {
                xmlDoc.LoadXml(m_contextFile);
            }
            catch (Exception)
            {
                throw;
            }

            ReadApplicationSettings(ref xmlDoc);

            XmlElement root = xmlDoc.DocumentElement;

            if (root == null)
                throw new ContextFileErrorException("Context file error");

            // Load all tools at first.
            foreach (XmlNode node in root.ChildNodes)
                if (node.Name == "Tools")
                    ReadTools(node);

            // Second pass over the same children: names are lowered before matching, so "Tabs" and
            // "tabs" both match, while Tools was matched by exact case above and has no case here;
            // unknown names are ignored.
            foreach (XmlNode node in root.ChildNodes)
            {
                switch (node.Name.ToLower())
                {
                    case "applicationmenu":
                        ReadApplicationMenu(node);
                        break;
                    case "tabs":
                        ReadTabs(node);
                        break;
                    case "statusbar":
                        ReadStatusBar(node);
                        break;
                    case "options":
                        ReadOptionPanels(node);
                        break;
                }
            }
        }

        /// <summary>
        /// Delegates to RibbonMethods with the tab key, which is the "key" attribute of a tab
        /// parsed as contextual.
        /// </summary>
        public void ShowContextualTab(string tabKey)
        {
            RibbonMethods.ShowContextualTab(ToolBarManager, tabKey);
        }

        public void HideContextualTab(string tabKey)
        {
            RibbonMethods.HideContextualTab(ToolBarManager, tabKey);
        }

        public bool IsVisibleContextualTab(string tabKey)
        {
            return RibbonMethods.IsVisibleContextualTab(ToolBarManager, tabKey);
        }

        #region Private Methods

        private void ReadApplicationSettings(ref XmlDocument xmlDoc)
        {
            System.Xml.XmlElement root = xmlDoc.DocumentElement;

            if (root == null)
                throw new ContextFileErrorException("Context file error");

            // GetAttribute gives an empty string for a missing attribute, so a root without a
            // title leaves the form with an empty caption.
            m_mainForm.Text = root.GetAttribute(ATTRIB_APP_TITLE);
        }

        /// <summary>
        /// Cleared before the guards, so an empty Options element still leaves no option tabs from
        /// an earlier Parse. Each element needs key, text and assembly attributes; one missing any
        /// of them is skipped, and the rest are wrapped in OptionTab in document order.
        /// </summary>
        private void ReadOptionPanels(XmlNode xmlMainNode)
        {
            m_optionTabs.Clear();

            if (xmlMainNode == null) return;

            if (xmlMainNode.ChildNodes.Count == 0) return;

            foreach (XmlNode n in xmlMainNode.ChildNodes)
            {
                if (n.NodeType != XmlNodeType.Element)
                    continue;

                XmlElement xmlStatuBarNode = (XmlElement)n;

                if (!xmlStatuBarNode.HasAttribute("key"))
                    continue;

                if (!xmlStatuBarNode.HasAttribute("text"))
                    continue;

                if (!xmlStatuBarNode.HasAttribute("assembly"))
                    continue;

                IOptionTab optionTab = new OptionTab(xmlStatuBarNode);
                m_optionTabs.Add(optionTab);
            }
        }

        private void ReadStatusBar(XmlNode xmlMainNode)
        {
            if (xmlMainNode.NodeType != XmlNodeType.Element)
                return;

            XmlElement xmlStatuBarNode = (XmlElement)xmlMainNode;
        }

        /// <summary>
        /// The first non-null object wins: if the first manager has no "Save32" but the second
        /// does, the second's object is returned; null means no client manager has the name.
        /// </summary>
        private object GetResourceObject(string objectName)
        {
            if (ClientResourceManagers == null)
                return null;

            foreach (ResourceManager manager in ClientResourceManagers)
            {
                object o = manager.GetObject(objectName);
                if (o != null) return o;
            }

            return null;
        }

        /// <summary>
        /// Reads the menu image name, then hands the Items and BottomItems children, matched by
        /// exact name, to their readers; other children are ignored.
        /// </summary>
        private void ReadApplicationMenu(XmlNode xmlAppMenuNode)
        {
            if (xmlAppMenuNode.NodeType != XmlNodeType.Element)
                return;

            XmlElement xmlAppMenuElement = (XmlElement)xmlAppMenuNode;
            string imageString32x32 = xmlAppMenuElement.GetAttribute(ATTRIB_APPMENU_IMAGE);

            object icon = GetResourceObject(imageString32x32);

            foreach (XmlNode node in xmlAppMenuElement.ChildNodes)
            {
                if (node.Name == "Items")
                    ReadApplicationMenuItems(node);
                else if (node.Name == "BottomItems")
                    ReadApplicationMenuBottomItems(node);
            }
        }

        /// <summary>
        /// Registers each licensed tool definition with the toolbar manager so tabs and menus can
        /// place it by key later; nothing is shown yet.
        /// </summary>
        private void ReadTools(XmlNode xmlNode)
        {
            foreach (XmlNode node in xmlNode.ChildNodes)
            {
                if (node.NodeType != XmlNodeType.Element)
                    continue;

                XmlElement xmlToolElement = (XmlElement)node;

                string toolNeedLicenseStr = xmlToolElement.GetAttribute(ATTRIB_TOOL_NEEDLICENSE);

                bool toolNeedLicense = true;
                if (ToolString.ToLower(toolNeedLicenseStr) == "false")
                    toolNeedLicense = false;

                if (!isLicensed && toolNeedLicense)
                    continue;

                string toolKey = xmlToolElement.GetAttribute(ATTRIB_TOOL_KEY);
                string toolText = xmlToolElement.GetAttribute(ATTRIB_TOOL_TEXT);
                // The text attribute is used as a key into LanguageService.Instance, and the
                // displayed text is what that lookup returns.
                toolText = LanguageService.Instance[toolText];
                string toolType = xmlToolElement.GetAttribute(ATTRIB_TOOL_TYPE);
                string image32x32 = xmlToolElement.GetAttribute(ATTRIB_TOOL_IMAGE32);
                string image16x16 = xmlToolElement.GetAttribute(ATTRIB_TOOL_IMAGE16);
                string toolShortcut = xmlToolElement.GetAttribute(ATTRIB_TOOL_SHORTCUT);

                Object icon16x16;
                Object icon32x32;
                // Client resource managers are tried first and SharedResources second for each
                // size; if no 16-pixel image is found the 32-pixel one is reused, so a tool with
                // only image32 shows the same picture at both sizes.
                icon32x32 = GetResourceObject(image32x32);
                icon16x16 = GetResourceObject(image16x16);
                if (icon32x32 == null) icon32x32 = SharedResources.ResourceManager.GetObject(image32x32);
                if (icon16x16 == null) icon16x16 = SharedResources.ResourceManager.GetObject(image16x16);

                if (icon16x16 == null) icon16x16 = icon32x32;

                // Add ribbon tool to manager. this will not add any instances.
                RibbonMethods.AddRibbonTool(ToolBarManager, toolKey, toolText, toolType, icon32x32, icon16x16, toolShortcut);
            }
        }

        /// <summary>
        /// Tabs without text are skipped, and a tab whose creation returns null gets no groups
        /// read.
        /// </summary>
        private void ReadTabs(XmlNode xmlTabsNode)
        {
            foreach (XmlNode node in xmlTabsNode.ChildNodes)
            {
                if (node.NodeType != XmlNodeType.Element)
                    continue;

                XmlElement xmlTabElement = (XmlElement)node;

                string tabNeedLicenseStr = xmlTabElement.GetAttribute(ATTRIB_TAB_NEED_LICENSE);
                bool tabNeedLicense = true;
                if (ToolString.ToLower(tabNeedLicenseStr) == "false")
                    tabNeedLicense = false;

                // Equal to skipping a tab that needs a license while the application is
                // unlicensed.
                if (!tabNeedLicense || isLicensed)
                {
                    string tabText = xmlTabElement.GetAttribute("text");
                    if (String.IsNullOrEmpty(tabText))
                        continue;

                    string tabKey = "";
                    tabKey = xmlTabElement.GetAttribute("key");

                    bool isContextual = false;
                    // Boolean.TryParse accepts "true" in any letter case; any other value, or
                    // none, leaves the tab non-contextual.
                    Boolean.TryParse(xmlTabElement.GetAttribute(ATTRIB_TAB_ISCONTEXTUAL), out isContextual);

                    RibbonTab newRibbonTab = null;

                    // Only contextual tabs are registered with their key, which is what
                    // ShowContextualTab and HideContextualTab look up; normal tabs are added by
                    // text alone.
                    if (isContextual)
                        newRibbonTab = RibbonMethods.AddRibbonContextualTab(ToolBarManager, tabText, tabKey);
                    else
                        newRibbonTab = RibbonMethods.AddRibbonTab(ToolBarManager, tabText);

                    if (newRibbonTab != null)
                        ReadGroups(newRibbonTab, node);
                }
            }
        }

        /// <summary>
        /// Adds each licensed group that has a key, then places instances of tools already
        /// registered by ReadTools; tool elements without toolKey are skipped.
        /// </summary>
        private void ReadGroups(RibbonTab newRibbonTab, XmlNode nodeTab)
        {
            foreach (XmlNode node in nodeTab.ChildNodes)
            {
                if (node.NodeType != XmlNodeType.Element)
                    continue;

                XmlElement xmlGropuElement = (XmlElement)node;

                string groupNeedLicenseStr = xmlGropuElement.GetAttribute(ATTRIB_TAB_GROUP_NEED_LICENSE);
                bool groupNeedLicense = true;
                if (ToolString.ToLower(groupNeedLicenseStr) == "false")
                    groupNeedLicense = false;

                if (groupNeedLicense && !isLicensed)
                    continue;

                string groupKey = xmlGropuElement.GetAttribute(ATTRIB_TAB_GROUP_KEY);
                if (String.IsNullOrEmpty(groupKey))
                    continue;

                string groupText = xmlGropuElement.GetAttribute("text");
                string groupVisibleStr = xmlGropuElement.GetAttribute(ATTRIB_TAB_GROUP_VISIBLE);
                bool groupVisible = true;
                if (ToolString.ToLower(groupVisibleStr) == "false")
                    groupVisible = false;

                RibbonGroup ribbonGroup = RibbonMethods.AddRibbonGroup(newRibbonTab, groupKey, groupText);

                foreach (XmlNode toolNode in node.ChildNodes)
                {
                    if (toolNode.NodeType != XmlNodeType.Element)
                        continue;

                    XmlElement xmlToolElement = (XmlElement)toolNode;

                    string toolKey = xmlToolElement.GetAttribute(ATTRIB_TAB_GROUP_ITEM_KEY);
                    if (String.IsNullOrEmpty(toolKey))
                        continue;

                    string toolSize = xmlToolElement.GetAttribute(ATTRIB_TAB_GROUP_ITEM_SIZE);
                    // Size defaults to Large; only "small" after ToolString.ToLower gives Small.
                    // Likewise enabled stays true unless it reads "false".
                    ToolSize ts = ToolSize.Large;
                    if (ToolString.ToLower(toolSize) == "small")
                        ts = ToolSize.Small;

                    string toolEnabled = xmlToolElement.GetAttribute(ATTRIB_TAB_GROUP_ITEM_ENABLED);
                    bool te = true;
                    if (ToolString.ToLower(toolEnabled) == "false")
                        te = false;

                    RibbonMethods.AddRibbonToolInstance(ToolBarManager, ribbonGroup, toolKey, ts, te);
                }

                // Visibility is applied after the group's tools are added, so a group marked
                // visible="false" is still filled but hidden.
                ribbonGroup.Visible = groupVisible;
            }
        }

        /// <summary>
        /// Collects the tools named by toolKey in document order and passes the whole list to
        /// SetApplicationMenu in one call; keys with no registered tool, such as tools dropped in
        /// ReadTools for lack of a license, are left out.
        /// </summary>
        private void ReadApplicationMenuItems(XmlNode itemsNode)
        {
            if (itemsNode == null)
                return;

            List<ToolBase> appMenutTools = new List<ToolBase>();

            foreach (XmlNode node in itemsNode.ChildNodes)
            {
                if (node.NodeType != XmlNodeType.Element)
                    continue;

                XmlElement xmlToolElement = (XmlElement)node;

                string toolKey = xmlToolElement.GetAttribute(ATTRIB_APPMENU_ITEM_TOOL_KEY);

                string appMenuItemNeedLicenseStr = xmlToolElement.GetAttribute(ATTRIB_APPMENU_ITEM_NEED_LICENSE);
                bool appMenuItemNeedLicense = true;
                if (ToolString.ToLower(appMenuItemNeedLicenseStr) == "false")
                    appMenuItemNeedLicense = false;

                if (appMenuItemNeedLicense && !isLicensed)
                    continue;

                ToolBase tool = RibbonMethods.GetTool(ToolBarManager, toolKey);

                if (tool == null)
                    continue;

                string appMenuItemEnabledStr = xmlToolElement.GetAttribute(ATTRIB_APPMENU_ITEM_ENABLED);
                bool appMenuItemEnabled = true;
                if (ToolString.ToLower(appMenuItemEnabledStr) == "false")
                    appMenuItemEnabled = false;

                // The enabled flag is set on the tool's shared properties, so it affects that tool
                // everywhere it appears, not only in this menu.
                tool.SharedProps.Enabled = appMenuItemEnabled;

                if (tool != null)
                    appMenutTools.Add(tool);
            }

            RibbonMethods.SetApplicationMenu(ToolBarManager, appMenutTools);
        }

        /// <summary>
        /// Bottom items get image-and-text display and a white foreground for small appearances
        /// before the list is passed to SetApplicationMenuBottomItems; unlike the top items, no
        /// enabled attribute is read here.
        /// </summary>
        private void ReadApplicationMenuBottomItems(XmlNode bottomItemsNode)
        {
            if (bottomItemsNode == null)
                return;

            List<ToolBase> appMenuBottomTools = new List<ToolBase>();

            foreach (XmlNode node in bottomItemsNode.ChildNodes)
            {
                if (node.NodeType != XmlNodeType.Element)
                    continue;

                XmlElement xmlToolElement = (XmlElement)node;

                string toolKey = xmlToolElement.GetAttribute(ATTRIB_APPMENU_ITEM_TOOL_KEY);

                string appMenuItemNeedLicenseStr = xmlToolElement.GetAttribute(ATTRIB_APPMENU_ITEM_NEED_LICENSE);
                bool appMenuItemNeedLicense = true;
                if (ToolString.ToLower(appMenuItemNeedLicenseStr) == "false")
                    appMenuItemNeedLicense = false;

                if (appMenuItemNeedLicense && !isLicensed)
                    continue;

                ToolBase tool = RibbonMethods.GetTool(ToolBarManager, toolKey);

                if (tool != null)
                {
                    tool.SharedPropsInternal.DisplayStyle = ToolDisplayStyle.ImageAndText;
                    Infragistics.Win.Appearance appearance = new Infragistics.Win.Appearance();
                    appearance.ForeColor = Color.White;
                    tool.SharedPropsInternal.AppearancesSmall.Appearance = appearance;
                    appMenuBottomTools.Add(tool);
                }
            }

            RibbonMethods.SetApplicationMenuBottomItems(ToolBarManager, appMenuBottomTools);
        }

        #endregion
    }
}
