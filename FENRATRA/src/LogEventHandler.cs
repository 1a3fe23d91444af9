namespace FENRATRA
{
	public enum LogType
	{
		Debug,
		Info,
		Warn,
		Error,
		Fatal,
		// Name the callers use for Info.
		Information = Info
	}

	/// <summary>
	/// messageType is passed as an int, presumably matching LogType values, so receivers cast it
	/// back.
	/// </summary>
	public delegate void LogEventHandler(int messageType, string loggerName, string message);
}
