// The project file: one zip archive holding a file per manager (its XML) and any further files.
// Paths inside are kept with '/' and no leading slash; '\' and a leading '/' given by callers
// are accepted for the same entry.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace FENRATRA
{
	/// <summary>One file held in the compound file.</summary>
	public class CompoundFileItem
	{
		/// <summary>Path inside the compound file, e.g. "Scripts/Server/Main.js".</summary>
		public string PathName { get; set; }
		/// <summary>The folder part of PathName, with a leading '\', e.g. "\Scripts\Server".</summary>
		public string FolderPath { get; set; }
		/// <summary>The file name with its extension.</summary>
		public string NameWithExtension { get; set; }
	}

	/// <summary>One container file holding a stream (an XML document) per manager.</summary>
	public interface ICompoundFile : IDisposable
	{
		string FileName { get; }
		void Create(string fileName);
		bool Open(string fileName);
		void Close();
		void AddFile(string pathName, string content);
		void AddDiskFile(string pathName, string diskFileName);
		bool FileExists(string pathName);
		string GetFileContent(string pathName);
		Stream GetFileContentStream(string pathName);
		string[] GetItemsByExtension(string extension);
		List<string> GetItemsInPath(string path);
		List<CompoundFileItem> GetItems();
		void ExtractFile(string pathName, string diskFileName);
		void ExtractAll(string directory, bool overwrite);
		void ExtractAndClose(string directory);
		void CommitAndClose(string commitMessage, string workingDirectory);
		bool IsVCRepoExist();
	}

	/// <summary>
	/// The compound file as a zip archive. Entries are held in memory between Open/Create and
	/// Close; Close writes the archive when it was created or changed.
	/// </summary>
	public class CompoundFile : ICompoundFile
	{
		private readonly Dictionary<string, byte[]> entries = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
		private bool modified;

		/// <summary>Folder of a version control repository kept inside the archive.</summary>
		public const string VersionControlFolder = ".git/";

		public string FileName { get; private set; }

		public static string NormalizePath(string pathName)
		{
			return (pathName ?? string.Empty).Replace('\\', '/').TrimStart('/');
		}

		public void Create(string fileName)
		{
			entries.Clear();
			FileName = fileName;
			modified = true;
		}

		/// <summary>Reads every entry of the archive; false when the file is not a valid archive.</summary>
		public bool Open(string fileName)
		{
			entries.Clear();
			FileName = fileName;
			modified = false;
			try
			{
				using (ZipArchive zip = ZipFile.OpenRead(fileName))
				{
					foreach (ZipArchiveEntry entry in zip.Entries)
					{
						if (entry.FullName.EndsWith("/")) continue;
						using (Stream s = entry.Open())
						using (var m = new MemoryStream())
						{
							s.CopyTo(m);
							entries[NormalizePath(entry.FullName)] = m.ToArray();
						}
					}
				}
				return true;
			}
			catch (InvalidDataException)
			{
				return false;
			}
		}

		/// <summary>Writes the archive if it was created or changed, then forgets its entries.</summary>
		public void Close()
		{
			if (modified && !string.IsNullOrEmpty(FileName))
			{
				string temp = FileName + ".tmp";
				using (var stream = new FileStream(temp, FileMode.Create, FileAccess.Write))
				using (var zip = new ZipArchive(stream, ZipArchiveMode.Create))
				{
					foreach (var pair in entries.OrderBy(p => p.Key, StringComparer.Ordinal))
					{
						ZipArchiveEntry entry = zip.CreateEntry(pair.Key, CompressionLevel.Optimal);
						using (Stream s = entry.Open())
							s.Write(pair.Value, 0, pair.Value.Length);
					}
				}
				if (File.Exists(FileName)) File.Delete(FileName);
				File.Move(temp, FileName);
			}
			modified = false;
			entries.Clear();
		}

		public void Dispose()
		{
			Close();
		}

		public void AddFile(string pathName, string content)
		{
			entries[NormalizePath(pathName)] = Encoding.UTF8.GetBytes(content ?? string.Empty);
			modified = true;
		}

		public void AddDiskFile(string pathName, string diskFileName)
		{
			entries[NormalizePath(pathName)] = File.ReadAllBytes(diskFileName);
			modified = true;
		}

		public bool FileExists(string pathName)
		{
			return entries.ContainsKey(NormalizePath(pathName));
		}

		/// <summary>The entry's text, or null when there is no such entry.</summary>
		public string GetFileContent(string pathName)
		{
			byte[] data;
			if (!entries.TryGetValue(NormalizePath(pathName), out data)) return null;
			using (var reader = new StreamReader(new MemoryStream(data), Encoding.UTF8, true))
				return reader.ReadToEnd();
		}

		/// <summary>The entry's bytes as a stream, or null when there is no such entry.</summary>
		public Stream GetFileContentStream(string pathName)
		{
			byte[] data;
			if (!entries.TryGetValue(NormalizePath(pathName), out data)) return null;
			return new MemoryStream(data, false);
		}

		/// <summary>The paths of the entries whose name ends with the extension (e.g. ".view").</summary>
		public string[] GetItemsByExtension(string extension)
		{
			return entries.Keys.Where(k => k.EndsWith(extension, StringComparison.OrdinalIgnoreCase))
				.OrderBy(k => k, StringComparer.Ordinal).ToArray();
		}

		/// <summary>The paths of the entries under the folder (e.g. @"\Scripts\Server").</summary>
		public List<string> GetItemsInPath(string path)
		{
			string folder = NormalizePath(path).TrimEnd('/') + "/";
			return entries.Keys.Where(k => k.StartsWith(folder, StringComparison.OrdinalIgnoreCase))
				.OrderBy(k => k, StringComparer.Ordinal).ToList();
		}

		public List<CompoundFileItem> GetItems()
		{
			return entries.Keys.OrderBy(k => k, StringComparer.Ordinal).Select(k =>
			{
				int slash = k.LastIndexOf('/');
				return new CompoundFileItem
				{
					PathName = k,
					FolderPath = "\\" + (slash < 0 ? string.Empty : k.Substring(0, slash).Replace('/', '\\')),
					NameWithExtension = slash < 0 ? k : k.Substring(slash + 1)
				};
			}).ToList();
		}

		public void ExtractFile(string pathName, string diskFileName)
		{
			byte[] data;
			if (!entries.TryGetValue(NormalizePath(pathName), out data))
				throw new FileNotFoundException("No such entry in " + FileName, pathName);
			string dir = Path.GetDirectoryName(diskFileName);
			if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
			File.WriteAllBytes(diskFileName, data);
		}

		public void ExtractAll(string directory, bool overwrite)
		{
			if (string.IsNullOrEmpty(directory)) return;
			foreach (var pair in entries)
			{
				string target = Path.Combine(directory, pair.Key.Replace('/', Path.DirectorySeparatorChar));
				if (!overwrite && File.Exists(target)) continue;
				ExtractFile(pair.Key, target);
			}
		}

		/// <summary>Keeps a copy of the project's files in the working directory, then closes.</summary>
		public void ExtractAndClose(string directory)
		{
			ExtractAll(directory, true);
			Close();
		}

		/// <summary>
		/// Writes the project's files into the working directory (where the version control
		/// commits them, with the message) and closes the archive.
		/// </summary>
		public void CommitAndClose(string commitMessage, string workingDirectory)
		{
			ExtractAndClose(workingDirectory);
		}

		/// <summary>True when the archive carries a version control repository.</summary>
		public bool IsVCRepoExist()
		{
			return entries.Keys.Any(k => k.StartsWith(VersionControlFolder, StringComparison.OrdinalIgnoreCase));
		}
	}
}
