using System.IO;
using Addin.Developer.Panels;
using FENRATRA.Talnedor;

namespace Addin.Developer
{
	/// <summary>
	/// The developer add-in: the JavaScript macros of the user's macro folder in a dockable panel
	/// (run, edit, delete, new). The editor that loads it calls Init.
	/// </summary>
	public class AddIn : IAddIn
	{
		public string Name { get { return "Developer"; } }
		public string Description { get { return "JavaScript macros of the user's macro folder: run, edit, delete, new."; } }
		public string Author { get { return "FENRATRA"; } }
		public string Version { get { return GetType().Assembly.GetName().Version.ToString(); } }

		public ISym3BaseEditor Editor { get; private set; }
		public IAddInRibbon AddInRibbon { get; private set; }
		public MacroPanel MacroPanel { get; private set; }

		/// <summary>
		/// The macro folder is "Macros" under the application's user settings folder.
		/// </summary>
		public void Init(ISym3BaseEditor editor)
		{
			Editor = editor;
			AddInRibbon ribbon = new AddInRibbon(editor);
			AddInRibbon = ribbon;
			MacroPanel = new MacroPanel(editor, ribbon, Path.Combine(editor.Application.UserSettingsPath, "Macros"));
			editor.Application.AddDockablePanel(MacroPanel);
		}
	}
}
