using System.Windows.Forms;

namespace FENRATRA.SAF
{
	/// <summary>
	/// Interface of a tool that can be added to the Ribbon interface.
	/// </summary>
	public interface IRibbonTool
	{
		/// <summary>
		/// Key is the identifier used by all the key-based tool methods in IApplication.
		/// </summary>
		string Key { get; }
		string DisplayName { get; set; }
		string ToolTip { get; }
		ToolType ToolType { get; }
		ToolSize ToolSize { get; }
		string ToolShortcut { get; }
		/// <summary>
		/// The tab and group where the tool is placed by default.
		/// </summary>
		string RibbonTabKey { get; }
		string RibbonTabGroupKey { get; }
		object RibbonToolImage32 { get; set; }
		object RibbonToolImage16 { get; set; }
		/// <summary>
		/// Read only, and relevant for StateButton tools.
		/// </summary>
		bool Checked { get; }
	}
}
