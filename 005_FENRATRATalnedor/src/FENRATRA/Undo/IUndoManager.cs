using System;
using System.Collections;
using FENRATRA.SAF;
using FENRATRA.Talnedor;

namespace FENRATRA
{
	/// <summary>
	/// The program's undo and redo service (FENRATRA.Undo.UndoRedo implements it): edits, additions and
	/// deletions are gathered into operations, committed to the undo stack and played back.
	/// </summary>
	public interface IUndoManager
	{
		bool Enabled { get; set; }
		bool MaxStackSizeEnabled { get; set; }
		bool SuppressHistoryNotifications { get; set; }
		IUndoStack UndoHistory { get; }
		IUndoStack RedoHistory { get; }

		void SetProject(ISym3Project project);
		void TrackObject(IBaseObject o);
		void Undo();
		void Redo();
		void UndoTo(int operationId);
		void RedoTo(int operationId);
		void ObjectDeleted(IStorable obj);
		void ObjectAdded(IStorable obj);
		void ObjectEditBefore(Guid id, string propertyName, IUndoableEdit edit);
		void ObjectEditAfter(Guid id, string propertyName, IUndoableEdit edit);
		void ResetHistory();
		void NewOperation();
		void Commit(string operationDescription);
		void LoadSettings(IApplication application);
		IDisposable SetUndoEnabled(bool newValue);
		void RemoveObjects(IList objects);
	}
}

namespace FENRATRA.Undo
{
	/// <summary>
	/// The name the program's callers give the undo service: the instance in use is UndoRedo's.
	/// </summary>
	public static class UndoManager
	{
		public static IUndoManager Instance
		{
			get { return UndoRedo.Instance; }
			set { UndoRedo.Instance = value; }
		}
	}
}
