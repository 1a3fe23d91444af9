using System;
using System.Threading;

namespace FENRATRA.Talnedor.OperatorServer
{
  /// <summary>How the operator console programs (server, HMI datalogger) are stopped.</summary>
  internal static class ConsoleStop
  {
    /// <summary>Returns when Enter or Ctrl+C is pressed; without console input only Ctrl+C stops.</summary>
    public static void WaitUntilStopped()
    {
      ManualResetEvent stopped = new ManualResetEvent(false);
      Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stopped.Set(); };
      new Thread(() => { if (Console.ReadLine() != null) stopped.Set(); }) { IsBackground = true }.Start();
      stopped.WaitOne();
    }
  }
}
