/*
 * Callback signature receiving a single TagValue argument and returning nothing.
 */
namespace FENRATRA
{
	public delegate void OnTagValueChangedEventHandler(TagValue args);
}
