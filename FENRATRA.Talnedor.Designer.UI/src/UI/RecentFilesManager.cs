using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace FENRATRA.Talnedor.UI
{
	/// <summary>
	/// The files opened or saved last, newest first, without repeats (paths compared without
	/// case), at most MaxFiles; kept in an XML file.
	/// </summary>
	public class RecentFilesManager
	{
		private readonly string m_file;
		private readonly List<string> m_files = new List<string>();

		public RecentFilesManager(string file, int maxFiles = 10)
		{
			m_file = file;
			MaxFiles = maxFiles;
			Load();
		}

		public int MaxFiles { get; private set; }

		public string[] RecentFiles { get { return m_files.ToArray(); } }

		public void AddFile(string fileName)
		{
			if (string.IsNullOrEmpty(fileName))
				return;
			m_files.RemoveAll(f => string.Equals(f, fileName, StringComparison.OrdinalIgnoreCase));
			m_files.Insert(0, fileName);
			if (m_files.Count > MaxFiles)
				m_files.RemoveRange(MaxFiles, m_files.Count - MaxFiles);
		}

		public void RemoveFile(string fileName)
		{
			m_files.RemoveAll(f => string.Equals(f, fileName, StringComparison.OrdinalIgnoreCase));
		}

		public void Load()
		{
			m_files.Clear();
			if (string.IsNullOrEmpty(m_file) || !File.Exists(m_file))
				return;
			try
			{
				m_files.AddRange(XElement.Load(m_file).Elements("File").Select(e => e.Value).Where(v => v.Length > 0).Take(MaxFiles));
			}
			catch (Exception)
			{
				// An unreadable list starts empty.
			}
		}

		public void Save()
		{
			if (string.IsNullOrEmpty(m_file))
				return;
			Directory.CreateDirectory(Path.GetDirectoryName(m_file));
			new XElement("RecentFiles", m_files.Select(f => new XElement("File", f))).Save(m_file);
		}
	}
}
