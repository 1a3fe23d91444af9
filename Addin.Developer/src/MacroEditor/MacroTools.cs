using FENRATRA.Talnedor;

namespace Addin.Developer.MacroEditor
{
	/// <summary>
	/// The object a macro sees as its global "Tools", made for the editor the macro runs in.
	/// </summary>
	public class MacroTools
	{
		private readonly ISym3BaseEditor editor;

		public MacroTools(ISym3BaseEditor editor)
		{
			this.editor = editor;
		}
	}
}
