using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Addin.Developer.Panels;
using Infragistics.Win.UltraWinTree;
using Xunit;

namespace FENRATRA.Tests.Addins
{
    public class MacroTreeTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "macros" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        /// <summary>Pumps messages until the condition holds, for at most the given time.</summary>
        internal static bool WaitFor(Func<bool> condition, int milliseconds = 5000)
        {
            var watch = Stopwatch.StartNew();
            while (!condition() && watch.ElapsedMilliseconds < milliseconds)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            return condition();
        }

        [Fact]
        public void TreeListsTheFolderMacrosAndANewOne()
        {
            Directory.CreateDirectory(Path.Combine(folder, "sub"));
            string first = Path.Combine(folder, "sub", "first.js");
            File.WriteAllText(first, "");
            string notes = Path.Combine(folder, "notes.txt");
            File.WriteAllText(notes, "");
            using (var form = new Form())
            {
                var tree = new UserControlMacroTree();
                form.Controls.Add(tree);
                form.Show();
                tree.Init(null, null, folder);
                UltraTree ultraTree = tree.Controls.OfType<UltraTree>().Single();
                Assert.Equal(first, ultraTree.GetNodeByKey(first).Tag);
                Assert.Equal("sub", ultraTree.GetNodeByKey(first).Parent.Text);
                Assert.Null(ultraTree.GetNodeByKey(notes));

                // Mono's watcher takes its first look at the folder on a thread of its own: a file
                // made before that look counts as already there.
                System.Threading.Thread.Sleep(1500);
                string added = Path.Combine(folder, tree.GenerateUniqueFileName(folder));
                File.WriteAllText(added, "");
                // The watcher's event comes on a pool thread, which a busy test run may be slow to give.
                Assert.True(WaitFor(() => ultraTree.GetNodeByKey(added) != null, 30000), "the new macro is not listed");
                Assert.Equal("Macro1", ultraTree.GetNodeByKey(added).Text);
            }
        }
    }
}
