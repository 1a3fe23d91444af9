using System;
using System.IO;
using System.Linq;
using FENRATRA.Talnedor.Git;
using FENRATRA.Talnedor.Git.DataModels;
using FENRATRA.Talnedor.UI.WPF.Git;
using Xunit;

namespace FENRATRA.Tests.WPF
{
	/// <summary>
	/// The Git history view's rows (GitData, HistoryItem), made from the log of a real repository
	/// written through FENRATRA.Talnedor.Git; no WPF type is touched.
	/// </summary>
	public class GitHistoryTests : IDisposable
	{
		readonly string dir = Path.Combine(Path.GetTempPath(), "fenratra-wpf-git-" + Guid.NewGuid().ToString("N"));

		public GitHistoryTests() { Directory.CreateDirectory(dir); }

		public void Dispose() { Directory.Delete(dir, true); }

		[Fact]
		public void HistoryListsTheCommitsInLogOrder()
		{
			var git = GitService.Instance;
			git.InitialiseRepository(dir);
			foreach (var text in new[] { "v1", "v2" })
			{
				File.WriteAllText(Path.Combine(dir, "project.s3d"), text);
				var user = new GitUser("Tester", "tester@example.com", DateTimeOffset.Now);
				git.CommitAll(dir, "save " + text, user, user);
			}
			var log = git.GetLog(dir);

			var rows = GitData.GetCommitHistory(log.Commits);

			Assert.Equal(log.Commits.Select(c => c.Message), rows.Select(r => r.Message));
			var newest = rows[0];
			Assert.Equal(BitConverter.ToString(log.Commits[0].Id.RawId).Replace("-", ""), newest.Sha);
			Assert.Equal(newest.Sha.Substring(0, 7), newest.ShortSha);
			Assert.Equal("Tester", newest.CommitterName);
			Assert.False(newest.SelectedForCompare);
		}
	}
}
