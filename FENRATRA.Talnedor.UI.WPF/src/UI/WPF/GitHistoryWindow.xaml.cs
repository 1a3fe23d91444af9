/*
 * Hosts the git history control for a single project. One constructor receives a project the
 * caller already has. The other creates and opens a BaseProject from a file and keeps it in
 * _project. Both call Init first, so InitializeComponent creates the labels before SetupUI fills
 * them. They then give the control its owner before attaching the project. On closing, the control
 * is detached first, and only a project this window opened itself is closed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows;

namespace FENRATRA.Talnedor.UI.WPF
{
    public partial class GitHistoryWindow : Window
    {
        #region Constructor

        public GitHistoryWindow(ISym3Project project, object owner = null)
        {
            // Rejects a project without a file name before any UI is created.
            if (string.IsNullOrEmpty(project.FileName)) throw new FileNotFoundException("Invalid Project File");

            Init(owner);
            SetupUI(project.FileName, project.Name);
            gitControl.SetOwner(Owner);
            gitControl.AttachProject(project);
        }

        /// <summary>
        /// This will attach the project. It also opens it. Be sure to release it when closing this window.
        /// </summary>
        public GitHistoryWindow(string projectFile, object owner = null)
        {
            Init(owner);
            _project = new BaseProject();
            // Git version control is attached before Open, so the project loads with it in place.
            _project.VersionControl = new GitVersionControl(_project, false);
            var errors = new List<string>();
            _project.Open(projectFile, null, ref errors);
            SetupUI(_project.FileName, _project.Name);
            gitControl.SetOwner(Owner);
            gitControl.AttachProject(_project);
        }

        /// <summary>
        /// Hands the delegate straight to gitControl, which calls it when it needs the comparison
        /// tool's path.
        /// </summary>
        public void SetCompareTool(Func<string> getComparisonToolPath)
        {
            gitControl.GetComparisonToolExecutablePath = getComparisonToolPath;
        }

        #endregion Constructor

        #region private methods

        private void Init(object owner = null)
        {
            InitializeComponent();
            WpfTools.SetWindowOwner(owner, this);
        }

        /// <summary>
        /// set UI elements
        /// </summary>
        private void SetupUI(string filename, string projectName = "")
        {
            SetUIText();
            // With no project name, the label shows the file name without its extension. For
            // example, "C:\p\Line.s3d" shows "Line".
            lblProjectName.Text = string.IsNullOrEmpty(projectName) ? Path.GetFileNameWithoutExtension(filename) : projectName;
            lblProjectFile.Text = filename;
        }

        /// <summary>
        /// Sets both labels to the localized "none" text. SetupUI then overwrites them right away.
        /// </summary>
        private void SetUIText()
        {
            Title = LanguageService.Instance.Get("StringGitProjectHistory");
            lblProjectFile.Text = LanguageService.Instance.Get("StringNone");
            lblProjectName.Text = LanguageService.Instance.Get("StringNone");
        }

        /// <summary>
        /// _project is null for the constructor that takes an existing project, so that project is
        /// left open for its caller.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            gitControl?.DetachProject();
            _project?.Close();
        }

        #endregion

        #region Properties

        public Func<string> GetExternalComparisonToolPath;
        private BaseProject _project;

        #endregion Properties
    }
}
