using System.Linq;
using System.Windows.Forms;
using FENRATRA.SAF;
using Xunit;
using static FENRATRA.Tests.UI.UiTestSupport;

namespace FENRATRA.Tests.UI
{
    /// <summary>Rules the ribbon and the settings jobs rest on.</summary>
    public class RibbonAndSettingsRuleTests
    {
        [Fact]
        public void DisablingAToolDisablesEveryPlacementOfIt()
        {
            using (var t = new TestApplication())
            {
                t.Show();
                t.App.EnableTool("ToolHello", false);
                Pump();
                Assert.False(t.App.IsToolEnabled("ToolHello"));
                Assert.All(All(t.Form).OfType<Button>().Where(b => b.Name == "ToolHello"), b => Assert.False(b.Enabled));
                Assert.True(t.App.ToggleToolEnable("ToolHello"));
            }
        }

        [Fact]
        public void ContextualTabShowsOnlyWhenAsked()
        {
            using (var t = new TestApplication())
            {
                t.Show();
                Assert.False(t.App.IsVisibleContextualTab("Script"));
                t.App.ShowContextualTab("Script");
                Pump();
                var tabs = Find<TabControl>(t.Form, "RibbonTabs");
                Assert.Equal(new[] { "Home", "View", "Script" }, tabs.TabPages.Cast<TabPage>().Select(p => p.Text));
                t.App.ToggleContextualTab("Script");
                Assert.False(t.App.IsVisibleContextualTab("Script"));
            }
        }

        [Fact]
        public void AComboBoxToolAddsNoInstance()
        {
            using (var t = new TestApplication())
            {
                IRibbonTool tool = Factory.CreateRibbonTool("ToolChoice", "Choice", "", ToolType.ComboBox, ToolSize.Large, "", "Home", "Start", null, null);
                Assert.Null(t.App.AddRibbonTool(tool));
            }
        }

        public class WindowParams
        {
            [FENRATRA.Attributes.ApplicationSettings] public FormWindowState State;
            [FENRATRA.Attributes.ApplicationSettings] public string Title;
        }

        [Fact]
        public void SettingsKeepTypedValuesAndMarkedFieldsAcrossStarts()
        {
            using (var t = new TestApplication())
            {
                ISettings settings = t.App.Settings;
                Assert.True(settings.SaveValue("MainForm/WindowState", FormWindowState.Maximized));
                Assert.True(settings.SaveParams("Messages", MessagesSettings.Current(t.App)));
                Assert.True(settings.SaveParams("Window", new WindowParams { State = FormWindowState.Maximized, Title = "Layout" }));
                Assert.True(settings.Save());

                using (var again = new TestApplication(t.Company))
                {
                    ISettings read = again.App.Settings;
                    Assert.Equal(FormWindowState.Maximized, read.LoadValue("MainForm/WindowState", typeof(FormWindowState)) is FormWindowState s ? s : FormWindowState.Normal);
                    // Read with another type, the value is not found: the type is part of its path.
                    Assert.Null(read.LoadValue("MainForm/WindowState", typeof(int)));
                    Assert.Contains("<NotShowNextTime>", read.GetXmlString());
                    var window = new WindowParams();
                    Assert.True(read.LoadParams("Window", window));
                    Assert.Equal(FormWindowState.Maximized, window.State);
                    Assert.Equal("Layout", window.Title);
                }
                MessagesSettings.Reset();
            }
        }
    }
}
