using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ClosedXML.Excel;
using FENRATRA.SAF;
using FENRATRA.Talnedor;
using FENRATRA.Talnedor.Designer.UI;
using IConveyor = FENRATRA.Talnedor.Equipment.IConveyor;
using FENRATRA.Talnedor.Exceptions;
using FENRATRA.Talnedor.UI;
using FENRATRA.Tests.UI;
using Xunit;
using static FENRATRA.Tests.Designer.DesignerSupport;

namespace FENRATRA.Tests.Designer
{
    /// <summary>The jobs of the Designer, through its editor as the program makes it, under Xvfb.</summary>
    public class DesignerJobTests
    {
        [Fact]
        public void StartShowsTheMainWindowWithItsRibbonAndDockedPanels()
        {
            using (var d = new TestDesigner())
            {
                Assert.True(d.Form.Visible);
                var tabs = UiTestSupport.Find<TabControl>(d.Form, "RibbonTabs");
                Assert.Equal(new[] { "Project", "Simulation", "View" }, tabs.TabPages.Cast<TabPage>().Select(p => p.Text));
                Assert.NotNull(UiTestSupport.Find<Control>(d.Form, "NewProject"));
                Assert.NotNull(UiTestSupport.Find<Control>(d.Form, "StartSimulation"));
                foreach (string panel in new[] { "PanelProjectExplorer", "PanelToolbox", "PanelPropertyEditor", "PanelMessageViewer", "PanelVersionControl", "PanelUndoHistory" })
                    Assert.True(d.Application.GetDockablePanel(panel) != null, panel);
                Assert.True(d.Application.IsDockablePanelOpened("PanelMessageViewer"));
                Assert.Null(d.Project);

                // Undo History opened as the ribbon does, beside Properties: the Properties tab, chosen
                // again, shows the pane on the screen (not one flat colour).
                d.Application.ExecuteTool("PanelUndoHistory");
                var page = UiTestSupport.Find<TabPage>(d.Form, "PanelPropertyEditor");
                ((TabControl)page.Parent).SelectedTab = page;
                UiTestSupport.Pump();
                System.Drawing.Rectangle r = page.RectangleToScreen(page.ClientRectangle);
                using (var shot = new System.Drawing.Bitmap(r.Width, r.Height))
                {
                    using (var g = System.Drawing.Graphics.FromImage(shot))
                        g.CopyFromScreen(r.Location, System.Drawing.Point.Empty, r.Size);
                    Assert.True(Enumerable.Range(0, r.Width * r.Height).Select(i => shot.GetPixel(i % r.Width, i / r.Width)).Distinct().Count() > 1);
                }
            }
        }

        [Fact]
        public void HelpAndVersionSwitchesEndWithoutAWindow()
        {
            string exe = Path.Combine(Path.GetDirectoryName(typeof(TestDesigner).Assembly.Location), "FENRATRA.Talnedor.Designer.exe");
            foreach (string arg in new[] { "-h", "/?", "-v" })
            {
                var info = new ProcessStartInfo("mono", "\"" + exe + "\" " + arg) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
                using (Process p = Process.Start(info))
                {
                    p.StandardOutput.ReadToEndAsync();
                    p.StandardError.ReadToEndAsync();
                    Assert.True(p.WaitForExit(60000), arg + " did not end");
                    Assert.Equal(0, p.ExitCode);
                }
            }
        }

        [Fact]
        public void CommandLineFileOpensTheProjectAndAMissingOneOpensNone()
        {
            string file = TempFile(".s3d");
            using (var d = new TestDesigner())
            {
                d.NewProjectBehindLicence();
                d.Project.Colors.New("Infeed Blue").Name = "Infeed Blue";
                Assert.Equal(ExecuteActionResult.Ok, d.SaveProjectAs(file));
            }

            Sym3DesignerEditor none = StartIDE(TempFile(".s3d"));
            Assert.NotNull(none);
            Assert.Null(none.Project);
            Close(none);

            Sym3DesignerEditor opened = StartIDE(file);
            Assert.NotNull(opened.Project.Colors.Get("Infeed Blue"));
            Close(opened);
        }

