using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using FENRATRA.UI.Controls;
using FENRATRA.UI.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinToolbars;

namespace FENRATRA.SAF
{
	/// <summary>
	/// The application of the framework: its main form with ribbon, dock panes and status bar,
	/// laid out from an XML profile, its settings, documents and options.
	/// Initialize builds the form; the other members need it.
	/// </summary>
	public class BaseApplication : IApplication
	{
		private const string SettingsFileName = "settings.xml";

		private readonly string m_layoutXml;
		private readonly string m_companyName;
		private readonly string m_productName;
		private readonly List<ResourceManager> m_resourceManagers;
		private readonly bool m_monoInstance;
		private readonly bool m_monoDocument;
		private readonly ApplicationSettings m_settings;
		private readonly List<IDocument> m_documents = new List<IDocument>();

		private FormApplication m_form;
		private ManagerLayout m_layout;
		private ManagerPanel m_panels;
		private Assembly m_assembly;
		private bool? m_isLicensed;

		/// <summary>
		/// resourceXmlFile is the XML text of the layout profile.
		/// </summary>
		public BaseApplication(string resourceXmlFile, string companyName, string productName, List<ResourceManager> resMgrs, bool monoInstance, bool monoDocument)
		{
			m_layoutXml = resourceXmlFile;
			m_companyName = companyName;
			m_productName = productName;
			m_resourceManagers = resMgrs;
			m_monoInstance = monoInstance;
			m_monoDocument = monoDocument;
			m_settings = new ApplicationSettings(SettingsFileName, companyName, productName);
		}

		/// <summary>
		/// The main form; null until Initialize.
		/// </summary>
		public FormApplication ApplicationForm
		{
			get { return m_form; }
		}

		public bool IsMonoInstance
		{
			get { return m_monoInstance; }
		}

		public bool IsMonoDocument
		{
			get { return m_monoDocument; }
		}

		private UltraToolbarsManager ToolBarManager
		{
			get { return m_form == null ? null : m_form.ToolBarManager; }
		}

		#region IApplication: application
		/// <summary>
		/// Asked of the licence library once; any failure counts as not licensed.
		/// </summary>
		public bool IsLicensed
		{
			get
			{
				if (m_isLicensed == null)
				{
					bool licensed = false;
					try
					{
						string message;
						licensed = Bcsl46Wrapper.Instance.Audit_License(out message);
						if (!licensed)
							licensed = new ToolProductActivation().Audit_Licence(out message);
					}
					catch (Exception)
					{
						licensed = false;
					}
					m_isLicensed = licensed;
				}
				return m_isLicensed.Value;
			}
		}

		public string CompanyName
		{
			get { return m_companyName; }
		}

		public string ProductName
		{
			get { return m_productName; }
		}

		public string Title
		{
			get { return m_form.Text; }
			set { m_form.Text = value; }
		}

		public object Icon
		{
			get { return m_form.Icon; }
			set { m_form.Icon = value as Icon; }
		}

		public string UserSettingsPath
		{
			get { return m_panels.UserSettingsPath; }
		}

		public bool IsMinimizable
		{
			get { return m_form.MinimizeBox; }
			set { m_form.MinimizeBox = value; }
		}

		public bool IsMaximizable
		{
			get { return m_form.MaximizeBox; }
			set { m_form.MaximizeBox = value; }
		}

		public bool ShowSplashScreen { get; set; }

		public ISettings Settings
		{
			get { return m_settings; }
		}

		public IWin32Window MainForm
		{
			get { return m_form; }
		}

