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
		// Names the editors and the views use for the same results.
		Ok = Success,
		OK = Success,
		ActionCancelByUser = Cancelled,
		ActionError = Error,
		ProductNotLicensed = Unlicensed
	}
}
