/*
 * Starts the designer application: it makes the process DPI-aware on Windows, sets up logging,
 * visual styles and a fixed culture, then picks an action from the first command-line argument.
 * Most arguments lead to StartIDE, which builds the editor, starts the equipment communication
 * server on Windows, opens a project or runs a .js macro named in the arguments, and checks for
 * updates. Main runs the message loop only when the chosen action succeeds, then closes the server
 * and disposes the logger.
 */
using FENRATRA;
using FENRATRA.Talnedor.Communication;
using FENRATRA.Talnedor.Core;
using FENRATRA.Talnedor.Designer.UI;
using FENRATRA.Talnedor.UI;
using FENRATRA.UI;
using System;
using System.Diagnostics;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace FENRATRA.Talnedor.Designer
{
  internal static class Program
  {
    #region Static
    /// <summary>
    /// Set in Main before StartIDE runs, because StartIDE hands it to the editor and logs through
    /// it.
    /// </summary>
    public static ILogger Logger = null;

    [DllImport("user32.dll", EntryPoint = "SetProcessDPIAware")]
    private static extern bool SetProcessDPIAware();

    #endregion

    [STAThread]
    private static void Main(string[] args)
    {
      // The DPI call exists only on Windows Vista and later, which report major version 6.
      // Other systems (Linux under Mono) report their own version numbers and have no user32.
      if (Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major >= 6)
      {
        // Allow to disable DPI scale
        SetProcessDPIAware();
      }

      LoggerFactory.Instance.Init("FENRATRA.Talnedor.Designer");
      Logger = LoggerFactory.Instance.Create("Sym3Designer.Main");

      Application.EnableVisualStyles();
      Application.SetCompatibleTextRenderingDefault(false);
      Application.CurrentCulture = new CultureInfo("en-NZ");

      ProgramExceptionHandling.UnhandledExceptionManagement(Logger);

      // Help and version return false, so the process ends without a message loop.
      bool launchui = true;

      if (args.Length == 0)
      {
        launchui = StartIDE(args) != null;
      }
      else if (args.Length >= 1)
      {
        switch (args[0])
        {
          // The editor starts with the same arguments first, so with a second argument that file
          // is handled before the new project is created.
          case "-n":
            {
              Sym3DesignerEditor sym3Editor = StartIDE(args);
              if (sym3Editor != null) sym3Editor.ActionNewProject();
              launchui = sym3Editor != null;
              break;
            }
          case "-h":
          case "/?":
            {
              launchui = DisplayHelp();
              break;
            }
          case "-v":
            {
              launchui = DisplayVersion();
              break;
            }
          case "-e":
          // With one argument the argument itself is taken as the file name; with two, the second
          // one is.
          default:
            {
              launchui = StartIDE(args) != null;
              break;
            }
        }
      }

      // No main form is passed, so the loop keeps running until Application.Exit is called.
      if (launchui) Application.Run();
      // Runs even when no UI was launched, whether or not the server was started.
      MyEquipmentServiceCommunication.Instance.CloseServer();
      Logger.Dispose();
    }


    #region Methods
    private static Sym3DesignerEditor StartIDE(string[] args)
    {
      Factory.DoNothing();

      Sym3DesignerEditor sym3Editor = null;
      try
      {
        sym3Editor = new Sym3DesignerEditor(Logger);

        // The equipment editor, started with this process id, connects to this server over a
        // named pipe, which only Windows serves (Mono opens the host but accepts no editor).
        if (Environment.OSVersion.Platform == PlatformID.Win32NT)
          MyEquipmentServiceCommunication.Instance.StartServer(sym3Editor, Process.GetCurrentProcess().Id);
        else
          Logger.Warn("No named pipes on this platform: the equipment editor cannot connect to this Designer.");

        string filename = "";
        // Three or more arguments leave the name empty, so nothing is opened.
        if (args.Length == 1) filename = args[0];
        else if (args.Length == 2) filename = args[1];

        // File.Exists is false for an empty name, which skips this block.
        if (System.IO.File.Exists(filename) && sym3Editor != null)
        {
          // The comparison is case-sensitive, so a ".JS" file is opened as a project.
          if (System.IO.Path.GetExtension(filename) == ".js")
          {
            Logger.Info("Start Talnedor Designer and execute macro: " + filename);
            sym3Editor.ActionExecuteMacroFile(filename);
          }
          else
          {
            Logger.Info("Start Talnedor Designer and open file: " + filename);

            try
            {
              sym3Editor.ActionOpenProject(filename);
            }
            catch (Exception ex)
            {
              TextManager.Current.ShowExceptionMessage(ex);
              // Reflection wraps the real error, so its inner message is the useful one.
              if (ex is System.Reflection.TargetInvocationException)
                Logger.Error(ex.InnerException.Message);
              else
                Logger.Error(ex.Message);
            }

          }
        }

        // Still reached after a failed open, since that error is caught above.
        UpdateChecker.Instance.Check(sym3Editor.Application.MainForm, sym3Editor.UpdateUrl);
      }
      catch (Exception ex)
      {
        // Returning null makes Main skip the message loop.
        MessageBox.Show(ex.Message);
        Application.Exit();
        return null;
      }

      return sym3Editor;
    }

    private static bool DisplayHelp()
    {
      return false;
    }

    private static bool DisplayVersion()
    {
      return false;
    }

    #endregion

  }
}
