namespace FENRATRA
{
	/// <summary>
	/// Converted is its own state, apart from Modified.
	/// </summary>
	public enum ProjectModificationState
	{
		Untouched,
		Modified,
		Converted,
		// Names the callers use for the states above.
		Unmodified = Untouched,
		Dirty = Modified
	}
}
