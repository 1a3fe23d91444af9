namespace FENRATRA.Talnedor.UI
{
	/// <summary>The dockable panel holding the project explorer tree.</summary>
	public class PanelProjectExplorer : DockablePanel, IPanelProjectExplorer, IProjectable
	{
		private readonly ProjectExplorer m_explorer = new ProjectExplorer();

		public PanelProjectExplorer(ISym3BaseEditor editor)
			: base(editor, "PanelProjectExplorer", "Project Explorer", PanelPosition.Left, true)
		{
			Controls.Add(m_explorer);
		}

		public IProjectExplorer ProjectExplorer { get { return m_explorer; } }

		public bool AttachProject(IBaseProject currentProject)
		{
			return m_explorer.AttachProject(currentProject);
		}

		public bool DetachProject()
		{
			return m_explorer.DetachProject();
		}
	}
}
