using System;
using System.Diagnostics;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

namespace FENRATRA.Talnedor.Designer
{
  /// <summary>
  /// Looks for a newer release in the background: the update file at the given address is an XML
  /// document whose root carries the release's "version" and the "url" of its download page.
  /// When that version is newer than the running program, the user is asked whether to open the
  /// page. An address that cannot be read is logged and otherwise ignored.
  /// </summary>
  internal class UpdateChecker
  {
    private static readonly UpdateChecker s_instance = new UpdateChecker();

    public static UpdateChecker Instance
    {
      get { return s_instance; }
    }

    /// <summary>Milliseconds the download of the update file may take.</summary>
    public int Timeout { get; set; } = 10000;

    private UpdateChecker()
    {
    }

    public void Check(IWin32Window owner, string url)
    {
      if (string.IsNullOrEmpty(url))
        return;
      Control control = owner as Control;
      Version current = (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Version;
      var thread = new Thread(() =>
      {
        string page;
        Version latest = ReadLatest(url, out page);
        if (latest == null || latest <= current || control == null || control.IsDisposed)
          return;
        try
        {
          control.BeginInvoke(new Action(() => Offer(control, latest, page)));
        }
        catch (InvalidOperationException)
        {
          // The window went away before the answer came.
        }
      });
      thread.IsBackground = true;
      thread.Name = "UpdateChecker";
      thread.Start();
    }

    /// <summary>
    /// The version the update file names, or null when it cannot be read.
    /// </summary>
    public Version ReadLatest(string url, out string page)
    {
      page = null;
      try
      {
        var request = WebRequest.Create(url);
        request.Timeout = Timeout;
        var document = new XmlDocument();
        using (var response = request.GetResponse())
        using (var stream = response.GetResponseStream())
          document.Load(stream);
        XmlElement root = document.DocumentElement;
        page = root.GetAttribute("url");
        return new Version(root.GetAttribute("version"));
      }
      catch (Exception ex)
      {
        Program.Logger?.Info("Update check at " + url + " failed: " + ex.Message);
        return null;
      }
    }

    private static void Offer(IWin32Window owner, Version latest, string page)
    {
      if (MessageBox.Show(owner, "Version " + latest + " is available. Open the download page?", "Talnedor Designer", MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.Yes && !string.IsNullOrEmpty(page))
        Process.Start(page);
    }
  }
}
