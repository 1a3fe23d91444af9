using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using FENRATRA.SAF;
using FENRATRA.Talnedor.Equipment;
using FENRATRA.Talnedor.Exceptions;

namespace FENRATRA.Talnedor.UI
{
	/// <summary>
	/// The object actions of the editor: new, delete, copy and paste of project objects, and the
	/// actions whose editors are WPF windows of products other than the Designer (reported as
	/// not implemented here).
	/// </summary>
	public abstract partial class Sym3BaseEditor
	{
		private const string ClipboardFormat = "FENRATRA.Talnedor.Objects";

		private ISym3Project RequireProject(string action)
		{
			if (m_currentProject == null)
				throw new Sym3NotApplicableException("Cannot " + action + ": No project available.");
			return m_currentProject;
		}

		#region New, delete, edit
		/// <summary>Adds a component of the type to the project and selects it.</summary>
		public ExecuteActionResult ActionNewComponent3D(string typeName)
		{
			ISym3Project project = RequireProject("create component");
			if (project.Equipment == null)
				throw new Sym3NotApplicableException("Cannot create component: No equipment manager available in this product.");
			var equipment = project.Equipment.New(typeName) as IBaseObject;
			if (equipment == null)
				return ExecuteActionResult.ActionError;
			ActionLocateObjectInProjectExplorer(new List<IBaseObject> { equipment });
			return ExecuteActionResult.Ok;
		}

		private ExecuteActionResult NewIn(IBaseManagerCollection manager, string what)
		{
			RequireProject("create " + what);
			if (manager == null)
				throw new Sym3NotApplicableException("Cannot create " + what + ": not available in this product.");
			return manager.New() == null ? ExecuteActionResult.ActionError : ExecuteActionResult.Ok;
		}

		public ExecuteActionResult ActionNewSystemProperty() { return NewIn(m_currentProject?.SystemProperties as IBaseManagerCollection, "system property"); }
		public ExecuteActionResult ActionNewMessage() { return NewIn(m_currentProject?.Messages, "message"); }
		public ExecuteActionResult ActionNewUDT() { return NewIn(m_currentProject?.DataTypes, "data type"); }
		public ExecuteActionResult ActionNewDevice() { return NewIn(m_currentProject?.Devices, "device"); }
		public ExecuteActionResult ActionNewDatabaseDevice() { return NewIn(m_currentProject?.Databases, "database"); }

		public IResourceText ActionNewText()
		{
			return RequireProject("create text").Texts?.New() as IResourceText;
		}

		public IDataSource ActionNewDataSource()
		{
			return RequireProject("create data source").DataSources?.New() as IDataSource;
		}

		/// <summary>Removes the deletable items from their managers (the one given, or each item's own).</summary>
		public ExecuteActionResult ActionDelete(ICollection items, IBaseManagerCollection manager = null)
		{
			ISym3Project project = RequireProject("delete");
			if (items == null)
				return ExecuteActionResult.ActionError;
			UndoManagerNewOperation();
			int deleted = 0;
			foreach (IBaseObject item in items.OfType<IBaseObject>().ToList())
			{
				if (!item.IsDeletable)
					continue;
				var owner = manager ?? project.GetObjectManager(item) as IBaseManagerCollection;
				if (owner == null)
					continue;
				owner.Remove(item);
				deleted++;
			}
			UndoManagerCommit("Delete " + deleted + " object(s)");
			return deleted > 0 ? ExecuteActionResult.Ok : ExecuteActionResult.ActionError;
		}

		private static void RemoveAll(IBaseManagerCollection manager)
		{
			if (manager != null && manager.Objects.Count > 0)
				manager.RemoveMultiple(manager.Objects.ToList());
		}

		public ExecuteActionResult ActionDeleteAllTags() { RemoveAll(RequireProject("delete tags").Tags); return ExecuteActionResult.Ok; }
		public ExecuteActionResult ActionDeleteAllTexts() { RemoveAll(RequireProject("delete texts").Texts); return ExecuteActionResult.Ok; }
		public ExecuteActionResult ActionDeleteAllDeviceIOs() { RemoveAll(RequireProject("delete device I/Os").DeviceIOs); return ExecuteActionResult.Ok; }

		public ExecuteActionResult ActionDeleteDeviceIOs(ICollection items)
		{
			RequireProject("delete device I/Os").DeviceIOs?.RemoveMultiple(items);
			return ExecuteActionResult.Ok;
		}

