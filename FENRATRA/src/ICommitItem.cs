using System.Collections.Generic;

namespace FENRATRA
{
	/// <summary>
	/// Identifies one commit of the version control store by its raw id.
	/// </summary>
	public interface ICommitId
	{
		byte[] RawId { get; set; }
		string Sha { get; }
	}

	/// <summary>
	/// One entry of the version control history.
	/// </summary>
	public interface ICommitItem
	{
		ICommitId Id { get; set; }
		IVersionControlUser Author { get; set; }
		IVersionControlUser Committer { get; set; }
		string Message { get; set; }
		string MessageShort { get; set; }
		List<ICommitId> Parents { get; set; }
	}
}
