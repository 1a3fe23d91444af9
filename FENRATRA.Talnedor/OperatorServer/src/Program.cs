using FENRATRA.Talnedor.Operator.Server;
using System;
using System.IO;

namespace FENRATRA.Talnedor.OperatorServer
{
  internal static class Program
  {
    #region Static
    public static ILogger Logger = null;
    #endregion

    /// <summary>
    /// FENRATRA.Talnedor.OperatorServer.exe project-file [engine-configuration-file]: opens the
    /// operator project with the engine configuration (ServerHost=…, ServerPort=…, one a line),
    /// starts the server and stops it when Enter or Ctrl+C is pressed.
    /// </summary>
    private static int Main(string[] args)
    {
      if (args.Length < 1 || args.Length > 2)
      {
        Console.WriteLine("Usage: FENRATRA.Talnedor.OperatorServer.exe <project file> [engine configuration file]");
        return 1;
      }
      foreach (string file in args)
      {
        if (!File.Exists(file))
        {
          Console.WriteLine("File not found: " + file);
          return 1;
        }
      }
      string config = args.Length == 2 ? File.ReadAllText(args[1]) : "";

      LoggerFactory.Instance.Init("FENRATRA.Talnedor.OperatorServer");
      Logger = LoggerFactory.Instance.Create("Sym3OperatorServer.Main");

      using (Sym3OperatorServerService server = Sym3OperatorServerService.Open(args[0], config, Logger))
      {
        server.Start();
        Console.WriteLine("Operator server running on " + args[0] + "; press Enter or Ctrl+C to stop.");
        ConsoleStop.WaitUntilStopped();
        server.Stop();
      }
      Logger.Dispose();
      return 0;
    }
  }
}
