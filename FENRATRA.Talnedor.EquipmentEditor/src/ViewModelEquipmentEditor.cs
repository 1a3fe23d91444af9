/*
 * Backs an editor for libraries of custom equipment types: WPF commands create, open, save, export
 * and close a library project, mirror its master equipment types as a tree in Types, and run a
 * script-driven simulation of the selected type. Library operations go through a keyed table of
 * Function entries. ExecuteFunction marks the editor busy, then either runs the work and its
 * completion inline or hands the key to a BackgroundWorker whose completion handler looks the key
 * up again. Loading a project clears its layers and cameras, adds a helper layer holding a grid
 * and a unit cube, and gives each master type its own layer and camera. Before every save, each
 * editable type writes its instance back into XML with the sensor sections stripped.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows.Input;
using System.Windows.Forms;
using System.ComponentModel;
using FENRATRA.Talnedor.UI;
using FENRATRA.Talnedor.UI.WPF;
using FENRATRA.Talnedor.UI.Forms;
using FENRATRA.StackClasses;
using FENRATRA.Talnedor.EquipmentEditor.Models;
using FENRATRA.Talnedor.Interfaces;

namespace FENRATRA.Talnedor.EquipmentEditor
{
  public class ViewModelEquipmentEditor : ViewModelBase
	{
		/// <summary>
		/// Runs only the functions started with async set to true. Its handlers are attached once
		/// in InitWorker. Only one such function may be in flight at a time, because
		/// BackgroundWorker.RunWorkerAsync throws InvalidOperationException while the worker is
		/// busy.
		/// </summary>
		BackgroundWorker worker;
		IDialogService dialogService;
		/// <summary>
		/// The "__Helpers__" layer created in InitTypes. The grid and cube instances are put on its
		/// LayerId.
		/// </summary>
		ILayer layerHelpers;
		/// <summary>
		/// Maps the exact key strings used by ExecuteFunction and the worker to their work and
		/// completion delegates. ExecuteFunction uses the indexer, so an unknown key throws
		/// KeyNotFoundException.
		/// </summary>
		Dictionary<string, Function> functions;

		#region Parameter

		/// <summary>
		/// Stays true until AttachToProcess binds the editor to another process.
		/// </summary>
		bool _IsStandAlone = true;
		public bool IsStandAlone
		{
			get { return _IsStandAlone; }
			set
			{
				_IsStandAlone = value;
				NotifyPropertyChanged("IsStandAlone");
			}
		}

		bool _HasProject;
		public bool HasProject
		{
			get { return _HasProject; }
			set
			{
				_HasProject = value;
				NotifyPropertyChanged("HasProject");
			}
		}

		bool _IsWorking;
		public bool IsWorking
		{
			get { return _IsWorking; }
			set
			{
				_IsWorking = value;
				NotifyPropertyChanged("IsWorking");
			}
		}

		/// <summary>
		/// The setter also updates HasProject, which most CanExecute checks read. Async_NewLibrary
		/// and Async_OpenLibrary write the backing field directly, so change notifications fire
		/// only when their completion step assigns the property.
		/// </summary>
		Sym3BaseProject _LibraryProject;
		public Sym3BaseProject LibraryProject
		{
			get { return _LibraryProject; }
			private set
			{
				_LibraryProject = value;
				NotifyPropertyChanged("LibraryProject");
				HasProject = (value != null);
			}
		}

        /// <summary>
        /// Besides raising its own notification, the setter replaces StatusText, so starting or
        /// stopping a simulation overwrites any working status.
        /// </summary>
        bool _SimulationIsRunning;
        public bool IsSimulationRunning
        {
            get { return _SimulationIsRunning; }
            private set
            {
                _SimulationIsRunning = value;
                if (value)
                    StatusText = "Simulation is running";
                else
                    StatusText = "Ready";
                NotifyPropertyChanged("IsSimulationRunning");
            }
        }

        /// <summary>
        /// Returns null without a project. StartSimulation and StopSimulation dereference it, so
        /// they depend on their CanExecute checks for a non-null LibraryProject.
        /// </summary>
        public ISimulationContext SimulationContext
        {
            get
            {
                if (LibraryProject == null) return null;
                return LibraryProject.SimulationContext;
            }
        }

        ViewModelTreeViewItem_Type _SelectedType;
        public ViewModelTreeViewItem_Type SelectedType
        {
            get { return _SelectedType; }
            set
            {
                _SelectedType = value;
                NotifyPropertyChanged("SelectedType");
                // Keeps HasSelectedType in step with every assignment, null included.
                HasSelectedType = (_SelectedType != null);
            }
        }

        bool _HasSelectedType;
        public bool HasSelectedType
        {
            get { return _HasSelectedType; }
            set
            {
                _HasSelectedType = value;
                NotifyPropertyChanged("HasSelectedType");
            }
        }

        /// <summary>
        /// The file behind Open, Save As and ApplyChanges. The Save command is enabled only when
        /// this path is set.
        /// </summary>
        string _selectedPath;
        public string SelectedPath
        {
            get { return _selectedPath; }
            set
            {
                _selectedPath = value;
                NotifyPropertyChanged("SelectedPath");
            }
        }

        private string _StatusText = "Ready";
        public string StatusText
        {
            get { return _StatusText; }
            set
            {
                _StatusText = value;
                NotifyPropertyChanged("StatusText");
            }
        }

        /// <summary>
        /// Roots of the type tree: one item per master type. Child types hang under their item's
        /// Children.
        /// </summary>
        public ObservableCollection<ViewModelTreeViewItem_Type> Types { get; private set; }

        /// <summary>
        /// Script log entries collected during a simulation. The list is cleared at each start.
        /// </summary>
        public ObservableCollection<MessageModel> Messages { get; private set; }

        public ITypeManager TypeManager { get; private set; }

        #endregion

        #region Init

        /// <summary>
        /// The collections are created first because the init steps and every command work on them.
        /// Function entries and the worker must exist before any command runs.
        /// </summary>
        public ViewModelEquipmentEditor(IDialogService dialogService)
        {
            Messages = new ObservableCollection<MessageModel>();
            Types = new ObservableCollection<ViewModelTreeViewItem_Type>();
            this.dialogService = dialogService;
            InitTypeManager();
            InitFunctions();
            InitWorker();
        }

        void InitTypeManager()
        {
            var manager = new TypeManager();
            // The manager is initialised with a null argument before it is published through
            // TypeManager.
            manager.Init(null);
            TypeManager = manager;
        }

		/// <summary>
		/// Each entry bundles its key, the work delegate, the completion delegate and the status
		/// text shown while IsWorking is true.
		/// </summary>
		void InitFunctions()
		{
			functions = new Dictionary<string, Function>();
			functions.Add("NewLibrary", new Function("NewLibrary", Async_NewLibrary, Async_NewLibrary_Completed, "Creating a new library..."));
			functions.Add("SaveLibrary", new Function("SaveLibrary", Async_SaveLibrary, Async_SaveLibrary_Completed, "Opening library..."));
			functions.Add("SaveAsLibrary", new Function("SaveAsLibrary", Async_SaveAsLibrary, Async_SaveAsLibrary_Completed, "Saving library..."));
			functions.Add("OpenLibrary", new Function("OpenLibrary", Async_OpenLibrary, Async_OpenLibrary_Completed, "Saving library..."));
			functions.Add("CloseLibrary", new Function("CloseLibrary", Async_CloseLibrary, Async_CloseLibrary_Completed, "Closing library..."));
		}

		void InitWorker()
		{
			worker = new BackgroundWorker();
			worker.DoWork += (s, e) =>
			{
				// DoWork runs on a thread-pool thread. It copies the key into Result so the
				// completion handler can find the same entry. A null or unknown key leaves Result
				// null, and the completion handler then does nothing.
				if (e.Argument != null)
				{
					if (functions.ContainsKey(e.Argument.ToString()))
					{
						functions[e.Argument.ToString()].Execution();
						e.Result = e.Argument;
					}
				}
			};

			worker.RunWorkerCompleted += (s, e) =>
			{
				// If the work throws, the exception is dropped: only the busy state is reset, and
				// the entry's completion delegate is skipped.
				if (e.Error != null)
				{
					SetWorkingState(false, null);
					return;
				}
				// RunWorkerCompleted is raised on the starting thread when that thread has a
				// synchronization context, so completion delegates can set bound properties.
				if (e.Result != null)
				{
					if (functions.ContainsKey(e.Result.ToString()))
					{
						functions[e.Result.ToString()].ExecutionCompleted();
					}
				}
			};
		}

		#endregion

		#region New

		#region NewLibraryCommand

		ICommand _newLibraryCommand;
		public ICommand NewLibraryCommand
		{
			get
			{
				if (_newLibraryCommand == null)
				{
					_newLibraryCommand = new RelayCommand(NewLibrary);
				}

				return _newLibraryCommand;
			}
		}

		void NewLibrary()
		{
			// Runs synchronously because the work shows a modal unit-choice form.
			ExecuteFunction("NewLibrary", false);
		}

		void Async_NewLibrary()
		{
			FormDistanceUnitChoice form = new FormDistanceUnitChoice();
			// If the form is cancelled, nothing changes. The completion step then reassigns the
			// current project and resets the status.
			if (form.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				Async_CloseLibrary(); // first delete old project and all Types
				// Async_CloseLibrary has already set the property to null and cleared Types. The
				// new project goes into the backing field only, yet InitTypes still sees it,
				// because the LibraryProject getter returns that field.
				_LibraryProject = Factory.CreateLibraryProject(form.Unit) as Sym3BaseProject;
				InitTypes();
			}
		}

		void Async_NewLibrary_Completed()
		{
			// Assigning through the setter raises the notifications and sets HasProject to true.
			LibraryProject = _LibraryProject;
			SetWorkingState(false, null);
		}

		#endregion

		#region OpenLibraryCommand

		ICommand _openLibraryCommand;
		public ICommand OpenLibraryCommand
		{
			get
			{
				if (_openLibraryCommand == null)
				{
					_openLibraryCommand = new RelayCommand(OpenLibrary);
				}

				return _openLibraryCommand;
			}
		}

		void OpenLibrary()
		{
			string filter = "Talnedor Library files (*.s3lib)|*.s3lib|All files (*.*)|*.*";
			string selectedPath = dialogService.OpenFileDialog(filter, FENRATRA.LanguageService.Instance["StringOpenLibrary"]);
			// SelectedPath is only overwritten once a file has been chosen.
			if (selectedPath == null) return; // cancel was pressed
			// The chosen file is recorded before the old library is closed, so Async_OpenLibrary
			// reads the new path.
			SelectedPath = selectedPath;

			// Closing runs synchronously and finishes before the open starts, so the old project's
			// Types are gone before the new tree is built.
			CloseLibrary(); // first delete old project and all observables

			ExecuteFunction("OpenLibrary", false);
		}

		void Async_OpenLibrary()
		{
			// The project is created with meter units and then opened from SelectedPath. InitTypes
			// runs only after Open returns.
			_LibraryProject = Factory.CreateLibraryProject(FENRATRA.DistanceUnit.Meter) as Sym3BaseProject;

			List<string> errors = new List<string>();
			_LibraryProject.Open(SelectedPath, ObjectRead, ref errors);
			InitTypes();
		}

		void ObjectRead()
		{

		}

		void Async_OpenLibrary_Completed()
		{
			SetWorkingState(false, null);
			LibraryProject = _LibraryProject;
		}

		#endregion

		#endregion

		#region Save

		#region SaveLibraryCommand

		ICommand _saveLibraryCommand;
		public ICommand SaveLibraryCommand
		{
			get
			{
				if (_saveLibraryCommand == null)
				{
					_saveLibraryCommand = new RelayCommand(SaveLibrary, CanExecuteSaveLibraryCommand);
				}

				return _saveLibraryCommand;
			}
		}

		bool CanExecuteSaveLibraryCommand()
		{
			// Both a project and a known path are required. A freshly created library has no
			// SelectedPath, so Save stays disabled until Save As has set one.
			return (HasProject && !string.IsNullOrEmpty(SelectedPath));
		}

		void SaveLibrary()
		{
			// Runs on the worker thread, so Async_SaveLibrary walks Types and serializes instances
			// off the UI thread.
			ExecuteFunction("SaveLibrary", true);
		}

		void Async_SaveLibrary()
		{
			foreach (ViewModelTreeViewItem_Type vmType in Types)
			{
				UpdateInstanceXML_StandardType(vmType);
			}

			LibraryProject.Save();
		}

		/// <summary>
		/// Walks one tree item and its descendants, depth-first. A null item, an item without an
		/// instance, or a read-only item returns before its children are visited, so its whole
		/// subtree is skipped. An item whose definition is not ITypeMyEquipmentFromType writes
		/// nothing, but its children are still visited.
		/// </summary>
		void UpdateInstanceXML_StandardType(ViewModelTreeViewItem_Type viewModel)
		{
			if (viewModel == null) return;
			if (viewModel.TypeInstance == null) return;
			if (viewModel.IsReadOnly) return;

			if (viewModel.TypeDefinition is ITypeMyEquipmentFromType)
			{
				ITypeMyEquipmentFromType typeStandard = viewModel.TypeDefinition as ITypeMyEquipmentFromType;

				// update xml representation of my equipment type instance
				typeStandard.InstanceXML = viewModel.TypeInstance.ToXmlString();

				// clean up xml representation of my equipment type instance
				CleanUpInstanceXML(typeStandard);
			}

			// update xml representation of all children
			foreach (ViewModelTreeViewItem viewModelChild in viewModel.Children)
			{
				// A child that is not a ViewModelTreeViewItem_Type becomes null and is stopped by
				// the first guard.
				UpdateInstanceXML_StandardType(viewModelChild as ViewModelTreeViewItem_Type);
			}
		}

		/// <summary>
		/// Removes the first block from the begin tag through the end of the end tag, for two tag
		/// names in turn. Example:
		/// "&lt;A&gt;&lt;PESensors&gt;&lt;S/&gt;&lt;/PESensors&gt;&lt;/A&gt;" gives begin 3 and end
		/// 18, so Remove(3, 18 + 12 - 3 = 27) leaves "&lt;A&gt;&lt;/A&gt;".
		/// </summary>
		void CleanUpInstanceXML(ITypeMyEquipmentFromType typeStandard)
		{
			string beginTag = "<PESensors>";
			string endTag = "</PESensors>";

			int idxBeginTag = typeStandard.InstanceXML.IndexOf(beginTag);
			// Only a block starting after position 0 is removed, and only the first one. A
			// self-closing "<PESensors/>" does not match the begin tag.
			if (idxBeginTag > 0)
			{
				int idxEndTag = typeStandard.InstanceXML.IndexOf(endTag);
				if (idxEndTag > 0)
				{
					// remove all PestandardSensors
					typeStandard.InstanceXML = typeStandard.InstanceXML.Remove(idxBeginTag, idxEndTag + endTag.Length - idxBeginTag);
				}
			}

			// The same removal, run on the XML already trimmed above, so the indices are computed
			// afresh.
			beginTag = "<TrackingExclusionSensors>";
			endTag = "</TrackingExclusionSensors>";

			idxBeginTag = typeStandard.InstanceXML.IndexOf(beginTag);
			if (idxBeginTag > 0)
			{
				int idxEndTag = typeStandard.InstanceXML.IndexOf(endTag);
				if (idxEndTag > 0)
				{
					// remove all TrackingExclusionSensors
					typeStandard.InstanceXML = typeStandard.InstanceXML.Remove(idxBeginTag, idxEndTag + endTag.Length - idxBeginTag);
				}
			}
		}

		void Async_SaveLibrary_Completed()
		{
			SetWorkingState(false, null);
		}

		#endregion

		#region SaveAsLibraryCommand

		ICommand _saveAsLibraryCommand;
		public ICommand SaveAsLibraryCommand
		{
			get
			{
				if (_saveAsLibraryCommand == null)
				{
					_saveAsLibraryCommand = new RelayCommand(SaveAsLibrary, CanExecuteSaveAsLibraryCommand);
				}

				return _saveAsLibraryCommand;
			}
		}

		bool CanExecuteSaveAsLibraryCommand()
		{
			// Save As needs only a project, because it asks for its own path.
			return (HasProject);
		}

		void SaveAsLibrary()
		{
			string filter = "Talnedor Library files (*.s3lib)|*.s3lib|All files (*.*)|*.*";
			string selectedPath = dialogService.SaveFileDialog(filter, FENRATRA.LanguageService.Instance["StringSaveLibrary"]);
			// A null or empty result counts as cancel. The path is stored before the worker
			// starts, so Async_SaveAsLibrary reads it, and later Save commands reuse it.
			if (string.IsNullOrEmpty(selectedPath)) return; // cancel was pressed
			SelectedPath = selectedPath;
			ExecuteFunction("SaveAsLibrary", true);
		}

		void Async_SaveAsLibrary()
		{
			foreach (ViewModelTreeViewItem_Type vmType in Types)
			{
				UpdateInstanceXML_StandardType(vmType);
			}

			LibraryProject.SaveAs(SelectedPath);
		}

		void Async_SaveAsLibrary_Completed()
		{
			SetWorkingState(false, null);
		}
		#endregion

		#endregion

		#region Close

		#region CloseLibraryCommand

		ICommand _closeLibraryCommand;
		public ICommand CloseLibraryCommand
		{
			get
			{
				if (_closeLibraryCommand == null)
				{
					_closeLibraryCommand = new RelayCommand(CloseLibrary);
				}

				return _closeLibraryCommand;
			}
		}

		public void CloseLibrary()
		{
			// Runs synchronously, so callers such as OpenLibrary and ExitApplication continue only
			// after the project is closed.
			ExecuteFunction("CloseLibrary", false);
		}

		void Async_CloseLibrary()
		{
			// Delete library project
			Sym3BaseProject pTemp = LibraryProject;
			// The property is cleared before Close is called, so HasProject turns false before the
			// old project shuts down.
			LibraryProject = null;
			if (pTemp != null)
				pTemp.Close();

			// Cleanup MyEquipment types
			Types.Clear();
		}

		void Async_CloseLibrary_Completed()
		{
			SetWorkingState(false, null);
			LibraryProject = null;
		}

		#endregion

		#endregion

		#region Exit

		#region ExitCommand

		/// <summary>
		/// Must be set by the host before ExitCommand runs. A null action throws
		/// NullReferenceException after the library has already been closed.
		/// </summary>
		public Action ExitAction { get; set; }

		ICommand _exitCommand;
		public ICommand ExitCommand
		{
			get
			{
				if (_exitCommand == null)
				{
					_exitCommand = new RelayCommand(ExitApplication);
				}

				return _exitCommand;
			}
		}

		// Close library, call close application
		void ExitApplication()
		{
			// The library closes synchronously, before the host's exit action runs.
			CloseLibrary();
            ExitAction();
		}

		#endregion

		#endregion

		#region Import

		#region ImportCommand

		ICommand _importCommand;
		public ICommand ImportCommand
		{
			get
			{
				if (_importCommand == null)
				{
					_importCommand = new RelayCommand(Import, CanExecuteImportCommand);
				}

				return _importCommand;
			}
		}

		bool CanExecuteImportCommand()
		{
			return HasProject;
		}

		void Import()
		{
            string filter = "Talnedor Project Files (*.s3lib, *.s3d, *.s3i, *.s3o)|*.s3lib;*.s3d;*.s3i;*.s3o|All Files|*.*";
            string selectedPath = dialogService.OpenFileDialog(filter, FENRATRA.LanguageService.Instance["StringImport"]);
            if (string.IsNullOrEmpty(selectedPath)) return;
            // The import itself is left to the dialog service, which receives the open project and
            // the chosen file.
            dialogService.ImportMyEquipmentDialog(LibraryProject, selectedPath);
        }

		#endregion

		#region ExportCommand

		ICommand _exportCommand;
		public ICommand ExportCommand
		{
			get
			{
				if (_exportCommand == null)
				{
					_exportCommand = new RelayCommand(Export, CanExecuteExportCommand);
				}

				return _exportCommand;
			}
		}

		bool CanExecuteExportCommand()
		{
			return (HasProject);
		}

		/// <summary>
		/// Runs synchronously on the calling thread. Unlike Save As, it leaves SelectedPath
		/// unchanged, so a later Save still targets the previous file.
		/// </summary>
		void Export()
		{
			string filter = "Talnedor Library files (*.s3lib)|*.s3lib|All files (*.*)|*.*";
            string selectedPath = dialogService.SaveFileDialog(filter, FENRATRA.LanguageService.Instance["StringExport"]);
            if (string.IsNullOrEmpty(selectedPath)) return;
            foreach (ViewModelTreeViewItem_Type vmType in Types)
            {
                UpdateInstanceXML_StandardType(vmType);
            }
            LibraryProject.SaveAs(selectedPath);
		}

		#endregion

		#endregion

		#region New Equipment

		#region NewTypeFromShapeCommand

		ICommand _newEquipmentFromShapeCommand;
		public ICommand NewEquipmentFromShapeCommand
		{
			get
			{
				if (_newEquipmentFromShapeCommand == null)
				{
					_newEquipmentFromShapeCommand = new RelayCommand(NewEquipmentFromShape, CanExecuteNewEquipmentFromShapeCommand);
				}

				return _newEquipmentFromShapeCommand;
			}
		}

		bool CanExecuteNewEquipmentFromShapeCommand()
		{
			return (HasProject);
		}

		void NewEquipmentFromShape()
		{
            NewEquipmentFromShape(null);
        }

		/// <summary>
		/// Returns null if no model file is chosen. Only a dialog result of 0 sets splitParts. Any
		/// other answer, Cancel included, still creates the type without splitting. A null parent
		/// creates a top-level type.
		/// </summary>
		public ITypeMyEquipmentFromShape NewEquipmentFromShape(ITypeMyEquipment parent)
		{
			string filter = "3D Model File (*.3ds, *.obj, *.dxf, *.dae)|*.3ds;*.obj;*.dxf;*.dae|All Files|*.*";
            string selectedPath = dialogService.OpenFileDialog(filter, FENRATRA.LanguageService.Instance["StringOpenModelFile"]);
            if (string.IsNullOrEmpty(selectedPath)) return null;

            bool splitParts = (dialogService.ShowMessage_YesNoCancel("Do you want to split parts?", "Split parts") == 0);
			return LibraryProject.MyEquipmentTypes.NewFromShape(selectedPath, parent, splitParts);
		}

		#endregion

		#region NewTypeFromStandardType

		ICommand _newEquipmentFromStandardTypeCommand;
		public ICommand NewEquipmentFromStandardTypeCommand
		{
			get
			{
				if (_newEquipmentFromStandardTypeCommand == null)
				{
					// The command parameter arrives typed as IEquipmentTypeStandard. A null
					// parameter creates nothing.
					_newEquipmentFromStandardTypeCommand = new RelayCommand<IEquipmentTypeStandard>(NewEquipmentFromStandardType);
				}

				return _newEquipmentFromStandardTypeCommand;
			}
		}

		void NewEquipmentFromStandardType(IEquipmentTypeStandard type)
		{
			NewEquipmentFromStandardType(type, null);
		}

		ITypeMyEquipmentFromType NewEquipmentFromStandardType(IEquipmentTypeStandard type, ITypeMyEquipment parent)
		{
			if (type == null) return null;
			return LibraryProject.MyEquipmentTypes.NewFromStandardType(type, parent);
		}

		#endregion

		#endregion

		#region Simulation

		#region StartSimulationCommand
		ICommand _StartSimulationCommand;
		public ICommand StartSimulationCommand
		{
			get
			{
				if (_StartSimulationCommand == null)
				{
					_StartSimulationCommand = new RelayCommand(StartSimulation, CanExecuteStartSimulationCommand);
				}

				return _StartSimulationCommand;
			}
		}

		/// <summary>
		/// A start needs a project and a selected type, and it is refused while a run is active.
		/// This also stops the message handler from being subscribed twice.
		/// </summary>
		bool CanExecuteStartSimulationCommand()
		{
			if (LibraryProject == null) return false;
			if (SelectedType == null) return false;
			if (IsSimulationRunning) return false;

			return true;
		}

        /// <summary>
        /// Builds one script named "MainScript". It defines OnSimulationStart, which logs a line
        /// and creates one instance, followed by the type's own SimulationScript with {{NAME}}
        /// replaced. For a type named Conveyor, the instance line is var _Conveyor1 = new
        /// Conveyor("Conveyor1", "Conveyor"). AppendFormat adds no newline, so the following
        /// AppendLine("") ends that line.
        /// </summary>
        void StartSimulation()
        {
            ITypeMyEquipment selectedTypeDefinition = SelectedType.TypeDefinition;

            StringBuilder statements = new StringBuilder();
            statements.AppendLine("function OnSimulationStart() {");
            statements.AppendLine("  LogDebug(\"OnSimulationStart called\");");
            if (selectedTypeDefinition != null)
                statements.AppendFormat("    var _{0} = new {1}(\"{0}\", \"{2}\");", selectedTypeDefinition.Name + "1", selectedTypeDefinition.Name, selectedTypeDefinition.Name);
            statements.AppendLine("");
            statements.AppendLine("}");
           if (selectedTypeDefinition != null)
                statements.AppendLine(selectedTypeDefinition.SimulationScript.Replace("{{NAME}}", selectedTypeDefinition.Name));
            
            // Subscribed here and removed in StopSimulation. Messages are cleared before the
            // start, so only messages from this run are listed.
            SimulationContext.FutureObserver.OnUserMessage += FutureObserver_OnUserMessage;
            Dictionary<string, string> scripts = new Dictionary<string, string>();
            scripts.Add("MainScript", statements.ToString());
            Messages.Clear();
            // The third argument is true only when the project's distance unit is Feet.
            SimulationContext.FutureObserver.StartSimulation(0, scripts, (LibraryProject.DistanceUnit == FENRATRA.DistanceUnit.Feet), LibraryProject.Colors, "", false);
            IsSimulationRunning = true;
        }
        #endregion

        #region StopSimulationCommand
        ICommand _StopSimulationCommand;
        public ICommand StopSimulationCommand
        {
            get
            {
                if (_StopSimulationCommand == null)
                {
                    _StopSimulationCommand = new RelayCommand(StopSimulation, CanExecuteStopSimulationCommand);
                }

                return _StopSimulationCommand;
            }
        }

        bool CanExecuteStopSimulationCommand()
        {
            if (LibraryProject == null) return false;
            return (IsSimulationRunning);
        }

        void StopSimulation()
        {
            // The handler is removed before the simulation stops, so messages raised during
            // shutdown are not added to Messages.
            SimulationContext.FutureObserver.OnUserMessage -= FutureObserver_OnUserMessage;
            SimulationContext.FutureObserver.StopSimulation(false);
            IsSimulationRunning = false;
        }

        /// <summary>
        /// Keeps only categories that contain "Engine.Scripting". Within those, a type-0 message
        /// survives only from a category containing "Engine.Scripting.JavaScript". For example, a
        /// type-0 message from "Engine.Scripting" is dropped, while the same message from
        /// "Engine.Scripting.JavaScript" is kept. messageType is cast straight to LogType, so the
        /// numeric values must match.
        /// </summary>
        void FutureObserver_OnUserMessage(long realTime, long simulationTime, int messageType, string category, string location, string messageText)
        {
            if (category.Contains("Engine.Scripting"))
            {
                if (messageType != 0 || category.Contains("Engine.Scripting.JavaScript"))
                {
                    LogType logType = (LogType)messageType;
                    MessageModel message = new MessageModel();
                    message.Date = DateTime.Now;
                    message.Type = logType;
                    message.Category = category;
                    message.Location = location;
                    message.Text = messageText;
                    Messages.Add(message);
                }
            }
        }
        #endregion

        #region ShowHideGridCommand
        ICommand _ShowHideGridCommand;
        public ICommand ShowHideGridCommand
        {
            get
            {
                if (_ShowHideGridCommand == null)
                {
                    _ShowHideGridCommand = new RelayCommand(ShowHideGrid, CanExecuteShowHideGridCommand);
                }

                return _ShowHideGridCommand;
            }
        }

        bool CanExecuteShowHideGridCommand()
        {
            if (LibraryProject == null) return false;
            if (SelectedType == null) return false;

            return true;
        }

        /// <summary>
        /// Flips the flag through the property setter, which forwards the value to the scene
        /// instance.
        /// </summary>
        void ShowHideGrid()
        {
            HelperGridVisible = !HelperGridVisible;
        }
        #endregion

        #region ShowHideCubeCommand
        ICommand _ShowHideCubeCommand;
        public ICommand ShowHideCubeCommand
        {
            get
            {
                if (_ShowHideCubeCommand == null)
                {
                    _ShowHideCubeCommand = new RelayCommand(ShowHideCube, CanExecuteShowHideCubeCommand);
                }

                return _ShowHideCubeCommand;
            }
        }

        bool CanExecuteShowHideCubeCommand()
        {
            if (LibraryProject == null) return false;
            if (SelectedType == null) return false;

            return true;
        }

        void ShowHideCube()
        {
            // Flips the flag through the property setter, which forwards the value to the cube
            // instance.
            CubeVisible = !CubeVisible;
        }

        #endregion

        #endregion

        /// <summary>
        /// The busy state and the entry's status text are set first. On the synchronous path both
        /// delegates run inline, and the completion's SetWorkingState(false, null) resets the
        /// status before this method returns.
        /// </summary>
        void ExecuteFunction(string key, bool async)
        {
            Function function = functions[key];
            SetWorkingState(true, function.StatusText);

            if (async)
            {
                worker.RunWorkerAsync(function.Key);
            }
            else
            {
                function.Execution();
                function.ExecutionCompleted();
            }
        }

        /// <summary>
        /// Order matters. Existing layers and cameras are removed, the add handler is attached, and
        /// the helper layer is created before the grid and cube, which need its LayerId. Then each
        /// master type adds its own layer and camera, and finally every camera hides all layers.
        /// </summary>
        void InitTypes()
        {
            if (LibraryProject == null)
            {
                Types.Clear();
                return;
            }

            LibraryProject.Layers.RemoveAll();
            LibraryProject.Cameras.RemoveAll();

            // Attached to the current project's Objects collection each time a project is loaded,
            // so types added later also get tree items.
            LibraryProject.MyEquipmentTypes.Objects.CollectionChanged += Objects_CollectionChanged;
            layerHelpers = LibraryProject.Layers.New("__Helpers__") as ILayer;
            CreateHelperGrid();
            CreateCube();

            // Only master types become roots. Their children are built by the recursion in
            // AddMyEquipment.
            foreach (ITypeMyEquipment type in LibraryProject.MyEquipmentTypes.Objects)
            {
                if (type.IsMaster)
                {
                    ViewModelTreeViewItem_Type viewModel = AddMyEquipment(type, null, null);
                    Types.Add(viewModel);
                }
            }

            // hide all cameras
            // we use camera.HideAllLayers instead of camera.ShowAllLayers,
            // because a new created layer is visible in all cameras. and
            // when adding a new equipment it shows up in all cameras
            foreach (ICamera camera in LibraryProject.Cameras)
            {
                camera.HideAllLayers();
            }
        }

        void Objects_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // we only handle adding because we want to show all renamings and deleting
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                AddMyEquipment(e.NewItems);
            }
        }

        /// <summary>
        /// Each added master type becomes a new root. Added non-master types get no tree item here.
        /// </summary>
        void AddMyEquipment(System.Collections.IList iList)
        {
            foreach (ITypeMyEquipment type in iList)
            {
                if (type.IsMaster)
                {
                    Types.Add(AddMyEquipment(type, null, null));
                }
            }
        }

        /// <summary>
        /// Builds the item for one type and, recursively, for all its children. Only roots, whose
        /// parent argument is null, get a layer and a camera named by the type's Id string.
        /// DeleteItem later looks them up by that same name. The type must be an ITypeMyEquipment,
        /// because its Children are read through that cast.
        /// </summary>
        ViewModelTreeViewItem_Type AddMyEquipment(IBaseObject type, IBaseObject parent, ViewModelTreeViewItem viewModelParent)
        {
            if (parent == null)
            {
                LibraryProject.Layers.New(type.Id.ToString());
                LibraryProject.Cameras.New(type.Id.ToString());
            }

            ITypeMyEquipment typeMyEquipment = type as ITypeMyEquipment;

            ViewModelTreeViewItem_Type newViewModel = new ViewModelTreeViewItem_Type(this, typeMyEquipment, viewModelParent);

            foreach (IBaseObject typeChild in typeMyEquipment.Children)
            {
                ViewModelTreeViewItem_Type viewModelChild = AddMyEquipment(typeChild, type, newViewModel);
                newViewModel.Children.Add(viewModelChild);
            }

            return newViewModel;
        }

        /// <summary>
        /// Searches only the root items and matches by reference, so a child type is never found.
        /// </summary>
        ViewModelTreeViewItem_Type GetMyEquipmentViewModel(ITypeMyEquipment type)
        {
            foreach (ViewModelTreeViewItem_Type viewModel in Types)
            {
                if (viewModel.TypeDefinition == type) return viewModel;
            }

            return null;
        }

		void SetWorkingState(bool state, string stateText)
		{
			IsWorking = state;
			// A null or empty text shows "Ready", which is how every completion step resets the
			// status line.
			if (string.IsNullOrEmpty(stateText))
			{
				StatusText = "Ready";
			}
			else
			{
				StatusText = stateText;
			}
		}

		#region MyEquipment Service

		int attachedProcessId;
		/// <summary>
		/// Stores the process id, leaves stand-alone mode, and asks the service channel for the
		/// project file. The file is then opened synchronously, and this process's id is reported
		/// through OnConnected only after the open has finished.
		/// </summary>
		public void AttachToProcess(int attachedProcessId)
        {
            this.attachedProcessId = attachedProcessId;
			IsStandAlone = false;
            SelectedPath = FENRATRA.Talnedor.Communication.MyEquipmentServiceCommunication.Instance.ClientChannel.GetMyEquipmentProjectFile();
			ExecuteFunction("OpenLibrary", false);
            FENRATRA.Talnedor.Communication.MyEquipmentServiceCommunication.Instance.ClientChannel.OnConnected(System.Diagnostics.Process.GetCurrentProcess().Id);
		}

		/// <summary>
		/// Serializes the edited instances as Save does, then writes synchronously to SelectedPath
		/// on the calling thread.
		/// </summary>
		internal void ApplyChanges()
		{
			foreach (ViewModelTreeViewItem_Type vmType in Types)
			{
				UpdateInstanceXML_StandardType(vmType);
			}

			LibraryProject.SaveAs(SelectedPath);
		}

		public ITypeMyEquipmentFromShape AddChildFromShape(ITypeMyEquipment parent)
		{
            // Unlike the toolbar command, adding a child needs a parent: a null parent returns
            // null before any dialog opens.
            if (parent == null) return null;
            return NewEquipmentFromShape(parent);
        }

		public ITypeMyEquipmentFromType AddChildFromStandardType(IEquipmentTypeStandard type, ITypeMyEquipment parent)
		{
			if (type == null) return null;
			if (parent == null) return null;
			return NewEquipmentFromStandardType(type, parent);
		}

		public ITypeMyEquipmentFromType AddChildFromPhysicsType(IEquipmentTypePhysics type, ITypeMyEquipment parent)
		{
			if (type == null) return null;
			if (parent == null) return null;
			// The physics type is passed to NewFromStandardType, with the same null guards as
			// AddChildFromStandardType.
			return LibraryProject.MyEquipmentTypes.NewFromStandardType(type, parent) ;
		}

        internal void DeleteItem(ViewModelTreeViewItem_Type viewModelItemToBeRemoved)
        {
            if (viewModelItemToBeRemoved == null) return;

            // The definition is read before Delete is called and is used for every step after it.
            ITypeMyEquipment typeMyEquipment = viewModelItemToBeRemoved.TypeDefinition;

            viewModelItemToBeRemoved.Delete();

            // Master types lose the layer and camera named after their Id, which AddMyEquipment
            // created.
            if (typeMyEquipment.IsMaster)
            {
                IBaseObject layer = LibraryProject.Layers.Get(typeMyEquipment.Id.ToString());
                LibraryProject.Layers.Remove(layer);
                IBaseObject camera = LibraryProject.Cameras.Get(typeMyEquipment.Id.ToString());
                LibraryProject.Cameras.Remove(camera);
            }

            // A root item only leaves Types. A child is removed from its parent item and from the
            // parent type's definition.
            if (viewModelItemToBeRemoved.Parent == null)
            {
                Types.Remove(viewModelItemToBeRemoved);
                return;
            }

            viewModelItemToBeRemoved.Parent.RemoveChild(viewModelItemToBeRemoved);

            ViewModelTreeViewItem_Type viewModelParent = viewModelItemToBeRemoved.Parent as ViewModelTreeViewItem_Type;

            if (viewModelParent != null)
            {
                viewModelParent.TypeDefinition.RemoveChild(typeMyEquipment);
            }
        }

        #endregion

        /// <summary>
        /// Each is built once for the life of this view model. Later calls to CreateCube and
        /// CreateHelperGrid return early once these are set.
        /// </summary>
        IMModelInstance unitCube;
        IMModelInstance helperGrid;

        void CreateCube()
        {
            if (unitCube != null) return;

            // Statt des Schachbrett-Musters lösen wir alles durch Texture patches
            // und reduzieren damit die Anzahl der Modelinstanzen auf einen Quader.
            IMSceneGraph graph = LibraryProject.SimulationContext.GetSceneGraph();
            IMCubeGeometry cubeGeometry = graph.CreateCubeGeometry();
            IMModelPrototype cubeModel = graph.CreateModelPrototype();
            IMModelPartPrototype facePart = cubeModel.CreateModelPart("UnitCube");
            facePart.SetColour(0.8f, 0.8f, 0.8f, 0.5f);
            facePart.AddGeometry(cubeGeometry);
            IMTexture tex = graph.CreateTexture();
            string path = System.Windows.Forms.Application.ExecutablePath; path = path.Remove(path.LastIndexOf("\\"));
            tex.LoadFromFile(path + "\\Components\\unitcube.png");
            facePart.SetTexture(tex);
            graph.DeleteTexture(tex);
            unitCube = cubeModel.CreateModelInstance("UnitCube", null);
            unitCube.SetSelectable(false);
            unitCube.SetLayerId(layerHelpers.LayerId);
            CubeVisible = false;
        }

        bool cubeVisible = true;
        /// <summary>
        /// Ignored until the cube exists. The field defaults to true, so the getter reports true
        /// until CreateCube sets it to false.
        /// </summary>
        public bool CubeVisible
        {
            get { return cubeVisible;  }
            set
            {
                if (unitCube != null)
                {
                    unitCube.SetVisible(value);
                    cubeVisible = value;
                }
            }
        }
        /// <summary>
        /// Draws a 100 by 100 grid at spacing 1 in the z = 0 plane. Both loops include their end
        /// value, so x runs from -50 to 50 in 101 lines, and y does the same, giving 202 segments.
        /// A step of 1.0 adds exactly in binary floating point, so the last line lands on 50.
        /// </summary>
        void CreateHelperGrid()
        {
            if (helperGrid != null) return;
            IMSceneGraph graph = LibraryProject.SimulationContext.GetSceneGraph();
            IMLineSequenceGeometry square = graph.CreateLineSequenceGeometry();
            int VERTEX_COUNT = 0;
            double gridWidth = 100.0;
            double gridDepth = 100.0;
            double gridSize = 1.0;
            double halfDepth = gridDepth * 0.5;
            double halfWidth = gridWidth * 0.5;
            double z = 0.0;
            for (double x = -halfDepth; x <= halfDepth; x += gridSize)
            {
                square.StartAt(x, -halfWidth, z);
                square.MoveTo(x, halfWidth, z);
                VERTEX_COUNT++;
            }
            for (double y = -halfWidth; y <= halfWidth; y += gridSize)
            {
                square.StartAt(-halfDepth, y, z);
                square.MoveTo(halfDepth, y, z);
                VERTEX_COUNT++;
            }
            IMModelPrototype gridModel = graph.CreateModelPrototype();
            IMModelPartPrototype gridPart = gridModel.CreateModelPart("HelperGrid");
            gridPart.SetColour(0.8f, 0.8f, 0.8f, 0.4f);
            gridPart.AddGeometry(square);
            helperGrid = gridModel.CreateModelInstance("HelperGrid", null);
            helperGrid.SetSelectable(false);
            helperGrid.SetLayerId(layerHelpers.LayerId);
            HelperGridVisible = true;

            return;
        }
        bool helperGridVisible = true;
        public bool HelperGridVisible
        {
            get { return helperGridVisible; }
            set
            {
                if (unitCube != null)
                {
                    helperGrid.SetVisible(value);
                    helperGridVisible = value;
                }
            }
        }
    }
}
