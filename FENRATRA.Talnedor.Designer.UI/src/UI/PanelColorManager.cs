using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace FENRATRA.Talnedor.UI
{
	/// <summary>
	/// The project's colours: one row per colour with its swatch; New adds a colour, Delete
	/// removes the selected ones, a double click picks the selected colour's primary colour.
	/// </summary>
	public class PanelColorManager : DockablePanel, IProjectable
	{
		private readonly ListView m_list;
		private IResourceColorManager m_colors;

		public PanelColorManager(ISym3BaseEditor editor)
			: base(editor, "PanelColorManager", "Colors", PanelPosition.Floating, false)
		{
			m_list = new ListView { Name = "listViewColors", Dock = DockStyle.Fill, View = System.Windows.Forms.View.Details, FullRowSelect = true, HideSelection = false, SmallImageList = new ImageList() };
			m_list.Columns.Add("Name", 200);
			m_list.ItemActivate += (s, e) => PickColor();
			var bar = new ToolStrip { Name = "toolStripColors", Dock = DockStyle.Top };
			bar.Items.Add(new ToolStripButton("New", null, (s, e) => NewColor()) { Name = "buttonNew" });
			bar.Items.Add(new ToolStripButton("Delete", null, (s, e) => DeleteSelected()) { Name = "buttonDelete" });
			Controls.Add(m_list);
			Controls.Add(bar);
		}

		public override bool NeedLicense { get { return true; } }

		public ListView.ListViewItemCollection Items { get { return m_list.Items; } }

		public bool AttachProject(IBaseProject project)
		{
			DetachProject();
			m_colors = (project as ISym3Project)?.Colors;
			if (m_colors == null)
				return false;
			m_colors.OnObjectsAdded += OnColorsChanged;
			m_colors.OnObjectsRemoved += OnColorsChanged;
			Populate();
			return true;
		}

		public bool DetachProject()
		{
			if (m_colors != null)
			{
				m_colors.OnObjectsAdded -= OnColorsChanged;
				m_colors.OnObjectsRemoved -= OnColorsChanged;
			}
			m_colors = null;
			m_list.Items.Clear();
			return true;
		}

		public IResourceColor NewColor()
		{
			return m_colors?.New() as IResourceColor;
		}

		public void DeleteSelected()
		{
			if (m_colors == null)
				return;
			var selected = new ArrayList();
			foreach (ListViewItem item in m_list.SelectedItems)
				selected.Add(item.Tag);
			if (selected.Count > 0)
				m_colors.RemoveMultiple(selected);
		}

		private void PickColor()
		{
			if (m_list.SelectedItems.Count == 0)
				return;
			var color = (IResourceColor)m_list.SelectedItems[0].Tag;
			using (var dialog = new ColorDialog { Color = color.PrimaryColor })
				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					color.PrimaryColor = dialog.Color;
					Populate();
				}
		}

		private void OnColorsChanged(ICollection value)
		{
			Populate();
		}

		private void Populate()
		{
			m_list.Items.Clear();
			m_list.SmallImageList.Images.Clear();
			if (m_colors == null)
				return;
			foreach (IBaseObject obj in m_colors.Objects)
			{
				var color = obj as IResourceColor;
				if (color == null)
					continue;
				var swatch = new Bitmap(16, 16);
				using (Graphics g = Graphics.FromImage(swatch))
					g.Clear(color.PrimaryColor);
				m_list.SmallImageList.Images.Add(swatch);
				m_list.Items.Add(new ListViewItem(color.Name, m_list.SmallImageList.Images.Count - 1) { Tag = color });
			}
		}
	}
}
