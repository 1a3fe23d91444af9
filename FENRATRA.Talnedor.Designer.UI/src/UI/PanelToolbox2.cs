using System.Collections.Generic;
using System.Windows.Forms;

namespace FENRATRA.Talnedor.UI
{
	/// <summary>
	/// The toolbox: the equipment (or control) types of the open project that their type offers in
	/// the toolbox (IsToolboxAvailable), by display name; a double click on one asks the editor for
	/// a new component of that type.
	/// </summary>
	public class PanelToolbox2 : DockablePanel, IProjectable
	{
		private readonly ListView m_list;
		private ISym3Project m_project;
		private ToolboxMode m_mode = ToolboxMode.Equipment;

		public PanelToolbox2(ISym3BaseEditor editor)
			: base(editor, "PanelToolbox", "Toolbox", PanelPosition.Left, true)
		{
			m_list = new ListView { Name = "listViewToolbox", Dock = DockStyle.Fill, View = System.Windows.Forms.View.List, MultiSelect = false, HideSelection = false };
			m_list.ItemActivate += (s, e) => CreateSelected();
			Controls.Add(m_list);
		}

		public ToolboxMode Mode
		{
			get { return m_mode; }
			set
			{
				m_mode = value;
				Populate();
			}
		}

		public ListView.ListViewItemCollection Items { get { return m_list.Items; } }

		public bool AttachProject(IBaseProject project)
		{
			m_project = project as ISym3Project;
			Populate();
			return m_project != null;
		}

		public bool DetachProject()
		{
			m_project = null;
			m_list.Items.Clear();
			return true;
		}

		/// <summary>Asks the editor for a new component of the selected type.</summary>
		public void CreateSelected()
		{
			if (m_list.SelectedItems.Count == 0 || Editor == null)
				return;
			Editor.ActionNewComponent3D((string)m_list.SelectedItems[0].Tag);
		}

		private void Populate()
		{
			m_list.Items.Clear();
			ITypeManager types = m_project?.ComponentManager;
			if (types == null || m_mode == ToolboxMode.None)
				return;
			var entries = new List<ITypeBase>();
			if (m_mode == ToolboxMode.Control)
				entries.AddRange(types.ControlTypes);
			else
			{
				entries.AddRange(types.StandardEquipmentTypes);
				if (m_mode == ToolboxMode.Equipment)
					entries.AddRange(types.MyEquipmentTypes);
			}
			foreach (ITypeBase type in entries)
				if (type != null && type.IsValid && type.IsToolboxAvailable)
					m_list.Items.Add(new ListViewItem(type.ComponentDisplayName) { Tag = type.ComponentTypeName });
		}
	}
}
