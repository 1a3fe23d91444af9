using System.Drawing;
using FENRATRA.Resources;

namespace FENRATRA.Talnedor.UI.Properties
{
	/// <summary>
	/// The resources of the editor layer. There is no art: every image is a blank placeholder of
	/// its size; the texts are the ones the editor shows.
	/// </summary>
	public static class Resources
	{
		private static System.Resources.ResourceManager resourceManager;

		public static System.Resources.ResourceManager ResourceManager
		{
			get { return resourceManager ?? (resourceManager = new StaticResourceManager(typeof(Resources))); }
		}

		public static string StringAskSaveProject { get { return "The project has been modified. Do you want to save it?"; } }

		public static Bitmap Talnedor_Pin_16 { get { return Blank("Talnedor_Pin_16", 16); } }
		public static Bitmap Talnedor_Unpin_16 { get { return Blank("Talnedor_Unpin_16", 16); } }

		internal static Bitmap Blank(string name, int size)
		{
			return SharedResources.Blank("Editor." + name, size, size);
		}
	}
}
