using FENRATRA.Talnedor.Operator.Runtime;
using FENRATRA.Talnedor.Operator.UI.WPF;
using System;
using System.Windows;

namespace FENRATRA.Talnedor.OperatorClient
{
  internal static class Program
  {
    #region Static
    public static ILogger Logger = null;
    #endregion

    /// <summary>
    /// Shows ClientShell; the configuration chosen starts its client, which runs until it stops.
    /// </summary>
    [STAThread]
    private static void Main(string[] args)
    {
      LoggerFactory.Instance.Init("FENRATRA.Talnedor.OperatorClient");
      Logger = LoggerFactory.Instance.Create("Sym3OperatorClient.Main");

      Application application = new Application { ShutdownMode = ShutdownMode.OnExplicitShutdown };
      Sym3OperatorClient client = ClientStart.Run(application.Dispatcher);
      if (client != null)
      {
        client.ClientStopped += () => application.Shutdown();
        application.Run();
        client.Dispose();
      }
      Logger.Dispose();
    }
  }
}
