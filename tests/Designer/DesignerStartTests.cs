using System.Reflection;
using FENRATRA.SAF;
using FENRATRA.Talnedor;
using FENRATRA.Talnedor.Designer.UI;
using Xunit;
using static FENRATRA.Tests.Designer.DesignerSupport;

namespace FENRATRA.Tests.Designer
{
    /// <summary>What the Designer's start brings: the equipment editor's link, Help, the simulation controls.</summary>
    public class DesignerStartTests
    {
        [Fact]
        public void SimulationStoppedRightAfterItsStartStops()
        {
            using (var d = new TestDesigner())
            {
                d.NewProjectBehindLicence();
                // As a macro does: no message is handled between the two calls.
                Assert.Equal(ExecuteActionResult.Ok, d.ActionStartSimulation());
                Assert.Equal(ExecuteActionResult.Ok, d.ActionStopSimulation());
                Assert.Equal(SimulationRunningState.Stopped, d.Project.SimulationState);
            }
        }
    }
}
