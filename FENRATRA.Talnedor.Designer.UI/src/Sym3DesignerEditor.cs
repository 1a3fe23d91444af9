/*
 * Provides the desktop editor for the Designer product. It adds designer-only work to the shared
 * base editor: license checks before new, save and save-as, dockable panels and add-ins, 3D view
 * tabs, simulation start, stop and time-warp commands, and importing product schedules from Excel
 * workbooks. User commands enter through ExecuteAction, which maps lower-cased action names to the
 * Action* methods and passes unknown names to the base editor and then to each add-in's ribbon.
 * Attaching a project creates the designer UI object and a status-bar timer. Closing the project
 * disposes both, so the next attach builds them again. The simulation methods keep the global undo
 * manager off while a simulation runs and turn it back on when it stops.
 */
using FENRATRA;
using FENRATRA.Resources;
using FENRATRA.SAF;
using FENRATRA.Talnedor;
using FENRATRA.Talnedor.Designer.UI.Forms;
using FENRATRA.Talnedor.Equipment;
using FENRATRA.Talnedor.Reports;
using FENRATRA.Talnedor.UI;
using FENRATRA.Talnedor.UI.Forms;
using FENRATRA.Talnedor.UI.WPF;
using FENRATRA.UI;
using Infragistics.Win.UltraWinToolbars;
using Microsoft.Office.Interop.Excel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using System.Windows.Forms;
// The core names this exception Sym3NotApplicableException.
using Sym3ActionNotApplicable = FENRATRA.Talnedor.Exceptions.Sym3NotApplicableException;
// FENRATRA.Talnedor.Equipment has a Path of its own.
using Path = System.IO.Path;

namespace FENRATRA.Talnedor.Designer.UI
{
	/// <summary>
	/// Editor for the Designer product, built on Sym3BaseEditor. Its designer UI object and
	/// status-bar timer exist only while a project is attached. Its panels exist once
	/// AddDockablePanels has run.
	/// </summary>
	public class Sym3DesignerEditor : Sym3BaseEditor, ISym3DesignerEditor
	{
		
		/// <summary>
		/// One column of an imported schedule worksheet, filled row by row. It is a struct, so the
		/// importer reads an entry from its dictionary, changes the copy and writes it back under
		/// the same column index; changing the read copy alone would be lost.
		/// </summary>
		private struct ProductScheduleStruct
		{
			public string name;

			public bool enable;

			/// <summary>
			/// 0 when the worksheet cell reads "randomised" (any case), otherwise 1.
			/// </summary>
			public int orientation;

			public string shape;

			/// <summary>
			/// Identifiers of the equipment named in the "entry points" row; names that match no
			/// equipment are dropped.
			/// </summary>
			public List<long> entrys;

			public string destination;

			/// <summary>
			/// Periods built from the worksheet's time rows. While a period is open,
			/// ProductInterval holds the product count read from the cell. Once the next time row
			/// closes it, ProductInterval holds ticks per product.
			/// </summary>
			public List<IProductSchedulePeriod> periods;

			/// <summary>
			/// Sum of the product counts of every closed period that had a count above zero.
			/// </summary>
			public double totalProducts;

			/// <summary>
			/// Dimension limits stay null unless their row parses as a number; a parsed value is
			/// stored multiplied by 100.
			/// </summary>
			public double? minHeight;

			public double? maxHeight;

			public double? minWidth;

			public double? maxWidth;

			public double? minLength;

			public double? maxLength;
		}

		[DllImport("user32.dll")]
		public static extern bool ShowWindowAsync(HandleRef hWnd, int nCmdShow);

		[DllImport("user32.dll")]
		public static extern bool SetForegroundWindow(IntPtr WindowHandle);

		/// <summary>
		/// Designer UI built in AttachProject and disposed in ActionCloseProject; null while no
		/// project is attached.
		/// </summary>
		protected IDesignerUI m_currentDesignerProjectUI;

		/// <summary>
		/// Refreshes the status-bar simulation time. It is created on attach, started when the
		/// simulation runs, stopped on pause, and its interval follows the warp speed.
		/// </summary>
		protected System.Windows.Forms.Timer m_updateSimTimeTimer;

		public const int SW_RESTORE = 9;

		/// <summary>
		/// Set only while ActionCloseAllView3D removes every view, so OnViewClosing does not ask
		/// about each view on its own.
		/// </summary>
		private bool forceCloseAllView3D;
		/// <summary>
		/// Add-ins created by LoadAddIns. ExecuteAction hands unhandled actions to their ribbons in
		/// this list's order.
		/// </summary>
		private readonly List<IAddIn> m_addIns = new List<IAddIn>();

		/// <summary>
		/// Same object as base.Project, exposed under the designer interface.
		/// </summary>
		public ISym3Project DesignerProject => base.Project;

		public PanelDivertRule PanelDivertRule { get; set; }

		public PanelHandlerGroup PanelHandlerGroup { get; set; }

		public PanelOperatorGroup PanelOperatorGroup { get; set; }

		public PanelProductSchedule PanelProductSchedule { get; set; }

		public FENRATRA.Talnedor.UI.PanelColorManager PanelColorManager { get; set; }

		public FENRATRA.Talnedor.UI.PanelVersionControl PanelVersionControl { get; set; }

		public FENRATRA.Talnedor.UI.PanelUndoHistory PanelUndoRedo { get; set; }

		public FENRATRA.Talnedor.UI.PanelToolbox2 PanelToolbox { get; set; }

		public Sym3DesignerEditor(ILogger logger)
			: base(logger)
		{
		}

		/// <summary>
		/// Raises an already running process's main window. A null process does nothing.
		/// </summary>
		private static void BringProcessWindowToFront(Process process)
		{
			if (process == null)
			{
				return;
			}
			IntPtr handle = IntPtr.Zero;
			// The main window handle is read from the process; a process with no main window gives
			// IntPtr.Zero here.
			handle = process.MainWindowHandle;
			// SW_RESTORE un-minimises the window before bringing it to the foreground.
			ShowWindowAsync(new HandleRef(null, handle), SW_RESTORE);
			SetForegroundWindow(process.MainWindowHandle);
		}

		/// <summary>
		/// Saves the current project to a chosen or given file. With version control on, the user
		/// first edits the commit message, and cancelling that or the file dialog returns
		/// ActionCancelByUser. The FormSaving dialog performs the write; a result other than OK
		/// returns ActionError.
		/// </summary>
		public ExecuteActionResult SaveProjectAs(string fileName = null)
		{
			if (m_currentProject == null)
			{
				// No project means there is nothing to save, so this throws rather than returning
				// a result.
				throw new Sym3ActionNotApplicable("Cannot save: No project available.");
			}
			if (m_currentProject.VersionControl.Enabled)
			{
				// The current commit message is the starting text; GetGitCommitMessage may change
				// it through the ref parameter.
				string text = m_currentProject.VersionControl.CommitMessage;
				if (!GetGitCommitMessage(ref text))
				{
					return ExecuteActionResult.ActionCancelByUser;
				}
				m_currentProject.VersionControl.CommitMessage = text;
			}
			string filePath;
			// Null or empty fileName asks the user; any other value is used as the path without a
			// dialog.
			if (string.IsNullOrEmpty(fileName))
			{
				SaveFileDialog saveFileDialog = new SaveFileDialog();
				saveFileDialog.Title = "Save Project File";
				saveFileDialog.Filter = ApplicationSaveFilter;
				if (saveFileDialog.ShowDialog() != DialogResult.OK)
				{
					return ExecuteActionResult.ActionCancelByUser;
				}
				filePath = saveFileDialog.FileName;
			}
			else
			{
				filePath = fileName;
			}
			// Slot 1 of the shared execution timer measures the save; Stop returns the
			// elapsed-time text that goes into the log line.
			ToolExecutingTime.Instance.Start(1);
			if (new FormSaving
			{
				File = filePath,
				Project = m_currentProject
			}.ShowDialog() != DialogResult.OK)
			{
				return ExecuteActionResult.ActionError;
			}
			string arg = ToolExecutingTime.Instance.Stop(1);
			m_logger.Info("Project \"{0}\" has been saved in {1}", new object[2] { filePath, arg });
			// The recent-files entry uses the project's FileName after saving, which is then
			// pushed to the application's recent-files list and marked current.
			m_recentFilesManager.AddFile(m_currentProject.FileName);
			m_recentFilesManager.Save();
			base.Sym3Application.UpdateRecentFiles(m_recentFilesManager.RecentFiles);
			base.Sym3Application.CurrentRecentFile(m_currentProject.FileName);
			UpdateApplicationTitle();
			return ExecuteActionResult.Ok;
		}

		protected override string ApplicationProductName => "Talnedor Designer";

		protected override string ApplicationXmlProfile => global::FENRATRA.Talnedor.Designer.UI.Properties.Resources.designer_app;

		protected override List<System.Resources.ResourceManager> ApplicationResourceManagers => new List<System.Resources.ResourceManager>
	{
		global::FENRATRA.Talnedor.Designer.UI.Properties.Resources.ResourceManager,
		global::FENRATRA.Talnedor.UI.Properties.Resources.ResourceManager
	};

		protected override Icon ApplicationIcon => global::FENRATRA.Talnedor.Designer.UI.Properties.Resources.IconDesigner;

		/// <summary>
		/// The setup address is built from the running platform target, so each platform reads its
		/// own setup file.
		/// </summary>
		public override string UpdateUrl => "http://support.vendor.example/s3d_" + ToolApplication.PlatformTarget + "_setup.xml";

		/// <summary>
		/// Creates a designer project with a simulation context. Returns null if the factory result
		/// is not a Sym3BaseProject. Version control is enabled before Init, and the license flag
		/// and the 3D-disabled graphics setting are applied before the project is used.
		/// </summary>
		protected override ISym3Project CreateProject(DistanceUnit units, bool enableVersionControl = false)
		{
			Sym3BaseProject sym3BaseProject = FENRATRA.Talnedor.Factory.CreateDesignerProject(units, createSimulationContext: true) as Sym3BaseProject;
			if (sym3BaseProject == null)
			{
				return null;
			}
			if (enableVersionControl)
			{
				sym3BaseProject.VersionControl.Enable();
			}
			((Sym3DesignerProject)sym3BaseProject).IsLicensed = base.IsLicensed;
			sym3BaseProject.Init(FENRATRA.Talnedor.UI.GraphicsSettings.Current(base.Application).Is3dDisabled, base.ExperimentalMode);
			return sym3BaseProject;
		}

