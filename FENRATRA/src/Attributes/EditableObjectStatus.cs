/*
 * Lists edit states; EDITABLE and Editable are separate members with different values.
 */
namespace FENRATRA.Attributes
{
	public enum EditableObjectStatus
	{
		Editable,
		ReadOnly,
		NotEditable,
		AlwaysOpen,
		Disabled,
		EDITABLE,
		OnlyCreated,
		Production
	}
}
