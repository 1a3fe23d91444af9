/*
 * Callback signature with no parameters and no return value.
 */
namespace FENRATRA
{
	public delegate void ObjectReadCallback();
}
