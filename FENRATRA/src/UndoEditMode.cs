/*
 * Two modes, Undo 0 and Redo 1; default(UndoEditMode) is Undo.
 */
namespace FENRATRA
{
	public enum UndoEditMode
	{
		Undo,
		Redo
	}
}
