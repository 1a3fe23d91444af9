using Addin.Extra.Panels;
using FENRATRA.Talnedor;

namespace Addin.Extra
{
	/// <summary>
	/// The extra add-in: a panel that searches the project's objects by name (WPF, so it does not
	/// run under Mono). The editor that loads it calls Init.
	/// </summary>
	public class AddIn : IAddIn
	{
		public string Name { get { return "Extra"; } }
		public string Description { get { return "Searches the objects of the project by name."; } }
		public string Author { get { return "FENRATRA"; } }
		public string Version { get { return GetType().Assembly.GetName().Version.ToString(); } }

		public ISym3BaseEditor Editor { get; private set; }

		/// <summary>The add-in has no ribbon commands.</summary>
		public IAddInRibbon AddInRibbon { get { return null; } }

		public void Init(ISym3BaseEditor editor)
		{
			Editor = editor;
			editor.Application.AddDockablePanel(new SearchPanel(editor));
		}
	}
}
