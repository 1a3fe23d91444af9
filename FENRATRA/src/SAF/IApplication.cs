using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;

namespace FENRATRA.SAF
{
	/// <summary>
	/// Interface of an Application object
	/// </summary>
	public interface IApplication
	{
		/// <summary>
		/// is product licensed for current user?
		/// </summary>
		bool IsLicensed { get; }

		/// <summary>
		/// the company name from the configuratoin section.
		/// </summary>
		string CompanyName { get;  }

		/// <summary>
		/// the product name from the configuration section.
		/// </summary>
		string ProductName { get;  }

		/// <summary>
		/// the window title of the application.
		/// </summary>
		string Title { get; set; }

		/// <summary>
		/// the main application icon.
		/// </summary>
		object Icon { get; set; }

		/// <summary>
		/// the complete path of the User's config file
		/// </summary>
		string UserSettingsPath { get; }

		bool IsMinimizable { get;set; }
		bool IsMaximizable { get; set; }

		/// <summary>
		/// isSticky is passed through to the implementation.
		/// </summary>
		void Initialize(object assembly, bool isSticky);
		void Show();

		bool ShowSplashScreen { get; set; }
		void CloseApplication();
		ISettings Settings { get; }
		void ChangeColorScheme(int value);

		IWin32Window MainForm { get; }

		#region dockable panels
		/// <summary>
		/// signals application to suspend docking panel layout (needed when opening or closing many panels)
		/// </summary>
		void SuspendDockablePanelLayout();

		/// <summary>
		/// signals application to resume docking panel layout (needed when opening or closing many panels) 
		/// </summary>
		void ResumeDockablePanelLayout();

		/// <summary>
		/// Adds the specified panel to the dockable panels collection
		/// </summary>
		/// <param name="panelToAdd"></param>
		void AddDockablePanel(IDockablePanel panelToAdd);

		/// <summary>
		/// gets the dockable panel with the specified key
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		IDockablePanel GetDockablePanel(string key);

		/// <summary>
		/// closes the dockable panel with the specified key
		/// </summary>
		/// <param name="key"></param>
		void CloseDockablePanel(string key);

		/// <summary>
		/// opens the dockable panel with the specified key
		/// </summary>
		/// <param name="key"></param>
		void OpenDockablePanel(string key);

		/// <summary>
		/// toggle the dockable panels, open it if it's closed
		/// </summary>
		/// <param name="key"></param>
		void ToggleDockablePanel(string key);

		/// <summary>
		/// returns true is the panel with the specified key is opened
		/// </summary>
		/// <param name="key"></param>
		/// <returns></returns>
		bool IsDockablePanelOpened(string key);

		/// <summary>
		/// gets a list of all the docking panels currently registered in the application
		/// </summary>
		List<IDockablePanel> DockablePanels { get; }

		/// <summary>
		/// ResetLayout restores the default panel arrangement, while DeleteLayout removes the
		/// stored layout.
		/// </summary>
		void ResetLayout();

		void DeleteLayout();

		/// <summary>
		/// Wraps an existing Windows Forms control in a panel with the given title, so no
		/// IDockablePanel is needed.
		/// </summary>
		void AddRuntimeDockablePanel(System.Windows.Forms.Control control, string title);
		#endregion

		#region ribbon tools
		/// <summary>
		/// add a tool to the collection of all available tools
		/// </summary>
		/// <param name="toolToAdd"></param>
		object AddRibbonTool(IRibbonTool toolToAdd);

		/// <summary>
		/// add a tool to the collection of all available tools
		/// </summary>
		/// <param name="toolKey"></param>
		/// <param name="toolText"></param>
		/// <param name="toolType"></param>
		/// <param name="im32"></param>
		/// <param name="im16"></param>
		/// <param name="shortcut"></param>
		void AddRibbonTool(string toolKey, string toolText, string toolType, object im32, object im16, string shortcut);

		/// <summary>
		/// adds the specified tool to the UI at the tab and group specified
		/// </summary>
		/// <param name="tabKey"></param>
		/// <param name="groupKey"></param>
		/// <param name="toolKey"></param>
		/// <param name="toolSize"></param>
		/// <param name="enabled"></param>
		/// <returns></returns>
		bool AddRibbonToolInstance(string tabKey, string groupKey, string toolKey, ToolSize toolSize, bool enabled);
	
		/// <summary>
		/// removes the specified tool from the UI at the tab and group specified
		/// </summary>
		/// <param name="tabKey"></param>
		/// <param name="groupKey"></param>
		/// <param name="toolKey"></param>
		/// <returns></returns>
		bool RemoveRibbonToolInstance(string tabKey, string groupKey, string toolKey);

		/// <summary>
		/// gets the specified tool instance from the UI at the tab and group specified
		/// </summary>
		/// <param name="tabKey"></param>
		/// <param name="groupKey"></param>
		/// <param name="toolKey"></param>
		/// <returns></returns>
		IRibbonTool GetRibbonToolInstance(string tabKey, string groupKey, string toolKey);

