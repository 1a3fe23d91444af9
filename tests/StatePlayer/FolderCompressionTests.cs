using System;
using System.IO;
using FENRATRA.Talnedor.StatePlayer;
using Xunit;

namespace FENRATRA.Tests.StatePlayer
{
    public class FolderCompressionTests
    {
        [Fact]
        public void RecordingFolderIsZippedAndReadBack()
        {
            string root = Path.Combine(Path.GetTempPath(), "fenratra-recordings-" + Guid.NewGuid().ToString("N"));
            try
            {
                string recording = Path.Combine(root, "recording.0");
                Directory.CreateDirectory(Path.Combine(recording, "videos", "Tour1"));
                File.WriteAllText(Path.Combine(recording, "tours.xml"), "<TourManager />");
                File.WriteAllBytes(Path.Combine(recording, "videos", "Tour1", "frame000000.png"), new byte[] { 1, 2, 3 });
                string zip = Path.Combine(root, "export.s3r");
                File.WriteAllText(zip, "an older export");

                FolderCompression.CompressFolder(recording, zip);
                string imported = Path.Combine(root, "recording.1");
                Directory.CreateDirectory(imported);
                FolderCompression.DecompressFiles(zip, imported);

                Assert.Equal("<TourManager />", File.ReadAllText(Path.Combine(imported, "tours.xml")));
                Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Path.Combine(imported, "videos", "Tour1", "frame000000.png")));
            }
            finally
            {
                Directory.Delete(root, true);
            }
        }
    }
}
