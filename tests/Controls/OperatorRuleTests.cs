using FENRATRA.Talnedor;
using FENRATRA.Talnedor.Controls;
using FENRATRA.Talnedor.Operator.Runtime;
using FENRATRA.Talnedor.Operator.Server;
using Xunit;

namespace FENRATRA.Tests.Controls
{
    /// <summary>Rules the live values of the screens rest on.</summary>
    public class OperatorRuleTests
    {
        [Fact]
        public void ValueWrittenFromAControlTakesTheTypeOfItsTag()
        {
            ISym3Project project = Operator.NewProject();
            IWindow window = (IWindow)project.Windows.New("Main");
            IControlLogic text = window.NewControl("ControlTextDisplay"), bar = window.NewControl("ControlBar");
            Operator.Bind(text, "Value", "Speed");
            Operator.Bind(bar, "Value", "Speed");

            using (Sym3OperatorClient client = Operator.NewClient(project))
            {
                client.Layout.SetMonitorWindow(window, 0);
                client.Layout.Show();
                client.Connections.ConnectToOperatorServer();
                project.SimulationContext.TagSubscriptionManager.SetTagValue("Speed", 1.5);
                Assert.True(Operator.Pump(() => ((IControlBar)bar).Value == 1.5));

                // The operator types text; the tag keeps its double type, so the bar can show it.
                Assert.True(((IBindingNotification)text).SetLiveValue("Value", "7.25"));
                Assert.True(Operator.Pump(() => ((IControlBar)bar).Value == 7.25));
            }
        }

        [Fact]
        public void ScreensShowBadQualityWhenTheServerConnectionIsLost()
        {
            string config = "ServerHost=127.0.0.1\nServerPort=" + Operator.FreePort();
            ISym3Project serverProject = Factory.CreateOperatorProject(true, ContextType.Operator, DistanceUnit.Metric);
            ISym3Project project = Operator.NewProject(config);
            IWindow window = (IWindow)project.Windows.New("Main");
            IControlTextDisplay text = (IControlTextDisplay)window.NewControl("ControlTextDisplay");
            Operator.Bind(text, "Value", "State");

            using (Sym3OperatorServerService server = new Sym3OperatorServerService(serverProject, config, new RecordingLogger()))
            using (Sym3OperatorClient client = Operator.NewClient(project))
            {
                server.Start();
                client.Layout.SetMonitorWindow(window, 0);
                client.Layout.Show();
                client.Connections.ConnectToOperatorServer();
                server.LiveValues.SetTag("State", "Running");
                Assert.True(Operator.Pump(() => text.Value == "Running"));

                server.Stop();
                Assert.True(Operator.Pump(() => text.Value == project.Settings.BadQualityText && !client.Connections.IsConnectedToOperatorServer));
            }
        }
    }
}
