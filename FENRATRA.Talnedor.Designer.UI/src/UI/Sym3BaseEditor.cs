using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using FENRATRA.SAF;
using FENRATRA.Talnedor.Exceptions;
using FENRATRA.Talnedor.Reports;
using FENRATRA.Talnedor.UI.Forms;
using FENRATRA.UI;
using FENRATRA.Undo;

namespace FENRATRA.Talnedor.UI
{
	/// <summary>
	/// The editor a product (the Designer) builds on: it makes the application window from the
	/// product's ribbon profile, docks the panels, holds the open project and runs the actions
	/// the ribbon, the menus, macros and add-ins ask for. The generic actions (new, open, save,
	/// save as, close, undo, redo, exit, options, about, help) are handled here; the product
	/// handles its own keys in its ExecuteAction and hands the others down.
	/// </summary>
	public abstract partial class Sym3BaseEditor : ISym3BaseEditor
	{
		protected ILogger m_logger;
		protected ISym3Project m_currentProject;
		protected RecentFilesManager m_recentFilesManager;

		private readonly IApplication m_application;
		private readonly ExtensionManager m_extensionManager;
		private bool m_editMode3D;
		private bool m_alwaysDropProductInMiddle = true;
		private bool m_exiting;
		private int m_freezeCount;

		protected Sym3BaseEditor(ILogger logger)
		{
			m_logger = logger ?? new NullLogger();
			m_extensionManager = new ExtensionManager(this);
			LanguageService.Instance.Init(Path.GetFileName(typeof(Sym3BaseEditor).Assembly.Location), "FENRATRA.Talnedor.UI.Properties.Language");

			m_application = FENRATRA.SAF.Factory.CreateApplication(ApplicationXmlProfile, CompanyName, ApplicationProductName, ApplicationResourceManagers, true, false);
			m_application.Initialize(Assembly.GetEntryAssembly() ?? GetType().Assembly, false);
			m_application.Icon = ApplicationIcon;
			m_application.OnToolClickedCallback = OnToolClicked;
			m_application.OnMainFormClosingCallback = OnMainFormClosing;
			m_application.OnMainFormClosedCallback = OnMainFormClosed;
			EditorSettingsManager.Instance.Load(m_application.Settings);

			m_recentFilesManager = new RecentFilesManager(Path.Combine(m_application.UserSettingsPath, "RecentFiles.xml"));
			AddDockablePanels();
			m_application.UpdateRecentFiles(m_recentFilesManager.RecentFiles);
			UpdateApplicationTitle();
			// The main window fills the screen until the user's own layout (read by Show) says otherwise.
			var mainForm = m_application.MainForm as Form;
			if (mainForm != null)
			{
				mainForm.StartPosition = FormStartPosition.Manual;
				mainForm.Bounds = Screen.PrimaryScreen.WorkingArea;
				mainForm.WindowState = FormWindowState.Maximized;
			}
			m_application.Show();
		}

		#region Product
		protected abstract string ApplicationProductName { get; }
		/// <summary>The XML ribbon profile of the product (see FENRATRA.SAF.ManagerLayout).</summary>
		protected abstract string ApplicationXmlProfile { get; }
		protected abstract List<System.Resources.ResourceManager> ApplicationResourceManagers { get; }
		protected abstract Icon ApplicationIcon { get; }
		protected virtual string CompanyName { get { return "FENRATRA"; } }
		public virtual string UpdateUrl { get { return ""; } }
		public virtual string ApplicationOpenFilter { get { return "All Files|*.*"; } }
		public virtual string ApplicationSaveFilter { get { return "All Files|*.*"; } }
		/// <summary>True where the product edits the layout (3D edit mode, drag and drop).</summary>
		protected virtual bool DesignSupportAllowed { get { return false; } }

		/// <summary>A new, empty project of the product, not yet attached.</summary>
		protected abstract ISym3Project CreateProject(DistanceUnit units, bool enableVersionControl = false);
		#endregion

