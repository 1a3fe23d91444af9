using System.Linq;
using System.Windows.Forms;
using FENRATRA.SAF;
using FENRATRA.UI;
using FENRATRA.UI.Controls;
using FENRATRA.UI.Forms;
using Xunit;
using static FENRATRA.Tests.UI.UiTestSupport;

namespace FENRATRA.Tests.UI
{
    /// <summary>The jobs of the application framework, under Xvfb, through the application's own calls.</summary>
    public class ApplicationJobTests
    {
        [Fact]
        public void ProfileShowsRibbonTabsAndToolsAndAClickReachesTheHandler()
        {
            using (var t = new TestApplication())
            {
                string clicked = null;
                t.App.OnToolClickedCallback = (key, param) => clicked = key;
                t.Show();

                var tabs = Find<TabControl>(t.Form, "RibbonTabs");
                // Unlicensed: the tab, group and tool that need a licence are left out.
                Assert.Equal(new[] { "Home", "View" }, tabs.TabPages.Cast<TabPage>().Select(p => p.Text));
                Assert.Null(Find<Control>(t.Form, "Licensed"));
                Assert.Null(Find<Button>(t.Form, "ToolPaid"));
                Assert.Equal("Profile Test", t.Form.Text);

                Button hello = Find<Button>(t.Form, "ToolHello");
                Assert.Equal("Hello", hello.Text);
                hello.PerformClick();
                Assert.Equal("ToolHello", clicked);
            }
        }

        [Fact]
        public void DockPanelOpensClosesAndItsLayoutIsRestored()
        {
            string company;
            using (var t = new TestApplication())
            {
                company = t.Company;
                var panel = new SamplePanel("PanelSample", true);
                t.App.AddDockablePanel(panel);
                t.Show();
                Assert.True(t.App.IsDockablePanelOpened("PanelSample"));
                Assert.True(panel.Visible && Find<Control>(t.Form, "PanelSample") != null);

                t.App.CloseDockablePanel("PanelSample");
                Pump();
                Assert.False(t.App.IsDockablePanelOpened("PanelSample"));
                Assert.False(panel.Visible);
                t.App.CloseApplication();

                using (var again = new TestApplication(company))
                {
                    var panel2 = new SamplePanel("PanelSample", true);
                    again.App.AddDockablePanel(panel2);
                    again.Show();
                    Assert.False(again.App.IsDockablePanelOpened("PanelSample"));

                    again.App.OpenDockablePanel("PanelSample");
                    Pump();
                    Assert.True(again.App.IsDockablePanelOpened("PanelSample"));
                    Assert.True(panel2.Visible);
                }
            }
        }

        [Fact]
        public void WindowSizeIsRestoredAtTheNextStart()
        {
            using (var t = new TestApplication())
            {
                t.Show();
                t.Form.WindowState = FormWindowState.Normal;
                t.Form.Size = new System.Drawing.Size(900, 700);
                Pump();
                System.Drawing.Size saved = t.Form.Size;
                t.App.CloseApplication();

                using (var again = new TestApplication(t.Company))
                {
                    again.Show();
                    Assert.Equal(saved, again.Form.Size);
                }
            }
        }

        [Fact]
        public void MessageWithDontShowAgainIsRemembered()
        {
            using (var t = new TestApplication())
            {
                MessagesSettings.Reset();
                var watch = WhenShown<FormMessage>(f =>
                {
                    Find<CheckBox>(f, "checkBoxNotAgain").Checked = true;
                    Find<Button>(f, "buttonOK").PerformClick();
                });
                MessageResult first = TextManager.Current.ShowMessageInformation(null, true, "Layout saved");
                watch.Check();
                Assert.Equal(MessageResult.OK, first);

                var second = WhenShown<FormMessage>(f => f.Close(), 1000);
                Assert.Equal(MessageResult.Yes, TextManager.Current.ShowMessageInformation(null, true, "Layout saved"));
                Assert.False(second.Seen);
                second.Stop();

                // A new start of the application reads the choice back from its settings file.
                MessagesSettings.Reset();
                using (var again = new TestApplication(t.Company))
                    Assert.True(MessagesSettings.Current(again.App).Contain("LAYOUT SAVED"));
                MessagesSettings.Reset();
            }
        }

