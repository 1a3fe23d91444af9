using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using FENRATRA;
using FENRATRA.SAF;
using FENRATRA.Talnedor;

namespace Addin.Extra.Panels
{
	/// <summary>
	/// The add-in's dockable panel: the WPF search control in a WinForms host. Like the Designer's
	/// own panels it needs a licence to be shown.
	/// </summary>
	public class SearchPanel : IDockablePanel
	{
		private readonly ElementHost host;
		private readonly IRibbonTool ribbonTool;

		public SearchPanel(ISym3BaseEditor editor)
		{
			ribbonTool = FENRATRA.SAF.Factory.CreateRibbonTool(Key, Title, "Show/hide the search panel", ToolType.Button, ToolSize.Large, "", "AddIns", "Extra", FENRATRA.Resources.SharedResources.Blank("Addin.Extra.Search32", 32, 32), FENRATRA.Resources.SharedResources.Blank("Addin.Extra.Search16", 16, 16));
			host = new ElementHost { Dock = DockStyle.Fill, Child = new UserControlSearch { Editor = editor } };
		}

		public string Key { get { return "PanelSearch"; } }
		public string Title { get { return "Search"; } }
		public object UIControl { get { return host; } }
		public bool NeedLicense { get { return true; } }
		public PanelPosition DefaultLocation { get { return PanelPosition.Right; } }
		public Size DefaultFloatingSize { get { return new Size(300, 500); } }
		public bool DefaultVisibility { get { return false; } }
		public IRibbonTool RibbonTool { get { return ribbonTool; } }

		public void OnDocumentOpened(IDocument document) { }
		public void OnDocumentClosed() { }
		public void Activated() { }
		public void Deactivated() { }
	}
}
