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
        public void StartSaysTheEquipmentEditorCannotConnectWithoutNamedPipesAndTheActionStartsIt()
        {
            // The link's named pipes are Windows ones: under Mono the Designer says so and runs on.
            var log = new FENRATRA.Tests.Controls.RecordingLogger();
            FieldInfo logger = Assembly.Load("FENRATRA.Talnedor.Designer").GetType("FENRATRA.Talnedor.Designer.Program").GetField("Logger");
            logger.SetValue(null, log);
            Sym3DesignerEditor editor = StartIDE();
            logger.SetValue(null, new NullLogger());
            Assert.True(log.Has("the equipment editor cannot connect"));
            Close(editor);
            using (var d = new TestDesigner())
            {
                d.NewProjectBehindLicence();
                // The editor is WPF: under Mono it ends as soon as it starts.
                Assert.Equal(ExecuteActionResult.Ok, d.ActionOpenMyEquipmentEditor());
            }
        }

        [Fact]
        public void HelpFindsItsPageBesideTheProgram()
        {
            using (var d = new TestDesigner())
                Assert.Equal(ExecuteActionResult.Ok, d.Run("Help"));
        }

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