		#region State
		public IVersionInfo Version { get { return new VersionInfo((Assembly.GetEntryAssembly() ?? GetType().Assembly).GetName().Version); } }
		public bool IsLicensed { get { return m_application.IsLicensed; } }
		public IApplication Application { get { return m_application; } }
		/// <summary>The application of the editor (the same as Application).</summary>
		protected IApplication Sym3Application { get { return m_application; } }
		public ISym3Project Project { get { return m_currentProject; } }
		public IBaseProject BaseProject { get { return m_currentProject; } }
		public ILogger Logger { get { return m_logger; } }
		public bool ExperimentalMode { get { return EditorSettingsManager.Instance.ExperimentalMode; } }
		public IExtensionManager ExtensionManager { get { return m_extensionManager; } }
		public IPropertyControlCreator PropertyControlCreator { get; protected set; }
		public bool ReplayRecordingEnabled { get; protected set; }
		public bool IsInEquipmentDragMode { get; set; }

		protected ISimulationContext SimulationContext { get { return m_currentProject == null ? null : m_currentProject.SimulationContext; } }

		/// <summary>Where reports write their files: "Reports" in the product's folder of the user's documents.</summary>
		public string ReportOutputFolder
		{
			get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), m_application.ProductName, "Reports"); }
		}

		public bool EditMode3D
		{
			get { return m_editMode3D; }
			set
			{
				if (m_editMode3D == value)
					return;
				m_editMode3D = value;
				NotifyPropertyChanged("EditMode3D");
			}
		}

		public bool AlwaysDropProductInMiddle
		{
			get { return m_alwaysDropProductInMiddle; }
			set
			{
				if (m_alwaysDropProductInMiddle == value)
					return;
				m_alwaysDropProductInMiddle = value;
				NotifyPropertyChanged("AlwaysDropProductInMiddle");
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;
		public event EventHandler OnProjectClosed;

		protected void NotifyPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
		#endregion

		#region Panels
		public PanelProjectExplorer PanelProjectExplorer { get; protected set; }
		IPanelProjectExplorer ISym3BaseEditor.PanelProjectExplorer { get { return PanelProjectExplorer; } }
		public PanelPropertyEditor PanelPropertyEditor { get; protected set; }
		public PanelMessageViewer PanelMessageViewer { get; protected set; }

		/// <summary>Docks the editor's panels; the product adds its own (calling this first).</summary>
		protected virtual void AddDockablePanels()
		{
		}

		/// <summary>The explorer's selection, double clicks and actions reach the editor.</summary>
		protected void SubscriveProjectExplorerEvents()
		{
			IProjectExplorer explorer = PanelProjectExplorer == null ? null : PanelProjectExplorer.ProjectExplorer;
			if (explorer == null)
				return;
			explorer.OnProjectExplorerSelectionChanged += ProjectExplorer_OnProjectExplorerSelectionChanged;
			explorer.OnProjectExplorerDoubleClicked += ProjectExplorer_OnProjectExplorerDoubleClicked;
			explorer.OnProjectExplorerActionCalled += ProjectExplorer_OnProjectExplorerActionCalled;
		}

		protected virtual void ProjectExplorer_OnProjectExplorerSelectionChanged(List<IBaseObject> items)
		{
			PanelPropertyEditor?.Show(items);
		}

		/// <summary>A double click opens what can be opened (a view, a report).</summary>
		protected virtual void ProjectExplorer_OnProjectExplorerDoubleClicked(object item)
		{
			(item as IApplicationTab)?.Open();
		}

		private void ProjectExplorer_OnProjectExplorerActionCalled(List<IBaseObject> items, string action)
		{
			ExecuteAction(action, null, items);
		}

		/// <summary>The objects selected in the project explorer.</summary>
		protected List<IBaseObject> SelectedItems
		{
			get
			{
				IProjectExplorer explorer = PanelProjectExplorer == null ? null : PanelProjectExplorer.ProjectExplorer;
				return explorer == null ? new List<IBaseObject>() : explorer.SelectedObjects;
			}
		}

		public void UpdatePanelPropertyEditorSelection()
		{
			PanelPropertyEditor?.Show(SelectedItems);
		}

		/// <summary>Makes the creator of the property views (WPF): asked for when the first view is shown.</summary>
		public virtual IPropertyControlCreator CreatePropertyControlCreator()
		{
			return null;
		}

		private IEnumerable<IDockablePanel> Panels
		{
			get { return m_application.DockablePanels ?? new List<IDockablePanel>(); }
		}
		#endregion

		#region Project
		/// <summary>
		/// Makes the project the editor's own and follows its events; the product then shows it
		/// in its panels and views (AttachProjectToUI) once its own document area is made.
		/// </summary>
		public virtual bool AttachProject(IBaseProject project)
		{
			ISym3Project sym3Project = project as ISym3Project;
			if (sym3Project == null)
				return false;
			if (m_currentProject == sym3Project)
				return true;
			m_currentProject = sym3Project;
			SubscribeProjectEvents();
			UpdateApplicationTitle();
			NotifyPropertyChanged("Project");
			return true;
		}

		public virtual bool DetachProject()
		{
			if (m_currentProject == null)
				return false;
			UnSubscribeProjectEvents();
			DetachProjectToUI();
			m_currentProject = null;
			NotifyPropertyChanged("Project");
			return true;
		}

		/// <summary>Every dockable panel that shows a project gets this one, and is enabled.</summary>
		protected virtual void AttachProjectToUI()
		{
			foreach (IDockablePanel panel in Panels)
			{
				(panel.UIControl as IProjectable)?.AttachProject(m_currentProject);
				var control = panel.UIControl as Control;
				if (control != null)
					control.Enabled = true;
			}
			PanelPropertyEditor?.Clear();
			m_application.StatusBarVersionControl = m_currentProject.VersionControl == null ? (bool?)null : m_currentProject.VersionControl.Enabled;
		}

		protected virtual void DetachProjectToUI()
		{
			foreach (IDockablePanel panel in Panels)
			{
				(panel.UIControl as IProjectable)?.DetachProject();
				var control = panel.UIControl as Control;
				if (control != null && panel != PanelMessageViewer)
					control.Enabled = false;
			}
			PanelPropertyEditor?.Clear();
			m_application.StatusBarVersionControl = null;
		}

		protected virtual void SubscribeProjectEvents()
		{
			if (m_currentProject == null)
				return;
			m_currentProject.OnSimulationStateChanged += OnProjectSimulationRunningChanged;
			m_currentProject.PropertyChanged += Project_PropertyChanged;
		}

		protected virtual void UnSubscribeProjectEvents()
		{
			if (m_currentProject == null)
				return;
			m_currentProject.OnSimulationStateChanged -= OnProjectSimulationRunningChanged;
			m_currentProject.PropertyChanged -= Project_PropertyChanged;
		}

		private void Project_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "ModificationState" || e.PropertyName == "Name")
				UpdateApplicationTitle();
		}

		/// <summary>The simulation state is shown in the status bar.</summary>
		protected virtual void OnProjectSimulationRunningChanged(ISym3Project project, SimulationRunningState previousState, DateTime time)
		{
			if (project != null)
				m_application.StatusBarText = project.SimulationStateToString;
		}

		/// <summary>A manager added objects: the editor follows their events.</summary>
		protected void OnObjectsAdded(ICollection value)
		{
			if (value == null)
				return;
			foreach (object obj in value)
				SubscribeObjectEvents(obj);
		}

		/// <summary>Objects about to be removed: the tabs they have open are closed first.</summary>
		protected void OnObjectsRemoving(ICollection value, CancelEventArgs args)
		{
			if (value == null)
				return;
			foreach (object obj in value)
			{
				var tab = obj as IApplicationTab;
				if (tab != null && tab.IsOpened && !tab.Close())
					args.Cancel = true;
			}
		}

		protected void OnObjectsRemoved(ICollection value)
		{
			if (value == null)
				return;
			foreach (object obj in value)
				UnsubscribeObjectEvents(obj);
		}

		protected virtual void SubscribeObjectEvents(object baseObject)
		{
			if (baseObject is IReport)
				SubscribeReportEvents((IReport)baseObject);
		}

		protected virtual void UnsubscribeObjectEvents(object baseObject)
		{
			if (baseObject is IReport)
				UnsubscribeReportEvents((IReport)baseObject);
		}

		protected void SubscribeReportEvents(IReport report)
		{
			var tab = report as IApplicationTab;
			if (tab == null)
				return;
			tab.OnTabOpened += OnReportOpened;
			tab.OnTabClosing += OnReportClosing;
			tab.OnTabClosed += OnReportClosed;
		}

		protected void UnsubscribeReportEvents(IReport report)
		{
			var tab = report as IApplicationTab;
			if (tab == null)
				return;
			tab.OnTabOpened -= OnReportOpened;
			tab.OnTabClosing -= OnReportClosing;
			tab.OnTabClosed -= OnReportClosed;
		}

		protected virtual void OnReportOpened(IApplicationTab tab, object arg)
		{
		}

		protected virtual void OnReportClosing(IApplicationTab tab, object arg)
		{
		}

		protected virtual void OnReportClosed(IApplicationTab tab, object arg)
		{
		}

		/// <summary>
		/// Closes the open project first, asking to save it; false when the user cancelled.
		/// </summary>
		protected bool CheckExistingProject()
		{
			if (m_currentProject == null)
				return true;
			return ActionCloseProject(true) != ExecuteActionResult.ActionCancelByUser;
		}

		/// <summary>The 3D view needs OpenGL: where the options turned 3D off, projects open without rendering.</summary>
		protected void CheckOpenGL()
		{
			if (GraphicsSettings.Current(m_application).Is3dDisabled)
				LogInfo("3D is turned off in the options: the project opens without rendering.");
		}

		public void UpdateApplicationTitle()
		{
			string title = m_application.ProductName;
			if (m_currentProject != null)
			{
				title += " - " + (string.IsNullOrEmpty(m_currentProject.Name) ? "Untitled" : m_currentProject.Name);
				if (m_currentProject.ModificationState != ProjectModificationState.Unmodified)
					title += " *";
			}
			m_application.Title = title;
		}

		/// <summary>The toolbox lists the equipment types of the project attached next.</summary>
		protected void InitEquipmentTypes()
		{
			foreach (PanelToolbox2 toolbox in Panels.Select(p => p.UIControl).OfType<PanelToolbox2>())
				toolbox.Mode = toolbox.Mode;
		}

		/// <summary>A new project gets one simulation script to start from.</summary>
		protected void CreateDefaultSimulationScript(ISym3Project project)
		{
			if (project == null || project.SimulationScripts == null || project.SimulationScripts.Objects.Count > 0)
				return;
			project.SimulationScripts.New();
		}

		/// <summary>A new project gets one layer to put its equipment on.</summary>
		protected void CreateDefaultLayer(ISym3Project project)
		{
			if (project == null || project.Layers == null || project.Layers.Objects.Count > 0)
				return;
			project.Layers.New();
		}

		/// <summary>
		/// A new project gets the colours the conveyor lines and identified products are shown in,
		/// set as the project's line and identification colours.
		/// </summary>
		protected void CreateDefaultColors(ISym3Project project)
		{
			if (project == null || project.Colors == null || project.Colors.Objects.Count > 0)
				return;
			project.LineStoppedColor = NewColor(project, "Line Stopped", Color.Red);
			project.LineRunningForwardColor = NewColor(project, "Line Running Forward", Color.LimeGreen);
			project.LineRunningBackwardColor = NewColor(project, "Line Running Backward", Color.RoyalBlue);
			project.ClearedIdentifiedColor = NewColor(project, "Cleared Identified", Color.Green);
			project.RejectedIdentifiedColor = NewColor(project, "Rejected Identified", Color.Red);
			project.UnknownIdentifiedColor = NewColor(project, "Unknown Identified", Color.Yellow);
			project.TimeoutIdentifiedColor = NewColor(project, "Timeout Identified", Color.Orange);
			project.ClearedUnidentifiedColor = NewColor(project, "Cleared Unidentified", Color.LightGreen);
			project.RejectedUnidentifiedColor = NewColor(project, "Rejected Unidentified", Color.LightPink);
			project.UnknownUnidentifiedColor = NewColor(project, "Unknown Unidentified", Color.LightYellow);
			project.TimeoutUnidentifiedColor = NewColor(project, "Timeout Unidentified", Color.NavajoWhite);
		}

		private static IResourceColor NewColor(ISym3Project project, string name, Color color)
		{
			var resource = project.Colors.New(name) as IResourceColor;
			if (resource != null)
			{
				resource.Name = name;
				resource.PrimaryColor = color;
				resource.SecondaryColor = color;
			}
			return resource;
		}

		/// <summary>A fresh undo history for the project (FENRATRA.Talnedor's UndoRedo), shown in the undo panels.</summary>
		public void InitializeUndoManager(ISym3Project project)
		{
			var undo = new UndoRedo(project);
			undo.LoadSettings(m_application);
			UndoRedo.Instance = undo;
			UndoManager.Instance = undo;
			foreach (PanelUndoHistory panel in Panels.Select(p => p.UIControl).OfType<PanelUndoHistory>())
				panel.Attach(undo);
		}

		/// <summary>Applies the graphics options (the frame rate cap) to the open project.</summary>
		public void UpdateGraphicsSettings()
		{
			if (m_currentProject == null || m_currentProject.Is3dDisable)
				return;
			m_currentProject.SetFrameRateCap(GraphicsSettings.Current(m_application).FrameRateCap);
		}

		/// <summary>Applies the stored simulation options (warp speed) to the open project.</summary>
		public void UpdateSimulationSettings()
		{
			if (m_currentProject == null)
				return;
			decimal? warp = (decimal?)m_application.Settings.LoadValue("SimulationWarpSpeed", typeof(decimal));
			if (warp.HasValue && warp.Value != 0)
				m_currentProject.WarpSpeed = (double)warp.Value;
		}
		#endregion

		#region Actions
		private void OnToolClicked(string toolKey, object param)
		{
			ExecuteAction(toolKey, param, SelectedItems);
		}

		/// <summary>
		/// Runs the generic actions: the product's editor handles its own keys and hands the
		/// others here. Keys are compared without case.
		/// </summary>
		protected virtual ExecuteActionResult ExecuteAction(string action, object param, List<IBaseObject> items)
		{
			if (string.IsNullOrEmpty(action))
				return ExecuteActionResult.ActionError;
			switch (action.ToLower())
			{
				case "newproject":
					return ActionNewProject();
				case "openproject":
					return ActionOpenProject();
				case "listrecentprojects":
					return param is string ? ActionOpenProject((string)param) : ExecuteActionResult.ActionError;
				case "saveproject":
					return ActionSaveProject();
				case "saveprojectas":
					return ActionSaveProjectAs(null);
				case "closeproject":
					return ActionCloseProject(true);
				case "undo":
					return ActionUndo();
				case "redo":
					return ActionRedo();
				case "exit":
					return ActionExitApplication();
				case "options":
					{
						ExecuteActionResult result = ToEditorResult(m_application.ActionOpenOptions());
						UpdateGraphicsSettings();
						return result;
					}
				case "about":
				case "help":
				case "activation":
				case "resetlayout":
					return ToEditorResult(m_application.ExecutePredefinedAction(action));
				default:
					// The ribbon buttons of the dockable panels are handled by the application.
					if (m_application.GetDockablePanel(action) != null)
						return ExecuteActionResult.NotHandled;
					return ExecuteActionResult.NotImplemented;
			}
		}

		/// <summary>The framework's "not handled" is reported as not implemented, as the editors log it.</summary>
		private static ExecuteActionResult ToEditorResult(ExecuteActionResult result)
		{
			return result == ExecuteActionResult.NotHandled ? ExecuteActionResult.NotImplemented : result;
		}

		public virtual ExecuteActionResult ActionNewProject()
		{
			if (!CheckExistingProject())
				return ExecuteActionResult.ActionCancelByUser;
			using (var form = new FormDistanceUnitChoice())
			{
				if (form.ShowDialog(m_application.MainForm) != DialogResult.OK)
					return ExecuteActionResult.ActionCancelByUser;
				return ActionNewProject(form.Unit, form.EnableProjectHistory);
			}
		}

		public virtual ExecuteActionResult ActionNewProject(DistanceUnit units)
		{
			return ActionNewProject(units, false);
		}

		public virtual ExecuteActionResult ActionNewProject(DistanceUnit units, bool enableVersionControl)
		{
			if (!CheckExistingProject())
				return ExecuteActionResult.ActionCancelByUser;
			ISym3Project project = CreateProject(units, enableVersionControl);
			if (project == null)
				return ExecuteActionResult.ActionError;
			InitializeUndoManager(project);
			AttachProject(project);
			return ExecuteActionResult.Ok;
		}

		public ExecuteActionResult ActionOpenProject()
		{
			using (var dialog = new OpenFileDialog { Title = "Open Project File", Filter = ApplicationOpenFilter })
			{
				if (dialog.ShowDialog(m_application.MainForm) != DialogResult.OK)
					return ExecuteActionResult.ActionCancelByUser;
				return ActionOpenProject(dialog.FileName);
			}
		}

		/// <summary>
		/// Reads the project from the file (the project being closed first) and attaches it; the
		/// errors of the read are shown in the message panel. A file that cannot be read throws.
		/// </summary>
		public virtual ExecuteActionResult ActionOpenProject(string fileName)
		{
			if (!CheckExistingProject())
				return ExecuteActionResult.ActionCancelByUser;
			ISym3Project project = CreateProject(DistanceUnit.Metric, false);
			if (project == null)
				return ExecuteActionResult.ActionError;
			var errors = new List<string>();
			try
			{
				Cursor.Current = Cursors.WaitCursor;
				project.Open(fileName, null, ref errors);
			}
			catch (Exception)
			{
				(project as IDisposable)?.Dispose();
				m_recentFilesManager.RemoveFile(fileName);
				m_application.UpdateRecentFiles(m_recentFilesManager.RecentFiles);
				throw;
			}
			finally
			{
				Cursor.Current = Cursors.Default;
			}
			foreach (string error in errors)
				ActionAddUserMessage(LogType.Warn, error);
			InitializeUndoManager(project);
			AttachProject(project);
			UndoManager.Instance.Enabled = true;
			m_recentFilesManager.AddFile(project.FileName);
			m_recentFilesManager.Save();
			m_application.UpdateRecentFiles(m_recentFilesManager.RecentFiles);
			m_application.CurrentRecentFile(project.FileName);
			UpdateApplicationTitle();
			m_logger.Info("Project \"" + fileName + "\" has been opened.");
			return ExecuteActionResult.Ok;
		}

		public virtual ExecuteActionResult ActionSaveProject()
		{
			if (m_currentProject == null)
				throw new Sym3NotApplicableException("Cannot save: No project available.");
			if (string.IsNullOrEmpty(m_currentProject.FileName))
				return ActionSaveProjectAs(null);
			return SaveProjectToFile(m_currentProject.FileName);
		}

		public virtual ExecuteActionResult ActionSaveProjectAs(string fileName = null)
		{
			if (m_currentProject == null)
				throw new Sym3NotApplicableException("Cannot save: No project available.");
			if (string.IsNullOrEmpty(fileName))
			{
				using (var dialog = new SaveFileDialog { Title = "Save Project File", Filter = ApplicationSaveFilter })
				{
					if (dialog.ShowDialog(m_application.MainForm) != DialogResult.OK)
						return ExecuteActionResult.ActionCancelByUser;
					fileName = dialog.FileName;
				}
			}
			return SaveProjectToFile(fileName);
		}

		/// <summary>
		/// Saves the project to the file (asking the commit message first when the project keeps a
		/// version history) and puts the file first in the recent files.
		/// </summary>
		private ExecuteActionResult SaveProjectToFile(string fileName)
		{
			IVersionControl versionControl = m_currentProject.VersionControl;
			if (versionControl != null && versionControl.Enabled)
			{
				string message = versionControl.CommitMessage;
				if (!GetGitCommitMessage(ref message))
					return ExecuteActionResult.ActionCancelByUser;
				versionControl.CommitMessage = message;
			}
			using (var form = new FormSaving { File = fileName, Project = m_currentProject })
			{
				if (form.ShowDialog(m_application.MainForm) != DialogResult.OK)
					return ExecuteActionResult.ActionError;
			}
			m_logger.Info("Project \"" + fileName + "\" has been saved.");
			m_recentFilesManager.AddFile(m_currentProject.FileName);
			m_recentFilesManager.Save();
			m_application.UpdateRecentFiles(m_recentFilesManager.RecentFiles);
			m_application.CurrentRecentFile(m_currentProject.FileName);
			UpdateApplicationTitle();
			return ExecuteActionResult.Ok;
		}

		/// <summary>
		/// Asks for the message the version history keeps with the save; false when the user
		/// cancelled.
		/// </summary>
		public virtual bool GetGitCommitMessage(ref string initialMessage)
		{
			using (var form = new FormCommitMessage { Message = initialMessage })
			{
				if (form.ShowDialog(m_application.MainForm) != DialogResult.OK)
					return false;
				initialMessage = form.Message;
				return true;
			}
		}

		public ExecuteActionResult ActionCloseProject()
		{
			return ActionCloseProject(true);
		}

		/// <summary>
		/// Closes the project: a modified one is offered for saving first (unless askToSave is
		/// false); a running simulation is stopped.
		/// </summary>
		public virtual ExecuteActionResult ActionCloseProject(bool askToSave)
		{
			if (m_currentProject == null)
				return ExecuteActionResult.Ok;
			if (askToSave && m_currentProject.ModificationState != ProjectModificationState.Unmodified)
			{
				DialogResult answer = MessageBox.Show(m_application.MainForm, Properties.Resources.StringAskSaveProject, m_application.ProductName, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
				if (answer == DialogResult.Cancel)
					return ExecuteActionResult.ActionCancelByUser;
				if (answer == DialogResult.Yes && ActionSaveProject() != ExecuteActionResult.Ok)
					return ExecuteActionResult.ActionCancelByUser;
			}
			ISym3Project project = m_currentProject;
			if (project.SimulationState != SimulationRunningState.Stopped)
				project.StopSimulation(true);
			DetachProject();
			if (UndoManager.Instance != null)
				UndoManager.Instance.ResetHistory();
			(project as IDisposable)?.Dispose();
			UpdateApplicationTitle();
			OnProjectClosed?.Invoke(this, EventArgs.Empty);
			return ExecuteActionResult.Ok;
		}

		/// <summary>Closes the project (asking to save it) and then the application.</summary>
		public virtual ExecuteActionResult ActionExitApplication()
		{
			if (ActionCloseProject(true) == ExecuteActionResult.ActionCancelByUser)
				return ExecuteActionResult.ActionCancelByUser;
			m_exiting = true;
			m_application.CloseApplication();
			return ExecuteActionResult.Ok;
		}

		private void OnMainFormClosing(object sender, FormClosingEventArgs e)
		{
			if (m_exiting || m_currentProject == null)
				return;
			if (ActionCloseProject(true) == ExecuteActionResult.ActionCancelByUser)
				e.Cancel = true;
		}

		private void OnMainFormClosed(object sender, FormClosedEventArgs e)
		{
			System.Windows.Forms.Application.Exit();
		}

		public ExecuteActionResult ActionUndo()
		{
			if (UndoManager.Instance == null || !UndoManager.Instance.Enabled)
				return ExecuteActionResult.ActionError;
			UndoManager.Instance.Undo();
			PanelPropertyEditor?.Show(PanelPropertyEditor.SelectedObjects);
			return ExecuteActionResult.Ok;
		}

		public ExecuteActionResult ActionRedo()
		{
			if (UndoManager.Instance == null || !UndoManager.Instance.Enabled)
				return ExecuteActionResult.ActionError;
			UndoManager.Instance.Redo();
			PanelPropertyEditor?.Show(PanelPropertyEditor.SelectedObjects);
			return ExecuteActionResult.Ok;
		}

		public ExecuteActionResult ActionUndoTo(int id)
		{
			var undo = UndoManager.Instance as UndoRedo;
			if (undo == null || !undo.Enabled)
				return ExecuteActionResult.ActionError;
			undo.UndoTo(id);
			PanelPropertyEditor?.Show(PanelPropertyEditor.SelectedObjects);
			return ExecuteActionResult.Ok;
		}

		public ExecuteActionResult ActionRedoTo(int id)
		{
			var undo = UndoManager.Instance as UndoRedo;
			if (undo == null || !undo.Enabled)
				return ExecuteActionResult.ActionError;
			undo.RedoTo(id);
			PanelPropertyEditor?.Show(PanelPropertyEditor.SelectedObjects);
			return ExecuteActionResult.Ok;
		}

		/// <summary>Ctrl+Z and Ctrl+Y (or Ctrl+Shift+Z) in the WPF views undo and redo.</summary>
		public void UndoKeyDownHandler(object sender, EventArgs keyEventArgs)
		{
			WpfUndoKey(keyEventArgs);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void WpfUndoKey(EventArgs args)
		{
			var key = args as System.Windows.Input.KeyEventArgs;
			if (key == null || (System.Windows.Input.Keyboard.Modifiers & System.Windows.Input.ModifierKeys.Control) == 0)
				return;
			bool shift = (System.Windows.Input.Keyboard.Modifiers & System.Windows.Input.ModifierKeys.Shift) != 0;
			if (key.Key == System.Windows.Input.Key.Z && !shift)
				ActionUndo();
			else if (key.Key == System.Windows.Input.Key.Y || (key.Key == System.Windows.Input.Key.Z && shift))
				ActionRedo();
			else
				return;
			key.Handled = true;
		}

		/// <summary>Runs the JavaScript file as a macro (with Editor, Project and Caller set).</summary>
		public ExecuteActionResult ActionExecuteMacroFile(string fileName)
		{
			if (!File.Exists(fileName))
				throw new Sym3NotApplicableException("Cannot execute macro: file \"" + fileName + "\" not found.");
			var macro = new ActionExecuteMacro { Macro = File.ReadAllText(fileName) };
			macro.Execute(this, this, m_currentProject);
			return ExecuteActionResult.Ok;
		}

		public ExecuteActionResult ActionAddUserMessage(LogType type, string text)
		{
			PanelMessageViewer?.AddMessage(type, text);
			switch (type)
			{
				case LogType.Debug: m_logger.Debug(text); break;
				case LogType.Warn: m_logger.Warn(text); break;
				case LogType.Error: m_logger.Error(text); break;
				case LogType.Fatal: m_logger.Fatal(text); break;
				default: m_logger.Info(text); break;
			}
			return ExecuteActionResult.Ok;
		}

		public void LogDebug(string text) { m_logger.Debug(text); }
		public void LogInfo(string text) { m_logger.Info(text); }
		public void LogWarn(string text) { m_logger.Warn(text); }
		public void LogError(string text) { m_logger.Error(text); }

		/// <summary>Stops redrawing the explorer and the main window until the matching UnfreezeUI.</summary>
		public void FreezeUI()
		{
			if (m_freezeCount++ > 0)
				return;
			PanelProjectExplorer?.ProjectExplorer.Freeze();
			(m_application.MainForm as Control)?.SuspendLayout();
		}

		public void UnfreezeUI()
		{
			if (m_freezeCount == 0 || --m_freezeCount > 0)
				return;
			PanelProjectExplorer?.ProjectExplorer.UnFreeze();
			(m_application.MainForm as Control)?.ResumeLayout();
		}

		public ExecuteActionResult ActionEnable3DRendering(bool enable)
		{
			if (m_currentProject == null)
				throw new Sym3NotApplicableException("Cannot enable rendering: No project available.");
			m_currentProject.IsRenderingEnabled = enable;
			return ExecuteActionResult.Ok;
		}

		public ExecuteActionResult ActionEnable3DEditMode(bool value)
		{
			if (!DesignSupportAllowed)
				return ExecuteActionResult.NotImplemented;
			EditMode3D = value;
			return ExecuteActionResult.Ok;
		}

		/// <summary>Selects the equipment in the project explorer and shows its properties.</summary>
		public virtual ExecuteActionResult ActionLocateEquipment(ref List<IBaseObject> items)
		{
			return ActionLocateObjectInProjectExplorer(items);
		}

		public ExecuteActionResult ActionLocateObjectInProjectExplorer(List<IBaseObject> objects)
		{
			if (PanelProjectExplorer == null || objects == null || objects.Count == 0)
				return ExecuteActionResult.ActionError;
			PanelProjectExplorer.ProjectExplorer.Select(objects[0], true);
			PanelPropertyEditor?.Show(objects);
			return ExecuteActionResult.Ok;
		}

		public ExecuteActionResult ActionOpenPropertyPanel(bool open)
		{
			return TogglePanel(PanelPropertyEditor, open);
		}

		public ExecuteActionResult ActionOpenProjectExplorer(bool open)
		{
			return TogglePanel(PanelProjectExplorer, open);
		}

		private ExecuteActionResult TogglePanel(IDockablePanel panel, bool open)
		{
			if (panel == null)
				return ExecuteActionResult.ActionError;
			if (open)
				m_application.OpenDockablePanel(panel.Key);
			else
				m_application.CloseDockablePanel(panel.Key);
			return ExecuteActionResult.Ok;
		}

		public virtual ExecuteActionResult ActionTest(int param)
		{
			return m_currentProject == null ? ExecuteActionResult.ActionError : ExecuteActionResult.Ok;
		}
		#endregion
	}
}
