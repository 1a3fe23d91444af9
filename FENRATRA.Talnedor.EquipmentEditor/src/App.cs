/*
 * Starts the editor by reading an optional process id given as "-p <id>", fixing culture to en-NZ,
 * loading the language resources, then creating and showing one window. Attach reuses that window,
 * so OnStartup must run first.
 */
using System;
using System.Windows;
using System.Globalization;
using System.Threading;
using System.Windows.Markup;

using FENRATRA.Talnedor;
using FENRATRA.Talnedor.UI.WPF;

namespace FENRATRA.Talnedor.EquipmentEditor
{
  public partial class App : Application, IEquipmentEditorApplication
  {
    EquipmentEditorWindow shell;

    protected override void OnStartup(StartupEventArgs e)
    {
      base.OnStartup(e);

      string[] args = Environment.GetCommandLineArgs();

      int processId = 0;
      if (args.Length >= 3) {
        if (args[1] == "-p") {
          // A value that fails to parse leaves processId at 0, the same as no argument.
          int.TryParse(args[2], out processId);
        }
      }

      Thread.CurrentThread.CurrentCulture = new CultureInfo("en-NZ");
      Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-NZ");
      // This runs before any window exists, so every element formats text with the en-NZ culture
      // set above.
      FrameworkElement.LanguageProperty.OverrideMetadata(typeof(FrameworkElement), new FrameworkPropertyMetadata(XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag)));
      LanguageService.Instance.Init("FENRATRA.Resources.dll", "FENRATRA.Resources.resource");

      shell = new EquipmentEditorWindow();
      shell.Init(processId);
      shell.Show();
    }

    public void Attach(int sym3ProcessId)
    {
      WpfTools.BringToFront(shell);
      shell.AttachToSym3Process(sym3ProcessId);
    }

  }//class
}//namespace
