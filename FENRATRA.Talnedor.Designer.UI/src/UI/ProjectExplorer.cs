using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace FENRATRA.Talnedor.UI
{
	/// <summary>
	/// The project's tree: the project at the root, one folder per manager holding objects, and
	/// the objects in it. The tree follows the managers as objects are added, removed or renamed;
	/// a selection or double click is reported to the editor.
	/// </summary>
	public class ProjectExplorer : TreeView, IProjectExplorer
	{
		private IBaseProject m_project;
		private readonly List<IBaseManagerCollection> m_managers = new List<IBaseManagerCollection>();
		private List<TreeNode> m_found = new List<TreeNode>();
		private int m_foundIndex = -1;

		public ProjectExplorer()
		{
			Name = "treeViewProjectExplorer";
			Dock = DockStyle.Fill;
			HideSelection = false;
			LabelEdit = true;
		}

		public event ProjectExplorerDoubleClickedEventHandler OnProjectExplorerDoubleClicked;
		public event ProjectExplorerActionCalledEventHandler OnProjectExplorerActionCalled;
		public event ProjectExplorerSelectionChangedEventHandler OnProjectExplorerSelectionChanged;
		public event ProjectExplorerSystemFolderSelectedEventHandler OnProjectExplorerSystemFolderSelected;

		object IProjectExplorer.ImageList
		{
			get { return ImageList; }
			set { ImageList = value as ImageList; }
		}

		public bool HasFocus { get { return Focused; } }

		public void Init()
		{
			Clear();
		}

		public void Clear()
		{
			Nodes.Clear();
			m_found.Clear();
			m_foundIndex = -1;
		}

		public bool AttachProject(IBaseProject project)
		{
			if (project == null)
				return false;
			DetachProject();
			m_project = project;
			BeginUpdate();
			TreeNode root = Nodes.Add(project.Name);
			root.Tag = project;
			var managers = (project as FENRATRA.BaseProject)?.Managers ?? Enumerable.Empty<IBaseManager>();
			foreach (IBaseManager manager in managers)
			{
				var collection = manager as IBaseManagerCollection;
				if (collection == null)
					continue;
				AddSystemFolder(collection, -1, -1);
			}
			root.Expand();
			EndUpdate();
			return true;
		}

		public bool DetachProject()
		{
			if (m_project == null)
				return false;
			foreach (IBaseManagerCollection manager in m_managers)
			{
				manager.OnObjectsAdded -= Manager_OnObjectsAdded;
				manager.OnObjectsRemoved -= Manager_OnObjectsRemoved;
				foreach (IBaseObject obj in manager.Objects)
					obj.PropertyChanged -= Object_PropertyChanged;
			}
			m_managers.Clear();
			Clear();
			m_project = null;
			return true;
		}

		public void AddSystemFolder(string name, string objectTypeName, int indexImageClosed, int indexImageOpened, string parentPath, object tag)
		{
			TreeNodeCollection parent = Nodes.Count > 0 ? Nodes[0].Nodes : Nodes;
			if (!string.IsNullOrEmpty(parentPath))
			{
				TreeNode parentNode = FindFolder(parentPath);
				if (parentNode != null)
					parent = parentNode.Nodes;
			}
			TreeNode node = parent.Add(name);
			node.Name = objectTypeName;
			node.Tag = tag;
			node.ImageIndex = indexImageClosed;
			node.SelectedImageIndex = indexImageOpened;
		}

		public void AddSystemFolder(string name, string objectTypeName, int indexImageClosed, int indexImageOpened, object tag)
		{
			AddSystemFolder(name, objectTypeName, indexImageClosed, indexImageOpened, null, tag);
		}

		public void AddSystemFolder(IBaseManager manager, int indexImageClosed, int indexImageOpened)
		{
			AddSystemFolder(manager.DisplayName, manager.ObjectBaseName, indexImageClosed, indexImageOpened, manager);
			TreeNode folder = FindNode(manager);
			foreach (IBaseObject obj in manager.Objects)
				AddObjectNode(folder, obj);
			var collection = manager as IBaseManagerCollection;
			if (collection != null && !m_managers.Contains(collection))
			{
				collection.OnObjectsAdded += Manager_OnObjectsAdded;
				collection.OnObjectsRemoved += Manager_OnObjectsRemoved;
				m_managers.Add(collection);
			}
		}

		public void Edit(IBaseObject value)
		{
			TreeNode node = FindNode(value);
			if (node != null && value.IsRenamable)
				node.BeginEdit();
		}

		public void Select(IBaseObject value)
		{
			Select(value, true);
		}

		public void Select(IBaseObject value, bool locate)
		{
			TreeNode node = FindNode(value);
			if (node == null)
				return;
			SelectedNode = node;
			if (locate)
				node.EnsureVisible();
		}

		public void UnselectAll()
		{
			SelectedNode = null;
		}

		public List<IBaseObject> SelectedObjects
		{
			get
			{
				var list = new List<IBaseObject>();
				if (SelectedNode != null && SelectedNode.Tag is IBaseObject && !(SelectedNode.Tag is IBaseManager))
					list.Add((IBaseObject)SelectedNode.Tag);
				return list;
			}
			set
			{
				if (value == null || value.Count == 0)
					UnselectAll();
				else
					Select(value[0]);
			}
		}

		public void LocateSelection()
		{
			SelectedNode?.EnsureVisible();
		}

		public void Freeze()
		{
			BeginUpdate();
		}

		public void UnFreeze()
		{
			EndUpdate();
		}

		public void Collapse()
		{
			CollapseAll();
		}

		public void Expand(ExpandMode mode)
		{
			if (Nodes.Count == 0)
				return;
			switch (mode)
			{
				case ExpandMode.All:
					ExpandAll();
					break;
				case ExpandMode.NoneExceptRoot:
					CollapseAll();
					Nodes[0].Expand();
					break;
				case ExpandMode.OnlyFirstLevel:
					CollapseAll();
					Nodes[0].Expand();
					foreach (TreeNode node in Nodes[0].Nodes)
						node.Expand();
					break;
			}
		}

		/// <summary>
		/// Finds the object nodes whose text holds the text (or equals it, for a whole word) and
		/// selects the first one after the selection in the given direction (1 forward, -1 back).
		/// </summary>
		public void Search(string textToFind, int nForwardOrBackward, bool bMatchCase, bool bMatchWholeWord)
		{
			StringComparison comparison = bMatchCase ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
			m_found = AllNodes(Nodes).Where(n => n.Tag is IBaseObject && !(n.Tag is IBaseManager) && !string.IsNullOrEmpty(textToFind) &&
				(bMatchWholeWord ? string.Equals(n.Text, textToFind, comparison) : n.Text.IndexOf(textToFind, comparison) >= 0)).ToList();
			m_foundIndex = -1;
			if (m_found.Count == 0)
				return;
			if (nForwardOrBackward < 0)
				SearchPrevious();
			else
				SearchNext();
		}

		public void SearchPrevious()
		{
			if (m_found.Count == 0)
				return;
			m_foundIndex = m_foundIndex <= 0 ? m_found.Count - 1 : m_foundIndex - 1;
			SelectedNode = m_found[m_foundIndex];
		}

		public void SearchNext()
		{
			if (m_found.Count == 0)
				return;
			m_foundIndex = (m_foundIndex + 1) % m_found.Count;
			SelectedNode = m_found[m_foundIndex];
		}

		public int SearchFoundCount { get { return m_found.Count; } }

		protected override void OnAfterSelect(TreeViewEventArgs e)
		{
			base.OnAfterSelect(e);
			if (e.Node != null && e.Node.Tag is IBaseManager)
				OnProjectExplorerSystemFolderSelected?.Invoke((IBaseManager)e.Node.Tag);
			OnProjectExplorerSelectionChanged?.Invoke(SelectedObjects);
		}

		protected override void OnNodeMouseDoubleClick(TreeNodeMouseClickEventArgs e)
		{
			base.OnNodeMouseDoubleClick(e);
			if (e.Node != null && e.Node.Tag != null)
				OnProjectExplorerDoubleClicked?.Invoke(e.Node.Tag);
		}

		protected override void OnAfterLabelEdit(NodeLabelEditEventArgs e)
		{
			base.OnAfterLabelEdit(e);
			var obj = e.Node.Tag as IBaseObject;
			if (e.Label == null || obj == null || obj is IBaseManager)
				return;
			try
			{
				obj.Name = e.Label;
			}
			catch (Exception ex)
			{
				e.CancelEdit = true;
				MessageBox.Show(ex.Message, "Rename", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		/// <summary>Asks the editor to run an action (a ribbon action key) on the selected objects.</summary>
		public void CallAction(string action)
		{
			OnProjectExplorerActionCalled?.Invoke(SelectedObjects, action);
		}

		private void Manager_OnObjectsAdded(ICollection value)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new BaseObjectsEventHandler(Manager_OnObjectsAdded), value);
				return;
			}
			foreach (IBaseObject obj in value)
			{
				IBaseManager manager = m_project?.GetObjectManager(obj);
				TreeNode folder = manager == null ? null : FindNode(manager);
				if (folder != null && FindNode(obj) == null)
					AddObjectNode(folder, obj);
			}
		}

		private void Manager_OnObjectsRemoved(ICollection value)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new BaseObjectsEventHandler(Manager_OnObjectsRemoved), value);
				return;
			}
			foreach (IBaseObject obj in value)
			{
				obj.PropertyChanged -= Object_PropertyChanged;
				FindNode(obj)?.Remove();
			}
		}

		private void Object_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName != "Name")
				return;
			var obj = sender as IBaseObject;
			TreeNode node = obj == null ? null : FindNode(obj);
			if (node == null)
				return;
			if (InvokeRequired)
				BeginInvoke(new Action(() => node.Text = obj.Name));
			else
				node.Text = obj.Name;
		}

		private void AddObjectNode(TreeNode folder, IBaseObject obj)
		{
			if (folder == null || obj == null)
				return;
			TreeNode node = folder.Nodes.Add(obj.Name);
			node.Tag = obj;
			obj.PropertyChanged += Object_PropertyChanged;
		}

		private TreeNode FindFolder(string path)
		{
			return AllNodes(Nodes).FirstOrDefault(n => n.FullPath == path || n.Text == path);
		}

		public TreeNode FindNode(object tag)
		{
			return AllNodes(Nodes).FirstOrDefault(n => ReferenceEquals(n.Tag, tag));
		}

		private static IEnumerable<TreeNode> AllNodes(TreeNodeCollection nodes)
		{
			foreach (TreeNode node in nodes)
			{
				yield return node;
				foreach (TreeNode child in AllNodes(node.Nodes))
					yield return child;
			}
		}
	}
}
