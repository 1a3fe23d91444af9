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
	}
}
