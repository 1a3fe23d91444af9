/*
 * Connection states with explicit values 0, 1 and 3; no member maps to 2.
 */
namespace FENRATRA
{
	public enum OpcTagConnectionState
	{
		DISCONNECTED = 0,
		CONNECTED = 1,
		ACTIVATED = 3
	}
}
