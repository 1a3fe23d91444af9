using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FENRATRA.Talnedor.Git;

namespace FENRATRA.Talnedor
{
  /// <summary>
  /// A project's version history in a Git repository (through GitService). The project writes its
  /// files into WorkingDirectory when it is saved (and the repository's files there when a file
  /// holding one is opened); Refresh then commits what the save changed, with the message given
  /// for the save, and reloads the history. A project opened with a repository turns the history
  /// on by itself.
  /// </summary>
  public class GitVersionControl : IVersionControl
  {
    private readonly IBaseProject m_project;
    private string m_workingDirectory;
    private string m_commitMessage = string.Empty;
    private string m_messageOfSave;
    private List<ICommitItem> m_history = new List<ICommitItem>();

    public GitVersionControl(IBaseProject project, bool enabled)
    {
      m_project = project;
      if (enabled)
        Enable();
    }

    public event EventHandler OnRefresh;

    public bool Enabled { get; private set; }

    /// <summary>A folder of its own for this project (made on first use).</summary>
    public string WorkingDirectory
    {
      get
      {
        if (m_workingDirectory == null)
        {
          m_workingDirectory = Path.Combine(Path.GetTempPath(), "FENRATRA", "VersionControl", Guid.NewGuid().ToString("N"));
          Directory.CreateDirectory(m_workingDirectory);
        }
        return m_workingDirectory;
      }
    }

    public List<ICommitItem> History
    {
      get { return m_history; }
    }

    /// <summary>
    /// The message of the next commit. A save clears it once the files are written; the message
    /// it had is the one Refresh commits them with.
    /// </summary>
    public string CommitMessage
    {
      get { return m_commitMessage; }
      set
      {
        if (!string.IsNullOrEmpty(value))
          m_messageOfSave = value;
        m_commitMessage = value ?? string.Empty;
      }
    }

    public void Enable()
    {
      if (!GitService.Instance.IsRepository(WorkingDirectory, false, false))
        GitService.Instance.InitialiseRepository(WorkingDirectory);
      Enabled = true;
      Refresh();
    }

    public void Disable()
    {
      Enabled = false;
      Refresh();
    }

    /// <summary>
    /// Commits the changes in the working directory (when the history is on), then reloads the
    /// history, newest commit first.
    /// </summary>
    public void Refresh()
    {
      if (!Enabled && Directory.Exists(Path.Combine(WorkingDirectory, ".git")) && GitService.Instance.IsRepository(WorkingDirectory))
        Enabled = true;
      if (Enabled)
      {
        if (HasChanges())
        {
          string message = string.IsNullOrEmpty(m_messageOfSave) ? "Saved " + (m_project == null ? "project" : m_project.Name) : m_messageOfSave;
          GitService.Instance.CommitAll(WorkingDirectory, message);
        }
        m_messageOfSave = null;
        m_history = GitService.Instance.GetLog(WorkingDirectory).Commits ?? new List<ICommitItem>();
      }
      else
      {
        m_history = new List<ICommitItem>();
      }
      OnRefresh?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>True when a file of the working directory differs from the last commit.</summary>
    private bool HasChanges()
    {
      using (var repository = new LibGit2Sharp.Repository(WorkingDirectory))
        return repository.RetrieveStatus(new LibGit2Sharp.StatusOptions { IncludeUntracked = true }).IsDirty;
    }

    public void SaveCommitAs(string filename, byte[] commitSha)
    {
      SaveCommitAs(filename, new Git.DataModels.GitId(commitSha));
    }

    public void SaveCommitAs(string filename, string commitSha)
    {
      ICommitItem commit = m_history.FirstOrDefault(c => c.Id != null && c.Id.Sha.StartsWith(commitSha ?? "", StringComparison.OrdinalIgnoreCase));
      if (commit == null)
        throw new ArgumentException("No commit " + commitSha + " in the project's history.");
      SaveCommitAs(filename, commit.Id);
    }

    /// <summary>
    /// Writes the project's files as they stood at the commit into a project file: a copy of the
    /// repository is checked out at the commit and its files (without the repository) packed.
    /// </summary>
    public void SaveCommitAs(string filename, ICommitId commitId)
    {
      string copy = Path.Combine(Path.GetTempPath(), "FENRATRA", "VersionControl", Guid.NewGuid().ToString("N"));
      try
      {
        CopyDirectory(WorkingDirectory, copy);
        GitService.Instance.CheckoutCommit(copy, commitId.RawId);
        var file = new CompoundFile();
        file.Create(filename);
        foreach (string path in Directory.GetFiles(copy, "*", SearchOption.AllDirectories))
        {
          string relative = path.Substring(copy.Length + 1).Replace(Path.DirectorySeparatorChar, '/');
          if (!relative.StartsWith(".git/", StringComparison.Ordinal))
            file.AddDiskFile(relative, path);
        }
        file.Close();
      }
      finally
      {
        if (Directory.Exists(copy))
          DeleteDirectory(copy);
      }
    }

    private static void CopyDirectory(string source, string target)
    {
      Directory.CreateDirectory(target);
      foreach (string directory in Directory.GetDirectories(source, "*", SearchOption.AllDirectories))
        Directory.CreateDirectory(target + directory.Substring(source.Length));
      foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
        File.Copy(file, target + file.Substring(source.Length), true);
    }

    private static void DeleteDirectory(string directory)
    {
      // Git marks its object files read-only.
      foreach (string file in Directory.GetFiles(directory, "*", SearchOption.AllDirectories))
        File.SetAttributes(file, FileAttributes.Normal);
      Directory.Delete(directory, true);
    }

    /// <summary>Deletes the working directory.</summary>
    public void Dispose()
    {
      if (m_workingDirectory != null && Directory.Exists(m_workingDirectory))
        DeleteDirectory(m_workingDirectory);
      m_workingDirectory = null;
    }
  }
}
