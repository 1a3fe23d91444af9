using System.Drawing;
using System.Resources;
using FENRATRA.Resources;

namespace Addin.Developer.Properties
{
	/// <summary>
	/// The add-in's resources (there is no .resx): images are blank placeholders of their size;
	/// texts are read by name through ResourceManager.
	/// </summary>
	public static class Resources
	{
		private static ResourceManager resourceManager;

		public static ResourceManager ResourceManager
		{
			get { return resourceManager ?? (resourceManager = new StaticResourceManager(typeof(Resources))); }
		}

		public static Bitmap vso32 { get { return SharedResources.Blank("Addin.Developer.vso32", 32, 32); } }
		public static Bitmap Notepad_plus_plus32 { get { return SharedResources.Blank("Addin.Developer.Notepad_plus_plus32", 32, 32); } }
		public static Bitmap Macro16 { get { return SharedResources.Blank("Addin.Developer.Macro16", 16, 16); } }
		public static Bitmap Macro32 { get { return SharedResources.Blank("Addin.Developer.Macro32", 32, 32); } }

		public static string StringAskUndoRedoClearHistoryMacroEditor { get { return "Running a macro clears the undo history. Do you want to run it?"; } }
	}
}
