/*
 * Defines an undo stack that is also a non-generic IList, pushing and popping IUndoableOperation
 * entries and raising a standard collection-changed event.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Collections;

namespace FENRATRA
{
	public interface IUndoStack : IList
	{
		void Push(IUndoableOperation change);
		IUndoableOperation Pop();
		IUndoableOperation RemoveLastElement();

        Int64 StackSize { get; }
        bool Reversed { get; set; }
        bool SuppressNotification { get; set; }

        event NotifyCollectionChangedEventHandler CollectionChanged;
	}
}
