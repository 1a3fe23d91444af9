using System;
using System.Threading;
using System.Windows.Forms;
using FENRATRA.UI;

namespace FENRATRA.Talnedor.Designer
{
  /// <summary>
  /// Catches the exceptions no handler caught: those of the UI thread are logged and shown, and
  /// the program goes on; those of other threads are logged before the runtime ends the process.
  /// </summary>
  internal static class ProgramExceptionHandling
  {
    private static ILogger s_logger;

    public static void UnhandledExceptionManagement(ILogger logger)
    {
      s_logger = logger;
      Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
      Application.ThreadException += OnThreadException;
      AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
    }

    private static void OnThreadException(object sender, ThreadExceptionEventArgs e)
    {
      s_logger?.Error("Unhandled exception: " + e.Exception);
      try
      {
        TextManager.Current.ShowExceptionMessage(e.Exception);
      }
      catch (Exception)
      {
        MessageBox.Show(e.Exception.Message, "Talnedor Designer", MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    }

    private static void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
    {
      s_logger?.Fatal("Unhandled exception" + (e.IsTerminating ? " (terminating): " : ": ") + e.ExceptionObject);
    }
  }
}
