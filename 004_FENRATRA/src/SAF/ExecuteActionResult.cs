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
		NotHandled
	}
}
