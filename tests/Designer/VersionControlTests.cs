using System.IO;
using FENRATRA.Talnedor;
using Xunit;

namespace FENRATRA.Tests.Designer
{
    /// <summary>The project history kept by GitVersionControl, as a save drives it.</summary>
    public class VersionControlTests
    {
        [Fact]
        public void SaveCommitsTheWrittenFilesWithTheSaveMessage()
        {
            var project = new BaseProject();
            using (var vc = new GitVersionControl(project, true))
            {
                Assert.True(vc.Enabled);
                Assert.Empty(vc.History);
                // What a save does: message, files written into the working directory, message
                // cleared, refresh.
                vc.CommitMessage = "First layout";
                File.WriteAllText(Path.Combine(vc.WorkingDirectory, "Equipment.xml"), "<Equipment />");
                vc.CommitMessage = string.Empty;
                vc.Refresh();
                Assert.Single(vc.History);
                Assert.Equal("First layout", vc.History[0].MessageShort);

                // A save that changes nothing adds no commit.
                vc.Refresh();
                Assert.Single(vc.History);
            }
        }
    }
}
