using System.Drawing;
using FENRATRA;
using FENRATRA.SAF;
using FENRATRA.Talnedor;

namespace Addin.Developer.Panels
{
	/// <summary>
	/// The add-in's dockable panel: the macro tree of one folder. Like the Designer's own panels
	/// it needs a licence to be shown.
	/// </summary>
	public class MacroPanel : IDockablePanel
	{
		private readonly UserControlMacroTree tree = new UserControlMacroTree();
		private readonly IRibbonTool ribbonTool;

		public MacroPanel(ISym3BaseEditor editor, AddInRibbon addInRibbon, string macroDirectory)
		{
			AddInRibbon = addInRibbon;
			ribbonTool = FENRATRA.SAF.Factory.CreateRibbonTool(Key, Title, "Show/hide the macro panel", ToolType.Button, ToolSize.Large, "", "AddIns", "Developer", Properties.Resources.Macro32, Properties.Resources.Macro16);
			tree.Init(this, editor, macroDirectory);
		}

		public AddInRibbon AddInRibbon { get; private set; }

		public string Key { get { return "PanelMacros"; } }
		public string Title { get { return "Macros"; } }
		public object UIControl { get { return tree; } }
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
