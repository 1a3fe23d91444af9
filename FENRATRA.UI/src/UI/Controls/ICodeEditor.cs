namespace FENRATRA.UI
{
	/// <summary>
	/// Line numbers given to the handlers are one-based.
	/// </summary>
	public delegate void BreakPointAddedEventHanlder(int line);

	public delegate void BreakPointRemovedEventHanlder(int line);

	/// <summary>
	/// A script editor: its text, edit commands and breakpoints.
	/// </summary>
	public interface ICodeEditor
	{
		string CodeText { get; set; }
		bool IsLineNumberVisible { get; set; }
		bool IsFoldingEnabled { get; set; }

		void Cut();
		void Copy();
		void Paste();
		void Delete();
		void Undo();
		void Redo();
		void SelectAll();
		void UnSelect();

		event BreakPointAddedEventHanlder BreakPointAdded;
		event BreakPointRemovedEventHanlder BreakPointRemoved;

		/// <summary>
		/// Line numbers passed in are zero-based.
		/// </summary>
		void AddBreakPoint(int line);
		void RemoveBreakPoint(int line);
		void ToggleBreakPoint(int line);
		void RemoveAllBreakPoint();
	}
}
