using System.Windows.Threading;
using FENRATRA.Talnedor.Operator.Runtime;
using FENRATRA.Talnedor.Operator.UI.WPF.Model;

namespace FENRATRA.Talnedor.Operator.UI.WPF
{
    /// <summary>
    /// The operator client's start: ClientShell lets
    /// the user make, edit, delete and choose a client configuration; the configuration chosen
    /// opens its project and starts a client on it, connected to its operator server.
    /// </summary>
    public static class ClientStart
    {
        /// <summary>
        /// Shows ClientShell with a client on an empty operator project, its own server (the shell asks it for its
        /// settings and limits); returns the client started for the configuration chosen, or null
        /// when the user left without choosing one.
        /// </summary>
        public static Sym3OperatorClient Run(Dispatcher dispatcher)
        {
            ISym3Project empty = Factory.CreateOperatorProject(false, ContextType.Operator, DistanceUnit.Metric);
            ((Sym3OperatorProject)empty).CreateSimulationContext("");
            using (Sym3OperatorClient shellClient = new Sym3OperatorClient(empty, dispatcher))
            {
                ClientShell shell = new ClientShell(shellClient);
                if (shell.ShowDialog() != true)
                    return null;
                return Start(shellClient, shell.ConfigFileName, dispatcher);
            }
        }

        /// <summary>
        /// Reads the configuration file and starts a client on its project with its limits,
        /// connected to its operator server.
        /// </summary>
        public static Sym3OperatorClient Start(ISym3OperatorClient shellClient, string configFile, Dispatcher dispatcher)
        {
            ClientConfiguration configuration = ClientConfiguration.FromFile(shellClient, configFile);
            configuration.Load();
            Sym3OperatorClient client = Sym3OperatorClient.Open(configuration.LocalProjectFile, EngineConfiguration(configuration), dispatcher);
            client.MaxNumberOfAlarms = configuration.OptionMaxNumberOfAlarms;
            client.MaxNumberOfEvents = configuration.OptionMaxNumberOfEvents;
            return client;
        }

        /// <summary>
        /// The engine configuration (one key=value a line) naming the configuration's operator
        /// server; empty when the configuration uses none.
        /// </summary>
        public static string EngineConfiguration(ClientConfiguration configuration)
        {
            if (!configuration.HasOperatorServer)
                return "";
            return "ServerHost=" + configuration.OperatorServerHost + "\nServerPort=" + configuration.OperatorServerPort;
        }
    }
}