        [Fact]
        public void NewIsRefusedByTheLicenceAndMakesAProjectBehindIt()
        {
            using (var d = new TestDesigner())
            {
                Assert.Equal(ExecuteActionResult.ProductNotLicensed, d.ActionNewProject());
                Assert.Equal(ExecuteActionResult.ProductNotLicensed, d.ActionNewProject(DistanceUnit.Metric, false));
                Assert.Null(d.Project);

                d.NewProjectBehindLicence();
                Assert.NotNull(d.Project);
                Assert.Single(d.Project.SimulationScripts.Objects);
                Assert.Single(d.Project.Layers.Objects);
                Assert.Equal(2, d.Project.Reports.Objects.Count);
                Assert.Single(d.Project.Views.Objects);
                Assert.NotNull(d.Project.LineStoppedColor);
                Assert.Equal("Talnedor Designer - " + d.Project.Name, d.Form.Text.TrimEnd(' ', '*'));
            }
        }

        [Fact]
        public void SaveIsRefusedByTheLicenceAndBehindItSavesAndOpensAgain()
        {
            string file = TempFile(".s3d"), other = TempFile(".s3d");
            using (var d = new TestDesigner())
            {
                d.NewProjectBehindLicence();
                IConveyor conveyor = d.Project.Equipment.NewConveyor();
                conveyor.Name = "Sorter Infeed";
                conveyor.Length = 4.5;
                Assert.Throws<Sym3NotApplicableException>(() => d.ActionSaveProject());
                Assert.Equal(ExecuteActionResult.ProductNotLicensed, d.ActionSaveProjectAs(file));

                Assert.Equal(ExecuteActionResult.Ok, d.SaveProjectAs(file));
                Assert.Equal(ExecuteActionResult.Ok, d.SaveProjectAs(other));
                Assert.Equal(other, d.Project.FileName);

                Assert.Equal(ExecuteActionResult.Ok, d.ActionOpenProject(file));
                Assert.Equal(file, d.Project.FileName);
                Assert.Equal(4.5, d.Project.Equipment.Conveyors.Single(c => c.Name == "Sorter Infeed").Length, 6);
            }
        }

        [Fact]
        public void JavaScriptFileOnTheCommandLineRunsAsAMacro()
        {
            string macro = TempFile(".js");
            File.WriteAllText(macro, "Editor.EditMode3D = true;");
            Sym3DesignerEditor editor = StartIDE(macro);
            Assert.True(editor.EditMode3D);
            Close(editor);
        }

        [Fact]
        public void SimulationStartsPausesWarpsAndStops()
        {
            using (var d = new TestDesigner())
            {
                d.NewProjectBehindLicence();
                ISym3Project p = d.Project;
                Assert.Equal(ExecuteActionResult.Ok, d.Run("StartSimulation"));
                Assert.Equal(SimulationRunningState.Running, p.SimulationState);
                Assert.False(FENRATRA.Undo.UndoManager.Instance.Enabled);

                Func<string> pause = () => UiTestSupport.Find<Control>(d.Form, "PauseResumeSimulation").Text;
                d.Run("PauseResumeSimulation");
                Assert.Equal(SimulationRunningState.Paused, p.SimulationState);
                Assert.Equal("Resume", pause());
                d.Run("PauseResumeSimulation");
                Assert.Equal(SimulationRunningState.Running, p.SimulationState);
                Assert.Equal("Pause", pause());

                d.Run("TimeWarpTime");
                Assert.Equal(3.0, p.WarpSpeed);
                d.Run("TimeRealTime");
                Assert.Equal(1.0, p.WarpSpeed);
                d.Run("TimeRunThrough");
                Assert.Equal(-1.0, p.WarpSpeed);

                Assert.Equal(ExecuteActionResult.Ok, d.Run("StopSimulation"));
                Assert.Equal(SimulationRunningState.Stopped, p.SimulationState);
                Assert.True(FENRATRA.Undo.UndoManager.Instance.Enabled);

                var shown = WhenShown("Start Simulation At", f => { ((FENRATRA.Talnedor.Designer.UI.Forms.FormSimulationStartTime)f).StartTime = new DateTime(2024, 1, 1, 6, 0, 0); f.DialogResult = DialogResult.OK; });
                Assert.Equal(ExecuteActionResult.Ok, d.Run("StartSimulationAt"));
                Assert.True(shown());
                Assert.Equal(SimulationRunningState.Running, p.SimulationState);
                d.Run("StopSimulation");
            }
        }

