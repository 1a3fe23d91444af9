namespace FENRATRA
{
	public enum UserPropertyEventType
	{
		Add,
		Remove,
		Renamed,
		// Names the callers use for the events above.
		Insert = Add,
		Delete = Remove,
		Rename = Renamed,
	}

	/// <summary>
	/// eventArgs tells whether the user property was added, removed or renamed.
	/// </summary>
	public delegate void UserPropertyChange(object sender, UserPropertyEvent eventArgs);
}
