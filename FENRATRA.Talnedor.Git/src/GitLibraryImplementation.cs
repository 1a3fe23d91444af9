/*
 * Carries out the git operations through LibGit2Sharp instead of a git process. Methods that act
 * on an existing repository open it in a using block and dispose it before returning, so no
 * repository handle is kept between calls. Commit ids arrive as raw bytes and are wrapped in
 * ObjectId for lookup. Apart from a missing repository in GetLog, library exceptions are not
 * caught here.
 */
using FENRATRA.Talnedor.Git.DataModels;

using LibGit2Sharp;
using CommitLog = FENRATRA.Talnedor.Git.DataModels.CommitLog;

using System;
using System.IO;
using System.Linq;



namespace FENRATRA.Talnedor.Git
{
  public class GitLibraryImplementation : IGitOperations {
    public void CheckoutBranch(string repository, string branchName) {
      using (LibGit2Sharp.Repository repo = new LibGit2Sharp.Repository(repository)) {
        // The name must equal the branch's friendly name exactly, including case; with no match
        // the branch is null.
        Branch branch = repo.Branches.FirstOrDefault(b => b.FriendlyName.Equals(branchName));
        Commands.Checkout(repo, branch);
      }
    }

    public void CheckoutCommit(string repository, byte[] commitId) {
      using (LibGit2Sharp.Repository repo = new LibGit2Sharp.Repository(repository)) {
        // Commits are looked up in the whole object database by their raw id, so the id
        // must be the 20 raw bytes, not hex text.
        Commit commit = repo.Lookup<Commit>(new ObjectId(commitId));
        Commands.Checkout(repo, commit);
      }
    }

    public void CommitAll(string repoFolder, string message, IVersionControlUser committer = null, IVersionControlUser author = null) {
      // A missing user falls back to the TALNEDOR_USER_NAME and TALNEDOR_USER_EMAIL user variables
      // or the logged-in account, dated now.
      if (committer == null)
        committer = new GitUser(GetEnvUserName(), GetEnvEmail(), DateTimeOffset.Now);

      if (author == null)
        author = new GitUser(GetEnvUserName(), GetEnvEmail(), DateTimeOffset.Now);

      using (LibGit2Sharp.Repository repo = new LibGit2Sharp.Repository(repoFolder)) {
        // Stages every path matching "*" under the working folder before committing.
        Commands.Stage(repo, "*");

        // With AllowEmptyCommit false, a call when nothing has changed makes the library throw
        // instead of recording an empty commit.
        repo.Commit(message,
                    new Signature(author.Name, author.EMail, author.When),
                    new Signature(committer.Name, committer.EMail, committer.When),
                    new CommitOptions { AllowEmptyCommit = false }
        );
      }
    }

    public void CreateBranch(string repository, string branchName, byte[] commitId) {
      using (LibGit2Sharp.Repository repo = new LibGit2Sharp.Repository(repository)) {
        Commit comit = repo.Lookup<Commit>(new ObjectId(commitId));

        // The third argument allows overwrite, so an existing branch of that name is moved to this
        // commit.
        Branch branch = repo.Branches.Add(branchName, comit, true);
      }
    }

    public void CreateBranchAndCheckout(string repository, string branchName, byte[] commitId) {
      using (LibGit2Sharp.Repository repo = new LibGit2Sharp.Repository(repository)) {
        Commit comit = repo.Lookup<Commit>(new ObjectId(commitId));

        Branch branch = repo.Branches.Add(branchName, comit, true);
        // The new branch is checked out, so HEAD points at the branch.
        Commands.Checkout(repo, branch);
      }
    }

    public void GarbageCollect(string repository) {
      // not implemented - there is no equivalent in LibGit2Sharp
    }

    public CommitLog GetLog(string repository) {
      var commitLog = new CommitLog();

      try {
        using (LibGit2Sharp.Repository repo = new LibGit2Sharp.Repository(repository)) {
          // repo.Commits walks the history reachable from HEAD, so commits only on other branches
          // are not listed.
          foreach (LibGit2Sharp.Commit lgcommit in repo.Commits) {
            commitLog.Commits.Add(DataConverter.ConvertToCommitItem(lgcommit));
          }
          // A repository with no commits has no tip, so Head stays null.
          if (repo.Head.Tip != null)
            commitLog.Head = new GitId(repo.Head.Tip.Id.RawId);
        }
      }
      catch (RepositoryNotFoundException) {
        // ignore for now - as this case may be valid
      }

      return commitLog;
    }

    public string GetVersion() {
      // library can't really use the command line version
      // and libgit2sharp should match git
      return "";
    }

    public bool InitialiseRepository(string folder) {
      // Init returns the path of the new .git folder; success is judged by that path containing
      // ".git".
      return LibGit2Sharp.Repository.Init(folder).Contains(".git");
    }

    public bool IsRepository(string folder, bool tryReInit = true, bool fixDetachedHead = true) {
      // Validity needs a .git folder directly inside the given folder, so a bare repository or a
      // subfolder of a work tree counts as not a repository.
      bool directIsRepo = Directory.Exists(Path.Combine(folder, ".git"));
      var isValid = directIsRepo && LibGit2Sharp.Repository.IsValid(folder);

      // fixDetachedHead is not used here, and after reinitialising, the Init result is returned
      // without checking the repository again.
      if (!isValid && tryReInit && directIsRepo) {
        return this.InitialiseRepository(folder);
      }

      return isValid;
    }

    string GetEnvUserName() {
      string envUserName = Environment.GetEnvironmentVariable("TALNEDOR_USER_NAME", EnvironmentVariableTarget.User);
      if (!envUserName.IsNullOrEmpty())
        return envUserName;

      return Environment.UserName;
    }

    string GetEnvEmail() {
      string envEmail = Environment.GetEnvironmentVariable("TALNEDOR_USER_EMAIL", EnvironmentVariableTarget.User);
      if (!envEmail.IsNullOrEmpty())
        return envEmail;

      return Environment.UserName + "@" + Environment.UserDomainName;
    }
  }
}
