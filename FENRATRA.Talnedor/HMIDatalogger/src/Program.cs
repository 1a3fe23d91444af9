using FENRATRA.Talnedor.Operator.Server;
using System;
using System.IO;

namespace FENRATRA.Talnedor.HMIDatalogger
{
  internal static class Program
  {
    #region Static
    public static ILogger Logger = null;
    #endregion

    /// <summary>
    /// FENRATRA.Talnedor.HMIDatalogger.exe project-file [engine-configuration-file] [output-folder]:
    /// connects to the operator server the engine configuration names and writes each datalog of
    /// the operator project to "name.csv" in the output folder (by default "Datalogs" beside the
    /// project file) until Enter or Ctrl+C is pressed.
    /// </summary>
    private static int Main(string[] args)
    {
      if (args.Length < 1 || args.Length > 3)
      {
        Console.WriteLine("Usage: FENRATRA.Talnedor.HMIDatalogger.exe <project file> [engine configuration file] [output folder]");
        return 1;
      }
      for (int i = 0; i < Math.Min(args.Length, 2); i++)
      {
        if (!File.Exists(args[i]))
        {
          Console.WriteLine("File not found: " + args[i]);
          return 1;
        }
      }
      string config = args.Length >= 2 ? File.ReadAllText(args[1]) : "";
      string folder = args.Length == 3 ? args[2] : Path.Combine(Path.GetDirectoryName(Path.GetFullPath(args[0])), "Datalogs");

      LoggerFactory.Instance.Init("FENRATRA.Talnedor.HMIDatalogger");
      Logger = LoggerFactory.Instance.Create("Sym3HMIDatalogger.Main");

      using (DatalogRecorder recorder = DatalogRecorder.Open(args[0], config, folder))
      {
        recorder.Start();
        Console.WriteLine("Datalogger writing to " + Path.GetFullPath(folder) + "; press Enter or Ctrl+C to stop.");
        OperatorServer.ConsoleStop.WaitUntilStopped();
      }
      Logger.Dispose();
      return 0;
    }
  }
}
