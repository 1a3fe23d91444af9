namespace FENRATRA.Talnedor.UI
{
	/// <summary>
	/// The editor's settings that views read without a reference to the editor. The editor loads
	/// them from the application settings when it starts.
	/// </summary>
	public class EditorSettingsManager
	{
		private static readonly EditorSettingsManager instance = new EditorSettingsManager();

		public static EditorSettingsManager Instance { get { return instance; } }

		private EditorSettingsManager()
		{
		}

		/// <summary>Experimental features on (setting "ExperimentalMode").</summary>
		public bool ExperimentalMode { get; set; }

		public void Load(FENRATRA.SAF.ISettings settings)
		{
			ExperimentalMode = ((bool?)settings?.LoadValue("ExperimentalMode", typeof(bool))).GetValueOrDefault();
		}
	}
}
