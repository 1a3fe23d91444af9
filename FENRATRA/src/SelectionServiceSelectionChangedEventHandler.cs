/*
 * Parameterless callback signature; handlers receive no sender or event arguments.
 */
namespace FENRATRA
{
	public delegate void SelectionServiceSelectionChangedEventHandler();
}
