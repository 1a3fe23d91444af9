/*
 * Callback signature taking the sender and a string passed as oldName.
 */
namespace FENRATRA
{
	public delegate void ObjectNameChangedEventHandler(object sender, string oldName);
}
