using System;
using System.Globalization;
using System.IO;
using System.Linq;
using FENRATRA.Talnedor.Git;
using FENRATRA.Talnedor.Git.DataModels;
using Xunit;

namespace FENRATRA.Tests.Git
{
	/// <summary>
	/// The jobs of FENRATRA.Talnedor.Git on a temporary folder: through GitService as the program joins it (on Linux it picks the
	/// LibGit2Sharp implementation, as git.exe is not found) and through the command line implementation on Debian's git.
	/// </summary>
	public class GitServiceTests : IDisposable
	{
		readonly string dir = Path.Combine(Path.GetTempPath(), "fenratra-git-" + Guid.NewGuid().ToString("N"));
		readonly string file;

		public GitServiceTests() { Directory.CreateDirectory(dir); file = Path.Combine(dir, "model.txt"); }

		public void Dispose() { Directory.Delete(dir, true); }

		static IGitOperations Git(bool cmdLine) => cmdLine ? new GitCmdLineImplementation("git") : GitService.Instance;

		// author and committer come through the code's own parameters, so no git config is needed
		void Commit(IGitOperations git, string text)
		{
			File.WriteAllText(file, text);
			var user = new GitUser("Tester", "tester@example.com", DateTimeOffset.Now);
			git.CommitAll(dir, "save " + text, user, user);
		}

		// two commits, v1 then v2; returns their ids, oldest first
		byte[][] TwoCommits(IGitOperations git)
		{
			git.InitialiseRepository(dir);
			Commit(git, "v1");
			Commit(git, "v2");
			return git.GetLog(dir).Commits.Select(c => c.Id.RawId).Reverse().ToArray();
		}

		[Fact]
		public void ServicePicksTheLibraryOnLinux() => Assert.IsType<GitLibraryImplementation>(GitService.Instance);

		[Theory, InlineData(false), InlineData(true)]
		public void GetLog(bool cmdLine)
		{
			var git = Git(cmdLine);
			var ids = TwoCommits(git);
			Assert.True(git.IsRepository(dir));
			var log = git.GetLog(dir);
			Assert.Equal(2, log.Commits.Count);
			Assert.Equal(ids[1], log.Head.RawId);
			Assert.Equal(ids[0], Assert.Single(log.Commits[0].Parents).RawId);
			Assert.Equal("Tester", log.Commits[1].Committer.Name);
			Assert.Equal(("save v1", "tester@example.com"), (log.Commits[1].MessageShort, log.Commits[1].Author.EMail));
		}

		// git writes English day and month names, whatever the culture the program runs in
		[Fact]
		public void CommandLineLogReadsUnderAGermanCulture()
		{
			var git = new GitCmdLineImplementation("git");
			TwoCommits(git);
			CultureInfo culture = CultureInfo.CurrentCulture;
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			try { Assert.Equal(2, git.GetLog(dir).Commits.Count); }
			finally { CultureInfo.CurrentCulture = culture; }
		}

		[Theory, InlineData(false), InlineData(true)]
		public void CreateAndCheckoutBranch(bool cmdLine)
		{
			var git = Git(cmdLine);
			var ids = TwoCommits(git);
			git.CreateBranch(dir, "latest", ids[1]);
			git.CreateBranchAndCheckout(dir, "old", ids[0]);
			Assert.Equal("v1", File.ReadAllText(file));
			git.CheckoutBranch(dir, "latest");
			Assert.Equal("v2", File.ReadAllText(file));
		}

		// the new branch is checked out, not its commit alone, so the next commit moves that branch
		[Theory, InlineData(false), InlineData(true)]
		public void CommitAfterCreateBranchAndCheckoutMovesTheBranch(bool cmdLine)
		{
			var git = Git(cmdLine);
			var ids = TwoCommits(git);
			git.CreateBranch(dir, "latest", ids[1]);
			git.CreateBranchAndCheckout(dir, "old", ids[0]);
			Commit(git, "v3");
			git.CheckoutBranch(dir, "latest");
			git.CheckoutBranch(dir, "old");
			Assert.Equal("v3", File.ReadAllText(file));
		}

		// the library finds a commit in any branch's history: from branch "old" (v1, v3) the tip of master (v2), and
		// from there v3
		[Fact]
		public void CheckoutOtherBranchesTip()
		{
			var git = new GitLibraryImplementation();
			var ids = TwoCommits(git);
			git.CreateBranch(dir, "old", ids[0]);
			git.CheckoutBranch(dir, "old");
			Commit(git, "v3");
			var v3 = git.GetLog(dir).Head.RawId;
			git.CreateBranchAndCheckout(dir, "latest", ids[1]);
			Assert.Equal("v2", File.ReadAllText(file));
			git.CheckoutCommit(dir, v3);
			Assert.Equal("v3", File.ReadAllText(file));
		}

		// the command line switches HEAD to the other commit: files that commit lacks are gone, and its own are back
		[Fact]
		public void CommandLineCheckoutSwitchesToTheOtherCommit()
		{
			var git = new GitCmdLineImplementation("git");
			string tags = Path.Combine(dir, "tags.csv"), io = Path.Combine(dir, "io.csv");
			git.InitialiseRepository(dir);
			File.WriteAllText(tags, "Motor1");
			Commit(git, "v1");
			File.Delete(tags);
			File.WriteAllText(io, "Running");
			Commit(git, "v2");
			var ids = git.GetLog(dir).Commits.Select(c => c.Id.RawId).Reverse().ToArray();
			git.CreateBranch(dir, "latest", ids[1]);

			git.CheckoutCommit(dir, ids[0]);
			Assert.Equal((true, false), (File.Exists(tags), File.Exists(io)));
			git.CheckoutBranch(dir, "latest");
			Assert.Equal((false, true), (File.Exists(tags), File.Exists(io)));
			Assert.Equal(ids[1], git.GetLog(dir).Head.RawId);
		}

		// ProcessHelper must read all redirected output before it returns: GitService takes an empty version for "git is missing"
		[Fact]
		public void GetVersionNeverLosesOutput()
		{
			var git = new GitCmdLineImplementation("git");
			for (int i = 0; i < 100; i++)
				Assert.StartsWith("2.", git.GetVersion());
		}
	}
}