		/// <summary>
		/// Opening accepts both Designer (.s3d) and Integrator (.s3i) files, while saving below
		/// only offers .s3d.
		/// </summary>
		public override string ApplicationOpenFilter => "Talnedor Designer Files (*.s3d)|*.s3d|Talnedor Integrator Files (*.s3i)|*.s3i|Talnedor Integrator and Designer Files (*.s3i, *.s3d)|*.s3i;*.s3d|All Files|*.*";

		public override string ApplicationSaveFilter => "Talnedor Designer Files (*.s3d)|*.s3d";

		protected override bool DesignSupportAllowed => true;

		/// <summary>
		/// A running or paused simulation is stopped before the base exit logic runs.
		/// </summary>
		public override ExecuteActionResult ActionExitApplication()
		{
			if (DesignerProject != null && DesignerProject.SimulationState != SimulationRunningState.Stopped)
			{
				DesignerProject.StopSimulation(true);
			}
			return base.ActionExitApplication();
		}

		/// <summary>
		/// Creates a new project after license checks, a check on the open project, and a
		/// unit-choice dialog. An unlicensed editor returns ProductNotLicensed. Declining to close
		/// the current project or cancelling the dialog returns ActionCancelByUser.
		/// </summary>
		public override ExecuteActionResult ActionNewProject()
		{
			if (!base.IsLicensed)
			{
				return ExecuteActionResult.ProductNotLicensed;
			}
			// The extra license audit runs only when the application's product name is "Talnedor
			// Designer", ignoring case. Other product names skip straight to the project check.
			if (string.Compare(base.Application.ProductName, "Talnedor Designer", ignoreCase: true) == 0)
			{
				bool flag = false;
				try
				{
					Bcsl46Wrapper instance = Bcsl46Wrapper.Instance;
					// First check: audit through Bcsl46Wrapper, then Check_Flags with a
					// required-flags value of 0. Any exception is logged and counts as a failed
					// check.
					flag = instance.Audit_License(out var _);
					long flags_Required = 0L;
					if (flag && !instance.Check_Flags(flags_Required))
					{
						flag = false;
					}
				}
				catch (Exception ex)
				{
					Logger.Error(ex.Message);
					flag = false;
				}
				try
				{
					if (!flag)
					{
						// Second check, tried only when the first failed. If it also fails or
						// throws, the product counts as unlicensed and the action throws.
						flag = new ToolProductActivation().Audit_Licence(out var _);
					}
				}
				catch (Exception ex2)
				{
					Logger.Error(ex2.Message);
					flag = false;
				}
				if (!flag)
				{
					throw new Sym3ActionNotApplicable("Cannot create new project: Product not licensed. Please activate the product from the help menu.");
				}
			}
			// CheckExistingProject returning false means the user kept the open project, so
			// nothing is created.
			if (!CheckExistingProject())
			{
				return ExecuteActionResult.ActionCancelByUser;
			}
			CheckOpenGL();
			FormDistanceUnitChoice formDistanceUnitChoice = new FormDistanceUnitChoice
			{
				EnableProjectHistory = ((bool?)base.Application.Settings.LoadValue("VersionControlEnabled", typeof(bool))).GetValueOrDefault()
			};
			if (formDistanceUnitChoice.ShowDialog() == DialogResult.OK)
			{
				// The chosen unit and history flag create the project, and InitializeProject fills
				// in its defaults and attaches it.
				return InitializeProject(CreateProject(formDistanceUnitChoice.Unit, formDistanceUnitChoice.EnableProjectHistory));
			}
			return ExecuteActionResult.ActionCancelByUser;
		}

		/// <summary>
		/// Overload without a dialog; version control stays off.
		/// </summary>
		public override ExecuteActionResult ActionNewProject(DistanceUnit units)
		{
			return ActionNewProject(units, false);
		}

		/// <summary>
		/// Same license and project checks as the dialog version, but the unit and version-control
		/// flag come from the caller and no dialog is shown.
		/// </summary>
		public override ExecuteActionResult ActionNewProject(DistanceUnit units, bool enableVersionControl)
		{
			if (!base.IsLicensed)
			{
				return ExecuteActionResult.ProductNotLicensed;
			}
			if (string.Compare(base.Application.ProductName, "Talnedor Designer", ignoreCase: true) == 0)
			{
				bool flag = false;
				try
				{
					Bcsl46Wrapper instance = Bcsl46Wrapper.Instance;
					flag = instance.Audit_License(out var _);
					long flags_Required = 0L;
					if (flag && !instance.Check_Flags(flags_Required))
					{
						flag = false;
					}
				}
				catch (Exception ex)
				{
					Logger.Error(ex.Message);
					flag = false;
				}
				try
				{
					if (!flag)
					{
						flag = new ToolProductActivation().Audit_Licence(out var _);
					}
				}
				catch (Exception ex2)
				{
					Logger.Error(ex2.Message);
					flag = false;
				}
				if (!flag)
				{
					throw new Sym3ActionNotApplicable("Cannot create new project: Product not licensed. Please activate the product from the help menu.");
				}
			}
			if (!CheckExistingProject())
			{
				return ExecuteActionResult.ActionCancelByUser;
			}
			CheckOpenGL();
			return InitializeProject(CreateProject(units, enableVersionControl));
		}

		/// <summary>
		/// Opens a project through the base editor after the same check on the open project. A
		/// successfully opened project whose script collection exists but is empty gets a default
		/// simulation script.
		/// </summary>
		public override ExecuteActionResult ActionOpenProject(string fileName)
		{
			if (!CheckExistingProject())
			{
				return ExecuteActionResult.ActionCancelByUser;
			}
			CheckOpenGL();
			ExecuteActionResult result = base.ActionOpenProject(fileName);
			if (result == ExecuteActionResult.Ok && m_currentProject != null && m_currentProject.SimulationScripts != null && m_currentProject.SimulationScripts.Count == 0)
			{
				CreateDefaultSimulationScript(m_currentProject);
			}
			return result;
		}

		/// <summary>
		/// Runs the product-name license audit and then the base save. Unlike save-as, there is no
		/// IsLicensed check before it.
		/// </summary>
		public override ExecuteActionResult ActionSaveProject()
		{
			if (string.Compare(base.Application.ProductName, "Talnedor Designer", ignoreCase: true) == 0)
			{
				bool flag = false;
				try
				{
					Bcsl46Wrapper instance = Bcsl46Wrapper.Instance;
					flag = instance.Audit_License(out var _);
					long flags_Required = 0L;
					if (flag && !instance.Check_Flags(flags_Required))
					{
						flag = false;
					}
				}
				catch (Exception ex)
				{
					Logger.Error(ex.Message);
					flag = false;
				}
				try
				{
					if (!flag)
					{
						flag = new ToolProductActivation().Audit_Licence(out var _);
					}
				}
				catch (Exception ex2)
				{
					Logger.Error(ex2.Message);
					flag = false;
				}
				if (!flag)
				{
					throw new Sym3ActionNotApplicable("Cannot save : Product not licensed. Please activate the product from the help menu.");
				}
			}
			return base.ActionSaveProject();
		}

		/// <summary>
		/// Checks IsLicensed and the product-name audit, then always shows the file dialog, because
		/// null is passed on to SaveProjectAs.
		/// </summary>
		public override ExecuteActionResult ActionSaveProjectAs(string fileName = null)
		{
			if (!base.IsLicensed)
			{
				return ExecuteActionResult.ProductNotLicensed;
			}
			if (string.Compare(base.Application.ProductName, "Talnedor Designer", ignoreCase: true) == 0)
			{
				bool flag = false;
				try
				{
					Bcsl46Wrapper instance = Bcsl46Wrapper.Instance;
					flag = instance.Audit_License(out var _);
					long flags_Required = 0L;
					if (flag && !instance.Check_Flags(flags_Required))
					{
						flag = false;
					}
				}
				catch (Exception ex)
				{
					Logger.Error(ex.Message);
					flag = false;
				}
				try
				{
					if (!flag)
					{
						flag = new ToolProductActivation().Audit_Licence(out var _);
					}
				}
				catch (Exception ex2)
				{
					Logger.Error(ex2.Message);
					flag = false;
				}
				if (!flag)
				{
					throw new Sym3ActionNotApplicable("Cannot save as: Product not licensed. Please activate the product from the help menu.");
				}
			}
			return SaveProjectAs(null);
		}

		/// <summary>
		/// Closes through the base editor. Unless the user cancelled, it then disposes the designer
		/// UI and drops the timer so the next AttachProject creates new ones.
		/// </summary>
		public override ExecuteActionResult ActionCloseProject(bool askToSave)
		{
			ExecuteActionResult executeActionResult = base.ActionCloseProject(askToSave);
			if (executeActionResult == ExecuteActionResult.ActionCancelByUser)
			{
				return executeActionResult;
			}
			if (m_currentDesignerProjectUI != null)
			{
				m_currentDesignerProjectUI.Dispose();
				m_currentDesignerProjectUI = null;
			}
			if (m_updateSimTimeTimer != null)
			{
				m_updateSimTimeTimer.Stop();
				m_updateSimTimeTimer = null;
			}
			return executeActionResult;
		}

		/// <summary>
		/// Attaches the project through the base editor and then builds the designer UI once. If a
		/// designer UI already exists, it returns true without building another timer. The new
		/// timer ticks every 1000 ms but is only started when the simulation enters Running.
		/// </summary>
		public override bool AttachProject(IBaseProject project)
		{
			if (!base.AttachProject(project))
			{
				return false;
			}
			if (m_currentDesignerProjectUI != null)
			{
				return true;
			}
			m_currentDesignerProjectUI = Factory.CreateDesignerUI(this);
			// AttachProjectToUI needs m_currentDesignerProjectUI set first, because opening views
			// creates tabs through it.
			AttachProjectToUI();
			if (DesignerProject != null)
			{
				DesignerProject.IsRenderingEnabled = true;
			}
			m_updateSimTimeTimer = new System.Windows.Forms.Timer();
			m_updateSimTimeTimer.Tick += UpdateSimTimeTimer_Tick;
			m_updateSimTimeTimer.Interval = 1000;
			return true;
		}

