using System.Collections.Generic;
using System.IO;
using FENRATRA;
using FENRATRA.SAF;
using FENRATRA.Talnedor;

namespace Addin.Developer
{
	/// <summary>
	/// Receives the add-in's commands from the editor: opening a macro file in the editor's macro
	/// editor.
	/// </summary>
	public class AddInRibbon : IAddInRibbon
	{
		public const string ActionKeyOpenMacroEditor = "OpenMacroEditor";

		private readonly ISym3BaseEditor editor;

		public AddInRibbon(ISym3BaseEditor editor)
		{
			this.editor = editor;
		}

		public ExecuteActionResult ExecuteAction(string action, object param, List<IBaseObject> items)
		{
			if (action == ActionKeyOpenMacroEditor)
				return ActionOpenMacroEditor(param as string);
			return ExecuteActionResult.NotImplemented;
		}

		/// <summary>
		/// Shows the file's text in the editor's macro editor and writes the edited text back; a
		/// null answer (cancelled) leaves the file as it was.
		/// </summary>
		public ExecuteActionResult ActionOpenMacroEditor(string filename)
		{
			if (filename == null || !File.Exists(filename))
				return ExecuteActionResult.ActionError;
			string source = editor.ActionEditMacro(File.ReadAllText(filename));
			if (source == null)
				return ExecuteActionResult.ActionCancelByUser;
			File.WriteAllText(filename, source);
			return ExecuteActionResult.Ok;
		}
	}
}
