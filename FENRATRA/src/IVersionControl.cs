using System.Collections.Generic;
using System;

namespace FENRATRA
{
	/// <summary>
	/// Author or committer identity of a commit, with the time as a DateTimeOffset so its zone
	/// offset is kept.
	/// </summary>
	public interface IVersionControlUser
	{
		string Name { get; set; }
		string EMail { get; set; }
		DateTimeOffset When { get; set; }
	}

	/// <summary>
	/// Interface for accessing the version control data store.
	/// </summary>
	public interface IVersionControl : IDisposable
	{
		/// <summary>
		/// Event to be signaled when the commit history changes.
		/// </summary>
		event EventHandler OnRefresh;
		/// <summary>
		/// if Git enabled.
		/// </summary>
		bool Enabled { get; }
		/// <summary>
		/// the storage of Git repository.
		/// </summary>
		string WorkingDirectory { get; }
		/// <summary>
		/// list of the project commited history.
		/// </summary>
		List<ICommitItem> History { get; }
		/// <summary>
		/// the next greeting message of commiting.
		/// </summary>
		string CommitMessage { get; set; }

		/// <summary>
		/// Reloads History from the repository, which is when OnRefresh should be raised.
		/// </summary>
		void Refresh();
		void Enable();
		void Disable();
		/// <summary>
		/// Writes the project as it stood at the given commit to filename; the three overloads
		/// differ only in how the commit is identified.
		/// </summary>
		void SaveCommitAs(string filename, byte[] commitSha);
		void SaveCommitAs(string filename, string commitSha);
		void SaveCommitAs(string filename, ICommitId commitId);
	}
}
