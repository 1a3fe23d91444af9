/*
 * Names how a member behaves when several objects are selected; implicit values start at Editable
 * 0.
 */
namespace FENRATRA.Attributes
{
    public enum MultipleSelectionBehavior
    {
        Editable,
        NotEditable,
        Invisible,
        FirstValue,
        Ignore,
        IgnoredAsEditOption,
        RequireUpdate,
        Same,
        SingleLocation
	}
}
