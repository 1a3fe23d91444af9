namespace FENRATRA.Attributes
{
	/// <summary>
	/// The kinds of value a watch can target.
	/// </summary>
	public enum Sym3WatchableType
	{
		ItemState,
		Applicator,
		UserProperty,
		SystemProperty,
		WindowControlProperty
	}
}
