namespace FENRATRA.SAF
{
	/// <summary>
	/// NotHandled is a result of its own, apart from Error and NotImplemented.
	/// </summary>
	public enum ExecuteActionResult
	{
		Success,
		Cancelled,
		Error,
		NotImplemented,
		Unlicensed,
		NotHandled,
		// The names the sorter views test a successful action with.
		OK = Success,
		Ok = Success,
	}
}