		/// <summary>
		/// Builds the main form (tabbed documents unless the application holds one document),
		/// lays out ribbon, menu and options from the profile and sets up the dock panes.
		/// assembly is the program's assembly, shown in the About box.
		/// </summary>
		public void Initialize(object assembly, bool isSticky)
		{
			m_assembly = assembly as Assembly ?? Assembly.GetEntryAssembly() ?? Assembly.GetCallingAssembly();

			m_form = new FormApplication(!m_monoDocument, true, isSticky);
			m_form.OnToolClicked += OnFormToolClicked;
			m_form.OnDocumentClosed += OnFormDocumentClosed;
			m_form.FormClosing += OnFormClosing;
			m_form.FormClosed += (s, e) => OnMainFormClosedCallback?.Invoke(s, e);
			m_form.Shown += (s, e) => OnMainFormShownCallback?.Invoke(s, e);

			m_form.UltraStatusBar.Panels.AddRange(new[]
			{
				new Infragistics.Win.UltraWinStatusBar.UltraStatusPanel { Key = "Text", Width = 400 },
				new Infragistics.Win.UltraWinStatusBar.UltraStatusPanel { Key = "VersionControl", Width = 160 },
				new Infragistics.Win.UltraWinStatusBar.UltraStatusPanel { Key = "Version" },
			});

			m_layout = new ManagerLayout(m_form, IsLicensed);
			m_layout.ClientResourceManagers = m_resourceManagers;
			m_layout.Parse(m_layoutXml);

			m_panels = new ManagerPanel(this);
			TextManager.Application = this;
			// Help opens Default_CSH.htm of the Help folder beside the program.
			ManagerHelp.HelpDirectory = System.IO.Path.Combine(ToolApplication.ExecutingPath, "Help");
		}

		/// <summary>
		/// Restores the saved layout, then shows the main form.
		/// </summary>
		public void Show()
		{
			m_panels.LoadLayout();
			m_form.Show();
		}

		public void CloseApplication()
		{
			m_form.Close();
		}

		public void ChangeColorScheme(int value)
		{
			m_form.ColorScheme = (Office2007ColorScheme)value;
		}

		private void OnFormClosing(object sender, FormClosingEventArgs e)
		{
			OnMainFormClosingCallback?.Invoke(sender, e);
			if (!e.Cancel)
				m_panels.WriteLayout();
		}

		/// <summary>
		/// A click on a panel's tool toggles the panel; every click goes on to the host's callback.
		/// </summary>
		private void OnFormToolClicked(string toolKey, object param)
		{
			m_panels.ToolClicked(toolKey);
			OnToolClickedCallback?.Invoke(toolKey, param);
		}
		#endregion

		#region IApplication: dockable panels
		public void SuspendDockablePanelLayout()
		{
			m_panels.SuspendDockablePanelLayout();
		}

		public void ResumeDockablePanelLayout()
		{
			m_panels.ResumeDockablePanelLayout();
		}

		public void AddDockablePanel(IDockablePanel panelToAdd)
		{
			m_panels.AddDockablePanel(panelToAdd);
		}

		public IDockablePanel GetDockablePanel(string key)
		{
			return m_panels.GetIDockablePanel(key);
		}

		public void CloseDockablePanel(string key)
		{
			m_panels.CloseDockablePanel(key);
		}

		public void OpenDockablePanel(string key)
		{
			m_panels.OpenDockablePanel(key);
		}

		public void ToggleDockablePanel(string key)
		{
			m_panels.ToggleDockablePanel(key);
		}

		public bool IsDockablePanelOpened(string key)
		{
			return m_panels.IsDockablePanelOpened(key);
		}

		public List<IDockablePanel> DockablePanels
		{
			get { return m_panels.DockablePanels; }
		}

		public void ResetLayout()
		{
			m_panels.ResetLayout();
		}

		public void DeleteLayout()
		{
			m_panels.DeleteLayoutFile();
		}

		public void AddRuntimeDockablePanel(Control control, string title)
		{
			m_panels.AddRuntimeDockablePanel(control, title);
		}

		/// <summary>
		/// Writes the dock and window layout now, as closing the main form does.
		/// </summary>
		public bool WriteLayout()
		{
			return m_panels.WriteLayout();
		}
		#endregion

		#region IApplication: ribbon tools
		public object AddRibbonTool(IRibbonTool toolToAdd)
		{
			return RibbonMethods.AddRibbonTool(ToolBarManager, toolToAdd);
		}

