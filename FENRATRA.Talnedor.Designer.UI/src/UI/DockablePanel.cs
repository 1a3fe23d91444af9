using System.Drawing;
using System.Windows.Forms;
using FENRATRA.SAF;

namespace FENRATRA.Talnedor.UI
{
	/// <summary>
	/// What the editor's dockable panels share: a user control the application docks, with its
	/// key, title, place, licence need and the ribbon button (tab "StringView", group "Panels")
	/// that shows or hides it. A panel is enabled while a document (project) is open.
	/// </summary>
	public class DockablePanel : UserControl, IDockablePanel2
	{
		private readonly string m_key;
		private readonly string m_title;
		private readonly PanelPosition m_position;
		private readonly bool m_visible;
		private readonly IRibbonTool m_ribbonTool;

		protected DockablePanel(ISym3BaseEditor editor, string key, string title, PanelPosition position, bool visible)
		{
			Editor = editor;
			m_key = key;
			m_title = title;
			m_position = position;
			m_visible = visible;
			Name = key;
			m_ribbonTool = FENRATRA.SAF.Factory.CreateRibbonTool(key, title, "Show or hide the " + title + " panel", ToolType.StateButton, ToolSize.Small, "", "StringView", "Panels", Properties.Resources.Blank(key + "_32", 32), Properties.Resources.Blank(key + "_16", 16));
		}

		public ISym3BaseEditor Editor { get; private set; }

		public virtual bool NeedLicense { get { return false; } }
		public string Key { get { return m_key; } }
		public string Title { get { return m_title; } }
		public object UIControl { get { return this; } }
		public PanelPosition DefaultLocation { get { return m_position; } }
		public virtual Size DefaultFloatingSize { get { return new Size(400, 300); } }
		public bool DefaultVisibility { get { return m_visible; } }
		public IRibbonTool RibbonTool { get { return m_ribbonTool; } }

		public virtual void OnDocumentOpened(IDocument document) { }
		public virtual void OnDocumentClosed() { }
		public virtual void Activated() { }
		public virtual void Deactivated() { }
		public virtual void Shown() { }
		public virtual void Hidden() { }
	}
}
