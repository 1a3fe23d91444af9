namespace FENRATRA
{
	/// <summary>
	/// Converted is its own state, apart from Modified.
	/// </summary>
	public enum ProjectModificationState
	{
		Untouched,
		Modified,
		Converted
	}
}
