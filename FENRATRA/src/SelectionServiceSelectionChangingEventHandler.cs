/*
 * Parameterless callback signature, the same shape as the selection-changed handler.
 */
namespace FENRATRA
{
	public delegate void SelectionServiceSelectionChangingEventHandler();
}
