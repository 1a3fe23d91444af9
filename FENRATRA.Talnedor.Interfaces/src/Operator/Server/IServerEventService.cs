namespace FENRATRA.Talnedor.Operator.Server
{
	/// <summary>
	/// Event service
	/// </summary>
	[ApiDoc()]
	public interface IServerEventService
	{
		/// <summary>
		/// Add event log to Operator server.
		/// </summary>
		/// <param name="text">Log string to add.</param>
		void AddLog(string text);
	}
}