		public ExecuteActionResult ActionDeleteDataSourceIOs(ICollection items)
		{
			RequireProject("delete data source I/Os").DataSourceIOs?.RemoveMultiple(items);
			return ExecuteActionResult.Ok;
		}

		/// <summary>Shows the object's properties (opening the property panel).</summary>
		public ExecuteActionResult ActionEditProperties(object item)
		{
			var list = new List<IBaseObject>();
			if (item is IBaseObject)
				list.Add((IBaseObject)item);
			return ActionEditProperties(ref list, true);
		}

		public ExecuteActionResult ActionEditProperties(ref List<IBaseObject> items, bool forceOpen)
		{
			if (PanelPropertyEditor == null)
				return ExecuteActionResult.ActionError;
			if (forceOpen)
				m_application.OpenDockablePanel(PanelPropertyEditor.Key);
			PanelPropertyEditor.Show(items);
			return ExecuteActionResult.Ok;
		}

		public void OpenDetachedProperties(ObservableCollection<object> selection, string typeName, int width, int height)
		{
			var grid = new PropertyGrid { Dock = DockStyle.Fill, SelectedObjects = selection == null ? new object[0] : selection.ToArray() };
			var form = new Form { Text = typeName + " Properties", Width = width, Height = height, ShowInTaskbar = false };
			form.Controls.Add(grid);
			form.Show(m_application.MainForm);
		}

		/// <summary>Edits the macro text in a code editor; the text as it was when the editor is cancelled.</summary>
		public string ActionEditMacro(string source)
		{
			using (var form = new Form { Text = "Macro", Width = 700, Height = 500, ShowInTaskbar = false, StartPosition = FormStartPosition.CenterParent })
			{
				var editor = new FENRATRA.UI.Controls.CodeEditor { Dock = DockStyle.Fill };
				editor.CodeText = source ?? "";
				var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 34 };
				var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
				var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
				buttons.Controls.AddRange(new Control[] { cancel, ok });
				form.Controls.Add(editor);
				form.Controls.Add(buttons);
				form.CancelButton = cancel;
				return form.ShowDialog(m_application.MainForm) == DialogResult.OK ? editor.CodeText : source;
			}
		}

		/// <summary>Opens the simulation scripts in a code editor tab; edits are written back to the first script.</summary>
		protected void ActionOpenSimulationScriptEditor()
		{
			ISym3Project project = RequireProject("edit the simulation script");
			var script = project.SimulationScripts?.Objects.OfType<IBaseScript>().FirstOrDefault();
			if (script == null)
				return;
			var editor = new FENRATRA.UI.Controls.CodeEditor { Dock = DockStyle.Fill };
			editor.CodeText = script.SourceCode ?? "";
			editor.TextChanged += (s, e) => script.SourceCode = editor.CodeText;
			var form = new Form { Text = script.Name, FormBorderStyle = FormBorderStyle.None, ShowInTaskbar = false };
			form.Controls.Add(editor);
			m_application.OpenDocument(FENRATRA.SAF.Factory.CreateDocument(form, script.Name));
		}
		#endregion

		#region Copy and paste
		/// <summary>Puts the items (their XML with their type names) on the clipboard.</summary>
		public ExecuteActionResult ActionCopy(ICollection items)
		{
			if (items == null)
				return ExecuteActionResult.ActionError;
			var root = new XElement("Objects");
			foreach (IBaseObject item in items.OfType<IBaseObject>())
				if (item.IsCopyable)
					root.Add(new XElement("Object", new XAttribute("type", item.TypeName), new XCData(item.ToXmlString())));
			if (!root.HasElements)
				return ExecuteActionResult.ActionError;
			var data = new DataObject();
			data.SetData(ClipboardFormat, root.ToString());
			data.SetText(root.ToString());
			Clipboard.SetDataObject(data, true);
			return ExecuteActionResult.Ok;
		}

		public ExecuteActionResult ActionPaste()
		{
			return PasteFromClipboard();
		}

		public ExecuteActionResult ActionPaste(double x, double y, double z)
		{
			return PasteFromClipboard();
		}

		public ExecuteActionResult PasteFromClipboard(double x, double y)
		{
			return PasteFromClipboard();
		}

