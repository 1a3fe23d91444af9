using System.Diagnostics;
using System.IO;
using FENRATRA.Talnedor.UI.WPF.Model;

namespace FENRATRA.Talnedor.UI.WPF.Merge
{
    /// <summary>
    /// Shows the two values of a conflict (simulation scripts) in an outside comparison tool: each
    /// side is written to a file of its own and the tool is started with the two paths.
    /// </summary>
    public class ExternalComparison
    {
        private readonly ConflictItem conflict;
        private readonly string toolPath;

        public ExternalComparison(ConflictItem conflict, string toolPath)
        {
            this.conflict = conflict;
            this.toolPath = toolPath;
        }

        /// <summary>The files the two sides were written to, once Run has run.</summary>
        public string LeftFile { get; private set; }

        public string RightFile { get; private set; }

        /// <summary>Writes the two sides and starts the tool on them; returns the tool's process.</summary>
        public Process Run()
        {
            string folder = ToolFileSystem.GetTempFolder(true);
            string name = string.Join("_", (conflict.ObjectName ?? "script").Split(Path.GetInvalidFileNameChars()));
            LeftFile = Path.Combine(folder, name + ".left.js");
            RightFile = Path.Combine(folder, name + ".right.js");
            File.WriteAllText(LeftFile, conflict.LeftValue ?? string.Empty);
            File.WriteAllText(RightFile, conflict.RightValue ?? string.Empty);
            return Process.Start(new ProcessStartInfo(toolPath, "\"" + LeftFile + "\" \"" + RightFile + "\"") { UseShellExecute = false });
        }
    }
}
