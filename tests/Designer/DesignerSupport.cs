using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FENRATRA.SAF;
using FENRATRA.Talnedor;
using FENRATRA.Talnedor.Designer.UI;
using FENRATRA.Tests.UI;
using FENRATRA.UI.Forms;
using Xunit;

namespace FENRATRA.Tests.Designer
{
    /// <summary>
    /// The Designer's editor as the program makes it, with a way past the licence check for New
    /// (the licence stand-in always refuses) and a commit message given without the dialog.
    /// </summary>
    public sealed class TestDesigner : Sym3DesignerEditor, IDisposable
    {
        private readonly ErrorBoxWatch m_errorBoxes = new ErrorBoxWatch();

        public TestDesigner() : base(new NullLogger())
        {
            UiTestSupport.Pump();
        }

        public string CommitMessageToGive { get; set; } = "Saved by the test";

        public override bool GetGitCommitMessage(ref string initialMessage)
        {
            initialMessage = CommitMessageToGive;
            return true;
        }

        /// <summary>
        /// The project a licensed Designer makes (the editor's CreateProject, with the project told
        /// it is licensed: an unlicensed one has no reports).
        /// </summary>
        protected override ISym3Project CreateProject(DistanceUnit units, bool enableVersionControl = false)
        {
            var project = (Sym3DesignerProject)FENRATRA.Talnedor.Factory.CreateDesignerProject(units, createSimulationContext: true);
            if (enableVersionControl)
                project.VersionControl.Enable();
            project.IsLicensed = true;
            project.Init(false, false);
            return project;
        }

        /// <summary>What New does once the licence check has passed.</summary>
        public void NewProjectBehindLicence(bool history = false)
        {
            InitializeProject(CreateProject(DistanceUnit.Metric, history));
            UiTestSupport.Pump();
        }

        /// <summary>Runs a ribbon action key as a click on the tool does.</summary>
        public ExecuteActionResult Run(string action, List<IBaseObject> items = null)
        {
            ExecuteActionResult result = ExecuteAction(action, null, items ?? new List<IBaseObject>());
            UiTestSupport.Pump();
            m_errorBoxes.Check();
            return result;
        }

        public Form Form
        {
            get { return (Form)Application.MainForm; }
        }

        public void Dispose()
        {
            ActionCloseProject(false);
            if (!Form.IsDisposed)
                Form.Dispose();
            UiTestSupport.Pump();
            m_errorBoxes.Dispose();
        }
    }

    /// <summary>
    /// Closes an error box as soon as it shows (no user is there to close it) and keeps its text:
    /// Check fails the test with it. A new watch ends the one before, which a failed test leaves.
    /// </summary>
    public sealed class ErrorBoxWatch : IDisposable
    {
        private static ErrorBoxWatch s_last;
        private readonly Timer m_timer = new Timer { Interval = 100 };
        private string m_shown;

        public ErrorBoxWatch()
        {
            s_last?.m_timer.Dispose();
            s_last = this;
            m_timer.Tick += (s, e) =>
            {
                FormMessage box = Application.OpenForms.OfType<FormMessage>().FirstOrDefault(f => f.Visible && (f.MessageType == MessageType.Error || f.MessageType == MessageType.FatalError));
                if (box == null)
                    return;
                m_shown = m_shown ?? box.MessageText;
                box.Close();
            };
            m_timer.Start();
        }

        public void Check()
        {
            Assert.True(m_shown == null, "An error box showed: " + m_shown);
        }

        public void Dispose()
        {
            m_timer.Dispose();
            Check();
        }
    }

    public static class DesignerSupport
    {
        private static ErrorBoxWatch s_startedErrorBoxes;

        public static string TempFile(string extension)
        {
            return Path.Combine(Path.GetTempPath(), "DesignerTest" + Guid.NewGuid().ToString("N") + extension);
        }

        /// <summary>
        /// Once a modal form whose title holds the text shows (within 10 s), runs act on it;
        /// gives back whether it showed.
        /// </summary>
        public static Func<bool> WhenShown(string title, Action<Form> act)
        {
            bool seen = false;
            int elapsed = 0;
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                elapsed += 100;
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.Modal && (f.Text ?? "").Contains(title));
                if (form == null && elapsed < 10000)
                    return;
                timer.Stop();
                if (form == null)
                    return;
                seen = true;
                act(form);
            };
            timer.Start();
            return () => { timer.Stop(); return seen; };
        }

        /// <summary>Presses the button (by its text) of the modal form whose title holds the text.</summary>
        public static Func<bool> Answer(string title, string button)
        {
            return WhenShown(title, f =>
            {
                Button b = UiTestSupport.All(f).OfType<Button>().FirstOrDefault(x => x.Text.Replace("&", "") == button);
                if (b != null)
                    b.PerformClick();
                else
                    f.Close();
            });
        }

        /// <summary>The Designer program's private start (Program.StartIDE) with the command line.</summary>
        public static Sym3DesignerEditor StartIDE(params string[] args)
        {
            Type program = Assembly.Load("FENRATRA.Talnedor.Designer").GetType("FENRATRA.Talnedor.Designer.Program");
            // Main makes the program's logger before it starts the editor.
            FieldInfo logger = program.GetField("Logger", BindingFlags.Public | BindingFlags.Static);
            if (logger.GetValue(null) == null)
                logger.SetValue(null, new NullLogger());
            s_startedErrorBoxes = new ErrorBoxWatch();
            var editor = (Sym3DesignerEditor)program.GetMethod("StartIDE", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { args });
            UiTestSupport.Pump();
            return editor;
        }

        public static void Close(Sym3DesignerEditor editor)
        {
            editor.ActionCloseProject(false);
            var form = (Form)editor.Application.MainForm;
            if (!form.IsDisposed)
                form.Dispose();
            UiTestSupport.Pump();
            s_startedErrorBoxes.Dispose();
        }
    }
}
