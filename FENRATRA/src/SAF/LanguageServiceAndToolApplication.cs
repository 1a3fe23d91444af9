using System;
using System.IO;
using System.Reflection;
using System.Resources;

namespace FENRATRA
{
	/// <summary>
	/// Translated texts: Init names the resource assembly and the base name of its texts; Get and
	/// the indexer give the text of a key, or the key itself when there is no such text.
	/// </summary>
	public class LanguageService
	{
		private static readonly LanguageService instance = new LanguageService();
		private ResourceManager texts;

		private LanguageService()
		{
		}

		public static LanguageService Instance
		{
			get { return instance; }
		}

		/// <summary>
		/// Loads the resource assembly (a file in the program's folder, or an assembly name); when it
		/// cannot be loaded the keys stay untranslated.
		/// </summary>
		public void Init(string resourceAssembly, string baseName)
		{
			try
			{
				string file = Path.Combine(ToolApplication.ExecutingPath, resourceAssembly);
				Assembly asm = File.Exists(file) ? Assembly.LoadFrom(file) : Assembly.Load(Path.GetFileNameWithoutExtension(resourceAssembly));
				texts = new ResourceManager(baseName, asm);
			}
			catch (Exception)
			{
				texts = null;
			}
		}

		public string Get(string key)
		{
			if (string.IsNullOrEmpty(key))
				return "";
			string text = null;
			if (texts != null)
			{
				try
				{
					text = texts.GetString(key);
				}
				catch (MissingManifestResourceException)
				{
					text = null;
				}
			}
			return text ?? key;
		}

		public string this[string key]
		{
			get { return Get(key); }
		}
	}

	/// <summary>
	/// Where the program runs and keeps its per-user files.
	/// </summary>
	public static class ToolApplication
	{
		/// <summary>
		/// The folder of the program's files.
		/// </summary>
		public static string ExecutingPath
		{
			get { return AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar); }
		}

		/// <summary>
		/// The user's local (not roaming) application data folder.
		/// </summary>
		public static string ApplicationUserPath
		{
			get { return Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData); }
		}

		/// <summary>
		/// "x64" in a 64-bit process, else "x86".
		/// </summary>
		public static string PlatformTarget
		{
			get { return IntPtr.Size == 8 ? "x64" : "x86"; }
		}
	}
}