		/// <summary>Adds copies (with new names) of the objects on the clipboard to their managers.</summary>
		public ExecuteActionResult PasteFromClipboard()
		{
			ISym3Project project = RequireProject("paste");
			IDataObject data = Clipboard.GetDataObject();
			string text = data == null ? null : (data.GetData(ClipboardFormat) as string ?? data.GetData(DataFormats.Text) as string);
			if (string.IsNullOrEmpty(text))
				return ExecuteActionResult.ActionError;
			XElement root;
			try
			{
				root = XElement.Parse(text);
			}
			catch (System.Xml.XmlException)
			{
				return ExecuteActionResult.ActionError;
			}
			var pasted = new List<IBaseObject>();
			foreach (XElement element in root.Elements("Object"))
			{
				var manager = project.GetManagerByObjectTypeName((string)element.Attribute("type")) as IBaseManagerCollection;
				IBaseObject copy = manager?.CopyFromXml(manager.GenerateNewName(), element.Value);
				if (copy != null)
					pasted.Add(copy);
			}
			if (pasted.Count == 0)
				return ExecuteActionResult.ActionError;
			ActionLocateObjectInProjectExplorer(pasted);
			return ExecuteActionResult.Ok;
		}
		#endregion

		#region Help
		/// <summary>The product's help, or the page of the address given.</summary>
		private ExecuteActionResult OpenHelp(string url)
		{
			if (string.IsNullOrEmpty(url))
				return ToEditorResult(m_application.ExecutePredefinedAction("help"));
			System.Diagnostics.Process.Start(url);
			return ExecuteActionResult.Ok;
		}

		public ExecuteActionResult ActionOpenHelpOffline(string url = "") { return OpenHelp(url); }
		public ExecuteActionResult ActionOpenHelpOnline(string url = "") { return OpenHelp(url); }
		public ExecuteActionResult ActionOpenScriptHelpOffline(string url = "") { return OpenHelp(url); }
		public ExecuteActionResult ActionOpenScriptHelpOnline(string url = "") { return OpenHelp(url); }
		public ExecuteActionResult ActionOpenMacroHelpOffline(string url = "") { return OpenHelp(url); }
		public ExecuteActionResult ActionOpenMacroHelpOnline(string url = "") { return OpenHelp(url); }
		public ExecuteActionResult ActionOpenReleaseNotesOffline(string url = "") { return OpenHelp(url); }
		public ExecuteActionResult ActionOpenReleaseNotesOnline(string url = "") { return OpenHelp(url); }
		#endregion

		#region Undo steps
		private static void UndoManagerNewOperation()
		{
			if (FENRATRA.Undo.UndoManager.Instance != null && FENRATRA.Undo.UndoManager.Instance.Enabled)
				FENRATRA.Undo.UndoManager.Instance.NewOperation();
		}

		private static void UndoManagerCommit(string description)
		{
			if (FENRATRA.Undo.UndoManager.Instance != null && FENRATRA.Undo.UndoManager.Instance.Enabled)
				FENRATRA.Undo.UndoManager.Instance.Commit(description);
		}
		#endregion