		public void AddRibbonTool(string toolKey, string toolText, string toolType, object im32, object im16, string shortcut)
		{
			RibbonMethods.AddRibbonTool(ToolBarManager, toolKey, toolText, toolType, im32, im16, shortcut);
		}

		public bool AddRibbonToolInstance(string tabKey, string groupKey, string toolKey, ToolSize toolSize, bool enabled)
		{
			return RibbonMethods.AddRibbonToolInstance(ToolBarManager, tabKey, groupKey, toolKey, toolSize, enabled) != null;
		}

		public bool RemoveRibbonToolInstance(string tabKey, string groupKey, string toolKey)
		{
			return RibbonMethods.RemoveRibbonToolInstance(ToolBarManager, tabKey, groupKey, toolKey);
		}

		public IRibbonTool GetRibbonToolInstance(string tabKey, string groupKey, string toolKey)
		{
			return RibbonMethods.GetRibbonToolInstanceInterface(ToolBarManager, tabKey, groupKey, toolKey);
		}

		/// <summary>
		/// Runs the tool as a click on it would.
		/// </summary>
		public void ExecuteTool(string toolKey)
		{
			OnFormToolClicked(toolKey, null);
		}

		public bool ToggleToolEnable(string toolKey)
		{
			return RibbonMethods.ToggleEnableStatus(ToolBarManager, toolKey);
		}

		public void EnableTool(string toolKey, bool enable)
		{
			RibbonMethods.SetToolEnableStatus(ToolBarManager, toolKey, enable);
		}

		public bool IsToolEnabled(string toolKey)
		{
			return RibbonMethods.GetToolEnableStatus(ToolBarManager, toolKey);
		}

		/// <summary>
		/// Gives the control to the tool with this key wherever it is placed on the ribbon.
		/// </summary>
		public void SetRibbonToolControl(string toolKey, object userControl)
		{
			UltraToolbarsManager mgr = ToolBarManager;
			Control control = userControl as Control;
			if (mgr == null || !mgr.Tools.Exists(toolKey))
				return;
			mgr.Tools[toolKey].Control = control;
			foreach (RibbonTab tab in mgr.Ribbon.NonInheritedRibbonTabs)
				foreach (RibbonGroup group in tab.Groups)
					foreach (ToolBase tool in group.Tools)
						if (tool.Key == toolKey)
							tool.Control = control;
		}

		public void DisableAllTools()
		{
			RibbonMethods.DisableAllTools(ToolBarManager);
		}

		public void IsToolVisible(string toolKey, bool visible)
		{
			RibbonMethods.SetToolVisible(ToolBarManager, toolKey, visible);
		}

		/// <summary>
		/// Actions of the framework itself: "About", "Activation", "Options", "Help", "ResetLayout"
		/// and "Exit" (any case). Other keys are not handled here.
		/// </summary>
		public ExecuteActionResult ExecutePredefinedAction(string actionKey)
		{
			switch (ToolString.ToLower(actionKey))
			{
				case "about":
					using (var about = new FormAbout(m_assembly, this))
						about.ShowDialog(m_form);
					return ExecuteActionResult.Success;
				case "activation":
					using (var activation = new FormActivation(this))
						activation.ShowDialog(m_form);
					return ExecuteActionResult.Success;
				case "options":
					return ActionOpenOptions();
				case "help":
					ManagerHelp.OpenHelp();
					return ExecuteActionResult.Success;
				case "resetlayout":
					ResetLayout();
					return ExecuteActionResult.Success;
				case "exit":
					CloseApplication();
					return ExecuteActionResult.Success;
				default:
					return ExecuteActionResult.NotHandled;
			}
		}
		#endregion

		#region IApplication: contextual tabs and groups
		public void ShowContextualTab(string tabKey)
		{
			m_layout.ShowContextualTab(tabKey);
		}

		public void HideContextualTab(string tabKey)
		{
			m_layout.HideContextualTab(tabKey);
		}

