namespace FENRATRA.SAF
{
	/// <summary>
	/// Interface of a object that requires an opened Document Window.
	/// </summary>
	public interface IDocument
	{
		/// <summary>
		/// The host calls Init when it opens the document and Close when it closes it.
		/// </summary>
		void Init();
		void Close();
		string Name { get; set;  }
		/// <summary>
		/// The control the host shows in the document window.
		/// </summary>
		object UIContainerControl { get; }
	}
}
