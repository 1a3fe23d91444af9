using System.Drawing;
using FENRATRA.SAF;

namespace FENRATRA
{
	/// <summary>
	/// A panel the application shows in a dock pane, with the ribbon tool that toggles it.
	/// </summary>
	public interface IDockablePanel
	{
		/// <summary>
		/// Identifies the panel in all the key-based panel methods of IApplication.
		/// </summary>
		string Key { get; }
		string Title { get; }
		/// <summary>
		/// The control shown in the pane; it has to be a System.Windows.Forms.Control.
		/// </summary>
		object UIControl { get; }
		bool NeedLicense { get; }
		PanelPosition DefaultLocation { get; }
		Size DefaultFloatingSize { get; }
		bool DefaultVisibility { get; }
		IRibbonTool RibbonTool { get; }
		void OnDocumentOpened(IDocument document);
		void OnDocumentClosed();
		void Activated();
		void Deactivated();
	}

	/// <summary>
	/// A dockable panel that is also told when its pane is shown or hidden.
	/// </summary>
	public interface IDockablePanel2 : IDockablePanel
	{
		void Shown();
		void Hidden();
	}
}
