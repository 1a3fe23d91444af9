/*
 * Builds and queries an Infragistics ribbon through static helpers that take the
 * UltraToolbarsManager (or a tab or group) as an argument. A tool is first registered as a root
 * definition in mgr.Tools, then placed on the ribbon. To place it, the helpers find or create its
 * tab and its group, create a new tool of the same kind and key, and add that tool to the group.
 * Group keys are stored as the tab key, a dot and the bare group key, and every group lookup
 * rebuilds that form. RibbonTool wraps a placed tool as an IRibbonTool. Sym3DockablePanel links a
 * dockable panel to its dock pane and a state button, keeping the pane's visibility and the
 * button's Checked state aligned.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Infragistics.Win;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.UltraWinDock;


namespace FENRATRA.SAF
{
	#region CRibbonMethods

	/// <summary>
	/// Holds only static helpers and has no fields, so each call works on the manager, tab or group
	/// it is given.
	/// </summary>
	internal sealed class RibbonMethods
	{
		#region constructor/destructor
		/// <summary>
		/// Private, so no instance can be created and the members are reached only statically.
		/// </summary>
		private RibbonMethods()
		{
		}

		#endregion

		#region SetApplicationMenu
		/// <summary>
		/// Appends the given tools to the left tool area of the application menu; a null manager is
		/// ignored.
		/// </summary>
		public static void SetApplicationMenu(UltraToolbarsManager mgr, List<ToolBase> listItems)
		{
            if (mgr == null) { return; }

            mgr.Ribbon.ApplicationMenu.ToolAreaLeft.NonInheritedTools.AddRange(listItems.ToArray());
		}

		#endregion

		#region AddApplicationMenuBottom
		/// <summary>
		/// Same as SetApplicationMenu but fills the application menu's footer toolbar.
		/// </summary>
		public static void SetApplicationMenuBottomItems(UltraToolbarsManager mgr, List<ToolBase> listItems)
		{
            if (mgr == null) { return; }
            mgr.Ribbon.ApplicationMenu.FooterToolbar.NonInheritedTools.AddRange(listItems.ToArray());
		}

		#endregion

        #region DisableAllTools
        /// <summary>
        /// Disables each root tool through SharedProps, so every ribbon instance sharing a tool's
        /// key shows as disabled too.
        /// </summary>
        public static void DisableAllTools(UltraToolbarsManager mgr)
		{
            if (mgr == null) { return; }

            foreach (ToolBase tool in mgr.Tools)
            {
                tool.SharedProps.Enabled = false;
            }
		}
		#endregion

		#region Tools

		#region AddRibbonTool
        /// <summary>
        /// Registers a root tool definition in mgr.Tools without placing it on any tab;
        /// AddRibbonToolInstance does that later by key. When CreateToolFromType returns null for
        /// the type string, the method returns and nothing is added.
        /// </summary>
        public static void AddRibbonTool(UltraToolbarsManager mgr, string toolKey, string toolText, string toolType, 
            object im32, object im16, string shortcut)
        {
            ToolBase tool = CreateToolFromType(toolKey, toolType);
            if (tool == null) { return; }

            // toolText is used as a lookup key and the caption is the text LanguageService returns
            // for it.
            tool.SharedPropsInternal.Caption = LanguageService.Instance.Get(toolText);

            // The shortcut string must name a System.Windows.Forms.Shortcut member, for example
            // "CtrlS"; if Enum.Parse throws, the exception is swallowed and the tool keeps no
            // shortcut.
            try
            {
                if (!string.IsNullOrWhiteSpace(shortcut))
                {
                    tool.SharedPropsInternal.Shortcut = (System.Windows.Forms.Shortcut)Enum.Parse(typeof(System.Windows.Forms.Shortcut), shortcut);
                }
            }
            catch (System.Exception)
            {
            }

            // Each image gets a new Appearance object; a null image leaves that size's appearance
            // unset.
            if (im32 != null)
            {
                Infragistics.Win.Appearance appearance32 = new Infragistics.Win.Appearance();
                appearance32.Image = im32;
                tool.SharedPropsInternal.AppearancesLarge.Appearance = appearance32;
            }

            if (im16 != null)
            {
                Infragistics.Win.Appearance appearance16 = new Infragistics.Win.Appearance();
                appearance16.Image = im16;
                tool.SharedPropsInternal.AppearancesSmall.Appearance = appearance16;
            }

            // This test compares against the exact lower-case string "checkbox".
            // CreateToolFromType's "checkbox" case already sets the same MenuDisplayStyle.
            if (toolType == "checkbox" && tool is StateButtonTool)
            {
                StateButtonTool stoolWithDropdown = tool as StateButtonTool;
                stoolWithDropdown.MenuDisplayStyle = StateButtonMenuDisplayStyle.DisplayToolImage;
            }

            // The tool goes into the root collection, which GetTool and AddRibbonToolInstance
            // search by key.
            mgr.Tools.Add(tool);
        }
        #endregion

        #region AddRibbonTool/toolToAdd
        /// <summary>
        /// Full placement path: define the root tool, get or create its tab and group, then add an
        /// instance. The root definition must exist before AddRibbonToolInstance runs, because that
        /// method looks it up by key and returns null otherwise. Returns the new instance, or null
        /// for a null manager or a null tool.
        /// </summary>
        public static ToolBase AddRibbonTool(UltraToolbarsManager mgr, IRibbonTool toolToAdd)
        {
            if (mgr == null) { return null; }
            if (toolToAdd == null) { return null; }

            // The ToolType enum is passed by name, so ToolType.Button becomes "Button" before
            // CreateToolFromType matches it. The group key below is used both as the bare key and
            // as the caption resource key.
            AddRibbonTool(mgr, toolToAdd.Key, toolToAdd.DisplayName, toolToAdd.ToolType.ToString(),
                          toolToAdd.RibbonToolImage32, toolToAdd.RibbonToolImage16, toolToAdd.ToolShortcut);

            //first create tab and get tab properly added
            RibbonGroup group = AddRibbonGroup(
                                        AddRibbonTab(mgr, toolToAdd.RibbonTabKey),
                                        toolToAdd.RibbonTabGroupKey, toolToAdd.RibbonTabGroupKey);

            //now add the tool instance
            return AddRibbonToolInstance(mgr, group, toolToAdd.Key, toolToAdd.ToolSize, true);
        }

        /// <summary>
        /// Rebuilds an IRibbonTool from a tool instance already placed in a group. The tooltip and
        /// shortcut always come back as empty strings, and the group key returned is the caller's
        /// bare groupKey, not the stored prefixed key.
        /// </summary>
        public static IRibbonTool GetRibbonToolInstanceInterface(UltraToolbarsManager mgr, string tabKey, string groupKey, string toolKey)
        {
            ToolBase tool = GetRibbonToolInstance(mgr, tabKey, groupKey, toolKey);
            if (tool == null) { return null; }

            RibbonTab tab = GetTab(mgr, tabKey);
            if (tab == null) { return null; }

            

            //Note: RibbonTool Constructor: (tool, key, displayName, toolTip, toolType, toolSize, toolShortcut, ribbonTabKey, ribbonTabGroupKey, ribbonToolImage32, ribbonToolImage16)
            string key = toolKey;
            // The caption read here is the localized text set on the tool, not the resource key
            // originally passed to AddRibbonTool.
            string displayName = tool.SharedPropsInternal.Caption;
            string toolTip = "";

            // Kind and size are derived from the instance; see GetToolType and GetToolSize for the
            // mappings.
            ToolType toolType = RibbonMethods.GetToolType(tool);
            ToolSize toolSize = RibbonMethods.GetToolSize(tool);

            //no tool instance property available for <Shortcut>, need to get it from main collection
            string toolShortcut = "";

            //Infragistics: group.Key = group.Tab.Key + "." + groupKey, so it is not groupKey
            //so for us groupKey is what we'll use
            string ribbonTabKey = tab.Key;
            string ribbonTabGroupKey = groupKey;
            
            // The returned RibbonTool holds these image objects and a reference to the instance,
            // so its setters can write back to the tool.
            object ribbonToolImage32 = tool.SharedPropsInternal.AppearancesLarge.Appearance.Image;
            object ribbonToolImage16 = tool.SharedPropsInternal.AppearancesSmall.Appearance.Image;

            return new RibbonTool(tool, key, displayName, toolTip, toolType, toolSize, toolShortcut, 
                ribbonTabKey, ribbonTabGroupKey, ribbonToolImage32, ribbonToolImage16);
        }

        /// <summary>
        /// Linear scan of the root Tools collection by exact, case-sensitive key; returns the first
        /// match, or null when nothing matches or the manager is null.
        /// </summary>
        public static ToolBase GetTool(UltraToolbarsManager mgr, string key)
        {
            if (mgr == null) { return null; }

            foreach (ToolBase tool in mgr.Tools)
            {
                if (tool.Key == key)
                {
                    return tool;
                }
            }

            return null;
        }

        /// <summary>
        /// A null manager or an unknown key is ignored. Exists is checked first so the indexer is
        /// only used for a key that is present.
        /// </summary>
        public static void SetToolEnableStatus(UltraToolbarsManager mgr, string toolKey, bool enable)
        {
            if (mgr == null) { return; }
            if (!mgr.Tools.Exists(toolKey)) { return; }

            // Goes through SharedProps, so root and instances with this key all change together.
            mgr.Tools[toolKey].SharedProps.Enabled = enable;
        }

        public static void SetToolVisible(UltraToolbarsManager mgr, string toolKey, bool visible)
        {
        }

		/// <summary>
		/// Flips Enabled and returns the new state. It also returns false when the manager is null
		/// or the key is missing, so false alone does not show that the tool exists.
		/// </summary>
		public static bool ToggleEnableStatus(UltraToolbarsManager mgr, string toolKey)
		{
            if (mgr == null) { return false; }
            if (!mgr.Tools.Exists(toolKey)) { return false; }

            ToolBase tool = mgr.Tools[toolKey];
            tool.SharedProps.Enabled = !tool.SharedProps.Enabled;
            return tool.SharedProps.Enabled;
		}
        /// <summary>
        /// Returns false both for a disabled tool and for a missing tool or null manager.
        /// </summary>
        public static bool GetToolEnableStatus(UltraToolbarsManager mgr, string toolKey)
		{
            if (mgr == null) { return false; }
            if (!mgr.Tools.Exists(toolKey)) { return false; }
            return mgr.Tools[toolKey].SharedProps.Enabled;
		}
        #endregion

        #region CreateToolFromType
        /// <summary>
        /// Overload that converts the enum to its name; for example, ToolType.StateButton becomes
        /// "StateButton".
        /// </summary>
        public static ToolBase CreateToolFromType(string toolKey, ToolType type)
        {
            return CreateToolFromType(toolKey, type.ToString());
        }
        /// <summary>
        /// Maps a type name, passed through ToolString.ToLower, to a new tool with the given key.
        /// Only five names produce a tool; any other name returns null, including the names of
        /// ToolType.ComboBox and ToolType.Unknown.
        /// </summary>
        public static ToolBase CreateToolFromType(string toolKey, string type)
        {
            ToolBase tool = null;

            switch (ToolString.ToLower(type))
            {
                case "button":
                    tool = new ButtonTool(toolKey);
                    break;
                case "statebutton":
                    tool = new StateButtonTool(toolKey, "");
                    break;
                case "textbox":
                    TextBoxTool textboxtool = new TextBoxTool(toolKey);
                    tool = textboxtool;
                    break;
                // The DisplayToolImage menu style set here is the mark GetToolType reads to report
                // ToolType.CheckBox. The button starts unchecked and shows a glyph on toolbars.
                case "checkbox":
                    StateButtonTool stoolWithDropdown = new StateButtonTool(toolKey);
                    stoolWithDropdown.MenuDisplayStyle = StateButtonMenuDisplayStyle.DisplayToolImage;
                    stoolWithDropdown.Checked = false;
                    stoolWithDropdown.ToolbarDisplayStyle = StateButtonToolbarDisplayStyle.Glyph;
                    tool = stoolWithDropdown;
                    break;
                case "usercontrol":
                    tool = new ControlContainerTool(toolKey);
                    break;
            }

            return tool;
        }
        #endregion

        #region GetToolType
        /// <summary>
        /// Works as the inverse of CreateToolFromType. StateButtonTool is tested first and split by
        /// MenuDisplayStyle: DisplayToolImage gives CheckBox, any other style gives StateButton. A
        /// class not listed gives Unknown.
        /// </summary>
        public static ToolType GetToolType(ToolBase tool)
        {
            
                if (tool is Infragistics.Win.UltraWinToolbars.StateButtonTool)
                {
                    //checkbox or classic checkbox
                    if ((tool as StateButtonTool).MenuDisplayStyle == StateButtonMenuDisplayStyle.DisplayToolImage)
                    {
                        return ToolType.CheckBox;
                    }
                    else
                    {
                        return ToolType.StateButton;
                    }
                }
                else if (tool is Infragistics.Win.UltraWinToolbars.ButtonTool)
                {
                    return ToolType.Button;
                }
                else if (tool is Infragistics.Win.UltraWinToolbars.ComboBoxTool)
                {
                    return ToolType.ComboBox;
                }
                else if (tool is Infragistics.Win.UltraWinToolbars.ControlContainerTool)
                {
                    return ToolType.UserControl;
                }
                else if (tool is Infragistics.Win.UltraWinToolbars.TextBoxTool)
                {
                    return ToolType.TextBox;
                }
                else
                {
                    return ToolType.Unknown;
                }
        }
        #endregion

        #region GetToolSize
        /// <summary>
        /// Only RibbonToolSize.Normal maps to Small; any other MinimumSizeOnRibbon value maps to
        /// Large. This mirrors AddRibbonToolInstance, which writes only Large or Normal.
        /// </summary>
        public static ToolSize GetToolSize(ToolBase tool)
        {
            if (tool.InstanceProps.MinimumSizeOnRibbon == RibbonToolSize.Normal)
            {
                return ToolSize.Small;
            }
            else
            {
                return ToolSize.Large;
            }
        }
        #endregion

        #region AddRibbonToolInstance
        /// <summary>
        /// Places a new instance of an existing root tool into group. The root is found by key and
        /// its kind is read back with GetToolType. A fresh tool of that kind and key is then
        /// created; for example, a root ButtonTool "Save" yields a new ButtonTool("Save"). For a
        /// combo box or an unknown kind, CreateToolFromType yields null and nothing is added.
        /// </summary>
        public static ToolBase AddRibbonToolInstance(UltraToolbarsManager mgr, RibbonGroup group, string toolKey, ToolSize toolSize, bool enable)
		{
            ToolBase tool = GetTool(mgr, toolKey);
            if (tool == null)
            {
                return null;
            }

            ToolType toolType = GetToolType(tool);

            ToolBase newToolInstance = CreateToolFromType(toolKey, toolType);
            
            if (newToolInstance == null)
            {
                return null;
            }

            

            // Any size other than Large, including Small, becomes RibbonToolSize.Normal, which
            // GetToolSize reads back as Small.
            if (toolSize == ToolSize.Large)
            {
                newToolInstance.InstanceProps.MinimumSizeOnRibbon = RibbonToolSize.Large;
            }
            else
            {
                newToolInstance.InstanceProps.MinimumSizeOnRibbon = RibbonToolSize.Normal;
            }


            group.Tools.AddRange(new ToolBase[] { newToolInstance });
            
            //make sure group visible == true, in case the tool was added to a group that was previously hidden
            group.Visible = true;

            // Enabled is set through SharedProps, so it also applies to the root tool and any
            // other instance with this key.
            newToolInstance.SharedProps.Enabled = enable;

            return newToolInstance;
		}
		/// <summary>
		/// The tab must already exist, since it is looked up and not created. The group is found by
		/// its bare key and created with that key as its caption resource when missing.
		/// </summary>
		public static ToolBase AddRibbonToolInstance(UltraToolbarsManager mgr, string tabKey, string groupKey, string toolKey, 
            ToolSize toolSize, bool enable)
        {
            RibbonTab tab = GetTab(mgr, tabKey);
            if (tab == null) { return null; }

            RibbonGroup group = GetGroup(tab, groupKey);
            if(group == null)
            {
                group = AddRibbonGroup(tab, groupKey, groupKey);
            }
            if (group == null) { return null; }

            return AddRibbonToolInstance(mgr, group, toolKey, toolSize, enable);
        }
        #endregion

        #region GetRibbonToolInstance
        /// <summary>
        /// tabName and groupName are keys; groupName is the bare group key, and GetGroup adds the
        /// tab prefix.
        /// </summary>
        public static ToolBase GetRibbonToolInstance(UltraToolbarsManager mgr, string tabName, string groupName, string toolKey)
        {
            RibbonTab tab = GetTab(mgr, tabName);
            if (tab == null) { return null; }

            RibbonGroup group = GetGroup(tab, groupName);
            if (group == null) { return null; }

            return group.Tools[toolKey];
        }
        #endregion

        #region RemoveRibbonToolInstance
        /// <summary>
        /// Removes only this group's instance; the root definition in mgr.Tools and any instances
        /// in other groups stay. Returns true only when a tool was found and removed.
        /// </summary>
        public static bool RemoveRibbonToolInstance(UltraToolbarsManager mgr, string tabName, string groupName, string toolKey)
        {
            RibbonTab tab = GetTab(mgr, tabName);
            if (tab == null) { return false; }

            RibbonGroup group = GetGroup(tab, groupName);
            if (group == null) { return false; }

            ToolBase tool = group.Tools[toolKey];
            if (tool == null) { return false; }

            group.Tools.Remove(tool);

            return true;
        }
        #endregion

		#endregion

		#region Tabs

		#region AddRibbonTab
		/// <summary>
		/// tabText serves both as the tab key and as the resource key for the localized caption. An
		/// existing tab with that key is returned unchanged, without its caption being refreshed,
		/// so repeated calls act as get-or-create.
		/// </summary>
		public static RibbonTab AddRibbonTab(UltraToolbarsManager mgr, string tabText)
		{
            RibbonTab ribbonTab = GetTab(mgr, tabText);

			if (ribbonTab != null) 
			{
				return ribbonTab;
			}

			ribbonTab = new RibbonTab(tabText);
			ribbonTab.Caption = LanguageService.Instance.Get(tabText);

            // Checks the key again before adding the new tab, so no second tab with the same key
            // is inserted into NonInheritedRibbonTabs.
            if (GetTab(mgr, ribbonTab.Key) == null)
            {
                mgr.Ribbon.NonInheritedRibbonTabs.AddRange(new RibbonTab[] { ribbonTab });
            }

			return ribbonTab;
		}

        /// <summary>
        /// Searches only NonInheritedRibbonTabs, by exact key; returns null for a null manager or
        /// when no tab matches.
        /// </summary>
        public static RibbonTab GetTab(UltraToolbarsManager mgr, string key)
        {
            if (mgr == null) { return null; }

            foreach (RibbonTab tab in mgr.Ribbon.NonInheritedRibbonTabs)
            {
                if (key == tab.Key)
                {
                    return tab;
                }
            }

            return null;
        }
		#endregion

		#region AddRibbonContextualTab
		/// <summary>
		/// Creates a tab and a contextual tab group that share tabKey; because they share it, the
		/// Show, Hide and IsVisible helpers can find the group by the tab key. The tab caption is
		/// localized, while the group caption is the raw tabText. Unlike AddRibbonTab, this method
		/// does not check for an existing key.
		/// </summary>
		public static RibbonTab AddRibbonContextualTab(UltraToolbarsManager mgr, string tabText, string tabKey) 
		{
			RibbonTab ribbonTab = new RibbonTab(tabKey);

			ribbonTab.Caption = LanguageService.Instance.Get(tabText);

			ContextualTabGroupCollection tabGroup = mgr.Ribbon.ContextualTabGroups;

			ContextualTabGroup contextualGroup = new ContextualTabGroup(tabKey, tabText);
			tabGroup.Add(contextualGroup);

            // The tab is added to the ribbon's tabs first and then linked into the contextual
            // group.
            mgr.Ribbon.NonInheritedRibbonTabs.AddRange(new RibbonTab[] { ribbonTab });
			contextualGroup.Tabs.AddRange(new RibbonTab[] { ribbonTab });

			// Contextual groups start hidden until ShowContextualTab is called with the same key.
			contextualGroup.Visible = false;

			return ribbonTab; 
		}

        #region ShowContextualTab
        /// <summary>
        /// Looks the contextual group up by the shared tab key; a null result is ignored.
        /// </summary>
        public static void ShowContextualTab(UltraToolbarsManager mgr, string tabKey)
        {
            ContextualTabGroup tab = mgr.Ribbon.ContextualTabGroups[tabKey];                                  
                        
            if (tab == null) { return; }

            tab.Visible = true;
        }
        #endregion

        #region HideContextualTab
        /// <summary>
        /// Hides the contextual group with this key; a null lookup result is ignored.
        /// </summary>
        public static void HideContextualTab(UltraToolbarsManager mgr, string tabKey)
        {
            ContextualTabGroup tab = mgr.Ribbon.ContextualTabGroups[tabKey];
            if (tab == null) { return; }

            tab.Visible = false;
        }
        #endregion

        #region IsVisibleContextualTab
        /// <summary>
        /// Returns false when no contextual group is found for the key.
        /// </summary>
        public static bool IsVisibleContextualTab(UltraToolbarsManager mgr, string tabKey)
        {
            ContextualTabGroup tab = mgr.Ribbon.ContextualTabGroups[tabKey];
            if (tab == null) { return false; }

            return tab.Visible;
        }
        #endregion

        #region SelectTab
        /// <summary>
        /// Selects an existing tab by key; a missing tab is not created and the call does nothing.
        /// </summary>
        public static void SelectTab(UltraToolbarsManager mgr, string tabKey)
        {
            RibbonTab tab = GetTab(mgr, tabKey);
            if (tab == null) { return; }

            mgr.Ribbon.SelectedTab = tab;
        }
        #endregion

        #endregion

        #region Groups
        #region AddRibbonGroup
        /// <summary>
        /// Stores group keys as the tab key, a dot and groupKey; for tab "Home" and groupKey "Edit"
        /// the stored key is "Home.Edit". An existing group is returned unchanged. The caption is
        /// the localized text for groupText.
        /// </summary>
        public static RibbonGroup AddRibbonGroup(RibbonTab tab, string groupKey, string groupText)
		{
		    RibbonGroup group = GetGroup(tab, groupKey);

		    if (group != null)
		    {
		        return group;
		    }

		    group = new RibbonGroup(tab.Key + "." + groupKey);
		    group.Caption = LanguageService.Instance.Get(groupText);
		    tab.Groups.Add(group);
		    return group;
		}

        /// <summary>
        /// Prefixes key with the tab key before comparing, so callers always pass the bare key.
        /// Passing "Home.Edit" for tab "Home" searches for "Home.Home.Edit" and returns null.
        /// </summary>
        public static RibbonGroup GetGroup(RibbonTab tab, string key)
        {
            if (tab == null) { return null; }
            
            foreach (RibbonGroup group in tab.Groups)
            {
                if (tab.Key + "." + key == group.Key)
                {
                    return group;
                }
            }
            
            return null;
        }

        //-container tools count only when they hold a control and are visible
        public static bool IsContentVisible(RibbonGroup group)
        {
            // Returns true at the first tool that counts as visible; a null group, or one with no
            // qualifying tool, returns false.
            if (group == null) { return false; }
            
            foreach (ToolBase tool in group.Tools)
            {
                if (tool is ControlContainerTool)
                {
                    if (tool.Control != null && tool.SharedProps.Visible)
                    {
                        return true;
                    }
                }
                else
                {
                    if (tool.SharedProps.Visible)
                    {
                        return true;
                    }
                }
            }            
            
            return false;
        }        
        #endregion

        #region ShowHideGroup
        /// <summary>
        /// Sets a group's Visible flag by tab key and bare group key; a missing tab or group is
        /// ignored.
        /// </summary>
        public static void ShowHideGroup(UltraToolbarsManager mgr, string tabKey, string groupKey, bool value)
        {
            RibbonTab tab = GetTab(mgr, tabKey);
            if (tab == null) { return; }

            RibbonGroup group = GetGroup(tab, groupKey);
            if (group == null) { return; }

            group.Visible = value;
        }

        /// <summary>
        /// Inverts the group's Visible flag; a missing tab or group is ignored.
        /// </summary>
        public static void ToggleGroupVisible(UltraToolbarsManager mgr, string tabKey, string groupKey)
        {
            RibbonTab tab = GetTab(mgr, tabKey);
            if (tab == null) { return; }

            RibbonGroup group = GetGroup(tab, groupKey);
            if (group == null) { return; }

            group.Visible = !group.Visible;
        }

        /// <summary>
        /// Returns false both for a hidden group and for a missing tab or group.
        /// </summary>
        public static bool IsGroupVisible(UltraToolbarsManager mgr, string tabKey, string groupKey)
        {
            RibbonTab tab = GetTab(mgr, tabKey);
            if (tab == null) { return false; }

            RibbonGroup group = GetGroup(tab, groupKey);
            if (group == null) { return false; }

            return group.Visible;
        }
        #endregion

        #region SetGroupDisplayText
        /// <summary>
        /// text is a resource key; the caption becomes its localized value from LanguageService.
        /// </summary>
        public static void SetGroupDisplayText(UltraToolbarsManager mgr, string tabKey, string groupKey, string text)
        {
            RibbonTab tab = GetTab(mgr, tabKey);
            if (tab == null) { return; }

            RibbonGroup group = GetGroup(tab, groupKey);
            if (group == null) { return; }

            group.Caption = LanguageService.Instance.Get(text);
        }
        #endregion

		#endregion

		#endregion
	}

    #endregion

    #region public class RibbonTool

    /// <summary>
    /// Holds a snapshot of a placed tool. The getters return the values passed to the constructor.
    /// The DisplayName and image setters write only to the wrapped tool, so after a set the getter
    /// still returns the old constructor value. When the wrapped tool is null, the setters do
    /// nothing.
    /// </summary>
    internal class RibbonTool : IRibbonTool
    {
        private string m_Key = "";
        private string m_DisplayName = "";
        private string m_ToolTip = "";
        private ToolType m_ToolType = ToolType.Unknown;
        private ToolSize m_ToolSize = ToolSize.Small;
        private string m_ToolShortcut = "";

        private string m_RibbonTabKey = "";
        private string m_RibbonTabGroupKey = "";
        private object m_RibbonToolImage32 = null;
        private object m_RibbonToolImage16 = null;

        //-we should not store this hook, but it's useful to have
        //-a way to access a full IRibbonTool instance that holds
        //toolbase
        private ToolBase m_toolBase = null;

        #region constructor
        /// <summary>
        /// Stores each argument as given; no value is checked or localized.
        /// </summary>
        public RibbonTool(ToolBase tool, string key, string displayName, string toolTip, ToolType toolType, ToolSize toolSize, 
            string toolShortcut, string ribbonTabKey, string ribbonTabGroupKey, object ribbonToolImage32, object ribbonToolImage16)
        {
            m_toolBase = tool;

            m_Key = key;
            m_DisplayName = displayName;
            m_ToolTip = toolTip;
            m_ToolType = toolType;
            m_ToolSize = toolSize;
            m_ToolShortcut = toolShortcut;

            m_RibbonTabKey = ribbonTabKey;
            m_RibbonTabGroupKey = ribbonTabGroupKey;
            m_RibbonToolImage32 = ribbonToolImage32;
            m_RibbonToolImage16 = ribbonToolImage16;
        }
        #endregion


        public string Key
        {
            get { return m_Key; }
        }

        public string DisplayName
        {
            get { return m_DisplayName; }
            set {
                if (m_toolBase != null)
                {
                    // The caption is written as given and is not passed through LanguageService,
                    // unlike in AddRibbonTool.
                    m_toolBase.SharedPropsInternal.Caption = value; 
                }
            }
        }

        public string ToolTip
        {
            get { return m_ToolTip; }
        }

        public ToolType ToolType
        {
            get { return m_ToolType; }
        }

        public ToolSize ToolSize
        {
            get { return m_ToolSize; }
        }

        public string ToolShortcut
        {
            get { return m_ToolShortcut; }
        }

        public string RibbonTabKey
        {
            get { return m_RibbonTabKey; }
        }

        public string RibbonTabGroupKey
        {
            get { return m_RibbonTabGroupKey; }
        }

        public object RibbonToolImage32
        {
            get { return m_RibbonToolImage32; }
            set {
                if (m_toolBase != null)
                {
                    // Writes into the existing large Appearance object instead of creating a new
                    // one as AddRibbonTool does.
                    m_toolBase.SharedPropsInternal.AppearancesLarge.Appearance.Image = value;                
                }
            }
        }

        public object RibbonToolImage16
        {
            get { return m_RibbonToolImage16; }
            set {
                if (m_toolBase != null)
                {
                    // Writes into the existing small Appearance object of the wrapped tool.
                    m_toolBase.SharedPropsInternal.AppearancesSmall.Appearance.Image = value;
                }
            }
        }

        #region Checked
        /// <summary>
        /// True only when the underlying tool is a state button tool that is checked.
        /// </summary>
        public bool Checked
        {
            get
            {
                if (m_toolBase is StateButtonTool && (m_toolBase as StateButtonTool).Checked == true)
                {
                    return true;
                }
                return false;
            }
            
        }
        #endregion
    }

    #endregion

    /// <summary>
    /// Links one IDockablePanel to its Infragistics dock pane and to an optional state button. The
    /// Visible setter keeps the pane state and the button's Checked state aligned. DockManager must
    /// be set before Init or Reset, since both read it.
    /// </summary>
    class Sym3DockablePanel
    {
        /// <summary>
        /// True only while the Visible setter assigns the button's Checked state in the dock-pane
        /// branch; during that time ToggleVisibility returns without acting.
        /// </summary>
        private bool m_Locked = false;
        private UltraDockManager m_DockManager = null;
        private DockableControlPane m_DockableControlPane = null;

        private Infragistics.Win.UltraWinToolbars.StateButtonTool m_RibbonTool;

        public Sym3DockablePanel(IDockablePanel panelToAdd)
        {
            IDockPanel = panelToAdd;
        }

        public IDockablePanel IDockPanel { get; set; }

        public string Key
        {
            get{ return IDockPanel.Key; }
        }

        public UltraDockManager DockManager
        {
            get { return m_DockManager; }
            set { m_DockManager = value; }
        }

        public DockableControlPane DockablePane
        {
            get { return m_DockableControlPane; }
            set { m_DockableControlPane = value; }
        }

        public Infragistics.Win.UltraWinToolbars.StateButtonTool RibbonTool
        {
            get { return m_RibbonTool; }
            set { m_RibbonTool = value; }
        }

        /// <summary>
        /// Tells the panel it was shown or hidden, but only when it implements IDockablePanel2;
        /// other panels get no call.
        /// </summary>
        private void OnDockPanelVisibilityChange(bool isVisible)
        {
            if (isVisible)
            {
                if (IDockPanel is IDockablePanel2)
                {
                    (IDockPanel as IDockablePanel2).Shown();
                }

            }
            else
            {
                if (IDockPanel is IDockablePanel2)
                {
                    (IDockPanel as IDockablePanel2).Hidden();
                }
            }
        }

        /// <summary>
        /// With a dock pane, reports the pane's IsVisible. Without one, reports the panel control's
        /// own Visible, or false when there is no panel.
        /// </summary>
        public bool Visible
        {
            get
            {
                if (DockablePane == null)
                {
                    if (IDockPanel == null)
                    {
                        return false;
                    }
                    else
                    {
                        return (IDockPanel as Control).Visible;
                    }
                }
                else
                {
                    return DockablePane.IsVisible;
                }
            }
            set
            {
                // Without a dock pane: sets the control's Visible, notifies the panel, then syncs
                // Checked. This branch does not set m_Locked.
                if (DockablePane == null)
                {
                    if (IDockPanel == null)
                    {
                        return;
                    }
                    else
                    {
                        (IDockPanel as Control).Visible = value;
                        OnDockPanelVisibilityChange(value);

                        if (this.m_RibbonTool != null && this.m_RibbonTool.Checked != value)
                        {
                            this.m_RibbonTool.Checked = value;
                        }
                    }
                }
                else
                {
                    // Closing or reopening the pane follows value; a reopened pane is also
                    // activated.
                    DockablePane.Closed = !value; // value == true, DockablePane.Closed == false

                    if (!DockablePane.Closed)
                    {
                        DockablePane.Activate();
                    }

                    if (this.m_RibbonTool != null)
                    {
                        // Checked is assigned only when it differs, and m_Locked is held around
                        // the assignment so a ToggleVisibility call made meanwhile does not flip
                        // visibility back.
                        if (this.m_RibbonTool.Checked != value)
                        {
                            this.m_Locked = true; 
                            this.m_RibbonTool.Checked = value;
                            this.m_Locked = false;
                        }
                    }

                    // The panel is notified only after both the pane and the button are updated.
                    OnDockPanelVisibilityChange(value);
                }
            }
        }
        /// <summary>
        /// Inverts Visible unless m_Locked is set, in which case the call is ignored.
        /// </summary>
        public void ToggleVisibility()
        {
            if (m_Locked)
            {
                return;
            }
            
            Visible = !Visible;
        }
        /// <summary>
        /// Searches every dock area for the pane hosting the panel's control. When found, the pane
        /// takes the panel's key and is activated, and the method returns true; otherwise
        /// DockablePane stays null and it returns false.
        /// </summary>
        public bool Init()
        {
            // does this dock pane have a control pane?
            DockablePane = GetPanelControlPane(IDockPanel as System.Windows.Forms.Control);
            if (DockablePane != null)
            {
                // Renaming the pane to the panel key is what lets Reset find it later through
                // PaneFromKey.
                DockablePane.Key = IDockPanel.Key;
                DockablePane.Activate();
                return true;
            }
            else
            {
                return false;
            }
        }
        public void Reset()
        {
            // Re-resolves the pane by the panel key; if the pane found is not a
            // DockableControlPane, the as cast leaves DockablePane null.
            DockablePane = m_DockManager.PaneFromKey(IDockPanel.Key) as DockableControlPane;
        }

        /// <summary>
        /// Returns the first matching pane in dock-area order, or null.
        /// </summary>
        private DockableControlPane GetPanelControlPane(System.Windows.Forms.Control panelControl)
        {
            foreach (DockAreaPane pane in m_DockManager.DockAreas)
            {
                DockableControlPane returnPane = GetPanelControlPaneInPanes(pane.Panes, panelControl);
                if (returnPane != null)
                {
                    return returnPane;
                }
            }
            return null;
        }

        /// <summary>
        /// Depth-first search: control panes match when they host this exact control, group panes
        /// are searched recursively, and other pane kinds are skipped.
        /// </summary>
        private DockableControlPane GetPanelControlPaneInPanes(DockablePanesCollection panes, System.Windows.Forms.Control panelControl)
        {
            foreach (object paneInArea in panes.All)
            {
                DockableControlPane returnPane = paneInArea as DockableControlPane;
                if (returnPane != null)
                {
                    if (returnPane.Control == panelControl)
                    {
                        return returnPane;
                    }
                }
                else
                {
                    DockableGroupPane paneGroup = paneInArea as DockableGroupPane;
                    if (paneGroup != null)
                    {
                        returnPane = GetPanelControlPaneInPanes(paneGroup.Panes, panelControl);
                        if (returnPane != null)
                        {
                            return returnPane;
                        }
                    }
                }
            }
            return null;
        }
    }
}

namespace FENRATRA.UI
{
    /// <summary>
    /// Creates a new Controls.CodeEditor on each call and returns it as an ICodeEditor.
    /// </summary>
    public class Factory
    {
        public static ICodeEditor CreateCodeEditor()
        {
            return new Controls.CodeEditor();
        }
    }
}
