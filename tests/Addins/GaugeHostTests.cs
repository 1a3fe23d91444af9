using System.Linq;
using System.Windows.Forms;
using FENRATRA.Talnedor;
using FENRATRA.Talnedor.Controls;
using FENRATRA.Talnedor.Operator.Runtime;
using OperatorSupport = FENRATRA.Tests.Controls.Operator;
using Talnedor.Example.Gauge;
using Xunit;

namespace FENRATRA.Tests.Addins
{
    public class GaugeHostTests
    {
        [Fact]
        public void HostedGaugeShowsItsTagClampedToMinAndMax()
        {
            ISym3Project project = OperatorSupport.NewProject();
            IWindow window = (IWindow)project.Windows.New("Main");
            HostControl host = (HostControl)window.NewControl("ControlHost");
            host.AssemblyPathName = typeof(GaugeHorizontal).Assembly.Location;
            host.ClassName = "Talnedor.Example.Gauge.GaugeHorizontal";
            host.Parameters = "tag=Level;min=10;max=50";

            using (Sym3OperatorClient client = OperatorSupport.NewClient(project))
            using (var form = new Form())
            {
                client.Connections.ConnectToOperatorServer();
                var gauge = (Control)host.CreateHostedControl(ControlRunningMode.Run, client, null);
                form.Controls.Add(gauge);
                form.Show();
                ProgressBar bar = gauge.Controls.OfType<ProgressBar>().Single();
                IMTagSubscriptionManager tags = project.SimulationContext.TagSubscriptionManager;

                tags.SetTagValue("Level", 30.7);
                Assert.True(OperatorSupport.Pump(() => bar.Value == 30), "the tag's value is not shown");
                tags.SetTagValue("Level", 80);
                Assert.True(OperatorSupport.Pump(() => bar.Value == 50), "a value above max does not show max");
                tags.SetTagValue("Level", 3);
                Assert.True(OperatorSupport.Pump(() => bar.Value == 10), "a value below min does not show min");
                tags.SetTagValue("Level", 40);
                Assert.True(OperatorSupport.Pump(() => bar.Value == 40));
                tags.SetTagValue("Level", "not a number");
                Assert.True(OperatorSupport.Pump(() => bar.Value == 10), "a value that does not parse does not show min");
            }
        }
    }
}