		protected override void ProjectExplorer_OnProjectExplorerSelectionChanged(List<IBaseObject> items)
		{
			base.ProjectExplorer_OnProjectExplorerSelectionChanged(items);
		}

		/// <summary>
		/// Returns the first view in the project whose type is VirtualReality, or null if none
		/// exists or the project or its views are missing. Each view object is treated as an
		/// IView3D.
		/// </summary>
		private IView3D GetVirtualRealityView()
		{
			if (DesignerProject != null && DesignerProject.Views != null)
			{
				foreach (IBaseObject @object in DesignerProject.Views)
				{
					IView3D view3D = @object as IView3D;
					if (view3D.ViewType == View3DType.VirtualReality)
					{
						return view3D;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Central dispatcher for ribbon actions. Empty names return ActionError. Names are matched
		/// lower-cased, so "StartSimulation" and "startsimulation" run the same case. Exceptions
		/// are shown to the user and logged, and the result is then whatever was set before the
		/// throw. Slot 3 of the execution timer times each action and is removed whatever happens.
		/// </summary>
		protected override ExecuteActionResult ExecuteAction(string action, object param, List<IBaseObject> items)
		{
			if (string.IsNullOrEmpty(action))
			{
				return ExecuteActionResult.ActionError;
			}
			ExecuteActionResult executeActionResult = ExecuteActionResult.ActionError;
			string text = null;
			try
			{
				ToolExecutingTime.Instance.Start(3);
				switch (action.ToLower())
				{
				case "startsimulation":
					executeActionResult = ActionStartSimulation();
					break;
				case "record":
					executeActionResult = ActionStartSimulationAndRecord();
					break;
				case "recordat":
					executeActionResult = ActionStartSimulationAndRecordAt();
					break;
				case "startsimulationat":
					executeActionResult = ActionStartSimulationAt();
					break;
				case "stopsimulation":
					executeActionResult = ActionStopSimulation();
					break;
				case "pauseresumesimulation":
					executeActionResult = ActionPauseResumeSimulation();
					break;
				case "replaytool":
					executeActionResult = ActionShowReplay();
					break;
				case "timerunthrough":
					executeActionResult = ActionRunThrough();
					break;
				case "timerealtime":
					executeActionResult = ActionRealTime();
					break;
				case "timewarptime":
					// Each press of the time-warp tool adds 2 to the current speed. For example,
					// 1.0 becomes 3.0, which sets the status timer to 333 ms.
					executeActionResult = ActionTimeWarp(DesignerProject.WarpSpeed + 2.0);
					break;
				case "newview3d":
					ActionNewView3D();
					break;
				case "toggleview3d_virtualreality":
					ActionToggleView3DVirtualReality();
					break;
				case "closeallview3d":
					ActionCloseAllView3D();
					break;
				case "explorereditcolors":
					ActionOpenColorManager();
					break;
				case "explorerlocate":
					ActionLocateEquipment(ref items);
					break;
				case "productdelete":
					ActionDeleteAllProduct();
					break;
				case "importproductschedules":
					ActionImportSchedules();
					break;
				default:
					executeActionResult = base.ExecuteAction(action, param, items);
					// An action the editor does not know goes to the add-ins' ribbons.
					foreach (IAddIn addIn in m_addIns)
						if (executeActionResult == ExecuteActionResult.NotImplemented && addIn.AddInRibbon != null)
							executeActionResult = addIn.AddInRibbon.ExecuteAction(action, param, items);
					break;
				}
				// Reached only without an exception, so the result is logged only for actions that
				// finished.
				text = ToolExecutingTime.Instance.Stop(3);
			}
			catch (Exception ex)
			{
				TextManager.Current.ShowExceptionMessage(ex);
				if (ex is TargetInvocationException)
				{
					// Reflection-invoked actions wrap the real error, so the inner exception's
					// message is logged instead.
					Logger.Error(ex.InnerException.Message);
				}
				else
				{
					Logger.Error(ex.Message);
				}
			}
			// Only cancelled, not-implemented and Ok results get a log line; other results are
			// returned without one.
			if (text != null)
			{
				if (executeActionResult == ExecuteActionResult.ActionCancelByUser)
				{
					Logger.Info("Action '{0}' has been cancelled.", new object[1] { action });
				}
				else if (executeActionResult == ExecuteActionResult.NotImplemented)
				{
					Logger.Info("Action '{0}' has not been executed - Not implemented.", new object[1] { action });
				}
				else if (executeActionResult == ExecuteActionResult.Ok)
				{
					Logger.Info("Action '{0}' has been executed successfully in {1}.", new object[2] { action, text });
				}
			}
			ToolExecutingTime.Instance.Remove(3);
			return executeActionResult;
		}

		/// <summary>
		/// Creates the project explorer panel disabled, docks it, and hooks its events. It is
		/// virtual so a subclass can supply a different explorer.
		/// </summary>
		protected virtual void AddProjectExplorerPanel()
		{
			base.PanelProjectExplorer = new FENRATRA.Talnedor.UI.PanelProjectExplorer(this);
			base.PanelProjectExplorer.Enabled = false;
			base.Sym3Application.AddDockablePanel(base.PanelProjectExplorer);
			SubscriveProjectExplorerEvents();
		}

		/// <summary>
		/// Builds every designer panel between a layout suspend and resume, so docking happens in
		/// one pass. Panels that need a project start disabled. The message viewer starts enabled
		/// so messages show before a project exists. Add-ins are loaded last, inside the suspended
		/// layout, so any panels they add are docked in the same pass.
		/// </summary>
		protected override void AddDockablePanels()
		{
			base.Sym3Application.SuspendDockablePanelLayout();
			base.AddDockablePanels();
			AddProjectExplorerPanel();
			PanelToolbox = new FENRATRA.Talnedor.UI.PanelToolbox2(this);
			PanelToolbox.Enabled = false;
			PanelToolbox.Mode = ToolboxMode.Component3d;
			base.Sym3Application.AddDockablePanel(PanelToolbox);
			// The property views are WPF: their creator and holder are made when the panel first
			// shows a selection, so that starting the editor loads nothing of WPF.
			base.PanelPropertyEditor = new FENRATRA.Talnedor.UI.PanelPropertyEditor(this, () => new UserControlPropertiesHolder(base.Project, base.PropertyControlCreator = CreatePropertyControlCreator()));
			base.PanelPropertyEditor.Enabled = false;
			base.Sym3Application.AddDockablePanel(base.PanelPropertyEditor);
			base.PanelMessageViewer = new FENRATRA.Talnedor.UI.PanelMessageViewer(this);
			base.PanelMessageViewer.Enabled = true;
			base.Sym3Application.AddDockablePanel(base.PanelMessageViewer);
			PanelDivertRule = new PanelDivertRule(this);
			PanelDivertRule.Enabled = false;
			base.Sym3Application.AddDockablePanel(PanelDivertRule);
			PanelHandlerGroup = new PanelHandlerGroup(this);
			PanelHandlerGroup.Enabled = false;
			base.Sym3Application.AddDockablePanel(PanelHandlerGroup);
			PanelOperatorGroup = new PanelOperatorGroup(this);
			PanelOperatorGroup.Enabled = false;
			base.Sym3Application.AddDockablePanel(PanelOperatorGroup);
			PanelProductSchedule = new PanelProductSchedule(this);
			PanelProductSchedule.Enabled = false;
			base.Sym3Application.AddDockablePanel(PanelProductSchedule);
			PanelColorManager = new FENRATRA.Talnedor.UI.PanelColorManager(this);
			PanelColorManager.Enabled = false;
			base.Sym3Application.AddDockablePanel(PanelColorManager);
			PanelVersionControl = new FENRATRA.Talnedor.UI.PanelVersionControl(this);
			PanelVersionControl.Enabled = false;
			base.Sym3Application.AddDockablePanel(PanelVersionControl);
			PanelUndoRedo = new FENRATRA.Talnedor.UI.PanelUndoHistory(this);
			PanelUndoRedo.Enabled = false;
			base.Sym3Application.AddDockablePanel(PanelUndoRedo);
			LoadAddIns();
			base.Sym3Application.ResumeDockablePanelLayout();
		}

		/// <summary>Loads the add-ins: each IAddIn class of the Addin.*.dll assemblies beside the program is made
		/// and given this editor; one that fails (a WPF add-in under Mono) is logged and left out.</summary>
		private void LoadAddIns()
		{
			foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "Addin.*.dll"))
			{
				try
				{
					// The whole assembly shares one try block. If creating or initialising one
					// type throws, the later types in that file are skipped, while add-ins from
					// that file already added stay loaded.
					foreach (Type type in Assembly.LoadFrom(file).GetTypes())
					{
						// Abstract types and types that do not implement IAddIn are skipped; each
						// remaining type needs a public parameterless constructor for Activator.
						if (type.IsAbstract || !typeof(IAddIn).IsAssignableFrom(type))
							continue;
						IAddIn addIn = (IAddIn)Activator.CreateInstance(type);
						addIn.Init(this);
						m_addIns.Add(addIn);
					}
				}
				catch (Exception ex)
				{
					Logger.Error("Add-in " + Path.GetFileName(file) + " not loaded: " + ex.Message);
				}
			}
		}

		/// <summary>
		/// After the base attach, the project tools are enabled and every saved 3D view is opened.
		/// </summary>
		protected override void AttachProjectToUI()
		{
			base.AttachProjectToUI();
			EnableTools(true);
			Open3DViews();
		}

		/// <summary>
		/// Mirror of AttachProjectToUI: tools are disabled and every view is closed.
		/// </summary>
		protected override void DetachProjectToUI()
		{
			base.DetachProjectToUI();
			EnableTools(false);
			Close3DViews();
		}

		/// <summary>
		/// Hooks the project's collections after the base subscriptions. For views it hooks add,
		/// removing and removed events and subscribes each existing view's tab events. For reports
		/// and scripts it hooks add and removed. Script messages from the simulation's future
		/// observer go to the message panel. It does nothing without a designer project.
		/// </summary>
		protected override void SubscribeProjectEvents()
		{
			if (DesignerProject == null)
			{
				return;
			}
			base.SubscribeProjectEvents();
			if (base.SimulationContext != null && base.SimulationContext.FutureObserver != null)
			{
				base.SimulationContext.FutureObserver.OnUserMessage += FutureObserver_OnUserMessage;
			}
			if (DesignerProject.Views != null)
			{
				DesignerProject.Views.OnObjectsAdded += base.OnObjectsAdded;
				DesignerProject.Views.OnObjectsRemoving += base.OnObjectsRemoving;
				DesignerProject.Views.OnObjectsRemoved += base.OnObjectsRemoved;
				foreach (IView3D @object in DesignerProject.Views.Objects)
				{
					SubscribeViewEvents(@object);
				}
			}
			if (m_currentProject.Reports != null)
			{
				m_currentProject.Reports.OnObjectsAdded += base.OnObjectsAdded;
				m_currentProject.Reports.OnObjectsRemoved += base.OnObjectsRemoved;
				foreach (IReport report in m_currentProject.Reports.Objects)
				{
					SubscribeReportEvents(report);
				}
			}
			if (m_currentProject.SimulationScripts != null)
			{
				m_currentProject.SimulationScripts.OnObjectsAdded += base.OnObjectsAdded;
				m_currentProject.SimulationScripts.OnObjectsRemoved += base.OnObjectsRemoved;
			}
		}

		/// <summary>
		/// Removes exactly the handlers SubscribeProjectEvents added. Skipping this before a
		/// project is replaced would leave the old project's events calling into this editor.
		/// </summary>
		protected override void UnSubscribeProjectEvents()
		{
			if (DesignerProject == null)
			{
				return;
			}
			base.UnSubscribeProjectEvents();
			if (base.SimulationContext != null && base.SimulationContext.FutureObserver != null)
			{
				base.SimulationContext.FutureObserver.OnUserMessage -= FutureObserver_OnUserMessage;
			}
			if (DesignerProject.Views != null)
			{
				DesignerProject.Views.OnObjectsAdded -= base.OnObjectsAdded;
				DesignerProject.Views.OnObjectsRemoving -= base.OnObjectsRemoving;
				DesignerProject.Views.OnObjectsRemoved -= base.OnObjectsRemoved;
				foreach (IView3D @object in DesignerProject.Views.Objects)
				{
					UnsubscribeViewEvents(@object);
				}
			}
			if (m_currentProject.Reports != null)
			{
				m_currentProject.Reports.OnObjectsAdded -= base.OnObjectsAdded;
				m_currentProject.Reports.OnObjectsRemoved -= base.OnObjectsRemoved;
				foreach (IReport report in m_currentProject.Reports.Objects)
				{
					UnsubscribeReportEvents(report);
				}
			}
			if (DesignerProject.SimulationScripts != null)
			{
				DesignerProject.SimulationScripts.OnObjectsAdded -= base.OnObjectsAdded;
				DesignerProject.SimulationScripts.OnObjectsRemoved -= base.OnObjectsRemoved;
			}
		}

		/// <summary>
		/// Objects added after attach also get their tab events when they are 3D views.
		/// </summary>
		protected override void SubscribeObjectEvents(object baseObject)
		{
			base.SubscribeObjectEvents(baseObject);
			if (baseObject is IView3D)
			{
				SubscribeViewEvents(baseObject as IView3D);
			}
		}

		protected override void UnsubscribeObjectEvents(object baseObject)
		{
			base.UnsubscribeObjectEvents(baseObject);
			if (baseObject is IView3D)
			{
				UnsubscribeViewEvents(baseObject as IView3D);
			}
		}

		/// <summary>
		/// Only a double-clicked simulation script manager opens the script editor; other items do
		/// nothing here and do not reach the base handler.
		/// </summary>
		protected override void ProjectExplorer_OnProjectExplorerDoubleClicked(object item)
		{
			if (item is ISimulationScriptManager)
			{
				ActionOpenSimulationScriptEditor();
			}
		}

		/// <summary>
		/// Prepares a new project in a set order: default script, layer, colors and reports first,
		/// then the undo manager, then attach. Attach subscribes to the objects that already exist,
		/// so the defaults are in place by then. A first 3D view is created after the UI exists.
		/// Undo is switched on only at the end, once defaults and the first view exist.
		/// </summary>
		protected ExecuteActionResult InitializeProject(ISym3Project project)
		{
			CreateDefaultSimulationScript(project);
			CreateDefaultLayer(project);
			CreateDefaultColors(project);
			CreateDefaultReports(project);
			UpdateApplicationTitle();
			InitEquipmentTypes();
			InitializeUndoManager(project);
			AttachProject(project);
			ActionNewView3D();
			UpdateGraphicsSettings();
			ActionEnable3DRendering(enable: true);
			FENRATRA.Undo.UndoManager.Instance.Enabled = true;
			UpdateSimulationSettings();
			return ExecuteActionResult.Ok;
		}

		public override IPropertyControlCreator CreatePropertyControlCreator()
		{
			return new PropertyEditorControlCreator_Designer(this);
		}

		public ExecuteActionResult ActionNewView3D()
		{
			return CreateView3D(View3DType.Default);
		}

		/// <summary>
		/// Shows the open-eye image when no virtual reality view exists and the closed-eye image
		/// when one does. Nothing changes if the ribbon tool is not found.
		/// </summary>
		private void UpdateVirtualRealityViewToolmage()
		{
			IRibbonTool ribbonToolInstance = base.Application.GetRibbonToolInstance("StringProject", "Views", "ToggleView3D_VirtualReality");
			if (ribbonToolInstance != null)
			{
				if (GetVirtualRealityView() == null)
				{
					ribbonToolInstance.RibbonToolImage16 = FENRATRA.Resources.SharedResources.Talnedor_View3D_Eye_16;
					ribbonToolInstance.RibbonToolImage32 = FENRATRA.Resources.SharedResources.Talnedor_View3D_Eye_32;
				}
				else
				{
					ribbonToolInstance.RibbonToolImage16 = FENRATRA.Resources.SharedResources.Talnedor_View3D_Eye_Close_16;
					ribbonToolInstance.RibbonToolImage32 = FENRATRA.Resources.SharedResources.Talnedor_View3D_Eye_Close_32;
				}
			}
		}

		/// <summary>
		/// Removes the virtual reality view if one exists. Otherwise it asks for confirmation and
		/// creates one. After creation it calls SetFrameRateCap(0) on the project's renderer.
		/// Cancelling the confirmation returns ActionCancelByUser.
		/// </summary>
		public ExecuteActionResult ActionToggleView3DVirtualReality()
		{
			IView3D virtualRealityView = GetVirtualRealityView();
			if (virtualRealityView != null)
			{
				DesignerProject.Views.Remove(virtualRealityView);
				UpdateVirtualRealityViewToolmage();
				UpdateGraphicsSettings();
				return ExecuteActionResult.Ok;
			}
			UpdateVirtualRealityViewToolmage();
			if (MessageBox.Show("Experimental support for Oculus Rift: Please ensure that the headset is turned on.\n\nFor best performance, close all other views.\n\nUse keys CTRL+ARROW and CTRL+SHIFT+ARROW to adjust your position.", "Talnedor Virtual Reality View", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) != DialogResult.OK)
			{
				return ExecuteActionResult.ActionCancelByUser;
			}
			ExecuteActionResult result = CreateView3D(View3DType.VirtualReality);
			UpdateVirtualRealityViewToolmage();
			m_currentProject.Renderer.SetFrameRateCap(0);
			return result;
		}

		/// <summary>
		/// Adds a new view through the project's view manager, sets its type and optional bounds,
		/// and opens it, which raises OnViewOpened to build its tab. A manager result that is not
		/// an IView3D gives ActionError.
		/// </summary>
		private ExecuteActionResult CreateView3D(View3DType viewType, System.Drawing.Rectangle? preferredBounds = null)
		{
			IView3D view3D = DesignerProject.Views.New() as IView3D;
			if (view3D == null)
			{
				return ExecuteActionResult.ActionError;
			}
			view3D.ViewType = viewType;
			view3D.PreferredBounds = preferredBounds;
			view3D.Open();
			return ExecuteActionResult.Ok;
		}

		/// <summary>
		/// No views means nothing is asked. Otherwise the user confirms once for all views, and the
		/// force flag stops OnViewClosing from asking again for each view.
		/// </summary>
		public ExecuteActionResult ActionCloseAllView3D()
		{
			if (DesignerProject.Views.Count == 0)
			{
				return ExecuteActionResult.Ok;
			}
			if (TextManager.Current.ShowMessageConfirmation(global::FENRATRA.Talnedor.Designer.UI.Properties.Resources.ResourceManager, "StringAskDeleteAllView3d") == MessageResult.Yes)
			{
				forceCloseAllView3D = true;
				DesignerProject.Views.RemoveAll();
				forceCloseAllView3D = false;
			}
			UpdateVirtualRealityViewToolmage();
			return ExecuteActionResult.Ok;
		}

		public ExecuteActionResult ActionRealTime()
		{
			return ActionTimeWarp(1.0);
		}

		/// <summary>
		/// Sets the warp speed and scales the status refresh to it. For example, speed 4.0 gives a
		/// 250 ms interval, and real time (1.0) gives 1000 ms. It needs the timer that
		/// AttachProject creates.
		/// </summary>
		public ExecuteActionResult ActionTimeWarp(double value)
		{
			if (DesignerProject == null)
			{
				throw new Sym3ActionNotApplicable("Cannot change time: No project available.");
			}
			DisableUndo();
			DesignerProject.WarpSpeed = value;
			m_updateSimTimeTimer.Interval = (int)(1000.0 / value);
			return ExecuteActionResult.Ok;
		}

		/// <summary>
		/// Warp speed -1.0 is this code's run-through setting; the status refresh then runs every
		/// 10 ms.
		/// </summary>
		public ExecuteActionResult ActionRunThrough()
		{
			if (DesignerProject == null)
			{
				throw new Sym3ActionNotApplicable("Cannot restart simulation: No project available.");
			}
			DisableUndo();
			DesignerProject.WarpSpeed = -1.0;
			m_updateSimTimeTimer.Interval = 10;
			return ExecuteActionResult.Ok;
		}

		/// <summary>
		/// Toggles the simulation: from Stopped it starts without replay recording and disables
		/// undo; from Running or Paused it enables undo and stops.
		/// </summary>
		public ExecuteActionResult ActionStartStopSimulation()
		{
			if (DesignerProject == null)
			{
				throw new Sym3ActionNotApplicable("Cannot start/stop simulation: No project available.");
			}
			if (DesignerProject.SimulationState == SimulationRunningState.Stopped)
			{
				DisableUndo();
				ReplayRecordingEnabled = false;
				DesignerProject.StartSimulation(ReplayRecordingEnabled);
			}
			else
			{
				EnableUndo();
				DesignerProject.StopSimulation();
			}
			return ExecuteActionResult.Ok;
		}

		/// <summary>
		/// Asks for a start time and starts there without recording. Cancelling the dialog starts
		/// nothing but still returns Ok.
		/// </summary>
		public ExecuteActionResult ActionStartSimulationAt()
		{
			if (DesignerProject == null)
			{
				throw new Sym3ActionNotApplicable("Cannot start/stop simulation: No project available.");
			}
			FormSimulationStartTime formSimulationStartTime = new FormSimulationStartTime();
			if (formSimulationStartTime.ShowDialog() == DialogResult.OK)
			{
				DisableUndo();
				ReplayRecordingEnabled = false;
				DesignerProject.StartSimulation(formSimulationStartTime.StartTime, ReplayRecordingEnabled);
			}
			return ExecuteActionResult.Ok;
		}

		public ExecuteActionResult ActionStartSimulation()
		{
			if (DesignerProject == null)
			{
				throw new Sym3ActionNotApplicable("Cannot start simulation: No project available.");
			}
			DisableUndo();
			ReplayRecordingEnabled = false;
			DesignerProject.StartSimulation(ReplayRecordingEnabled);
			return ExecuteActionResult.Ok;
		}

		/// <summary>
		/// Same as ActionStartSimulation but with replay recording on, both in the editor flag and
		/// in the start call.
		/// </summary>
		public ExecuteActionResult ActionStartSimulationAndRecord()
		{
			if (DesignerProject == null)
			{
				throw new Sym3ActionNotApplicable("Cannot start simulation: No project available.");
			}
			DisableUndo();
			ReplayRecordingEnabled = true;
			DesignerProject.StartSimulation(true);
			return ExecuteActionResult.Ok;
		}

		public ExecuteActionResult ActionStartSimulationAndRecordAt()
		{
			if (DesignerProject == null)
			{
				throw new Sym3ActionNotApplicable("Cannot start simulation: No project available.");
			}
			FormSimulationStartTime formSimulationStartTime = new FormSimulationStartTime();
			if (formSimulationStartTime.ShowDialog() == DialogResult.OK)
			{
				DisableUndo();
				ReplayRecordingEnabled = true;
				DesignerProject.StartSimulation(formSimulationStartTime.StartTime, ReplayRecordingEnabled);
			}
			return ExecuteActionResult.Ok;
		}

		/// <summary>
		/// Brings the first running StatePlayer process to the front if one exists. Otherwise it
		/// starts the player executable from the program folder with no console window. The
		/// argument is "piIntegrator" when the product name contains "integrator" (any case),
		/// otherwise "piDesigner". A missing executable gives ActionError.
		/// </summary>
		public ExecuteActionResult ActionShowReplay()
		{
			Process[] processesByName = Process.GetProcessesByName("FENRATRA.Talnedor.StatePlayer");
			if (processesByName != null && processesByName.Length != 0)
			{
				BringProcessWindowToFront(processesByName[0]);
				return ExecuteActionResult.Ok;
			}
			string text = Path.Combine(ToolApplication.ExecutingPath, "FENRATRA.Talnedor.StatePlayer.exe");
			if (File.Exists(text))
			{
				ProcessStartInfo processStartInfo = new ProcessStartInfo
				{
					CreateNoWindow = true,
					UseShellExecute = false,
					FileName = text
				};
				string productName = base.Application.ProductName.ToLower();
				string arguments = "piDesigner";
				if (productName.Contains("integrator"))
				{
					arguments = "piIntegrator";
				}
				processStartInfo.Arguments = arguments;
				Process.Start(processStartInfo);
				return ExecuteActionResult.Ok;
			}
			return ExecuteActionResult.ActionError;
		}

		/// <summary>
		/// Stops the simulation first and re-enables undo after, reversing the order used when
		/// starting.
		/// </summary>
		public ExecuteActionResult ActionStopSimulation()
		{
			if (DesignerProject == null)
			{
				throw new Sym3ActionNotApplicable("Cannot stop simulation: No project available.");
			}
			DesignerProject.StopSimulation();
			EnableUndo();
			return ExecuteActionResult.Ok;
		}

		public ExecuteActionResult ActionPauseResumeSimulation()
		{
			if (DesignerProject == null)
			{
				throw new Sym3ActionNotApplicable("Cannot restart simulation: No project available.");
			}
			DesignerProject.PauseResumeSimulation();
			return ExecuteActionResult.Ok;
		}

		/// <summary>
		/// Opens the color manager panel by its key when the panel exists; an unlicensed editor
		/// gets ProductNotLicensed.
		/// </summary>
		public ExecuteActionResult ActionOpenColorManager()
		{
			if (!base.IsLicensed)
			{
				return ExecuteActionResult.ProductNotLicensed;
			}
			if (PanelColorManager != null)
			{
				base.Application.OpenDockablePanel(PanelColorManager.Key);
			}
			return ExecuteActionResult.Ok;
		}

		/// <summary>
		/// Tells the simulation's future observer to delete all products; it requires a simulation
		/// context with an observer.
		/// </summary>
		public ExecuteActionResult ActionDeleteAllProduct()
		{
			if (!base.IsLicensed)
			{
				return ExecuteActionResult.ProductNotLicensed;
			}
			base.SimulationContext.FutureObserver.DeleteAllProduct();
			return ExecuteActionResult.Ok;
		}

		/// <summary>
		/// Zooms a 3D view to the given objects. It uses the active view, or the first view when
		/// none is active. With no views at all it returns ActionCancelByUser. Instances from a
		/// type contribute their overridden equipment if set. Composites contribute each non-null
		/// child. Any other item is treated as equipment.
		/// </summary>
		public override ExecuteActionResult ActionLocateEquipment(ref List<IBaseObject> items)
		{
			if (DesignerProject == null)
			{
				throw new Sym3ActionNotApplicable("Cannot locate equipment: No project available.");
			}
			if (DesignerProject.Equipment == null)
			{
				throw new Sym3ActionNotApplicable("Cannot locate equipment: No equipment manager available in this product.");
			}
			if (DesignerProject.Views == null)
			{
				throw new Sym3ActionNotApplicable("Cannot locate equipment: No view manager available in this product.");
			}
			if (items == null)
			{
				throw new Sym3ActionNotApplicable("Cannot locate equipment: No equipment to edit.");
			}
			IMView3D iMView3D;
			if (m_currentDesignerProjectUI.ActiveView3D == null)
			{
				if (DesignerProject.Views.Count == 0)
				{
					return ExecuteActionResult.ActionCancelByUser;
				}
				iMView3D = (DesignerProject.Views[0] as IView3D).ManagedView;
			}
			else
			{
				iMView3D = m_currentDesignerProjectUI.ActiveView3D.ManagedView;
			}
			List<IMComponent3D> list = new List<IMComponent3D>();
			foreach (IBaseObject item in items)
			{
				if (item is IMyEquipmentInstanceFromType)
				{
					if ((item as IMyEquipmentInstanceFromType).OverridenEquipment != null)
					{
						list.Add((item as IMyEquipmentInstanceFromType).OverridenEquipment.ManagedComponent3D);
					}
				}
				else if (item is IComposite)
				{
					foreach (IBaseEquipment compositeChild in (item as IComposite).CompositeChildren)
					{
						if (compositeChild != null)
						{
							list.Add(compositeChild.ManagedComponent3D);
						}
					}
				}
				else
				{
					list.Add((item as IBaseEquipment).ManagedComponent3D);
				}
			}
			iMView3D.ZoomToComponents(list);
			return ExecuteActionResult.Ok;
		}

		/// <summary>
		/// After the base handler, it refreshes the simulation tools. Entering Running points
		/// reports at the output folder, starts the status timer and tells the reports. Paused
		/// stops the timer and tells the reports. Stopped only tells the reports.
		/// </summary>
		protected override void OnProjectSimulationRunningChanged(ISym3Project project, SimulationRunningState previousState, DateTime time)
		{
			base.OnProjectSimulationRunningChanged(project, previousState, time);
			if (base.Project == null)
			{
				return;
			}
			UpdateStartStopSimulationRibbonTool(true);
			if (DesignerProject.SimulationState == SimulationRunningState.Running)
			{
				if (m_currentProject.Reports != null)
				{
					m_currentProject.Reports.OutputPath = ReportOutputFolder;
				}
				if (m_updateSimTimeTimer != null)
				{
					m_updateSimTimeTimer.Start();
				}
				if (base.Project.Reports != null)
				{
					base.Project.Reports.SimulationStarted();
				}
			}
			else if (DesignerProject.SimulationState == SimulationRunningState.Paused)
			{
				if (m_updateSimTimeTimer != null)
				{
					m_updateSimTimeTimer.Stop();
				}
				if (base.Project.Reports != null)
				{
					base.Project.Reports.SimulationPaused();
				}
			}
			else if (DesignerProject.SimulationState == SimulationRunningState.Stopped && base.Project.Reports != null)
			{
				base.Project.Reports.SimulationStopped();
			}
		}

		/// <summary>
		/// Opens each saved view object; every open raises OnViewOpened, which creates the tab
		/// through the designer UI.
		/// </summary>
		private void Open3DViews()
		{
			if (DesignerProject == null)
			{
				return;
			}
			if (DesignerProject.Views == null)
			{
				return;
			}
			foreach (IView3D @object in DesignerProject.Views.Objects)
			{
				if (@object != null)
				{
					@object.Open();
				}
			}
		}

		private void Close3DViews()
		{
			if (DesignerProject == null)
			{
				return;
			}
			if (DesignerProject.Views == null)
			{
				return;
			}
			foreach (IView3D @object in DesignerProject.Views.Objects)
			{
				if (@object != null)
				{
					@object.Close();
				}
			}
		}

		/// <summary>
		/// Hooks tab open, closing and closed on one view; null is ignored. UnsubscribeViewEvents
		/// removes the same three.
		/// </summary>
		protected void SubscribeViewEvents(IView3D view)
		{
			if (view != null)
			{
				view.OnTabOpened += OnViewOpened;
				view.OnTabClosing += OnViewClosing;
				view.OnTabClosed += OnViewClosed;
			}
		}

		protected void UnsubscribeViewEvents(IView3D view)
		{
			if (view != null)
			{
				view.OnTabOpened -= OnViewOpened;
				view.OnTabClosed -= OnViewClosed;
				view.OnTabClosing -= OnViewClosing;
			}
		}

		/// <summary>
		/// Shows simulation time as hh:mm:ss together with the event queue size. The observer's
		/// time is read as a Windows file time and converted to local time. Each part is padded to
		/// two digits: 7 h 5 min 9 s shows as 07:05:09.
		/// </summary>
		private void UpdateSimulationTime()
		{
			DateTime dateTime = DateTime.FromFileTime(base.SimulationContext.FutureObserver.SimulationTime);
			int eventQueueSize = base.SimulationContext.FutureObserver.EventQueueSize;
			string hours = dateTime.Hour.ToString();
			if (dateTime.Hour < 10)
			{
				hours = "0" + hours;
			}
			string minutes = dateTime.Minute.ToString();
			if (dateTime.Minute < 10)
			{
				minutes = "0" + minutes;
			}
			string seconds = dateTime.Second.ToString();
			if (dateTime.Second < 10)
			{
				seconds = "0" + seconds;
			}
			base.Sym3Application.StatusBarText = $"Simulation Time = {hours}:{minutes}:{seconds}  Event Queue Size = {eventQueueSize}";
		}

		/// <summary>
		/// Adds two default reports to a new project, throughput and in-system time. Each has one
		/// counter of its own type, drawn in red with value 3, and writes to the report output
		/// folder. A null project gets none.
		/// </summary>
		private void CreateDefaultReports(ISym3Project project)
		{
			if (project == null)
			{
				return;
			}
			IReport report = ReportGenerator.Generator.CreateReport(project, "System Throughput", "Throughput Count Difference Between Now And 1 Minute Ago", generateCSV: false, ReportLogType.Text, ReportGraphType.X_Is_Time, base.ReportOutputFolder);
			ReportGenerator.Generator.CreateCounter(report, new CounterType
			{
				Type = typeof(IDifferenceSinceX)
			}, "Throughput Counter", 3, Color.Red, "Throughput Count");
			report = ReportGenerator.Generator.CreateReport(project, "In-System Time", "In-System Time (Queued) Last Value", generateCSV: false, ReportLogType.Text, ReportGraphType.X_Is_Time, base.ReportOutputFolder);
			ReportGenerator.Generator.CreateCounter(report, new CounterType
			{
				Type = typeof(ILastValueCounter)
			}, "In-System Time (Queued) Counter", 3, Color.Red, "In-System Time (Queued)");
		}

		/// <summary>
		/// Runs before a view tab closes. When the application is unlicensed, every close is
		/// cancelled. Closing all views skips the rest. A virtual reality view closes without
		/// asking and resets the toggle image. Any other view closes only if the user answers Yes.
		/// </summary>
		private void OnViewClosing(IApplicationTab tab, object arg)
		{
			CancelEventArgs cancelEventArgs = arg as CancelEventArgs;
			if (!base.Application.IsLicensed)
			{
				cancelEventArgs.Cancel = true;
				return;
			}
			if (forceCloseAllView3D)
			{
				return;
			}
			if ((tab as View).ViewType == View3DType.VirtualReality)
			{
				IRibbonTool ribbonToolInstance = base.Application.GetRibbonToolInstance("StringProject", "Views", "ToggleView3D_VirtualReality");
				if (ribbonToolInstance != null)
				{
					ribbonToolInstance.RibbonToolImage16 = FENRATRA.Resources.SharedResources.Talnedor_View3D_Eye_16;
					ribbonToolInstance.RibbonToolImage32 = FENRATRA.Resources.SharedResources.Talnedor_View3D_Eye_32;
				}
			}
			else if (TextManager.Current.ShowMessageConfirmation(global::FENRATRA.Talnedor.Designer.UI.Properties.Resources.ResourceManager, "StringAskDeleteView3d") != MessageResult.Yes)
			{
				cancelEventArgs.Cancel = true;
			}
		}

		/// <summary>
		/// After a tab closes, the designer UI drops its tab and the view is removed from the
		/// project's collection. Both happen only while a designer UI exists.
		/// </summary>
		private void OnViewClosed(IApplicationTab tab, object arg)
		{
			if (m_currentDesignerProjectUI != null)
			{
				m_currentDesignerProjectUI.CloseViewTab(tab as IView3D);
				DesignerProject.Views.RemoveSilentlyBecauseSomethingIsNotRight(tab as IView3D);
			}
		}

		/// <summary>
		/// Creates the tab control for an opened view. If that control can take a project, it is
		/// attached to the designer project.
		/// </summary>
		private void OnViewOpened(IApplicationTab tab, object arg)
		{
			if (m_currentDesignerProjectUI != null && m_currentDesignerProjectUI.OpenViewTab(tab as IView3D) is Control control && control is IProjectable)
			{
				(control as IProjectable).AttachProject(DesignerProject);
			}
		}

		private void UpdateSimTimeTimer_Tick(object sender, EventArgs e)
		{
			UpdateSimulationTime();
		}

		/// <summary>
		/// Closing a report tab removes it from the designer UI; tabs that are not reports are
		/// ignored.
		/// </summary>
		protected override void OnReportClosing(IApplicationTab tab, object arg)
		{
			FENRATRA.Talnedor.Reports.IReport report = tab as FENRATRA.Talnedor.Reports.IReport;
			if (report == null)
			{
				return;
			}
			if (m_currentDesignerProjectUI != null)
			{
				m_currentDesignerProjectUI.CloseReportTab(report);
			}
		}

		protected override void OnReportClosed(IApplicationTab tab, object arg)
		{
		}

		/// <summary>
		/// Opens a report's tab and attaches the designer project when the tab control can take
		/// one.
		/// </summary>
		protected override void OnReportOpened(IApplicationTab tab, object arg)
		{
			FENRATRA.Talnedor.Reports.IReport report = tab as FENRATRA.Talnedor.Reports.IReport;
			if (report == null)
			{
				return;
			}
			if (m_currentDesignerProjectUI != null)
			{
				if (!(m_currentDesignerProjectUI.OpenReportTab(report) is Control control))
				{
					return;
				}
				if (control is IProjectable)
				{
					(control as IProjectable).AttachProject(DesignerProject);
				}
			}
		}

		/// <summary>
		/// Passes only script-engine messages to the message panel. Type 0 messages pass only from
		/// the JavaScript category. The numeric type is cast straight to LogType, so the two
		/// numberings must match.
		/// </summary>
		private void FutureObserver_OnUserMessage(long realTime, long simulationTime, int messageType, string category, string location, string messageText)
		{
			if (!category.Contains("Engine.Scripting"))
			{
				return;
			}
			if (messageType == 0 && !category.Contains("Engine.Scripting.JavaScript"))
			{
				return;
			}
			LogType type = (LogType)messageType;
			base.PanelMessageViewer.AddMessage(type, messageText);
		}

		/// <summary>
		/// Returns Ok only when a project with a color collection exists; otherwise ActionError.
		/// </summary>
		public override ExecuteActionResult ActionTest(int param)
		{
			if (m_currentProject == null)
			{
				return ExecuteActionResult.ActionError;
			}
			if (m_currentProject.Colors == null)
			{
				return ExecuteActionResult.ActionError;
			}
			return ExecuteActionResult.Ok;
		}

		/// <summary>
		/// Enables or disables the project-level ribbon tools together, then lets the
		/// simulation-state rules refine the ones that depend on the run state.
		/// </summary>
		protected void EnableTools(bool enabled)
		{
			base.Application.EnableTool("NewView3D", enabled);
			base.Application.EnableTool("ToggleView3D_VirtualReality", enabled);
			base.Application.EnableTool("CloseAllView3D", enabled);
			base.Application.EnableTool("NewReport", enabled);
			base.Application.EnableTool("CloseAllReports", enabled);
			base.Application.EnableTool("ImportModel_VA", enabled);
			base.Application.EnableTool("ImportModel_CAD", enabled);
			base.Application.EnableTool("ImportModel_BTS", enabled);
			base.Application.EnableTool("ImportComponentProperties", enabled);
			base.Application.EnableTool("ImportProductSchedules", enabled);
			base.Application.EnableTool("ProductDelete", enabled);
			base.Application.EnableTool("Undo", enabled);
			base.Application.EnableTool("Redo", enabled);
			UpdateStartStopSimulationRibbonTool(enabled);
		}

		/// <summary>
		/// Sets each tool from the simulation state and the enabled flag. File and import tools
		/// work only while no simulation runs. Pause, restart and stop work only while one runs.
		/// Time tools need Running, and run-through also needs at most one logical processor. Undo,
		/// redo and new report need Stopped. The pause button shows "Pause" when Stopped or Running
		/// and "Resume" when Paused. It needs a designer project.
		/// </summary>
		private void UpdateStartStopSimulationRibbonTool(bool enabled)
		{
			base.Application.EnableTool("NewProject", !DesignerProject.SimulationIsRunning && enabled);
			base.Application.EnableTool("OpenProject", !DesignerProject.SimulationIsRunning && enabled);
			base.Application.EnableTool("MergeProject", !DesignerProject.SimulationIsRunning && enabled);
			base.Application.EnableTool("CloseProject", !DesignerProject.SimulationIsRunning && enabled);
			base.Application.EnableTool("SaveProject", !DesignerProject.SimulationIsRunning && enabled);
			base.Application.EnableTool("SaveProjectAs", !DesignerProject.SimulationIsRunning && enabled);
			base.Application.EnableTool("ImportModel_VA", !DesignerProject.SimulationIsRunning && enabled);
			base.Application.EnableTool("ImportModel_CAD", !DesignerProject.SimulationIsRunning && enabled);
			base.Application.EnableTool("ImportModel_BTS", !DesignerProject.SimulationIsRunning && enabled);
			base.Application.EnableTool("StartSimulation", !DesignerProject.SimulationIsRunning && enabled);
			base.Application.EnableTool("Record", !DesignerProject.SimulationIsRunning && enabled);
			base.Application.EnableTool("StartSimulationAt", !DesignerProject.SimulationIsRunning && enabled);
			base.Application.EnableTool("PauseResumeSimulation", DesignerProject.SimulationIsRunning && enabled);
			base.Application.EnableTool("RestartSimulation", DesignerProject.SimulationIsRunning && enabled);
			base.Application.EnableTool("StopSimulation", DesignerProject.SimulationIsRunning && enabled);
			base.Application.EnableTool("TimeRealTime", DesignerProject.SimulationState == SimulationRunningState.Running && enabled);
			base.Application.EnableTool("TimeWarpTime", DesignerProject.SimulationState == SimulationRunningState.Running && enabled);
			base.Application.EnableTool("TimeRunThrough", DesignerProject.SimulationState == SimulationRunningState.Running && !(DesignerProject.LogicalProcessors.Count > 1) && enabled);
			base.Application.EnableTool("ProductDelete", DesignerProject.SimulationState != SimulationRunningState.Stopped && enabled);
			base.Application.EnableTool("NewReport", DesignerProject.SimulationState == SimulationRunningState.Stopped && enabled);
			base.Application.EnableTool("Undo", DesignerProject.SimulationState == SimulationRunningState.Stopped && enabled);
			base.Application.EnableTool("Redo", DesignerProject.SimulationState == SimulationRunningState.Stopped && enabled);
			base.Application.EnableRecentFiles(!DesignerProject.SimulationIsRunning);
			IRibbonTool ribbonToolInstance = base.Application.GetRibbonToolInstance("StringSimulation", "SimulationStartStop", "PauseResumeSimulation");
			if (ribbonToolInstance == null)
			{
				return;
			}
			switch (DesignerProject.SimulationState)
			{
			case SimulationRunningState.Stopped:
			case SimulationRunningState.Running:
				ribbonToolInstance.DisplayName = "Pause";
				ribbonToolInstance.RibbonToolImage32 = global::FENRATRA.Talnedor.Designer.UI.Properties.Resources.Talnedor_Pause_32;
				ribbonToolInstance.RibbonToolImage16 = global::FENRATRA.Talnedor.Designer.UI.Properties.Resources.Talnedor_Pause_16;
				break;
			case SimulationRunningState.Paused:
				ribbonToolInstance.DisplayName = "Resume";
				ribbonToolInstance.RibbonToolImage32 = global::FENRATRA.Talnedor.Designer.UI.Properties.Resources.Talnedor_Resume_32;
				ribbonToolInstance.RibbonToolImage16 = global::FENRATRA.Talnedor.Designer.UI.Properties.Resources.Talnedor_Resume_16;
				break;
			}
		}

		public IView3DHostControl ActiveView3DHostControl => m_currentDesignerProjectUI.ActiveView3DHostControl;

		/// <summary>
		/// Writes the project's event queue to a CSV file under the user's documents folder, in
		/// product-name\Dumps, and returns the full path. The folder is created if missing. The
		/// file name is the local date and time formatted yyyy_MM_dd_HHmmss, then _EventQueue.csv.
		/// </summary>
		public string DumpEventQueue()
		{
			string dumpFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), base.Application.ProductName, "Dumps");
			if (!Directory.Exists(dumpFolder))
			{
				Directory.CreateDirectory(dumpFolder);
			}
			string file = string.Format("{0:yyyy_MM_dd_HHmmss}_EventQueue.csv", DateTime.Now);
			string dumpFile = Path.Combine(dumpFolder, file);
			base.Project.DumpEventQueue(dumpFile);
			return dumpFile;
		}

