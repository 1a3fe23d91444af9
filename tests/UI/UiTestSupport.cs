using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using FENRATRA.SAF;
using FENRATRA.UI.Controls;

namespace FENRATRA.Tests.UI
{
    /// <summary>An application made from a small profile under a company name of its own, removed afterwards.</summary>
    public sealed class TestApplication : IDisposable
    {
        public const string Profile = @"<Application title='Profile Test'>
  <Tools>
    <Tool key='ToolHello' type='button' text='Hello' image32='Talnedor_Layer_32' needLicense='false' />
    <Tool key='ToolMode' type='statebutton' text='Mode' needLicense='false' />
    <Tool key='ToolAbout' type='button' text='About' needLicense='false' />
    <Tool key='ToolPaid' type='button' text='Paid' />
  </Tools>
  <ApplicationMenu>
    <Items><Item toolKey='ToolAbout' needLicense='false' /></Items>
  </ApplicationMenu>
  <Tabs>
    <Tab text='Home' key='Home' needLicense='false'>
      <Group key='Start' text='Start' needLicense='false'>
        <Tool toolKey='ToolHello' />
        <Tool toolKey='ToolMode' size='small' />
        <Tool toolKey='ToolPaid' />
      </Group>
      <Group key='Licensed' text='Licensed'><Tool toolKey='ToolHello' /></Group>
    </Tab>
    <Tab text='View' key='View' needLicense='false'>
      <Group key='Show' text='Show' needLicense='false'><Tool toolKey='ToolAbout' /></Group>
    </Tab>
    <Tab text='Script' key='Script' IsContextual='true' needLicense='false'>
      <Group key='Run' text='Run' needLicense='false'><Tool toolKey='ToolHello' size='small' /></Group>
    </Tab>
    <Tab text='Expert' key='Expert'><Group key='E' text='E' needLicense='false'><Tool toolKey='ToolHello' /></Group></Tab>
  </Tabs>
  <Options>
    <Tab key='General' text='General' title='General settings' assembly='FENRATRA.Tests'>
      <Group title='Units' control='FENRATRA.Tests.UI.SampleOptionControl' />
    </Tab>
    <Tab key='Colours' text='Colours' title='Colours' assembly='FENRATRA.Tests' />
  </Options>
</Application>";

        public TestApplication(string company = null, bool mono = true)
        {
            Company = company ?? "UiTest" + Guid.NewGuid().ToString("N");
            App = (BaseApplication)Factory.CreateApplication(Profile, Company, "Product", null, false, mono);
            App.Initialize(typeof(TestApplication).Assembly, false);
        }

        public string Company { get; private set; }
        public BaseApplication App { get; private set; }

        public Form Form
        {
            get { return App.ApplicationForm; }
        }

        public void Show()
        {
            App.Show();
            UiTestSupport.Pump();
        }

        public void Dispose()
        {
            if (!Form.IsDisposed)
                Form.Dispose();
            UiTestSupport.Pump();
            foreach (string root in new[] { Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ToolApplication.ApplicationUserPath })
            {
                string dir = Path.Combine(root, Company);
                if (Directory.Exists(dir))
                    Directory.Delete(dir, true);
            }
        }
    }

    /// <summary>A dockable panel: a user control that counts document notices.</summary>
    public sealed class SamplePanel : UserControl, IDockablePanel
    {
        public SamplePanel(string key, bool visible)
        {
            Key = key;
            DefaultVisibility = visible;
            Controls.Add(new Label { Text = "Sample panel", Dock = DockStyle.Fill });
        }

        public string Key { get; private set; }
        public string Title { get { return "Sample " + Key; } }
        public object UIControl { get { return this; } }
        public bool NeedLicense { get { return false; } }
        public PanelPosition DefaultLocation { get { return PanelPosition.Left; } }
        public Size DefaultFloatingSize { get { return new Size(200, 200); } }
        public bool DefaultVisibility { get; private set; }
        public IRibbonTool RibbonTool { get { return null; } }
        public void OnDocumentOpened(IDocument document) { }
        public void OnDocumentClosed() { }
        public void Activated() { }
        public void Deactivated() { }
    }

    public sealed class SampleOptionControl : UserControlEx
    {
        public SampleOptionControl()
        {
            Size = new Size(300, 60);
            Controls.Add(new CheckBox { Text = "Metric units", Location = new Point(8, 8), AutoSize = true });
        }
    }

    public static class UiTestSupport
    {
        public static void Pump()
        {
            for (int i = 0; i < 5; i++)
                Application.DoEvents();
        }

        public static IEnumerable<Control> All(Control root)
        {
            foreach (Control c in root.Controls)
            {
                yield return c;
                foreach (Control d in All(c))
                    yield return d;
            }
        }

        public static T Find<T>(Control root, string name) where T : Control
        {
            return All(root).OfType<T>().FirstOrDefault(c => c.Name == name);
        }

        /// <summary>
        /// Runs act on the first visible form of type T once a modal loop shows it (polling on a
        /// timer of this thread), for at most timeoutMs; then closes any form left open.
        /// </summary>
        public static Watch WhenShown<T>(Action<T> act, int timeoutMs = 10000) where T : Form
        {
            var timer = new Timer { Interval = 100 };
            var watch = new Watch { Timer = timer };
            int elapsed = 0;
            bool busy = false, done = false;
            timer.Tick += (s, e) =>
            {
                if (busy || done)
                    return;
                busy = true;
                try
                {
                    elapsed += timer.Interval;
                    T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                    if (form != null)
                    {
                        done = true;
                        timer.Stop();
                        watch.Seen = true;
                        try
                        {
                            act(form);
                        }
                        catch (Exception ex)
                        {
                            watch.Error = ex;
                            CloseModals();
                        }
                    }
                    else if (elapsed > timeoutMs)
                    {
                        done = true;
                        timer.Stop();
                        CloseModals();
                    }
                }
                finally
                {
                    busy = false;
                }
            };
            timer.Start();
            return watch;
        }

        private static void CloseModals()
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                f.Close();
        }

        public sealed class Watch
        {
            public bool Seen;
            public Exception Error;
            internal Timer Timer;

            /// <summary>Ends the watch, so it acts on no later test's form.</summary>
            public void Stop()
            {
                Timer.Stop();
            }

            /// <summary>Fails the test when the form never showed or the action threw.</summary>
            public void Check()
            {
                if (Error != null)
                    throw new Exception("Action on the shown form failed", Error);
                Xunit.Assert.True(Seen, "The form was not shown");
            }
        }
    }
}
