/*
 * Describes an object listed in an operation's additions or deletions, with Xml text and a byte
 * size.
 */
using System;

namespace FENRATRA
{
	public interface IUndoableObject
	{
		string ToString();
		string Xml { get; set; }
		Int64 SizeInBytes();
	}
}
