using System.Collections.Specialized;
using System.Windows.Forms;
using FENRATRA.Undo;

namespace FENRATRA.Talnedor.UI
{
	/// <summary>
	/// The undo history: the operations that can be undone, newest first, then those that can be
	/// redone; a double click undoes (or redoes) up to the operation clicked.
	/// </summary>
	public class PanelUndoHistory : DockablePanel
	{
		private readonly ListView m_list;
		private IUndoManager m_manager;

		public PanelUndoHistory(ISym3BaseEditor editor)
			: base(editor, "PanelUndoHistory", "Undo History", PanelPosition.Right, false)
		{
			m_list = new ListView { Name = "listViewUndo", Dock = DockStyle.Fill, View = System.Windows.Forms.View.Details, FullRowSelect = true, MultiSelect = false };
			m_list.Columns.Add("Operation", 250);
			m_list.Columns.Add("Time", 90);
			m_list.ItemActivate += (s, e) => GoTo();
			Controls.Add(m_list);
		}

		public ListView.ListViewItemCollection Items { get { return m_list.Items; } }

		/// <summary>Follows the current undo manager (the editor sets a new one per project).</summary>
		public void Attach(IUndoManager manager)
		{
			if (m_manager != null)
			{
				m_manager.UndoHistory.CollectionChanged -= OnHistoryChanged;
				m_manager.RedoHistory.CollectionChanged -= OnHistoryChanged;
			}
			m_manager = manager;
			if (m_manager != null)
			{
				m_manager.UndoHistory.CollectionChanged += OnHistoryChanged;
				m_manager.RedoHistory.CollectionChanged += OnHistoryChanged;
			}
			Populate();
		}

		private void OnHistoryChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			if (IsHandleCreated && InvokeRequired)
				BeginInvoke(new MethodInvoker(Populate));
			else
				Populate();
		}

		private void Populate()
		{
			m_list.Items.Clear();
			if (m_manager == null)
				return;
			foreach (IUndoableOperation operation in m_manager.UndoHistory)
				m_list.Items.Add(new ListViewItem(new[] { operation.CommitMessage, operation.FriendlyTimeStamp }) { Tag = operation, Group = null });
			foreach (IUndoableOperation operation in m_manager.RedoHistory)
				m_list.Items.Add(new ListViewItem(new[] { "(redo) " + operation.CommitMessage, operation.FriendlyTimeStamp }) { Tag = operation, ForeColor = System.Drawing.SystemColors.GrayText });
		}

		private void GoTo()
		{
			if (m_list.SelectedItems.Count == 0 || Editor == null)
				return;
			var operation = (IUndoableOperation)m_list.SelectedItems[0].Tag;
			if (m_manager.UndoHistory.Contains(operation))
				Editor.ActionUndoTo(operation.Id);
			else
				Editor.ActionRedoTo(operation.Id);
		}
	}
}
