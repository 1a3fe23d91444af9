namespace FENRATRA
{
	/// <summary>
	/// Unknown is 0, so a level that was never set reads as Unknown.
	/// </summary>
	public enum ProjectLevel
	{
		Unknown = 0,
		Edition = 1,
		Preview = 2,
		Running = 3,
		RunningUnprotected = 4,
		// Name the callers use for the editing level, where everything is allowed.
		Full = Edition,
	}
}
