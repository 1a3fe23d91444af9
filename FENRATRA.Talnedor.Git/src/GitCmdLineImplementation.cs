using FENRATRA.Talnedor.Git.DataModels;

using System;
using System.Collections.Generic;



namespace FENRATRA.Talnedor.Git
{
  public class GitCmdLineImplementation : IGitOperations {

    string _gitExe = "git.exe";
    /// <summary>
    /// An empty or null path keeps the default "git.exe", which is then found through the PATH.
    /// </summary>
    public GitCmdLineImplementation(string gitExe = "") {
      if (!gitExe.IsNullOrEmpty()) {
        this._gitExe = gitExe;
      }
    }


    public GitCmdResponse LastCommand { get; private set; }

    public void CheckoutBranch(string repository, string branchName) {
      // HEAD moves to the branch and the working tree takes its files, as in the library version.
      LastCommand = ProcessHelper.Execute(_gitExe, $"checkout {ProcessHelper.QuoteArgument(branchName)}", repository);
    }

    public void CheckoutCommit(string repository, byte[] commitId) {
      // HEAD is detached at the commit and the working tree takes its files.
      LastCommand = ProcessHelper.Execute(_gitExe, $"checkout {commitId.ToHexString()}", repository);
    }

    /// <summary>
    /// Author and committer are passed through environment variables so the command line takes them
    /// without changing the repository config; a missing user falls back to the TALNEDOR user variables
    /// or the logged-in account, dated now.
    /// </summary>
    public void CommitAll(string repoFolder, string message, IVersionControlUser committer = null, IVersionControlUser author = null) {
      // need to set the author and committer information
      var envArgs = new Dictionary<string, string>
      {
        {"GIT_AUTHOR_NAME", author?.Name ?? GetEnvUserName() },
        {"GIT_AUTHOR_EMAIL", author?.EMail ?? GetEnvEmail()},
        { "GIT_AUTHOR_DATE", author?.When.ToGitDateString() ?? DateTimeOffset.Now.ToGitDateString() },
        {"GIT_COMMITTER_NAME", committer?.Name ?? GetEnvUserName() },
        {"GIT_COMMITTER_EMAIL", committer?.EMail ?? GetEnvEmail()},
        { "GIT_COMMITTER_DATE", committer?.When.ToGitDateString() ?? DateTimeOffset.Now.ToGitDateString() }
      };

      // Staging failures stop here and LastCommand keeps the failing add, so callers see why
      // nothing was committed.
      LastCommand = ProcessHelper.Execute(_gitExe, $"add -A", repoFolder, envArgs);
      if (LastCommand.ExitCode != 0) {
        return;
      }

      // need to remove crlf until multiline is coded correct as there is no '-m' for mult lines
      var msglines = message.Split(new[] { '\r', '\n' },StringSplitOptions.RemoveEmptyEntries);
      // Each non-empty line becomes its own -m, which git joins as separate paragraphs; an empty
      // message gives a bare commit that has no message and fails.
      string messageArg = "commit";
      foreach (var l in msglines) {
        messageArg += $" -m {ProcessHelper.QuoteArgument(l)}";
      }

      LastCommand = ProcessHelper.Execute(_gitExe, messageArg, repoFolder, envArgs);
    }

    public void CreateBranch(string repository, string branchName, byte[] commitId) {
      LastCommand = ProcessHelper.Execute(_gitExe, $"branch {ProcessHelper.QuoteArgument(branchName)} {commitId.ToHexString()}", repository);
    }

    public void CreateBranchAndCheckout(string repository, string branchName, byte[] commitId) {
      LastCommand = ProcessHelper.Execute(_gitExe, $"checkout -b {ProcessHelper.QuoteArgument(branchName)} {commitId.ToHexString()}", repository);
    }

    public void GarbageCollect(string repository) {
      // Garbage collection gets 30 seconds instead of the usual 10 because it can take longer on
      // large repositories.
      LastCommand = ProcessHelper.Execute(_gitExe, $"gc", repository,null,30000);
    }

