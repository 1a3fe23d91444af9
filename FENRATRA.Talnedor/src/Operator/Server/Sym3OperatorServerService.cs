using System;
using System.Collections.Generic;
using System.Linq;

namespace FENRATRA.Talnedor.Operator.Server
{
    /// <summary>
    /// The operator server (ISym3OperatorServerService): it opens
    /// an operator project, makes its simulation context with the engine configuration (which names
    /// where clients reach it), runs the project's server scripts in a ServerMacroManager, takes
    /// the context online and starts the project's services. Server-side code sets tags through LiveValues.
    /// </summary>
    public class Sym3OperatorServerService : ISym3OperatorServerService, IDisposable
    {
        private readonly string config;
        private readonly ILogger logger;
        private bool online;

        public Sym3OperatorServerService(ISym3Project project, string config, ILogger logger)
        {
            Project = project;
            this.config = config;
            this.logger = logger ?? LoggerFactory.Instance.Create("Sym3OperatorServer");
        }

        /// <summary>A server for the operator project in the file.</summary>
        public static Sym3OperatorServerService Open(string projectFile, string config, ILogger logger)
        {
            ISym3Project project = Factory.CreateOperatorProject(true, ContextType.Operator, DistanceUnit.Metric);
            ((Sym3OperatorProject)project).CreateSimulationContext(config);
            List<string> errors = new List<string>();
            project.Open(projectFile, null, ref errors);
            foreach (string error in errors) logger?.Warn(error);
            return new Sym3OperatorServerService(project, config, logger);
        }

        public ISym3Project Project { get; private set; }
        public ServerMacroManager MacroManager { get; private set; }
        public ServerLiveValueService LiveValues { get; private set; }

        public void Start()
        {
            if (online) return;
            ((Sym3OperatorProject)Project).CreateSimulationContext(config);
            ISimulationContext context = Project.SimulationContext;
            if (context == null) throw new InvalidOperationException("The operator server has no simulation context.");

            if (MacroManager == null)
            {
                MacroManager = new ServerMacroManager(logger);
                MacroManager.Start(context.InitServerMacroManager(MacroManager), Project.ServerScripts?.ConcatenateAllScripts() ?? "");
                LiveValues = new ServerLiveValueService();
                LiveValues.SetLogger(logger);
                LiveValues.Init(context.InitServerLiveValueService(LiveValues));
            }

            Dictionary<string, string> scripts = (Project.ServerScripts?.Objects ?? Enumerable.Empty<IBaseObject>())
                .OfType<IBaseScript>().ToDictionary(s => s.Name, s => s.SourceCode);
            context.GoOnline(scripts, Project.Colors, Sym3DistanceUnit.UseImperialMeasurements);
            Project.Services.StartServices();
            online = true;
            logger.Info("Operator server started.");
        }

        public void Stop()
        {
            if (!online) return;
            online = false;
            Project.Services.StopServices();
            Project.SimulationContext.GoOffline();
            logger.Info("Operator server stopped.");
        }

        public void Dispose()
        {
            Stop();
            MacroManager?.KillAllTimers();
        }
    }
}
