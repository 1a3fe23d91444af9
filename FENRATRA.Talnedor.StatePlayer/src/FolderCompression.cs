using System.IO;
using System.IO.Compression;

namespace FENRATRA.Talnedor.StatePlayer
{
    /// <summary>
    /// Packs a recording folder into one zip file (a .s3r export) and unpacks it again.
    /// </summary>
    public static class FolderCompression
    {
        /// <summary>An existing zip file is replaced.</summary>
        public static void CompressFolder(string folder, string zipFileName)
        {
            if (File.Exists(zipFileName))
            {
                File.Delete(zipFileName);
            }
            ZipFile.CreateFromDirectory(folder, zipFileName);
        }

        public static void DecompressFiles(string zipFileName, string folder)
        {
            ZipFile.ExtractToDirectory(zipFileName, folder);
        }
    }
}
