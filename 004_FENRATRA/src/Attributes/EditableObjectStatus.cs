namespace FENRATRA.Attributes
{
	/// <summary>
	/// ReadOnly and NotEditable are separate states.
	/// </summary>
	public enum EditableObjectStatus
	{
		Editable,
		ReadOnly,
		NotEditable,
		// Members the callers name, added after the first three.
		AlwaysOpen,
		Disabled,
		EDITABLE,
		OnlyCreated,
		Production
	}
}
