using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace FENRATRA.Talnedor.UI
{
	/// <summary>A program version: major.minor.build, with the revision as its stream.</summary>
	public class VersionInfo : IVersionInfo
	{
		private readonly Version m_version;

		public VersionInfo(Version version)
		{
			m_version = version ?? new Version(0, 0, 0, 0);
		}

		public string Full { get { return m_version.ToString(); } }
		public string Short { get { return m_version.Major + "." + m_version.Minor; } }
		public int Major { get { return m_version.Major; } }
		public int Minor { get { return m_version.Minor; } }
		public int BuildNumber { get { return Math.Max(0, m_version.Build); } }
		public int Stream { get { return Math.Max(0, m_version.Revision); } }
	}

	/// <summary>The extensions of the editor, by id: running one runs its macro file.</summary>
	public class ExtensionManager : IExtensionManager
	{
		private readonly ISym3BaseEditor m_editor;
		private readonly ObservableCollection<IExtension> m_extensions = new ObservableCollection<IExtension>();

		public ExtensionManager(ISym3BaseEditor editor)
		{
			m_editor = editor;
		}

		public ObservableCollection<IExtension> Extensions { get { return m_extensions; } }

		public IExtension Get(int id)
		{
			return m_extensions.FirstOrDefault(e => e.Id == id);
		}

		public void Execute(int id)
		{
			IExtension extension = Get(id);
			if (extension == null)
				throw new ArgumentException("No extension with id " + id + ".");
			if (extension.Enable && !string.IsNullOrEmpty(extension.MacroFile))
				m_editor.ActionExecuteMacroFile(extension.MacroFile);
		}
	}

	/// <summary>Asks for the message the version history keeps with a save.</summary>
	public class FormCommitMessage : Form
	{
		private readonly TextBox m_text;

		public FormCommitMessage()
		{
			Text = "Commit Message";
			Name = "FormCommitMessage";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new Size(400, 150);
			Controls.Add(new Label { Text = "Describe the changes saved:", AutoSize = true, Location = new Point(12, 10) });
			m_text = new TextBox { Name = "textBoxMessage", Multiline = true, Location = new Point(12, 30), Size = new Size(376, 76) };
			var ok = new Button { Name = "buttonOK", Text = "OK", DialogResult = DialogResult.OK, Location = new Point(232, 116), Size = new Size(75, 24) };
			var cancel = new Button { Name = "buttonCancel", Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(313, 116), Size = new Size(75, 24) };
			Controls.AddRange(new Control[] { m_text, ok, cancel });
			AcceptButton = ok;
			CancelButton = cancel;
		}

		public string Message
		{
			get { return m_text.Text; }
			set { m_text.Text = value ?? ""; }
		}
	}
}
