/*
 * Holds one edited property value with its edit type, an index and a byte size.
 */
using System;

namespace FENRATRA
{
	public interface IUndoableEdit
	{
		object PropertyValue { get; set; }
		UndoableEditType EditType { get; set; }
		int Index { get; set; }
		Int64 SizeInBytes();
	}
}