		/// <summary>
		/// executes the code associated with the specified tool
		/// </summary>
		/// <param name="toolKey"></param>
		void ExecuteTool(string toolKey);

		/// <summary>
		/// toggles the enabled state of the specified tool and returns the new value
		/// </summary>
		/// <param name="toolKey"></param>
		/// <returns></returns>
		bool ToggleToolEnable(string toolKey);

		/// <summary>
		/// enables or disables the specified tool
		/// </summary>
		/// <param name="toolKey"></param>
		/// <param name="enable"></param>
		void EnableTool(string toolKey, bool enable);

		/// <summary>
		/// returns if the tool is enabled or not
		/// </summary>
		/// <param name="toolKey"></param>
		/// <returns></returns>
		bool IsToolEnabled(string toolKey);

		/// <summary>
		/// sets the user control that is displayed in the UI for tool that allow/require it
		/// </summary>
		/// <param name="toolKey"></param>
		/// <param name="userControl"></param>
		void SetRibbonToolControl(string toolKey, object userControl);

		void DisableAllTools();

		/// <summary>
		/// Despite its name, this sets the visibility of the tool.
		/// </summary>
		void IsToolVisible(string toolKey, bool visible);

		/// <summary>
		/// executes a special action in the framework
		/// </summary>
		/// <param name="actionKey"></param>
		/// <returns></returns>
		ExecuteActionResult ExecutePredefinedAction(String actionKey);
		#endregion

		#region contextual tabs
		/// <summary>
		/// shows the contextual tab at the specified key
		/// </summary>
		/// <param name="tabKey"></param>
		void ShowContextualTab(String tabKey);

		/// <summary>
		/// hides the contextual tab at the specified key
		/// </summary>
		/// <param name="tabKey"></param>
		void HideContextualTab(String tabKey);

		/// <summary>
		/// toggles the visibility of the contextual tab at the specified key
		/// </summary>
		/// <param name="tabKey"></param>
		void ToggleContextualTab(String tabKey);

		/// <summary>
		/// returns if the specified contextual tab is visible
		/// </summary>
		/// <param name="tabKey"></param>
		/// <returns></returns>
		bool IsVisibleContextualTab(String tabKey);

		/// <summary>
		/// Activates the tab, unlike ShowContextualTab, which only makes it visible.
		/// </summary>
		void SelectTab(String tabKey);
		#endregion

		#region contextual tab groups
		/// <summary>
		/// shows the contextual tab group at the specified tab and group key
		/// </summary>
		/// <param name="tabKey"></param>
		/// <param name="groupKey"></param>
		void ShowGroup(String tabKey, String groupKey);

		/// <summary>
		/// hides the contextual tab group at the specified tab and group key
		/// </summary>
		/// <param name="tabKey"></param>
		/// <param name="groupKey"></param>
		void HideGroup(String tabKey, String groupKey);

		/// <summary>
		/// toggles the visibility of the contextual tab group at the specified tab and group key
		/// </summary>
		/// <param name="tabKey"></param>
		/// <param name="groupKey"></param>
		void ToggleGroupVisibility(String tabKey, String groupKey);

		/// <summary>
		/// returns if the conextual tab group at the specified tab and group key is visible
		/// </summary>
		/// <param name="tabKey"></param>
		/// <param name="groupKey"></param>
		/// <returns></returns>
		bool IsVisibleGroup(String tabKey, String groupKey);

		void SetGroupDisplayText(String tabKey, String groupKey, String text);
		#endregion

		#region status bar
		string StatusBarText { get; set; }
		string StatusBarVersionText { get; set; }
		/// <summary>
		/// Nullable, so the version-control status can also be left unknown.
		/// </summary>
		bool? StatusBarVersionControl { get; set; }
		#endregion

		#region options
		bool HasOptions { get; }
		/// <summary>
		/// HasOptions tells whether any option tabs exist to show.
		/// </summary>
		List<IOptionTab> OptionTabs { get; }
		ExecuteActionResult ActionOpenOptions();
		#endregion

		/// <summary>
		/// UpdateRecentFiles replaces the whole recent files list, and CurrentRecentFile marks one
		/// entry in it.
		/// </summary>
		void UpdateRecentFiles(string[] files);
		void CurrentRecentFile(string file);
		void EnableRecentFiles(bool enable);

		#region documents
		void OpenDocument(IDocument document);
		void CloseDocument(IDocument document);
		void CloseActiveDocument();
		void CloseAllDocuments();
		IDocument GetDocument(String name);
		IDocument GetActiveDocument();
		#endregion

		#region main form events
		/// <summary>
		/// These properties hold a single delegate each, not an event, so assigning one replaces
		/// any earlier handler.
		/// </summary>
		ToolClickedEventHandler OnToolClickedCallback { get; set; }
		FormClosedEventHandler OnMainFormClosedCallback { get; set; }
		FormClosingEventHandler OnMainFormClosingCallback { get; set; }
		EventHandler OnMainFormShownCallback { get; set; }
		#endregion
	}
}