		public void ToggleContextualTab(string tabKey)
		{
			if (m_layout.IsVisibleContextualTab(tabKey))
				m_layout.HideContextualTab(tabKey);
			else
				m_layout.ShowContextualTab(tabKey);
		}

		public bool IsVisibleContextualTab(string tabKey)
		{
			return m_layout.IsVisibleContextualTab(tabKey);
		}

		public void SelectTab(string tabKey)
		{
			RibbonMethods.SelectTab(ToolBarManager, tabKey);
		}

		public void ShowGroup(string tabKey, string groupKey)
		{
			RibbonMethods.ShowHideGroup(ToolBarManager, tabKey, groupKey, true);
		}

		public void HideGroup(string tabKey, string groupKey)
		{
			RibbonMethods.ShowHideGroup(ToolBarManager, tabKey, groupKey, false);
		}

		public void ToggleGroupVisibility(string tabKey, string groupKey)
		{
			RibbonMethods.ToggleGroupVisible(ToolBarManager, tabKey, groupKey);
		}

		public bool IsVisibleGroup(string tabKey, string groupKey)
		{
			return RibbonMethods.IsGroupVisible(ToolBarManager, tabKey, groupKey);
		}

		public void SetGroupDisplayText(string tabKey, string groupKey, string text)
		{
			RibbonMethods.SetGroupDisplayText(ToolBarManager, tabKey, groupKey, text);
		}
		#endregion

		#region IApplication: status bar
		public string StatusBarText
		{
			get { return m_form.UltraStatusBar.Panels["Text"].Text; }
			set { m_form.UltraStatusBar.Panels["Text"].Text = value; }
		}

		public string StatusBarVersionText
		{
			get { return m_form.UltraStatusBar.Panels["Version"].Text; }
			set { m_form.UltraStatusBar.Panels["Version"].Text = value; }
		}

		private bool? m_versionControl;

		/// <summary>
		/// Shown as "Version control: on" or "off"; null shows nothing.
		/// </summary>
		public bool? StatusBarVersionControl
		{
			get { return m_versionControl; }
			set
			{
				m_versionControl = value;
				m_form.UltraStatusBar.Panels["VersionControl"].Text = value == null ? "" : "Version control: " + (value.Value ? "on" : "off");
			}
		}
		#endregion

		#region IApplication: options
		public bool HasOptions
		{
			get { return OptionTabs.Count > 0; }
		}

		public List<IOptionTab> OptionTabs
		{
			get { return m_layout.OptionalTabs; }
		}

		/// <summary>
		/// Shows the options dialog, one page per option tab of the profile; OK applies every page.
		/// Group controls are made from their type names, in the tab's assembly.
		/// </summary>
		public ExecuteActionResult ActionOpenOptions()
		{
			if (!HasOptions)
				return ExecuteActionResult.NotHandled;

			using (var dialog = new Form())
			{
				dialog.Text = "Options";
				dialog.Name = "FormOptions";
				dialog.ClientSize = new Size(760, 500);
				dialog.StartPosition = FormStartPosition.CenterParent;
				dialog.ShowInTaskbar = false;
				dialog.MinimizeBox = false;

				var panel = new OptionsPanel { Name = "optionsPanel", Location = new Point(8, 8), Size = new Size(744, 444), Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right };
				foreach (IOptionTab optionTab in OptionTabs)
				{
					var tab = new OptionsPanel.Tab { Text = optionTab.DisplayName, Title = optionTab.Title, Image = optionTab.Image, Tag = optionTab };
					foreach (IOptionTabGroup group in optionTab.Groups)
						tab.Groups.Add(new OptionsPanel.TabGroup { Title = group.Title, Control = CreateOptionControl(optionTab.Assembly, group.Control) });
					panel.Add(tab);
				}

				var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(590, 464), Size = new Size(75, 24), Anchor = AnchorStyles.Bottom | AnchorStyles.Right, Name = "buttonOK" };
				var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(675, 464), Size = new Size(75, 24), Anchor = AnchorStyles.Bottom | AnchorStyles.Right, Name = "buttonCancel" };
				dialog.Controls.AddRange(new Control[] { panel, ok, cancel });
				dialog.AcceptButton = ok;
				dialog.CancelButton = cancel;
				dialog.Shown += (s, e) => panel.SelectedTabIndex = 0;