    /// <summary>
    /// Three commands are run in turn: fuller log for the items, a second log for parents, then
    /// rev-parse for HEAD; a failure at a later step returns what has been gathered so far.
    /// </summary>
    public CommitLog GetLog(string repository) {
      LastCommand = ProcessHelper.Execute(_gitExe, $"--no-pager log --pretty=fuller", repository);
      if (LastCommand.ExitCode != 0)
        return new CommitLog();
      var log = ProcessHelper.GetCommitLogFromFullerOutput(LastCommand.StandardOut);

      LastCommand = ProcessHelper.Execute(_gitExe, $"--no-pager log --pretty=format:\"%H,%P\"", repository);
      if (LastCommand.ExitCode != 0)
        return log;
      // Parents are matched by SHA, so both logs must list the same commits.
      ProcessHelper.GetCommitParents(LastCommand.StandardOut,ref log);

      LastCommand = ProcessHelper.Execute(_gitExe, $"rev-parse HEAD", repository);
      if (LastCommand.ExitCode != 0)
        return log;
      // rev-parse output ends in a newline, which ToByteArray strips before decoding.
      log.Head = new GitId(LastCommand.StandardOut.ToByteArray());


      return log ?? new CommitLog();
    }

    public string GetVersion() {
      LastCommand = ProcessHelper.Execute(_gitExe, "version", Environment.CurrentDirectory);
      if (LastCommand.ExitCode != 0 ||
           !LastCommand.StandardOut.StartsWith("git version "))
        return string.Empty;

      // 12 is the length of the "git version " prefix checked above.
      return LastCommand.StandardOut.Substring(12).Trim();
    }

    public bool InitialiseRepository(string folder) {
      LastCommand = ProcessHelper.Execute(_gitExe, "init", folder);
      return LastCommand.ExitCode == 0;
    }

    /// <summary>
    /// A failing status with a .git folder present triggers one init and one recheck with re-init
    /// turned off, so it cannot recurse further.
    /// </summary>
    public bool IsRepository(string folder, bool tryReInit = true, bool fixDetachedHead = true) {
      LastCommand = ProcessHelper.Execute(_gitExe, $"status", folder);
      if (LastCommand.ExitCode != 0 && tryReInit && System.IO.Directory.Exists(System.IO.Path.Combine(folder, ".git"))) {
        this.InitialiseRepository(folder);
        return this.IsRepository(folder, false);
      }
      else if (LastCommand.ExitCode == 0 && fixDetachedHead && LastCommand.StandardOut.StartsWith("HEAD detached")) {
        // have to do this in order to generate a valid repo
        // - you can remove this patch when you can alway be 100% sure you have a valid repository
        // - it might impact on using a repository that has been modified manually
        var branchName = "b_" + DateTime.Now.ToString("yyMMdd_HHmmss");
        // The detached work is saved on a timestamped branch and merged into master, which assumes
        // a master branch exists; the final check turns detached-head fixing off to stop looping.
        this.Custom(folder, "checkout -b " + branchName);
        this.CheckoutBranch(folder, "master");
        this.Custom(folder, $"merge {branchName}");
        return this.IsRepository(folder, false, false);
      }

      return LastCommand.ExitCode == 0;
    }

    public GitCmdResponse Custom(string repository, string command) {
      LastCommand = ProcessHelper.Execute(_gitExe, command, repository);
      return LastCommand;
    }

    string GetEnvUserName() {
      // Only the per-user variable is read, not the process or machine ones.
      string envUserName = Environment.GetEnvironmentVariable("TALNEDOR_USER_NAME", EnvironmentVariableTarget.User);
      if (!envUserName.IsNullOrEmpty())
        return envUserName;

      return Environment.UserName;
    }

    string GetEnvEmail() {
      string envEmail = Environment.GetEnvironmentVariable("TALNEDOR_USER_EMAIL", EnvironmentVariableTarget.User);
      if (!envEmail.IsNullOrEmpty())
        return envEmail;

      // With no variable set, the email is built as user@domain, for example "jo@WORKGROUP".
      return Environment.UserName + "@" + Environment.UserDomainName;
    }
  }
}
