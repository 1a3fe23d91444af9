using System;
using System.Windows.Forms;

namespace FENRATRA.Talnedor.UI
{
	/// <summary>
	/// The messages of the session (the editor's user messages and the scripts' output): one row
	/// per message with its time, kind and text, newest last.
	/// </summary>
	public class PanelMessageViewer : DockablePanel
	{
		private readonly ListView m_list;

		public PanelMessageViewer(ISym3BaseEditor editor)
			: base(editor, "PanelMessageViewer", "Messages", PanelPosition.Bottom, true)
		{
			m_list = new ListView { Name = "listViewMessages", Dock = DockStyle.Fill, View = System.Windows.Forms.View.Details, FullRowSelect = true, HideSelection = false };
			m_list.Columns.Add("Time", 80);
			m_list.Columns.Add("Type", 60);
			m_list.Columns.Add("Message", 600);
			Controls.Add(m_list);
		}

		public ListView.ListViewItemCollection Messages { get { return m_list.Items; } }

		public void AddMessage(LogType type, string text)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new Action<LogType, string>(AddMessage), type, text);
				return;
			}
			var item = new ListViewItem(new[] { DateTime.Now.ToString("HH:mm:ss"), type.ToString(), text });
			m_list.Items.Add(item);
			item.EnsureVisible();
		}

		public void Clear()
		{
			m_list.Items.Clear();
		}
	}
}