				if (dialog.ShowDialog(m_form) != DialogResult.OK)
					return ExecuteActionResult.Cancelled;
				panel.Apply();
				return ExecuteActionResult.Success;
			}
		}

		/// <summary>
		/// The option control of a type name, looked up in the named assembly (or in those already
		/// loaded when it is not found there); null when there is no such control.
		/// </summary>
		private static UserControlEx CreateOptionControl(string assemblyName, string typeName)
		{
			Type type = null;
			try
			{
				if (!string.IsNullOrEmpty(assemblyName))
					type = Assembly.Load(assemblyName).GetType(typeName);
			}
			catch (Exception)
			{
				type = null;
			}
			if (type == null)
			{
				foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				{
					type = a.GetType(typeName);
					if (type != null)
						break;
				}
			}
			if (type == null || !typeof(UserControlEx).IsAssignableFrom(type))
				return null;
			return (UserControlEx)Activator.CreateInstance(type);
		}
		#endregion

		#region IApplication: recent files
		public void UpdateRecentFiles(string[] files)
		{
			m_form.UpdateRecentFiles(files);
		}

		public void CurrentRecentFile(string file)
		{
			m_form.CurrentRecentFile(file);
		}

		public void EnableRecentFiles(bool enable)
		{
			m_form.EnableRecentFiles(enable);
		}
		#endregion

		#region IApplication: documents
		public void OpenDocument(IDocument document)
		{
			if (document == null)
				return;
			document.Init();
			m_form.OpenDocument(document.UIContainerControl as Control, document.Name);
			m_documents.Add(document);
			m_panels.DocumentOpened(document);
		}

		public void CloseDocument(IDocument document)
		{
			if (document == null || !m_documents.Contains(document))
				return;
			document.Close();
			m_documents.Remove(document);
			Form child = document.UIContainerControl as Form;
			if (m_form.IsMdiContainer)
			{
				if (child != null)
					child.Dispose();
			}
			else
			{
				m_form.CloseDocument();
			}
			m_panels.DocumentClosed();
		}

		public void CloseActiveDocument()
		{
			CloseDocument(GetActiveDocument());
		}

		public void CloseAllDocuments()
		{
			foreach (IDocument document in m_documents.ToArray())
				CloseDocument(document);
		}

		public IDocument GetDocument(string name)
		{
			return m_documents.Find(d => d.Name == name);
		}

		public IDocument GetActiveDocument()
		{
			Control active = m_form.GetActiveDocumentControl();
			return active == null ? null : m_documents.Find(d => d.UIContainerControl == active);
		}

		/// <summary>
		/// A tab of a document was closed by the user: the document is closed.
		/// </summary>
		private void OnFormDocumentClosed(object sender, EventArgs e)
		{
			IDocument document = m_documents.Find(d => d.UIContainerControl == sender);
			if (document != null)
				CloseDocument(document);
		}
		#endregion

		#region IApplication: main form events
		public ToolClickedEventHandler OnToolClickedCallback { get; set; }
		public FormClosedEventHandler OnMainFormClosedCallback { get; set; }
		public FormClosingEventHandler OnMainFormClosingCallback { get; set; }
		public EventHandler OnMainFormShownCallback { get; set; }
		#endregion
	}

	/// <summary>
	/// A document shown by the application: a control (a form in a tabbed application) and a name.
	/// </summary>
	public class BaseDocument : IDocument
	{
		private readonly object m_control;

		public BaseDocument(object control, string documentName)
		{
			m_control = control;
			Name = documentName;
		}

		public void Init()
		{
		}

		public void Close()
		{
		}

		public string Name { get; set; }

		public object UIContainerControl
		{
			get { return m_control; }
		}
	}
}
