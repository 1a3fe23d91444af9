/*
 * Editor contracts that UI code and tools call. ISym3BaseEditor exposes the open project, logging,
 * UI freezing, help and many Action methods, most returning an ExecuteActionResult.
 * ISym3DesignerEditor adds simulation control, 3D views and schedule import, and
 * ISym3OperatorEditor adds resource, window, alarm, datalog, user, role and permission actions, so
 * a caller holding either derived contract can also use every base action. Many actions come as
 * overloads: a parameterless form next to one taking a file name, coordinates or options.
 * ISym3OperatorServerService stands apart with only Start and Stop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Forms;
using FENRATRA.SAF;
using FENRATRA.Talnedor.Operator.Runtime;
using FENRATRA.Talnedor.Equipment;

namespace FENRATRA.Talnedor
{

    /// <summary>
    /// Because it extends INotifyPropertyChanged, every implementation carries a PropertyChanged
    /// event that bindings can subscribe to.
    /// </summary>
    public interface ISym3BaseEditor : IProjectable, INotifyPropertyChanged
    {
        IVersionInfo Version { get; }
        string UpdateUrl { get; }
        bool IsLicensed { get; }
        /// <summary>
        /// Declared as a pair with UnfreezeUI. The contract declares no nesting count, so what
        /// happens on repeated freezes depends on the implementation.
        /// </summary>
        void FreezeUI();
        void UnfreezeUI();
        IApplication Application { get; }
        ISym3Project Project { get; }
        /// <summary>
        /// The message text goes in and comes back through the ref parameter, which leaves the bool
        /// result free to signal the outcome.
        /// </summary>
        bool GetGitCommitMessage(ref string initialMessage);
        ILogger Logger { get; }
        string ApplicationOpenFilter { get; }
        string ApplicationSaveFilter { get; }
        /// <summary>
        /// There is one method per log level (debug, info, warning, error), each taking only the
        /// text. The Logger property above also exposes an ILogger.
        /// </summary>
        void LogDebug(string text);
        void LogInfo(string text);
        void LogWarn(string text);
        void LogError(string text);
        ExecuteActionResult ActionExitApplication();
        /// <summary>
        /// The overloads build up: no arguments, then a DistanceUnit, then a DistanceUnit plus a
        /// version-control flag. Which values the shorter forms use is left to the implementation.
        /// </summary>
        ExecuteActionResult ActionNewProject();
        ExecuteActionResult ActionNewProject(DistanceUnit units);
        ExecuteActionResult ActionNewProject(DistanceUnit units, bool enableVersionControl);
        ExecuteActionResult ActionOpenProject();
        /// <summary>
        /// showMergeWindow defaults to true, so calling ActionMergeProject() with no argument
        /// passes true. The two-file overload further down has the same default.
        /// </summary>
        ExecuteActionResult ActionMergeProject(bool showMergeWindow = true);
        ExecuteActionResult ActionSaveProject();
        /// <summary>
        /// fileName defaults to null, so a plain ActionSaveProjectAs() call sends null and the
        /// implementation has to handle it.
        /// </summary>
        ExecuteActionResult ActionSaveProjectAs(string fileName = null);
        ExecuteActionResult ActionAddUserMessage(LogType type, string text);
        string ReportOutputFolder { get; }
        event EventHandler OnProjectClosed;
        /// <summary>
        /// This overload of ActionOpenProject names the file directly instead of taking no
        /// argument.
        /// </summary>
        ExecuteActionResult ActionOpenProject(string fileName);
        ExecuteActionResult ActionMergeProject(string fileA, string fileB, bool showMergeWindow = true);
        ExecuteActionResult ActionCloseProject();

        /// <summary>
        /// The askToSave overload of ActionCloseProject. The parameterless form leaves that choice
        /// to the implementation.
        /// </summary>
        ExecuteActionResult ActionCloseProject(bool askToSave);

        /// <summary>
        /// Takes a non-generic ICollection, so any collection type can be passed.
        /// </summary>
        ExecuteActionResult ActionCopy(ICollection items);
        ExecuteActionResult ActionResetIds();
        /// <summary>
        /// manager is optional and defaults to null, so callers may delete without passing an
        /// IBaseManagerCollection.
        /// </summary>
        ExecuteActionResult ActionDelete(ICollection items, IBaseManagerCollection manager = null);
        ExecuteActionResult ActionPaste();
        ExecuteActionResult ActionUndo();
        /// <summary>
        /// ActionUndoTo and ActionRedoTo take an int id, while ActionUndo and ActionRedo take no
        /// arguments.
        /// </summary>
        ExecuteActionResult ActionUndoTo(int id);
        ExecuteActionResult ActionRedoTo(int id);
        ExecuteActionResult ActionRedo();
        /// <summary>
        /// A paste overload with x, y and z coordinates. PasteFromClipboard further down offers
        /// only an x and y form.
        /// </summary>
        ExecuteActionResult ActionPaste(double x, double y, double z);
        ExecuteActionResult ActionEditProperties(object item);
        /// <summary>
        /// items is passed by ref, so the implementation may replace the caller's list with another
        /// instance, and callers must pass a variable, not an expression. ActionLocateEquipment,
        /// ActionOpenWindows and ActionCloseWindows use the same pattern.
        /// </summary>
        ExecuteActionResult ActionEditProperties(ref List<IBaseObject> items, bool forceOpen);
        ExecuteActionResult ActionNewComponent3D(string typeName);
        ExecuteActionResult ActionImportModel(string fileType);
        ExecuteActionResult ActionBTSImport();
        ExecuteActionResult ActionTest(int param);
        ExecuteActionResult ActionNewSystemProperty();
        ExecuteActionResult ActionNewMessage();
        ExecuteActionResult ActionOpenMessageManager();
        ExecuteActionResult ActionNewUDT();
        ExecuteActionResult ActionNewDevice();
        ExecuteActionResult ActionNewDatabaseDevice();
        ExecuteActionResult ActionEnable3DRendering(bool value);
        ExecuteActionResult ActionEnable3DEditMode(bool value);
        ExecuteActionResult ActionLocateEquipment(ref List<IBaseObject> items);
        ExecuteActionResult ActionUpdateMyEquipmentExistingIntances(string file);
        bool EditMode3D { get; set; }
        bool AlwaysDropProductInMiddle { get; set; }
        /// <summary>
        /// Unlike most actions, this one returns a string, taking source text in and handing a
        /// string back.
        /// </summary>
        string ActionEditMacro(string source);
        ExecuteActionResult ActionDevicePingIP(IDevice plc);
        ExecuteActionResult ActionTestDatabaseConnection(IDatabase databaseDevice);
        ExecuteActionResult ActionDevicePingMessage(IDevice plc);
        ExecuteActionResult ActionDeviceIOConfigurationImport(string fileName);
        ExecuteActionResult ActionDeviceIOConfigurationExport(string fileName);
        ExecuteActionResult ActionDeleteDeviceIOs(ICollection items);
        ExecuteActionResult ActionDeleteAllDeviceIOs();
        /// <summary>
        /// C# requires both out lists to be assigned before a normal return, so the caller's
        /// variables are always set, though the value assigned may be null. ActionValidateTagConfig
        /// below returns only errors.
        /// </summary>
        ExecuteActionResult ActionValidateDeviceIOConfig(out List<string> errors, out List<string> warnings);
        ExecuteActionResult ActionOpenPropertyPanel(bool open);
        ExecuteActionResult ActionOpenProjectExplorer(bool open);
        ExecuteActionResult ActionLocateObjectInProjectExplorer(List<IBaseObject> objects);
        ExecuteActionResult ActionExportProperties(string typeName);
        ExecuteActionResult ActionExportEquipmentProperties(string typeName);
        /// <summary>
        /// objectType defaults to null, so callers that omit it pass no explicit element type.
        /// </summary>
        ExecuteActionResult ActionOpenListEditor(IBaseObject entity, IList list, string propertyName, Type objectType = null);
        /// <summary>
        /// The two overloads differ only in filter: one string here, a string array on the next
        /// line.
        /// </summary>
        ExecuteActionResult ActionOpenEquipmentEditor(IBaseObject entity, IList list, string filter, string propertyName);
        ExecuteActionResult ActionOpenEquipmentEditor(IBaseObject entity, IList list, string[] filter, string propertyName);
        ExecuteActionResult ActionSaveToLibrary(List<IBaseObject> items);
        ExecuteActionResult ActionCreateComposite(List<IBaseObject> items);
        ExecuteActionResult ActionImportMyEquipment();
        ExecuteActionResult ActionImportMyEquipment(string fileName);
        /// <summary>
        /// Each of the eight help and release-notes actions has an optional url parameter, so all
        /// of them can be called without an argument.
        /// </summary>
        ExecuteActionResult ActionOpenHelpOffline(string url = "");
        ExecuteActionResult ActionOpenHelpOnline(string url = "");
        ExecuteActionResult ActionOpenScriptHelpOffline(string url = "");
        ExecuteActionResult ActionOpenScriptHelpOnline(string url = "");
        ExecuteActionResult ActionOpenMacroHelpOffline(string url = "");
        ExecuteActionResult ActionOpenMacroHelpOnline(string url = "");
        ExecuteActionResult ActionOpenReleaseNotesOffline(string url = "");
        ExecuteActionResult ActionOpenReleaseNotesOnline(string url = "");
        ExecuteActionResult ActionDataSourceIOImport(string fileName);
        ExecuteActionResult ActionDataSourceIOExport(string fileName);
        ExecuteActionResult ActionDeleteDataSourceIOs(ICollection items);
        /// <summary>
        /// Returns the new IDataSource itself rather than an ExecuteActionResult, as ActionNewText
        /// does with its IResourceText.
        /// </summary>
        IDataSource ActionNewDataSource();
        ExecuteActionResult ActionExportPropertiesDataSources();
        ExecuteActionResult ActionImportPropertiesDataSources();
        ExecuteActionResult ActionBrowseOpcServer();
        ExecuteActionResult ActionManageTags();
        ExecuteActionResult ActionExportPropertiesTags();
        ExecuteActionResult ActionImportPropertiesTags();
        ExecuteActionResult ActionExportTags();
        ExecuteActionResult ActionImportTags();
        ExecuteActionResult ActionDeleteAllTags();
        ExecuteActionResult ActionValidateTagConfig(out List<string> errors);
        IExtensionManager ExtensionManager { get; }
        IResourceText ActionNewText();
        ExecuteActionResult ActionDeleteAllTexts();
        ExecuteActionResult ActionManageTexts();
        ExecuteActionResult ActionExportTexts();
        ExecuteActionResult ActionImportTexts();
        ExecuteActionResult ActionOpenMyEquipmentEditor();
        ExecuteActionResult ActionOpenImportMyEquipment();
        IPropertyControlCreator PropertyControlCreator { get; }
        bool ExperimentalMode { get; }
        /// <summary>
        /// Receives the client's process id as an int.
        /// </summary>
        void MyEquipmentEditorConnected(int clientProcessId);
        void ActionEditProductScheduleEntryComponents(IProductSchedule iProductSchedule);
        bool ReplayRecordingEnabled { get; }
        ExecuteActionResult ActionExecuteMacroFile(string fileName);
        /// <summary>
        /// There are two PasteFromClipboard overloads, one without coordinates and one with x and
        /// y. Unlike ActionPaste, they have no z form.
        /// </summary>
        ExecuteActionResult PasteFromClipboard();
        ExecuteActionResult PasteFromClipboard(double x, double y);
        /// <summary>
        /// Settable, so callers can switch drag mode on and off from outside.
        /// </summary>
        bool IsInEquipmentDragMode { get; set; }
        void UpdatePanelPropertyEditorSelection();
        /// <summary>
        /// Takes the WPF KeyEventArgs of a KeyDown event. Typed as EventArgs so that the editor
        /// (and this contract) loads where WPF does not (Mono): a signature naming a WPF type
        /// fails to load there.
        /// </summary>
        void UndoKeyDownHandler(object sender, System.EventArgs keyEventArgs);
        IPanelProjectExplorer PanelProjectExplorer { get; }
        /// <summary>
        /// Takes the selection as an ObservableCollection&lt;object&gt;, plus a type name and an
        /// int width and height.
        /// </summary>
        void OpenDetachedProperties(ObservableCollection<object> selection, string typeName, int width, int height);
        void UpdateGraphicsSettings();
        void UpdateSimulationSettings();
        /// <summary>
        /// Takes the project as an argument rather than reading Project, so the caller chooses
        /// which project it runs for.
        /// </summary>
        void InitializeUndoManager(ISym3Project project);
    }

    /// <summary>
    /// The designer contract: everything in ISym3BaseEditor plus simulation run control, 3D views,
    /// schedules, screenshots and the color manager.
    /// </summary>
    public interface ISym3DesignerEditor : ISym3BaseEditor
    {
        ExecuteActionResult ActionNewView3D();
        ExecuteActionResult ActionCloseAllView3D();
        ExecuteActionResult ActionRealTime();
        /// <summary>
        /// Takes a double value; ISym3Project exposes WarpSpeed as a double as well.
        /// </summary>
        ExecuteActionResult ActionTimeWarp(double value);
        ExecuteActionResult ActionRunThrough();
        /// <summary>
        /// A toggle action alongside the separate start, stop and pause-resume actions that follow.
        /// </summary>
        ExecuteActionResult ActionStartStopSimulation();
        ExecuteActionResult ActionStartSimulation();
        /// <summary>
        /// The start variants differ by suffix: Record, At, and RecordAt for both.
        /// ISym3Project.StartSimulation has overloads taking a replay-recording flag and a
        /// DateTime.
        /// </summary>
        ExecuteActionResult ActionStartSimulationAndRecord();
        ExecuteActionResult ActionStartSimulationAndRecordAt();
        ExecuteActionResult ActionStartSimulationAt();
        ExecuteActionResult ActionStopSimulation();
        ExecuteActionResult ActionPauseResumeSimulation();
        IView3DHostControl ActiveView3DHostControl { get; }
        /// <summary>
        /// The parameterless form returns nothing, while the file-name overload on the next line
        /// returns an int.
        /// </summary>
        void ActionImportSchedules();
        int ActionImportSchedules(string fileName);
        /// <summary>
        /// Returns a bool for the outcome and takes the equipment plus a full file path in
        /// fullPathImageFilePng.
        /// </summary>
        bool TakeScreenshot(IBaseEquipment equipment, string fullPathImageFilePng);
        ExecuteActionResult ActionOpenColorManager();
    }

    /// <summary>
    /// The operator contract: base editor actions plus actions for colors, images, audio, windows,
    /// frames, alarms, alarm priorities, datalogs, users, permissions and roles, mostly grouped as
    /// New, Manage, ExportProperties and ImportProperties. Alarms and datalogs have no New method
    /// here.
    /// </summary>
    public interface ISym3OperatorEditor : ISym3BaseEditor
    {
        ExecuteActionResult ActionOpen3DDesignView();
        ExecuteActionResult ActionClose3DDesignView();
        IResourceColor ActionNewColor();
        ExecuteActionResult ActionManageColors();
        ExecuteActionResult ActionExportPropertiesColors();
        ExecuteActionResult ActionImportPropertiesColors();
        /// <summary>
        /// Returns a List&lt;IBaseObject&gt; rather than a single object, unlike ActionNewColor or
        /// ActionNewAudio.
        /// </summary>
        List<IBaseObject> ActionNewImage();
        ExecuteActionResult ActionReplaceImages(ICollection items);
        ExecuteActionResult ActionManageImages();
        ExecuteActionResult ActionExportPropertiesImages();
        ExecuteActionResult ActionImportPropertiesImages();
        /// <summary>
        /// Takes an array of file paths and returns the created IResourceImage items as a list.
        /// ActionImportAudios does the same for audio.
        /// </summary>
        List<IResourceImage> ActionImportImages(string[] files);
        IResourceAudio ActionNewAudio();
        ExecuteActionResult ActionManageAudios();
        ExecuteActionResult ActionExportPropertiesAudios();
        ExecuteActionResult ActionImportPropertiesAudios();
        List<IResourceAudio> ActionImportAudios(string[] files);
        IWindow ActionNewWindow();
        /// <summary>
        /// The window lists are passed by ref, so the implementation may swap in a different list
        /// object.
        /// </summary>
        ExecuteActionResult ActionOpenWindows(ref List<IBaseObject> items);
        ExecuteActionResult ActionCloseWindows(ref List<IBaseObject> items);
        ExecuteActionResult ActionManageWindows();
        ExecuteActionResult ActionExportPropertiesWindows();
        ExecuteActionResult ActionImportPropertiesWindows();
        ExecuteActionResult ActionPreviewWindow(IWindow window);
        IFrame ActionNewFrame();
        ExecuteActionResult ActionManageFrames();
        ExecuteActionResult ActionExportPropertiesFrames();
        ExecuteActionResult ActionImportPropertiesFrames();
        ExecuteActionResult ActionManageAlarms();
        ExecuteActionResult ActionExportPropertiesAlarms();
        ExecuteActionResult ActionImportPropertiesAlarms();
        /// <summary>
        /// Alarms and datalogs have Import, Export and DeleteAll actions next to their property
        /// import and export.
        /// </summary>
        ExecuteActionResult ActionImportAlarms();
        ExecuteActionResult ActionExportAlarms();
        ExecuteActionResult ActionDeleteAllAlarms();
        IAlarmPriority ActionNewAlarmPriority();
        ExecuteActionResult ActionManageAlarmPriorities();
        ExecuteActionResult ActionExportPropertiesAlarmPriorities();
        ExecuteActionResult ActionImportPropertiesAlarmPriorities();
        ExecuteActionResult ActionDeleteAllAlarmPriorities();
        ExecuteActionResult ActionManageDatalogs();
        ExecuteActionResult ActionExportPropertiesDatalogs();
        ExecuteActionResult ActionImportPropertiesDatalogs();
        ExecuteActionResult ActionExportDatalogs();
        ExecuteActionResult ActionImportDatalogs();
        ExecuteActionResult ActionDeleteAllDatalogs();
        IUser ActionNewUser();
        ExecuteActionResult ActionManageUsers();
        ExecuteActionResult ActionExportPropertiesUsers();
        ExecuteActionResult ActionImportPropertiesUsers();
        IPermission ActionNewPermission();
        ExecuteActionResult ActionManagePermissions();
        ExecuteActionResult ActionExportPropertiesPermissions();
        ExecuteActionResult ActionImportPropertiesPermissions();
        IRole ActionNewRole();
        ExecuteActionResult ActionManageRoles();
        ExecuteActionResult ActionExportPropertiesRoles();
        ExecuteActionResult ActionImportPropertiesRoles();
        ITemplate ActionNewControlTemplate(string typeName);
        ITemplate ActionNewEquipmentTemplate(string typeName);
        /// <summary>
        /// Takes a HotKeyType value and returns the new IHotKey.
        /// </summary>
        IHotKey ActionNewHotKey(HotKeyType hotkey);
        /// <summary>
        /// The operator services AlarmClientService, Events, Design3DView and Deployment are all
        /// getter-only.
        /// </summary>
        IAlarmClientService AlarmClientService { get; }
        IEventLogService Events { get; }
        void TabChanged(IBaseObject selectedEntity);
        IView3D Design3DView { get; }
        IDeploymentService Deployment { get; }
    }

    /// <summary>
    /// Stands alone: it extends no interface and offers only Start and Stop, with no result or
    /// reason returned.
    /// </summary>
    public interface ISym3OperatorServerService
    {
        void Start();
        void Stop();
    }
}
