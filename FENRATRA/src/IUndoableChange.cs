/*
 * Describes one change as a Before and an After IUndoableEdit, with lookups taking an UndoEditMode
 * and a byte size.
 */
using System;

namespace FENRATRA
{
	public interface IUndoableChange
	{
		IUndoableEdit Before { get; set; }
		IUndoableEdit After { get; set; }
		UndoableEditType EditType { get; }

		string ToString();
		IUndoableEdit GetEdit(UndoEditMode mode);
		object GetEditValue(UndoEditMode mode);
		Int64 SizeInBytes();
	}
}
