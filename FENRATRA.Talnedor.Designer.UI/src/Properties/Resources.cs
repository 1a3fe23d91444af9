using System.Drawing;
using System.IO;
using FENRATRA.Resources;

namespace FENRATRA.Talnedor.Designer.UI.Properties
{
	/// <summary>
	/// The Designer's resources. There is no art: every image is a blank placeholder of its size.
	/// The ribbon profile is designer_app.xml, embedded beside this class.
	/// </summary>
	public static class Resources
	{
		private static System.Resources.ResourceManager resourceManager;
		private static string designerApp;

		public static System.Resources.ResourceManager ResourceManager
		{
			get { return resourceManager ?? (resourceManager = new StaticResourceManager(typeof(Resources))); }
		}

		/// <summary>The XML profile of the main window: tools, application menu and ribbon tabs.</summary>
		public static string designer_app
		{
			get
			{
				if (designerApp == null)
					using (Stream stream = typeof(Resources).Assembly.GetManifestResourceStream("FENRATRA.Talnedor.Designer.UI.designer_app.xml"))
					using (var reader = new StreamReader(stream))
						designerApp = reader.ReadToEnd();
				return designerApp;
			}
		}

		public static string StringAskDeleteAllView3d { get { return "Do you want to close all 3D views?"; } }
		public static string StringAskDeleteView3d { get { return "Do you want to close this 3D view?"; } }
		public static string StringAskUndoRedoClearHistorySimulation { get { return "Starting the simulation clears the undo history. Do you want to go on?"; } }

		public static Icon IconDesigner { get { return SystemIcons.Application; } }

		public static Bitmap Disable3D_32 { get { return Blank("Disable3D_32", 32); } }
		public static Bitmap DivertRule_16 { get { return Blank("DivertRule_16", 16); } }
		public static Bitmap DivertRule_32 { get { return Blank("DivertRule_32", 32); } }
		public static Bitmap HandlerGroup_16 { get { return Blank("HandlerGroup_16", 16); } }
		public static Bitmap HandlerGroup_32 { get { return Blank("HandlerGroup_32", 32); } }
		public static Bitmap OperatorGroup_16 { get { return Blank("OperatorGroup_16", 16); } }
		public static Bitmap OperatorGroup_32 { get { return Blank("OperatorGroup_32", 32); } }
		public static Bitmap ProductSchedule_16 { get { return Blank("ProductSchedule_16", 16); } }
		public static Bitmap ProductSchedule_32 { get { return Blank("ProductSchedule_32", 32); } }
		public static Bitmap Move16 { get { return Blank("Move16", 16); } }
		public static Bitmap Move32 { get { return Blank("Move32", 32); } }
		public static Bitmap RealTime_32 { get { return Blank("RealTime_32", 32); } }
		public static Bitmap Record_32 { get { return Blank("Record_32", 32); } }
		public static Bitmap RunThrough_32 { get { return Blank("RunThrough_32", 32); } }
		public static Bitmap StartSimulation_32 { get { return Blank("StartSimulation_32", 32); } }
		public static Bitmap StopSimulation_32 { get { return Blank("StopSimulation_32", 32); } }
		public static Bitmap Talnedor_Pause_16 { get { return Blank("Talnedor_Pause_16", 16); } }
		public static Bitmap Talnedor_Pause_32 { get { return Blank("Talnedor_Pause_32", 32); } }
		public static Bitmap Talnedor_Resume_16 { get { return Blank("Talnedor_Resume_16", 16); } }
		public static Bitmap Talnedor_Resume_32 { get { return Blank("Talnedor_Resume_32", 32); } }
		public static Bitmap Talnedor_StartAt_32 { get { return Blank("Talnedor_StartAt_32", 32); } }
		public static Bitmap TimeWarp_32 { get { return Blank("TimeWarp_32", 32); } }

		private static Bitmap Blank(string name, int size)
		{
			return SharedResources.Blank("Designer." + name, size, size);
		}
	}
}
