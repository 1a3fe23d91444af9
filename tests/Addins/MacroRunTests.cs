using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Addin.Developer.Panels;
using FENRATRA.Talnedor;
using FENRATRA.Tests.UI;
using FENRATRA.Undo;
using Infragistics.Win.UltraWinTree;
using Moq;
using Xunit;
using static FENRATRA.Tests.UI.UiTestSupport;

namespace FENRATRA.Tests.Addins
{
    public class MacroRunTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "macros" + Guid.NewGuid().ToString("N"));
        private readonly ISym3Project project = Factory.CreateDesignerProject(true, DistanceUnit.Metric, false);
        private readonly Mock<IUndoManager> undo = new Mock<IUndoManager>();

        public void Dispose()
        {
            UndoManager.Instance = null;
            MessagesSettings.Reset();
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);
        }

        /// <summary>
        /// Double-clicks the macro in a tree of its folder, giving the answer to the question about
        /// clearing the undo history.
        /// </summary>
        private void RunFromTheTree(string script, string answer)
        {
            Directory.CreateDirectory(folder);
            string macro = Path.Combine(folder, "AddColor.js");
            File.WriteAllText(macro, script);
            var editor = new Mock<ISym3BaseEditor>();
            editor.Setup(e => e.Project).Returns(project);

            using (var app = new TestApplication())
            using (var form = new Form())
            {
                MessagesSettings.Reset();
                UndoManager.Instance = undo.Object;
                var tree = new UserControlMacroTree();
                form.Controls.Add(tree);
                form.Show();
                tree.Init(null, editor.Object, folder);
                UltraTree ultraTree = tree.Controls.OfType<UltraTree>().Single();
                UltraTreeNode node = ultraTree.GetNodeByKey(macro);
                ultraTree.ActiveNode = node;
                node.Selected = true;

                // A dialog watch another test left running (tests/UI waits 1 s for a message that
                // never comes) would close this prompt: let such timers run out first.
                MacroTreeTests.WaitFor(() => false, 1200);
                var shown = WhenShown<FormMessage>(f => Find<Button>(f, answer).PerformClick());
                typeof(Control).GetMethod("OnMouseDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(ultraTree, new object[] { new MouseEventArgs(MouseButtons.Left, 2, 1, 1, 0) });
                shown.Check();
            }
        }

        [Fact]
        public void MacroOfTheTreeRunsOnTheProjectWhenTheUserAgrees()
        {
            RunFromTheTree("Project.Colors.New('FromMacro');", "buttonYes");
            Assert.NotNull(project.Colors.Get("FromMacro"));
            undo.Verify(u => u.ResetHistory());
        }

        [Fact]
        public void MacroDoesNotRunAndHistoryStaysWhenTheUserRefuses()
        {
            RunFromTheTree("Project.Colors.New('FromMacro');", "buttonNo");
            Assert.Null(project.Colors.Get("FromMacro"));
            undo.Verify(u => u.ResetHistory(), Times.Never());
        }
    }
}
