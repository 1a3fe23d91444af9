/*
 * Data types shared by both git implementations: a commit with its id, users, message and parent
 * links, and a log of commits with the current head. Ids are kept as raw bytes and shown as hex
 * text through Sha.
 */
using System;
using System.Collections.Generic;


namespace FENRATRA.Talnedor.Git.DataModels
{
  public class CommitItem : ICommitItem
  {
    // from Libgit2.Commit
    public ICommitId Id { get; set; }
    public IVersionControlUser Author { get; set; }
    public IVersionControlUser Committer { get; set; }
    public string Message { get; set; }
    public string MessageShort { get; set; }
    public List<ICommitId> Parents { get; set; }

    public CommitItem()
    {
      Parents = new List<ICommitId>();
    }
  }

  public class CommitLog
  {
    public List<ICommitItem> Commits { get; set; }
    public ICommitId Head { get; set; }
    public CommitLog() {
      Commits = new List<ICommitItem>();
    }
  }

  public class GitId : ICommitId {
    // commitId should be a byte array in order to ensure implementations can handle all possible ids from different implementations
    public byte[] RawId { get; set; }

    /// <summary>
    /// BitConverter gives upper-case hex, so bytes 0x3D 0x66 become "3D66"; matching against git's
    /// lower-case output must ignore case. A null RawId gives an empty string.
    /// </summary>
    public string Sha {
      get {
        if (RawId != null) {
          return BitConverter.ToString(RawId).Replace("-", "");
        }
        else {
          return "";
        }
      }
    }

    public GitId(byte[] rawId = null) {
      RawId = rawId;
    }
  }

  public class GitUser : IVersionControlUser
  {
    public string Name { get; set; }
    public string EMail { get; set; }

    public DateTimeOffset When { get; set; }

    /// <summary>
    /// A user built this way is dated at creation time, so a user whose date line is missing keeps
    /// that time.
    /// </summary>
    public GitUser() {
      When = DateTimeOffset.Now;
    }

    public GitUser(string name, string email, DateTimeOffset when) {
      Name = name;
      EMail = email;
      When = when;
    }
  }
}
