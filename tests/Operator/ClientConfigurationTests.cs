using System;
using System.IO;
using System.Linq;
using System.Windows.Threading;
using FENRATRA.Talnedor;
using FENRATRA.Talnedor.Operator.Runtime;
using FENRATRA.Talnedor.Operator.Server;
using FENRATRA.Talnedor.Operator.UI.WPF;
using FENRATRA.Talnedor.Operator.UI.WPF.Model;
using Xunit;

namespace FENRATRA.Tests.Operator
{
    /// <summary>
    /// The operator client's start: the configurations ClientShell makes, edits, deletes and starts
    /// (through its ConfigurationManager, the configuration dialog's save, and ClientStart).
    /// </summary>
    public class ClientConfigurationTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "operator-client-" + Guid.NewGuid().ToString("N"));
        private readonly string savedAllUsersProfile = Environment.GetEnvironmentVariable("ALLUSERSPROFILE");
        private readonly Sym3OperatorClient shellClient;

        public ClientConfigurationTests()
        {
            // The manager keeps its files under ALLUSERSPROFILE, as the client does on Windows.
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("ALLUSERSPROFILE", folder);
            shellClient = FENRATRA.Tests.Controls.Operator.NewClient(FENRATRA.Tests.Controls.Operator.NewProject());
        }

        public void Dispose()
        {
            shellClient.Dispose();
            Environment.SetEnvironmentVariable("ALLUSERSPROFILE", savedAllUsersProfile);
            Directory.Delete(folder, true);
        }

        [Fact]
        public void ShellMakesEditsAndDeletesAConfiguration()
        {
            var manager = new ConfigurationManager(shellClient, Dispatcher.CurrentDispatcher);
            ClientConfiguration made = manager.NewConfiguration();
            Assert.True(File.Exists(made.ConfigFile));

            // The dialog writes its fields into the configuration, then saves it under the name typed.
            made.Load();
            made.HasOperatorServer = true;
            made.OperatorServerPort = 20123;
            made.Name = "Line 2";
            made.Save();

            ClientConfiguration listed = new ConfigurationManager(shellClient, Dispatcher.CurrentDispatcher).Configurations.Single();
            listed.Load();
            Assert.Equal("Line 2", listed.Name);
            Assert.Equal(20123, listed.OperatorServerPort);

            manager.RemoveConfiguration(made);
            Assert.Empty(manager.Configurations);
            Assert.Empty(new ConfigurationManager(shellClient, Dispatcher.CurrentDispatcher).Configurations);
        }

        [Fact]
        public void AChosenConfigurationStartsAClientOnItsProjectConnectedToItsServer()
        {
            int port = FENRATRA.Tests.Controls.Operator.FreePort();
            ISym3Project project = Factory.CreateOperatorProject(true, ContextType.Operator, DistanceUnit.Metric);
            project.Windows.New("Main");
            string projectFile = Path.Combine(folder, "Plant.s3o");
            project.SaveAs(projectFile);

            var configuration = new ConfigurationManager(shellClient, Dispatcher.CurrentDispatcher).NewConfiguration();
            configuration.UseLocalFile = true;
            configuration.LocalProjectFile = projectFile;
            configuration.HasOperatorServer = true;
            configuration.OperatorServerHost = "127.0.0.1";
            configuration.OperatorServerPort = port;
            configuration.OptionMaxNumberOfAlarms = 50;
            configuration.Save();

            using (var server = new Sym3OperatorServerService(Factory.CreateOperatorProject(true, ContextType.Operator, DistanceUnit.Metric), "ServerHost=127.0.0.1\nServerPort=" + port, null))
            {
                server.Start();
                using (Sym3OperatorClient client = ClientStart.Start(shellClient, configuration.ConfigFile, Dispatcher.CurrentDispatcher))
                {
                    Assert.NotNull(client.Project.Windows.Get("Main"));
                    Assert.Equal(50, client.MaxNumberOfAlarms);
                    Assert.True(client.Connections.IsConnectedToOperatorServer);
                }
            }
        }

        [Fact]
        public void NewConfigurationsTakeNamesNotYetListed()
        {
            var manager = new ConfigurationManager(shellClient, Dispatcher.CurrentDispatcher);
            ClientConfiguration first = manager.NewConfiguration();
            ClientConfiguration second = manager.NewConfiguration();

            Assert.NotEqual(first.Name, second.Name);
            Assert.NotEqual(first.ConfigFile, second.ConfigFile);
            Assert.Equal(2, Directory.GetFiles(Path.GetDirectoryName(first.ConfigFile), "*.s3oc").Length);
        }

        [Fact]
        public void ARenameTheFileSystemRefusesKeepsTheFile()
        {
            ClientConfiguration made = new ConfigurationManager(shellClient, Dispatcher.CurrentDispatcher).NewConfiguration();
            made.Name = "Line 1/2";

            Assert.ThrowsAny<IOException>(() => made.Save());
            Assert.True(File.Exists(made.ConfigFile));
        }

        [Fact]
        public void AServerEntryWithABadPortLeavesTheEarlierEntryWhole()
        {
            string file = Path.Combine(folder, "Servers.s3oc");
            File.WriteAllText(file, "<configuration>"
                + "<alarmservers><alarmserver host=\"alarm1\" port=\"21011\" /><alarmserver host=\"alarm2\" port=\"x\" /></alarmservers>"
                + "<authenticationservers><authenticationserver host=\"auth1\" port=\"21012\" /><authenticationserver host=\"auth2\" port=\"-1\" /></authenticationservers>"
                + "</configuration>");
            ClientConfiguration configuration = ClientConfiguration.FromFile(shellClient, file);
            configuration.Load();

            Assert.Equal(("alarm1", 21011), (configuration.AlarmServerHost, configuration.AlarmServerPort));
            Assert.Equal(("auth1", 21012), (configuration.AuthenticationServerHost, configuration.AuthenticationServerPort));
        }

        [Fact]
        public void ABadServerPortIsReportedAndTheDefaultKept()
        {
            string file = Path.Combine(folder, "Bad.s3oc");
            File.WriteAllText(file, "<configuration><sym3server host=\"127.0.0.1\" port=\"x\" /></configuration>");
            ClientConfiguration configuration = ClientConfiguration.FromFile(shellClient, file);
            configuration.Load();

            Assert.False(configuration.HasOperatorServer);
            Assert.Equal(20000, configuration.OperatorServerPort);
            Assert.Contains(configuration.Errors, e => e.Contains("'port' value is not a number"));
        }
    }
}
