using System;
using System.Windows.Forms;

namespace FENRATRA.Talnedor.UI
{
	/// <summary>
	/// The project's version history: one row per commit (message, author, date), newest first,
	/// refreshed whenever the version control reports a change.
	/// </summary>
	public class PanelVersionControl : DockablePanel, IProjectable
	{
		private readonly ListView m_list;
		private IVersionControl m_versionControl;

		public PanelVersionControl(ISym3BaseEditor editor)
			: base(editor, "PanelVersionControl", "Version History", PanelPosition.Right, false)
		{
			m_list = new ListView { Name = "listViewHistory", Dock = DockStyle.Fill, View = System.Windows.Forms.View.Details, FullRowSelect = true };
			m_list.Columns.Add("Message", 250);
			m_list.Columns.Add("Author", 100);
			m_list.Columns.Add("Date", 130);
			Controls.Add(m_list);
		}

		public ListView.ListViewItemCollection Items { get { return m_list.Items; } }

		public bool AttachProject(IBaseProject project)
		{
			DetachProject();
			m_versionControl = project?.VersionControl;
			if (m_versionControl == null)
				return false;
			m_versionControl.OnRefresh += OnRefresh;
			Populate();
			return true;
		}

		public bool DetachProject()
		{
			if (m_versionControl != null)
				m_versionControl.OnRefresh -= OnRefresh;
			m_versionControl = null;
			m_list.Items.Clear();
			return true;
		}

		private void OnRefresh(object sender, EventArgs e)
		{
			if (InvokeRequired)
				BeginInvoke(new Action(Populate));
			else
				Populate();
		}

		private void Populate()
		{
			m_list.Items.Clear();
			if (m_versionControl == null || !m_versionControl.Enabled || m_versionControl.History == null)
				return;
			foreach (ICommitItem commit in m_versionControl.History)
			{
				string author = commit.Author == null ? "" : commit.Author.Name;
				string when = commit.Author == null ? "" : commit.Author.When.LocalDateTime.ToString("yyyy-MM-dd HH:mm:ss");
				m_list.Items.Add(new ListViewItem(new[] { commit.MessageShort ?? commit.Message, author, when }) { Tag = commit });
			}
		}
	}
}