        [Fact]
        public void ViewsOpenAsTabsLocateEquipmentAndCloseAllIsRefusedWithoutLicence()
        {
            using (var d = new TestDesigner())
            {
                d.NewProjectBehindLicence();
                IBaseEquipment conveyor = d.Project.Equipment.New("Conveyor") as IBaseEquipment;
                d.Run("NewView3D");
                Assert.Equal(2, d.Project.Views.Objects.Count);
                Assert.NotNull(d.ActiveView3DHostControl);
                Assert.Equal(2, UiTestSupport.All(d.Form).OfType<UserControlView3D>().Count());

                var located = new List<IBaseObject> { conveyor };
                Assert.Equal(ExecuteActionResult.Ok, d.ActionLocateEquipment(ref located));

                // Closing asks first; without a licence the views cannot be closed, as the editor says.
                var asked = Answer("Talnedor Designer", "Yes");
                d.Run("CloseAllView3D");
                Assert.True(asked());
                Assert.Equal(2, d.Project.Views.Objects.Count);
            }
        }

        [Fact]
        public void ProductSchedulesImportFromAWorkbookSkippingABadRow()
        {
            string workbook = TempFile(".xlsx");
            using (var book = new XLWorkbook())
            {
                IXLWorksheet sheet = book.AddWorksheet("Schedules");
                sheet.Cell(1, 1).Value = "Schedule Name"; sheet.Cell(1, 2).Value = "Morning"; sheet.Cell(1, 3).Value = "Evening";
                sheet.Cell(2, 1).Value = "Enabled"; sheet.Cell(2, 2).Value = "true"; sheet.Cell(2, 3).Value = "false";
                sheet.Cell(3, 1).Value = "Length Min"; sheet.Cell(3, 2).Value = 0.35; sheet.Cell(3, 3).Value = 0.2;
                sheet.Cell(4, 1).Value = "Colour"; sheet.Cell(4, 2).Value = "blue"; // a row the import does not know
                sheet.Cell(5, 1).Value = 0.25; sheet.Cell(5, 2).Value = 180; sheet.Cell(5, 3).Value = 30;
                sheet.Cell(6, 1).Value = 0.5; sheet.Cell(6, 2).Value = 0; sheet.Cell(6, 3).Value = 0;
                sheet.Cell(7, 1).Value = "Destinations"; sheet.Cell(7, 2).Value = "Outfeed";
                book.SaveAs(workbook);
            }
            using (var d = new TestDesigner())
            {
                d.NewProjectBehindLicence();
                Assert.Equal(2, d.ActionImportSchedules(workbook));
                var morning = (FENRATRA.Talnedor.Equipment.IProductSchedule)d.Project.Equipment.GetByType("ProductSchedule", "Morning");
                var evening = (FENRATRA.Talnedor.Equipment.IProductSchedule)d.Project.Equipment.GetByType("ProductSchedule", "Evening");
                Assert.Equal(new object[] { true, 180.0, "Outfeed", 0.35 }, new object[] { morning.Enabled, morning.TotalProducts, morning.DestinationName, morning.MinProductLength });
                Assert.Equal(new object[] { false, 30.0, 0.2 }, new object[] { evening.Enabled, evening.TotalProducts, evening.MinProductLength });
                Assert.Equal(2, d.Project.Equipment.EquipmentByTypeName("ProductSchedule").Count);
                // The same workbook again adds nothing: the schedules exist.
                Assert.Equal(0, d.ActionImportSchedules(workbook));
            }
        }