        [Fact]
        public void AboutShowsProductAndVersionAndNotLicensed()
        {
            using (var t = new TestApplication())
            {
                string product = null, version = null, licence = null;
                var watch = WhenShown<FormAbout>(f =>
                {
                    Pump();
                    product = Find<Label>(f, "labelProductName").Text;
                    version = Find<Label>(f, "labelVersion").Text;
                    licence = Find<Label>(f, "labelLicense").Text;
                    f.Close();
                });
                Assert.Equal(ExecuteActionResult.Success, t.App.ExecutePredefinedAction("About"));
                watch.Check();
                Assert.Equal("Product", product);
                Assert.Equal("Version " + typeof(TestApplication).Assembly.GetName().Version, version);
                Assert.Equal("Not Licensed", licence);
            }
        }

        [Fact]
        public void ActivationRefusesACode()
        {
            using (var t = new TestApplication())
            {
                string status = null, result = null, next = null;
                var watch = WhenShown<FormActivation>(f =>
                {
                    Pump();
                    status = Find<Label>(f, "labelActivationStatus").Text;
                    var buttonNext = Find<Button>(f, "buttonNext");
                    buttonNext.PerformClick();
                    Find<TextBox>(f, "textBoxActivationCode").Text = "123456789012345678";
                    buttonNext.PerformClick();
                    result = Find<Label>(f, "labelProgress").Text;
                    next = buttonNext.Text;
                    f.Close();
                });
                t.App.ExecutePredefinedAction("Activation");
                watch.Check();
                Assert.Equal("No License.", status);
                Assert.StartsWith("Activation unsuccessful.", result);
                Assert.Contains("refused", result);
                Assert.Equal("Close", next);
                Assert.Null(t.App.Settings.LoadValue("ActivationCode", typeof(string)));
                Assert.False(t.App.IsLicensed);
            }
        }

        [Fact]
        public void OptionsPanelShowsItsTabs()
        {
            using (var t = new TestApplication())
            {
                string[] tabs = null;
                bool groupShown = false;
                var watch = WhenShown<Form>(f =>
                {
                    var panel = Find<OptionsPanel>(f, "optionsPanel");
                    tabs = Enumerable.Range(0, panel.Count).Select(i => { panel.SelectedTabIndex = i; return panel.SelectedTab.Text; }).ToArray();
                    panel.SelectedTabIndex = 0;
                    groupShown = All(panel).OfType<SampleOptionControl>().Any(c => c.Visible);
                    f.Close();
                });
                Assert.Equal(ExecuteActionResult.Cancelled, t.App.ActionOpenOptions());
                watch.Check();
                Assert.Equal(new[] { "General", "Colours" }, tabs);
                Assert.True(groupShown);
            }
        }

        [Fact]
        public void CodeEditorHoldsTextAndTogglesABreakpoint()
        {
            ICodeEditor editor = FENRATRA.UI.Factory.CreateCodeEditor();
            var control = (CodeEditor)editor;
            int added = 0, removed = 0;
            editor.BreakPointAdded += line => added = line;
            editor.BreakPointRemoved += line => removed = line;

            editor.CodeText = "var a = 1;\nvar b = 2;\n";
            Assert.Equal("var a = 1;\nvar b = 2;\n", editor.CodeText);

            editor.ToggleBreakPoint(1);
            Assert.Equal(2, added);
            Assert.Single(control.Lines[1].GetMarkers());

            editor.ToggleBreakPoint(1);
            Assert.Equal(2, removed);
            Assert.Empty(control.Lines[1].GetMarkers());
            control.Dispose();
        }
    }
}
