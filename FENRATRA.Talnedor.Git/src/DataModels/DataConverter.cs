/*
 * Copies a LibGit2Sharp commit into the program's own CommitItem, so the log can be built without
 * passing library types on.
 */
using LibGit2Sharp;

namespace FENRATRA.Talnedor.Git.DataModels
{
  public class DataConverter
  {
    public static CommitItem ConvertToCommitItem(Commit commit)
    {
      CommitItem item = new CommitItem {
        Id = new GitId(commit.Id.RawId),
        Author = new GitUser(commit.Author.Name,commit.Author.Email,commit.Author.When),
        Committer = new GitUser(commit.Committer.Name, commit.Committer.Email, commit.Committer.When),
        Message = commit.Message,
        MessageShort= commit.MessageShort
      };

      // Parent ids are added in the library's order; a root commit leaves Parents as the empty
      // list made by the constructor.
      foreach (var parent in commit.Parents) {
        item.Parents.Add(new GitId(parent.Id.RawId));
      }
      return item;
    }
  }
}
