using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Addin.Developer.Panels;
using FENRATRA.Tests.Designer;
using FENRATRA.Undo;
using Infragistics.Win.UltraWinTree;
using Xunit;
using static FENRATRA.Tests.UI.UiTestSupport;

namespace FENRATRA.Tests.Addins
{
    public class MacroRunTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "macros" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            MessagesSettings.Reset();
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        /// <summary>
        /// On a new project of the Designer with one undo step, double-clicks the macro in a tree of
        /// its folder, giving the answer to the question about clearing the undo history.
        /// </summary>
        private void RunFromTheTree(TestDesigner designer, string script, string answer)
        {
            Directory.CreateDirectory(folder);
            string macro = Path.Combine(folder, "AddColor.js");
            File.WriteAllText(macro, script);
            designer.NewProjectBehindLicence();
            UndoManager.Instance.NewOperation();
            designer.Project.Equipment.New("Conveyor");
            UndoManager.Instance.Commit("New conveyor");

            using (var form = new Form())
            {
                MessagesSettings.Reset();
                var tree = new UserControlMacroTree();
                form.Controls.Add(tree);
                form.Show();
                tree.Init(null, designer, folder);
                UltraTree ultraTree = tree.Controls.OfType<UltraTree>().Single();
                UltraTreeNode node = ultraTree.GetNodeByKey(macro);
                ultraTree.ActiveNode = node;
                node.Selected = true;

                var shown = WhenShown<FormMessage>(f => Find<Button>(f, answer).PerformClick());
                typeof(Control).GetMethod("OnMouseDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(ultraTree, new object[] { new MouseEventArgs(MouseButtons.Left, 2, 1, 1, 0) });
                shown.Check();
            }
        }

        [Fact]
        public void MacroOfTheTreeRunsOnTheProjectWhenTheUserAgrees()
        {
            using (var d = new TestDesigner())
            {
                RunFromTheTree(d, "Project.Colors.New('FromMacro');", "buttonYes");
                Assert.NotNull(d.Project.Colors.Get("FromMacro"));
                Assert.Empty(UndoManager.Instance.UndoHistory.Cast<object>());
            }
        }

        [Fact]
        public void MacroDoesNotRunAndHistoryStaysWhenTheUserRefuses()
        {
            using (var d = new TestDesigner())
            {
                RunFromTheTree(d, "Project.Colors.New('FromMacro');", "buttonNo");
                Assert.Null(d.Project.Colors.Get("FromMacro"));
                Assert.Single(UndoManager.Instance.UndoHistory.Cast<object>());
            }
        }
    }
}