		/// <summary>
		/// Lets the user pick a workbook, imports it, and reports how many schedules were created;
		/// cancelling the dialog imports nothing.
		/// </summary>
		public void ActionImportSchedules()
		{
			OpenFileDialog openFileDialog = new OpenFileDialog();
			openFileDialog.Title = "Import Product Schedules from Excel";
			openFileDialog.Filter = "Excel document (*.xlsx)|*.xlsx|All Files|*.*";
			if (openFileDialog.ShowDialog() == DialogResult.OK)
			{
				int num = ActionImportSchedules(openFileDialog.FileName);
				MessageBox.Show("Import 'Product Schedules' completed. " + num + " schedule(s) have been imported.", "Import", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
		}

		/// <summary>
		/// Opens the workbook in Excel through COM, adds up the schedules created from each
		/// worksheet, and closes the workbook without saving. It then quits Excel and releases both
		/// COM objects.
		/// </summary>
		public int ActionImportSchedules(string fileName)
		{
			int num = 0;
			Microsoft.Office.Interop.Excel.Application application = new Microsoft.Office.Interop.Excel.Application();
			Workbook workbook = application.Workbooks.Open(fileName);
			foreach (Worksheet worksheet in workbook.Worksheets)
			{
				num += ActionImportSchedulesFromExcelWorkSheet(worksheet);
			}
			((_Workbook)workbook).Close(false);
			application.Quit();
			ReleaseMarshallObject(workbook);
			ReleaseMarshallObject(application);
			workbook = null;
			application = null;
			return num;
		}

		/// <summary>
		/// Reads one worksheet as a grid. The first column gives each row's key: a row label, or a
		/// time of day stored as a fraction. Every other column is one schedule, keyed by its
		/// column index. A column joins only once its "schedule name" row is seen. Rows with an
		/// empty or unknown first cell, and values in columns without a name, are ignored.
		/// Completed columns go to CreateProductSchedules.
		/// </summary>
		private int ActionImportSchedulesFromExcelWorkSheet(Worksheet workSheet)
		{
			Range usedRange = workSheet.UsedRange;
			Array array = usedRange.Value2;
			if (array == null)
			{
				return 0;
			}
			Dictionary<int, ProductScheduleStruct> dictionary = new Dictionary<int, ProductScheduleStruct>();
			for (int i = array.GetLowerBound(0); i <= array.GetUpperBound(0); i++)
			{
				// Row key: a lower-case label string, a long tick count for a time row, or null
				// for a row to skip. It is reset at the start of each row.
				object obj = null;
				for (int j = array.GetLowerBound(1); j <= array.GetUpperBound(1); j++)
				{
					object value = array.GetValue(i, j);
					if (value == null)
					{
						continue;
					}
					if (j == array.GetLowerBound(1))
					{
						if (value is double)
						{
							if ((double)value >= 0.0 && (double)value <= 1.0)
							{
								// A first-column number from 0 to 1 is a fraction of a day turned
								// into ticks. For example, 0.25 is 6 hours, or 216,000,000,000
								// ticks, and 1.0 is one day, or 864,000,000,000 ticks. Numbers
								// outside that range make the row skipped.
								obj = DateTime.MinValue.AddHours((double)value * 24.0).Ticks - DateTime.MinValue.Ticks;
								continue;
							}
							obj = null;
						}
						else
						{
							switch (value.ToString().ToLower())
							{
							case "schedule name":
							case "enabled":
							case "orientation":
							case "shape":
							case "entry points":
							case "destinations":
							case "length min":
							case "length max":
							case "width min":
							case "width max":
							case "height min":
							case "height max":
								obj = value.ToString().ToLower();
								break;
							default:
								obj = null;
								break;
							}
						}
						continue;
					}
					if (obj != null && obj.ToString() == "schedule name")
					{
						// A name row starts a new schedule for this column with default values,
						// replacing any earlier one in the same column.
						dictionary[j] = new ProductScheduleStruct
						{
							name = value.ToString(),
							enable = false,
							orientation = 1,
							shape = "",
							totalProducts = 0.0,
							minHeight = null,
							maxHeight = null,
							minWidth = null,
							maxWidth = null,
							minLength = null,
							maxLength = null
						};
					}
					else
					{
						if (obj == null || !dictionary.ContainsKey(j))
						{
							continue;
						}
						// A time row closes the column's previous period and opens a new one at
						// this time, with the cell's product count.
						if (obj is long)
						{
							ProductScheduleStruct schedule = dictionary[j];
							if (schedule.periods == null)
							{
								schedule.periods = new List<IProductSchedulePeriod>();
							}
							if (schedule.periods.Count > 0)
							{
								IProductSchedulePeriod productSchedulePeriod = schedule.periods[schedule.periods.Count - 1];
								if ((long)obj == 0L)
								{
									// Time 0 after earlier periods means midnight at the end of
									// the day, so it becomes one day of ticks.
									obj = new DateTime(DateTime.MinValue.Ticks).AddDays(1.0).Ticks - DateTime.MinValue.Ticks;
								}
								// A time not later than the previous period's start is ignored: no
								// period is closed and none is opened.
								if ((long)obj <= productSchedulePeriod.StartTime)
								{
									continue;
								}
								productSchedulePeriod.EndTime = (long)obj;
								long productInterval = productSchedulePeriod.ProductInterval;
								if (productInterval > 0)
								{
									schedule.totalProducts += Convert.ToInt32(productInterval);
									// Turns the count into ticks per product. For example, a
									// period from 6:00 (216,000,000,000 ticks) to 12:00
									// (432,000,000,000) with count 60 gets 3,600,000,000 ticks, or
									// 6 minutes, and 60 is added to totalProducts.
									productInterval = (productSchedulePeriod.EndTime - productSchedulePeriod.StartTime) / productInterval;
									productSchedulePeriod.ProductInterval = productInterval;
								}
								schedule.periods[schedule.periods.Count - 1] = productSchedulePeriod;
							}
							IProductSchedulePeriod newPeriod = new ProductSchedulePeriod();
							newPeriod.StartTime = (long)obj;
							newPeriod.ProductInterval = 0L;
							// The count must parse as a whole number. A numeric cell such as 60
							// reads as "60" and parses, while 12.5 fails and leaves the count at
							// 0, which adds no products when the period closes.
							if (long.TryParse(value.ToString(), out var result))
							{
								newPeriod.ProductInterval = result;
							}
							schedule.periods.Add(newPeriod);
							dictionary[j] = schedule;
							continue;
						}
						switch (obj as string)
						{
						case "enabled":
						{
							ProductScheduleStruct schedule = dictionary[j];
							schedule.enable = value.ToString().ToLower() == "true";
							dictionary[j] = schedule;
							break;
						}
						case "orientation":
						{
							ProductScheduleStruct schedule = dictionary[j];
							schedule.orientation = ((value.ToString().ToLower() == "randomised") ? 0 : 1);
							dictionary[j] = schedule;
							break;
						}
						case "shape":
						{
							ProductScheduleStruct schedule = dictionary[j];
							schedule.shape = value.ToString();
							dictionary[j] = schedule;
							break;
						}
						case "entry points":
						{
							ProductScheduleStruct schedule = dictionary[j];
							schedule.entrys = FindEntryEquipment(value.ToString());
							dictionary[j] = schedule;
							break;
						}
						case "destinations":
						{
							ProductScheduleStruct schedule = dictionary[j];
							schedule.destination = value.ToString();
							dictionary[j] = schedule;
							break;
						}
						case "length min":
						{
							ProductScheduleStruct schedule = dictionary[j];
							if (double.TryParse(value.ToString(), out var parsed))
							{
								// Each dimension is stored as the parsed number times 100. For
								// example, 0.5 becomes 50. ProductScheduleStructToXml later
								// converts it with Sym3DistanceUnit.ConvertToCurrentUnit.
								schedule.minLength = parsed * 100.0;
							}
							dictionary[j] = schedule;
							break;
						}
						case "length max":
						{
							ProductScheduleStruct schedule = dictionary[j];
							if (double.TryParse(value.ToString(), out var parsed))
							{
								schedule.maxLength = parsed * 100.0;
							}
							dictionary[j] = schedule;
							break;
						}
						case "width min":
						{
							ProductScheduleStruct schedule = dictionary[j];
							if (double.TryParse(value.ToString(), out var parsed))
							{
								schedule.minWidth = parsed * 100.0;
							}
							dictionary[j] = schedule;
							break;
						}
						case "width max":
						{
							ProductScheduleStruct schedule = dictionary[j];
							if (double.TryParse(value.ToString(), out var parsed))
							{
								schedule.maxWidth = parsed * 100.0;
							}
							dictionary[j] = schedule;
							break;
						}
						case "height min":
						{
							ProductScheduleStruct schedule = dictionary[j];
							if (double.TryParse(value.ToString(), out var parsed))
							{
								schedule.minHeight = parsed * 100.0;
							}
							dictionary[j] = schedule;
							break;
						}
						case "height max":
						{
							ProductScheduleStruct schedule = dictionary[j];
							if (double.TryParse(value.ToString(), out var parsed))
							{
								schedule.maxHeight = parsed * 100.0;
							}
							dictionary[j] = schedule;
							break;
						}
						}
					}
				}
			}
			return CreateProductSchedules(dictionary.Values);
		}

		/// <summary>
		/// Splits a comma-separated list of names, trims each, and looks it up in the project's
		/// equipment. For example, "A, B" gives the identifiers of A and B, and names that match
		/// nothing are dropped.
		/// </summary>
		private List<long> FindEntryEquipment(string entrys)
		{
			List<long> list = new List<long>();
			string[] array = entrys.Split(new char[1] { ',' });
			foreach (string value in array)
			{
				IBaseEquipment baseEquipment = m_currentProject.Equipment.Get(value.Trim()) as IBaseEquipment;
				if (baseEquipment != null)
				{
					list.Add(baseEquipment.Identifier);
				}
			}
			return list;
		}

		/// <summary>
		/// Creates one ProductSchedule equipment per imported schedule from its XML and returns how
		/// many were created. Schedules whose name already exists as a ProductSchedule are skipped.
		/// A missing project, simulation context or observer creates nothing.
		/// </summary>
		private int CreateProductSchedules(ICollection<ProductScheduleStruct> list)
		{
			if (list == null)
			{
				return 0;
			}
			if (m_currentProject == null)
			{
				return 0;
			}
			if (base.SimulationContext == null)
			{
				return 0;
			}
			if (base.SimulationContext.FutureObserver == null)
			{
				return 0;
			}
			int num = 0;
			foreach (ProductScheduleStruct item in list)
			{
				if (!(m_currentProject.Equipment.GetByType("ProductSchedule", item.name) is IBaseEquipment))
				{
					string xml = ProductScheduleStructToXml(item);
					if (base.Project.Equipment.NewFromXml("ProductSchedule", xml) is IBaseObject baseObject)
					{
						baseObject.Name = item.name;
						num++;
					}
				}
			}
			return num;
		}

		/// <summary>
		/// Builds the component XML for one schedule: escaped name, entry identifiers, then
		/// schedule periods. Consecutive periods with the same ticks per product are merged by
		/// extending the held period's EndTime. A held period is written when a following period
		/// has a different interval. Settings and dimension limits follow, and only limits that
		/// were read from the sheet are written.
		/// </summary>
		private string ProductScheduleStructToXml(ProductScheduleStruct ps)
		{
			string text = $"<Component3D type=\"ProductSchedule\" name=\"{System.Security.SecurityElement.Escape(ps.name)}\">\n";
			ToolXmlFormatterHelper toolXmlFormatterHelper = new ToolXmlFormatterHelper();
			if (ps.entrys != null && ps.entrys.Count > 0)
			{
				toolXmlFormatterHelper.AddList("EntryComponents", ps.entrys);
			}
			text += toolXmlFormatterHelper;
			text += "<SchedulePeriods>";
			if (ps.periods != null && ps.periods.Count > 0)
			{
				IProductSchedulePeriod productSchedulePeriod = null;
				foreach (IProductSchedulePeriod period in ps.periods)
				{
					if (productSchedulePeriod != null)
					{
						if (period.ProductInterval == productSchedulePeriod.ProductInterval)
						{
							productSchedulePeriod.EndTime = period.EndTime;
							continue;
						}
						text += "<Item>";
						text += $"<StartTime>{productSchedulePeriod.StartTime}</StartTime>";
						text += $"<EndTime>{productSchedulePeriod.EndTime}</EndTime>";
						text += $"<ProductInterval>{productSchedulePeriod.ProductInterval}</ProductInterval>";
						text += "</Item>";
						productSchedulePeriod = period;
					}
					else
					{
						productSchedulePeriod = period;
					}
				}
			}
			text += "</SchedulePeriods>";
			toolXmlFormatterHelper = null;
			toolXmlFormatterHelper = new ToolXmlFormatterHelper();
			toolXmlFormatterHelper.AddElement("ProfileType", 2);
			toolXmlFormatterHelper.AddElement("TotalProducts", ps.totalProducts);
			toolXmlFormatterHelper.AddElement("IsEnabled", ps.enable ? 1 : 0);
			if (ps.destination != "")
			{
				toolXmlFormatterHelper.AddElement("DestinationName", ps.destination);
			}
			toolXmlFormatterHelper.AddElement("ProductOrientation", ps.orientation);
			toolXmlFormatterHelper.AddElement("ProductShape", ps.shape);
			if (ps.maxHeight.HasValue)
			{
				// Stored values are converted with Sym3DistanceUnit.ConvertToCurrentUnit before
				// they are written.
				toolXmlFormatterHelper.AddElement("MaxProductHeight", Sym3DistanceUnit.ConvertToCurrentUnit(ps.maxHeight.Value));
			}
			if (ps.minHeight.HasValue)
			{
				toolXmlFormatterHelper.AddElement("MinProductHeight", Sym3DistanceUnit.ConvertToCurrentUnit(ps.minHeight.Value));
			}
			if (ps.maxWidth.HasValue)
			{
				toolXmlFormatterHelper.AddElement("MaxProductWidth", Sym3DistanceUnit.ConvertToCurrentUnit(ps.maxWidth.Value));
			}
			if (ps.minWidth.HasValue)
			{
				toolXmlFormatterHelper.AddElement("MinProductWidth", Sym3DistanceUnit.ConvertToCurrentUnit(ps.minWidth.Value));
			}
			if (ps.maxLength.HasValue)
			{
				toolXmlFormatterHelper.AddElement("MaxProductLength", Sym3DistanceUnit.ConvertToCurrentUnit(ps.maxLength.Value));
			}
			if (ps.minLength.HasValue)
			{
				toolXmlFormatterHelper.AddElement("MinProductLength", Sym3DistanceUnit.ConvertToCurrentUnit(ps.minLength.Value));
			}
			text += toolXmlFormatterHelper;
			return text + "</Component3D>\n";
		}

		private void ReleaseMarshallObject(object obj)
		{
			try
			{
				// Only COM objects have a reference count to release (the workbook reader is not one).
				if (Marshal.IsComObject(obj))
				{
					Marshal.ReleaseComObject(obj);
				}
				obj = null;
			}
			catch (Exception ex)
			{
				obj = null;
				MessageBox.Show("Unable to release the Object " + ex);
			}
			finally
			{
				// A full collection runs after each release, so released COM wrappers are
				// collected right away.
				GC.Collect();
			}
		}

		/// <summary>
		/// Saves a screenshot of the equipment from the active view to the given PNG path. It
		/// returns false when there is no active view host or view control, or when the screenshot
		/// throws.
		/// </summary>
		public bool TakeScreenshot(IBaseEquipment equipment, string fullPathImageFilePng)
		{
			if (ActiveView3DHostControl == null)
			{
				return false;
			}
			if (ActiveView3DHostControl.View3DControl == null)
			{
				return false;
			}
			try
			{
				ActiveView3DHostControl.View3DControl.TakeScreenshot(equipment, fullPathImageFilePng);
				return true;
			}
			catch (Exception)
			{
			}
			return false;
		}

		/// <summary>
		/// Turns off the global undo manager and, when it exists, the undo history panel;
		/// EnableUndo turns both back on.
		/// </summary>
		private void DisableUndo()
		{
			FENRATRA.Undo.UndoManager.Instance.Enabled = false;
			if (PanelUndoRedo != null)
			{
				PanelUndoRedo.Enabled = false;
			}
		}

		private void EnableUndo()
		{
			FENRATRA.Undo.UndoManager.Instance.Enabled = true;
			if (PanelUndoRedo != null)
			{
				PanelUndoRedo.Enabled = true;
			}
		}
	}
}
