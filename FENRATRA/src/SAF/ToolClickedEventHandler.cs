/*
 * Callback signature receiving a tool key string and an untyped parameter.
 */
using System;

namespace FENRATRA.SAF
{
	public delegate void ToolClickedEventHandler(String toolKey, object param);
}
