// The undo manager's contract, and the place the current one is kept so every object can
// record its changes.
using System;

namespace FENRATRA
{
	/// <summary>Records additions, deletions and property edits as undoable operations.</summary>
	public interface IUndoManager
	{
		bool Enabled { get; set; }
		IUndoStack UndoHistory { get; }
		IUndoStack RedoHistory { get; }
		void TrackObject(IBaseObject obj);
		void NewOperation();
		void ObjectAdded(IStorable obj);
		void ObjectDeleted(IStorable obj);
		void ObjectEditBefore(Guid id, string propertyName, IUndoableEdit edit);
		void ObjectEditAfter(Guid id, string propertyName, IUndoableEdit edit);
		void Commit(string operationDescription);
		void Undo();
		void Redo();
		void ResetHistory();
		/// <summary>Sets Enabled until the returned object is disposed, which puts the old value back.</summary>
		IDisposable SetUndoEnabled(bool newValue);
	}
}

namespace FENRATRA.Undo
{
	/// <summary>The undo manager in use; null when changes are not recorded.</summary>
	public static class UndoManager
	{
		public static IUndoManager Instance { get; set; }
	}
}

namespace FENRATRA.Undo
{
	/// <summary>One captured property value.</summary>
	public class UndoableEdit : IUndoableEdit
	{
		public object PropertyValue { get; set; }
		public UndoableEditType EditType { get; set; }
		public int Index { get; set; }

		/// <summary>The size of the value's text, two bytes a character; a value kept as an object counts as its text.</summary>
		public long SizeInBytes()
		{
			return 2L * (PropertyValue == null ? 0 : (PropertyValue.ToString() ?? string.Empty).Length);
		}
	}
}