        [Fact]
        public void TheDesignersGroupRuleAndSchedulePanelsMakeDuplicateAndDelete()
        {
            using (var d = new TestDesigner())
            {
                d.NewProjectBehindLicence();
                foreach (var panel in new UserControlBase[] { d.PanelHandlerGroup, d.PanelOperatorGroup, d.PanelDivertRule, d.PanelProductSchedule })
                {
                    string type = ((IDockablePanel)panel).Key.Substring("Panel".Length);
                    Func<int> count = () => d.Project.Equipment.EquipmentByTypeName(type).Count;
                    var host = new Form();
                    host.Controls.Add(panel);
                    host.Show();
                    panel.AttachProject(d.Project);
                    Click(panel, "buttonNew");
                    Assert.Equal(1, count());

                    // The panels' duplicate copies the selected row's component; no tool of the
                    // panel calls it, so it is called as the list would.
                    typeof(UserControlBase).GetMethod("OnDuplicate", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(panel, null);
                    UiTestSupport.Pump();
                    Assert.Equal(2, count());

                    // The row to delete is chosen as the user would, right before the click.
                    var list = UiTestSupport.All(panel).OfType<Infragistics.Win.UltraWinListView.UltraListView>().Single();
                    list.SelectedItems.Clear();
                    list.SelectedItems.Add(list.Items[0]);
                    Assert.Single(list.SelectedItems);
                    var asked = Answer("", "Yes");
                    Click(panel, "buttonDelete");
                    Assert.True(asked());
                    Assert.Equal(1, count());
                    panel.DetachProject();
                    host.Dispose();
                }
            }
        }

        private static void Click(Control panel, string tool)
        {
            ToolStripItem item = UiTestSupport.All(panel).OfType<ToolStrip>().SelectMany(s => s.Items.Cast<ToolStripItem>()).First(i => i.Name == tool);
            Assert.True(item.Enabled, tool + " is disabled");
            item.PerformClick();
            UiTestSupport.Pump();
        }

        /// <summary>A project with the conveyor "Infeed", saved as the licensed Designer saves it.</summary>
        private static string SavedProject()
        {
            string file = TempFile(".s3d");
            using (var d = new TestDesigner())
            {
                d.NewProjectBehindLicence();
                d.Project.Equipment.NewConveyor().Name = "Infeed";
                Assert.Equal(ExecuteActionResult.Ok, d.SaveProjectAs(file));
            }
            return file;
        }

        [Fact]
        public void AnOpenedProjectsObjectsArePickedInTheExplorer()
        {
            string file = SavedProject();
            using (var d = new TestDesigner())
            {
                Assert.Equal(ExecuteActionResult.Ok, d.ActionOpenProject(file));
                var tree = (ProjectExplorer)d.PanelProjectExplorer.ProjectExplorer;
                IBaseObject infeed = d.Project.Equipment.Get("Infeed");
                d.ActionOpenProjectExplorer(true);
                UiTestSupport.Pump();
                tree.SelectedNode = tree.FindNode(infeed);
                UiTestSupport.Pump();
                Assert.Same(infeed, d.PanelPropertyEditor.PropertyGrid.SelectedObject);

                // A double click on the scripts folder opens the code editor.
                var click = new TreeNodeMouseClickEventArgs(tree.FindNode(d.Project.SimulationScripts), MouseButtons.Left, 2, 0, 0);
                typeof(TreeView).GetMethod("OnNodeMouseDoubleClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(tree, new object[] { click });
                UiTestSupport.Pump();
                Assert.Single(UiTestSupport.All(d.Form).OfType<FENRATRA.UI.Controls.CodeEditor>());
            }
        }

        [Fact]
        public void AnEditAfterOpenIsAnUndoStep()
        {
            string file = SavedProject();
            using (var d = new TestDesigner())
            {
                d.ActionOpenProject(file);
                FENRATRA.Undo.UndoManager.Instance.NewOperation();
                d.Project.Equipment.New("Conveyor").Name = "Outfeed";
                FENRATRA.Undo.UndoManager.Instance.Commit("New conveyor");

                Assert.Equal(ExecuteActionResult.Ok, d.Run("Undo"));
                Assert.Null(d.Project.Equipment.Get("Outfeed"));
            }
        }

        [Fact]
        public void ToolboxOffersOnlyTheTypesMarkedForItAndEachOneAdds()
        {
            using (var d = new TestDesigner())
            {
                d.NewProjectBehindLicence();
                ListView list = UiTestSupport.Find<ListView>(d.PanelToolbox, "listViewToolbox");
                Assert.DoesNotContain(list.Items.Cast<ListViewItem>(), i => (string)i.Tag == "Product");
                foreach (ListViewItem item in list.Items)
                {
                    int count = d.Project.Equipment.Objects.Count;
                    list.SelectedItems.Clear();
                    item.Selected = true;
                    d.PanelToolbox.CreateSelected();
                    Assert.True(d.Project.Equipment.Objects.Count > count, (string)item.Tag);
                }
            }
        }

        [Fact]
        public void EventQueueDumpsToCsvAndAViewTakesAScreenshot()
        {
            using (var d = new TestDesigner())
            {
                d.NewProjectBehindLicence();
                string dump = d.DumpEventQueue();
                Assert.True(File.Exists(dump));
                Assert.EndsWith("_EventQueue.csv", dump);

                string png = TempFile(".png");
                Assert.True(d.TakeScreenshot(null, png));
                using (var image = System.Drawing.Image.FromFile(png))
                    Assert.Equal(System.Drawing.Imaging.ImageFormat.Png, image.RawFormat);
            }
        }

        [Fact]
        public void ANewComponentAndAnEditInThePropertiesPanelAreUndoneAndRedone()
        {
            using (var d = new TestDesigner())
            {
                d.NewProjectBehindLicence();
                FENRATRA.Undo.UndoManager.Instance.NewOperation();
                IConveyor conveyor = d.Project.Equipment.NewConveyor();
                conveyor.Length = 3;
                FENRATRA.Undo.UndoManager.Instance.Commit("New conveyor");
                d.ActionEditProperties(conveyor);
                PropertyGrid grid = d.PanelPropertyEditor.PropertyGrid;
                GridItem root = grid.SelectedGridItem;
                while (root.Parent != null) root = root.Parent;
                grid.SelectedGridItem = Items(root).First(i => i.PropertyDescriptor?.Name == "Length");
                UiTestSupport.Pump();

                // Typed into the selected row and entered, as the grid takes a user's edit.
                UiTestSupport.All(grid).OfType<TextBox>().First(t => t.Visible).Text = "4.5";
                Control view = UiTestSupport.All(grid).First(c => c.GetType().Name == "PropertyGridView");
                typeof(Control).GetMethod("ProcessDialogKey", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(view, new object[] { Keys.Enter });
                Assert.Equal(4.5, conveyor.Length, 6);

                Assert.Equal(ExecuteActionResult.Ok, d.Run("Undo"));
                Assert.Equal(3, conveyor.Length, 6);
                Assert.DoesNotContain(UiTestSupport.All(grid).OfType<TextBox>(), t => t.Visible && t.Text == "4.5");
                Assert.Equal(ExecuteActionResult.Ok, d.Run("Undo"));
                Assert.Empty(d.Project.Equipment.Conveyors);
                Assert.Equal(2, FENRATRA.Undo.UndoManager.Instance.RedoHistory.Cast<object>().Count());
                // The component is made again from its XML, then edited again.
                Assert.Equal(ExecuteActionResult.Ok, d.Run("Redo"));
                Assert.Equal(3, d.Project.Equipment.Conveyors.Single().Length, 6);
                Assert.Equal(ExecuteActionResult.Ok, d.Run("Redo"));
                Assert.Equal(4.5, d.Project.Equipment.Conveyors.Single().Length, 6);
            }
        }

        [Fact]
        public void APolylineCoordinateAddedInFeetIsUndone()
        {
            using (var d = new TestDesigner())
            {
                d.NewProjectBehindLicence();
                try
                {
                    d.Project.DistanceUnit = DistanceUnit.Imperial;
                    var polyline = (FENRATRA.Talnedor.Equipment.IPolyline)d.Project.Equipment.New("Polyline");
                    polyline.SetCoordinates(new List<double> { 0, 0, 0, 10, 0, 0 });
                    // As the geometry panel records a coordinate added in its grid.
                    var before = polyline.MakeUndoableEdit("Coordinates", polyline.Coordinates);
                    polyline.AddCoordinates(20, 0, 0);
                    var after = polyline.MakeUndoableEdit("Coordinates", polyline.Coordinates);
                    FENRATRA.Undo.UndoManager.Instance.NewOperation();
                    FENRATRA.Undo.UndoManager.Instance.ObjectEditBefore(polyline.Id, "Coordinates", before);
                    FENRATRA.Undo.UndoManager.Instance.ObjectEditAfter(polyline.Id, "Coordinates", after);
                    FENRATRA.Undo.UndoManager.Instance.Commit("Added coordinate");

                    Assert.Equal(ExecuteActionResult.Ok, d.Run("Undo"));
                    Assert.Equal(new double[] { 0, 10 }, polyline.Coordinates.Select(p => Math.Round(p.X, 6)));
                }
                finally
                {
                    Sym3DistanceUnit.UseImperialMeasurements = false;
                }
            }
        }

        private static IEnumerable<GridItem> Items(GridItem item) => new[] { item }.Concat(item.GridItems.Cast<GridItem>().SelectMany(Items));

        [Fact]
        public void SaveCommitsToTheProjectHistory()
        {
            using (var d = new TestDesigner())
            {
                d.NewProjectBehindLicence(history: true);
                Assert.True(d.Project.VersionControl.Enabled);
                d.CommitMessageToGive = "Layout with infeed";
                d.Project.Equipment.New("Conveyor");
                string file = TempFile(".s3d");
                Assert.Equal(ExecuteActionResult.Ok, d.SaveProjectAs(file));
                Assert.Equal("Layout with infeed", d.Project.VersionControl.History.First().MessageShort);
                Assert.True(d.PanelVersionControl.Items.Count >= 1);

                // Saved again (the project has the file's name from the first save), then once more with nothing
                // changed: that save adds no commit.
                Assert.Equal(ExecuteActionResult.Ok, d.SaveProjectAs(file));
                int commits = d.Project.VersionControl.History.Count;
                Assert.Equal(ExecuteActionResult.Ok, d.SaveProjectAs(file));
                Assert.Equal(commits, d.Project.VersionControl.History.Count);
            }
        }
    }
}
