/*
 * Callback signature receiving an IBaseObject and a bool named selected.
 */
namespace FENRATRA
{
	public delegate void ObjectSelectionChangedEventHandler(IBaseObject entity, bool selected);
}
