/*
 * Callback signature taking the sender and a string passed as newName.
 */
namespace FENRATRA
{
	public delegate void ObjectNameChangingEventHandler(object sender, string newName);
}