		#region Equipment editor
		/// <summary>
		/// Starts the equipment editor beside the program, told this process's id: it connects to
		/// the server the Designer started for it (MyEquipmentServiceCommunication) and edits the
		/// open project's equipment types.
		/// </summary>
		public ExecuteActionResult ActionOpenMyEquipmentEditor()
		{
			RequireProject("open the equipment editor");
			string editor = System.IO.Path.Combine(ToolApplication.ExecutingPath, "FENRATRA.Talnedor.EquipmentEditor.exe");
			if (!System.IO.File.Exists(editor))
				return ExecuteActionResult.ActionError;
			System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(editor, "-p " + System.Diagnostics.Process.GetCurrentProcess().Id) { UseShellExecute = false });
			return ExecuteActionResult.Ok;
		}
		#endregion

		#region Not implemented in this editor
		// The editors of these actions (merge window, import wizards, device, tag, text and
		// equipment-type managers, OPC browser) are WPF windows or belong to other products; the
		// Designer's editor reports them as not implemented, as its ExecuteAction logs it.
		public ExecuteActionResult ActionMergeProject(bool showMergeWindow = true) { return ExecuteActionResult.NotImplemented; }
		public ExecuteActionResult ActionMergeProject(string fileA, string fileB, bool showMergeWindow = true) { return ExecuteActionResult.NotImplemented; }
		public ExecuteActionResult ActionResetIds() { return ExecuteActionResult.NotImplemented; }
		public ExecuteActionResult ActionImportModel(string fileType) { return ExecuteActionResult.NotImplemented; }
		public ExecuteActionResult ActionBTSImport() { return ExecuteActionResult.NotImplemented; }
		public ExecuteActionResult ActionOpenMessageManager() { return ExecuteActionResult.NotImplemented; }
		public ExecuteActionResult ActionUpdateMyEquipmentExistingIntances(string file) { return ExecuteActionResult.NotImplemented; }
		public ExecuteActionResult ActionDevicePingIP(IDevice plc) { return ExecuteActionResult.NotImplemented; }
		public ExecuteActionResult ActionTestDatabaseConnection(IDatabase databaseDevice) { return ExecuteActionResult.NotImplemented; }
		public ExecuteActionResult ActionDevicePingMessage(IDevice plc) { return ExecuteActionResult.NotImplemented; }
		public ExecuteActionResult ActionDeviceIOConfigurationImport(string fileName) { return ExecuteActionResult.NotImplemented; }
		public ExecuteActionResult ActionDeviceIOConfigurationExport(string fileName) { return ExecuteActionResult.NotImplemented; }
		public ExecuteActionResult ActionValidateDeviceIOConfig(out List<string> errors, out List<string> warnings) { errors = new List<string>(); warnings = new List<string>(); return ExecuteActionResult.NotImplemented; }
		public ExecuteActionResult ActionExportProperties(string typeName) { return ExecuteActionResult.NotImplemented; }
		public ExecuteActionResult ActionExportEquipmentProperties(string typeName) { return ExecuteActionResult.NotImplemented; }
		public ExecuteActionResult ActionOpenListEditor(IBaseObject entity, IList list, string propertyName, Type objectType = null) { return ExecuteActionResult.NotImplemented; }
		public ExecuteActionResult ActionOpenEquipmentEditor(IBaseObject entity, IList list, string filter, string propertyName) { return ExecuteActionResult.NotImplemented; }
		public ExecuteActionResult ActionOpenEquipmentEditor(IBaseObject entity, IList list, string[] filter, string propertyName) { return ExecuteActionResult.NotImplemented; }
		public ExecuteActionResult ActionSaveToLibrary(List<IBaseObject> items) { return ExecuteActionResult.NotImplemented; }
		public ExecuteActionResult ActionCreateComposite(List<IBaseObject> items) { return ExecuteActionResult.NotImplemented; }
		public ExecuteActionResult ActionImportMyEquipment() { return ExecuteActionResult.NotImplemented; }
		public ExecuteActionResult ActionImportMyEquipment(string fileName) { return ExecuteActionResult.NotImplemented; }
		public ExecuteActionResult ActionDataSourceIOImport(string fileName) { return ExecuteActionResult.NotImplemented; }
		public ExecuteActionResult ActionDataSourceIOExport(string fileName) { return ExecuteActionResult.NotImplemented; }
		public ExecuteActionResult ActionExportPropertiesDataSources() { return ExecuteActionResult.NotImplemented; }
		public ExecuteActionResult ActionImportPropertiesDataSources() { return ExecuteActionResult.NotImplemented; }
		public ExecuteActionResult ActionBrowseOpcServer() { return ExecuteActionResult.NotImplemented; }
		public ExecuteActionResult ActionManageTags() { return ExecuteActionResult.NotImplemented; }
		public ExecuteActionResult ActionExportPropertiesTags() { return ExecuteActionResult.NotImplemented; }
		public ExecuteActionResult ActionImportPropertiesTags() { return ExecuteActionResult.NotImplemented; }
		public ExecuteActionResult ActionExportTags() { return ExecuteActionResult.NotImplemented; }
		public ExecuteActionResult ActionImportTags() { return ExecuteActionResult.NotImplemented; }
		public ExecuteActionResult ActionValidateTagConfig(out List<string> errors) { errors = new List<string>(); return ExecuteActionResult.NotImplemented; }
		public ExecuteActionResult ActionManageTexts() { return ExecuteActionResult.NotImplemented; }
		public ExecuteActionResult ActionExportTexts() { return ExecuteActionResult.NotImplemented; }
		public ExecuteActionResult ActionImportTexts() { return ExecuteActionResult.NotImplemented; }
		public ExecuteActionResult ActionOpenImportMyEquipment() { return ExecuteActionResult.NotImplemented; }
		public void MyEquipmentEditorConnected(int clientProcessId) { LogInfo("Equipment editor connected (process " + clientProcessId + ")."); }
		public void ActionEditProductScheduleEntryComponents(IProductSchedule iProductSchedule) { ActionEditProperties(iProductSchedule); }
		#endregion
	}
}
